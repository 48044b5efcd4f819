#region Using directives

using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using pririvo.GUI.Helper;
using pririvo.GUI.Enums;
using pririvo.GUI.Controller;
using pririvo.GUI.Resources;
using pririvo.GUI.Model;
using MainFunctions;

#endregion

namespace pririvo.GUI
{
    /// <summary>
    /// Interaktionslogik für OnlineACSUpdatesDialog.xaml
    /// </summary>
    public partial class OnlineACSUpdatesDialog : Window
    {

        #region fields

        private readonly GuiController _controller;
        private List<ACSAppID> lApps;
        private bool _SignedIn;
        private bool _CanceledDialog;

        #endregion //fields

        // Properties
        #region properties

        public string WindowTitleCaption
        {
            get { return GUIResource.ACSOnlineUpdateWindowTitle; }
        }

        public OnlineACSUpdate _OnlineUpdate
        {
            get { return OnlineUpdate; }
            set { OnlineUpdate = value; }
        }

        public bool SignedIn
        {
            get
            {
                // Without a controller the dialog treats the user as signed out. Otherwise every
                // read asks the controller again.
                if (_controller == null)
                    return false;
                return _controller.NetAuthenticationCheck();
            }
            set { _SignedIn = value; }
        }

        public bool CanceledDialog
        {
            get { return _CanceledDialog; }
            set { _CanceledDialog = value; }
        }

        #endregion //properties

        // Constructor

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref = "OnlineACSUpdatesDialog" /> class.
        /// </summary>
        public OnlineACSUpdatesDialog(Window owner, bool bUpdateACS)
        {
            // Defaults to canceled, so closing from the title bar reports a canceled dialog.
            CanceledDialog = true;
            Owner = owner;
            _controller = GuiController.CurrentController;
            // Must run before the OnlineUpdate element is used, because InitializeComponent
            // creates the named elements.
            InitializeComponent();
            App.SetToolTipEnabled(this, GeneralSettings.CurrentGeneralSettings.ToolTipsEnabled);
            App.SetToolTipEnabled(OnlineUpdate, GeneralSettings.CurrentGeneralSettings.ToolTipsEnabled);
        }

        #endregion //constructor

        // Methods

        #region methods

        /// <summary>
        /// Initializes the OnlineUpdate control and the buttons
        /// </summary>
        public void Init(ObservableCollection<AppData> oColl)
        {
            OnlineUpdate.Init(oColl);

            // When signed out, only the sign-in button is shown and the selection buttons stay
            // disabled.
            if (!SignedIn)
            {
                OnlineUpdateSignInButton.Visibility = Visibility.Visible;
                OnlineUpdateDownloadButton.Visibility = Visibility.Collapsed;
                OnlineUpdate.SignInHeader = true;
                BtnSelectAll.IsEnabled = false;
                SelectNone.IsEnabled = false;
            }
            else
            {
                OnlineUpdateSignInButton.Visibility = Visibility.Collapsed;
                OnlineUpdateDownloadButton.Visibility = Visibility.Visible;
                OnlineUpdate.IsEnabled = true;
                OnlineUpdate.SignInHeader = false;
                BtnSelectAll.IsEnabled = true;
                SelectNone.IsEnabled = true;
                // Without a list (manual update) the newer ACS are asked from the service, as the
                // update timer does in "ask" mode.
                if (oColl == null)
                {
                    var bw = new BackgroundWorker();
                    bw.DoWork += GetACSList;
                    bw.RunWorkerCompleted += GetACSListCompleted;
                    bw.RunWorkerAsync();
                }
            }
        }

        #endregion //methods

        // Event handlers

        #region event-handlers

        private void OnlineUpdateSignInButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes as not canceled, so the caller can tell sign-in apart from Cancel.
            CanceledDialog = false;
            Close();
        }

        /// <summary>
        /// Handles the Click event of the OKButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before anything else so every close from here on reports the dialog as not
            // canceled.
            CanceledDialog = false;
            lApps = new List<ACSAppID>();
            foreach (AppData data in OnlineUpdate.AppDataCollection)
            {
                if (data.IsSelected)
                {
                    lApps.Add(new ACSAppID(data.GUID.ToString(), data.Revision, data.TimeStamp));
                }                
            }
            // With nothing selected the dialog just closes, and no download starts.
            if (lApps.Count == 0)
            {
                // No apps selected //      
                Close();
                return;
            }
            // Every button, Cancel included, stays disabled while the worker runs. That keeps
            // another click from replacing lApps while the worker reads it.
            EnableButtons(false);
            var bw = new BackgroundWorker();
            bw.DoWork += SendGetACSData;
            bw.RunWorkerCompleted += SendGetACSDataCompleted;
            bw.WorkerSupportsCancellation = true;
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Backgroundworkermethod to send get acs data request
        /// </summary>
        private void SendGetACSData(object sender, DoWorkEventArgs e)
        {
            if ((sender as BackgroundWorker).CancellationPending)
                return;

            // Returning here leaves e.Result null.
            if (lApps == null || lApps.Count == 0) return;

            var result = new BackgroundWorkerResult();
            result.Value = new List<ACSDataExchange>();
            // NetGetACSFiles fills this list in place. The same reference is read back from
            // e.Result in SendGetACSDataCompleted.
            e.Result = result;

            try
            {
                _controller.NetGetACSFiles(sender as BackgroundWorker, lApps, (List<ACSDataExchange>)result.Value);
            }
            catch (OperationCanceledException)
            {
                e.Cancel = true;
                result.Status = BackgroundWorkerResultStatus.General_CanceledByUser;
                throw;
            }
            catch (Exception)
            {
                result.Status = BackgroundWorkerResultStatus.General_Error;
                throw;
            }

            // The status becomes Success only if the call returned without throwing.
            result.Status = BackgroundWorkerResultStatus.Success;
        }

        /// <summary>
        /// Backgroundworkermethod to get the ACS newer than the local library
        /// </summary>
        private void GetACSList(object sender, DoWorkEventArgs e)
        {
            var result = new BackgroundWorkerResult();
            result.Value = new List<ACSDataExchange>();
            e.Result = result;
            _controller.StartUpdate(sender as BackgroundWorker, pririvo.MainFunctions.UpdateTypeFlags.ACSData, false, result);
        }

        /// <summary>
        /// Shows the list got by GetACSList; after an error or without newer ACS it stays empty
        /// </summary>
        private void GetACSListCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null || (e.Result as BackgroundWorkerResult).Status != BackgroundWorkerResultStatus.Update_NewACSUpdate)
                return;
            OnlineUpdate.Init((((e.Result as BackgroundWorkerResult).Value as List<ACSDataExchange>)[0].Data as AppCollection).AppData);
        }

        /// <summary>
        /// BackgroundWorker result method 
        /// </summary>
        private void SendGetACSDataCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Re-enabled first so every return path below leaves the dialog usable again.
            EnableButtons(true);
            // If cancellation was requested, nothing is stored and the dialog stays open.
            if ((sender as BackgroundWorker).CancellationPending)
                return;

            // Checked before e.Result is read, because reading Result on a worker that threw
            // raises an exception. The error becomes the status that SendGetACSData gave it, so
            // its message is shown below and the dialog stays open with its buttons re-enabled.
            var result = (e.Error == null) ? e.Result as BackgroundWorkerResult : new BackgroundWorkerResult
            {
                Status = (e.Error is OperationCanceledException) ? BackgroundWorkerResultStatus.General_CanceledByUser : BackgroundWorkerResultStatus.General_Error
            };
            if(result == null)
            {
                throw new ArgumentNullException("e.Result");
            }

            // Any status other than the two listed, including Success, is handled as a successful
            // download.
            switch(result.Status)
            {
                case BackgroundWorkerResultStatus.Success:
                default:
                
                    // A Value that isn't a list closes the dialog without storing anything.
                    var lACS = result.Value as List<ACSDataExchange>;
                    if(lACS == null)
                    {
                        Close();
                        return;
                    }
                    // RunWorkerCompleted runs on the UI thread, so storing and closing happen
                    // there.
                    _controller.StoreDownloadedACS(lACS);
                    Close();
                    break;

                case BackgroundWorkerResultStatus.General_CanceledByUser:
                    GUIHelperFunctions.MessageBoxWrapper(
                        GUIResource.NetThreadCanceled, "Profile Migrator", MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    break;

                case BackgroundWorkerResultStatus.General_Error:
                    GUIHelperFunctions.MessageBoxWrapper(
                        GUIResource.NetGetACSFilesFailed, "Profile Migrator", MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    break;
			}
		}

		private void EnableButtons(Boolean bEnable)
		{
			BtnSelectAll.IsEnabled = bEnable;
			SelectNone.IsEnabled = bEnable;
			OnlineUpdateDownloadButton.IsEnabled = bEnable;
			OnlineUpdateSignInButton.IsEnabled = bEnable;
			btnCancel.IsEnabled = bEnable;
		}

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CanceledDialog = true;
            Close();
        }

        /// <summary>
        /// Button selects all
        /// </summary>
        private void BtnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (AppData data in OnlineUpdate.AppDataCollection)
            {
                data.IsSelected = true;                
            }
        }

        /// <summary>
        /// Button selects none
        /// </summary>
        private void SelectNone_Click(object sender, RoutedEventArgs e)
        {
            foreach (AppData data in OnlineUpdate.AppDataCollection)
            {
                data.IsSelected = false;
            }
        }

        /// <summary>
        /// Handles the SourceInitialized event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // SourceInitialized is the first point where the window has a native handle.
            GUIHelperFunctions.HideMinimizeAndMaximizeButtons(this);
        }

        #endregion //event-handlers
    }
}
