using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using pririvo.CoreFunctions;
using pririvo.GUI.Controller;
using pririvo.GUI.Helper;
using pririvo.GUI.Resources;
using pririvo.MainFunctions;

namespace pririvo.GUI
{
    /// <summary>
    /// The main window: project commands on top, the screens in tabs, the help pane on the right.
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        public MainWindow()
        {
            GuiController.CurrentController.AppWindow = this;
            DataContext = this;
            InitializeComponent();
            OptionsPage.Init(this);
            RestoreWindowPlacement();
            UpdateLicenseArea(false, String.Empty);
        }

        #region Properties

        /// <summary>
        /// Program name, project file name (or the default name) and a mark for unsaved changes.
        /// </summary>
        public string WindowTitleCaption
        {
            get
            {
                GuiController oController = GuiController.CurrentController;
                string sProject = String.IsNullOrEmpty(oController.CurrentProjectFile)
                    ? GUIResource.MainWindowDefaultProjectFile : Path.GetFileName(oController.CurrentProjectFile);
                return GUIConstants.sMainWindowTitlePrefix + GUIConstants.sTitleSeparator + sProject
                    + (oController.ProjectDataChanged ? GUIConstants.sChangeIndicator : String.Empty);
            }
        }

        public MigrationProjectSettings CurrentProjectData
        {
            get { return GuiController.CurrentController.ProjectData; }
        }

        private Profiles ProfilesPage
        {
            get { return (Profiles)tabProfiles.Content; }
        }

        private Start StartPage
        {
            get { return (Start)tabStart.Content; }
        }

        private Applications ApplicationsPage
        {
            get { return (Applications)tabApplications.Content; }
        }

        private Editor EditorPage
        {
            get { return (Editor)tabEditor.Content; }
        }

        private Options OptionsPage
        {
            get { return (Options)tabOptions.Content; }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Shows a help text in the help pane: an external address, or a text or file (relative
        /// names lie beside the program) that is HTML or plain text.
        /// </summary>
        public void UpdateHelp(string sText, bool bIsRawHtml, bool bIsFile, bool bIsAbsolute, bool bIsExternalUrl)
        {
            if (bIsExternalUrl)
            {
                HelpBrowser.Navigate(new Uri(sText, UriKind.Absolute));
                return;
            }
            string sHtml = sText;
            if (bIsFile)
            {
                string sPath = bIsAbsolute ? sText : Path.Combine(GuiController.GetExeDir(), sText);
                if (File.Exists(sPath))
                {
                    sHtml = File.ReadAllText(sPath);
                }
                else
                {
                    sHtml = HelperFunctions.FormatHelper(GUIResource.HelpTextFileCouldNotFindFile, sPath);
                    bIsRawHtml = false;
                }
            }
            if (!bIsRawHtml)
            {
                sHtml = GUIResource.HelpTextPrefix + WebUtility.HtmlEncode(sHtml) + GUIResource.HelpTextSuffix;
            }
            HelpBrowser.NavigateToString(sHtml);
        }

        /// <summary>
        /// Shows the named dialog (GUIConstants.sChangeFocusDialog*); a field name
        /// (GUIConstants.sChangeFocusField*) focuses that field of the source and target page.
        /// </summary>
        public void ChangeFocus(string sName)
        {
            switch (sName)
            {
                case GUIConstants.sChangeFocusDialogHome:
                    tabHome.IsSelected = true;
                    break;
                case GUIConstants.sChangeFocusDialogSource:
                    tabProfiles.IsSelected = true;
                    break;
                case GUIConstants.sChangeFocusDialogTarget:
                    FocusProfilesField(GUIConstants.sChangeFocusFieldProfilesTargetProfilePath);
                    break;
                case GUIConstants.sChangeFocusDialogApplication:
                case GUIConstants.sChangeFocusFieldSourceApplications:
                    tabApplications.IsSelected = true;
                    break;
                case GUIConstants.sChangeFocusDialogEditor:
                    tabEditor.IsSelected = true;
                    break;
                case GUIConstants.sChangeFocusDialogOptions:
                    tabOptions.IsSelected = true;
                    break;
                case GUIConstants.sChangeFocusDialogLoginRegistration:
                    tabLoginRegistration.IsSelected = true;
                    break;
                case GUIConstants.sChangeFocusDialogLicenses:
                    tabLicenses.IsSelected = true;
                    break;
                default:
                    FocusProfilesField(sName);
                    break;
            }
        }

        /// <summary>
        /// Opens a screen or runs a project command, named as in GUIConstants.sRibbon*.
        /// </summary>
        public void ChangeDisplayScreen(string sScreen)
        {
            GuiController oController = GuiController.CurrentController;
            switch (sScreen)
            {
                case GUIConstants.sRibbonMigNew:
                    if (ConfirmDiscardProject())
                    {
                        oController.ResetProjectSettings();
                        RefreshProjectPages();
                    }
                    break;
                case GUIConstants.sRibbonMigLoad:
                    if (ConfirmDiscardProject() && oController.LoadProjectFile())
                    {
                        RefreshProjectPages();
                    }
                    break;
                case GUIConstants.sRibbonMigSave:
                    oController.SaveProjectFile(false);
                    break;
                case GUIConstants.sRibbonMigSaveAs:
                    oController.SaveProjectFile(true);
                    break;
                case GUIConstants.sRibbonSettings:
                    ChangeFocus(GUIConstants.sChangeFocusDialogOptions);
                    break;
                case GUIConstants.sRibbonHomeShowLogFile:
                    oController.OpenLogFile();
                    break;
                case GUIConstants.sRibbonCollectorUpdate:
                    ShowUpdateDialog(this);
                    break;
                case GUIConstants.sRibbonHomeLoginRegistration:
                    ChangeFocus(GUIConstants.sChangeFocusDialogLoginRegistration);
                    break;
                case GUIConstants.sRibbonCollectorRefresh:
                    ApplicationsPage.Reload();
                    EditorPage.Reopen(ApplicationsPage.FindUserACS(EditorPage.EditedGUID));
                    break;
            }
            NotifyPropertyChanged("WindowTitleCaption");
        }

        /// <summary>
        /// Shows the sign-in state: in progress, the signed-in user, or the prompt to sign in.
        /// </summary>
        public void UpdateLicenseArea(bool bInProgress, string sUser)
        {
            if (bInProgress)
            {
                btnLicenseArea.Content = GUIResource.RibbonHeaderLoggingIn;
            }
            else
            {
                btnLicenseArea.Content = String.IsNullOrEmpty(sUser) ? GUIResource.RibbonHeaderLogin : sUser;
            }
            btnLicenseArea.IsEnabled = !bInProgress;
        }

        public void RefreshLicenses()
        {
            ((Licenses)tabLicenses.Content).RefreshLicenses();
            LicensingStatusControl.Refresh();
        }

        public void ShowUpdateDialog(Window oOwner)
        {
            GuiController.CurrentController.UpdateACS(oOwner);
        }

        public void SetToolTipStatus(bool bEnabled)
        {
            App.SetToolTipEnabled(this, bEnabled);
        }

        /// <summary>
        /// The target's bitness or program files folder changed: the Applications screen updates
        /// its migration configurations here.
        /// </summary>
        public void UpdateApplications(ConstCommons.Bitness eBitness, string sProgramFiles)
        {
            ApplicationsPage.UpdateBitness(eBitness, sProgramFiles);
        }

        /// <summary>
        /// Opens a definition of the user library in the editor.
        /// </summary>
        public void EditACS(ACSDefinition oACSDef)
        {
            EditorPage.Open(oACSDef);
            ChangeFocus(GUIConstants.sChangeFocusDialogEditor);
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Fields lie on the source and target page; they can take the focus once the page shows.
        /// </summary>
        private void FocusProfilesField(string sField)
        {
            tabProfiles.IsSelected = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate { ProfilesPage.ChangeFocus(sField); }));
        }

        /// <summary>
        /// Asks whether to save a changed project; false means the user cancelled.
        /// </summary>
        private bool ConfirmDiscardProject()
        {
            GuiController oController = GuiController.CurrentController;
            if (!oController.ProjectDataChanged)
            {
                return true;
            }
            switch (GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.ProjectNotSaved, oController.CurrentProjectFile),
                        "Profile Migrator", MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes:
                    return oController.SaveProjectFile(false);
                case MessageBoxResult.No:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// After a new or loaded project the pages show its data.
        /// </summary>
        private void RefreshProjectPages()
        {
            ProfilesPage.Reset();
            StartPage.Reset(true);
            ApplicationsPage.ReloadConfigs();
            NotifyPropertyChanged("CurrentProjectData");
        }

        /// <summary>
        /// Uses the placement stored in the general settings: the bounds of the restored window,
        /// and maximized or not.
        /// </summary>
        private void RestoreWindowPlacement()
        {
            WINDOWPLACEMENT oPlacement = GuiController.CurrentGeneralSettings.WindowPlacement;
            RECT rcNormal = oPlacement.rcNormalPosition;
            if (rcNormal.Right > rcNormal.Left && rcNormal.Bottom > rcNormal.Top)
            {
                Left = rcNormal.Left;
                Top = rcNormal.Top;
                Width = rcNormal.Right - rcNormal.Left;
                Height = rcNormal.Bottom - rcNormal.Top;
            }
            if (oPlacement.showCmd == GUIConstants.SW_SHOWMAXIMIZED)
            {
                WindowState = WindowState.Maximized;
            }
        }

        private void SaveWindowPlacement()
        {
            WINDOWPLACEMENT oPlacement = new WINDOWPLACEMENT();
            // A minimized window opens normal again.
            oPlacement.showCmd = (WindowState == WindowState.Maximized) ? GUIConstants.SW_SHOWMAXIMIZED : GUIConstants.SW_SHOWNORMAL;
            Rect rcBounds = RestoreBounds;
            oPlacement.rcNormalPosition = new RECT((int)rcBounds.Left, (int)rcBounds.Top, (int)rcBounds.Right, (int)rcBounds.Bottom);
            GuiController.CurrentGeneralSettings.WindowPlacement = oPlacement;
        }

        #endregion

        #region Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetToolTipStatus(GuiController.CurrentGeneralSettings.ToolTipsEnabled);
            App.CloseSplashScreen();
            // The start-up licence check; then the project given by -ProjectFile opens as the
            // ribbon's Open does, now that the pages exist.
            GuiController.CurrentController.ShowWaitScreenIfNecessary(false);
            if (App.StartupProjectFile != null && GuiController.CurrentController.LoadProjectFile(App.StartupProjectFile))
            {
                RefreshProjectPages();
                NotifyPropertyChanged("WindowTitleCaption");
            }
        }

        /// <summary>
        /// The window stays open while a migration runs or when the user cancels saving the
        /// project; otherwise its placement goes to the settings, which App saves on exit.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (StartPage.IsMigrationRunning())
            {
                GUIHelperFunctions.MessageBoxWrapper(GUIResource.MigrationActive, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Warning);
                e.Cancel = true;
                return;
            }
            if (!ConfirmDiscardProject())
            {
                e.Cancel = true;
                return;
            }
            SaveWindowPlacement();
        }

        private void Command_Click(object sender, RoutedEventArgs e)
        {
            ChangeDisplayScreen((string)((FrameworkElement)sender).Tag);
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion
    }
}
