using System.Windows;
using System.Windows.Controls;
using pririvo.GUI.Controller;
using pririvo.GUI.Resources;

namespace pririvo.GUI
{
    /// <summary>
    /// The options screen: general settings, log file and updates; Apply stores all three.
    /// </summary>
    public partial class Options : UserControl
    {
        private MainWindow _parentWindow;

        public Options()
        {
            InitializeComponent();
        }

        public void Init(MainWindow oWindow)
        {
            _parentWindow = oWindow;
            OptionsGeneralPage.Init(oWindow);
            OptionsLogFilePage.Init(oWindow);
            OptionsNetSettingsPage.Init(oWindow);
        }

        /// <summary>
        /// Stores the three pages in the general settings, then applies what the running program
        /// shows of them: tool tips, the log page's list of log files, and the ACS library of a
        /// new ACS directory.
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            string sACSDirectory = GuiController.CurrentGeneralSettings.ACSDirectory;
            OptionsGeneralPage.Save();
            OptionsLogFilePage.Save();
            OptionsNetSettingsPage.Save();

            GuiController oController = GuiController.CurrentController;
            oController.SetToolTipStatus(GuiController.CurrentGeneralSettings.ToolTipsEnabled);
            if (!oController.ActiveInstances.Contains(GuiController.CurrentGeneralSettings.LogFilePath))
            {
                oController.ActiveInstances.Add(GuiController.CurrentGeneralSettings.LogFilePath);
            }
            if (sACSDirectory != GuiController.CurrentGeneralSettings.ACSDirectory)
            {
                _parentWindow.ChangeDisplayScreen(GUIConstants.sRibbonCollectorRefresh);
            }
        }
    }
}
