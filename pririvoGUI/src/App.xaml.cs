/*
 * Runs the WPF application as a single instance. It refuses to start unless the OS UI language is
 * supported and the user is an administrator, and each refused start shows a dialog and exits with
 * code 1. It then enables the backup, restore, security and take-ownership privileges, hooks the
 * dispatcher's unhandled-exception event and loads settings, the ACS library folders, migrated
 * users and the -ProjectFile argument before starting the update timer. The static constructor
 * sets WPF defaults once for the whole process, and the _settingsLoaded flag links startup to
 * OnExit.
 */
using System;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Security.Principal;
using pririvo.MainFunctions;
using pririvo.CoreFunctions;
using pririvo.CustomExceptions;
using pririvo.GUI.Controller;
using pririvo.GUI.Helper;
using pririvo.Licensing;
using pririvo.Logging;
using pririvo.GUI.Resources;
using pririvo.Resources;
using System.Windows.Markup;

namespace pririvo.GUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Named mutex taken in OnStartup; a second process asking for the same name learns it is
        /// not the first and quits.
        /// </summary>
        private static Mutex _SingleInstanceMutex;
        /// <summary>
        /// Set by StartUpApplication once settings are in memory, whether loaded or defaulted;
        /// OnExit writes settings only when it is true.
        /// </summary>
        private static bool _settingsLoaded;
        /// <summary>
        /// The path after -ProjectFile; the main window opens it once its pages exist.
        /// </summary>
        internal static string StartupProjectFile;
        #region Constructor
        /// <summary>
        /// Runs once before the first App instance exists, so the exception handler and these
        /// metadata overrides apply to every element the application later creates.
        /// </summary>
        static App()
        {
            //Set custom exception handler
            HelperFunctions.SetCustomExceptionHandler();

            // Extend the Default Values of WPF-app. Use low FPS to achieve performance
            // gains for the Aero-Glass Effect. Repaint occurs 20 times per second (1000 / 20 = 50ms)
            Timeline.DesiredFrameRateProperty.OverrideMetadata(
                typeof(Timeline),
                new FrameworkPropertyMetadata { DefaultValue = 20 }
            );

            // Extend the ToolTipService to be more user friendly
            ToolTipService.InitialShowDelayProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(700, FrameworkPropertyMetadataOptions.Inherits)
            );

            // Tooltips stay open for 60000 ms, which is 60 seconds.
            ToolTipService.ShowDurationProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(60000, FrameworkPropertyMetadataOptions.Inherits)
            );

            // Disabled controls still show their tooltips.
            ToolTipService.ShowOnDisabledProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits)
            );

            // Set Language to curent for all elements
            FrameworkElement.LanguageProperty.OverrideMetadata(
                    typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }
        #endregion //Constructor

        /// <summary>
        /// Closes the splashscreen.
        /// </summary>
        public static void CloseSplashScreen()
        {
        }

        /// <summary>
        /// Recursive function which enables / disables the tooltips of a object and all its children.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="enabled"></param>
        public static void SetToolTipEnabled(object obj, bool enabled)
        {
            if (obj == null)
            {
                return;
            }
            // A child that is not a FrameworkElement, such as a plain string in a content control,
            // ends the recursion for that branch.
            FrameworkElement frameworkElement = obj as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }
            ToolTipService.SetIsEnabled(frameworkElement, enabled);
            // Only the logical tree is walked, so elements that exist only in a template's visual
            // tree keep their own setting.
            var children = LogicalTreeHelper.GetChildren(frameworkElement);
            foreach (var child in children)
            {
                SetToolTipEnabled(child, enabled);
            }
        }

        /// <summary>
        /// Returns the value of the IsEnabled property of the ToolTipService.
        /// </summary>
        /// <returns></returns>
        public static bool GetToolTipStatus()
        {
            // Reads the registered default of IsEnabled, not any value that SetToolTipEnabled set
            // on an element.
            return (bool)ToolTipService.IsEnabledProperty.DefaultMetadata.DefaultValue;
        }

        #region Events
        protected override void OnStartup(StartupEventArgs e)
        {
            bool isNewInstance;

            // The true argument asks for ownership on creation; isNewInstance is false when a
            // mutex with this name already exists, as it does while another copy runs.
            _SingleInstanceMutex = new Mutex(true, "ProfileMigrator", out isNewInstance);
            if (!isNewInstance)
            {
                PMMessageBox MsgBox = new PMMessageBox(null);
                MsgBox.Init(GUIErrors.GeneralErrorDialogHeader, GUIWarnings.AlreadyRunning,
                            MessageBoxButton.OK, pririvo.GUI.Enums.MessageBoxFlags.DefaultButtonFirst);
                MsgBox.ShowDialog();
                // Shuts down before StartupUri is set, so the main window is never created.
                Shutdown(1);
                return;
            }

            if (!IsLanguageSupported())
            {
                PMMessageBox MsgBox = new PMMessageBox(null);
                MsgBox.Init(GUIErrors.GeneralErrorDialogHeader, Errors.OSLanguageNotSupported,
                            MessageBoxButton.OK, pririvo.GUI.Enums.MessageBoxFlags.DefaultButtonFirst);
                MsgBox.ShowDialog();
                Shutdown(1);
                return;
            }

            // When IsUserAdministrator fails with an exception, it shows that message first and
            // this dialog follows.
            if (!IsUserAdministrator())
            {
                PMMessageBox MsgBox = new PMMessageBox(null);
                MsgBox.Init(GUIErrors.GeneralErrorDialogHeader, Errors.AdminRightsRequired,
                            MessageBoxButton.OK, pririvo.GUI.Enums.MessageBoxFlags.DefaultButtonFirst);
                MsgBox.ShowDialog();
                Shutdown(1);
                return;
            }

            // Show Main Window
            StartupUri = new Uri("MainWindow.xaml", System.UriKind.Relative);
            // StartupUri is set just before this call, so WPF opens MainWindow once startup
            // completes.
            base.OnStartup(e);

            //Activate privileges
            try
            {
                // The first privilege that cannot be enabled throws Win32APICallFailedException,
                // and the application then exits with code 1.
                SecurityFunctions.SetPrivilege("SeBackupPrivilege", true);
                SecurityFunctions.SetPrivilege("SeRestorePrivilege", true);
                SecurityFunctions.SetPrivilege("SeSecurityPrivilege", true);
                SecurityFunctions.SetPrivilege("SeTakeOwnershipPrivilege", true);
            }
            catch (Win32APICallFailedException ex)
            {
                PMMessageBox MsgBox = new PMMessageBox(null);
                MsgBox.Init(GUIErrors.GeneralErrorDialogHeader, HelperFunctions.FormatHelper(Errors.CouldNotEnablePrivilege, ex.Message),
                            MessageBoxButton.OK, pririvo.GUI.Enums.MessageBoxFlags.DefaultButtonFirst);
                MsgBox.ShowDialog();
                Shutdown(1);
                return;
            }

            // Subscribe to dispatcher events
            SubscribeEvents();

            // An ExpiredException from either call ends with the expiry dialog and code 1. Any
            // other exception goes to ShowError, which logs it and shuts down with the default
            // exit code.
            try
            {
                CommonFunctions.OnStartUp();

                StartUpApplication(e.Args);
            }
            catch (ExpiredException)
            {
                PMMessageBox MsgBox = new PMMessageBox(null);
                MsgBox.Init("Profile Migrator", pririvo.GUI.Resources.GUIResource.MessageBoxExpired,
                MessageBoxButton.OK, pririvo.GUI.Enums.MessageBoxFlags.DefaultButtonFirst);
                MsgBox.ShowDialog();
                Shutdown(1);
                return;
            }
            catch (Exception ex)
            {
                // Write Log entry
                ShowError(ex.GetType().ToString(), ex.Message, ex.Source, ex.StackTrace,
                        ex.TargetSite.ToString(), ex.InnerException != null ? ex.InnerException.Message : string.Empty);
            }

            // Keeps the mutex object referenced to the end of startup, so the first instance's
            // claim on the name stays in place.
            GC.KeepAlive(_SingleInstanceMutex);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Unsubscribe from dispatcher events.
            UnsubscribeEvents();

            // Only settings that were loaded are written back; a refused start leaves the file alone.
            if (_settingsLoaded)
            {
                // Writes the settings to SettingsFile inside SettingsDirectory.
                Serializer.SerializeObject(SettingsDirectory, SettingsFile);
            }

            // Shut-down the Logger
            Logger.Shutdown();

            // Logging is shut down only after the settings are written, so anything logged while
            // saving can still be recorded.
            base.OnExit(e);
        }
        #endregion //Events

        #region Privates
        /// <summary>
        /// Any exception counts as not being an administrator after its message is shown, so
        /// OnStartup then refuses the start.
        /// </summary>
        private bool IsUserAdministrator()
        {
            bool isAdmin;
            try
            {
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(user);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException ex)
            {
                isAdmin = false;
                System.Windows.MessageBox.Show(ex.Message);
            }
            catch (Exception ex)
            {
                isAdmin = false;
                System.Windows.MessageBox.Show(ex.Message);
            }
            return isAdmin;
        }

        private bool IsLanguageSupported()
        {
            try
            {
                // InstalledUICulture is the language the OS was installed with, not the user's
                // current culture. An LCID that ConvertLCID2Enum cannot map throws
                // InvalidDataException, which means the language is unsupported; other exceptions
                // pass on to OnStartup.
                UserProfile.ConvertLCID2Enum(CultureInfo.InstalledUICulture.LCID);
            }
            catch (InvalidDataException)
            {
                return false;
            }

            return true;
        }
        #endregion //Privates

        #region Helpers

        /// <summary>
        /// General exception handler for unhandled (general) exceptions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void HandleAllUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs args)
        {
            // A null argument returns without marking anything handled.
            if (args == null)
            {
                return;
            }
            // Marked handled first so the dispatcher does not end the process itself; ShowError
            // then calls Shutdown, which raises Exit and runs OnExit.
            args.Handled = true;

            Exception ex = args.Exception;
            if (ex == null)
            {
                return;
            }

            ShowError(ex.GetType().ToString(), ex.Message, ex.Source, ex.StackTrace,
                        ex.TargetSite.ToString(), ex.InnerException != null ? ex.InnerException.Message : string.Empty);
        }

        /// <summary>
        /// Start up routine
        /// </summary>
        /// <param name="startupArgs"></param>
        static void StartUpApplication(string[] startupArgs)
        {
            GuiController oController = GuiController.CurrentController;

            // The settings of the last run; the defaults when there are none.
            if (!Serializer.DeSerializeObject(SettingsFile))
            {
                oController.SetDefaultSettings(GuiController.CurrentGeneralSettings, pririvo.GUI.Enums.ResetOptions.All);
            }
            _settingsLoaded = true;

            // The ACS libraries: the one downloaded from pririvo and the user's own.
            Directory.CreateDirectory(HelperFunctions.CombinePathAndName(GuiController.CurrentGeneralSettings.ACSDirectory, "Pririvo"));
            // CreateDirectory does nothing when the folder already exists, so repeated starts need
            // no check.
            Directory.CreateDirectory(HelperFunctions.CombinePathAndName(GuiController.CurrentGeneralSettings.ACSDirectory, "UserLibrary"));

            // Users migrated in earlier runs keep counting against the licenses.
            string sStartupPath = System.Windows.Forms.Application.StartupPath;
            // MigratedUsers.xml is read from the executable's folder into the license key list.
            MigratedUsersCollectionSerializer.DeSerializeObject(sStartupPath, sStartupPath + @"\MigratedUsers.xml", oController.LicensingComponent.LicenseKeyList);

            // -ProjectFile <path> opens that project.
            for (int i = 0; i < startupArgs.Length - 1; i++)
            {
                // The loop stops one short of the last argument, so args[i + 1] always exists. For
                // example, {"-projectfile", "C:\a"} matches at i = 0, because case is ignored, and
                // takes "C:\a". A trailing switch with no path is ignored, and only the first
                // occurrence counts.
                if (String.Equals(startupArgs[i], GUIConstants.sParameterProjectFile, StringComparison.OrdinalIgnoreCase))
                {
                    StartupProjectFile = startupArgs[i + 1];
                    break;
                }
            }

            // The timer starts last, after settings and licenses are in place.
            oController.StartUpdateTimer();
        }

        /// <summary>
        /// %APPDATA%\pririvo\Profile Migrator, the folder of settings.xml.
        /// </summary>
        private static string SettingsDirectory
        {
            // Two folder names fill the format's placeholders, and environment variables in the
            // result are then expanded.
            get { return Environment.ExpandEnvironmentVariables(String.Format(GUIConstants.sGeneralSettingsDirFormat, "pririvo", "Profile Migrator")); }
        }

        private static string SettingsFile
        {
            get { return HelperFunctions.CombinePathAndName(SettingsDirectory, GUIConstants.sGeneralSettingsFile); }
        }
        /// <summary>
        /// Logs the exception and shows the error.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="message"></param>
        /// <param name="source"></param>
        /// <param name="stacktrace"></param>
        /// <param name="target"></param>
        /// <param name="innerExceptionMsg"></param>
        private static void ShowError(string type, string message, string source, string stacktrace, string target, string innerExceptionMsg)
        {
            // An exception with no message is neither logged nor shown, but the application still
            // shuts down.
            if (!String.IsNullOrEmpty(message))
            {
                Logger.Log(LogSeverities.Error, LogCategories.General, () => Errors.GlobalExceptionHandler, new String[] { type, message, source, stacktrace, target, innerExceptionMsg });
                // The dialog gets String.Empty in place of the stack trace, which only goes to the
                // log.
                GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(Errors.GlobalExceptionHandler, type, message, source, String.Empty, target, innerExceptionMsg),
                                                     GUIErrors.GeneralErrorDialogHeader, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            Application.Current.Shutdown();
        }
        #endregion //Helpers

        #region Dispatcher Events
        private static void SubscribeEvents()
        {
            // Called from OnStartup on the UI thread, so CurrentDispatcher is the application's
            // dispatcher.
            Dispatcher
            .CurrentDispatcher
            .UnhandledException += new DispatcherUnhandledExceptionEventHandler(HandleAllUnhandledException);
        }

        private static void UnsubscribeEvents()
        {
            // Removing a new delegate works because delegates to the same static method compare
            // equal.
            Dispatcher
            .CurrentDispatcher
            .UnhandledException -= new DispatcherUnhandledExceptionEventHandler(HandleAllUnhandledException);
        }
        #endregion //Dispatcher Events
    }
}
