/*
 * Implements a WPF login and registration panel that serves as its own DataContext, validates its
 * input fields through IDataErrorInfo, and runs sign-in and sign-up requests on BackgroundWorker
 * threads. Sign-in authenticates through the shared GuiController and then checks license serials
 * inside the same worker. Registration sends the entered details together with the current culture
 * code. Workers report per-field server errors through ReportProgress. The UI-thread handler
 * stores those errors in a dictionary that the indexer returns ahead of the local checks until the
 * field is edited again. The completion handlers turn a result status into message boxes, login
 * state, cached credentials and updates to the parent MainWindow's license area, and the commands
 * are enabled from the same validation results plus the progress and new-user flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using pririvo.GUI.Controller;
using pririvo.GUI.Model;
using pririvo.GUI.Commands;
using pririvo.GUI.Resources;
using System.Net;
using System.Security.Authentication;
using MainFunctions;
using pririvo.Licensing;
using pririvo.GUI.Helper;
using pririvo.CoreFunctions;
using pririvo.MainFunctions;
using pririvo.GUI.Enums;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace pririvo.GUI
{
    /// <summary>
    /// Interaction logic for LoginRegistration.xaml
    /// </summary>
    public partial class LoginRegistration : INotifyPropertyChanged, IDataErrorInfo
    {
        //private fields
        private GuiController _controller;
        /// <summary>
        /// Backing fields for the bound text inputs. Each property setter below changes only its
        /// own field and drops any stored server error for that field.
        /// </summary>
        private string _userName;
        private string _password;
        private string _passwordConfirmation;
        private string _firstName;
        private string _lastName;
        private string _eMailAddress;
        /// <summary>
        /// Starts false and is switched to true in the Loaded handler. Turning it off through the
        /// property deletes stored credentials at once.
        /// </summary>
        private bool _cacheCredentials;
        private bool _getNewsletter;
        /// <summary>
        /// Chooses between the two paths: CanSignUp needs it true and CanSignIn needs it false, so
        /// at most one sign command is enabled at a time.
        /// </summary>
        private bool _isNewUser;
        private bool _registrationCompleted;
        private bool _isLoggedIn;
        /// <summary>
        /// True while a sign-in or sign-up worker runs. Both sign commands are disabled while it is
        /// set.
        /// </summary>
        private bool _isInProgress;
        /// <summary>
        /// Assigned only in the Loaded handler. SignIn, SignOut and the sign-in completion call
        /// into it, so they depend on the control having been loaded first.
        /// </summary>
        private MainWindow _parentWindow;

        //Collection for all Controls containing an error
        private Dictionary<string, string> _errorMessages;

        /// <summary>
        /// Holds error texts reported by the server, keyed by property name such as "Password". The
        /// IDataErrorInfo indexer returns these before it runs any local validation.
        /// </summary>
        private Dictionary<string, string> ErrorMessages
        {
            get
            {
                // Created on first access, so readers and writers never see a null dictionary.
                if (_errorMessages == null)
                    _errorMessages = new Dictionary<string, string>();

                return _errorMessages;
            }
            set
            {
                // Replaces the dictionary only when a different instance is assigned. This is a
                // reference comparison, not a comparison of contents.
                if (value != _errorMessages)
                    _errorMessages = value;
            }
        }

        //public properties
        public string UserName
        {
            get { return _userName; }
            set
            {
                // Clearing the stored server error before notifying makes the indexer fall back to
                // local validation. For example, after "username_already_exists" is reported,
                // typing a new name removes that message and the name is checked only against the
                // local rules.
                if (_userName != value)
                {
                    _userName = value;

                    if (ErrorMessages.ContainsKey("UserName"))
                        ErrorMessages.Remove("UserName");

                    NotifyPropertyChanged("UserName");
                }
            }
        }
        public string Password
        {
            get { return _password; }
            set
            {
                if (_password != value)
                {
                    _password = value;

                    if (ErrorMessages.ContainsKey("Password"))
                        ErrorMessages.Remove("Password");

                    // The confirmation's error depends on Password through
                    // ValidatePasswordConfirmation, so its binding is refreshed too. Changing
                    // "abc" to "abcd" while the confirmation is "abc" turns the confirmation
                    // invalid.
                    NotifyPropertyChanged("Password");
                    NotifyPropertyChanged("PasswordConfirmation");
                }
            }
        }
        public string PasswordConfirmation
        {
            get { return _passwordConfirmation; }
            set
            {
                if (_passwordConfirmation != value)
                {
                    _passwordConfirmation = value;

                    if (ErrorMessages.ContainsKey("PasswordConfirmation"))
                        ErrorMessages.Remove("PasswordConfirmation");

                    NotifyPropertyChanged("PasswordConfirmation");
                }
            }
        }
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (_firstName != value)
                {
                    _firstName = value;

                    if (ErrorMessages.ContainsKey("FirstName"))
                        ErrorMessages.Remove("FirstName");

                    NotifyPropertyChanged("FirstName");
                }
            }
        }
        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;

                    if (ErrorMessages.ContainsKey("LastName"))
                        ErrorMessages.Remove("LastName");

                    NotifyPropertyChanged("LastName");
                }
            }
        }
        public string EMailAddress
        {
            get { return _eMailAddress; }
            set
            {
                if (_eMailAddress != value)
                {
                    _eMailAddress = value;

                    if (ErrorMessages.ContainsKey("EMailAddress"))
                        ErrorMessages.Remove("EMailAddress");

                    NotifyPropertyChanged("EMailAddress");
                }
            }
        }
        public bool IsInProgress
        {
            get { return _isInProgress; }
            set
            {
                if (value != _isInProgress)
                {
                    _isInProgress = value;
                    // Forces WPF to query CanExecute again, so SignUpCommand and SignInCommand are
                    // enabled or disabled as soon as a worker starts or ends.
                    CommandManager.InvalidateRequerySuggested();
                    NotifyPropertyChanged("IsInProgress");
                }
            }
        }      
        public bool IsLoggedIn
        {
            get { return _isLoggedIn; }
            set
            {
                if (value != _isLoggedIn)
                {
                    _isLoggedIn = value;
                    NotifyPropertyChanged("IsLoggedIn");
                }
            }
        }
        public bool IsRegistered
        {
            // Read from UserDataStorage on every access and has no backing field. Code that
            // changes the registration status must therefore raise the change notification for
            // "IsRegistered" itself.
            get { return UserDataStorage.IsRegistered(); }
        }
        public bool CacheCredentials
        {
            get { return _cacheCredentials; }
            set
            {
                if (value != _cacheCredentials)
                {
                    _cacheCredentials = value;

                    // Unchecking the option deletes any stored user name and password immediately,
                    // not at the next sign-in.
                    if (value == false)
                        UserDataStorage.RemoveCachedCredentials();

                    NotifyPropertyChanged("CacheCredentials");
                }
            }
        }
        public bool GetNewsletter
        {
            get { return _getNewsletter; }
            set
            {
                if (value != _getNewsletter)
                {
                    _getNewsletter = value;
                    NotifyPropertyChanged("GetNewsletter");
                }
            }
        }
        public bool IsNewUser
        {
            get { return _isNewUser; }
            set
            {
                if (value != _isNewUser)
                {
                    _isNewUser = value;
                    // Entering the new-user state clears RegistrationCompleted, which CanSignUp
                    // requires to be false. Leaving the state keeps RegistrationCompleted
                    // unchanged.
                    if (value)
                        RegistrationCompleted = false;
                    NotifyPropertyChanged("IsNewUser");
                }
            }
        }
        public bool RegistrationCompleted
        {
            get { return _registrationCompleted; }
            set
            {
                if (value != _registrationCompleted)
                {
                    _registrationCompleted = value;
                    NotifyPropertyChanged("RegistrationCompleted");
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name, or does nothing when there are no
        /// subscribers. A change notification also makes WPF read the indexer again for that
        /// property's error.
        /// </summary>
        public void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        public LoginRegistration()
        {
            _controller = GuiController.CurrentController;
            // The DataContext is set before InitializeComponent, so the XAML bindings resolve
            // against this instance's properties.
            this.DataContext = this;

            InitializeComponent();
        }

        /// <summary>
        /// Runs on the worker thread. It expects e.Argument to be object[] { userName, password },
        /// as built in SignIn. It sets a BackgroundWorkerResult status that SendSignInDataCompleted
        /// switches on, and on successful authentication it goes on to check the serials.
        /// </summary>
        private void SendSignInData(object sender, DoWorkEventArgs e)
        {
            // A cancellation requested before the work starts leaves e.Result null. The completed
            // handler then returns early because CancellationPending is still set.
            if ((sender as BackgroundWorker).CancellationPending)
                return;

            // The empty list is passed to NetAuthentificate to be filled. The NotActive branch
            // below reads its first entry.
            e.Result = new BackgroundWorkerResult();
            (e.Result as BackgroundWorkerResult).Value = new List<ACSDataExchange>();

            try
            {
                _controller.NetAuthentificate(sender as BackgroundWorker, (e.Argument as object[])[0] as string, (e.Argument as object[])[1] as string, (e.Result as BackgroundWorkerResult).Value);
            }
            catch (OperationCanceledException) 
            {
                (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.SignIn_CanceledByUser;
                return;
            }
            catch (TimeoutException) 
            {
                (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.SignIn_TimeOut;
                return;
            }
            catch (AuthenticationException)
            {
                // Marks both UserName and Password with the same failure text. ReportProgress
                // delivers these marks to NetworkErrorHandler on the UI thread, where they show on
                // both fields.
                List<object[]> oParams = new List<object[]>();
                oParams.Add(new object[] { NetworkErrorType.UserName, GUIResource.NetAuthFailed });
                oParams.Add(new object[] { NetworkErrorType.Password, GUIResource.NetAuthFailed });
                (sender as BackgroundWorker).ReportProgress(0, oParams);
                (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.SignIn_UnknownUser;
                return;
            }
            catch (WebException ex)
            {
                // Each network failure is identified by comparing the exception's Message with a
                // fixed NetExceptionErrorCodes text. A WebException whose message matches none of
                // these branches returns without setting a status.
                if (ex.Message == NetExceptionErrorCodes.sExceptionNoConnection)
                {
                    (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.SignIn_NoConnection;
                    return;
                }
                if (ex.Message == NetExceptionErrorCodes.sExceptionBadResponse)
                {
                    (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.General_BadResponse;
                    return;
                }
                if (ex.Message == NetExceptionErrorCodes.sExceptionUserStatus)
                {
                    (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.SignIn_StatusRequestFailed;
                    return;
                }
                if (ex.Message == NetExceptionErrorCodes.sExceptionUserStatusNotActive)
                {
                    //if status "SignedUp" show error
                    if (((e.Result as BackgroundWorkerResult).Value as List<ACSDataExchange>)[0].Status == NetComStatus.notactive)
                        (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.SignIn_NotActive;
                    else
                    {
                        List<Object[]> oParams = new List<Object[]>();
                        oParams.Add(new object[] { NetworkErrorType.UserName, GUIResource.NetAuthFailed });
                        oParams.Add(new object[] { NetworkErrorType.Password, GUIResource.NetAuthFailed });
                        (sender as BackgroundWorker).ReportProgress(0, oParams); 
                    }
                    return;
                }
                if (ex.Message == NetExceptionErrorCodes.sExceptionUserStatusUnknown)
                {
                    List<Object[]> oParams = new List<Object[]>();
                    oParams.Add(new object[] { NetworkErrorType.UserName, GUIResource.NetAuthFailed });
                    oParams.Add(new object[] { NetworkErrorType.Password, GUIResource.NetAuthFailed });
                    (sender as BackgroundWorker).ReportProgress(0, oParams); 
                    (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.SignIn_UnknownUser;                    
                }
                return;
            }

            // Runs only after authentication succeeded. SendSerialCheckData replaces e.Result with
            // a new BackgroundWorkerResult, so the list the completed handler inspects is the one
            // filled by the serial check. Exceptions it rethrows leave this method too.
            SendSerialCheckData(sender, e);

            (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.Success;        
        }

        /// <summary>
        /// Runs on the UI thread when the sign-in worker ends. The progress flag, the license area
        /// and RegistrationCompleted are reset before any status is checked, so every path,
        /// including errors and cancellation, leaves the panel idle.
        /// </summary>
        private void SendSignInDataCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsInProgress = false;
            _parentWindow.UpdateLicenseArea(false, "");
            RegistrationCompleted = false;
            
            // When DoWork threw, including the exceptions rethrown by SendSerialCheckData, e.Error
            // is set. The handler returns here without showing a message box.
            if ((sender as BackgroundWorker).CancellationPending
                || e.Error != null)
                return;

            BackgroundWorkerResult oResult = e.Result as BackgroundWorkerResult;

            if (oResult == null)
                throw new ArgumentNullException("oResult");

            // Every failure status except SignIn_CanceledByUser also resets the controller's
            // authentication before the message box is shown, so a later SignIn does not find a
            // session and turn into a sign-out.
            switch (oResult.Status)
            {
                case BackgroundWorkerResultStatus.SignIn_CanceledByUser:
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetThreadCanceled, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Information);
                    break;
                case BackgroundWorkerResultStatus.SignIn_TimeOut:
                    _controller.NetResetAuthentication();
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetRequestTimeout, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case BackgroundWorkerResultStatus.SignIn_NoConnection:
                    _controller.NetResetAuthentication();
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetNoConnection, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case BackgroundWorkerResultStatus.General_BadResponse:
                     _controller.NetResetAuthentication();
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetBadResponse, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case BackgroundWorkerResultStatus.SignIn_StatusRequestFailed:
                    _controller.NetResetAuthentication();
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetAccountStatusFailed, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case BackgroundWorkerResultStatus.SignIn_NotActive:
                    _controller.NetResetAuthentication();
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetAccountStatusNotActive, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case BackgroundWorkerResultStatus.SignIn_AuthenticationFailed:
                    _controller.NetResetAuthentication();
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetSerialCheckInvalid, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                case BackgroundWorkerResultStatus.SignIn_UnknownUser:
                    _controller.NetResetAuthentication();
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetAuthFailed, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                // Reached for Success and for any status without its own case. It refreshes the
                // licenses and then decides the login outcome from the returned data list.
                default:

                    if (_parentWindow != null)
                        _parentWindow.RefreshLicenses();

                    //if serialcheck failed due to extraordinary cases
                    foreach (PMLicenseKey sKey in _controller.LicensingComponent.LicenseKeyList)
                    {
                        // The warning appears at most once, at the first key that is not VALID.
                        // The break leaves only the foreach, so the login handling below still
                        // runs.
                        if (sKey.Status != LicenseStatus.VALID)
                        {
                            GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetSerialStatusGeneralError, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;
                        }
                    }

                    // An empty or missing list is treated as a failed login. Both fields get the
                    // stored error, and the notifications make WPF show it.
                    List<ACSDataExchange> oDataList = oResult.Value as List<ACSDataExchange>;
                    if (oDataList == null || oDataList.Count == 0)
                    {
                        ErrorMessages["UserName"] = GUIResource.NetAuthFailed;
                        NotifyPropertyChanged("UserName");
                        ErrorMessages["Password"] = GUIResource.NetAuthFailed;
                        NotifyPropertyChanged("Password");
                    }
                    else
                    {
                        // Records the login and registration both in memory and in storage, then
                        // notifies "IsRegistered" because that property has no setter of its own
                        // to raise the change.
                        IsLoggedIn = true;
                        UserDataStorage.SetRegistrationStatus(true);
                        NotifyPropertyChanged("IsRegistered");

                        // Credentials are stored only when the option is checked. Otherwise any
                        // earlier stored pair is removed, so unchecking before a login also clears
                        // what was saved.
                        if (CacheCredentials)
                            UserDataStorage.CacheUserCredentials(UserName, Password);
                        else
                        {
                            // If the removal throws, the method returns here. The license area
                            // then keeps the empty user name set at the start of this handler.
                            try { UserDataStorage.RemoveCachedCredentials(); }
                            catch (Exception) { return; }
                        }

		                // Shows the signed-in user name in the parent window's license area.
		                _parentWindow.UpdateLicenseArea(false, UserName);
                    }
                    break;
            }
        }

        /// <summary>
        /// ProgressChanged handler shared by the sign-in and sign-up workers. It expects UserState
        /// to be a list of { NetworkErrorType, message } pairs, stores each message under the
        /// matching property name and raises the notification so the binding shows it.
        /// </summary>
        private void NetworkErrorHandler(object sender, ProgressChangedEventArgs e)
        {
            List<Object[]> oErrors = e.UserState as List<Object[]>;
            if (oErrors == null)
                return;

            foreach (Object[] oError in oErrors)
            {
                // Only Password, PasswordConfirmation, UserName and EMailAddress are mapped. Pairs
                // with any other NetworkErrorType are skipped, and a later pair for the same field
                // overwrites an earlier one.
                if ((NetworkErrorType)oError[0] == NetworkErrorType.Password)
                {
                    ErrorMessages["Password"] = oError[1] as string;
                    NotifyPropertyChanged("Password");
                }
                if ((NetworkErrorType)oError[0] == NetworkErrorType.PasswordConfirmation)
                {
                    ErrorMessages["PasswordConfirmation"] = oError[1] as string;
                    NotifyPropertyChanged("PasswordConfirmation");
                }
                if ((NetworkErrorType)oError[0] == NetworkErrorType.UserName)
                {
                    ErrorMessages["UserName"] = oError[1] as string;
                    NotifyPropertyChanged("UserName");
                }
                if ((NetworkErrorType)oError[0] == NetworkErrorType.EMailAddress)
                {
                    ErrorMessages["EMailAddress"] = oError[1] as string;
                    NotifyPropertyChanged("EMailAddress");
                }
            }
        }

        /// <summary>
        /// Runs on the sign-in worker thread after authentication. Unlike the sign-in handler, it
        /// sets a status and rethrows, so these failures reach the completed handler as e.Error.
        /// </summary>
        private void SendSerialCheckData(object sender, DoWorkEventArgs e)
        {
            if ((sender as BackgroundWorker).CancellationPending)
                return;

            // The new result object replaces the one created by SendSignInData, and its Value list
            // receives the serial check data.
            e.Result = new BackgroundWorkerResult();
            (e.Result as BackgroundWorkerResult).Value = new List<ACSDataExchange>();

            try
            {
                _controller.NetCheckSerials(sender as BackgroundWorker, (e.Result as BackgroundWorkerResult).Value);
            }
            catch (OperationCanceledException)
            {
                // Setting e.Cancel makes RunWorkerCompletedEventArgs report Cancelled, and reading
                // its Result would then throw. The completed handler returns before that because
                // of the rethrown exception.
                e.Cancel = true;
                (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.SignIn_CanceledByUser;
                throw;
            }
            catch (TimeoutException)
            {
                (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.SignIn_TimeOut;
                throw;
            }
            catch (AuthenticationException) 
            {
                (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.SignIn_AuthenticationFailed;
                throw;
            }
        }

        /// <summary>
        /// Runs on the worker thread. It expects e.Argument in the order built by SignUp: userName,
        /// password, eMail, firstName, lastName, newsletter flag. Server-side field errors are
        /// reported through ReportProgress, and the overall outcome goes into e.Result.
        /// </summary>
        private void SendRegisterData(object sender, DoWorkEventArgs e)
        {
            if ((sender as BackgroundWorker).CancellationPending)
                return;

            e.Result = new BackgroundWorkerResult();
            (e.Result as BackgroundWorkerResult).Value = new List<ACSDataExchange>();

            try
            {
                object[] oParams = e.Argument as object[];
                // The culture's numeric LCID is formatted as four uppercase hex digits. For
                // example, 1033 becomes "0409".
                String sLanguage = System.Globalization.CultureInfo.CurrentCulture.LCID.ToString("X4");

                // The boxed newsletter bool unboxes to bool? through "as". The positional order
                // must match the parameter order of NetRegisterUser.
                _controller.NetRegisterUser(sender as BackgroundWorker, oParams[0] as String, oParams[1] as String, oParams[2] as String, oParams[3] as String, oParams[4] as String, oParams[5] as bool?, sLanguage, (e.Result as BackgroundWorkerResult).Value);
            }
            catch (OperationCanceledException)
            {
                (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.General_CanceledByUser;
                return;
            }
            catch (TimeoutException)
            {
                (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.General_TimeOut;
                return;
            }
            catch (WebException ex)
            {
                if (ex.Message == NetExceptionErrorCodes.sExceptionNoConnection)
                {
                    (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.General_NoConnection;
                    return;
                }
                if (ex.Message == NetExceptionErrorCodes.sExceptionBadResponse)
                {
                    (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.General_BadResponse;
                    return;
                }
                // Only the registration-failed message sets SignUp_Failed. Any other unmatched
                // WebException still reports field errors below and returns with the constructor's
                // default status.
                if (ex.Message == NetExceptionErrorCodes.sExceptionRegFailed)
                    (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.SignUp_Failed;

                List<ACSDataExchange> oDataList = (e.Result as BackgroundWorkerResult).Value as List<ACSDataExchange>;
                List<Object[]> oParams = new List<Object[]>();
                // Without detail entries from the server, all four registration fields are marked
                // with the general failure text.
                if (oDataList == null || oDataList.Count == 0)
                {
                    oParams.Add(new object[] { NetworkErrorType.UserName, GUIResource.NetRegisterFailed });
                    oParams.Add(new object[] { NetworkErrorType.EMailAddress, GUIResource.NetRegisterFailed });
                    oParams.Add(new object[] { NetworkErrorType.Password, GUIResource.NetRegisterFailed });
                    oParams.Add(new object[] { NetworkErrorType.PasswordConfirmation, GUIResource.NetRegisterFailed });
                    (sender as BackgroundWorker).ReportProgress(0, oParams);
                }
                else
                {
                    foreach (ACSDataExchange aData in oDataList)
                    {
                        // Only Status entries are mapped. One entry can mark two fields; for
                        // example, password_not_compatible marks both Password and
                        // PasswordConfirmation.
                        if (aData.DataType == NetComDataType.Status)
                        {
                            // A status entry not listed here marks all four registration fields
                            // with the general failure text, the same as an empty list.
                            switch (aData.Status)
                            {
                                case NetComStatus.email_already_exists:
                                    oParams.Add(new object[] { NetworkErrorType.EMailAddress, GUIResource.NetRegisterFailedEmailExists });
                                    break;
                                case NetComStatus.username_already_exists:
                                    oParams.Add(new object[] { NetworkErrorType.UserName, GUIResource.NetRegisterFailedUNameExists });
                                    break;
                                case NetComStatus.password_not_compatible:
                                    oParams.Add(new object[] { NetworkErrorType.Password, GUIResource.NetRegisterFailedPassNotComp });
                                    oParams.Add(new object[] { NetworkErrorType.PasswordConfirmation, GUIResource.NetRegisterFailedPassNotComp });
                                    break;
                                case NetComStatus.username_not_compatible:
                                    oParams.Add(new object[] { NetworkErrorType.UserName, GUIResource.NetRegisterFailedUNameNotComp });
                                    break;
                                case NetComStatus.email_not_compatible:
                                    oParams.Add(new object[] { NetworkErrorType.EMailAddress, GUIResource.NetRegisterFailedEmailNotComp });
                                    break;
                                default:
                                    oParams.Add(new object[] { NetworkErrorType.UserName, GUIResource.NetRegisterFailed });
                                    oParams.Add(new object[] { NetworkErrorType.EMailAddress, GUIResource.NetRegisterFailed });
                                    oParams.Add(new object[] { NetworkErrorType.Password, GUIResource.NetRegisterFailed });
                                    oParams.Add(new object[] { NetworkErrorType.PasswordConfirmation, GUIResource.NetRegisterFailed });
                                    break;
                            }
                        }
                    }
                    (sender as BackgroundWorker).ReportProgress(0, oParams);
                }
                return;
            }

            (e.Result as BackgroundWorkerResult).Status = BackgroundWorkerResultStatus.Success;
        }

        /// <summary>
        /// Runs on the UI thread when the registration worker ends. Error statuses show a message
        /// box and return. Success, General_Error and unknown statuses fall through to the
        /// credential handling at the end.
        /// </summary>
        private void SendRegisterDataCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsInProgress = false;

            // A worker that threw, or one cancelled before its work began, skips all result
            // handling, including the credential handling at the end.
            if ((sender as BackgroundWorker).CancellationPending
                || e.Error != null)
                return;

            BackgroundWorkerResult oResult = e.Result as BackgroundWorkerResult;

            if (oResult == null)
                throw new ArgumentNullException("oResult");

            switch (oResult.Status)
            {
                case BackgroundWorkerResultStatus.General_CanceledByUser:
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetThreadCanceled, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                case BackgroundWorkerResultStatus.General_TimeOut:
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetRequestTimeout, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                case BackgroundWorkerResultStatus.General_NoConnection:
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetNoConnection, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                case BackgroundWorkerResultStatus.General_BadResponse:
                    GUIHelperFunctions.MessageBoxWrapper(GUIResource.NetBadResponse, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                case BackgroundWorkerResultStatus.SignUp_Failed:

                    // Builds one "- message" line per matching Status entry. For username_already_exists
                    // plus email_already_exists, the text becomes "\r\n- <name exists>\r\n- <email
                    // exists>\r\n" once the leading line break is added below. Duplicate entries
                    // repeat their line.
                    String sReasons = String.Empty;

                    List<ACSDataExchange> oDataList = (e.Result as BackgroundWorkerResult).Value as List<ACSDataExchange>;
                    if (oDataList != null)
                    {
                        foreach (ACSDataExchange aData in oDataList)
                        {
                            if (aData.DataType == NetComDataType.Status && aData.Status == NetComStatus.username_already_exists)
                                sReasons = sReasons + "- " + GUIResource.NetRegisterFailedUNameExists + "\r\n";
                            if (aData.DataType == NetComDataType.Status && aData.Status == NetComStatus.email_already_exists)
                                sReasons = sReasons + "- " + GUIResource.NetRegisterFailedEmailExists + "\r\n";
                            if (aData.DataType == NetComDataType.Status && aData.Status == NetComStatus.email_not_compatible)
                                sReasons = sReasons + "- " + GUIResource.NetRegisterFailedEmailNotComp + "\r\n";
                            if (aData.DataType == NetComDataType.Status && aData.Status == NetComStatus.username_not_compatible)
                                sReasons = sReasons + "- " + GUIResource.NetRegisterFailedUNameNotComp + "\r\n";
                            if (aData.DataType == NetComDataType.Status && aData.Status == NetComStatus.password_not_compatible)
                                sReasons = sReasons + "- " + GUIResource.NetRegisterFailedPassNotComp + "\r\n";
                        }
                    }

                    String sReasonText = String.Empty;
                    // With no recognized reason entries, the plain failure text is shown.
                    // Otherwise the leading line break places the first "- " line on its own row.
                    if (sReasons == String.Empty)
                        sReasonText = GUIResource.NetRegisterFailed;
                    else
                    {
                        sReasons = "\r\n" + sReasons;
                        // The collected reason lines are inserted into the NetRegisterFailedReason
                        // resource text through FormatHelper.
                        sReasonText = HelperFunctions.FormatHelper(GUIResource.NetRegisterFailedReason, sReasons);
                    }

                    GUIHelperFunctions.MessageBoxWrapper(sReasonText, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;

                // Setting RegistrationCompleted disables SignUp through CanSignUp. Clearing
                // IsNewUser then enables the sign-in path.
                case BackgroundWorkerResultStatus.Success:

                    //all fine, close the registration window
                    RegistrationCompleted = true;
                    IsNewUser = false; //after a succesfull registration it have to be switched to another state

                    SecurityFunctions.FirstStart(true);
                    UserDataStorage.SetRegistrationTime();
                    break;

                // These statuses show nothing and go straight to the credential handling below.
                case BackgroundWorkerResultStatus.General_Error:
                default:
                    break;
            }

            // Reads the checkbox control directly rather than the CacheCredentials property. A
            // failed removal is ignored here, and the handler ends either way.
            if (CacheCredentialsCheckBox.IsChecked == true)
                UserDataStorage.CacheUserCredentials(UserName, Password);
            else
            {
                try { UserDataStorage.RemoveCachedCredentials(); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Resets the panel each time it is loaded. Unregistered users get the sign-up form.
        /// Registered users with a stored user name and password are signed in automatically.
        /// </summary>
        private void LoginRegistration_Loaded(object sender, RoutedEventArgs e)
        {
            // Going from the initial false to true raises the notification. It does not remove
            // stored credentials, because only the false branch of the setter does that.
            CacheCredentials = true;
            IsLoggedIn = false;
            IsInProgress = false;

            // A direct cast, so hosting this control in a window that is not a MainWindow throws
            // InvalidCastException. A control without a window yields null.
            _parentWindow = (MainWindow) Window.GetWindow(this);
            if (IsRegistered == false)
            {
                IsNewUser = true;
                return;
            }

            String sUser, sPass;
            // Automatic sign-in happens only when both stored values are non-empty. Assigning them
            // through the properties also clears any stored server errors for those fields.
            UserDataStorage.GetUserCredentials(out sUser, out sPass);

            if (!String.IsNullOrEmpty(sUser) && !String.IsNullOrEmpty(sPass))
            {
                UserName = sUser;
                Password = sPass;
                SignIn();
            }
        }

        /// <summary>
        /// Both PasswordBoxes are read on every change, because their contents are copied into the
        /// properties here rather than bound.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            Password = PasswordTextBox.Password;
            PasswordConfirmation = PasswordConfirmationTextBox.Password;
        }

        /// <summary>
        /// Runs the enabled sign command when Return is pressed in a text box. Other keys are
        /// ignored.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e == null)
                return;
            if (e.Key != Key.Return && e.Key != Key.Return)
                return;
            // CanSignUp requires IsNewUser to be true and CanSignIn requires it to be false, so at
            // most one of the two commands runs.
            if (CanSignUp == true)
                SignUpCommand.Execute(null);
            else if (CanSignIn == true)
                SignInCommand.Execute(null);
        }

        /// <summary>
        /// Sets IsInProgress before the session check so that the commands are disabled at once.
        /// Starts the sign-in worker unless a session already exists.
        /// </summary>
        private void SignIn()
        {
            IsInProgress = true;

            //if a valid session exists already, sign out instead
            if (_controller.NetAuthenticationCheck())
            {
                SignOut();
                // The sign-out path does not start a worker, so no completion handler will clear
                // the flag; it is cleared here instead.
                IsInProgress = false;
                return;
            }

            // Switches the license area to its busy state. SendSignInDataCompleted switches it
            // back with an empty user name.
            _parentWindow.UpdateLicenseArea(true, "");

            BackgroundWorker oWorker = new BackgroundWorker();
            oWorker.DoWork += new DoWorkEventHandler(SendSignInData);
            oWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SendSignInDataCompleted);
            // ReportProgress throws InvalidOperationException unless WorkerReportsProgress is
            // true, and both worker methods call it to deliver field errors.
            oWorker.WorkerReportsProgress = true;
            oWorker.ProgressChanged += new ProgressChangedEventHandler(NetworkErrorHandler);

            // The order of this array is the contract with SendSignInData, which reads index 0 as
            // the user name and index 1 as the password.
            Object[] oParams = new Object[] { UserName, Password };
            oWorker.RunWorkerAsync(oParams);
        }

        /// <summary>
        /// Clears the controller's authentication and the login flag, then shows the license area
        /// with no user name.
        /// </summary>
        private void SignOut()
        {
            _controller.NetResetAuthentication();
            IsLoggedIn = false;
            _parentWindow.UpdateLicenseArea(false, String.Empty);
        }

        /// <summary>
        /// Builds and starts the registration worker. SendRegisterData reads the argument array by
        /// position, so the field order must not change.
        /// </summary>
        private void SignUp()
        {
            BackgroundWorker oWorker = new BackgroundWorker();
            oWorker.DoWork += new DoWorkEventHandler(SendRegisterData);
            oWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SendRegisterDataCompleted);
            oWorker.WorkerReportsProgress = true;
            oWorker.ProgressChanged += new ProgressChangedEventHandler(NetworkErrorHandler);

            // IsInProgress is set before the worker starts, so SignUpCommand is disabled while the
            // request runs.
            Object[] oParams = new Object[] { UserName, Password, EMailAddress, FirstName, LastName, GetNewsletter };
            IsInProgress = true;
            oWorker.RunWorkerAsync(oParams);
        }

        #region Validation

        /// <summary>
        /// Validates username with following rules
        /// Max 64 characters
        /// Letters, numbers, hyphens('-'), underscores('_'), spaces(' '), or dots('.')
        /// </summary>
        /// <param name="sUserName"></param>
        /// <returns>true, if username matches the above rules</returns>
        private bool ValidateUserName(string sUserName)
        {
            // Whitespace-only input counts as empty, for example "   ". The indexer has already
            // rejected characters above 255, so this method only checks length and the pattern.
            if (((sUserName == null) || (sUserName.Trim() == String.Empty)))
                return false;

            // The limit is inclusive: a name of exactly MaxUserInputLen characters passes.
            if (sUserName.Length > GUIConstants.MaxUserInputLen)
                return false;

            // The pattern needs at least one character, and every character must be a space, a
            // letter, a digit, an underscore, a dot or a hyphen. "john.doe-1" matches, while
            // "john@doe" fails because of "@". Since \w also covers Latin-1 letters, "René"
            // matches.
            if (Regex.IsMatch(sUserName, @"^[ \w.-]{1}[ \w.-]*$", RegexOptions.IgnoreCase) == true)
                return true;
            else
                return false;
        }

        private bool ValidatePassword(string sPassword)
        {
            if ((sPassword == null) || (sPassword.Trim() == String.Empty))
                return false;

            if (sPassword.Length > GUIConstants.MaxUserInputLen)
                return false;

            // After the blank and length checks, this accepts any text unless a line feed appears
            // before the last character. "ab\ncd" fails, while "abc\n" passes because $ may match
            // before a final line feed.
            if (Regex.IsMatch(sPassword, @"^.{1}.*$", RegexOptions.IgnoreCase) == true)
                return true;
            else
                return false;
        }

        /// <summary>
        /// An exact, case-sensitive comparison. A null on either side counts as a mismatch.
        /// </summary>
        private bool ValidatePasswordConfirmation(string sPassword, string sPasswordConfirmation)
        {
            if (sPassword == null || sPasswordConfirmation == null)
                return false;

            return sPassword == sPasswordConfirmation;
        }

        private bool ValidateEMailAddress(string sEMailAddress)
        {
            if ((sEMailAddress == null) || (sEMailAddress.Trim() == String.Empty))
                return false;

            if (sEMailAddress.Length > GUIConstants.MaxUserInputLen)
                return false;

            if (Regex.IsMatch(sEMailAddress, @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]+$", RegexOptions.IgnoreCase) == true)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Names have no character pattern. Only blank input and the length limit are rejected, so
        /// "O'Neil" passes.
        /// </summary>
        private bool ValidateFirstName(string firstName)
        {
            if ((firstName == null) || (firstName.Trim() == String.Empty))
                return false;

            // MaxLength = 64
            if (firstName.Length > GUIConstants.MaxUserInputLen)
                return false;

            return true;
        }

        /// <summary>
        /// Uses the same rules as ValidateFirstName: it rejects blank input and input longer than
        /// MaxUserInputLen.
        /// </summary>
        private bool ValidateLastName(string lastName)
        {
            if ((lastName == null) || (lastName.Trim() == String.Empty))
                return false;

            if (lastName.Length > GUIConstants.MaxUserInputLen)
                return false;

            return true;
        }

        #endregion

        #region Commands
        /// <summary>
        /// Each command is created on first access and then reused. The can-execute lambdas read
        /// CanSignUp and CanSignIn when WPF queries them, for example after
        /// InvalidateRequerySuggested.
        /// </summary>
        private RelayCommand _signUpCommand;
        public System.Windows.Input.ICommand SignUpCommand
        {
            get
            {
                if (_signUpCommand == null)
                    _signUpCommand = new RelayCommand((param) => SignUp(), (param) => this.CanSignUp);
                return _signUpCommand;
            }
        }

        private RelayCommand _signInCommand;
        public System.Windows.Input.ICommand SignInCommand
        {
            get
            {
                if (_signInCommand == null)
                    _signInCommand = new RelayCommand((param) => SignIn(), (param) => this.CanSignIn);
                return _signInCommand;
            }
        }

        /// <summary>
        /// Has no can-execute delegate. Its enabled state comes from ManageAccount_CanExecute where
        /// a routed binding uses it.
        /// </summary>
        private RelayCommand _manageAccountCommand;
        public System.Windows.Input.ICommand ManageAccountCommand
        {
            get
            {
                if (_manageAccountCommand == null)
                    _manageAccountCommand = new RelayCommand((param) => ManageAccount());
                return _manageAccountCommand;
            }
        }

        private RelayCommand _showBenefitsCommand;
        public System.Windows.Input.ICommand ShowBenefitsCommand
        {
            get
            {
                if (_showBenefitsCommand == null)
                    _showBenefitsCommand = new RelayCommand((param) => ShowBenefits());
                return _showBenefitsCommand;
            }
        }

        /// <summary>
        /// True only when all six fields pass the indexer, no registration has completed or is
        /// running, and the panel is in new-user mode. A stored server error on any field keeps it
        /// false until that field is edited.
        /// </summary>
        private bool CanSignUp
        {
            get
            {
                if (this["UserName"] != null ||
                    this["Password"] != null ||
                    this["PasswordConfirmation"] != null ||
                    this["FirstName"] != null ||
                    this["LastName"] != null ||
                    this["EMailAddress"] != null ||
                    this.RegistrationCompleted == true ||
                    this.IsInProgress == true ||
                    this.IsNewUser == false)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Checks only UserName and Password, so errors left on the registration-only fields do not
        /// block signing in.
        /// </summary>
        private bool CanSignIn
        {
            get
            {
                if (this["UserName"] != null ||
                    this["Password"] != null ||
                    this.IsInProgress == true ||
                    this.IsNewUser == true)
                    return false;

                return true;
            }
        }

        // Commands
        private void ManageAccount()
        {
            try
            {
                // Opens the account URL through the shell's default handler. If no handler can
                // start, Win32Exception is thrown and a message box shows the URL instead.
                Process.Start(GUIResource.LoginRegistrationManageOnlineURL);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.BrowserStartFailed,GUIResource.LoginRegistrationManageOnlineURL), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ShowBenefits()
        {
            try
            {
                Process.Start(GUIResource.LoginRegistrationBenefitsOnlineURL);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.BrowserStartFailed, GUIResource.LoginRegistrationBenefitsOnlineURL), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Enables the routed command only for registered users. Marking the event handled stops it
        /// from travelling further up the element tree.
        /// </summary>
        private void ManageAccount_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;

            if(IsRegistered == false)
                e.CanExecute = false;

            e.Handled = true;
        }
        #endregion
        #region Input validation
        /// <summary>
        /// True when any character is outside the 0–255 range. For example, "Zoë" (ë is 235) is
        /// false and "Ł" (321) is true. Any throws ArgumentNullException on null input, which is
        /// why the indexer checks IsNullOrEmpty first.
        /// </summary>
        public bool DoesStringContainUnicodeCharacter(string sString)
        {
            if (sString.Any(cChar => cChar > 255))
                return true;

            return false;
        }
        #endregion 

        /// <summary>
        /// Returns no object-level error. All validation runs per property through the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// IDataErrorInfo entry point that WPF calls for each bound property. It returns null when
        /// the value is valid or the name is unknown, and returns an error text otherwise.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                String sMsg = null;

                // A stored server error takes precedence and hides the local checks until the
                // property's setter removes it.
                if (ErrorMessages.ContainsKey(columnName))
                    sMsg = ErrorMessages[columnName];
                else
                {

                    // For each field, the checks run in the same order: empty, then a character
                    // above 255, then the field's rule. The first match decides the message.
                    switch (columnName)
                    {
                        case "UserName":
                            if (String.IsNullOrEmpty(UserName))
                                sMsg = GUIResource.LoginRegistrationUserNameEmpty;
                            else if  (DoesStringContainUnicodeCharacter(UserName))
                                sMsg = GUIResource.LoginRegistrationUnicodeCharacterExist;
                            else if (!ValidateUserName(UserName))
                                sMsg = GUIResource.LoginRegistrationUserNameIsInvalid;
                            break;
                        case "Password":
                            if (String.IsNullOrEmpty(Password))
                                sMsg = GUIResource.LoginRegistrationPasswordEmpty;
                            else if (DoesStringContainUnicodeCharacter(Password))
                                sMsg = GUIResource.LoginRegistrationUnicodeCharacterExist;
                            else if (!ValidatePassword(Password))
                                sMsg = GUIResource.LoginRegistrationPasswordIsInvalid;
                            break;
                        // A mismatch with Password reports the same text as an invalid password.
                        case "PasswordConfirmation":
                            if (String.IsNullOrEmpty(PasswordConfirmation))
                                sMsg = GUIResource.LoginRegistrationPasswordConfirmationEmpty;
                            else if (DoesStringContainUnicodeCharacter(PasswordConfirmation))
                                sMsg = GUIResource.LoginRegistrationUnicodeCharacterExist;
                            else if (!ValidatePasswordConfirmation(Password, PasswordConfirmation))
                                sMsg = GUIResource.LoginRegistrationPasswordIsInvalid;
                            break;
                        case "FirstName":
                            if (String.IsNullOrEmpty(FirstName))
                                sMsg = GUIResource.LoginRegistrationFirstNameEmpty;
                            else if (DoesStringContainUnicodeCharacter(FirstName))
                                sMsg = GUIResource.LoginRegistrationUnicodeCharacterExist;
                            else if (!ValidateFirstName(FirstName))
                                sMsg = GUIResource.LoginRegistrationFirstNameIsInvalid;
                            break;
                        case "LastName":
                            if (String.IsNullOrEmpty(LastName))
                                sMsg = GUIResource.LoginRegistrationLastNameEmpty;
                            else if (DoesStringContainUnicodeCharacter(LastName))
                                sMsg = GUIResource.LoginRegistrationUnicodeCharacterExist;
                            else if (!ValidateLastName(LastName))
                                sMsg = GUIResource.LoginRegistrationLastNameIsInvalid;
                            break;
                        case "EMailAddress":
                            if (String.IsNullOrEmpty(EMailAddress))
                                sMsg = GUIResource.LoginRegistrationEmailEmpty;
                            else if (DoesStringContainUnicodeCharacter(EMailAddress))
                                sMsg = GUIResource.LoginRegistrationUnicodeCharacterExist;
                            else if (!ValidateEMailAddress(EMailAddress))
                                sMsg = GUIResource.LoginRegistrationEMailAddressIsInvalid;
                            break;
                        // Names not listed here, including any other bound property, have no
                        // error.
                        default:
                            break;
                    }
                }

                return sMsg;
            }
        }
    }
}
