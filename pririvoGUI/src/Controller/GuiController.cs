/*
 * Runs the main window's project, library, editor, migration and update work through one
 * controller object. It holds the loaded migration project and two ACS libraries: a protected one
 * filled from downloads and a user library that may be edited and saved. Project methods load and
 * save a MigrationProjectSettings and keep its source items, AD variables and migration configs in
 * step with collections the window passes in, setting ProjectDataChanged after edits. Editor
 * methods build tree-node models from a real user profile or from an ACS definition, and turn
 * checked nodes back into ACS objects and version data. Update checks start from a dispatcher
 * timer and run on a background worker whose completion handler re-enables the timer; refreshes
 * started from worker threads go through the window's Dispatcher.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Diagnostics;
using Forms = System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Principal;
using System.Globalization;
using System.ServiceProcess;
using System.Security.AccessControl;
using System.Windows.Threading;

using Resources = pririvo.GUI.Resources;
using Helper    = pririvo.GUI.Helper;
using Model = pririvo.GUI.Model;
using Enums = pririvo.GUI.Enums;
using Logger = pririvo.Logging.Logger;
using CommFunc = pririvo.CoreFunctions.HelperFunctions;

using System.ComponentModel;
using System.Threading;

using System.Reflection;

using pririvo.Licensing;
using pririvo.Logging;
using pririvo.CoreFunctions;
using pririvo.MainFunctions;
using pririvo.GUI.Model;

namespace pririvo.GUI.Controller
{
	public partial class GuiController
	{
		/// <summary>
		/// The backing field is static, so every reference to the controller sees the same window.
		/// Several methods cast it to MainWindow and call into it, so it has to be set before those
		/// methods run.
		/// </summary>
		public Window AppWindow
		{
			get { return _hWnd; }
			set { _hWnd = value; }
		}

		/// <summary>
		/// The databinding model (according to MVC and the Cider GUI requirements)
		/// </summary>
		public static GeneralSettings CurrentGeneralSettings
		{
			// Read from GeneralSettings.CurrentGeneralSettings on first access and cached in a
			// static field. Later reads return that cached object even if
			// GeneralSettings.CurrentGeneralSettings would return a different one.
			get
			{
				if ( _generalSettings == null )
				{
					_generalSettings = GeneralSettings.CurrentGeneralSettings;
				}
				return _generalSettings;
			}
		}

		/// <summary>
		/// The databinding model (according to MVC and the Cider GUI requirements)
		/// </summary>
		public static GuiController CurrentController
		{
			// Creates the only controller instance on first access. The constructor is private, so
			// this property is how other code gets the instance. Several methods reach the same
			// object through the static _controller field, which is assigned here.
			get
			{
				if ( _controller == null )
				{
					_controller = new GuiController();
				}
				return _controller;
			}
		}

		/// <summary>
		/// Minutes between update-timer ticks; StartUpdateTimer turns it into a TimeSpan. A tick
		/// only checks whether the configured interval in days has passed, so this value sets how
		/// soon after that point the real check starts.
		/// </summary>
		private const int _UpdateTimerInterval = 15; // in Minutes
		private static GuiController _controller = null;
		private static GeneralSettings _generalSettings = null;
		private UserProfile _userProfile = null;

		private static Window _hWnd = null;
		private string _currentProjectFile = String.Empty;
		private string _currentACSFile = String.Empty;
		private static PMLicensingComponent _licensingComponent = null;
		private static DispatcherTimer _UpdateTimer = null;

		/// <summary>
		/// Static flags: each marks that the ACS check or the program update check has produced a
		/// result in the current cycle. _UpdateCheck_DoWork skips a check whose flag is set, and
		/// both flags are cleared together once the last update time has been stored.
		/// </summary>
		private static bool UpdateCheckACSDone = false;
		private static bool UpdateCheckPMDone = false;

		/// <summary>
		/// Fetches the licensing singleton on first use and caches it in a static field.
		/// NetCheckSerials and ShowWaitScreenIfNecessary read key lists and licence types through
		/// this property.
		/// </summary>
		public PMLicensingComponent LicensingComponent
		{
			get
			{
				if( _licensingComponent == null)
					_licensingComponent = PMLicensingComponent.Instance;
				return _licensingComponent;
			}
		}

		/// <summary>
		/// Collection of ACS available to users
		/// those ACS are directly loaded from ACS files - DO NOT CHANGE THE CONTENT OF THIS 
		/// COLLECTION !!! You SHOULD only change an exact copy of this! Later, possibly Modifications
		/// are saved to ACS Files in user Directory
		/// </summary>
		private ACSCollection _ProtectedACSFiles;

		/// <summary>
		/// Collection of ACS from files, that are located in user's directory. User can modify those ACS
		/// and save it back to his directory.
		/// if a file with a GUID already exists, ACSFile will be overwritten
		/// if not, a new file will be created with a GUID.acsx als file name
		/// </summary>
		private ACSCollection _UserACSFiles;

		/// <summary>
		/// Content of current migration project file
		/// </summary>
		private MigrationProjectSettings _projectData;
		/// <summary>
		/// Set by RegisterLicensingStatusControl. RefreshLicensingStatusControl uses it without a
		/// null check, so registration has to come first.
		/// </summary>
		private LicensingStatus _LicensingStatusControl;
		/// <summary>
		/// Network client created in the constructor. Every Net* wrapper forwards to it, and it
		/// holds the authentication state that NetAuthenticationCheck reports.
		/// </summary>
		private global::MainFunctions.NetCom _NetCom;

		/// <summary>
		/// Both of these flags are reset whenever ProjectDataChanged is set to true, so any edit to
		/// the project invalidates an earlier run and an earlier prerequisite check.
		/// </summary>
		private bool _migrationExecutedBefore;
		private bool _prerequisitesChecked;
		private bool _inEditMode;
		/// <summary>
		/// Cleared when StartMigration begins, when the user declines StopMigration, and when
		/// ShowWaitScreenIfNecessary is called for a migration. Set only when the user confirms
		/// StopMigration.
		/// </summary>
		private bool _MigrationCanceled;
		
		public bool MigrationCanceled
		{
			get { return _MigrationCanceled; }
		}

		public bool InEditMode
		{
			get { return _inEditMode; }
			set { _inEditMode = value; }
		}

		public string CurrentACSFile
		{
			get { return _currentACSFile; }
		}

		public string CurrentProjectFile
		{
			get { return _currentProjectFile; }
		}

		/// <summary>
		/// The getter never returns null: an empty MigrationProjectSettings is created on first
		/// read. The setter replaces the whole object, which is how LoadProjectFile and
		/// ResetProjectSettings swap the project.
		/// </summary>
		public MigrationProjectSettings ProjectData
		{
			get
			{
				if ( _projectData == null )
				{
					_projectData = new MigrationProjectSettings();
				}

				return _projectData;
			}
			set
			{
				_projectData = value;
			}
		}

		public bool ProjectDataChanged
		{
			get { return ProjectData.DataChanged; }
			set
            {
                ProjectData.DataChanged = value;
                // When the project becomes dirty, an earlier migration run and an earlier
                // prerequisite check no longer match it, so both are reset. Setting false, as
                // SaveProjectFile does, leaves them unchanged.
                if (value)
                {
                    MigrationExecutedBefore = false;
                    PrerequisitesChecked    = false;
                }
                // In both cases the window is told that WindowTitleCaption changed. Any exception
                // from this, for example while AppWindow is still null or is not a MainWindow, is
                // ignored so that the flag itself is still stored.
                try
                {
                    ((MainWindow)this.AppWindow).NotifyPropertyChanged("WindowTitleCaption");
				}
				catch {}
			}
		}

		public bool MigrationExecutedBefore
		{
			get { return _migrationExecutedBefore; }
			set { _migrationExecutedBefore = value; }
		}

		public bool PrerequisitesChecked
		{
			get { return _prerequisitesChecked; }
			set { _prerequisitesChecked = value; }
		}

		/// <summary>
		/// Both store paths are built from the configured ACSDirectory on every read, so a changed
		/// setting takes effect on the next call. StoreDownloadedACS writes downloaded definitions
		/// to the protected path.
		/// </summary>
		private string ProtectedStorePath
		{
            get
            {
                return CommFunc.CombinePathAndName(CurrentGeneralSettings.ACSDirectory, "Pririvo");
            }
		}

		private string UserStorePath
		{
            get
            {
                return CommFunc.CombinePathAndName(CurrentGeneralSettings.ACSDirectory, "UserLibrary");
            }
		}

		/// <summary>
		/// initiates the singleton class
		/// </summary>
		private GuiController()
		{
			// Both libraries start empty and are filled only by LoadACSFiles. The network client
			// lives as long as the controller.
			_ProtectedACSFiles = new ACSCollection();
			_UserACSFiles      = new ACSCollection();
			_NetCom = new global::MainFunctions.NetCom();
			_inEditMode = false;
		}

        /// <summary>
        /// Shows an open dialog with the project file filter but loads nothing. On cancel the ref
        /// argument becomes an empty string and false is returned; otherwise it receives the chosen
        /// path.
        /// </summary>
        public bool LoadScriptFile(ref string scriptFile)
        {
			Forms.OpenFileDialog fileDialog = new Forms.OpenFileDialog();
			fileDialog.Filter = Resources.GUIResource.ProjectFileDialogFilter;
			fileDialog.CheckFileExists = true;
			if(fileDialog.ShowDialog() != Forms.DialogResult.OK)
			{
				scriptFile = String.Empty;
				return false;
            }
            scriptFile = fileDialog.FileName;
            return true;
        }

		/// <summary>
		/// Asks for a project file and hands the path to the overload. Cancelling returns false and
		/// leaves the current project untouched.
		/// </summary>
		public bool LoadProjectFile()
		{
			Forms.OpenFileDialog fileDialog = new Forms.OpenFileDialog();
			fileDialog.Filter = Resources.GUIResource.ProjectFileDialogFilter;
			fileDialog.CheckFileExists = true;
			if ( fileDialog.ShowDialog() != Forms.DialogResult.OK )
			{
				return false;
			}
			return LoadProjectFile( fileDialog.FileName );
		}

		public bool LoadProjectFile( string sFileName )
		{
			try
			{
				// The file is loaded into a temporary object first. If loading throws, ProjectData
				// and _currentProjectFile stay as they were; the error is shown and logged and
				// false is returned.
				MigrationProjectSettings temp = new MigrationProjectSettings();
				temp.LoadProjectFile( sFileName );
				ProjectData = temp;
				// First pass: count the profiles of each source item and collect every AD variable
				// an item uses that the project does not list yet. Names are compared
				// case-insensitively, and %username% and %userdomain% are never added. For
				// example, an item using %UserName% and %DEPT% adds only %DEPT%, with an empty
				// value.
				foreach ( SourceItemWrapper sourceItem in ProjectData.SourceProfileProperties.GetSourceItems() )
				{
					sourceItem.CountProfiles(
						ProjectData.TargetProfileProperties.UpdateUser,
						sourceItem.UseRDSPath,
						ProjectData.SourceProfileProperties.ADVariables );
					foreach ( string variable in sourceItem.GetADVars() )
					{
						List<ADVariableWrapper> templist = _controller.ProjectData.SourceProfileProperties.ADVariables;
						if ( templist.FirstOrDefault( o => o.Variable.ToLower() == variable.ToLower() ) == null
							&& variable.ToLower() != "%username%".ToLower()
							&& variable.ToLower() != "%userdomain%".ToLower() )
						{
							ProjectData.SourceProfileProperties.ADVariables.Add( new ADVariableWrapper( variable, String.Empty ) );
						}
					}
				}
				// Second pass: counts are refreshed once the variable list is complete. An item
				// counted in the first pass may have used a list that still lacked variables found
				// in later items.
				foreach ( SourceItemWrapper sourceItem in ProjectData.SourceProfileProperties.GetSourceItems() )
				{
					sourceItem.UpdateProfileCount(
						ProjectData.TargetProfileProperties.UpdateUser,
						sourceItem.UseRDSPath,
						ProjectData.SourceProfileProperties.ADVariables );
				}
				// Recorded only after a successful load, so a later plain Save writes back to this
				// file.
				_currentProjectFile = sFileName;
			}
			catch (System.Exception e)
			{
				Helper.GUIHelperFunctions.MessageBoxWrapper(
					CommFunc.FormatHelper( Resources.GUIResource.ProjectLoadFailed, sFileName, e.Message ),
					Resources.GUIErrors.GeneralErrorDialogHeader,
					MessageBoxButton.OK, MessageBoxImage.Error );
				Logger.Log( LogSeverities.Error,
							LogCategories.General,
							() => pririvo.Resources.Errors.MigProjectLoadFailed, sFileName, e.Message );
				return false;
			}
			
			return true;
		}

		public bool SaveProjectFile(bool bSaveAs)
		{
			// Uses the current file unless bSaveAs is set or no file has been used yet; in those
			// cases a save dialog asks for a name, and cancelling it returns false without saving.
			string sFilename = _currentProjectFile;
			if (bSaveAs || String.IsNullOrEmpty(sFilename))
			{
				Forms.SaveFileDialog fileDialog = new Forms.SaveFileDialog();
				fileDialog.Filter = Resources.GUIResource.ProjectFileDialogFilter;
				if( fileDialog.ShowDialog() != Forms.DialogResult.OK )
				{
					return false;
				}
			    sFilename = fileDialog.FileName;
            }

            try 
            {
                ProjectData.SaveProjectFile (sFilename);
                // Clearing the flag refreshes the window title through the ProjectDataChanged
                // setter. The new name becomes current only after a successful save, so a failed
                // Save As keeps the old file as current.
                ProjectDataChanged = false;
                _currentProjectFile = sFilename;
            }
            catch (System.Exception e) 
            {
                Helper.GUIHelperFunctions.MessageBoxWrapper (
                    CommFunc.FormatHelper (pririvo.Resources.Errors.MigProjectSaveFailed, sFilename, e.Message),
                    Resources.GUIErrors.GeneralErrorDialogHeader,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                Logger.Log (LogSeverities.Error,
                            LogCategories.General,
                            () => pririvo.Resources.Errors.MigProjectSaveFailed, sFilename, e.Message);
                return false;
            }

            return true;
		}

		/// <summary>
		/// Resets only the groups that eResetOption selects. All enters each of the three blocks;
		/// GeneralSettings, LogFile and Update each enter one block. Settings outside the chosen
		/// groups keep their values.
		/// </summary>
		public void SetDefaultSettings(GeneralSettings oSettings, Enums.ResetOptions eResetOption)
		{
			if ((eResetOption == Enums.ResetOptions.GeneralSettings) || (eResetOption == Enums.ResetOptions.All))
			{
				//Set default values for main settings
				oSettings.ACSDirectory = GetDefaultACSStorePath();
				oSettings.ConfirmRemoveACS = true;
				oSettings.ConfirmRemoveEntries = true;
				oSettings.ToolTipsEnabled = true;
				oSettings.CurrentColumnWidth = "200";
				oSettings.CachedColumnWidth = "200";

				// Only showCmd is set on the new placement; all other fields keep their default
				// values.
				Resources.WINDOWPLACEMENT placement = new Resources.WINDOWPLACEMENT();
				placement.showCmd = 3;
				oSettings.WindowPlacement = placement;

				//Add the current user to the list
				try
				{
					NTAccount currentUser = new NTAccount(Environment.GetEnvironmentVariable("USERDOMAIN") + "\\" + Environment.UserName);
					SecurityIdentifier userSid = (SecurityIdentifier)currentUser.Translate(typeof(SecurityIdentifier));

					//Find the Domain users group of this user
					string domUserSecString = userSid.AccountDomainSid.ToString();
					domUserSecString += "-513";
					SecurityIdentifier DomainUsersSid = new SecurityIdentifier(domUserSecString);
					NTAccount DomainUsers = (NTAccount)DomainUsersSid.Translate(typeof(NTAccount));

					oSettings.ADSecurityGroup = DomainUsers.Value;
				}
				catch (Exception)
				{ 
				}
			}
			if ((eResetOption == Enums.ResetOptions.LogFile) || (eResetOption == Enums.ResetOptions.All))
			{
				//Set default values for log file settings
				oSettings.LogFilePath = GetDefaultLogFilePath();
				// Log defaults: a path under the per-user local application data folder, Info
				// level and the default size constant.
				oSettings.LogLevel = LogSeverities.Info;
				oSettings.LogSize = Resources.GUIConstants.nDefaultLogsize;
			}
			if ( ( eResetOption == Enums.ResetOptions.Update ) || (eResetOption == Enums.ResetOptions.All) )
			{
				// Both update kinds go back to asking the user, with the default interval in days
				// used by the update timer.
				oSettings.NetworkSettings.ACSUpdate = Enums.UpdateSetting.AskUser;
				oSettings.NetworkSettings.PMUpdate = Enums.UpdateSetting.AskUser;
				oSettings.NetworkSettings.UpdateInterval = UpdateConstants.DefaultUpdateInterval;
			}
		}

		/// <summary>
		/// returns default environment dependen path to store ACS Files downloaded from web
		/// </summary>
		/// <returns></returns>
		public string GetDefaultUpdateStorePath()
		{
			// The update store and the ACS store both lie under the common application data
			// folder, which is shared by all users. The log file path is under the per-user local
			// application data folder instead.
			return String.Format( @"{0}\{1}\{2}\UpdateStore", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "pririvo", "Profile Migrator" );
		}

		public string GetDefaultACSStorePath()
		{
			return String.Format( @"{0}\{1}\{2}\LocalStore", Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ), "pririvo", "Profile Migrator" );
		}

		public string GetDefaultLogFilePath()
		{
			return String.Format( @"{0}\{1}\{2}", Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "pririvo", "Profile Migrator" ) + CommFunc.FormatHelper( @"\{0}.log", "Profile Migrator" );
		}

		/// <summary>
		/// Builds the editor tree for a profile folder. If the path is the current %userprofile%
		/// (compared case-insensitively), the profile is opened with the parameterless UserProfile
		/// constructor; any other path uses UserProfile(path, false). The profile is kept in
		/// _userProfile for later hive and variable work. Returns null if the environment variable
		/// is missing.
		/// </summary>
		public SortableObservableCollection<Model.EditorTreeNode> FillProfileTreeView( string sPath )
		{
			string userprofile = Environment.GetEnvironmentVariable( "userprofile" );
			if ( userprofile == null )
			{
				return null;
			}
			if ( sPath.ToLower() == userprofile.ToLower() )
			{
				_userProfile = new UserProfile();
			}
			else
			{
				_userProfile = new UserProfile( sPath, false );
			}
			SortableObservableCollection<Model.EditorTreeNode> loNodes = new SortableObservableCollection<Model.EditorTreeNode>();

			// Creates one non-checkable root named after the profile's user. FindOrAddNode depends
			// on this shape: it looks in loNodes[0].Children for the file-system and registry
			// branches.
			Model.EditorTreeNode node = new Model.EditorTreeNode( null );
			node.DisplayName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
			node.ParentName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
			node.Name = _userProfile.m_sUserName;
			node.ItemCheckable = false;
			node.IsExpanded = true;
			loNodes.Add( node );

			node.Children = LoadProfile( _userProfile, node );

			return loNodes;
		}

		private SortableObservableCollection<Model.EditorTreeNode> LoadProfile( UserProfile oUserProfile, Model.EditorTreeNode parentNode )
		{
			// Creates the file-system and registry branch nodes and fills both completely. The
			// returned collection becomes the root's Children.
			SortableObservableCollection<Model.EditorTreeNode> loNodes = new SortableObservableCollection<Model.EditorTreeNode>();

			Model.EditorTreeNode nodeFS = CreateGUITreeNode( parentNode, Resources.GUIConstants.TreeViewConstants.NodeFileSystem, String.Empty, FileRegTypes.FileSystem, false, true, false );
			nodeFS.IsExpanded = true;
			loNodes.Add( nodeFS );
			Model.EditorTreeNode nodeReg = CreateGUITreeNode( parentNode, Resources.GUIConstants.TreeViewConstants.NodeRegistry, String.Empty, FileRegTypes.Registry, false, true, false );
			nodeReg.IsExpanded = true;
			loNodes.Add( nodeReg );

			// this is perofrmance critical and should be measured
			nodeFS.Children = ExpandCompleteFileSystem( oUserProfile.m_sPath, String.Empty, nodeFS );

			// If %userprofile% is missing, this returns null for the whole branch collection, even
			// though the file-system nodes are already built.
			string userprofile = Environment.GetEnvironmentVariable( "userprofile" );
			if ( userprofile == null )
			{
				return null;
			}

			// Another user's registry hive is loaded before reading and unloaded in finally even
			// if expansion throws; the current user's hive needs neither. A
			// Win32APICallFailedException leaves the registry branch empty instead of failing the
			// whole tree.
			try
			{
				if ( oUserProfile.m_sPath.ToLower() != userprofile.ToLower() )
				{
					// No need to load hive for current user
					_userProfile.LoadHive();
				}
				nodeReg.Children = ExpandCompleteRegistry( oUserProfile.m_sRegRoot, String.Empty, nodeReg );
			}
			catch ( pririvo.CustomExceptions.Win32APICallFailedException )
			{
			}
			finally
			{
				if ( oUserProfile.m_sPath.ToLower() != userprofile.ToLower() )
				{
					// No need to load hive for current user
					_userProfile.UnloadHive();
				}
			}

			return loNodes;
		}

		public void DisplayNodeInformation( string sPreText, Model.EditorTreeNode oNode )
		{
			// Debug helper that puts all state flags of a node into one message box, one per line;
			// the separator passed as {1} is \n\r.
			string text = String.Format(
				"{0}{1}CanNotifyParentsAndChildren:\t{2}{1}HasDiffrentChildCheckedState:\t{3}{1}IsChecked:\t\t{4}{1}IsExpanded:\t\t{5}{1}IsFiltered:\t\t\t{6}{1}IsSelected:\t\t\t{7}{1}IsVisible:\t\t\t{8}{1}ItemCheckable:\t\t{9}{1}ManuallyAdded:\t\t{10}{1}Name:\t\t\t{11}{1}ParentName:\t\t\t{12}{1}DisplayName:\t\t{13}{1}Flags:\t\t\t{14}",
				sPreText, "\n\r",
					 oNode.CanNotifyParentsAndChildren,
					 oNode.HasDiffrentChildCheckedState,
					 oNode.IsChecked,
					 oNode.IsExpanded,
					 oNode.IsFiltered,
					 oNode.IsSelected,
					 oNode.IsVisible,
					 oNode.ItemCheckable,
					 oNode.ManuallyAdded,
					 oNode.Name,
					 oNode.ParentName,
					 oNode.DisplayName,
					 oNode.Flags
					 );
			Helper.GUIHelperFunctions.MessageBoxWrapper( text, Resources.GUIResource.ApplicationName );
		}

		public void SetTreeviewNodeCheckedState( Model.EditorTreeNode treenode, bool checkedState )
		{
			// Null nodes and non-checkable nodes are ignored, so callers can pass any tree node.
			if ( treenode == null )
			{
				return;
			}
			if ( treenode.ItemCheckable )
			{
				treenode.IsChecked = checkedState;
			}
		}

		private SortableObservableCollection<Model.EditorTreeNode> ExpandCompleteFileSystem(
			string sStartPath, string sFSPath, Model.EditorTreeNode parentNode )
		{
			SortableObservableCollection<Model.EditorTreeNode> loNodes = new SortableObservableCollection<Model.EditorTreeNode>();

			List<string> loDirs = new List<string>();
			List<string> loFiles = new List<string>();

			int i = 0;
			string sTemp = CommFunc.CombinePathAndName( sStartPath, sFSPath );

			pririvo.CoreFunctions.FileSystemFunctions.GetAllChildsFromDir( sTemp, loDirs, loFiles );

			for ( i = 0; i < loDirs.Count; i++ )
			{
				// Folders get the Recursive bit and files do not; CreateObjectForDefinition copies
				// this bit into m_bRecurse. CreateGUITreeNode already appends the node to
				// parentNode.Children, and the caller then assigns this returned collection, which
				// holds the same nodes, as that parent's Children.
				Model.EditorTreeNode node = CreateGUITreeNode( parentNode, loDirs[i], sFSPath, FileRegTypes.FileSystem | FileRegTypes.FileSystemDirectory | FileRegTypes.Recursive, true, true, false );
				loNodes.Add( node );
				node.Children = ExpandCompleteFileSystem( sStartPath, node.DisplayName, node );
			}
			for ( i = 0; i < loFiles.Count; i++ )
			{
				Model.EditorTreeNode node = CreateGUITreeNode( parentNode, loFiles[i], sFSPath, FileRegTypes.FileSystem | FileRegTypes.FileSystemFile, true, true, false );
				loNodes.Add( node );
			}

			return loNodes;
		}

		private SortableObservableCollection<Model.EditorTreeNode> ExpandCompleteRegistry(
			string sStartPath, string sRegKeyPath, Model.EditorTreeNode parentNode )
		{
			// Registry version of ExpandCompleteFileSystem: keys play the role of folders and
			// carry Recursive, values play the role of files. sRegKeyPath is relative to the hive
			// root passed in sStartPath.
			SortableObservableCollection<Model.EditorTreeNode> loNodes = new SortableObservableCollection<Model.EditorTreeNode>();

			List<string> loKeys = new List<string>();
			List<string> loValues = new List<string>();

			int i = 0;
			string sTemp = CommFunc.CombinePathAndName( sStartPath, sRegKeyPath );

			pririvo.CoreFunctions.RegistryFunctions.GetAllChildsFromKey( sTemp, loKeys, loValues );

			for ( i = 0; i < loKeys.Count; i++ )
			{
				Model.EditorTreeNode node = CreateGUITreeNode( parentNode, loKeys[i], sRegKeyPath, FileRegTypes.Registry | FileRegTypes.RegistryKey | FileRegTypes.Recursive, true, true, false );
				loNodes.Add( node );
				node.Children = ExpandCompleteRegistry( sStartPath, node.DisplayName, node );
			}
			for ( i = 0; i < loValues.Count; i++ )
			{
				Model.EditorTreeNode node = CreateGUITreeNode( parentNode, loValues[i], sRegKeyPath, FileRegTypes.Registry | FileRegTypes.RegistryValue, true, true, false );
				loNodes.Add( node );
			}

			return loNodes;
		}

		public ACSObject CreateObjectForDefinition( ACSCollection oACSCollection, Model.EditorTreeNode node, string sVersion )
		{
			// Applies an editor node to version sVersion of the first definition in the
			// collection. It returns null when it changed existing data, or returns the new object
			// it added. A null collection or node, or an empty sVersion, throws
			// ArgumentNullException.
			if ( oACSCollection == null )
			{
				throw new ArgumentNullException( "oACSCollection" );
			}
			if ( node == null )
			{
				throw new ArgumentNullException( "node" );
			}
			if ( String.IsNullOrEmpty( sVersion ) )
			{
				throw new ArgumentNullException( "sVersion" );
			}

			// for now every migconfig contains exactly one acsversiondefinition
			ACSDefinition oACSDef = oACSCollection.FirstACSDefinition;
			AppliedVersionData oApp = new AppliedVersionData( sVersion );
			// some helper variables
			ACSVersionData oCompareVer1 = null;
			ACSObject oTemp = null;
			bool bParentCollision = false;
			bool bVersionChanged = false;

			// Compares the node with every version data of the same kind (file system or registry,
			// judged by the FileSystem bit) that already lists sVersion, ignoring case.
			foreach ( ACSObject obj in oACSDef.m_lACSObjects )
			{
				foreach ( ACSVersionData ver in obj.m_lVersionData )
				{
					if ( (int)( node.Flags & FileRegTypes.FileSystem ) == ( (int)( ver.ObjectType & FileRegTypes.FileSystem ) ) )
					{
                            if (ver.m_lAppliedVersion.Exists(oStoredAppliedVer =>
                                       (oStoredAppliedVer.m_sAppVer.Equals(sVersion, StringComparison.CurrentCultureIgnoreCase))))
                            {
							// check if the exact same object already exists
							if ( ver.m_sParent.Equals( node.ParentName, StringComparison.CurrentCultureIgnoreCase )
								&& ver.m_sName.Equals( node.Name, StringComparison.CurrentCultureIgnoreCase )
								&& ( (int)( ver.ObjectType & ~FileRegTypes.Recursive ) == (int)( node.Flags & ~FileRegTypes.Recursive ) ) )
							{
								// An exact match on parent, name and type, with Recursive masked
								// out on both sides, means the node is already defined for this
								// version; the scan stops with that entry.
								oTemp = obj;
								oCompareVer1 = ver;
								bParentCollision = true;
								break;
							}
							// else check if there will be a collision
							ConstCommons.SrcTrgtCompareResult eCollisionResult = CommFunc.SrcTrgtCompare( ver.m_sParent, ver.m_sName, ( ver.GetType() == typeof( ACSContainerVersionData ) ) ? ( (ACSContainerVersionData)ver ).m_bRecurse : false, ver.ObjectType, node.ParentName, node.Name, node.Flags );
							// Otherwise the helper checks whether the node lies inside the
							// existing entry, using the entry's recurse flag if it is a container.
							// Among several enclosing entries the one with the longest parent path
							// wins. For example, with entries under AppData and AppData\Local, a
							// node below Local ends up compared against the AppData\Local entry.
							if ( eCollisionResult == ConstCommons.SrcTrgtCompareResult.TargetIsSubset )
							{
								// new versiondata is a child of another versiondata and is more dominant
								if ( oCompareVer1 == null || oCompareVer1.m_sParent.Length < ver.m_sParent.Length )
								{
									bVersionChanged = true;
									oCompareVer1 = ver;
									oTemp = obj;
								}
							}

						}
					}
				}
				// Only an exact match stops the outer loop; subset candidates keep the scan
				// running over all objects.
				if ( bParentCollision )
				{
					break;
				}
			}

			// verarbeitung
			if ( bParentCollision )
			{
				// update not neccescary
				oTemp.m_lVersionData.Remove( oCompareVer1 );
				// On an exact match the version data was removed just above, so applying an
				// already defined node undefines it. Its object is dropped once no version data
				// remain, the node gets its Recursive bit back, and nothing is returned.
				node.Flags |= FileRegTypes.Recursive;
				if ( oTemp.m_lVersionData.Count == 0 )
				{
					oACSDef.m_lACSObjects.Remove( oTemp );
				}
				return null;
			}
			// If the deepest enclosing entry is a container whose type carries Recursive, the node
			// is recorded as an include/exclude entry inside it, with its checked state, instead
			// of as a separate object.
			if ( bVersionChanged && ( oCompareVer1.GetType() == typeof( ACSContainerVersionData ) ) && ( ( (int)( oCompareVer1.ObjectType ) & (int)FileRegTypes.Recursive ) == (int)FileRegTypes.Recursive ) )
			{
				// exclincl will be added
				( (ACSContainerVersionData)oCompareVer1 ).AddInclExclObject( node.TreeNodeData.Name, node.TreeNodeData.ParentName, node.TreeNodeData.Flags, node.TreeNodeData.IsChecked );
				return null;
			}
			//else:
			// new object will be added
			if ( ( (int)( node.Flags ) & (int)FileRegTypes.RegistryKey ) == (int)FileRegTypes.RegistryKey )
			{
				// Otherwise a new object is made from the first matching type bit, tested in the
				// order registry key, registry value, file, directory. Each object gets a fresh
				// GUID, the node's DisplayName as its name and one version data holding the node's
				// parent and name, with sVersion as its only applied version. Containers take
				// m_bRecurse from the node's Recursive bit.
				ACSRegistryKeyObject oACSRegKey = new ACSRegistryKeyObject();
				oACSRegKey.m_sGUID = CommFunc.CreateGUID();
				oACSRegKey.m_sName = node.DisplayName;
				ACSContainerVersionData oACSVerData = new ACSContainerVersionData();
				oACSVerData.m_bRecurse = ( ( node.Flags & FileRegTypes.Recursive ) == FileRegTypes.Recursive ) ? true : false;
				oACSVerData.m_sName = node.Name;
				oACSVerData.m_sParent = node.ParentName;
				oACSVerData.m_lAppliedVersion.Add( oApp );
				oACSRegKey.AddVersionData( oACSVerData );
				oACSDef.AddACSObject( oACSRegKey );
				return oACSRegKey;
			}
			if ( ( (int)( node.Flags ) & (int)FileRegTypes.RegistryValue ) == (int)FileRegTypes.RegistryValue )
			{
				ACSRegistryValueObject oACSRegValue = new ACSRegistryValueObject();
				oACSRegValue.m_sGUID = CommFunc.CreateGUID();
				oACSRegValue.m_sName = node.DisplayName;
				ACSRegistryValueVersionData oACSVerData = new ACSRegistryValueVersionData();
				oACSVerData.m_sName = node.Name;
				oACSVerData.m_sParent = node.ParentName;
				oACSVerData.m_lAppliedVersion.Add( oApp );
				oACSRegValue.AddVersionData( oACSVerData );
				oACSDef.AddACSObject( oACSRegValue );
				return oACSRegValue;
			}
			if ( ( (int)( node.Flags ) & (int)FileRegTypes.FileSystemFile ) == (int)FileRegTypes.FileSystemFile )
			{
				ACSFileObject oACSFile = new ACSFileObject();
				oACSFile.m_sGUID = CommFunc.CreateGUID();
				oACSFile.m_sName = node.DisplayName;
				ACSFileVersionData oACSVerData = new ACSFileVersionData();
				oACSVerData.m_sName = node.Name;
				oACSVerData.m_sParent = node.ParentName;
				oACSVerData.m_lAppliedVersion.Add( oApp );
				oACSFile.AddVersionData( oACSVerData );
				oACSDef.AddACSObject( oACSFile );
				return oACSFile;
			}
			if ( ( (int)( node.Flags ) & (int)FileRegTypes.FileSystemDirectory ) == (int)FileRegTypes.FileSystemDirectory )
			{
				ACSDirectoryObject oACSDir = new ACSDirectoryObject();
				oACSDir.m_sGUID = CommFunc.CreateGUID();
				oACSDir.m_sName = node.DisplayName;
				ACSContainerVersionData oACSVerData = new ACSContainerVersionData();
				oACSVerData.m_bRecurse = ( ( node.Flags & FileRegTypes.Recursive ) == FileRegTypes.Recursive ) ? true : false;
				oACSVerData.m_sName = node.Name;
				oACSVerData.m_sParent = node.ParentName;
				oACSVerData.m_lAppliedVersion.Add( oApp );
				oACSDir.AddVersionData( oACSVerData );
				oACSDef.AddACSObject( oACSDir );
				return oACSDir;
			}
			// A node with none of the four type bits adds nothing.
			return null;
		}

		public void SetVariabilization( ACSCollection oACSCollection, bool bEnable )
		{
			// Rewrites the paths of all non-registry version data: into variable form when bEnable
			// is set, and back to resolved paths otherwise. It uses the profile last opened by
			// FillProfileTreeView; if no profile has been opened, it only logs and changes
			// nothing.
			if ( _userProfile == null )
			{
				Logger.Log( LogSeverities.Info,
							LogCategories.General,
							() => pririvo.Resources.Warnings.SetVariabilizationImpossible );
				return;
			}
			foreach ( ACSDefinition oACSDef in oACSCollection.ACSDefinitionList )
			{
				foreach ( ACSObject oACSObj in oACSDef.m_lACSObjects )
				{
					// reg handled in migfunc lib
					if ( ( (int)( oACSObj.ObjectType & FileRegTypes.Registry ) ) != (int)( FileRegTypes.Registry ) )
					{
						foreach ( ACSVersionData oACSVersion in oACSObj.m_lVersionData )
						{
							// If converting the include/exclude list or the path throws, the
							// failure is logged and that entry is skipped with continue, so it
							// keeps its old parent and name.
							string currentPath = CommFunc.CombinePathAndName( oACSVersion.m_sParent, oACSVersion.m_sName );
							if ( bEnable )
							{
								try
								{
									if ( oACSVersion.GetType() == typeof( ACSContainerVersionData ) )
									{
										_userProfile.VariabilizeExInc( ( oACSVersion as ACSContainerVersionData ).m_oInclExcl, true );
									}
								}
								catch ( System.Exception e )
								{
									string sPath = CommFunc.CombinePathAndName( ( oACSVersion as ACSContainerVersionData ).m_sParent, ( oACSVersion as ACSContainerVersionData ).m_sName );
									Logger.Log( LogSeverities.Error,
												LogCategories.Migration,
												() => pririvo.Resources.Errors.ExIncVariabilizationFailed, sPath, e.Message );
									continue;
								}
								try
								{
									currentPath = _userProfile.GetVariablizedPath( currentPath, false );
								}
								catch ( System.Exception e )
								{
									Logger.Log( LogSeverities.Error,
												LogCategories.Migration,
												() => pririvo.Resources.Errors.PathVariabilizationFailed , currentPath, e.Message);
									continue;
								}
							}
							else
							{
								try
								{
									if ( oACSVersion.GetType() == typeof( ACSContainerVersionData ) )
									{
										_userProfile.VariabilizeExInc( ( oACSVersion as ACSContainerVersionData ).m_oInclExcl, false );
									}
								}
								catch ( System.Exception e )
								{
									string sPath = CommFunc.CombinePathAndName( ( oACSVersion as ACSContainerVersionData ).m_sParent, ( oACSVersion as ACSContainerVersionData ).m_sName );
									Logger.Log( LogSeverities.Error,
												LogCategories.Migration,
												() => pririvo.Resources.Errors.ExIncDevariabilizationFailed, sPath, e.Message );
									continue;
								}
								try
								{
									currentPath = _userProfile.GetResolvedPath( currentPath, false );
								}
								catch ( System.Exception e )
								{
									Logger.Log( LogSeverities.Error,
												LogCategories.Migration,
												() => pririvo.Resources.Errors.PathDevariabilizationFailed, currentPath, e.Message );
									continue;
								}
							}
							// The converted path is split back into parent and name; the name is
							// what remains after removing the parent and one backslash. For
							// example, if the parent of %APPDATA%\Vendor\Tool comes back as
							// %APPDATA%\Vendor, the name becomes Tool.
							oACSVersion.m_sParent = pririvo.CoreFunctions.HelperFunctions.GetParentContainer( currentPath );
							oACSVersion.m_sName = currentPath.Replace( oACSVersion.m_sParent + "\\", String.Empty );
						}
					}
				}
			}
		}

		/// <summary>
		/// search for an unused standard versionname and return it
		/// </summary>
		/// <param name="oACSDef"></param>
		/// <returns></returns>
		public string GetNewVersionName( ACSDefinition oACSDef )
		{
			// Tries the default name first, then the default name with 1, 2 and so on appended
			// after a space, until ContainsVersion returns false. If the default name and the one
			// with 1 already exist, the result is the one with 2.
			if ( oACSDef == null )
			{
				throw new ArgumentNullException( "oACSDef" );
			}
			string sVersionName = Resources.GUIResource.EditorNewVersionDefaultName;
			int i = 1;
			while ( oACSDef.ContainsVersion( sVersionName ) )
			{
				sVersionName = Resources.GUIResource.EditorNewVersionDefaultName + " " + i.ToString();
				++i;
			}
			return sVersionName;
		}

		public void ValidateMigConfigs( ObservableCollection<Model.ACSMigrationConfigWrapper> loConfigs )
		{
			// A config needs repair if the version names it refers to are no longer in its ACS
			// definition. This covers a non-internal source name in the wrapper, any source name
			// in the stored config, or a target name when the target mode is defined.
			foreach ( Model.ACSMigrationConfigWrapper config in loConfigs )
			{
				bool bFound = false;

				// search for every source name
				foreach ( Model.VersionNameWrapper name in config.SrcVerNames )
				{
					if ( !name.IsInternal )
					{
						if ( !config.ACSDef.ContainsVersion( name.VersionName ) )
						{
							bFound = true;
							break;
						}
					}
				}

				if ( !bFound )
				{
					// search for every source name of the configuration
					foreach ( string name in config.ACSConfig.SrcVerNames )
					{
						if ( !config.ACSDef.ContainsVersion( name ) )
						{
							bFound = true;
							break;
						}
					}
				}

				if ( !bFound && config.ACSConfig.m_eTrgtVersion == MainFunctions.ConstAppSettings.AppVersion.defined )
				{
					if ( !config.ACSDef.ContainsVersion( config.ACSConfig.m_sTrgtVerName ) )
					{
						bFound = true;
					}
				}

				if ( bFound )
				{
					// A repaired config rebuilds its name lists and selects the first source and
					// target entries; index 0 is read, so both lists must be non-empty after
					// FillVersionNames.
					config.FillVersionNames();
					config.SelectedSrcVer = config.SrcVerNames[ 0 ];
					config.SelectedTrgtVer = config.TrgtVerNames[ 0 ];
				}
			}
		}

		#region ACS
		/* ACS-Colletion operations */

		/// <summary>
		/// returns a default collection which contains one empty acs definition
		/// with an empty version definition
		/// this is to simplify acs creation - assuming that you need one for your
		/// new acs
		/// by returning the name of the single acs definition we save some time
		/// </summary>
		/// <returns></returns>
		public ACSCollection GetDefaultACSCollection( ObservableCollection<Model.EditableStringModel> loVersionNames )
		{
			// Returns a new collection with one empty definition and one generated version, whose
			// name is added to loVersionNames. _currentACSFile is cleared because the new
			// definition has no file yet.
			ACSDefinition def = new ACSDefinition();
			ACSCollection oACSCollection = new ACSCollection();
			oACSCollection.AddACSDefinition( def );
			CreateNewVersion( oACSCollection, loVersionNames );
			_currentACSFile = String.Empty;
			return oACSCollection;
		}

		public void CreateNewVersion( ACSCollection oACSCollection, ObservableCollection<Model.EditableStringModel> loVersionNames )
		{
			// Works only on the collection's first definition and adds the new name to the UI list
			// as a VersionName string model.
			string sVersionName = CreateNewVersion( oACSCollection.FirstACSDefinition );
			loVersionNames.Add( new Model.EditableStringModel( oACSCollection, Enums.StringModelType.VersionName, sVersionName ) );
		}

		public string CreateNewVersion( ACSDefinition oACSDef )
		{
			// Adds a version definition named by GetNewVersionName, so repeated calls give the
			// default name, then the name with 1, then with 2. A null definition throws.
			if ( oACSDef == null )
			{
				throw new System.ArgumentNullException( "oACSDef" );
			}
			ACSVersionDefinition newVer = new ACSVersionDefinition();
			newVer.m_sName = GetNewVersionName( oACSDef );
			oACSDef.AddVersionDefinition( newVer, false );

			return newVer.m_sName;
		}

		public void RemoveVersion( ACSCollection oACSCollection, ObservableCollection<Model.EditableStringModel> loVersionNames, Model.EditableStringModel oModel )
		{
			// iterate through all structures and remove all references containing the version
			ACSDefinition oACSDef = oACSCollection.FirstACSDefinition;

			// Removes version oModel.Value from the first definition. A collection without a
			// definition raises ObjectNotFoundException.
			if ( oACSDef == null )
			{
				throw new pririvo.CustomExceptions.ObjectNotFoundException( "oACSDefinition" );
			}

			// Goes from the inside out: matching applied-version entries, then version data left
			// with none, then objects left without version data. All loops run backwards so that
			// RemoveAt does not skip the next item.
			for ( int i = oACSDef.m_lACSObjects.Count - 1; i >= 0; i-- )
			{
				ACSObject oACSObject = oACSDef.m_lACSObjects[ i ];
				for ( int j = oACSObject.m_lVersionData.Count - 1; j >= 0; j-- )
				{
					ACSVersionData oACSVersionData = oACSObject.m_lVersionData[ j ];

					for ( int k = oACSVersionData.m_lAppliedVersion.Count - 1; k >= 0; k-- )
					{
						AppliedVersionData oAppliedVersion = oACSVersionData.m_lAppliedVersion[ k ];
						if ( oAppliedVersion.m_sAppVer.Equals( oModel.Value, StringComparison.CurrentCultureIgnoreCase ) )
						{
							oACSVersionData.m_lAppliedVersion.RemoveAt( k );
						}
					}

					if ( oACSVersionData.m_lAppliedVersion.Count == 0 )
					{
						oACSObject.m_lVersionData.RemoveAt( j );
					}
				}

				if ( oACSObject.m_lVersionData.Count == 0 )
				{
					oACSDef.m_lACSObjects.RemoveAt( i );
				}
			}
			// Afterwards the version definition and its UI entry are removed and the indices
			// renumbered. A new default version is added if none remain, so a definition keeps at
			// least one version.
			oACSDef.m_dVerDefs.Remove( oModel.Value );
			loVersionNames.Remove( oModel );
			oACSDef.ResetVersionIndices();

			// if there is no definition version, add one
			if ( oACSDef.m_dVerDefs.Count == 0 )
			{
				CreateNewVersion( oACSCollection, loVersionNames );
			}
		}

		// Neither this function nor the Variabilization function are in the right
		// place - but due to the time requirements of the next SP it is
		// Useful to put it here
		public static string GetExeDir()
		{
			// First I needed the location of the file(s)
			// The executing assembly knows this location
			Assembly oAssembly = Assembly.GetExecutingAssembly();
			// Directory of the executing assembly, cut at the last backslash. Any failure gives an
			// empty string instead of an exception.
			string s = "";
			try
			{
				s = oAssembly.Location.Substring( 0, oAssembly.Location.LastIndexOf( "\\" ) );
			}
			catch { }

			// return the directory
			return s;
		}

		public int StartAppMonitor( ref string sFileName )
		{
			// Starts the monitor executable from the program folder with a new temporary .acsx
			// path in its -acsfile argument. The call blocks on the calling thread until the
			// process exits and returns its exit code; sFileName then holds the path that was
			// passed. If the executable is missing or no process comes back, a message is shown
			// and -1 is returned.
			string sAppMonArgs = "";
			sFileName = string.Empty;

			string dir = GuiController.GetExeDir();
			string sAppMonPath = dir + "\\" + Resources.GUIConstants.sPMAppMonExe;
			if ( pririvo.CoreFunctions.FileSystemFunctions.FileExists( sAppMonPath ) )
			{
				sFileName = GetTempFileName( ".acsx" );
				sAppMonArgs = "-acsfile \"" + sFileName + "\"";
				Process proc = Process.Start( sAppMonPath, sAppMonArgs );

				if ( proc != null )
				{
					proc.WaitForExit();
					return proc.ExitCode;
				}
			}
			Helper.GUIHelperFunctions.MessageBoxWrapper(
				CommFunc.FormatHelper( Resources.GUIResource.AppMonStartFailed, sAppMonPath ), Resources.GUIResource.ApplicationName, MessageBoxButton.OK );
			return -1;
		}

		string GetTempFileName( string sSuffix )
		{
			// Joins the temp folder, a random file name and the suffix, retrying until the path
			// does not exist. The file itself is not created.
			string path;

			do
			{
				path = System.IO.Path.Combine( System.IO.Path.GetTempPath(),
					System.IO.Path.GetRandomFileName() + sSuffix );
			}
			while ( pririvo.CoreFunctions.FileSystemFunctions.FileExists( path ) );

			return path;
		}

		/// <summary>
		/// opens a logfile with the default text app registered on this pc
		/// if there is no logfile a custom messagebox appears
		/// </summary>
		public void OpenLogFile()
		{
			// Opens the log file through the shell, so the program associated with its extension
			// shows it.
			if ( pririvo.CoreFunctions.FileSystemFunctions.FileExists( CurrentGeneralSettings.LogFilePath ) )
			{
				Process.Start( CurrentGeneralSettings.LogFilePath );
			}
			else
			{
				Helper.GUIHelperFunctions.MessageBoxWrapper(
					Resources.GUIResource.LogFileDoesNotExist,
					Resources.GUIResource.ApplicationName,
					MessageBoxButton.OK
				);
			}
		}

		/// <summary>
		/// Checks the write permissions on the given directory or the first parent directory which exists
		/// </summary>
		/// <param name="sPath"></param>
		/// <returns>True, if the user has got the necessary write permissions</returns>
		public bool CheckWritePermissionsOnDirectory( string sPath )
		{
			// Walks up from sPath to the nearest existing folder, then tests write access by
			// creating a timestamped test folder with a file inside it; any exception means false.
			// Example: for D:\Profiles\New\Sub where only D:\Profiles exists, the test folder is
			// created in D:\Profiles.
			string sRawDir;
			string date;
			String sDirectory = string.Empty;
			String sTestFile = string.Empty;

			//remove possibly backslashes from last position
			sRawDir = sPath.TrimEnd( '\\' );

			try
			{
				//search an existing directory
				while ( !pririvo.CoreFunctions.FileSystemFunctions.DirExists( sRawDir ) )
				{
					sRawDir = CommFunc.RemoveLastPathElement( sRawDir );
				}

				//get a temporary filename and test, if the user has got write permissions there
				date = string.Format( "{0:yyyy-MM-dd-HH-mm-ss-fff}", DateTime.Now );
				sDirectory = sRawDir + '\\' + pririvo.MainFunctions.StringConstants.TEMPFOLDER + date;
				pririvo.CoreFunctions.FileSystemFunctions.CreateDir( sDirectory, false );
				sTestFile = sDirectory + '\\' + pririvo.MainFunctions.StringConstants.TEMPFILE;
				pririvo.CoreFunctions.FileSystemFunctions.CreateFileWrapper( sTestFile );

				return true;
			}
			catch ( Exception )
			{
				// Creation of the test file or the directory has failed:
				// exception thrown meaning now the user has got no
				// write permissions
				return false;
			}
			finally
			{
				// Cleanup runs on success and on failure. Each delete has its own guard, so a
				// missing test file does not stop the folder from being removed.
				try
				{
					//delete the test file (in error case it does not exist, so allow the operation to fail silently)
					if ( !string.IsNullOrEmpty( sTestFile ) )
					{
						pririvo.CoreFunctions.FileSystemFunctions.DeleteFileWrapper( sTestFile, true );
					}
				}
				catch
				{ }
				try
				{
					//delete the created directory (in error case it does not exist, so allow the operation to fail silently)
					if ( !string.IsNullOrEmpty( sDirectory ) )
					{
						pririvo.CoreFunctions.FileSystemFunctions.DeleteDir( sDirectory, true );
					}
				}
				catch
				{ }
			}
		}

		#endregion ACS

		#region .NET-Parts
		//.NET Functions
		#region General
		/// <summary>
		/// Holt die Daten der auf dem Server liegenden ACS-Files und legt diese im lokalen Speicher ab
		/// </summary>
		public void NetGetACSList( BackgroundWorker oBGWorker, object oResult )
		{
			// The Net* methods are thin forwarders to NetCom. Results go into the oResult object
			// the caller supplies, and the worker is passed through for progress reports.
			_NetCom.GetACSList( oBGWorker, oResult );
		}

		/// <summary>
		/// Holt die Dateien der Liste von ACS-Files und legt diese im lokalen Speicher ab
		/// </summary>
		public void NetGetACSFiles( BackgroundWorker oBGWorker, List<global::MainFunctions.ACSAppID> lApps, object oResult )
		{
			_NetCom.GetACSFiles( oBGWorker, lApps, oResult );
		}

		public void NetAuthentificate( BackgroundWorker oBGWorker, String sUser, String sPass, object oResult )
		{
			_NetCom.Authenticate( oBGWorker, sUser, sPass, oResult );
		}

		public bool NetAuthenticationCheck()
		{
			return _NetCom.AuthenticationDone;
		}

		public void NetResetAuthentication()
		{
			_NetCom.ResetAuthentication();
		}

		public void NetCheckSerials( BackgroundWorker oBGWorker, object oResult )
		{
			// Sends every licence key known to the licensing component for checking.
			_NetCom.CheckSerials( oBGWorker, _controller.LicensingComponent.LicenseKeyList, oResult );
		}

		public void NetRegisterUser( BackgroundWorker oBGWorker
			, String sUserName
			, String sPassWord
			, String sEmail
			, String sFirstName
			, String sLastName
			, Boolean? bNewsLetter
			, String LangLCID
			, object oResult )
		{
			// A null newsletter choice is rejected. Otherwise its value is forwarded, with the
			// e-mail address placed before the user name in the forwarded call.
			if ( bNewsLetter == null )
			{
				throw new ArgumentNullException( "bNewsLetter" );
			}
			else
			{
				_NetCom.RegisterUser( oBGWorker, sEmail, sUserName, sPassWord, sFirstName, sLastName, bNewsLetter.Value, LangLCID, oResult );
			}
		}

		public void NetGetLatestPMVersion( BackgroundWorker oBGWorker, object oResult )
		{
			_NetCom.GetLatestPMVersion( oBGWorker, oResult );
		}

		#endregion
		#region Migration
		/// <summary>
		/// Fuehrt die Migration mit den im Migrationsmanager gesetzten Bedingungen aus 
		/// </summary>
		public void StartMigration( BackgroundWorker oBackgroundWorker )
		{
			// Runs on a background worker. The migrator singleton is reset, filled from
			// ProjectData and both ACS libraries combined, and then migrates while reporting
			// progress through the worker.
			Migrator.ProgressDelegate callback = null;

			try
			{
				_MigrationCanceled = false;
				if ( callback == null )
				{
					callback = delegate ( double progress, string message )
					{
						// Migrator progress runs from 0 to 1 and is scaled to a percentage for
						// ReportProgress, so 0.42 is reported as 42 together with the message.
						oBackgroundWorker.ReportProgress( (int)( progress * 100 ), message );
					};
				}
				Migrator.ProgressDelegate migrationStatusGrabber = callback;
				// Disposing first makes sure nothing left from an earlier run mixes with the
				// settings filled in next.
				Migrator.Dispose();
				Migrator.FillWithProjectSettings( ProjectData, _ProtectedACSFiles + _UserACSFiles );
				Migrator.Instance.ProgressObserver = migrationStatusGrabber;
				try
				{
					Migrator.Instance.Migrate(false);
				}
				finally
				{
					// The observer is detached and MigrationExecutedBefore is set even if Migrate
					// throws, so a failed run still counts as executed.
					Migrator.Instance.ProgressObserver = null;
					MigrationExecutedBefore = true;
				}
			}
			catch ( pririvo.CustomExceptions.CancelEventException )
			{
				// A cancel, and any other failure below, ends as a final progress report of 100
				// with a message rather than an exception passed to the worker.
				oBackgroundWorker.ReportProgress( 100, Resources.GUIResource.MigrationCanceled );
			}
			catch ( Exception e )
			{
				oBackgroundWorker.ReportProgress( 100, CommFunc.FormatHelper( Resources.GUIResource.StartStatusMigrationFailed, e.Message ) );
			}
		}

		/// <summary>
		/// Stops an activ Migration
		/// </summary>
		public bool StopMigration()
		{
			// Only a Yes answer sends the cancel event to the migrator and sets
			// _MigrationCanceled; No clears the flag and the migration goes on.
			if ( Helper.GUIHelperFunctions.MessageBoxWrapper(
												Resources.GUIResource.MigrationQueryStop,
												Resources.GUIResource.ApplicationName,
												MessageBoxButton.YesNo,
												MessageBoxImage.Question ) == MessageBoxResult.Yes )
			{
				Migrator.HandleCancelEvent( MainFunctions.CtrlType.CTRL_CANCEL_EVENT );
				_MigrationCanceled = true;
				return true;
			}
			else
			{
				_MigrationCanceled = false;
				return false;
			}
		}

		private long GetSizeOfProfile( string sProfilePath )
		{
			// Adds the value GetAllChildsFromDir returns for this folder to the totals of its
			// subfolders, recursing with the path plus a backslash plus each child name. An empty
			// path throws.
			long lSize = 0;

			if ( String.IsNullOrEmpty( sProfilePath ) )
			{
				throw new ArgumentNullException( "sProfilePath" );
			}

			List<string> dirChilds = new List<string>();
			List<string> fileChilds = new List<string>();

			lSize = pririvo.CoreFunctions.FileSystemFunctions.GetAllChildsFromDir( sProfilePath, dirChilds, fileChilds );

			foreach ( string path in dirChilds )
			{
				lSize += GetSizeOfProfile( sProfilePath + '\\' + path );
			}
			return lSize;
		}
		#endregion
		#endregion

		#region Collector
		/// <summary>
		/// Adds a sourceitem to collector list
		/// </summary>
		/// <param name="oBGWorker"></param>
		/// <param name="oItems"></param>
		/// <param name="sPath"></param>
		public void AddSourceOUItem( BackgroundWorker oBGWorker, ObservableCollection<SourceItemWrapper> oItems, string sPath )
		{
			// Adds an OU source item unless one with exactly the same path (case-sensitive) is
			// already in the grid list. The item's profiles are counted before it joins the
			// project.
			if ( oItems == null )
			{
				throw new ArgumentNullException( "oItems" );
			}

			if ( oItems.FirstOrDefault( o => o.ItemType == SourceItemType.OU && o.Path == sPath ) != null )
			{
				return;
			}

			SourceItemWrapper item = new SourceItemWrapper( SourceItemType.OU, sPath );

			item.CountProfiles( ProjectData.TargetProfileProperties.UpdateUser, false, ProjectData.SourceProfileProperties.ADVariables );

			ProjectData.SourceProfileProperties.AddSourceItem( item );

			// Collects new AD variables the same way LoadProjectFile does, then recounts every
			// source item so that each one sees the extended variable list.
			foreach ( string variable in item.GetADVars() )
			{
				List<ADVariableWrapper> templist = _controller.ProjectData.SourceProfileProperties.ADVariables;
				if ( templist.FirstOrDefault( o => o.Variable.ToLower() == variable.ToLower() ) == null
					&& variable.ToLower() != "%username%".ToLower()
					&& variable.ToLower() != "%userdomain%".ToLower() )
				{
					_controller.ProjectData.SourceProfileProperties.ADVariables.Add( new ADVariableWrapper( variable, String.Empty ) );
				}
			}

			foreach ( SourceItemWrapper sourceItem in ProjectData.SourceProfileProperties.GetSourceItems() )
			{
				sourceItem.UpdateProfileCount( ProjectData.TargetProfileProperties.UpdateUser, sourceItem.UseRDSPath, ProjectData.SourceProfileProperties.ADVariables );
			}
			// The progress value 0 is only a carrier here: the new item travels in UserState to
			// the worker's progress handler on the UI thread.
			oBGWorker.ReportProgress( 0, item );

			ProjectDataChanged = true;
		}

		/// <summary>
		/// Adds DirItem to collector list
		/// </summary>
		/// <param name="oItems"></param>
		/// <param name="sPath"></param>
		/// <returns>false if already existing</returns>
		public bool AddSourceDirItemPrerequisites( ObservableCollection<SourceItemWrapper> oItems, string sPath )
		{
			// Decides whether a share folder may be added. A trailing backslash is appended on
			// both sides before each prefix test, so C:\Prof is not taken as the parent of
			// C:\Profiles.
			if ( oItems == null )
			{
				throw new ArgumentNullException( "oItems" );
			}
			if ( sPath == null )
			{
				throw new ArgumentNullException( "sPath" );
			}

			// An existing share equal to or above the new path already covers it: the user is told
			// which one and false is returned.
			if ( oItems.FirstOrDefault( o => o.ItemType == SourceItemType.Share
											&& ( sPath + '\\' ).ToLower().StartsWith( ( o.Path + '\\' ).ToLower() ) ) != null )
			{
				// Is already included because one of the included directories
				// is more general than this one. Don't do that... Only needed for
				// GUI
				Helper.GUIHelperFunctions.MessageBoxWrapper(
					CommFunc.FormatHelper( Resources.GUIResource.ProfilesSourceDirParentFound,
						oItems.FirstOrDefault( o => o.ItemType == SourceItemType.Share && ( sPath + '\\' ).ToLower().StartsWith( ( o.Path + '\\' ).ToLower() ) ).Path,
						sPath ),
					Resources.GUIResource.ApplicationName,
					MessageBoxButton.OK
				);
				return false;
			}

			// If the new path lies above existing shares, the user is asked. On No nothing
			// changes; on Yes those shares are removed from the grid list and from the project
			// sources before true is returned.
			if ( oItems.FirstOrDefault( o => o.ItemType == SourceItemType.Share && ( o.Path + '\\' ).ToLower().StartsWith( ( sPath + '\\' ).ToLower() ) ) != null )
			{
				// Parent directory for this one found ?
				if ( Helper.GUIHelperFunctions.MessageBoxWrapper(
					CommFunc.FormatHelper( Resources.GUIResource.ProfilesSourceDirIsMoreGeneral, sPath ),
					Resources.GUIResource.ApplicationName,
					MessageBoxButton.YesNo )
						== MessageBoxResult.No )
					return false;
				// remove all dirs that are included by the dir to add
				var toRemove = oItems.Where( o => o.ItemType == SourceItemType.Share && ( o.Path + '\\' ).ToLower().StartsWith( ( sPath + '\\' ).ToLower() ) ).ToList();
				foreach ( var item in toRemove )
				{
					oItems.Remove( item );
				}
				// Look if they are members of the migration Projects source paths and if so -
				// Remove them.
				var toRemove2 = _controller.ProjectData.SourceProfileProperties.GetSourceItems().Where( o => o.ItemType == SourceItemType.Share && ( o.Path + '\\' ).ToLower().StartsWith( ( sPath + '\\' ).ToLower() ) ).ToList();
				foreach ( var nextToRemove in toRemove2 )
				{
					ProjectData.SourceProfileProperties.RemoveSourceItem( nextToRemove );
				}
			}

			return true;
		}


		/// <summary>
		/// Adds a Dirsourceitem to the collector list
		/// </summary>
		/// <param name="oBGWorker"></param>
		/// <param name="oItems"></param>
		/// <param name="sPath"></param>
		public void AddSourceDirItem( BackgroundWorker oBGWorker, ObservableCollection<SourceItemWrapper> oItems, string sPath )
		{
			// Creates a share item, counts its profiles, hands it to the UI through ReportProgress
			// and adds it to the project. It does no duplicate or parent check of its own.
			if ( oItems == null )
			{
				throw new ArgumentNullException( "oItems" );
			}

			SourceItemWrapper item = new SourceItemWrapper( SourceItemType.Share, sPath );

			item.CountProfiles( ProjectData.TargetProfileProperties.UpdateUser, item.UseRDSPath, ProjectData.SourceProfileProperties.ADVariables );

			oBGWorker.ReportProgress( 0, item );

			ProjectData.SourceProfileProperties.AddSourceItem( item );

			ProjectDataChanged = true;
		}

		/// <summary>
		/// Shortened wrapper which only operates with one Result
		/// </summary>
		/// <param name="sCurrent"></param>
		/// <param name="sTitle"></param>
		/// <param name="sResult"></param>
		/// <returns></returns>
		public Forms.DialogResult FolderBrowserDialogWrapper( string sCurrent, string sTitle, ref string sResult, IntPtr hWnd, pririvo.CoreFunctions.FileSystemFunctions.FolderSelectionNamespaces eNamespace )
		{
			// Single-result form of the dialog wrapper: only the first selected path is returned.
			// sResult stays unchanged on cancel or when nothing was selected.
			if ( sTitle == null )
			{
				throw new ArgumentNullException( "sTitle" );
			}

			List<String> loResult = new List<String>();
			Forms.DialogResult eResult = FolderBrowserDialogWrapper( sCurrent, sTitle, ref loResult, false, hWnd, eNamespace );

			if ( eResult == Forms.DialogResult.Cancel )
			{
				return eResult;
			}

			if ( loResult.Count > 0 )
			{
				sResult = loResult[ 0 ];
			}

			return eResult;
		}

		/// <summary>
		/// FolderBrowserDialog - wrapper to enable tabs
		/// </summary>
		/// <param name="title"></param>
		/// <returns></returns>
		public Forms.DialogResult FolderBrowserDialogWrapper( string sCurrent, string sTitle, ref List<String> sResult, bool bMultiSelect, IntPtr hWnd, pririvo.CoreFunctions.FileSystemFunctions.FolderSelectionNamespaces eNamespace )
		{
			// Configures the folder browser with the title, start folder, owner handle, namespace
			// and multi-select flag. On OK every selected path is appended to the caller's list,
			// which is not cleared first.
			if ( sTitle == null )
			{
				throw new ArgumentNullException( "sTitle" );
			}

			FolderBrowser fb = new FolderBrowser();
			fb.Title = sTitle;
			fb.InitialFolder = sCurrent;
			fb.WindowHandle = hWnd;
			fb.Namespace = eNamespace;
			fb.MultiSelection = bMultiSelect;

			Forms.DialogResult result = fb.ShowDialog();

			if ( result == Forms.DialogResult.Cancel )
			{
				return result;
			}

			foreach ( string s in fb.SelectedPath )
			{
				sResult.Add( s );
			}

			return result;
		}

		#endregion

		#region Editor

		public ObservableCollection<ACSDefinition> GetProducts( ACSCollection oCollection, string sVendor )
		{
			// Returns the definitions whose vendor matches sVendor exactly (case-sensitive),
			// sorted with ACSDefinitionComparer into a new collection.
			if ( oCollection == null )
			{
				throw new ArgumentNullException( "oCollection" );
			}
			List<ACSDefinition> products = new List<ACSDefinition>();
			foreach ( ACSDefinition def in oCollection.ACSDefinitionList )
			{
				if ( def.m_sProductVendor == sVendor )
				{
					products.Add( def );
				}
			}

			products.Sort( new ACSDefinitionComparer() );

			return new ObservableCollection<ACSDefinition>( products );
		}

		/// <summary>
		/// Tries to load acsx files from user directory
		/// </summary>
		/// <returns></returns>
		public SortableObservableCollection<Model.ACSTreeNode> LoadACSFiles( string sACSPath )
		{
			// load acs files from user dir
			_ProtectedACSFiles.Clear();
			// Both libraries are emptied before reloading, so definitions held only in memory
			// disappear from them.
			_UserACSFiles.Clear();

			SortableObservableCollection<Model.ACSTreeNode> loRootNodes = new SortableObservableCollection<Model.ACSTreeNode>();
			try
			{
				// Load failures are swallowed so the tree is still built; a library that fails to
				// load shows as empty.
				_ProtectedACSFiles.LoadACSFromDir( CommFunc.CombinePathAndName( sACSPath, "pririvo" ) );
			}
			catch { }

			// Two root nodes: the protected library is marked IsProtected and the user library is
			// not, and GetACSList passes the same flag down to vendor and product nodes.
			Model.ACSTreeNode nodeProtected = new Model.ACSTreeNode( null );
			nodeProtected.DisplayName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
			nodeProtected.ParentName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
			nodeProtected.Name = Resources.GUIResource.pririvoACSLibrary;
			nodeProtected.ItemCheckable = false;
			nodeProtected.IsProtected = true;
			nodeProtected.IsExpanded = true;
			nodeProtected.IsRoot = true;
			nodeProtected.Children = GetACSList( _ProtectedACSFiles, true );
			loRootNodes.Add( nodeProtected );

			try
			{
				_UserACSFiles.LoadACSFromDir( CommFunc.CombinePathAndName( sACSPath, "UserLibrary" ) );
			}
			catch { }

			Model.ACSTreeNode nodeUser = new Model.ACSTreeNode( null );
			nodeUser.DisplayName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
			nodeUser.ParentName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
			nodeUser.Name = Resources.GUIResource.UserACSLibrary;
			nodeUser.ItemCheckable = false;
			nodeUser.IsProtected = false;
			nodeUser.IsExpanded = true;
			nodeUser.IsRoot = true;
			nodeUser.Children = GetACSList( _UserACSFiles, false );
			loRootNodes.Add( nodeUser );

			return loRootNodes;
		}

		/// <summary>
		/// returns an ACSTreeNode Collection of the given ACSCollection
		/// </summary>
		/// <param name="oACSCollection"></param>
		private SortableObservableCollection<Model.ACSTreeNode> GetACSList( ACSCollection oCollection, bool bProtect )
		{
			// Builds vendor nodes, each with product nodes for its definitions, and attaches each
			// definition to its product node. The tree is then sorted recursively.
			SortableObservableCollection<Model.ACSTreeNode> lACSTree = new SortableObservableCollection<Model.ACSTreeNode>();

			foreach ( string temp in GetUniqueProductVendors( oCollection ) )
			{
				Model.ACSTreeNode guiVendorNode = new Model.ACSTreeNode( null );
				guiVendorNode.DisplayName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
				guiVendorNode.ParentName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
				guiVendorNode.Name = temp;
				guiVendorNode.ItemCheckable = false;
				guiVendorNode.IsProtected = bProtect;

				SortableObservableCollection<Model.ACSTreeNode> loACS = new SortableObservableCollection<Model.ACSTreeNode>();
				foreach ( ACSDefinition def in GetProducts( oCollection, temp ) )
				{
					Model.ACSTreeNode guiProductNode = new Model.ACSTreeNode( guiVendorNode );
					guiProductNode.DisplayName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
					guiProductNode.ParentName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
					guiProductNode.Name = def.m_sName;
					guiProductNode.ACSDef = def;
					guiProductNode.ItemCheckable = false;
					guiProductNode.IsProtected = bProtect;
					loACS.Add( guiProductNode );
				}
				guiVendorNode.Children = loACS;

				lACSTree.Add( guiVendorNode );
			}
			SortACSTreeNodes( lACSTree );

			// An empty library still gets one placeholder node, so the tree never shows a root
			// without children.
			if ( lACSTree.Count == 0 )
			{
				Model.ACSTreeNode emptyNode = new Model.ACSTreeNode( null );
				emptyNode.DisplayName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
				emptyNode.ParentName = Resources.GUIConstants.TreeViewConstants.NodeTopLevel;
				emptyNode.Name = Resources.GUIResource.ACSTreeNodeNoACS;
				emptyNode.ItemCheckable = false;
				emptyNode.IsProtected = true;
				emptyNode.IsExpanded = true;
				emptyNode.IsRoot = true;
				lACSTree.Add( emptyNode );
			}

			return lACSTree;
		}

		/// <summary>
		/// returns a blank ObservableCollection<ACSMigrationConfigWrapper> containing exactly one
		/// entry per acs definition in _ProtectedACSFiles + _UserACSFiles - files
		/// With the objective to fill "LoGridViewData" in mainwindow
		/// </summary>
		/// <returns></returns>
		public ObservableCollection<Model.ACSMigrationConfigWrapper> GetACSConfigs( ObservableCollection<Model.AppBitnessWrapper> availableValues )
		{
			// Wraps each project migration config whose definition GUID exists in either library.
			// Configs that point to a missing definition are dropped from the result and also
			// removed from ProjectData.
			ObservableCollection<Model.ACSMigrationConfigWrapper> loACSConfigData = new ObservableCollection<Model.ACSMigrationConfigWrapper>();
			List<string> lsInvalidMigConfigs = new List<string>();

			foreach ( ACSMigrationConfig config in ProjectData.ACSConfigs )
			{
				ACSDefinition oACSDef = ( _ProtectedACSFiles + _UserACSFiles ).GetACSDefinition( config.m_sACSGUID );

				if ( oACSDef == null )
				{
					// delete migconfig if no definition found
					// yes - this is sheer evil - but convenient, not performance critical,
					// and the removal algorithms are "high-numbered" listelements first
					lsInvalidMigConfigs.Add( config.m_sACSGUID );
					continue;
				}
				loACSConfigData.Add( new Model.ACSMigrationConfigWrapper( config, oACSDef, availableValues ) );
			}

			if ( lsInvalidMigConfigs.Count > 0 )
			{
				// Removes every config whose GUID was collected above; RemoveAll compares the GUID
				// strings exactly.
				ProjectData.ACSConfigs.RemoveAll( oMigCfg => lsInvalidMigConfigs.Exists( delegate ( string sMigInvalid )
				{
					if ( sMigInvalid == oMigCfg.m_sACSGUID )
					{
						return true;
					}
					return false;
				}
				) );
			}

			return loACSConfigData;
		}

		public string GetTargetPath( string sCurrent, IntPtr hWnd )
		{
			string result = String.Empty;
			// Returns sCurrent unchanged on cancel. On OK with no selection, the empty starting
			// string is returned.
			if ( FolderBrowserDialogWrapper( sCurrent, Resources.GUIResource.ProfilesDialogHeaderTargetPath, ref result, hWnd, pririvo.CoreFunctions.FileSystemFunctions.FolderSelectionNamespaces.TargetProfiles ) == Forms.DialogResult.Cancel )
			{
				return sCurrent;
			}
			else
			{
				return result;
			}
		}

		public string GetNTUserDatPath( string sCurrent, IntPtr hWnd )
		{
            string result = String.Empty;
            // Same pattern as GetTargetPath, with the same dialog title but browsing the source
            // profile namespace.
            if (FolderBrowserDialogWrapper(sCurrent,
                        Resources.GUIResource.ProfilesDialogHeaderTargetPath,
                        ref result, hWnd, pririvo.CoreFunctions.FileSystemFunctions.FolderSelectionNamespaces.SourceProfiles) == Forms.DialogResult.Cancel)
            {
                return sCurrent;
            }
            return result;
		}
		#region Collector Section

		/// <summary>
		/// Removes an entry from grid datasource and updates project data
		/// </summary>
		/// <param name="oItems"></param>
		/// <param name="oItem"></param>
		public void RemoveSourceItem( ObservableCollection<SourceItemWrapper> oItems, SourceItemWrapper oItem )
		{
			// Keeps the grid list and the project sources in step and marks the project dirty.
			oItems.Remove( oItem );
			ProjectData.SourceProfileProperties.RemoveSourceItem( oItem );
			ProjectDataChanged = true;
		}

		#endregion Collector Section

		#region Migration Matrix
		/// <summary>
		/// adds a migration config for the acs definition of the given node (or for all
		/// acs definitions beneath it) to the project and to the migration matrix data
		/// </summary>
		public void AddACSMigrationConfig( Model.ACSTreeNode oACSTreeNode, ObservableCollection<Model.ACSMigrationConfigWrapper> loACSConfigData, ObservableCollection<Model.AppBitnessWrapper> availableValues )
		{
			#region * sanity checks *
			// A node without a definition is a vendor node: the call recurses into each of its
			// product children and stops.
			if ( oACSTreeNode == null )
				throw new ArgumentNullException( "oACSTreeNode" );
			// Test if is a product with subsequent versions beneath it.
			if ( oACSTreeNode.ACSDef == null )
			{
				foreach ( var childTreeNode in oACSTreeNode.Children )
					AddACSMigrationConfig( ( Model.ACSTreeNode )childTreeNode, loACSConfigData, availableValues );
				return;
			}
			// At most one config per version: if the matrix already holds as many configs for this
			// definition as the definition has versions, nothing is added.
			if ( loACSConfigData.Count( o => o.ACSDef == oACSTreeNode.ACSDef ) >= oACSTreeNode.ACSDef.m_dVerDefs.Count )
				return;
			#endregion
			// Create the new data structure
			var newStruct = new ACSMigrationConfig();
			newStruct.m_sACSGUID = oACSTreeNode.ACSDef.m_sGUID;
			newStruct.m_eTrgtBitness = ProjectData.TargetProfileProperties.Bitness;
			{ // Fill it with the versions, that come naturally from ACSDef
				// Source versions are listed in version-index order. With exactly one version, the
				// target is preset to that version in defined mode, so a single-version definition
				// needs no further choice.
				var verDefs = oACSTreeNode.ACSDef.m_dVerDefs.Values.ToList<ACSVersionDefinition>();
				verDefs.Sort( new ACSVersionDefinitionIndexComparer() );
				{
					var lSourceVersions = new List<string>();
					foreach ( var oVerDef in verDefs )
						lSourceVersions.Add( oVerDef.m_sName );
					newStruct.SrcVerNames = lSourceVersions;
					if ( newStruct.SrcVerNames.Count == 1 )
					{ // Set the default target version, if it's the only source version.
						newStruct.m_sTrgtVerName = newStruct.SrcVerNames[ 0 ];
						newStruct.m_eTrgtVersion = ConstAppSettings.AppVersion.defined;
					}
					// The config goes into the project and its wrapper into the grid data
					// together, and the project is marked dirty.
					CurrentController.ProjectData.ACSConfigs.Add( newStruct );
					loACSConfigData.Add( new Model.ACSMigrationConfigWrapper( newStruct, oACSTreeNode.ACSDef, availableValues ) );
					ProjectDataChanged = true;
				}
			}
		}

		public void AddMissingTreeNodes( ACSDefinition oACSDef, SortableObservableCollection<Model.EditorTreeNode> loNodes )
		{
			// Makes sure every object of the definition has a node in the profile tree, adding
			// marked nodes for paths the profile lacks and for include/exclude entries, then sorts
			// the whole tree.
			if ( oACSDef == null )
			{
				throw new ArgumentNullException( "oACSDef" );
			}
			Model.EditorTreeNode node = null;

			foreach ( ACSObject oObj in oACSDef.m_lACSObjects )
			{
				foreach ( ACSVersionData oVerData in oObj.m_lVersionData )
				{
					node = FindOrAddNode( oVerData, loNodes );
					AddInclExclNodes( oVerData, node );
				}
			}
			SortGUITreeNodes( loNodes );
		}

		/// <summary>
		/// Iteratively removes all manually added nodes for a given node 
		/// </summary>
		/// <param name="oNode"></param>
		public void RemoveManuallyAddedNodes( Model.EditorTreeNode oNode )
		{
			// Removes marked children from the back, so indexes stay valid, and then recurses into
			// the children that remain.
			for ( int i = oNode.Children.Count - 1; i >= 0; --i )
			{
				if ( oNode.Children[ i ].ManuallyAdded )
				{
					oNode.Children.RemoveAt( i );
				}
			}
			foreach ( Model.EditorTreeNode node in oNode.Children )
			{
				RemoveManuallyAddedNodes( node );
			}
		}

		private List<String> GetUniqueProductVendors( ACSCollection oCollection )
		{
			// Returns the distinct vendor names of the collection, sorted with the default string
			// order; vendor comparison is case-sensitive.
			List<String> loVendors = new List<String>();

			foreach ( ACSDefinition oACSDef in oCollection.ACSDefinitionList )
			{
				if ( loVendors.Contains( oACSDef.m_sProductVendor ) == false )
				{
					loVendors.Add( oACSDef.m_sProductVendor );
				}
			}
			loVendors.Sort();
			return loVendors;
		}

		/// <summary>
		/// Search for a node that is represented by oVerData in gui node collection loNodes. 
		/// Function is recursively.
		/// </summary>
		/// <param name="oVerData"></param>
		/// <param name="loNodes"></param>
		/// <returns></returns>
		private Model.EditorTreeNode FindOrAddNode( ACSVersionData oVerData, ObservableCollection<Model.EditorTreeNode> loNodes )
		{
			if ( oVerData == null )
			{
				throw new ArgumentNullException( "oVerData" );
			}

			// An empty tree or a version data that is neither file system nor registry gives null.
			if ( loNodes.Count == 0 )
			{
				return null;
			}

			FileRegTypes eTypeMain;
			FileRegTypes eTypeContainer;
			if ( ( oVerData.ObjectType & FileRegTypes.FileSystem ) == FileRegTypes.FileSystem )
			{
				eTypeMain = FileRegTypes.FileSystem;
				eTypeContainer = FileRegTypes.FileSystemDirectory | FileRegTypes.Recursive;
			}
			else if ( ( oVerData.ObjectType & FileRegTypes.Registry ) == FileRegTypes.Registry )
			{
				eTypeMain = FileRegTypes.Registry;
				eTypeContainer = FileRegTypes.RegistryKey | FileRegTypes.Recursive;
			}
			else
			{
				return null;
			}

			Model.EditorTreeNode oParent = null;
			// Looks in the root's children for the branch whose flags contain the main type;
			// without that branch, null is returned.
			foreach ( Model.EditorTreeNode node in loNodes[ 0 ].Children )
			{
				if ( ( node.Flags & eTypeMain ) == eTypeMain )
				{
					oParent = node;
					break;
				}
			}
			if ( oParent == null )
			{
				return null;
			}

			// search for parent
			Model.EditorTreeNode oParentNode = oParent;
			if ( oVerData.m_sParent != String.Empty )
			{
				// Walks the parent path one segment at a time, matching container nodes
				// case-insensitively and creating a manually added container for any missing
				// segment. For AppData\Local, the accumulated parent path is AppData when Local is
				// handled, and AppData\Local afterwards.
				List<string> parents = oVerData.m_sParent.Split( '\\' ).ToList<string>();
				string sParents = String.Empty;
				while ( parents.Count > 0 )
				{
					Model.EditorTreeNode oNodeTemp = null;
					foreach ( Model.EditorTreeNode node in oParentNode.Children )
					{
						if ( node.TreeNodeData.NameLower == parents[ 0 ].ToLower() )
						{
							if ( ( node.Flags & FileRegTypes.FileSystemDirectory ) == FileRegTypes.FileSystemDirectory || ( node.Flags & FileRegTypes.RegistryKey ) == FileRegTypes.RegistryKey )
							{
								oNodeTemp = node;
								break;
							}
						}
					}
					if ( oNodeTemp == null )
					{
						Model.EditorTreeNode newNode = CreateGUITreeNode( oParentNode, parents[ 0 ], sParents, eTypeMain | eTypeContainer, true, true, true );
						oParentNode = newNode;
					}
					else
					{
						oParentNode = oNodeTemp;
					}
					sParents = ( sParents + '\\' + parents[ 0 ] ).Trim( '\\' );
					parents.RemoveAt( 0 );
				}
			}
			Model.EditorTreeNode oChild = null;
			foreach ( Model.EditorTreeNode node in oParentNode.Children )
			{
				if ( node.TreeNodeData.NameLower == oVerData.m_sName.ToLower() )
				{
					// A leaf matches only if its name matches and it is a container exactly when
					// the version data is a container, so a file and a folder with the same name
					// are kept apart.
					if ( ( ( ( oVerData as ACSContainerVersionData ) != null )
						== ( ( ( node.Flags & FileRegTypes.FileSystemDirectory ) == FileRegTypes.FileSystemDirectory )
						|| ( ( node.Flags & FileRegTypes.RegistryKey ) == FileRegTypes.RegistryKey ) ) ) )
					{
						oChild = node;
						break;
					}
				}
			}
			if ( oChild == null )
			{
				// A missing leaf is created as manually added, so RemoveManuallyAddedNodes can
				// strip it again later.
				oChild = CreateGUITreeNode( oParentNode, oVerData.m_sName, oVerData.m_sParent, eTypeMain | oVerData.ObjectType, true, true, true );
			}
			return oChild;
		}

		/// <summary>
		/// Adds all child nodes of given ACSVersionData as GUI-Nodes to node
		/// </summary>
		/// <param name="oVerData"></param>
		/// <param name="oNode"></param>
		private void AddInclExclNodes( ACSVersionData oVerData, Model.EditorTreeNode oNode )
		{
			if ( oVerData == null )
			{
				throw new ArgumentNullException( "oVerData" );
			}
			if ( oNode == null )
			{
				throw new ArgumentNullException( "oNode" );
			}
			// Only folders and registry keys carry include/exclude entries; any other type returns
			// without changes.
			if ( ( ( ( oVerData.ObjectType & FileRegTypes.FileSystemDirectory ) != FileRegTypes.FileSystemDirectory ) && ( ( oVerData.ObjectType & FileRegTypes.RegistryKey ) != FileRegTypes.RegistryKey ) ) )
			{
				return;
			}

			FileRegTypes eTypeMain;
			FileRegTypes eTypeContainer;
			if ( ( oVerData.ObjectType & FileRegTypes.FileSystem ) == FileRegTypes.FileSystem )
			{
				eTypeMain = FileRegTypes.FileSystem;
				eTypeContainer = FileRegTypes.FileSystemDirectory | FileRegTypes.Recursive;
			}
			else if ( ( oVerData.ObjectType & FileRegTypes.Registry ) == FileRegTypes.Registry )
			{
				eTypeMain = FileRegTypes.Registry;
				eTypeContainer = FileRegTypes.RegistryKey | FileRegTypes.Recursive;
			}
			else
			{
				return;
			}

			InclExclWrapper oIncl = ( (ACSContainerVersionData)oVerData ).m_oInclExcl;

			// Each top-level entry is attached below the node of its container version data.
			foreach ( InclExclEntry ver in oIncl.m_loSubItems )
			{
				Model.EditorTreeNode oParent = oNode;
				InclExclEntryToGUITreeNode( ver, oParent, eTypeMain, eTypeContainer );
			}
		}

		/// <summary>
		/// Adds nodes to complete structure
		/// </summary>
		/// <param name="oInExEntry"></param>
		/// <param name="oParent"></param>
		/// <param name="eRootType"></param>
		/// <param name="eContainerType"></param>
		private static void InclExclEntryToGUITreeNode( InclExclEntry oInExEntry, Model.EditorTreeNode oParent, FileRegTypes eRootType, FileRegTypes eContainerType )
		{
			if ( oInExEntry == null )
			{
				throw new ArgumentNullException( "oInExEntry" );
			}
			if ( oParent == null )
			{
				throw new ArgumentNullException( "oParent" );
			}

			// Like FindOrAddNode, each missing parent segment becomes a manually added container,
			// but existing segments match by name alone, without checking the container flags.
			if ( oInExEntry.m_sParent != String.Empty )
			{
				List<string> temp = oInExEntry.m_sParent.Split( '\\' ).ToList<string>();
				string parents = String.Empty;
				while ( temp.Count > 0 )
				{
					Model.EditorTreeNode oChild = null;
					foreach ( Model.EditorTreeNode node in oParent.Children )
					{
						if ( node.TreeNodeData.NameLower == temp[ 0 ].ToLower() )
						{
							oChild = node;
							break;
						}
					}
					if ( oChild == null )
					{
						Model.EditorTreeNode newNode = CreateGUITreeNode( oParent, temp[ 0 ], parents, eRootType | eContainerType, true, true, true );
						oParent = newNode;
					}
					else
					{
						oParent = oChild;
					}

					parents = ( parents + '\\' + temp[ 0 ] ).Trim( '\\' );
					temp.RemoveAt( 0 );
				}
			}

			Model.EditorTreeNode oChildren = null;
			foreach ( Model.EditorTreeNode node in oParent.Children )
			{
				if ( node.TreeNodeData.NameLower == oInExEntry.m_sName.ToLower() )
				{
					oChildren = node;
					break;
				}
			}
			// The entry's own node is reused if the name matches, otherwise created with the
			// entry's type. Container entries then recurse into their sub-entries below that node.
			if ( oChildren == null )
			{
				oChildren = CreateGUITreeNode( oParent, oInExEntry.m_sName, oInExEntry.m_sParent, eRootType | oInExEntry.m_eObjType, true, true, true );
			}
			if ( oInExEntry.m_bContainer )
			{
				foreach ( InclExclEntry ver in oInExEntry.m_oInclExclEntries.m_loSubItems )
				{
					InclExclEntryToGUITreeNode( ver, oChildren, eRootType, eContainerType );
				}
			}
			return;
		}


		private static Model.EditorTreeNode CreateGUITreeNode( Model.EditorTreeNode oParent, string sName, string sParent, FileRegTypes eType, bool bCheckable, bool bVisible, bool bManuallyAdded )
		{
			// DisplayName is the parent path plus the name, which the expand methods use as the
			// relative path one level down. A non-null parent gets the node appended to its
			// Children here.
			Model.EditorTreeNode tempNode = new Model.EditorTreeNode( oParent );
			tempNode.ParentName = sParent;
			tempNode.Name = sName;
			tempNode.DisplayName = CommFunc.CombinePathAndName( tempNode.ParentName, tempNode.Name );
			tempNode.Flags = eType;
			tempNode.ItemCheckable = bCheckable;
			tempNode.IsVisible = bVisible;
			tempNode.ManuallyAdded = bManuallyAdded;
			if ( oParent != null )
			{
				oParent.Children.Add( tempNode );
			}
			return tempNode;
		}


		#endregion Migration Matrix 
		/// <summary>
		/// Resets the Project Settings to none-exisiting
		/// </summary>
		public void ResetProjectSettings()
		{
			// Clears the file name and replaces the project with an empty one, so a later save
			// asks for a file name.
			_currentProjectFile = String.Empty;
			ProjectData = new MigrationProjectSettings();
		}

		/// <summary>
		/// removes an entry from the collection in the treeview in the migration matrix
		/// </summary>
		public void RemoveMigConfig( Model.ACSMigrationConfigWrapper oObject, ObservableCollection<Model.ACSMigrationConfigWrapper> ACSGridViewData )
		{
			if ( oObject == null )
			{
				// Removes the config from the project and its wrapper from the grid together; null
				// arguments throw.
				throw new ArgumentNullException( "oObject" );
			}
			if ( ACSGridViewData == null )
			{
				throw new ArgumentNullException( "ACSGridViewData" );
			}

			ProjectData.ACSConfigs.Remove( oObject.ACSConfig );
			ACSGridViewData.Remove( oObject );

			ProjectDataChanged = true;
		}
		#region recursive categorization and sorting 
		/// <summary>
		/// sorts nodes using their name
		/// recursive 
		/// </summary>
		/// <param name="loNodes"></param>
		public void SortGUITreeNodes( SortableObservableCollection<Model.EditorTreeNode> loNodes )
		{
			// Sorts each level with the node comparer, then recurses into every child collection.
			loNodes.Sort( new Comparer.GUITreeNodeComparer() );
			foreach ( Model.EditorTreeNode currentNode in loNodes )
				SortGUITreeNodes( currentNode.Children );
		}

		public void SortACSTreeNodes( SortableObservableCollection<Model.ACSTreeNode> loNodes )
		{
			loNodes.Sort( new Comparer.ACSTreeNodeComparer() );
			foreach ( Model.ACSTreeNode currentNode in loNodes )
				SortACSTreeNodes( currentNode.Children );
		}
		#endregion recursive categorization
		public ObservableCollection<SourceItemWrapper> GetSourceItems()
		{
			// Returns a new collection over the current source items, so adding to it or removing
			// from it does not change the project's list.
			return new ObservableCollection<SourceItemWrapper>( ProjectData.SourceProfileProperties.GetSourceItems() );
		}

		public bool GetDefaultDirsOfProfile( string sProfilePath, ref string sWinDir, ref string sProfileDir, ref string sProgramFilesDir )
		{
			UserProfile profile;
			// Opens the profile with UserProfile(path, true); if that throws, false is returned
			// and the ref strings are left as they were. On success the three folders come from
			// the profile's virtual-folder table.
			try
			{
				profile = new UserProfile( sProfilePath, true );
			}
			catch ( System.Exception )
			{
				return false;
			}
			sWinDir = profile.m_dVirtDirs[ "Windows" ];
			sProfileDir = profile.m_dVirtDirs[ "User Profiles" ];
			sProgramFilesDir = profile.m_dVirtDirs[ "Program Files" ];
			return true;
		}


		#region APP-Editor
		public ACSDefinition CreateNewACS( String sProduct, String sVendor )
		{
			// The new definition gets one default version and is added to the user library in
			// memory only; SaveACSFile writes it to disk.
			ACSDefinition oNewDef = new ACSDefinition();

			oNewDef.m_sName = sProduct;
			oNewDef.m_sProductVendor = sVendor;

			CreateNewVersion( oNewDef );

			_UserACSFiles.AddACSDefinition( oNewDef );

			return oNewDef;
		}

		public void DeleteACS( String sGUID )
		{
			// Removes the definition from the user library, then deletes the file named after the
			// GUID in the user folder.
			_UserACSFiles.DeleteACSDefinition( sGUID );

			String sStorePath = CommFunc.CombinePathAndName( CurrentGeneralSettings.ACSDirectory, "UserLibrary" );

			try
			{
				//Delete if standard GUID
				pririvo.CoreFunctions.FileSystemFunctions.DeleteFileWrapper( CommFunc.CombinePathAndName( sStorePath, sGUID + ".acsx" ), false );
			}
			catch
			{
				//Otherwise search directory for given GUID			
				try
				{
					// If that delete throws, every file in the folder is loaded and the first one
					// that contains the GUID is deleted; a failed delete is logged, and any other
					// error ends the search silently.
					List<string> children = new List<string>();
					pririvo.CoreFunctions.FileSystemFunctions.GetAllChildsFromDir( sStorePath, null, children );
					foreach ( String s in children )
					{
						String sFullname = CommFunc.CombinePathAndName( sStorePath, s );
						ACSCollection oACSTemp = new ACSCollection();
						oACSTemp.LoadACSFile( sFullname );

						if ( oACSTemp.ContainsACSDefinition( sGUID ) )
						{
							try
							{
								pririvo.CoreFunctions.FileSystemFunctions.DeleteFileWrapper( sFullname, false );
								break;
							}
							catch ( System.Exception e )
							{
								Logger.Log( LogSeverities.Error,
											LogCategories.General,
											() => pririvo.Resources.Errors.ACSFileDeleteError,
											sFullname,
											e.Message );
								break;
							}
						}
					}
				}
				catch { }
			}
		}

		public void DeleteACSFromPririvoStore( String sGUID )
		{
			// Same two-step delete as DeleteACS, but for the protected library and its store
			// folder; an empty GUID is rejected first.
			if ( String.IsNullOrEmpty( sGUID ) )
			{
				throw new ArgumentNullException( "sGUID" );
			}
			_ProtectedACSFiles.DeleteACSDefinition( sGUID );

			String sStorePath = CommFunc.CombinePathAndName( CurrentGeneralSettings.ACSDirectory, "Pririvo" );

			try
			{
				//Delete if standard GUID
				pririvo.CoreFunctions.FileSystemFunctions.DeleteFileWrapper( CommFunc.CombinePathAndName( sStorePath, sGUID + ".acsx" ), false );
			}
			catch
			{
				//Otherwise search directory for given GUID			
				try
				{
					List<string> children = new List<string>();
					pririvo.CoreFunctions.FileSystemFunctions.GetAllChildsFromDir( sStorePath, null, children );
					foreach ( String s in children )
					{
						String sFullname = CommFunc.CombinePathAndName( sStorePath, s );
						ACSCollection oACSTemp = new ACSCollection();
						oACSTemp.LoadACSFile( sFullname );

						if ( oACSTemp.ContainsACSDefinition( sGUID ) )
						{
							try
							{
								pririvo.CoreFunctions.FileSystemFunctions.DeleteFileWrapper( sFullname, false );
								break;
							}
							catch ( System.Exception e )
							{
								Logger.Log( LogSeverities.Error,
											LogCategories.General,
											() => pririvo.Resources.Errors.ACSFileDeleteError,
											sFullname,
											e.Message );
								break;
							}
						}
					}
				}
				catch { }
			}
		}

		public ACSDefinition CopyACS( ACSDefinition oACSDef, bool bFromProtected )
		{
			// Clones the definition into the user library, in memory only. Copies from the user
			// library get the copy suffix on their name; copies from the protected library keep
			// the original name.
			if ( oACSDef == null )
			{
				throw new ArgumentNullException( "oACSDef" );
			}

			ACSDefinition oACSNew = (ACSDefinition)oACSDef.Clone();

			if ( !bFromProtected )
			{
				oACSNew.m_sName += " " + Resources.GUIResource.CollectorACSCopyAppendix;
			}

			_UserACSFiles.AddACSDefinition( oACSNew );

			return oACSNew;
		}

		public void SaveACSFile( String sGUID )
		{
			// Writes the definition with this GUID into the user folder. Failures are logged and
			// shown, not thrown.
			String sStorePath = CommFunc.CombinePathAndName( CurrentGeneralSettings.ACSDirectory, "UserLibrary" );

			try
			{
				_UserACSFiles.SaveACSFile( sGUID, sStorePath );
			}
			catch ( System.Exception e )
			{
				Logger.Log( LogSeverities.Error,
							LogCategories.General,
							() => pririvo.Resources.Errors.ACSFileSaveFailed, sStorePath, e.Message );
				Helper.GUIHelperFunctions.MessageBoxWrapper(
					CommFunc.FormatHelper( Resources.GUIResource.EditorSaveFailed, sStorePath, e.Message ),
					Resources.GUIResource.ApplicationName,
					MessageBoxButton.OK,
					MessageBoxImage.Error );
			}
		}

		public String GetACSDefinitionName( String sGUID )
		{
			// The GUID has to exist in one of the two libraries, because the lookup result is
			// dereferenced directly.
			return ( _ProtectedACSFiles + _UserACSFiles ).GetACSDefinition( sGUID ).m_sName;

		}

		public bool ImportACS()
		{
			Forms.OpenFileDialog fileDialog = new Forms.OpenFileDialog();
			// Several files may be chosen; the result is true if at least one of them was
			// imported.
			fileDialog.Multiselect = true;
			fileDialog.Filter = Resources.GUIResource.EditorFileDialogFilter;
			fileDialog.CheckFileExists = true;

			if ( fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK )
			{
				return false;
			}

			bool updated = false;
			foreach ( String sFile in fileDialog.FileNames )
			{
				updated |= ImportACSFile( sFile );
			}

			return updated;
		}

		private bool ImportACSFile( String sFile )
		{
			// A file that fails to load is reported and logged and yields false.
			ACSCollection oNewCol = new ACSCollection();

			try
			{
				oNewCol.LoadACSFile( sFile );
			}
			catch ( System.Exception e )
			{
				Helper.GUIHelperFunctions.MessageBoxWrapper(
					CommFunc.FormatHelper( Resources.GUIErrors.FileLoadError, sFile, CurrentGeneralSettings.LogFilePath ),
					Resources.GUIErrors.GeneralErrorDialogHeader,
					MessageBoxButton.OK,
					MessageBoxImage.Error );
				Logger.Log( LogSeverities.Error,
							LogCategories.General,
							() => pririvo.Resources.Errors.ACSFileLoadError,
							sFile, e.TargetSite.ToString(), e.Message );
				return false;
			}

			ACSDefinition oACSDefOverwrite = oNewCol.FirstACSDefinition;

			// Only the first definition of the file is imported, and it is refused if either
			// library already holds its GUID.
			if ( ( _ProtectedACSFiles + _UserACSFiles ).GetACSDefinition( oACSDefOverwrite.m_sGUID ) != null )
			{
				Helper.GUIHelperFunctions.MessageBoxWrapper(
					CommFunc.FormatHelper(
					Resources.GUIWarnings.CollectorImportACSAlreadyExists,
						oACSDefOverwrite.m_sName,
						oACSDefOverwrite.m_sProductVendor,
						sFile ),
					Resources.GUIErrors.GeneralErrorDialogHeader,
					MessageBoxButton.OK,
					MessageBoxImage.Error );
				return false;
			}

			string dir = CommFunc.CombinePathAndName( CurrentGeneralSettings.ACSDirectory, "UserLibrary" );

			// A file with this GUID's name already in the user folder belongs to no loaded
			// definition, so FixACSFileName first moves it to the name of the definition it really
			// contains.
			if ( pririvo.CoreFunctions.FileSystemFunctions.FileExists( CommFunc.CombinePathAndName( dir, oACSDefOverwrite.m_sGUID + ".acsx" ) ) )
			{
				if ( !FixACSFileName( dir, oACSDefOverwrite.m_sGUID + ".acsx" ) )
				{
					return false;
				}
			}
			// The definition is added and saved in the user folder, and the collector view is
			// refreshed.
			_UserACSFiles.AddACSDefinition( oACSDefOverwrite );
			_UserACSFiles.SaveACSFile( oACSDefOverwrite, dir );
			( AppWindow as MainWindow ).ChangeDisplayScreen( "RibbonCollectorRefresh" );
			return true;
		}

		private bool FixACSFileName( string sPath, string sFileName )
		{
			// Moves a file in sPath to the name of the definition it contains. Returns false if
			// the file does not exist.
			if ( String.IsNullOrEmpty( sPath ) )
				throw new ArgumentNullException( "sPath" );
			if ( String.IsNullOrEmpty( sFileName ) )
				throw new ArgumentNullException( "sFileName" );

			string sPaSourceTemp = CommFunc.CombinePathAndName( sPath, sFileName );
			if ( !pririvo.CoreFunctions.FileSystemFunctions.FileExists( sPaSourceTemp ) )
			{
				return false;
			}
			ACSCollection oTempACSCollection = new ACSCollection();
			try
			{
				oTempACSCollection.LoadACSFile( sPaSourceTemp );//Filename is still the old one
			}
			catch
			{
				// An unreadable file is moved aside under a random name and only logged as a
				// warning; if the move fails, false is returned.
				string sTemp = System.IO.Path.GetRandomFileName();
				try
				{
					pririvo.CoreFunctions.FileSystemFunctions.MoveFileOrDir( sPaSourceTemp, CommFunc.CombinePathAndName( sPath, sTemp ) );
					Logger.Log( LogSeverities.Info,
								LogCategories.General,
								() => pririvo.Resources.Warnings.RenamedACSFile,
								sPaSourceTemp, sTemp );
					// only a warning is created.
				}
				catch ( System.Exception e )
				{
					Logger.Log( LogSeverities.Error,
								LogCategories.General,
								() => pririvo.Resources.Errors.ACSRenameFailed,
								sPaSourceTemp, sTemp, e.Message );
					return false;
				}
			}
			// If the target name is already taken, that file is fixed first by a recursive call,
			// so a chain of misnamed files is resolved from the end.
			string sPaTargetTemp = CommFunc.CombinePathAndName( sPath, oTempACSCollection.FirstACSDefinitionGUID + ".acsx" );
			if ( pririvo.CoreFunctions.FileSystemFunctions.FileExists( sPaTargetTemp ) )
			{ // if protectedACSCollection.FirstACSDefinitionGUID.acsx exists:
				if ( !FixACSFileName( sPath, oTempACSCollection.FirstACSDefinitionGUID + ".acsx" ) )
				{
					return false; // Die Prozedur erzeugt Rekursion
				}
			}
			try
			{
				// The definition is then saved under its GUID name and the old file deleted.
				// Example: A.acsx holding definition B becomes B.acsx.
				oTempACSCollection.SaveACSFile( oTempACSCollection.FirstACSDefinitionGUID, sPath ); //Object now has the permanent name
				pririvo.CoreFunctions.FileSystemFunctions.DeleteFileWrapper( sPaSourceTemp, false );		//delete the temporary file that was created
			}
			catch ( System.Exception e )
			{
				Logger.Log( LogSeverities.Error,
							LogCategories.General,
							() => pririvo.Resources.Errors.ACSFileSaveFailed,
							sPaTargetTemp, e.Message );
				return false;
			}
			return true;
		}

		#endregion


		/// <summary>
		/// generates a Dictionary of relevant updates based on the pririvo Store
        /// and deletes the old outdated ACSDefinitions
		/// </summary>
		/// <param name="oXMLDoc"></param>
		/// <param name="oUpdateDic"></param>
        public void FilterDownloadedACSList(ref XmlDocument oXMLDoc, ref Dictionary<String, bool> oUpdateDic)
        {

            // Changes are made on a clone while the loop reads the original, so removing nodes
            // never disturbs the iteration.
            XmlDocument oShortendXML = (XmlDocument)oXMLDoc.Clone();  // XMLDocument with Stripped data
            foreach (XmlNode oAppNode in MainFunctions.XmlFunctions.GetChildNodes(MainFunctions.XmlFunctions.GetChildNode(oXMLDoc, "AppCollection", false), "App", true))
            {

                // compare the TimeStamp
                String sGUID = MainFunctions.XmlFunctions.GetAttributeValue(oAppNode, "GUID", false, false);

                // An entry marked Deleted is dropped from the clone; StartUpdate calls
                // DeleteACSFiles beforehand.
                String sQueryString = "/AppCollection/App[@GUID='" + sGUID + "']";
                XmlNode oCheckMarkedAsDeleted = oShortendXML.SelectSingleNode(sQueryString);
                if (MainFunctions.XmlFunctions.ChildNodeExists(oCheckMarkedAsDeleted, "Deleted"))
                    oCheckMarkedAsDeleted.ParentNode.RemoveChild(oCheckMarkedAsDeleted);

                // For a definition already in the protected library, timestamps in the shared
                // format decide the outcome. A newer server timestamp records the GUID as an
                // update (true) and keeps the entry. An equal or older one removes it from the
                // clone. A timestamp that fails to parse skips the entry and leaves it in the
                // clone.
                ACSDefinition oProtected = _ProtectedACSFiles.GetACSDefinition(sGUID);
                if (oProtected != null)
                {
                    String sDownloadTimeStamp = MainFunctions.XmlFunctions.GetChildNodeText(oAppNode, "TimeStamp", false, false);
                    try 
                    {
                        // Feststellen, dass eine Aktualisierung notwendig ist
                        if (DateTime.ParseExact(oProtected.m_sTimeStamp, MainFunctions.GeneralConstants.TimeStampFormat, CultureInfo.InvariantCulture).CompareTo(
                            DateTime.ParseExact(sDownloadTimeStamp, MainFunctions.GeneralConstants.TimeStampFormat, CultureInfo.InvariantCulture)) < 0)
                        {
                            // Wenn Download TimeStamp höher als defenitives TimeStamp
                            if (oUpdateDic.Keys.Contains(sGUID.ToLower()))
                                continue;
                            // Keys are stored in lower case and each GUID is added once, even if
                            // the list repeats it.
                            oUpdateDic.Add(sGUID.ToLower(), true);
                            continue;
                        }
                    }
                    catch (Exception)
                    {
						// A fault in the ACS is never a good thing
                        continue;
                    }
                    // Die Defenitive Version ist zu aktuell. Nachfolgende Dateien werden gelöscht.
                    String sDeleteSTR = "/AppCollection/App[@GUID='" + sGUID + "']";
                    XmlNode oNodeToRemove = oShortendXML.SelectSingleNode(sDeleteSTR);
                    oNodeToRemove.ParentNode.RemoveChild(oNodeToRemove);
                }
                else
                {
                    if (oUpdateDic.Keys.Contains(sGUID.ToLower()))
                        continue;
                    // A GUID unknown locally is recorded as false (new) and stays in the clone.
                    oUpdateDic.Add(sGUID.ToLower(), false); // Applikation neu
                }
            }
            // The caller's document is replaced by the reduced clone through the ref parameter.
            oXMLDoc = oShortendXML;
        }

        /// <summary>
        /// stores data generated by NetGetACSList - called by backgroundworker DoWork and must
        /// not be charged by a gui thread call!!!
        /// </summary>
        /// <param name="DataToStore">list of acsdataexchange containig " Appcollection"</param>
		public void StoreDownloadedACS( List<global::MainFunctions.ACSDataExchange> DataToStore)
        {
			// Saves each downloaded definition, with its timestamp, into the protected store
			// folder.
			if ( DataToStore == null )
				throw new ArgumentNullException( "DataToStore" );
            // Save any new files
            foreach (global::MainFunctions.ACSDataExchange oDE in DataToStore)
            {
                _ProtectedACSFiles.SaveACSFile(oDE.GUID,oDE.TimeStamp,oDE.Data, ProtectedStorePath);
            }
			// This runs on a worker thread, so the collector refresh is queued on the window's
			// Dispatcher instead of being called directly.
			AppWindow.Dispatcher.BeginInvoke( new Action( delegate { ( AppWindow as MainWindow ).ChangeDisplayScreen( "RibbonCollectorRefresh" ); } ) );
        }

		public void ExportACS(ACSDefinition oACSDef)
		{
			if (oACSDef == null)
			{
				throw new ArgumentNullException("oACSDef");
			}
			// Exports a single definition through a temporary collection so the file holds only
			// that definition; save errors are shown, not thrown.
			ACSCollection tempCol = new ACSCollection();
			tempCol.AddACSDefinition( oACSDef );

			Forms.SaveFileDialog fileDialog = new Forms.SaveFileDialog();
			fileDialog.Filter = Resources.GUIResource.EditorFileDialogFilter;

			if ( fileDialog.ShowDialog() != Forms.DialogResult.OK )
			{
				return;
			}
			try
			{
				tempCol.SaveACSFile( fileDialog.FileName );
			}
			catch ( System.Exception e )
			{
				Helper.GUIHelperFunctions.MessageBoxWrapper(
					CommFunc.FormatHelper( Resources.GUIErrors.FileSaveError, fileDialog.FileName, e.Message ),
					Resources.GUIErrors.GeneralErrorDialogHeader,
					MessageBoxButton.OK, MessageBoxImage.Error );
			}

		}

		public void SwitchRecursive( ACSCollection oACSCollection, ACSContainerVersionData oVerData, String sVersion )
		{
            if (oACSCollection == null)
                throw new ArgumentNullException("oACSCollection");
            if (oVerData == null)
                throw new ArgumentNullException("oVerData");

			// Toggles the recurse flag. Turning it off only toggles and returns.
			oVerData.m_bRecurse = !oVerData.m_bRecurse;
			//Alle "untergeordneten" AppliedVersionData müssten gelöscht werden

            if (oVerData.m_bRecurse == false) 
                return;

			// Turning recursion on removes other version data of the same kind, applied to
			// sVersion, that now lie inside this container, since the container covers them. Loops
			// run backwards so that RemoveAt is safe.
			ACSDefinition oACSTempDef = oACSCollection.FirstACSDefinition;
            for (int i = oACSTempDef.m_lACSObjects.Count - 1; i >= 0; --i)
            {
                for (int j = oACSTempDef.m_lACSObjects[i].m_lVersionData.Count - 1; j >= 0; --j)
                {
                    if ((oVerData.ObjectType & FileRegTypes.FileSystem) ==
                        (oACSTempDef.m_lACSObjects[i].m_lVersionData[j].ObjectType & FileRegTypes.FileSystem))
                    {

                        List<AppliedVersionData> oTempAppliedList = oACSTempDef.m_lACSObjects[i].m_lVersionData[j].m_lAppliedVersion;
						if ( oTempAppliedList.Exists( oStoredAppliedVer =>
											 ( oStoredAppliedVer.m_sAppVer.Equals( sVersion, StringComparison.CurrentCultureIgnoreCase ) ) )
							&& oVerData != oACSTempDef.m_lACSObjects[ i ].m_lVersionData[ j ] )
						{
							ConstCommons.SrcTrgtCompareResult eCollisionResult = CommFunc.SrcTrgtCompare( oVerData.m_sParent, oVerData.m_sName, oVerData.m_bRecurse, oVerData.ObjectType, oACSTempDef.m_lACSObjects[ i ].m_lVersionData[ j ].m_sParent, oACSTempDef.m_lACSObjects[ i ].m_lVersionData[ j ].m_sName, oACSTempDef.m_lACSObjects[ i ].m_lVersionData[ j ].ObjectType );
							if ( eCollisionResult == ConstCommons.SrcTrgtCompareResult.TargetIsSubset )
							{
								oACSTempDef.m_lACSObjects[ i ].m_lVersionData.RemoveAt( j );
							}
						}
					}
				}
				// An object left without version data is removed as well.
				if ( oACSTempDef.m_lACSObjects[ i ].m_lVersionData.Count <= 0 )
				{
					oACSTempDef.m_lACSObjects.RemoveAt( i );
				}
			}
		}

		#region updatemgmt

		public void UpdateACS( Window oWindow )
		{
			// Shows the update dialog modally. Unless it was cancelled, the updates button is
			// hidden, and a user who did not sign in is sent to the login and registration screen.
			OnlineACSUpdatesDialog dialog = new OnlineACSUpdatesDialog( oWindow, true );
			dialog.Init( null );
			dialog.ShowDialog();

			if ( AppWindow == null )
			{
				return;
			}
			if ( !dialog.CanceledDialog )
			{
				( AppWindow as MainWindow ).UpdatesToggleButton.Visibility = Visibility.Hidden;
				if ( !dialog.SignedIn )
				{
					( AppWindow as MainWindow ).ChangeDisplayScreen( "RibbonHomeLoginRegistration" );
				}
            }
		}
		#endregion
		#region licensing-mgmt

		public void AddLicenseKey( String sLicenseKey )
		{
			// Keys entered by hand are stored with VALID status.
			LicensingComponent.AddLicenseKey( sLicenseKey, LicenseStatus.VALID );
		}

		public void RegisterLicensingStatusControl( LicensingStatus oControl )
		{
			_LicensingStatusControl = oControl;
		}

		public void RefreshLicensingStatusControl()
		{
			_LicensingStatusControl.Refresh();
		}
		#endregion
		#region special funcs
		/// <summary>
		/// expands somewhat of a root - call wetter dreckig
		/// </summary>
		/// <param name="sDir"></param>
		/// <param name="sWindowsDir"></param>
		/// <returns></returns>
		public String ExpandSystemDriveRootVar( String sDir, String sWindowsDir )
		{
			// The prefix test is case-insensitive, while the rest of sDir keeps its case.
			// %SYSTEMDRIVE% (13 characters) becomes the first two characters of the Windows
			// folder, and %SYSTEMROOT% (12 characters) the whole Windows folder. Any other leading
			// % gives an empty string. Example: %SystemDrive%\Users with C:\Windows gives
			// C:\Users.
			String sResult = sDir;
			sResult = sResult.ToUpper();
			if ( sResult.StartsWith( "%SYSTEMDRIVE%" ) )
			{
				sDir = sWindowsDir.Substring( 0, 2 ) + sDir.Substring( 13 );
			}
			else if ( sResult.StartsWith( "%SYSTEMROOT%" ) )
			{
				sDir = sWindowsDir + sDir.Substring( 12 );
			}
			else if ( sResult.StartsWith( "%" ) )
			{
				return String.Empty;
			}
			return sDir;
		}

		/// <summary>
		/// Determines the standard windows directories of the given machine. The remote registry
		/// service is started temporarily if necessary.
		/// </summary>
		/// <param name="sMachine"></param>
		/// <param name="sWindowsDir"></param>
		/// <param name="sProgramFilesDir"></param>
		/// <param name="sUsersDir"></param>
		/// <param name="sDefaultProfileDir"></param>
		/// <param name="sIs64Bit"></param>
		/// <returns></returns>
		public pririvo.CoreFunctions.RegistryFunctions.DeterminationResults 
            GetStandardWindowsDirectories(
            string sMachine, 
            ref string sWindowsDir, 
            ref string sProgramFilesDir, 
            ref string sUsersDir, 
            ref string sDefaultProfileDir, 
            ref string sIs64Bit, 
			bool bCheckPrerequisites )
		{
			// An empty machine name throws. The local machine's own name is turned into "." so
			// that no service handling is done for it.
			if ( String.IsNullOrEmpty( sMachine ) )
			{
				throw new ArgumentNullException( "sMachine" );
			}

			bool isStopped = false;
			ServiceController scService = null;

            if (sMachine.ToLower() == Environment.MachineName.ToLower())
                sMachine = ".";

			try
			{
				if ( sMachine != "." )
				{
                    // For a remote machine, a stopped RemoteRegistry service is either only
                    // reported, when bCheckPrerequisites is set, or started and given up to 30
                    // seconds to run.
                    scService = new ServiceController("RemoteRegistry", sMachine);
					if ( scService.Status == ServiceControllerStatus.Stopped )
					{
						if ( bCheckPrerequisites )
							return pririvo.CoreFunctions.RegistryFunctions.DeterminationResults.RegistryServiceNotStarted;

						scService.Start();

						// WaitForStatus throws a timeout exception if the service is still not
						// running after 30 seconds; the general catch below turns that into
						// GeneralError.
						scService.WaitForStatus( ServiceControllerStatus.Running, new TimeSpan( 0, 0, 30 ) );

						if ( scService.Status != ServiceControllerStatus.Running )
							return pririvo.CoreFunctions.RegistryFunctions.DeterminationResults.CouldNotStartRegistryService;

						// Marks that this call started the service, so finally stops it again; a
						// service that was already running is left alone.
						isStopped = true;
					}
				}
                pririvo.CoreFunctions.RegistryFunctions.DeterminationResults result;
                result = pririvo.CoreFunctions.RegistryFunctions.GetStandardWindowsDirectories(sMachine, ref sWindowsDir, ref sProgramFilesDir, ref sUsersDir, ref sDefaultProfileDir, ref sIs64Bit);
				if (result != pririvo.CoreFunctions.RegistryFunctions.DeterminationResults.Success)
				{
					return result;
				}
			}
			catch ( System.InvalidOperationException )
			{
				// InvalidOperationException, which ServiceController raises when it cannot reach
				// the service, is reported as CouldNotReadRegistry.
				return pririvo.CoreFunctions.RegistryFunctions.DeterminationResults.CouldNotReadRegistry;
			}
            catch (Exception)
            {
                return pririvo.CoreFunctions.RegistryFunctions.DeterminationResults.GeneralError;
            }
            finally
            {
                if (isStopped && scService != null)
                {
                    try
                    {
                        scService.Stop();
                    }
                    catch (Exception)
                    {	//We don't care if we can't stop the service
                    }
                }
            }

			return pririvo.CoreFunctions.RegistryFunctions.DeterminationResults.Success;
		}

		/// <summary>
		/// Expand the Migration Item
		/// </summary>
		/// <param name="loSourceItems">List of items to expand</param>
		public void ExpandItem( BackgroundWorker oBGWorker, ObservableCollection<SourceItemWrapper> loSourceItems, SourceItemWrapper oItem )
		{
			// Replaces a source item with one share item per profile it contains. Without a worker
			// the grid list is changed directly. With a worker, progress 0 carries the item to
			// remove and progress 1 each item to add, so the handler uses the value as an
			// operation code.
			if ( loSourceItems == null )
			{
				throw new ArgumentNullException( "loSourceItems" );
			}
			if ( oItem == null )
			{
				throw new ArgumentNullException( "oItem" );
			}

			if ( oBGWorker == null )
			{
				loSourceItems.Remove( oItem );
			}
			else
			{
				oBGWorker.ReportProgress( 0, oItem );
			}

			ProjectData.SourceProfileProperties.RemoveSourceItem( oItem );

			foreach ( ProfileWrapper profile in oItem.Profiles )
			{
				SourceItemWrapper newitem = new SourceItemWrapper( SourceItemType.Share, profile.Path );

				newitem.CountProfiles( ProjectData.TargetProfileProperties.UpdateUser, newitem.UseRDSPath, ProjectData.SourceProfileProperties.ADVariables );

				if ( oBGWorker == null )
				{
					loSourceItems.Add( newitem );
				}
				else
				{
					oBGWorker.ReportProgress( 1, newitem );
				}

				ProjectData.SourceProfileProperties.AddSourceItem( newitem );
			}

			ProjectDataChanged = true;
		}

		/// <summary>
		/// Forwards to the main window, so AppWindow has to be a MainWindow here.
		/// </summary>
		public void UpdateMigConfigs( pririvo.CoreFunctions.ConstCommons.Bitness bitness, String programFiles )
		{
			((MainWindow)(AppWindow)).UpdateApplications(bitness, programFiles);
		}

		/// <summary>
		/// Loads a single acs file into the user library
		/// </summary>
		/// <param name="sFilename"></param>
		/// <returns></returns>
		public ACSDefinition LoadSingleACSFile(string sFilename)
		{
			// Adds the file's definition to the user library in memory and returns it.
			return _UserACSFiles.LoadACSFile( sFilename );
		}

		public void SetToolTipStatus( Boolean value )
		{
			// Does nothing before a window is registered.
			if ( AppWindow == null )
				return;

			(AppWindow as MainWindow).SetToolTipStatus( value );
		}

		public bool CheckSetOwnerPermissionsOnDirectory( String sPath , bool bTargetUPM)
		{
			// Same walk-up and cleanup as CheckWritePermissionsOnDirectory. Here the test creates
			// a profile container for the current user's SID inside a timestamped folder, with the
			// bTargetUPM choice passed along.
			string sRawDir;
			string date;
			String sDirectory = string.Empty;

			//remove possibly backslashes from last position
			sRawDir = sPath.TrimEnd( '\\' );

			try
			{
				//search an existing directory
				while ( !pririvo.CoreFunctions.FileSystemFunctions.DirExists( sRawDir ) )
				{
					sRawDir = CommFunc.RemoveLastPathElement( sRawDir );
				}

				//get a temporary directory name and test, if the user can create a profile container there
				date = string.Format( "{0:yyyy-MM-dd-HH-mm-ss-fff}", DateTime.Now );
				sDirectory = sRawDir + '\\' + pririvo.MainFunctions.StringConstants.TEMPFOLDER + date;
				pririvo.CoreFunctions.FileSystemFunctions.CreateDir( sDirectory, false );
				pririvo.CoreFunctions.ProfileFunctions.CreateNewProfileContainer(sDirectory,pririvo.CoreFunctions.SecurityFunctions.GetSidFromUserName(Environment.UserDomainName + "\\" + Environment.UserName),bTargetUPM);

				return true;
			}
			catch ( Exception )
			{
				// Creation of the directory or the profile container has failed:
				// exception thrown meaning now the user has got no
				// sufficient permissions
				return false;
			}
			finally
			{
				try
				{
					//delete the created directory (in error case it does not exist, so allow the operation to fail silently)
					if ( !string.IsNullOrEmpty( sDirectory ) )
					{
						pririvo.CoreFunctions.FileSystemFunctions.DeleteDir( sDirectory, true );
					}
				}
				catch
				{ }
			}
		}
		#endregion
		#endregion
		/// <summary>
		/// Shows the UnderlicensedWindow if the current licensing situation requires it
		/// </summary>
		/// <param name="bMigration"></param>
		public void ShowWaitScreenIfNecessary(bool bMigration)
		{
			// A migration call resets the cancel flag before any licence window can appear.
			if (bMigration)
				_MigrationCanceled = false;

		    // Licence gate: every licence type at or below EvaluationWithKey in the enum order takes this
		    // branch and never reaches the mismatch check below. Outside a migration the window is
		    // skipped during the first half of the evaluation period (for example, days 0 to 14 of
		    // a 30 day evaluation). During a migration only an EvaluationWithKey licence skips it.
		    if ((int)CurrentController.LicensingComponent.HighestLicenseTypeAvailable <= (int)PMLicenseTypeEnum.EvaluationWithKey)
		    {
		        if (!bMigration && pririvo.Licensing.PMLicensingComponent.Instance.DayOfEvaluation < pririvo.Licensing.PMLicensingComponent.Instance.MaxEvaluationDays() / 2)
		        {
                    return;
		        }
		        if (bMigration && CurrentController.LicensingComponent.HighestLicenseTypeAvailable == PMLicenseTypeEnum.EvaluationWithKey)
		        {
					return;
		        }
		        bool bEvalExpired = false;
		        // The evaluation counts as expired for licence types ranked below Evaluation. This
		        // relies on the numeric order of PMLicenseTypeEnum.
		        if ((int)CurrentController.LicensingComponent.HighestLicenseTypeAvailable < (int)PMLicenseTypeEnum.Evaluation)
		        {
		            bEvalExpired = true;
		        }
		        var oUnderlicensedWindow = new UnderlicensedWindow(AppWindow, bMigration, CurrentController.LicensingComponent.HighestLicenseTypeAvailable == PMLicenseTypeEnum.EvaluationWithKey, bEvalExpired);
		        oUnderlicensedWindow.ShowDialog();
		        return;
		    }
		    // Only licence types above EvaluationWithKey get here. For them the window appears only when
		    // the licence count does not match the members of the configured security group.
		    int intMismatchCount;
			if ( CurrentController.LicensingComponent.DoesLicensingMismatchExist( CurrentGeneralSettings.ADSecurityGroup, out intMismatchCount ) )
			{
				var oUnderlicensedWindow = new UnderlicensedWindow(AppWindow, bMigration, false, false);
				oUnderlicensedWindow.ShowDialog();
			}
		}
		#region background-checker

		public void StartUpdateTimer()
		{
			// The timer runs while either update kind is not Never. It is created once with its
			// handler attached once, and later calls only enable or disable it. DispatcherTimer
			// ticks on the UI thread.
			if ( ( GeneralSettings.CurrentGeneralSettings.NetworkSettings.ACSUpdate != Enums.UpdateSetting.Never ) || GeneralSettings.CurrentGeneralSettings.NetworkSettings.PMUpdate != Enums.UpdateSetting.Never )
			{
				if ( _UpdateTimer == null )
				{
					_UpdateTimer = new DispatcherTimer();
					_UpdateTimer.Interval = System.TimeSpan.FromMinutes( _UpdateTimerInterval );
					_UpdateTimer.Tick += new EventHandler( _UpdateTimer_Tick );
				}
				_UpdateTimer.IsEnabled = true;
			}
			else
			{
				if ( _UpdateTimer != null )
				{
					StopUpdateTimer();
				}
			}
		}

		public void StopUpdateTimer()
		{
			// Only disables the timer; it stays available for StartUpdateTimer.
			if ( _UpdateTimer != null )
				_UpdateTimer.IsEnabled = false;
		}

		/// <summary>
		/// Serves as a method for the Timer elapsed event, which is executed every
		/// 15 minutes
		/// </summary>
		private void _UpdateTimer_Tick( object sender, EventArgs e )
		{
			// The timer stays off while a check runs; every path below re-enables it, except when
			// storing the update time fails in the completion handler.
			_UpdateTimer.IsEnabled = false;

			String sLastTimeStamp;
			UserDataStorage.GetLastUpdateTime( out sLastTimeStamp );
			// Without a stored time the check is due at once.
			DateTime dtLatestValidTimeStamp = System.DateTime.Now;
			bool bUpdateTimer = false;

			try
			{
				if ( !String.IsNullOrEmpty( sLastTimeStamp ) )
				{
					DateTime dtLastTimeStamp = DateTime.ParseExact( sLastTimeStamp, pririvo.MainFunctions.GeneralConstants.TimeStampFormat, CultureInfo.InvariantCulture );
					// The next check is due a set number of days after the last one, so with an
					// interval of 7, a last check on day 0 makes the next due from day 7.
					dtLatestValidTimeStamp = dtLastTimeStamp.AddDays( CurrentGeneralSettings.NetworkSettings.UpdateInterval );
				}
			}
			catch ( System.Exception )
			{
				// An unreadable stored time forces a check and writes a fresh one.
				bUpdateTimer = true;
				UserDataStorage.SetLastUpdateTime();
			}

			if ( DateTime.Now.CompareTo( dtLatestValidTimeStamp ) >= 0 || bUpdateTimer )
			{
				// Falls keine Verbindung besteht Update abbrechen // Und im nachtrag auch keine Proxy konfiguriert wurde
				if ( global::MainFunctions.NetCom.CheckOnlineStatus( pririvo.MainFunctions.NetConstants.sOnlinePMCheck, true, pririvo.MainFunctions.NetConstants.sOnlinePMResponse ) == false )
				{
					// With no online connection the check is skipped until the next tick.
					_UpdateTimer.IsEnabled = true;
					return;
				}

				// The check runs on a worker so network calls do not block the UI thread.
				BackgroundWorker oUpdateWorker = new BackgroundWorker();

				oUpdateWorker.DoWork += new DoWorkEventHandler( _UpdateCheck_DoWork );
				oUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( _UpdateCheck_RunWorkerCompleted );
				oUpdateWorker.WorkerSupportsCancellation = true;

				oUpdateWorker.RunWorkerAsync();
			}
			else
			{
				_UpdateTimer.IsEnabled = true;
			}
		}

		//Maybe split up. this migh cause the system to stall
		private void _UpdateCheck_DoWork( object sender, DoWorkEventArgs e )
		{
			// The result holds an empty list up front, so StartUpdate always receives an object to
			// fill.
			Model.BackgroundWorkerResult oResult = new pririvo.GUI.Model.BackgroundWorkerResult();
			oResult.Value = new List<global::MainFunctions.ACSDataExchange>();
			e.Result = oResult;

			Enums.UpdateSetting eUpdateSetting = CurrentGeneralSettings.NetworkSettings.ACSUpdate;

			if ( eUpdateSetting != Enums.UpdateSetting.Never )
			{
				if ( !UpdateCheckACSDone )
				{
					if ( eUpdateSetting == Enums.UpdateSetting.AskUser )
					{
						// AskUser fetches only the list, for the user to review (bAuto false); any
						// other setting downloads and stores updates at once. The program check
						// always passes true, which its branch does not read.
						StartUpdate( sender as BackgroundWorker, pririvo.MainFunctions.UpdateTypeFlags.ACSData, false, e.Result );
					}
					else
						StartUpdate( sender as BackgroundWorker, pririvo.MainFunctions.UpdateTypeFlags.ACSData, true, e.Result );
				}
			}
			if ( CurrentGeneralSettings.NetworkSettings.PMUpdate != Enums.UpdateSetting.Never )
			{
				if ( !UpdateCheckPMDone )
					StartUpdate( sender as BackgroundWorker, pririvo.MainFunctions.UpdateTypeFlags.PMUpdate, true, e.Result );
			}
		}

		private void _UpdateCheck_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			// On cancel or error the timer is re-enabled, so the check is tried again later.
			if ( ( sender as BackgroundWorker ).CancellationPending || e.Error != null )
			{
				_UpdateTimer.IsEnabled = true;
				return;
			}
			// A worker without a result object throws here on the UI thread.
			Model.BackgroundWorkerResult result = ( e.Result as Model.BackgroundWorkerResult );
			if ( result == null )
			{
				throw new ArgumentNullException( "e.Result" );
			}

			switch ( result.Status )
			{
				// New ACS updates only make the updates button visible and mark that check done
				// for this cycle.
				case Enums.BackgroundWorkerResultStatus.Update_NewACSUpdate:
					( AppWindow as MainWindow ).UpdatesToggleButton.Visibility = Visibility.Visible;
					UpdateCheckACSDone = true;
					break;
				case Enums.BackgroundWorkerResultStatus.Update_NewPMVersion:
					MessageBoxResult msgResult = Helper.GUIHelperFunctions.MessageBoxWrapper(
						Resources.GUIResource.NetPMUpdateAvailable,
						Resources.GUIResource.ApplicationName,
						MessageBoxButton.YesNo,
						MessageBoxImage.Information );
					if ( msgResult == MessageBoxResult.Yes )
					{
						Uri oDownloadUri;
						bool bBrowserStarted = false;
						// Only an absolute http or https link is opened in the browser; anything
						// else, or a failed start, shows the link in an error message.
						if ( Uri.TryCreate( result.Value as String, UriKind.Absolute, out oDownloadUri )
							&& ( oDownloadUri.Scheme == Uri.UriSchemeHttp || oDownloadUri.Scheme == Uri.UriSchemeHttps ) )
						{
							try
							{
								System.Diagnostics.Process.Start( oDownloadUri.AbsoluteUri );
								bBrowserStarted = true;
							}
							catch ( System.ComponentModel.Win32Exception )
							{
							}
						}
						if ( !bBrowserStarted )
						{
							Helper.GUIHelperFunctions.MessageBoxWrapper(
								CommFunc.FormatHelper( Resources.GUIResource.BrowserStartFailed, result.Value as String ),
								Resources.GUIResource.ApplicationName,
								MessageBoxButton.OK,
								MessageBoxImage.Error );
						}
					}
					UpdateCheckPMDone = true;
					break;
				// No status set means nothing new was found, so both checks count as done.
				default:
					UpdateCheckACSDone = true;
					UpdateCheckPMDone = true;
					break;
			}

			// Once both checks are done or switched off, the time is stored and a new cycle
			// begins.
			if ( UpdateCheckPMDone || CurrentGeneralSettings.NetworkSettings.PMUpdate == Enums.UpdateSetting.Never )
			{
				if ( UpdateCheckACSDone || CurrentGeneralSettings.NetworkSettings.ACSUpdate == Enums.UpdateSetting.Never )
				{
					if ( UserDataStorage.SetLastUpdateTime() )
					{
						UpdateCheckPMDone = false;
						UpdateCheckACSDone = false;
					}
					else
					{
						Helper.GUIHelperFunctions.MessageBoxWrapper(
							pririvo.GUI.Resources.GUIResource.NetSettingsUpdateTimeStampFailed,
							Resources.GUIResource.ApplicationName,
							MessageBoxButton.OK,
							MessageBoxImage.Information );

						//This is for paranoid admins who do not trust software
						//never asking again, not even updating to the newest versions
						//to obtain faulty configuration to terminate immediatly
						CurrentGeneralSettings.NetworkSettings.PMUpdate = Enums.UpdateSetting.Never;
						// If the time cannot be stored, both update kinds are set to Never and the
						// timer is left off.
						CurrentGeneralSettings.NetworkSettings.ACSUpdate = Enums.UpdateSetting.Never;
						return;
					}
				}
			}
			_UpdateTimer.IsEnabled = true;
		}

		/// <summary>
		/// Startet que Updateprozess für PM und ACS
		/// </summary>
		/// <param name="eUpdateType">Siehe UpdateTypeFlags</param>
		public void StartUpdate( BackgroundWorker oBgWorker, pririvo.MainFunctions.UpdateTypeFlags eUpdateType, bool bAuto, object oResult )
		{
			// Fills the caller's BackgroundWorkerResult. A null result object, or one that is not
			// a BackgroundWorkerResult, throws.
			if ( oResult == null )
			{
				throw new ArgumentNullException( "oResult" );
			}

			Model.BackgroundWorkerResult oResultArgument = (Model.BackgroundWorkerResult)oResult;
			if ( oResultArgument == null )
			{
				throw new ArgumentNullException( "oResult" );
			}

			if ( eUpdateType == MainFunctions.UpdateTypeFlags.ACSData )
			{
				List<global::MainFunctions.ACSDataExchange> TempDataCollection = new List<global::MainFunctions.ACSDataExchange>();
				_controller.NetGetACSList( oBgWorker, TempDataCollection );
				// The list request has to yield at least one entry, whose data is the server's
				// AppCollection document.
				XmlDocument oXmlDoc = TempDataCollection[0].Data as XmlDocument;

				// Deletions are applied before filtering, so the filter sees a protected library
				// without removed definitions.
				_controller.DeleteACSFiles( oXmlDoc );

				//Laden der Download-Liste
				//Erstelle Liste nur mit aufgetretenen Änderungen hinsichtlich Timestamp

				Dictionary<String, bool> oUpdateDictionary = new Dictionary<String, bool>();
				// Returns without a status when no existing definition has a newer server version,
				// even if new applications are listed.
				_controller.FilterDownloadedACSList( ref oXmlDoc, ref oUpdateDictionary );

				//Abbrechen, falls es keine neuen Updates gibt
				if ( !oUpdateDictionary.ContainsValue( true ) )
					return;

				//Abgeänderte Files speichern
				if ( !bAuto )
				{
					// In review mode the reduced list is packaged for the updates dialog and
					// flagged as a new ACS update.
					TempDataCollection.Clear();
					TempDataCollection.Add( new global::MainFunctions.ACSDataExchange( new pririvo.GUI.Model.AppCollection( oXmlDoc, oUpdateDictionary ), global::MainFunctions.NetComDataType.ACSList ) );
					oResultArgument.Value = TempDataCollection;
					oResultArgument.Status = Enums.BackgroundWorkerResultStatus.Update_NewACSUpdate;
				}
				else
				{
					// In automatic mode only entries marked Updated are downloaded and stored
					// straight into the protected store.
					pririvo.GUI.Model.AppCollection oAppCollection = new pririvo.GUI.Model.AppCollection( oXmlDoc, oUpdateDictionary );

					List<global::MainFunctions.ACSAppID> lApps = new List<global::MainFunctions.ACSAppID>();

					foreach ( pririvo.GUI.Model.AppData oAppData in oAppCollection.AppData )
					{
						if ( oAppData.Updated )
						{
							lApps.Add( new global::MainFunctions.ACSAppID( oAppData.GUID.ToString().ToLower(), oAppData.Revision, oAppData.TimeStamp ) );
						}
					}
					TempDataCollection.Clear();
					_controller.NetGetACSFiles( oBgWorker, lApps, TempDataCollection );

					_controller.StoreDownloadedACS( TempDataCollection );
				}
			}
			if ( eUpdateType == MainFunctions.UpdateTypeFlags.PMUpdate )
			{
				List<global::MainFunctions.ACSDataExchange> TempDataCollection = new List<global::MainFunctions.ACSDataExchange>();
                // The running version comes from the product version string and is compared as a
                // System.Version.
                System.Version oVersionActual = new System.Version(System.Windows.Forms.Application.ProductVersion);
				_controller.NetGetLatestPMVersion( oBgWorker, TempDataCollection );

                if (TempDataCollection == null || TempDataCollection.Count == 0)
                    return;

                string[] sTempArray = null;
                if (TempDataCollection[0].DataType == global::MainFunctions.NetComDataType.PMVersion)
                {
                    // The server reply is split on the separator: the first part is the newest
                    // version, the second the download link.
                    sTempArray = (TempDataCollection[0].Data as string).Split(pririvo.MainFunctions.NetConstants.cSeperator);
                    if (sTempArray == null)
                        return;
                }

				System.Version oVersionLatest = new System.Version( sTempArray[ 0 ] );
				string sDownloadLink = sTempArray[ 1 ];

                if (oVersionLatest > oVersionActual)
                {
					oResultArgument.Status = Enums.BackgroundWorkerResultStatus.Update_NewPMVersion;
                    oResultArgument.Value = sDownloadLink;
				}
			}
		}

		/// <summary>
		/// löscht ACS Dateien aus der Store über die XMLDaten vom Server erhaltene Information
		/// </summary>
		/// <param name="oXMLDoc"></param>
        public void DeleteACSFiles(XmlDocument oXMLDoc)
        {
			// Removes every protected definition the server marks Deleted and refreshes the
			// collector view through the Dispatcher if anything was removed.
			if ( oXMLDoc == null )
			{
				throw new ArgumentNullException( "oXMLDoc" );
			}
			bool bRefreshNecessary = false;
            foreach (XmlNode oAppNode in MainFunctions.XmlFunctions.GetChildNodes(MainFunctions.XmlFunctions.GetChildNode(oXMLDoc, "AppCollection", false), "App", true))
            {
				if ( MainFunctions.XmlFunctions.ChildNodeExists( oAppNode, "Deleted" ) )
				{
					string sGUID = MainFunctions.XmlFunctions.GetAttributeValue(oAppNode, "GUID", false, false);
					if ( _ProtectedACSFiles.ContainsACSDefinition( sGUID ) ) {
						DeleteACSFromPririvoStore( sGUID );
						bRefreshNecessary = true;
					}
				}
			}
			if ( bRefreshNecessary ) {
				if ( AppWindow == null ) {
					return;
		        }
				AppWindow.Dispatcher.BeginInvoke( new Action( delegate { ( AppWindow as MainWindow ).ChangeDisplayScreen( "RibbonCollectorRefresh" ); } ) );
			}
		}

        /// <summary>
        /// Resolves Directories with WildCards
        /// </summary>
        /// <param name="sPath"></param>
        /// <returns>List of path names</returns>
        public List<string> ResolveDirectories(string sPath)
        {
            // Expands one wildcard path segment into existing folders; a path without ? or * comes
            // back as the single entry, without trailing backslashes.
            if (string.IsNullOrEmpty(sPath))
            {
                throw new ArgumentNullException("sPath");
            }

			List<string> lResolved  = new List<string>();
			string       sRoot      = String.Empty;
			string       treeLeaf   = String.Empty;
			string       Extensions = String.Empty;

            // Finds the first wildcard. A wildcard in the first segment, with no backslash before
            // it, gives an empty list.
            int iExt = sPath.IndexOfAny("?*".ToCharArray(0,2));

            //No Wildcards in Name
            if (iExt < 0)
            {
                sPath = sPath.TrimEnd('\\');
                lResolved.Add(sPath);
                return lResolved;
            }

            // Prepare the string for resolving
            int i = sPath.Substring(0, iExt).LastIndexOf("\\") + 1;

			// There is no relative path with Wildcards in the Name - return list without any
			// entries.
            if (i < 1)
			{
				return lResolved;
			}

            // Example: C:\Data\Pro*\Bin splits into root C:\Data\, leaf pattern Pro* and remainder
            // \Bin.
            sRoot = sPath.Substring(0, i);
            iExt = sPath.IndexOf("\\", iExt);
            if (iExt == -1)
            {
                treeLeaf = sPath.Substring(i);
                Extensions = string.Empty;
            }
            else
            {
	            treeLeaf = sPath.Substring(i, iExt - i);
				Extensions = sPath.Substring(iExt);
			}

            List<string> plDirList = new List<string>();

            // Each folder matching the pattern is kept only if root, match and remainder together
            // exist, for example C:\Data\Project1\Bin.
            pririvo.CoreFunctions.FileSystemFunctions.GetAllChildsFromDirWithPattern(sRoot, treeLeaf, plDirList, null);
            foreach (string s in plDirList)
            {
                if (pririvo.CoreFunctions.FileSystemFunctions.DirExists(sRoot + s+Extensions))
                {
                    lResolved.Add(sRoot + s + Extensions);
                }
            }
            return lResolved;
        }
		#endregion
    }
}
