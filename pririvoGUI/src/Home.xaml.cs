using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using pririvo.CoreFunctions;
using pririvo.GUI;
using pririvo.GUI.Helper;
using pririvo.GUI.Resources;
using pririvo.Licensing;


namespace pririvo.GUI
{
    /// <summary>
    /// Interaction logic for Home.xaml
    /// </summary>
    public partial class Home : UserControl, INotifyPropertyChanged
    {
        #region Variables

        //inner structures
        private MainWindow _parentWindow;
        
        //properties
        private string _htmlAdress; 
        private string _buyMetext;
        private string _feedbackTitle;
        private string _feedbackText;
        private string _feedbackButton;
        private string _feedbackButtonToolTip;
        private string _localHtmlFile;
        private bool _isHTMLRawData;

        #endregion

        #region Properties

        public string HtmlAdress
        {
            get { return _htmlAdress; }
            set
            {
                _htmlAdress = value;
                // Each property name string must match its property exactly, because the XAML
                // bindings listen for that name. A rename has to update the string as well.
                NotifyPropertyChanged("HtmlAdress");
            }
        }

        public string BuyMeText
        {
            get { return _buyMetext; }
            set
            {
                _buyMetext = value;
                NotifyPropertyChanged("BuyMeText");
            }
        }

        public string FeedbackTitle
        {
            get { return _feedbackTitle; }
            set
            {
                _feedbackTitle = value;
                NotifyPropertyChanged("FeedbackTitle");
            }
        }

        public string FeedbackText
        {
            get { return _feedbackText; }
            set
            {
                _feedbackText = value;
                NotifyPropertyChanged("FeedbackText");
            }
        }

        public string FeedbackButton
        {
            get { return _feedbackButton; }
            set
            {
                _feedbackButton = value;
                NotifyPropertyChanged("FeedbackButton");
            }
        }

        public string FeedbackButtonToolTip
        {
            get { return _feedbackButtonToolTip; }
            set
            {
                _feedbackButtonToolTip = value;
                NotifyPropertyChanged("FeedbackButtonToolTip");
            }
        }

        public string LocalHtmlFile
        {
            get { return _localHtmlFile; }
            set
            {
                _localHtmlFile = value;
                NotifyPropertyChanged("LocalHtmlFile");
            }
        }

        public bool IsHTMLRawData
        {
            get { return _isHTMLRawData; }
            set
            {
                _isHTMLRawData = value;
                NotifyPropertyChanged("IsHTMLRawData");
            }
        }
        #endregion

        #region Constructor

        // constructor
        public Home()
        {
            // set data context for validation rule binding
            DataContext = this;  
     
            // DataContext is assigned before InitializeComponent, so the XAML bindings find this
            // control as their source when they are created. The properties set after this point
            // raise PropertyChanged, which refreshes those bindings.
            InitializeComponent();

            // build html adress
            HtmlAdress = String.Empty;

            //set buy text to action or check
            if (PMLicensingComponent.Instance.HighestLicenseTypeAvailable > PMLicenseTypeEnum.Evaluation)
            {
                // This relies on the declared order of PMLicenseTypeEnum. Any license type ranked
                // above Evaluation shows the buy-more text instead of the download text.
                BuyMeText = GUIResource.HomeBuyMoreLicensesText;
            }
            else
            {
                BuyMeText = GUIResource.HomeDownloadTextDescription;
            }
            
            // build feedback
            if (UserDataStorage.IsRegistered())
            {
                // set elements
                FeedbackTitle = GUIResource.HomeFeedbackTitle;
                FeedbackText = GUIResource.HomeFeedbackTextDescription;
                FeedbackButton = GUIResource.HomeFeedbackButton;
                FeedbackButtonToolTip = GUIResource.HomeFeedbackButtonToolTip;
            }
            else
            {
                // set elements
                FeedbackTitle = GUIResource.HomeRegistrationTitle;
                FeedbackText = GUIResource.HomeRegistrationDescription;
                FeedbackButton = GUIResource.HomeRegistrationButtonText;
                // Both branches use the same tooltip resource. Only title, text and button caption
                // depend on registration.
                FeedbackButtonToolTip = GUIResource.HomeFeedbackButtonToolTip;
            }
        }

        #endregion

        #region Internal Functions

        // show standard page
        private void ShowHomeHelpPage()
        {
            // window deleted before?
            if (_parentWindow == null)
                return;

            // attention against flooding of the webpage, show a message to acs files a third of the time
            Random rndNumber = new Random();
            // Next's upper bound is exclusive, so 4 yields values 1 to 3. A new Random is seeded
            // from the clock on each call.
            int rndResult = rndNumber.Next(1, 4); // between 1 and 3

            // The hint pane appears only for unregistered users, and then only when the draw is 3,
            // so about one showing in three. Registered users always get the news page.
            if (rndResult == 3 && UserDataStorage.IsRegistered() == false)
                _parentWindow.UpdateHelp(GUIResource.HelpACSFiles, true, true, false, false);
            else
                _parentWindow.UpdateHelp("http://acs.vendor.example/v1_1/pmnews", false, false, false, true);
        }

        #endregion

        #region public functions

        /// <summary>
        /// Handles the MouseUp event of the rctSource control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void rctSource_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // _parentWindow is assigned only in UserControl_Loaded, so the tile handlers expect
            // the control to be loaded inside a MainWindow. The dialog name strings must match
            // what ChangeFocus accepts.
            _parentWindow.ChangeFocus("DialogSource");
        }

        /// <summary>
        /// Handles the MouseUp event of the rctApplication control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void rctApplication_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _parentWindow.ChangeFocus("DialogApplication");
        }

        /// <summary>
        /// Handles the MouseUp event of the rctTarget control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void rctTarget_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _parentWindow.ChangeFocus("DialogTarget");
        }

        #endregion

        #region depending events

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Inside the designer there is no MainWindow to reach, so all window lookup and help
            // loading is skipped.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // heavy things behind
            _parentWindow = Window.GetWindow(this) as MainWindow;

            // If the control is hosted outside a MainWindow, _parentWindow stays null and no help
            // page is shown.
            if (_parentWindow == null)
                return;

            // show help page for home
            ShowHomeHelpPage();
        }

        /// <summary>
        /// Handles the IsVisibleChanged event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // parentwindow available
            if (_parentWindow != null)
            {
                // update GUI
                _parentWindow.NotifyPropertyChanged("WindowTitleCaption");

                // no help update required
                if ((bool) e.NewValue == false)
                    return;

                // show help page for home
                ShowHomeHelpPage();
            }
        }

        #endregion

        #region INotifyPropertyChanged Members
        
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(String info)
        {
            // Before any binding subscribes, PropertyChanged is null, so raising it without this
            // check would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

		  private void btnCommunity_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Process.Start with a URL hands it to the shell's default browser. A
                // Win32Exception from the shell is caught and reported. Any other exception passes
                // to the caller.
                Process.Start("http://forum.vendor.example");
            }
            catch (Win32Exception)
            {
                GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.BrowserStartFailed, "http://forum.vendor.example"), "Profile Migrator",
                                       MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void BtnBuy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("http://www.vendor.example/pm/shop");
            }
            catch (Win32Exception)
            {
                GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.BrowserStartFailed, "http://www.vendor.example/pm/shop"), "Profile Migrator",
                                       MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Unregistered users are sent to the registration dialog instead of the feedback page,
        /// matching the captions chosen in the constructor.
        /// </summary>
        private void BtnFeedback_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // registered user?
                if (UserDataStorage.IsRegistered())
                    Process.Start("http://www.vendor.example/pm/feedback");
                else
                    _parentWindow.ChangeFocus("DialogLoginRegistration");
            }
            catch (Win32Exception)
            {
                // Only the Process.Start branch can raise Win32Exception here, so the message
                // always names the feedback address.
                GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.BrowserStartFailed, "http://www.vendor.example/pm/feedback"), "Profile Migrator",
                                       MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
