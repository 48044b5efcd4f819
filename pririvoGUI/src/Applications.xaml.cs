using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using pririvo.CoreFunctions;
using pririvo.GUI.Controller;
using pririvo.GUI.Helper;
using pririvo.GUI.Model;
using pririvo.GUI.Resources;
using pririvo.MainFunctions;

namespace pririvo.GUI
{
    /// <summary>
    /// The applications screen: the ACS library (pririvo and user library) on the left, the
    /// migration configurations of the project on the right.
    /// </summary>
    public partial class Applications : UserControl
    {
        private readonly GuiController _controller = GuiController.CurrentController;
        /// <summary>
        /// The target architectures offered to every configuration; one list, changed in place.
        /// </summary>
        private readonly ObservableCollection<AppBitnessWrapper> _loBitnessValues = new ObservableCollection<AppBitnessWrapper>();
        private SortableObservableCollection<ACSTreeNode> _loACSNodes;
        private ObservableCollection<ACSMigrationConfigWrapper> _loACSConfigs = new ObservableCollection<ACSMigrationConfigWrapper>();

        public Applications()
        {
            InitializeComponent();
            Reload();
        }

        #region Public functions

        /// <summary>
        /// Reads the ACS library from the ACS directory again, then the project's configurations.
        /// </summary>
        public void Reload()
        {
            _loACSNodes = _controller.LoadACSFiles(GuiController.CurrentGeneralSettings.ACSDirectory);
            tvACS.ItemsSource = _loACSNodes;
            ReloadConfigs();
        }

        /// <summary>
        /// Shows the migration configurations of the current project. Configurations whose
        /// definition is gone are dropped, those naming a lost version are reset. Building the
        /// wrappers marks the project as changed; showing it is no change, so the flag is restored.
        /// </summary>
        public void ReloadConfigs()
        {
            SetBitnessValues(_controller.ProjectData.TargetProfileProperties.Bitness, _controller.ProjectData.TargetProfileProperties.ProgramFilesDir);
            bool bChanged = _controller.ProjectDataChanged;
            _loACSConfigs = _controller.GetACSConfigs(_loBitnessValues);
            _controller.ValidateMigConfigs(_loACSConfigs);
            _controller.ProjectDataChanged = bChanged;
            lvConfigs.ItemsSource = _loACSConfigs;
        }

        /// <summary>
        /// The target's bitness or program files folder changed: offers the architectures the
        /// target can take and moves each configuration to one of them.
        /// </summary>
        public void UpdateBitness(ConstCommons.Bitness eBitness, string sProgramFiles)
        {
            SetBitnessValues(eBitness, sProgramFiles);
            foreach (ACSMigrationConfigWrapper oConfig in _loACSConfigs)
            {
                AppBitnessWrapper oValue = _loBitnessValues.FirstOrDefault(o => o.Bitness == oConfig.ACSConfig.m_eTrgtBitness);
                if (oValue == null)
                {
                    oValue = (_loBitnessValues.Count > 0) ? _loBitnessValues[0]
                        : new AppBitnessWrapper(GUIResource.TargetBitness_NoSelectionMade, ConstCommons.Bitness.uninitialized);
                }
                oConfig.TrgtBitness = oValue;
            }
        }

        /// <summary>
        /// The definition of the user library with the given GUID, or null.
        /// </summary>
        public ACSDefinition FindUserACS(string sGUID)
        {
            if (String.IsNullOrEmpty(sGUID))
            {
                return null;
            }
            foreach (ACSTreeNode oVendor in UserRoot.Children)
            {
                foreach (ACSTreeNode oProduct in oVendor.Children)
                {
                    if (oProduct.ACSDef != null && String.Equals(oProduct.ACSDef.m_sGUID, sGUID, StringComparison.OrdinalIgnoreCase))
                    {
                        return oProduct.ACSDef;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Private functions

        private ACSTreeNode SelectedNode
        {
            get { return tvACS.SelectedItem as ACSTreeNode; }
        }

        private ACSTreeNode UserRoot
        {
            get { return _loACSNodes.First(o => o.IsRoot && !o.IsProtected); }
        }

        private MainWindow ParentWindow
        {
            get { return (MainWindow)_controller.AppWindow; }
        }

        /// <summary>
        /// A 64-bit target takes 64-bit applications in its program files folder and 32-bit ones
        /// in "(x86)" beside it, a 32-bit target only 32-bit ones; an unknown target none.
        /// </summary>
        private void SetBitnessValues(ConstCommons.Bitness eBitness, string sProgramFiles)
        {
            string sDir = String.IsNullOrEmpty(sProgramFiles) ? GUIResource.TargetAppBitnessDefaultPath : sProgramFiles;
            string sDirX86 = String.IsNullOrEmpty(sProgramFiles) ? sDir : sProgramFiles + " (x86)";
            _loBitnessValues.Clear();
            if (eBitness == ConstCommons.Bitness.x64)
            {
                _loBitnessValues.Add(new AppBitnessWrapper(HelperFunctions.FormatHelper(GUIResource.TargetAppBitnessx64_64Bit, sDir), ConstCommons.Bitness.x64));
                _loBitnessValues.Add(new AppBitnessWrapper(HelperFunctions.FormatHelper(GUIResource.TargetAppBitnessx86_32Bit, sDirX86), ConstCommons.Bitness.x86));
            }
            else if (eBitness == ConstCommons.Bitness.x86)
            {
                _loBitnessValues.Add(new AppBitnessWrapper(HelperFunctions.FormatHelper(GUIResource.TargetAppBitnessx86_32Bit, sDir), ConstCommons.Bitness.x86));
            }
        }

        /// <summary>
        /// Saves a definition new in the user library to its file and shows it in the tree, in
        /// place of the placeholder of an empty library.
        /// </summary>
        private void AddToUserLibrary(ACSDefinition oACSDef)
        {
            _controller.SaveACSFile(oACSDef.m_sGUID);
            ACSTreeNode oRoot = UserRoot;
            if (oRoot.Children.Count == 1 && oRoot.Children[0].IsRoot)
            {
                oRoot.Children.Clear();
            }
            ACSTreeNode oVendor = oRoot.Children.FirstOrDefault(o => o.Name == oACSDef.m_sProductVendor);
            if (oVendor == null)
            {
                oVendor = new ACSTreeNode(null);
                oVendor.Name = oACSDef.m_sProductVendor;
                oRoot.Children.Add(oVendor);
            }
            ACSTreeNode oProduct = new ACSTreeNode(oVendor);
            oProduct.Name = oACSDef.m_sName;
            oProduct.ACSDef = oACSDef;
            oVendor.Children.Add(oProduct);
            oVendor.IsExpanded = true;
            _controller.SortACSTreeNodes(oRoot.Children);
        }

        private bool Confirm(string sText)
        {
            return GUIHelperFunctions.MessageBoxWrapper(sText, GUIResource.ApplicationName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        #endregion

        #region Events

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedNode != null)
            {
                _controller.AddACSMigrationConfig(SelectedNode, _loACSConfigs, _loBitnessValues);
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            ACSMigrationConfigWrapper oConfig = lvConfigs.SelectedItem as ACSMigrationConfigWrapper;
            if (oConfig == null)
            {
                return;
            }
            if (GuiController.CurrentGeneralSettings.ConfirmRemoveEntries
                && !Confirm(HelperFunctions.FormatHelper(GUIResource.DialogRemoveListViewItemCommand, oConfig.ACSName)))
            {
                return;
            }
            _controller.RemoveMigConfig(oConfig, _loACSConfigs);
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(tbNewProduct.Text))
            {
                GUIHelperFunctions.MessageBoxWrapper(GUIResource.EditorEnterProductName, GUIResource.ApplicationName);
                return;
            }
            if (String.IsNullOrEmpty(tbNewVendor.Text))
            {
                GUIHelperFunctions.MessageBoxWrapper(GUIResource.EditorEnterCompanyName, GUIResource.ApplicationName);
                return;
            }
            ACSDefinition oACSDef = _controller.CreateNewACS(tbNewProduct.Text, tbNewVendor.Text);
            AddToUserLibrary(oACSDef);
            ParentWindow.EditACS(oACSDef);
        }

        /// <summary>
        /// Definitions of the pririvo library are not edited in place: a copy in the user library is.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            ACSTreeNode oNode = SelectedNode;
            if (oNode == null || oNode.ACSDef == null)
            {
                return;
            }
            ACSDefinition oACSDef = oNode.ACSDef;
            if (oNode.IsProtected)
            {
                oACSDef = _controller.CopyACS(oACSDef, true);
                AddToUserLibrary(oACSDef);
            }
            ParentWindow.EditACS(oACSDef);
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            ACSTreeNode oNode = SelectedNode;
            if (oNode != null && oNode.ACSDef != null)
            {
                AddToUserLibrary(_controller.CopyACS(oNode.ACSDef, oNode.IsProtected));
            }
        }

        /// <summary>
        /// Only definitions of the user library can be deleted; configurations using one go with it.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            ACSTreeNode oNode = SelectedNode;
            if (oNode == null || oNode.ACSDef == null || oNode.IsProtected)
            {
                return;
            }
            if (GuiController.CurrentGeneralSettings.ConfirmRemoveACS
                && !Confirm(HelperFunctions.FormatHelper(GUIResource.DialogRemoveACS, oNode.ACSDef.m_sName)))
            {
                return;
            }
            _controller.DeleteACS(oNode.ACSDef.m_sGUID);
            ParentWindow.ChangeDisplayScreen(GUIConstants.sRibbonCollectorRefresh);
        }

        /// <summary>
        /// Each imported file reloads the screen through ChangeDisplayScreen.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            _controller.ImportACS();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedNode != null && SelectedNode.ACSDef != null)
            {
                _controller.ExportACS(SelectedNode.ACSDef);
            }
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ParentWindow.ShowUpdateDialog(Window.GetWindow(this));
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            ParentWindow.ChangeDisplayScreen(GUIConstants.sRibbonCollectorRefresh);
        }

        #endregion
    }
}
