/*
 * Backs a WPF user control that edits the source and target settings of a profile migration
 * project. It sets itself as its own DataContext and forwards most property reads and writes to
 * the ProjectData of the current GuiController. Setters of ProjectData-backed properties set
 * ProjectDataChanged and ask the parent MainWindow to raise WindowTitleCaption and
 * CurrentProjectData. Slow work runs on BackgroundWorkers: remote registry determination of
 * standard directories, Active Directory OU lookup, share scanning, item expansion and the
 * UseRDSPath toggle. Their DoWork handlers call the controller, and their ProgressChanged and
 * Completed handlers update _sourceItems and the UI on the UI thread. _parentWindow is set only in
 * the Loaded handler, so members that dereference it assume the control has been loaded.
 */
#region

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using pririvo.CoreFunctions;
using pririvo.GUI.Commands;
using pririvo.GUI.Controller;
using pririvo.GUI.CustomControls;
using pririvo.GUI.Enums;
using pririvo.GUI.Helper;
using pririvo.GUI.Resources;
using pririvo.MainFunctions;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using pririvo.GUI.Model;

#endregion

namespace pririvo.GUI
{
    public partial class Profiles : INotifyPropertyChanged
    {
        #region private Member

        /// <summary>
        /// The list bound to ListViewSources. Progress handlers add items to it and remove items
        /// from it, and it is handed to the controller's AddSourceOUItem, AddSourceDirItem,
        /// ExpandItem and RemoveSourceItem calls.
        /// </summary>
        private ObservableCollection<SourceItemWrapper> _sourceItems;
        /// <summary>
        /// Captured once in the constructor from GuiController.CurrentController. Every project
        /// setting shown here is read from and written to its ProjectData.
        /// </summary>
        private readonly GuiController _controller;
        /// <summary>
        /// Assigned only in UserControl_Loaded through Window.GetWindow and null before that.
        /// Several handlers check it before raising window notifications.
        /// </summary>
        private MainWindow _parentWindow;
        /// <summary>
        /// Localized display strings for the conflict combo box, added in the constructor in the
        /// order Skip, Rename, Overwrite. The ConflictHandling property maps these exact strings to
        /// and from the stored enum.
        /// </summary>
        private ObservableCollection<string> _conflictHandlingValues;
        /// <summary>
        /// Runs the two stages of remote directory determination. A new instance is created for
        /// each start.
        /// </summary>
        private BackgroundWorker _bgWorker;
        /// <summary>
        /// Shared by every source-list job (OU add, share scan, expand, UseRDSPath toggle). Each
        /// job replaces it with a new instance and wires its own handlers.
        /// </summary>
        private BackgroundWorker _bgWorkerAD;

        /// <summary>
        /// The computer name typed for determination. Reset clears it to an empty string, and
        /// CanDetermineDirectories requires it to be non-empty.
        /// </summary>
        private string _computerName;
        /// <summary>
        /// Set false when a default profile folder is picked through the browse button and true
        /// after a successful determination. In Reset it is true only when no default profile path
        /// is stored.
        /// </summary>
        private bool _autoMode;

        #endregion

        #region Properties

        /// <summary>
        /// Raises AutoMode only on a real change, which lets the determination command re-query
        /// CanDetermineDirectories.
        /// </summary>
        public bool AutoMode
        {
            get { return _autoMode; }
            set
            {
                if (value != _autoMode)
                {
                    _autoMode = value;
                    NotifyPropertyChanged("AutoMode");
                }
            }
        }

        public string ComputerName
        {
            get { return _computerName; }
            set
            {
                if (value != _computerName)
                {
                    _computerName = value;
                    NotifyPropertyChanged("ComputerName");
                }
            }
        }

        public ObservableCollection<SourceItemWrapper> SourceItems
        {
            get { return _sourceItems; }
            set
            {
                if (value != _sourceItems)
                {
                    _sourceItems = value;
                    NotifyPropertyChanged("SourceItems");
                }
            }
        }

        /// <summary>
        /// Not raised by its own setter, since it has none. Callers raise "ContainsOU" after they
        /// change SourceItems.
        /// </summary>
        public bool ContainsOU
        {
            get
            {
                if ((SourceItems != null) && (SourceItems.Count > 0))
                {
                    // Any single item whose ItemType is OU makes the result true. For example, a
                    // list of three shares and one OU gives true, and a list of four shares gives
                    // false.
                    if (SourceItems.FirstOrDefault(o => o.ItemType == SourceItemType.OU) == null)
                    {
                        return false; // Objects are expanded
                    }
                    else
                    {
                        return true; // OU nodes are left
                    }
                }

                return false; // No items at all
            }
        }

        /// <summary>
        /// Writes without an equality check, so assigning the same path still marks the project
        /// changed and refreshes the window.
        /// </summary>
        public string TargetPath
        {
            get { return _controller.ProjectData.TargetProfileProperties.TargetPath; }
            set
            {
                _controller.ProjectData.TargetProfileProperties.TargetPath = value;
                _controller.ProjectDataChanged = true;
                NotifyPropertyChanged("TargetPath");
                _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
                _parentWindow.NotifyPropertyChanged("CurrentProjectData");
            }
        }

        /// <summary>
        /// Exposes the stored UseSamePath flag under this name. ConfirmUseSourcePath can set it
        /// back to false after the user answers No.
        /// </summary>
        public bool TargetPathNotSet
        { 
            // Read in the constructor before _parentWindow exists, so only the getter may run
            // then; the setter would dereference the null window.
            get { return _controller.ProjectData.TargetProfileProperties.UseSamePath; }
            set
            {
                if (value != _controller.ProjectData.TargetProfileProperties.UseSamePath)
                {
                    _controller.ProjectData.TargetProfileProperties.UseSamePath = value;
                    _controller.ProjectDataChanged = true;
                    NotifyPropertyChanged("TargetPathNotSet");
                    _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
                    _parentWindow.NotifyPropertyChanged("CurrentProjectData");
                }
            }
        }

        /// <summary>
        /// Also written directly into ProjectData by DetermineStandardDirectoriesWork on a worker
        /// thread. The completion handler then raises "DefaultProfile" so the binding re-reads it.
        /// </summary>
        public string DefaultProfile
        {
            get { return _controller.ProjectData.TargetProfileProperties.DefaultProfilePath; }
            set
            {
                _controller.ProjectData.TargetProfileProperties.DefaultProfilePath = value;
                _controller.ProjectDataChanged = true;
                NotifyPropertyChanged("DefaultProfile");
                _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
                _parentWindow.NotifyPropertyChanged("CurrentProjectData");
            }
        }

        public ObservableCollection<string> ConflictHandlingValues
        {
            get { return _conflictHandlingValues; }
        }

        /// <summary>
        /// Translates between the stored enum and the combo box strings. For example, a stored
        /// Rename shows TargetConflictHandlingRename, and choosing TargetConflictHandlingOverwrite
        /// stores Overwrite.
        /// </summary>
        public string ConflictHandling
        {
            get
            {
                switch (_controller.ProjectData.TargetProfileProperties.ConflictHandling)
                {
                    case ConstProfiles.ConflictHandling.Overwrite:
                        return GUIResource.TargetConflictHandlingOverwrite;
                    case ConstProfiles.ConflictHandling.Rename:
                        return GUIResource.TargetConflictHandlingRename;
                    case ConstProfiles.ConflictHandling.Skip:
                        return GUIResource.TargetConflictHandlingSkip;
                    // uninitialized is shown as Skip. Choosing Skip in the combo then stores Skip
                    // explicitly.
                    case ConstProfiles.ConflictHandling.uninitialized:
                        return GUIResource.TargetConflictHandlingSkip;
                    default:
                        // Any enum member without a case above throws here when a binding reads
                        // the property.
                        throw new NotImplementedException("set m_eConflictHandling");
                }
            }
            // A string matching none of the three resource texts throws before anything is stored,
            // so no notification is raised and ProjectDataChanged stays as it was.
            set
            {
                if (value == GUIResource.TargetConflictHandlingOverwrite)
                {
                    _controller.ProjectData.TargetProfileProperties.ConflictHandling = ConstProfiles.ConflictHandling.Overwrite;
                }
                else if (value == GUIResource.TargetConflictHandlingRename)
                {
                    _controller.ProjectData.TargetProfileProperties.ConflictHandling = ConstProfiles.ConflictHandling.Rename;
                }
                else if (value == GUIResource.TargetConflictHandlingSkip)
                {
                    _controller.ProjectData.TargetProfileProperties.ConflictHandling = ConstProfiles.ConflictHandling.Skip;
                }
                else
                {
                    throw new NotImplementedException("get m_eConflictHandling");
                }

                NotifyPropertyChanged("ConflictHandling");
                _controller.ProjectDataChanged = true;
                _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
                _parentWindow.NotifyPropertyChanged("CurrentProjectData");
            }
        }

        /// <summary>
        /// Only a real change reaches SourceProfileProperties.UpdateSourceItems with the new flag.
        /// "SourceItems" is then raised so the list re-reads its rows.
        /// </summary>
        public bool UpdateUser
        {
            get { return _controller.ProjectData.TargetProfileProperties.UpdateUser; }
            set
            {
                if (value != _controller.ProjectData.TargetProfileProperties.UpdateUser)
                {
                    _controller.ProjectData.TargetProfileProperties.UpdateUser = value;
                    _controller.ProjectData.SourceProfileProperties.UpdateSourceItems(value);
                    NotifyPropertyChanged("UpdateUser");
                    NotifyPropertyChanged("SourceItems");
                    _controller.ProjectDataChanged = true;
                    _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
                    _parentWindow.NotifyPropertyChanged("CurrentProjectData");
                }
            }
        }

        /// <summary>
        /// Has no equality check, so re-assigning the current value still marks the project
        /// changed.
        /// </summary>
        public bool TargetUPM
        {
            get { return _controller.ProjectData.TargetProfileProperties.TargetUPM; }
            set
            {
                _controller.ProjectData.TargetProfileProperties.TargetUPM = value;
                NotifyPropertyChanged("TargetUPM");
                _controller.ProjectDataChanged = true;
                _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
                _parentWindow.NotifyPropertyChanged("CurrentProjectData");
            }
        }

        /// <summary>
        /// Has no equality check either. ConfirmDoNotSetOwner may write false back through this
        /// setter right after the check box turns it on.
        /// </summary>
        public bool DoNotSetProfileOwner
        {
            get { return _controller.ProjectData.TargetProfileProperties.DoNotSetOwner; }
            set
            {
                _controller.ProjectData.TargetProfileProperties.DoNotSetOwner = value;
                NotifyPropertyChanged("DoNotSetProfileOwner");
                _controller.ProjectDataChanged = true;
                _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
                _parentWindow.NotifyPropertyChanged("CurrentProjectData");
            }
        }

        /// <summary>
        /// Builds a new collection of four DefaultProfileSettings on every read: bitness, Windows
        /// directory, user profiles directory and program files directory, in that order.
        /// </summary>
        public ObservableCollection<DefaultProfileSettings> DefaultProfileItems
        {
            get
            {
                return new ObservableCollection<DefaultProfileSettings>
                        {
                           new DefaultProfileSettings(GUIResource.ProfilesTargetProfileArchitecture, GUIResource.ProfilesTargetProfileArchitectureToolTip, DefaultProfileParameter.Bitness),
                           new DefaultProfileSettings(GUIResource.ProfilesTargetWindowsDir, GUIResource.ProfilesTargetWindowsDirToolTip, DefaultProfileParameter.WindowsDir),
                           new DefaultProfileSettings(GUIResource.ProfilesTargetUserProfilesDir, GUIResource.ProfilesTargetUserProfilesDirToolTip, DefaultProfileParameter.UserProfileDir),
                           new DefaultProfileSettings(GUIResource.ProfilesTargetProgramFilesDir, GUIResource.ProfilesTargetProgramFilesDirToolTip, DefaultProfileParameter.ProgramFilesDir),
                        };
            }
        }

        /// <summary>
        /// Copies the controller's ADVariables into a new ObservableCollection on each read. A
        /// binding therefore sees additions or removals only after "ADVariables" is raised.
        /// </summary>
        public ObservableCollection<ADVariableWrapper> ADVariables
        {
            get { return new ObservableCollection<ADVariableWrapper>(_controller.ProjectData.SourceProfileProperties.ADVariables); }
        }

        #endregion

        /// <summary>
        /// Sets up state in a fixed order: controller, combo box values, DataContext, the markup,
        /// then Reset. Reset runs while _parentWindow is still null, so nothing it calls may use
        /// the window.
        /// </summary>
        public Profiles()
        {
            _controller = GuiController.CurrentController;

            _conflictHandlingValues = new ObservableCollection<string>();
            _conflictHandlingValues.Add(GUIResource.TargetConflictHandlingSkip);
            _conflictHandlingValues.Add(GUIResource.TargetConflictHandlingRename);
            _conflictHandlingValues.Add(GUIResource.TargetConflictHandlingOverwrite);

            // Assigned before InitializeComponent so the bindings declared in the markup find this
            // instance when they are created.
            DataContext = this;
            InitializeComponent();

            // Raised while _parentWindow is still null. The stored option is kept as loaded.
            NotifyPropertyChanged("TargetPathNotSet");
            // Set here to a known value. Reset then sets it again from whether a default profile
            // path is stored.
            AutoMode = true;

            Reset();

            ((INotifyCollectionChanged)ListViewSources.Items).CollectionChanged += Profiles_CollectionChanged;

            // When the logon domain equals the machine name (compared case-insensitively), the
            // user is signed in with a local account, and the OU browser button is disabled.
            if (Environment.UserDomainName.ToLower() == Environment.MachineName.ToLower())
            {
                BtnSourceOUAdd.IsEnabled = false;
            }
        }

        /// <summary>
        /// Re-registers the controller's source items in SourceProfileProperties after clearing it.
        /// A Share item with exactly one profile is registered as a new Share wrapper for that
        /// profile's path, with its profile count recomputed, and the project is marked changed.
        /// Every other item is registered unchanged. For example, a share whose only profile has
        /// path P becomes a new Share item with path P. The displayed list is then taken from a
        /// fresh GetSourceItems call, and AutoMode and ComputerName are reset.
        /// </summary>
        public void Reset()
        {
            ObservableCollection<SourceItemWrapper> collection = _controller.GetSourceItems();
            ObservableCollection<SourceItemWrapper> newCollection = new ObservableCollection<SourceItemWrapper>();
            _controller.ProjectData.SourceProfileProperties.Clear();

            foreach (SourceItemWrapper sourceItemWrapper in collection)
            {
                if (sourceItemWrapper.Profiles.Count == 1 && sourceItemWrapper.ItemType == SourceItemType.Share)
                {
                    SourceItemWrapper newSItem = new SourceItemWrapper(SourceItemType.Share, sourceItemWrapper.Profiles[0].Path);
                    // The count uses the current UpdateUser flag, the new item's UseRDSPath value
                    // and the project's AD variables.
                    newSItem.CountProfiles(_controller.ProjectData.TargetProfileProperties.UpdateUser, newSItem.UseRDSPath, _controller.ProjectData.SourceProfileProperties.ADVariables);
                    newCollection.Add(newSItem);
                    _controller.ProjectData.SourceProfileProperties.AddSourceItem(newSItem);
                    _controller.ProjectDataChanged = true;
                }
                else
                {
                    newCollection.Add(sourceItemWrapper);
                    _controller.ProjectData.SourceProfileProperties.AddSourceItem(sourceItemWrapper);
                }
            }

            SourceItems = _controller.GetSourceItems();
            NotifyPropertyChanged("ListViewSources.Items");

            NotifyPropertyChanged("TargetPathNotSet");
            // True only when no default profile path is stored. An empty path gives true, and any
            // stored path, including one written by a past determination, gives false.
            AutoMode = string.IsNullOrEmpty(DefaultProfile);
            ComputerName = string.Empty;

            GUIHelperFunctions.UpdateAllTargets(this);
        }

        /// <summary>
        /// Moves keyboard focus to the control for a field identifier. The four default-profile
        /// parameter ids share ListViewDefaultProfile, and any id without a case throws
        /// NotImplementedException.
        /// </summary>
        public void ChangeFocus(string FieldName)
        {
            string s = FieldName;
            switch (s)
            {
                case "FieldSourceProfiles":

                    ListViewSources.Focus();
                    break;

                case "FieldTargetProfilePathSameAsSource":

                    CheckBoxUseSourcePath.Focus();
                    break;

                case "FieldTargetProfile":

                    TextBoxTargetProfile.Focus();
                    break;

                case "FieldTargetTargetUserObject":

                    CheckBoxUpdateUser.Focus();
                    break;

                case "FieldTargetDefaultProfile":
                    txtEnterDefaultprofile.Focus();
                    break;

                case "FieldTargetTargetBitness":
                case "FieldTargetDefaultWindowsDir":
                case "FieldTargetDefaultProfileDir":
                case "FieldTargetDefaultProgramFilesDir":

                    ListViewDefaultProfile.Focus();
                    break;

                case "FieldTargetTargetConflict":

                    ConflictHandlingComboBox.Focus();
                    break;

                case "FieldTargetTargetUPMProfile":

                    CheckBoxTargetUPM.Focus();
                    break;

                case "FieldProfilesDoNotSetOwner":

                    CheckBoxDoNotSetProfileOwner.Focus();
                    break;

                default:

                    throw new NotImplementedException("FieldName");
            }
        }

        /// <summary>
        /// Executed by SwitchUseRDSPathCommand with the row's item, and ignores a parameter that is
        /// not a SourceItemWrapper. After flipping the flag, it updates the project on _bgWorkerAD
        /// with the source group disabled until UseRDSPathCompleted runs.
        /// </summary>
        private void SwitchUseRDSPath(object param)
        {
            SourceItemWrapper itemWrapper = param as SourceItemWrapper;
            if (itemWrapper == null)
            {
                return;
            }

            // The cell CheckBox binds OneWay, so the item's UseRDSPath still holds its pre-click
            // value; it is switched here.
            itemWrapper.UseRDSPath = !itemWrapper.UseRDSPath;
            // Bundles the item and its new flag into one object, because RunWorkerAsync takes a
            // single argument.
            SourceItemWrapperListView sourceItemWrapperListView = new SourceItemWrapperListView(itemWrapper, itemWrapper.UseRDSPath);

            vbWaitCursorAD.Visibility = Visibility.Visible;
            lblDetermineADObjects.Visibility = Visibility.Visible;
            EnableADFields(false);
            _bgWorkerAD = new BackgroundWorker();
            _bgWorkerAD.WorkerReportsProgress = false;
            _bgWorkerAD.DoWork += UseRDSPathWork;
            _bgWorkerAD.RunWorkerCompleted += UseRDSPathCompleted;
            _bgWorkerAD.RunWorkerAsync(sourceItemWrapperListView);
        }

        /// <summary>
        /// Writes the given values into the default-profile settings, matched by parameter type. An
        /// empty or null architecture shows the no-selection bitness text. The parameter order
        /// (WinDir, ProgramFiles, Profiles, Architecture) differs from the order of
        /// GetDefaultDirsOfProfile's ref outputs (WinDir, Profiles, ProgramFiles), so callers swap
        /// the middle two.
        /// </summary>
        private void SetDefaultProfileParameters(string sWinDir, string sProgramFilesDir, string sProfilesDir, string sArchitecture)
        {
            // Profiles directory
            DefaultProfileSettings defaultProfileSettings = DefaultProfileItems.FirstOrDefault(o => o.Type == DefaultProfileParameter.UserProfileDir);
            if (defaultProfileSettings != null)
            {
                defaultProfileSettings.Value = sProfilesDir;
            }

            // ProgramFiles directory
            defaultProfileSettings = DefaultProfileItems.FirstOrDefault(o => o.Type == DefaultProfileParameter.ProgramFilesDir);
            if (defaultProfileSettings != null)
            {
                defaultProfileSettings.Value = sProgramFilesDir;
            }

            // Windows directory
            defaultProfileSettings = DefaultProfileItems.FirstOrDefault(o => o.Type == DefaultProfileParameter.WindowsDir);
            if (defaultProfileSettings != null)
            {
                defaultProfileSettings.Value = sWinDir;
            }

            // Bitness
            defaultProfileSettings = DefaultProfileItems.FirstOrDefault(o => o.Type == DefaultProfileParameter.Bitness);
            if (defaultProfileSettings != null)
            {
                // For example, TargetBitnessx64_64Bit is shown as given, while string.Empty from a
                // manually picked folder shows TargetBitness_NoSelectionMade.
                if (!string.IsNullOrEmpty(sArchitecture))
                {
                    defaultProfileSettings.Value = sArchitecture;
                }
                else
                {
                    defaultProfileSettings.Value = GUIResource.TargetBitness_NoSelectionMade; // Empty Bitness field
                }
            }

            GUIHelperFunctions.UpdateAllTargets(ListViewDefaultProfile);
        }

        /// <summary>
        /// Second stage of determination, started from
        /// DetermineStandardDirectoriesCheckPrerequisitesCompleted. It reads the name from the text
        /// box rather than from ComputerName and does not trim whitespace from it.
        /// </summary>
        private void GetStandardWindowsDirectories()
        {
            string sComputername = txtDetermineComputerName.Text;

            // An empty box clears all four parameters and resets bitness to the no-selection text,
            // without starting a worker.
            if (string.IsNullOrEmpty(sComputername))
            {
                SetDefaultProfileParameters(string.Empty, string.Empty, string.Empty, GUIResource.TargetBitness_NoSelectionMade);
                GUIHelperFunctions.UpdateAllTargets(ListViewDefaultProfile);
                return;
            }

            // Strips surrounding backslashes so that \\host\ becomes host before the worker builds
            // a UNC path from it.
            sComputername = sComputername.TrimStart('\\');
            sComputername = sComputername.TrimEnd('\\');

            // Disables the button and name box and shows the wait cursor. The status icon stays
            // hidden unless the determination succeeds.
            HideDeterminationFields(true);
            StatusIcon.Visibility = Visibility.Hidden;

            _bgWorker = new BackgroundWorker();
            _bgWorker.WorkerReportsProgress = false;
            _bgWorker.DoWork += DetermineStandardDirectoriesWork;
            _bgWorker.RunWorkerCompleted += DetermineStandardDirectoriesCompleted;
            _bgWorker.RunWorkerAsync(sComputername);
        }

        /// <summary>
        /// First stage of determination, run by DetermineDirectoriesCommand or by Return in the
        /// name box. It trims whitespace and then backslashes from ComputerName and runs the
        /// prerequisite check on _bgWorker. The check's completion handler always goes on to
        /// GetStandardWindowsDirectories.
        /// </summary>
        private void DetermineDirectories()
        {
            string sComputername = ComputerName;
            sComputername = sComputername.Trim();

            // Whitespace-only input is trimmed to empty here and clears the parameters, as in the
            // second stage.
            if (string.IsNullOrEmpty(sComputername))
            {
                SetDefaultProfileParameters(string.Empty, string.Empty, string.Empty, GUIResource.TargetBitness_NoSelectionMade);
                GUIHelperFunctions.UpdateAllTargets(ListViewDefaultProfile);
                return;
            }

            sComputername = sComputername.TrimStart('\\');
            sComputername = sComputername.TrimEnd('\\');

            HideDeterminationFields(true);
            StatusIcon.Visibility = Visibility.Hidden;
            _bgWorker = new BackgroundWorker();
            _bgWorker.WorkerReportsProgress = false;
            _bgWorker.DoWork += DetermineStandardDirectoriesCheckPrerequisitesWork;
            _bgWorker.RunWorkerCompleted += DetermineStandardDirectoriesCheckPrerequisitesCompleted;
            _bgWorker.RunWorkerAsync(sComputername);
        }

        /// <summary>
        /// True shows the wait cursor and disables the button and name box, and false reverses
        /// this. Each determination worker is bracketed by a true before it starts and a false in
        /// its completion handler.
        /// </summary>
        private void HideDeterminationFields(bool bHide)
        {
            vbWaitCursor.Visibility = bHide ? Visibility.Visible : Visibility.Hidden;
            BtnDetermineDirectories.IsEnabled = !bHide;
            txtDetermineComputerName.IsEnabled = !bHide;
        }

        /// <summary>
        /// Runs on a worker thread. It reads the remote computer's directories through the
        /// controller, turns the expanded default profile directory into an administrative-share
        /// UNC path, checks that the share and then the folder are reachable, and stores the
        /// results in ProjectData. For example, an expanded C:\Users\Default on host becomes
        /// \\host\C$\Users\Default, and the share checked first is \\host\C$.
        /// </summary>
        private void DetermineStandardDirectoriesWork(object sender, DoWorkEventArgs e)
        {
            // Every return path below overwrites this with a DeterminationResults value, which the
            // completion handler casts back.
            e.Result = false;
            string sRegProfileDirTmp = "";
            string sRegProgramFilesDirTmp = "";
            string sRegSystemRootDirTmp = "";
            string sRegTargetProfilesDirTmp = "";
            string sRegTargetProfileBitnessTmp = "";

            RegistryFunctions.DeterminationResults eResult = _controller.GetStandardWindowsDirectories(e.Argument.ToString(), ref sRegSystemRootDirTmp, ref sRegProgramFilesDirTmp, ref sRegProfileDirTmp, ref sRegTargetProfilesDirTmp, ref sRegTargetProfileBitnessTmp, false);
            // Any code other than Success is passed unchanged to the completion handler, which
            // picks a message for it.
            if (eResult != RegistryFunctions.DeterminationResults.Success)
            {
                e.Result = eResult;
                return;
            }

            System.Text.StringBuilder sTemp = new System.Text.StringBuilder(_controller.ExpandSystemDriveRootVar(sRegTargetProfilesDirTmp, sRegSystemRootDirTmp));

            // An empty expansion means there is no default profile directory to check. The target
            // directories are cleared and bitness reset to x86 before reporting.
            if (sTemp.ToString() == string.Empty)
            {
                _controller.ProjectData.TargetProfileProperties.WindowsDir = string.Empty;
                _controller.ProjectData.TargetProfileProperties.ProfilesDir = string.Empty;
                _controller.ProjectData.TargetProfileProperties.ProgramFilesDir = string.Empty;
                _controller.ProjectData.TargetProfileProperties.Bitness = ConstCommons.Bitness.x86;
                e.Result = RegistryFunctions.DeterminationResults.CouldNotDetermineDefaultProfile;
                return;
            }

            // Assumes the expanded path starts with a drive letter and colon, so the colon at
            // index 1 becomes '$' to address the administrative share.
            sTemp[1] = '$';
            string sTargetProfileDir = "\\\\" + e.Argument + "\\" + sTemp;
            // Cuts the path just after the first '$', leaving only the share root. A missing root
            // means the admin share is unreachable, while a reachable root with a missing folder
            // is reported as missing file system permissions.
            string sTargetProfileDirForStatus = sTargetProfileDir.Substring(0, (sTargetProfileDir.IndexOf('$')) + 1);

            if (!FileSystemFunctions.DirExists(sTargetProfileDirForStatus))
            {
                _controller.ProjectData.TargetProfileProperties.WindowsDir = string.Empty;
                _controller.ProjectData.TargetProfileProperties.ProfilesDir = string.Empty;
                _controller.ProjectData.TargetProfileProperties.ProgramFilesDir = string.Empty;
                _controller.ProjectData.TargetProfileProperties.Bitness = ConstCommons.Bitness.x86;
                e.Result = RegistryFunctions.DeterminationResults.NoAdminShare;
                return;
            }

            if (!FileSystemFunctions.DirExists(sTargetProfileDir))
            {
                _controller.ProjectData.TargetProfileProperties.WindowsDir = string.Empty;
                _controller.ProjectData.TargetProfileProperties.ProfilesDir = string.Empty;
                _controller.ProjectData.TargetProfileProperties.ProgramFilesDir = string.Empty;
                _controller.ProjectData.TargetProfileProperties.Bitness = ConstCommons.Bitness.x86;
                e.Result = RegistryFunctions.DeterminationResults.NoFSPermissions;
                return;
            }

            // Fill ProjectData with determined values
            _controller.ProjectData.TargetProfileProperties.WindowsDir = sRegSystemRootDirTmp;
            // Only the profiles directory gets the system-drive expansion. The Windows and program
            // files directories are stored as read.
            _controller.ProjectData.TargetProfileProperties.ProfilesDir = _controller.ExpandSystemDriveRootVar(sRegProfileDirTmp, sRegSystemRootDirTmp);
            _controller.ProjectData.TargetProfileProperties.ProgramFilesDir = sRegProgramFilesDirTmp;

            // A bitness string of exactly "1" is stored as x64, and any other value, including
            // empty, is stored as x86.
            if (sRegTargetProfileBitnessTmp == "1")
            {
                _controller.ProjectData.TargetProfileProperties.Bitness = ConstCommons.Bitness.x64;
            }
            else
            {
                _controller.ProjectData.TargetProfileProperties.Bitness = ConstCommons.Bitness.x86;
            }

            // Written directly on this worker thread. The UI learns of it only when the completion
            // handler raises "DefaultProfile".
            _controller.ProjectData.TargetProfileProperties.DefaultProfilePath = sTargetProfileDir;

            e.Result = RegistryFunctions.DeterminationResults.Success;
        }

        /// <summary>
        /// Runs on the UI thread and always re-enables the determination fields first. On Success
        /// it shows the status icon, raises DefaultProfile, turns AutoMode on, fills the parameter
        /// list from ProjectData with a bitness label and returns. Any other code shows a message
        /// for that case, except NotSet, and then clears the parameters.
        /// </summary>
        private void DetermineStandardDirectoriesCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            HideDeterminationFields(false);

            if ((RegistryFunctions.DeterminationResults)e.Result == RegistryFunctions.DeterminationResults.Success)
            {
                StatusIcon.Visibility = Visibility.Visible;
                NotifyPropertyChanged("DefaultProfile");
                AutoMode = true;

                // Bitness was forced to x86 or x64 by the worker, so this two-way choice covers
                // every stored value.
                if (_controller.ProjectData.TargetProfileProperties.Bitness == ConstCommons.Bitness.x86)
                {
                    SetDefaultProfileParameters(_controller.ProjectData.TargetProfileProperties.WindowsDir, _controller.ProjectData.TargetProfileProperties.ProgramFilesDir, _controller.ProjectData.TargetProfileProperties.ProfilesDir, GUIResource.TargetBitnessx86_32Bit);
                }
                else
                {
                    SetDefaultProfileParameters(_controller.ProjectData.TargetProfileProperties.WindowsDir, _controller.ProjectData.TargetProfileProperties.ProgramFilesDir, _controller.ProjectData.TargetProfileProperties.ProfilesDir, GUIResource.TargetBitnessx64_64Bit);
                }

                txtDetermineComputerName.Focus();
                return;
            }

            RegistryFunctions.DeterminationResults eCode = (RegistryFunctions.DeterminationResults)e.Result;

            switch (eCode)
            {
                case RegistryFunctions.DeterminationResults.ComputerDoesNotExist:
                    // Messages quote the text box content as typed, not the trimmed name that was
                    // queried.
                    GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.DeterminationComputerNameFailure, txtDetermineComputerName.Text, Environment.UserName), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;

                case RegistryFunctions.DeterminationResults.NoPermissions:
                    GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.DetermineRemoteRegistryServiceNoPermission, txtDetermineComputerName.Text), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;

                case RegistryFunctions.DeterminationResults.CouldNotStartRegistryService:
                    GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.DetermineRemoteRegistryCouldNotStartService, txtDetermineComputerName.Text), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;

                case RegistryFunctions.DeterminationResults.NoFSPermissions:
                    GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.DetermineRemoteRegistryNoFSPermissions, txtDetermineComputerName.Text), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;

                case RegistryFunctions.DeterminationResults.NoAdminShare:
                    GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.DetermineRemoteRegistryNoAdminShare, txtDetermineComputerName.Text), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;

                case RegistryFunctions.DeterminationResults.CouldNotDetermineDefaultProfile:
                    GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.DeterminationFailed, txtDetermineComputerName.Text), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;

                case RegistryFunctions.DeterminationResults.NotSet:
                    break;

                // Codes not listed above get the same message as ComputerDoesNotExist.
                default:
                    GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.DeterminationComputerNameFailure, txtDetermineComputerName.Text, Environment.UserName), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;
            }

            // Reached for every result except Success, including NotSet, so a failed run always
            // leaves the parameter list cleared.
            SetDefaultProfileParameters(string.Empty, string.Empty, string.Empty, GUIResource.TargetBitness_NoSelectionMade);
        }

        /// <summary>
        /// Calls the controller's directory lookup with its last argument set to true and records
        /// only whether it returned Success. The ref outputs are discarded.
        /// </summary>
        private void DetermineStandardDirectoriesCheckPrerequisitesWork(object sender, DoWorkEventArgs e)
        {
            e.Result = true;
            string sRegProfileDirTmp = "";
            string sRegProgramFilesDirTmp = "";
            string sRegSystemRootDirTmp = "";
            string sRegTargetProfilesDirTmp = "";
            string sRegTargetProfileBitnessTmp = "";

            RegistryFunctions.DeterminationResults eResult = _controller.GetStandardWindowsDirectories(e.Argument.ToString(), ref sRegSystemRootDirTmp, ref sRegProgramFilesDirTmp, ref sRegProfileDirTmp, ref sRegTargetProfilesDirTmp, ref sRegTargetProfileBitnessTmp, true);
            if (eResult != RegistryFunctions.DeterminationResults.Success)
            {
                e.Result = false;
            }
        }

        /// <summary>
        /// Does not inspect e.Result. It re-enables the fields only for
        /// GetStandardWindowsDirectories to disable them again and start the second worker.
        /// </summary>
        private void DetermineStandardDirectoriesCheckPrerequisitesCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            HideDeterminationFields(false);
            GetStandardWindowsDirectories();
        }

        /// <summary>
        /// Removes every selected row through the controller, after one confirmation when
        /// ConfirmRemoveEntries is set. Several rows get a generic prompt, and one row gets a
        /// prompt naming its path. Afterwards it picks a new selection, drops AD variables no
        /// longer referenced and raises the list and window notifications. With no selection it
        /// does nothing.
        /// </summary>
        private void RemoveSourceItem()
        {
            if (ListViewSources.SelectedIndex < 0)
            {
                return;
            }

            if (GeneralSettings.CurrentGeneralSettings.ConfirmRemoveEntries)
            {
                if (ListViewSources.SelectedItems.Count > 1)
                {
                    if (GUIHelperFunctions.MessageBoxWrapper(GUIResource.DialogRemoveListViewMultipleItemCommand, "Profile Migrator", MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        return;
                    }
                }
                else
                {
                    // With one row selected, SelectedItem is that row, so its Path can be shown in
                    // the prompt.
                    if (GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.DialogRemoveListViewItemCommand, (ListViewSources.SelectedItem as SourceItemWrapper).Path), "Profile Migrator", MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

            }

            // The index starts at the last row and is only ever lowered to the item count seen
            // before a removal. If each removal drops one row, then with 5 rows and 2 selected it
            // stays 4 through the loop and, with 3 rows left, is clamped below to 2, the last row.
            int intNewSelectedIndex = ListViewSources.Items.Count - 1;

            // Remove items
            for (int i = ListViewSources.SelectedItems.Count - 1; i >= 0; i--) // Item removed in reverse because will natural be the desired item in the result set, that has to be selected
            {
                object obj = ListViewSources.SelectedItems[i];
                int intItemsCount = ListViewSources.Items.Count;
                DependencyObject objDependancyObject = ListViewSources.ItemContainerGenerator.ContainerFromItem(obj);
                if (objDependancyObject != null)
                {
                    int intIndexNext = ListViewSources.ItemContainerGenerator.IndexFromContainer(objDependancyObject);
                }

                // Caps the candidate at the count read before this removal. It only takes effect
                // from the second or third removal onward, once the count has fallen below the
                // starting index.
                intNewSelectedIndex = (intNewSelectedIndex > intItemsCount) ? intItemsCount : intNewSelectedIndex;

                // The item is removed through the controller, which receives the bound list
                // together with the item.
                _controller.RemoveSourceItem(SourceItems, (SourceItemWrapper)obj);
            }

            // Select the item after the first removed item
            ListViewSources.SelectedIndex = (intNewSelectedIndex >= ListViewSources.Items.Count) ? ListViewSources.Items.Count - 1 : intNewSelectedIndex;

            // Updating removed variables
            UpdateADVariables();

            NotifyPropertyChanged("ContainsOU");
            NotifyPropertyChanged("ListViewSources.Items");
            _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
            _parentWindow.NotifyPropertyChanged("CurrentProjectData");
        }

        /// <summary>
        /// Gathers the AD variables that any source item still uses (via GetADVars), skipping
        /// %username% and %userdomain% case-insensitively. It then removes from the project each
        /// ADVariables entry whose Variable matches none of them, ignoring case. For example, if
        /// the items use only %department%, an %office% entry is removed while %Department% stays.
        /// </summary>
        private void UpdateADVariables()
        {
            List<string> usedVariables = new List<string>();

            foreach (var sItem in SourceItems)
            {
                foreach (string adVar in sItem.GetADVars())
                {
                    if (!usedVariables.Contains(adVar))
                    {
                        if (adVar.ToLower() != "%username%".ToLower() && adVar.ToLower() != "%userdomain%".ToLower())
                        {
                            usedVariables.Add(adVar);
                        }
                    }
                }
            }

            {
                // Walks backwards so that RemoveAt does not shift entries that have not been
                // checked yet.
                for (int nIndex = _controller.ProjectData.SourceProfileProperties.ADVariables.Count - 1; nIndex >= 0; nIndex--)
                {
                    if (usedVariables.FirstOrDefault(o => o.ToLower() == _controller.ProjectData.SourceProfileProperties.ADVariables[nIndex].Variable.ToLower()) == null)
                    {
                        _controller.ProjectData.SourceProfileProperties.ADVariables.RemoveAt(nIndex);
                    }
                }

                // ADVariables returns a copy on each read, so this notification is what makes the
                // list show the removals.
                NotifyPropertyChanged("ADVariables"); 
            }
        }

        /// <summary>
        /// Disables the whole source profiles group box. Every source-list worker uses it, not only
        /// Active Directory lookups.
        /// </summary>
        private void EnableADFields(bool bEnable)
        {
            grbSourceProfiles.IsEnabled = bEnable;
        }

        #region UI Events

        /// <summary>
        /// Lets the user browse for a default profile folder. It returns silently until the control
        /// is loaded into a window with an HwndSource. When the controller cannot read the folder's
        /// directories, a message is shown and nothing is stored. On success the path is stored,
        /// AutoMode is turned off and the parameters are filled without a bitness.
        /// </summary>
        private void BtnSelectDefaultProfile_Click(object sender, RoutedEventArgs e)
        {
            if (_parentWindow == null)
            {
                return;
            }

            // The Win32 handle of the parent window is passed to the controller's folder dialog
            // wrapper.
            System.Windows.Interop.HwndSource hWndSource = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(_parentWindow);
            if (hWndSource == null)
            {
                return;
            }

            IntPtr hWnd = hWndSource.Handle;
            string sNewFolder = string.Empty;

            System.Windows.Forms.DialogResult eResult = _controller.FolderBrowserDialogWrapper(DefaultProfile, GUIResource.ProfilesDialogHeaderDefaultProfile, ref sNewFolder, hWnd, FileSystemFunctions.FolderSelectionNamespaces.DefaultProfile);
            // Only Cancel aborts. Every other dialog result continues with whatever the wrapper
            // put into sNewFolder.
            if (eResult == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            // Read profile directories
            string sWinDirTmp = string.Empty;
            string sProfilesDirTmp = string.Empty;
            string sProgramFilesDirTmp = string.Empty;

            bool bResult = _controller.GetDefaultDirsOfProfile(sNewFolder, ref sWinDirTmp, ref sProfilesDirTmp, ref sProgramFilesDirTmp);

            if (bResult == false)
            {
                GUIHelperFunctions.MessageBoxWrapper(GUIResource.DeterminationFailedDefaultProfile, "Profile Migrator", MessageBoxButton.OK);
                return;
            }

            DefaultProfile = sNewFolder;
            _controller.ProjectDataChanged = true;
            AutoMode = false;

            // An empty architecture makes SetDefaultProfileParameters show the no-selection
            // bitness text, since a picked folder supplies no bitness.
            SetDefaultProfileParameters(sWinDirTmp, sProgramFilesDirTmp, sProfilesDirTmp, string.Empty);

            DefaultProfile = sNewFolder;
            _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
        }

        /// <summary>
        /// Applies a typed default profile path when focus leaves the box. Unchanged or empty text
        /// is ignored. Any other text is stored at once, even if the directory lookup then fails,
        /// in which case the parameters keep their old values and no message appears. Unlike the
        /// browse button, it leaves AutoMode unchanged.
        /// </summary>
        private void TextBoxDefaultProfile_LostFocus(object sender, RoutedEventArgs e)
        {
            // Comparing with the stored value keeps a focus change without an edit from repeating
            // the lookup.
            if (txtEnterDefaultprofile.Text == DefaultProfile)
            {
                return;
            }

            string sWinDirTmp = string.Empty;
            string sProfilesDirTmp = string.Empty;
            string sProgramFilesDirTmp = string.Empty;

            if (string.IsNullOrEmpty(txtEnterDefaultprofile.Text))
            {
                return;
            }
            DefaultProfile = txtEnterDefaultprofile.Text;

            bool bResult = _controller.GetDefaultDirsOfProfile(DefaultProfile, ref sWinDirTmp, ref sProfilesDirTmp, ref sProgramFilesDirTmp);

            if (bResult == false)
            {
                return;
            }

            _controller.ProjectDataChanged = true;

            SetDefaultProfileParameters(sWinDirTmp, sProgramFilesDirTmp, sProfilesDirTmp, string.Empty);
            _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
        }

        /// <summary>
        /// Marks the project changed even before the control is loaded. The window notifications
        /// follow only once _parentWindow is known.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _controller.ProjectDataChanged = true;
            if (_parentWindow == null)
            {
                return;
            }
            _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
            _parentWindow.NotifyPropertyChanged("CurrentProjectData");
        }

        private void BtnSelectTargetPath_Click(object sender, RoutedEventArgs e)
        {
            if (_parentWindow == null)
            {
                return;
            }

            System.Windows.Interop.HwndSource hWndSource = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(_parentWindow);
            if (hWndSource == null)
            {
                return;
            }

            IntPtr hWnd = hWndSource.Handle;
            string sNewFolder = string.Empty;

            System.Windows.Forms.DialogResult eResult = _controller.FolderBrowserDialogWrapper(TargetPath, GUIResource.ProfilesDialogHeaderTargetPath, ref sNewFolder, hWnd, FileSystemFunctions.FolderSelectionNamespaces.TargetProfiles);
            if (eResult == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            TargetPath = sNewFolder;
        }

        /// <summary>
        /// TextChanged bubbles, so marking it handled stops outer elements from also reacting to
        /// edits in this box.
        /// </summary>
        private void TextBoxTargetProfile_TextChanged(object sender, TextChangedEventArgs e)
        {
            e.Handled = true;
            _controller.ProjectDataChanged = true;
            if (_parentWindow == null)
            {
                return;
            }
            _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
            _parentWindow.NotifyPropertyChanged("CurrentProjectData");
        }

        /// <summary>
        /// Refreshes the window caption and project view whenever the control is shown or hidden,
        /// provided it has been loaded.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_parentWindow == null)
            {
                return;
            }
            _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
            _parentWindow.NotifyPropertyChanged("CurrentProjectData");
        }

        /// <summary>
        /// Opens the Active Directory OU browser. A null or empty selection cancels. Otherwise
        /// _bgWorkerAD looks up the OU's objects, and the controller reports each SourceItemWrapper
        /// it finds through progress so that _bgWorkerAD_ProgressChanged adds it on the UI thread.
        /// </summary>
        private void BtnSourceOUAdd_Click(object sender, RoutedEventArgs e)
        {
            ADWrapper ad = new ADWrapper();
            System.Windows.Interop.HwndSource hWndSource = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(_parentWindow);
            if (hWndSource == null)
            {
                return;
            }

            IntPtr hWnd = hWndSource.Handle;

            string sOU = ad.ADOUBrowser(hWnd);

            if (sOU == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(sOU))
            {
                return;
            }

            vbWaitCursorAD.Visibility = Visibility.Visible;
            lblDetermineADObjects.Visibility = Visibility.Visible;
            EnableADFields(false);
            _bgWorkerAD = new BackgroundWorker();
            _bgWorkerAD.WorkerReportsProgress = true;
            _bgWorkerAD.DoWork += DetermineActiveDirectoryObjectsWork;
            _bgWorkerAD.ProgressChanged += _bgWorkerAD_ProgressChanged;
            _bgWorkerAD.RunWorkerCompleted += DetermineActiveDirectoryObjectsCompleted;
            _bgWorkerAD.RunWorkerAsync(sOU);
        }

        /// <summary>
        /// Runs off the UI thread. The controller receives this worker, the bound list and the OU
        /// string, and the worker lets it report found items through progress.
        /// </summary>
        private void DetermineActiveDirectoryObjectsWork(object sender, DoWorkEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.Argument == null)
            {
                return;
            }

            _controller.AddSourceOUItem(sender as BackgroundWorker, _sourceItems, e.Argument.ToString());
        }

        /// <summary>
        /// Only SourceItemWrapper states are added. Anything else, including null, is ignored, and
        /// the progress percentage is not examined.
        /// </summary>
        private void _bgWorkerAD_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState is SourceItemWrapper)
            {
                _sourceItems.Add(e.UserState as SourceItemWrapper);
            }
        }

        /// <summary>
        /// Recomputes profile counts with the current UpdateUser flag and AD variables for both the
        /// displayed list and the project's own item list. It then hides the wait indicators,
        /// re-enables the group and raises every affected notification.
        /// </summary>
        private void DetermineActiveDirectoryObjectsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            foreach (SourceItemWrapper sourceItemWrapper in SourceItems)
            {
                sourceItemWrapper.UpdateProfileCount(UpdateUser, sourceItemWrapper.UseRDSPath, _controller.ProjectData.SourceProfileProperties.ADVariables);
            }

            foreach (SourceItemWrapper sourceItemWrapper in _controller.ProjectData.SourceProfileProperties.GetSourceItems())
            {
                sourceItemWrapper.UpdateProfileCount(UpdateUser, sourceItemWrapper.UseRDSPath, _controller.ProjectData.SourceProfileProperties.ADVariables);
            }

            vbWaitCursorAD.Visibility = Visibility.Hidden;
            lblDetermineADObjects.Visibility = Visibility.Hidden;
            EnableADFields(true);
            NotifyPropertyChanged("SourceItems");
            NotifyPropertyChanged("ContainsOU");
            _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
            _parentWindow.NotifyPropertyChanged("CurrentProjectData");
            NotifyPropertyChanged("ADVariables");

            // The AD variable list is refreshed last, after "ADVariables" has been raised.
            GUIHelperFunctions.UpdateAllTargets(ListViewADVariables);
        }

        /// <summary>
        /// Opens the folder dialog in multi-select mode (the true argument) and passes the chosen
        /// paths to AddDirectoryList. It returns silently until the control is loaded into a
        /// window.
        /// </summary>
        private void BtnSourceShareAdd_Click(object sender, RoutedEventArgs e)
        {
            if (_parentWindow == null)
            {
                return;
            }

            System.Windows.Interop.HwndSource hWndSource = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(_parentWindow);
            if (hWndSource == null)
            {
                return;
            }

            IntPtr hWnd = hWndSource.Handle;

            List<string> sPathList = new List<string>();

            System.Windows.Forms.DialogResult eResult = _controller.FolderBrowserDialogWrapper(string.Empty, GUIResource.ProfilesDialogHeaderShare, ref sPathList, true, hWnd, FileSystemFunctions.FolderSelectionNamespaces.SourceProfiles);
            if (eResult == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            AddDirectoryList(sPathList);
        }

        /// <summary>
        /// Throws on a null list and returns when every entry is null or empty. Null entries and
        /// paths already present as Share items are skipped, and the rest are checked with the
        /// controller before one worker scans them all. The duplicate test appends a backslash to
        /// both sides and ignores case, so \\srv\a matches an existing \\SRV\A.
        /// </summary>
        private void AddDirectoryList(List<string> asPath)
        {
            if (asPath == null)
            {
                throw new ArgumentNullException("asPath");
            }

            List<string> asPath2 = new List<string>();
            bool bAllItemsEmpty = true;
            foreach (string sItem in asPath)
            {
                if (!string.IsNullOrEmpty(sItem))
                {
                    bAllItemsEmpty = false;
                    break;
                }
            }

            if (bAllItemsEmpty)
            {
                return;
            }

            foreach (string s in asPath)
            {
                if (s != null)
                {
                    string selection = s;
                    if (SourceItems.FirstOrDefault(o => (o.ItemType == SourceItemType.Share && (o.Path + "\\").ToLower() == (selection + "\\").ToLower())) == null)
                    {
                        // The first path that fails the controller's prerequisite check ends the
                        // method, so no path of this batch is scanned, including those that
                        // passed.
                        if (_controller.AddSourceDirItemPrerequisites(_sourceItems, selection) == false)
                        {
                            return;
                        }
                        asPath2.Add(selection);
                    }
                }
            }

            // Returns when every path was a duplicate, without starting a worker or raising
            // notifications.
            if (asPath2.Count == 0)
            {
                return;
            }

            vbWaitCursorAD.Visibility = Visibility.Visible;
            lblDetermineDirectoryObjects.Visibility = Visibility.Visible;
            EnableADFields(false);
            _bgWorkerAD = new BackgroundWorker();
            _bgWorkerAD.WorkerReportsProgress = true;
            _bgWorkerAD.DoWork += DetermineDirectoryObjectsWork;
            _bgWorkerAD.ProgressChanged += DetermineDirectoryObjectsProgressChanged;
            _bgWorkerAD.RunWorkerCompleted += DetermineDirectoryObjectsCompleted;
            _bgWorkerAD.RunWorkerAsync(asPath2);
            // These notifications are raised right after the worker starts, before any item has
            // been reported. DetermineDirectoryObjectsCompleted raises them again at the end.
            NotifyPropertyChanged("ContainsOU");
            NotifyPropertyChanged("ListViewSources.Items");
            _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
            _parentWindow.NotifyPropertyChanged("CurrentProjectData");
        }

        /// <summary>
        /// Runs off the UI thread and scans the paths one after another in list order, passing this
        /// worker so the controller can report items.
        /// </summary>
        private void DetermineDirectoryObjectsWork(object sender, DoWorkEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.Argument == null)
            {
                return;
            }

            foreach (string sDir in (List<string>)e.Argument)
            {
                _controller.AddSourceDirItem(((BackgroundWorker)sender), _sourceItems, sDir);
            }
        }

        /// <summary>
        /// The progress percentage is used as an action code: 0 adds the reported item and 1
        /// removes it. Afterwards, any reported item with exactly one profile is expanded straight
        /// away through ExpandItem with no worker, on the UI thread.
        /// </summary>
        private void DetermineDirectoryObjectsProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState == null)
            {
                return;
            }

            SourceItemWrapper sItem = (SourceItemWrapper)e.UserState;

            if (e.ProgressPercentage == 0)
            {
                _sourceItems.Add(sItem);
            }
            else if (e.ProgressPercentage == 1)
            {
                _sourceItems.Remove(sItem);
            }
            if (sItem.Profiles.Count == 1)
            {
                _controller.ExpandItem(null, _sourceItems, sItem);
            }
        }

        /// <summary>
        /// Hides the directory-scan indicators, re-enables the source group and raises the list and
        /// window notifications. Unlike the OU and expand completions, it neither recomputes counts
        /// nor updates AD variables.
        /// </summary>
        private void DetermineDirectoryObjectsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            vbWaitCursorAD.Visibility = Visibility.Hidden;
            lblDetermineDirectoryObjects.Visibility = Visibility.Hidden;
            EnableADFields(true);
            NotifyPropertyChanged("SourceItems");
            NotifyPropertyChanged("ContainsOU");
            _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
            _parentWindow.NotifyPropertyChanged("CurrentProjectData");
        }

        /// <summary>
        /// Skipped in the designer. Once loaded, the hosting window is cast to MainWindow, which
        /// throws if the host is any other window type. TargetPathNotSet is raised again now that
        /// window notifications can follow.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            _parentWindow = (MainWindow)Window.GetWindow(this);
            NotifyPropertyChanged("TargetPathNotSet");
        }

        /// <summary>
        /// Delete removes all selected rows through RemoveSourceItem, with its confirmation.
        /// </summary>
        private void ListViewSources_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Delete)
            {
                return;
            }
            RemoveSourceItem();
        }

        /// <summary>
        /// Any key hides the success icon from an earlier run. Return starts determination
        /// directly, without the CanDetermineDirectories check that the command applies.
        /// </summary>
        private void txtDetermineComputerName_KeyDown(object sender, KeyEventArgs e)
        {
            StatusIcon.Visibility = Visibility.Hidden;
            if (e.Key == Key.Return)
            {
                DetermineDirectories();
            }
        }

        /// <summary>
        /// Copies the current selection into a list for the worker, so later selection changes do
        /// not affect the job. It does nothing when no row is selected.
        /// </summary>
        private void CMIExpand_Click(object sender, RoutedEventArgs e)
        {
            if (ListViewSources.SelectedItem == null)
            {
                return;
            }

            List<SourceItemWrapper> list = new List<SourceItemWrapper>();
            foreach (object oItem in ListViewSources.SelectedItems)
            {
                list.Add(oItem as SourceItemWrapper);
            }

            vbWaitCursorAD.Visibility = Visibility.Visible;
            lblDetermineExpandObjects.Visibility = Visibility.Visible;
            EnableADFields(false);
            _bgWorkerAD = new BackgroundWorker();
            _bgWorkerAD.WorkerReportsProgress = true;
            _bgWorkerAD.DoWork += ExpandObjectsWork;
            _bgWorkerAD.ProgressChanged += ExpandObjectsProgressChanged;
            _bgWorkerAD.RunWorkerCompleted += ExpandObjectsCompleted;
            _bgWorkerAD.RunWorkerAsync(list);
            NotifyPropertyChanged("SourceItems");
            NotifyPropertyChanged("ContainsOU");
            NotifyPropertyChanged("ListViewSources.Items");
            _parentWindow.NotifyPropertyChanged("CurrentProjectData");
        }

        /// <summary>
        /// Runs off the UI thread and expands each selected item in order through the controller,
        /// passing this worker for progress reports.
        /// </summary>
        private void ExpandObjectsWork(object sender, DoWorkEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.Argument == null)
            {
                return;
            }

            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker == null)
            {
                return;
            }

            foreach (SourceItemWrapper sourceItemWrapper in (List<SourceItemWrapper>)e.Argument)
            {
                _controller.ExpandItem(((BackgroundWorker)sender), _sourceItems, sourceItemWrapper);
            }
        }

        /// <summary>
        /// The action codes here are the reverse of the directory scan's: 0 removes the reported
        /// item and 1 adds it.
        /// </summary>
        private void ExpandObjectsProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState == null)
            {
                return;
            }

            SourceItemWrapper sItem = (SourceItemWrapper)e.UserState;

            if (e.ProgressPercentage == 0)
            {
                _sourceItems.Remove(sItem);
            }
            else if (e.ProgressPercentage == 1)
            {
                _sourceItems.Add(sItem);
            }
        }

        /// <summary>
        /// Drops AD variables that the expanded items no longer use before re-enabling the group
        /// and raising notifications.
        /// </summary>
        private void ExpandObjectsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            UpdateADVariables();
            vbWaitCursorAD.Visibility = Visibility.Hidden;
            lblDetermineExpandObjects.Visibility = Visibility.Hidden;
            EnableADFields(true);
            NotifyPropertyChanged("SourceItems");
            NotifyPropertyChanged("ContainsOU");
            _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
            _parentWindow.NotifyPropertyChanged("CurrentProjectData");
        }

        /// <summary>
        /// Recomputes every profile count in both the displayed list and the project's list with
        /// the current UpdateUser flag and AD variables. It then forces the list view to re-read
        /// its rows, because the counts change inside existing items.
        /// </summary>
        private void UpdateOUPaths()
        {
            foreach (SourceItemWrapper sourceItemWrapper in SourceItems)
            {
                sourceItemWrapper.UpdateProfileCount(UpdateUser, sourceItemWrapper.UseRDSPath, _controller.ProjectData.SourceProfileProperties.ADVariables);
            }

            foreach (SourceItemWrapper sourceItemWrapper in _controller.ProjectData.SourceProfileProperties.GetSourceItems())
            {
                sourceItemWrapper.UpdateProfileCount(UpdateUser, sourceItemWrapper.UseRDSPath, _controller.ProjectData.SourceProfileProperties.ADVariables);
            }

            ListViewSources.Items.Refresh();
            NotifyPropertyChanged("SourceItems");
        }

        /// <summary>
        /// Shows the header label only while the list view is empty, for example after the last
        /// source row is removed.
        /// </summary>
        private void Profiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ListViewSources.Items.Count == 0)
            {
                SourceDescHeadersLabel.Visibility = Visibility.Visible;
            }
            else
            {
                SourceDescHeadersLabel.Visibility = Visibility.Hidden;
            }
        }
        
        /// <summary>
        /// Runs off the UI thread. It passes the item, the target UpdateUser flag and the flag
        /// captured at click time to UpdateSourceItem, then marks the project changed.
        /// </summary>
        private void UseRDSPathWork(object sender, DoWorkEventArgs e)
        {
            _controller.ProjectData.SourceProfileProperties.UpdateSourceItem(((SourceItemWrapperListView)e.Argument).SourceItemWrapper, _controller.ProjectData.TargetProfileProperties.UpdateUser, ((SourceItemWrapperListView)e.Argument).IsChecked);
            _controller.ProjectDataChanged = true;
        }

        /// <summary>
        /// Refreshes the rows so the changed UseRDSPath and counts are shown, then undoes the busy
        /// state that SwitchUseRDSPath set.
        /// </summary>
        private void UseRDSPathCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ListViewSources.Items.Refresh();
            vbWaitCursorAD.Visibility = Visibility.Hidden;
            lblDetermineADObjects.Visibility = Visibility.Hidden;
            EnableADFields(true);
            NotifyPropertyChanged("SourceItems");
            NotifyPropertyChanged("ContainsOU");
            _parentWindow.NotifyPropertyChanged("WindowTitleCaption");
            _parentWindow.NotifyPropertyChanged("CurrentProjectData");
        }

        private void CMIRemove_Click(object sender, RoutedEventArgs e)
        {
            RemoveSourceItem();
        }

        /// <summary>
        /// Shows the manual-entry dialog owned by the parent window. On OK, the trimmed text is
        /// resolved into directories, which go through AddDirectoryList. Any exception thrown while
        /// resolving or adding is caught and discarded without a message.
        /// </summary>
        private void BtnSourceAddManually_Click(object sender, RoutedEventArgs e)
        {
            ProfilesManualAdd profilesManualAdd = new ProfilesManualAdd(_parentWindow);
            bool? bResult = profilesManualAdd.ShowDialog();
            if (bResult == true)
            {
                try
                {
                    List<string> result = _controller.ResolveDirectories(profilesManualAdd.Path.Trim());
                    AddDirectoryList(result);
                }
                catch
                {
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so other code can raise notifications for this control. With no subscribers it
        /// does nothing.
        /// </summary>
        public void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first access and reused afterwards, so a binding always
        /// receives the same instance.
        /// </summary>
        private RelayCommand _switchUseRDSPathCommand;
        public ICommand SwitchUseRDSPathCommand
        {
            get
            {
                if (_switchUseRDSPathCommand == null)
                {
                    _switchUseRDSPathCommand = new RelayCommand(param => SwitchUseRDSPath(param));
                }
                return _switchUseRDSPathCommand;
            }
        }

        private RelayCommand _removeSourceCommand;
        public ICommand RemoveSourceCommand
        {
            get
            {
                if (_removeSourceCommand == null)
                {
                    _removeSourceCommand = new RelayCommand(param => RemoveSource(param));
                }
                return _removeSourceCommand;
            }
        }

        private RelayCommand _doNotSetOwnerCommand;
        public ICommand DoNotSetOwnerCommand
        {
            get
            {
                if (_doNotSetOwnerCommand == null)
                {
                    _doNotSetOwnerCommand = new RelayCommand(param => ConfirmDoNotSetOwner());
                }
                return _doNotSetOwnerCommand;
            }
        }

        private RelayCommand _updateUserCommand;
        public ICommand UpdateUserCommand
        {
            get
            {
                if (_updateUserCommand == null)
                {
                    _updateUserCommand = new RelayCommand(param => ConfirmUpdateUser());
                }
                return _updateUserCommand;
            }
        }

        private RelayCommand _useSourcePathCommand;
        public ICommand UseSourcePathCommand
        {
            get
            {
                if (_useSourcePathCommand == null)
                {
                    _useSourcePathCommand = new RelayCommand(param => ConfirmUseSourcePath());
                }
                return _useSourcePathCommand;
            }
        }

        private RelayCommand _determineDirectoriesCommand;
        public ICommand DetermineDirectoriesCommand
        {
            get
            {
                if (_determineDirectoriesCommand == null)
                {
                    // CanDetermineDirectories supplies the can-execute state.
                    _determineDirectoriesCommand = new RelayCommand(param => DetermineDirectories(), param => CanDetermineDirectories);
                }
                return _determineDirectoriesCommand;
            }
        }

        /// <summary>
        /// Removes the single row passed in by the row's command, with one confirmation when
        /// ConfirmRemoveEntries is set. Unlike RemoveSourceItem, it leaves the selection unchanged
        /// and raises no list or window notifications.
        /// </summary>
        void RemoveSource(object param)
        {
            SourceItemWrapper itemWrapper = param as SourceItemWrapper;
            if (itemWrapper == null)
            {
                return;
            }

            if (GeneralSettings.CurrentGeneralSettings.ConfirmRemoveEntries)
            {
                if (GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.DialogRemoveListViewItemCommand, itemWrapper.Path), "Profile Migrator", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }
            }

            _controller.RemoveSourceItem(SourceItems, itemWrapper);

            UpdateADVariables();
        }

        /// <summary>
        /// Acts only when the flag is already on. If the user answers No to the warning, the flag
        /// is turned back off through the property setter. Turning the flag off asks nothing.
        /// </summary>
        void ConfirmDoNotSetOwner()
        {
            if (DoNotSetProfileOwner)
            {
                if (GUIHelperFunctions.MessageBoxWrapper(GUIResource.ProfilesDoNotSetOwnerSelectedWarning, "Profile Migrator", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                {
                    DoNotSetProfileOwner = false;
                }
            }
        }

        /// <summary>
        /// Follows the same pattern for UpdateUser. Reverting it through the setter also pushes
        /// false into the source items and refreshes SourceItems.
        /// </summary>
        void ConfirmUpdateUser()
        {
            if (UpdateUser)
            {
                if (GUIHelperFunctions.MessageBoxWrapper(GUIResource.ProfilesUpdateUserWarning, "Profile Migrator", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                {
                    UpdateUser = false;
                }
            }
        }

        /// <summary>
        /// Follows the same pattern for TargetPathNotSet. Answering No clears UseSamePath through
        /// the setter.
        /// </summary>
        void ConfirmUseSourcePath()
        {
            if (TargetPathNotSet)
            {
                if (GUIHelperFunctions.MessageBoxWrapper(GUIResource.ProfilesUseSourcePathWarning, "Profile Migrator", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                {
                    TargetPathNotSet = false;
                }
            }
        }

        /// <summary>
        /// Requires both a non-empty computer name and AutoMode. For example, the name "host" with
        /// AutoMode false disables the command.
        /// </summary>
        bool CanDetermineDirectories
        {
            get
            {
                if (string.IsNullOrEmpty(ComputerName) || !AutoMode)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Leaving the AD variable list recomputes profile counts, so edited variable values take
        /// effect in the source rows.
        /// </summary>
        private void ListViewADVariables_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateOUPaths();
        }

        /// <summary>
        /// Return in the AD variable list is consumed and triggers the same recount as losing
        /// focus.
        /// </summary>
        private void ListViewADVariables_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                UpdateOUPaths();
            }
        }
    }
}
