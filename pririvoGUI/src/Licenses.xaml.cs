/*
 * Shows the license keys of the shared licensing component and lets the user add, remove and
 * export them, pick an AD security group, and open the shop page. The control is its own data
 * context, so XAML binds to LicenseKeys, NewLicenseKey, ADSecurityGroup and the lazily built
 * commands. LicenseKeys is a copy of the component's key list, so every change made through the
 * component is followed by assigning a freshly built collection. Adding a key also starts a
 * background network serial check, which refreshes the list and writes the keys to the registry
 * when it finishes without error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using pririvo.Licensing;
using pririvo.GUI.Commands;
using System.Windows.Input;
using pririvo.GUI.Controller;
using pririvo.GUI.Helper;
using pririvo.GUI.Resources;
using System.DirectoryServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using pririvo.GUI.CustomControls;
using System.Windows.Interop;
using System.Diagnostics;
using pririvo.GUI.Model;
using System.ServiceProcess;
using pririvo.CoreFunctions;
using MainFunctions;
using pririvo.MainFunctions;
using System.Collections;
using pririvo.CustomExceptions;

namespace pririvo.GUI
{
    /// <summary>
    /// Interaction logic for Licenses.xaml
    /// </summary>
    public partial class Licenses : UserControl, INotifyPropertyChanged, System.ComponentModel.IDataErrorInfo
    {
        #region Variables

        #region Data, Commands & Co.

        private ObservableCollection<PMLicenseKey> _licenseKeys;
        private String _newLicenseKey;
        /// <summary>
        /// Set in the Loaded handler and used only to get a window handle for the AD group browser,
        /// so SelectADGroup depends on Loaded having run first.
        /// </summary>
        private MainWindow _parentWindow;
        /// <summary>
        /// Cached at construction for the network checks; the other calls read
        /// GuiController.CurrentController directly.
        /// </summary>
        private GuiController _controller;
        #endregion
        #region Commands

        private RelayCommand _addLicenseKeyCommand = null;
        private RelayCommand _buyCommand = null;
        private RelayCommand _selectADGroupCommand = null;
        private RelayCommand _exportLicensesCommand = null;
        private RelayCommand _removeLicenseKeyCommand = null;

        #endregion

        #endregion

        #region Properties

        public ObservableCollection<PMLicenseKey> LicenseKeys
        {
            get { return _licenseKeys; }
            set
            {
                _licenseKeys = value;
                NotifyPropertyChanged("LicenseKeys");
            }
        }

        public String NewLicenseKey
        {
            get { return _newLicenseKey; }
            set
            {
                _newLicenseKey = value;
                NotifyPropertyChanged("NewLicenseKey");
            }
        }

        public String ADSecurityGroup
        {
            // Reads and writes the global general settings directly, so a change here is seen by
            // every other user of those settings, not just this control.
            get { return GuiController.CurrentGeneralSettings.ADSecurityGroup; }
            set
            {
                GuiController.CurrentGeneralSettings.ADSecurityGroup = value;
                NotifyPropertyChanged("ADSecurityGroup");
            }
        }

        #region Commands

        public ICommand AddLicenseKeyCommand
        {
            get
            {
                // Each command is created on first access and cached, so bindings always get the
                // same instance.
                if (_addLicenseKeyCommand == null)
                    _addLicenseKeyCommand = new RelayCommand(param => this.AddLicenseKey(), param => this.CanAddLicenseKey);
                return _addLicenseKeyCommand;
            }
        }

        public ICommand BuyCommand
        {
            get
            {
                if (_buyCommand == null)
                    _buyCommand = new RelayCommand(param => this.Buy());
                return _buyCommand;
            }
        }

        public ICommand SelectADGroupCommand
        {
            get
            {
                if (_selectADGroupCommand == null)
                    _selectADGroupCommand = new RelayCommand(param => this.SelectADGroup(), param => this.CanSelectADGroup);
                return _selectADGroupCommand;
            }
        }

        public ICommand ExportLicensesCommand
        {
            get
            {
                if (_exportLicensesCommand == null)
                    _exportLicensesCommand = new RelayCommand(param => this.ExportLicenses(), param => this.CanExportLicenses);
                return _exportLicensesCommand;
            }
        }

        public ICommand RemoveLicenseKeyCommand
        {
            get
            {
                // Has no can-execute predicate; RemoveLicenses itself ignores null, non-list and
                // empty parameters.
                if (_removeLicenseKeyCommand == null)
                    _removeLicenseKeyCommand = new RelayCommand(param => this.RemoveLicenses(param));
                return _removeLicenseKeyCommand;
            }
        }

        #endregion
        #endregion

        #region Member functions

        #region General

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        #region Constructors
        public Licenses()
        {
            _controller = GuiController.CurrentController;
            // The ObservableCollection constructor copies the items, so later changes to the
            // component's list are not seen until a new collection is assigned.
            LicenseKeys = new ObservableCollection<PMLicenseKey>(GuiController.CurrentController.LicensingComponent.LicenseKeyList);
            // Set before InitializeComponent so the XAML bindings resolve against this instance as
            // they are created.
            this.DataContext = this;
            InitializeComponent();
        }

        #endregion

        #region Event handlers

        private void LicensingTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // An empty input never triggers an add, whatever key is pressed.
            if (String.IsNullOrEmpty(NewLicenseKey))
                return;

            if (e.Key == Key.Return || e.Key == Key.Return)
                if (CanAddLicenseKey)
                    this.AddLicenseKey();
        }

        private void LicenseKeysListView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Delete)
                return;
            // Passes the list view's SelectedItems, which satisfies the IList check in
            // RemoveLicenses.
            this.RemoveLicenses(LicenseKeysListView.SelectedItems);
        }

        private void UserControl_Licenses_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            // Skipped in the designer, where no MainWindow exists and the cast would fail.
            _parentWindow = (MainWindow)Window.GetWindow(this);
        }

        #endregion

        #region Responses

        /// <summary>
        /// This method serves to update the licenses tabpage, if
        /// it is activated, when the license keys are changed.
        /// </summary>
        public void RefreshLicenses()
        {
            // Called from outside when keys change and after the serial check; raising LicenseKeys
            // lets the bound list redraw.
            LicenseKeys = new ObservableCollection<PMLicenseKey>(GuiController.CurrentController.LicensingComponent.LicenseKeyList);
        }

        private void ExportLicenses()
        {
            String regkey = @"HKLM\Software\pririvo\Profile Migrator";

            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = GUIResource.AppSettingsDialogFilterLicensing;
            dialog.CheckFileExists = false;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                String regPath;

                // On 64-bit systems reg.exe is taken from Sysnative, which lets a 32-bit process
                // reach the native 64-bit tool instead of being redirected to the 32-bit one.
                if (CommonFunctions.Is64Bit())
                    regPath = System.Environment.ExpandEnvironmentVariables("%WINDIR%") + @"\Sysnative";
                else
                    regPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);

                // An existing target file is removed first, so reg export has no file to ask about
                // overwriting in its hidden console.
                if (pririvo.CoreFunctions.FileSystemFunctions.FileExists(dialog.FileName))
                {
                    pririvo.CoreFunctions.FileSystemFunctions.DeleteFileWrapper(dialog.FileName, true);
                }

                String arguments = "EXPORT \"" + regkey + "\" \"" + dialog.FileName + "\"";
                Process p = new Process();

                p.StartInfo.FileName = regPath + @"\reg.exe";
                p.StartInfo.Arguments = arguments;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;

                p.Start();
                // Blocks the UI thread until reg.exe exits; its exit code alone decides which
                // message is shown, 0 meaning success.
                p.WaitForExit();

                if (p.ExitCode == 0)
                {
                    pririvo.GUI.Helper.GUIHelperFunctions.MessageBoxWrapper(String.Format(pririvo.GUI.Resources.GUIResource.SuccessfullyExportedLicensingSettings, dialog.FileName), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    pririvo.GUI.Helper.GUIHelperFunctions.MessageBoxWrapper(String.Format(pririvo.GUI.Resources.GUIResource.FailedToExportLicensingSettings, dialog.FileName), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void Buy()
        {
            try
            {
                // Hands the address to the shell so the default browser opens it; a Win32Exception
                // means nothing could be started, and the address is then shown in the error
                // message instead.
                Process.Start("http://www.vendor.example/pm/shop");
            }
            catch (Win32Exception)
            {
                GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.BrowserStartFailed, "http://www.vendor.example/pm/shop"), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void SelectADGroup()
        {
            ADWrapper wrapper = new ADWrapper();

            // The parent window's handle lets the AD group browser open as its owned dialog; this
            // needs _parentWindow from the Loaded handler.
            HwndSource source = (HwndSource)PresentationSource.FromVisual(_parentWindow);
            IntPtr hWnd = source.Handle;

            String selectedADGroup = wrapper.ADGroupBrwoser(hWnd);
            // A null or empty result, such as a dismissed browser, leaves the stored group and the
            // status display unchanged.
            if (!String.IsNullOrEmpty(selectedADGroup))
            {
                ADSecurityGroup = selectedADGroup;
                GuiController.CurrentController.RefreshLicensingStatusControl();
            }
        }

        private void AddLicenseKey()
        {
            bool success = true;

            try
            {
                // Any exception from the component, not only a key error, counts as a failed add
                // and produces the invalid-key message.
                GuiController.CurrentController.LicensingComponent.AddLicenseKey(NewLicenseKey, LicenseStatus.VALID);
                LicenseKeys = new ObservableCollection<PMLicenseKey>(GuiController.CurrentController.LicensingComponent.LicenseKeyList);
                GuiController.CurrentController.RefreshLicensingStatusControl();
                
                // Runs after the list is rebuilt, so migrated users without a serial are matched
                // against the key list that now includes the new key.
                MigratedUsersCollection.Instance.AssignEmptySerialNumbers(GuiController.CurrentController.LicensingComponent.LicenseKeyList);
            }
            catch
            {
                success = false;
                GUIHelperFunctions.MessageBoxWrapper(String.Format(GUIResource.LicenseKeyIsInvalid, NewLicenseKey), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Clearing the input in finally empties the box after both success and failure,
                // which also disables the add command again.
                NewLicenseKey = String.Empty;
            }

            // The success flag is needed because execution continues after the catch block; only a
            // successful add goes on to the network check.
            if (!success)
                return;

            if (!_controller.NetAuthenticationCheck())
                return;

            BackgroundWorker netSerialsWorker = new BackgroundWorker();

            netSerialsWorker.DoWork += new DoWorkEventHandler(SendSerialCheckData);
            netSerialsWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SendSerialCheckDataCompleted);
            netSerialsWorker.WorkerSupportsCancellation = true;

            // The serial check runs off the UI thread; its result and errors reach
            // SendSerialCheckDataCompleted on the UI thread.
            netSerialsWorker.RunWorkerAsync();
        }

        private void SendSerialCheckData(object sender, DoWorkEventArgs e)
        {
            e.Result = new BackgroundWorkerResult();
            (e.Result as BackgroundWorkerResult).Value = new List<ACSDataExchange>();
            try
            {
                // NetCheckSerials fills the list held by the result object, which the completed
                // handler can read.
                _controller.NetCheckSerials(sender as BackgroundWorker, (e.Result as BackgroundWorkerResult).Value);
            }
            catch (Exception)
            {
                e.Cancel = true;
                // Rethrowing makes the BackgroundWorker report the exception through
                // RunWorkerCompletedEventArgs.Error instead of losing it.
                throw;
            }
        }

        private void SendSerialCheckDataCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // After an error, neither the refresh nor the registry write takes place.
            if (worker.CancellationPending || e.Error != null)
                return;

            this.RefreshLicenses();
            PMLicensingComponent.Instance.WriteLicenseKeyToRegistry();
        }

        /// <summary>
        /// Accepts any IList of PMLicenseKey items. A null, non-list or empty parameter does
        /// nothing. Each item is cast to PririvoLicenseKey.
        /// </summary>
        private void RemoveLicenses(object param)
        {
            if (param == null)
                return;
            IList selItems = param as IList;
            // Two or more items get one generic confirmation; a single item gets a confirmation
            // that names its registration, read from the list view's SelectedItem rather than from
            // the parameter.
            if (selItems == null || selItems.Count == 0)
                return;

            if (selItems.Count > 1)
            {
                if (GUIHelperFunctions.MessageBoxWrapper(GUIResource.DialogRemoveMultipleLicensesCommand,
                "Profile Migrator", MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;
            }
            else
            {
                if (GUIHelperFunctions.MessageBoxWrapper(
                    HelperFunctions.FormatHelper(GUIResource.DialogRemoveLicenseCommand,
                        ((PririvoLicenseKey)LicenseKeysListView.SelectedItem).RegistrationName),
                        "Profile Migrator", MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;
            }
                
            foreach (PMLicenseKey licKey in selItems)
            {
                // For each key, its GUID is first cleared from the migrated users and the key is
                // then removed from the component.
                MigratedUsersCollection.Instance.EmptyGUIDFromMigratedUsers(licKey);
                GuiController.CurrentController.LicensingComponent.RemoveLicenseKey(((PririvoLicenseKey)licKey).LicenseKey);
            }

            // Rebuilt once after all removals, then the status control is refreshed to show the
            // new licensed count.
            LicenseKeys = new ObservableCollection<PMLicenseKey>(GuiController.CurrentController.LicensingComponent.LicenseKeyList);
            GuiController.CurrentController.RefreshLicensingStatusControl();
            NotifyPropertyChanged("LicenseKeysListView");
        }

        #endregion

        #region Boolean requests

        private bool CanAddLicenseKey
        {
            get
            {
                // The indexer returns null only when the key passes VerifyLicenseKey, so the add
                // command stays disabled while the typed key is empty or rejected.
                if (String.IsNullOrEmpty(NewLicenseKey) || this["NewLicenseKey"] != null)
                    return false;
                else
                    return true;
            }
        }

        private bool CanSelectADGroup
        {
            get
            {
                // Returns false when the user's domain name equals the machine name, ignoring
                // case; for example, DESKTOP1 against desktop1 disables AD group selection.
                if (System.Environment.UserDomainName.ToLower() == System.Environment.MachineName.ToLower())
                    return false;
                else
                    return true;
            }
        }

        private bool CanExportLicenses
        {
            // Export stays disabled while no keys are listed.
            get { return LicenseKeys.Count > 0; }
        }

        #endregion

        #endregion

        #region IDataErrorInfo Members

        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]
        {
            get 
            {
                // Only NewLicenseKey is validated; any other column name and an empty key both
                // yield null, meaning no error is shown.
                String result = null;

                switch (columnName)
                {
                    case "NewLicenseKey":
                        if (!String.IsNullOrEmpty(NewLicenseKey))
                        {
                            try
                            {
                                GuiController.CurrentController.LicensingComponent.VerifyLicenseKey(NewLicenseKey);
                            }
                            catch (LicenseKeyException ex)
                            {
                                // A LicenseKeyException's own message becomes the validation text;
                                // any other exception falls back to the generic invalid-key
                                // resource.
                                result = ex.Message;
                            }
                            catch
                            {
                                result = GUIResource.InvalidLicenseKey;
                            }
                        }
                        break;
                }
                return result;
            }
        }

        #endregion
    }
}
