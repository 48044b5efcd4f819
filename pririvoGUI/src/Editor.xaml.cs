using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using pririvo.CoreFunctions;
using pririvo.GUI.Controller;
using pririvo.GUI.Enums;
using pririvo.GUI.Helper;
using pririvo.GUI.Model;
using pririvo.GUI.Resources;
using pririvo.MainFunctions;

namespace pririvo.GUI
{
    /// <summary>
    /// The ACS editor: one definition, edited version by version against a loaded profile. Items
    /// checked in the profile tree belong to the selected version. A definition of the user
    /// library is saved there; a new one (New) is only exported.
    /// </summary>
    public partial class Editor : UserControl
    {
        private readonly GuiController _controller = GuiController.CurrentController;
        /// <summary>
        /// Holds the edited definition as its first (only) one, as the controller's editor functions expect.
        /// </summary>
        private ACSCollection _oACSCollection;
        private ObservableCollection<EditableStringModel> _loVersionNames;
        private SortableObservableCollection<EditorTreeNode> _loProfileNodes;

        public Editor()
        {
            InitializeComponent();
            tbProfilePath.Text = Environment.GetEnvironmentVariable("userprofile");
            New();
        }

        #region Public functions

        /// <summary>
        /// The GUID of the edited definition of the user library; null for a new one.
        /// </summary>
        public string EditedGUID
        {
            get { return _controller.InEditMode ? _oACSCollection.FirstACSDefinition.m_sGUID : null; }
        }

        /// <summary>
        /// Edits a definition of the user library.
        /// </summary>
        public void Open(ACSDefinition oACSDef)
        {
            ACSCollection oACSCollection = new ACSCollection();
            oACSCollection.AddACSDefinition(oACSDef);
            List<ACSVersionDefinition> loVerDefs = oACSDef.m_dVerDefs.Values.ToList();
            loVerDefs.Sort(new ACSVersionDefinitionIndexComparer());
            ObservableCollection<EditableStringModel> loVersionNames = new ObservableCollection<EditableStringModel>();
            foreach (ACSVersionDefinition oVerDef in loVerDefs)
            {
                loVersionNames.Add(new EditableStringModel(oACSCollection, StringModelType.VersionName, oVerDef.m_sName));
            }
            Show(oACSCollection, loVersionNames, true);
        }

        /// <summary>
        /// The library was read again, so the edited definition is another object now (or gone).
        /// </summary>
        public void Reopen(ACSDefinition oACSDef)
        {
            if (!_controller.InEditMode)
            {
                return;
            }
            if (oACSDef == null)
            {
                New();
            }
            else
            {
                Open(oACSDef);
            }
        }

        #endregion

        #region Private functions

        /// <summary>
        /// A new definition with one empty version, not part of the library.
        /// </summary>
        private void New()
        {
            ObservableCollection<EditableStringModel> loVersionNames = new ObservableCollection<EditableStringModel>();
            ACSCollection oACSCollection = _controller.GetDefaultACSCollection(loVersionNames);
            Show(oACSCollection, loVersionNames, false);
        }

        private void Show(ACSCollection oACSCollection, ObservableCollection<EditableStringModel> loVersionNames, bool bInLibrary)
        {
            if (_loProfileNodes != null)
            {
                _controller.RemoveManuallyAddedNodes(_loProfileNodes[0]);
            }
            _oACSCollection = oACSCollection;
            _loVersionNames = loVersionNames;
            _controller.InEditMode = bInLibrary;
            btnSave.IsEnabled = bInLibrary;
            cbVariabilization.IsChecked = false;
            tbProduct.Text = Definition.m_sName;
            tbVendor.Text = Definition.m_sProductVendor;
            lbVersions.ItemsSource = _loVersionNames;
            if (_loProfileNodes != null)
            {
                _controller.AddMissingTreeNodes(Definition, _loProfileNodes);
            }
            lbVersions.SelectedIndex = 0;
        }

        private ACSDefinition Definition
        {
            get { return _oACSCollection.FirstACSDefinition; }
        }

        private EditableStringModel SelectedVersion
        {
            get { return lbVersions.SelectedItem as EditableStringModel; }
        }

        private IntPtr WindowHandle
        {
            get { return new WindowInteropHelper(Window.GetWindow(this)).Handle; }
        }

        /// <summary>
        /// Shows the selected version: its items checked in the profile tree and listed below it.
        /// </summary>
        private void ShowVersion()
        {
            List<ACSVersionData> loVerData = ShowObjects();
            if (_loProfileNodes != null)
            {
                SetCheckedStates(_loProfileNodes, loVerData);
            }
        }

        /// <summary>
        /// Lists the items of the selected version.
        /// </summary>
        private List<ACSVersionData> ShowObjects()
        {
            List<ACSVersionData> loVerData = new List<ACSVersionData>();
            if (SelectedVersion == null)
            {
                lvObjects.ItemsSource = loVerData;
                return loVerData;
            }
            foreach (ACSObject oObject in Definition.m_lACSObjects)
            {
                foreach (ACSVersionData oVerData in oObject.m_lVersionData)
                {
                    if (oVerData.m_lAppliedVersion.Exists(o => o.m_sAppVer.Equals(SelectedVersion.Value, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        loVerData.Add(oVerData);
                    }
                }
            }
            lvObjects.ItemsSource = loVerData;
            return loVerData;
        }

        private void SetCheckedStates(IEnumerable<EditorTreeNode> loNodes, List<ACSVersionData> loVerData)
        {
            foreach (EditorTreeNode oNode in loNodes)
            {
                _controller.SetTreeviewNodeCheckedState(oNode, loVerData.Exists(o => IsNodeOf(oNode, o)));
                SetCheckedStates(oNode.Children, loVerData);
            }
        }

        /// <summary>
        /// The node stands for the version data: same place, name and side (file system or registry).
        /// </summary>
        private static bool IsNodeOf(EditorTreeNode oNode, ACSVersionData oVerData)
        {
            return ((oNode.Flags & FileRegTypes.FileSystem) == FileRegTypes.FileSystem) == ((oVerData.ObjectType & FileRegTypes.FileSystem) == FileRegTypes.FileSystem)
                && String.Equals(oNode.ParentName, oVerData.m_sParent, StringComparison.CurrentCultureIgnoreCase)
                && String.Equals(oNode.Name, oVerData.m_sName, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// A definition read from a file goes to the user library and is edited there.
        /// </summary>
        private void OpenFromFile(string sFileName)
        {
            ACSDefinition oACSDef;
            try
            {
                oACSDef = _controller.LoadSingleACSFile(sFileName);
            }
            catch (System.Exception)
            {
                GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIErrors.FileLoadError, sFileName, GuiController.CurrentGeneralSettings.LogFilePath),
                    GUIErrors.GeneralErrorDialogHeader, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            _controller.SaveACSFile(oACSDef.m_sGUID);
            Open(oACSDef);
            ((MainWindow)_controller.AppWindow).ChangeDisplayScreen(GUIConstants.sRibbonCollectorRefresh);
        }

        #endregion

        #region Events

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            New();
        }

        private void btnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            string sFileName = String.Empty;
            if (_controller.LoadScriptFile(ref sFileName))
            {
                OpenFromFile(sFileName);
            }
        }

        /// <summary>
        /// The application monitor records what an application changes into a definition file.
        /// </summary>
        private void btnAppMonitor_Click(object sender, RoutedEventArgs e)
        {
            string sFileName = String.Empty;
            if (_controller.StartAppMonitor(ref sFileName) == 0 && FileSystemFunctions.FileExists(sFileName))
            {
                OpenFromFile(sFileName);
            }
        }

        /// <summary>
        /// Product and vendor name are taken over; the library is read again to show them.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Definition.m_sName = tbProduct.Text;
            Definition.m_sProductVendor = tbVendor.Text;
            _controller.SaveACSFile(Definition.m_sGUID);
            ((MainWindow)_controller.AppWindow).ChangeDisplayScreen(GUIConstants.sRibbonCollectorRefresh);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            Definition.m_sName = tbProduct.Text;
            Definition.m_sProductVendor = tbVendor.Text;
            _controller.ExportACS(Definition);
        }

        private void btnSourceProfile_Click(object sender, RoutedEventArgs e)
        {
            tbProfilePath.Text = _controller.GetNTUserDatPath(tbProfilePath.Text, WindowHandle);
        }

        private void btnTargetProfile_Click(object sender, RoutedEventArgs e)
        {
            tbProfilePath.Text = _controller.GetTargetPath(tbProfilePath.Text, WindowHandle);
        }

        /// <summary>
        /// Reads the whole profile; items of the definition that the profile lacks are added to the tree.
        /// </summary>
        private void btnLoadProfile_Click(object sender, RoutedEventArgs e)
        {
            _loProfileNodes = _controller.FillProfileTreeView(tbProfilePath.Text);
            if (_loProfileNodes != null)
            {
                _controller.AddMissingTreeNodes(Definition, _loProfileNodes);
            }
            tvProfile.ItemsSource = _loProfileNodes;
            cbVariabilization.IsChecked = false;
            ShowVersion();
        }

        private void lbVersions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowVersion();
        }

        private void btnAddVersion_Click(object sender, RoutedEventArgs e)
        {
            _controller.CreateNewVersion(_oACSCollection, _loVersionNames);
            lbVersions.SelectedIndex = _loVersionNames.Count - 1;
        }

        private void btnRemoveVersion_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedVersion != null)
            {
                _controller.RemoveVersion(_oACSCollection, _loVersionNames, SelectedVersion);
                lbVersions.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Paths of the definition are written with the variables of the loaded profile, or
        /// resolved back to the profile's real paths.
        /// </summary>
        private void cbVariabilization_Click(object sender, RoutedEventArgs e)
        {
            _controller.SetVariabilization(_oACSCollection, cbVariabilization.IsChecked == true);
            ShowVersion();
        }

        /// <summary>
        /// A click adds the item to the selected version, takes it out again if it is there, or
        /// includes or excludes it in a recursive container of the version; the tree keeps the click.
        /// </summary>
        private void NodeCheckBox_Click(object sender, RoutedEventArgs e)
        {
            EditorTreeNode oNode = (EditorTreeNode)((FrameworkElement)sender).DataContext;
            if (SelectedVersion != null)
            {
                _controller.CreateObjectForDefinition(_oACSCollection, oNode, SelectedVersion.Value);
            }
            ShowObjects();
        }

        private void RecursiveCheckBox_Click(object sender, RoutedEventArgs e)
        {
            ACSContainerVersionData oVerData = ((FrameworkElement)sender).DataContext as ACSContainerVersionData;
            if (oVerData != null && SelectedVersion != null)
            {
                _controller.SwitchRecursive(_oACSCollection, oVerData, SelectedVersion.Value);
            }
            ShowVersion();
        }

        #endregion
    }
}
