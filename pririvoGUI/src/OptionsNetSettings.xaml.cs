/*
 * A WPF options page for the network update settings: an update interval and two update-setting
 * values. The constructor copies these from the current general settings into private fields and
 * makes the control its own binding source. Edits stay in those fields until Save writes them
 * back. Two buttons run update checks after an online check: the ACS one opens the parent window's
 * update dialog, and the PM one runs the controller's update on a BackgroundWorker and reports the
 * outcome when it completes. Init must be called before the ACS button is used.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using MainFunctions;
using pririvo.MainFunctions;

namespace pririvo.GUI
{
    /// <summary>
    /// Interaktionslogik für OptionsNetSettings.xaml
    /// </summary>
    public partial class OptionsNetSettings : UserControl, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Taken from CurrentController once, in the constructor, and used later by StopUpdater and
        /// the PM background update.
        /// </summary>
        private GUI.Controller.GuiController _controller;

        private Enums.UpdateSetting _acsUpdate;
        private Enums.UpdateSetting _pmUpdate;
        private uint _updateInterval;
        /// <summary>
        /// Set only by Init. BtnUpdateACSNow_Click dereferences it, so Init must run before that
        /// button is clicked.
        /// </summary>
        private MainWindow _parentWindow;

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Bindings look properties up by this string, so each setter must pass its property's
        /// exact name. When nothing is subscribed, no event is raised.
        /// </summary>
        public void NotifyPropertyChanged(string info)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each setter stores the value and notifies the binding, but nothing reaches the shared
        /// settings until Save is called.
        /// </summary>
        public Enums.UpdateSetting ACSUpdate
        {
            get { return _acsUpdate; }
            set 
            { 
                _acsUpdate = value; 
                this.NotifyPropertyChanged("ACSUpdate"); 
            }
        }

        public Enums.UpdateSetting PMUpdate
        {
            get { return _pmUpdate; }
            set 
            { 
                _pmUpdate = value;
                this.NotifyPropertyChanged("PMUpdate"); 
            }
        }

        public uint UpdateInterval
        {
            get { return _updateInterval; }
            set 
            { 
                _updateInterval = value;
                this.NotifyPropertyChanged("UpdateInterval"); 
            }
        }

        /// <summary>
        /// Set to true once a PM check finishes with a result and the user has answered the message
        /// box.
        /// </summary>
        private bool _UpdateCheckPM;
        public bool UpdateCheckPMDone
        {
            get { return _UpdateCheckPM; }
            set
            {
                _UpdateCheckPM = value;
                this.NotifyPropertyChanged("UpdateCheckPMDone");
            }
        }

        private bool _UpdateCheckACS;
        public bool UpdateCheckACSDone
        {
            get { return _UpdateCheckACS; }
            set
            {
                _UpdateCheckACS = value;
                this.NotifyPropertyChanged("UpdateCheckACSDone");
            }
        }


        #endregion

        #region Constructors

        public OptionsNetSettings()
        {
            _controller = GUI.Controller.GuiController.CurrentController;
            // Makes the XAML bind to this control's own properties.
            this.DataContext = this;

            // Runs before InitializeComponent so the bindings see the loaded values when they are
            // first evaluated.
            InitFields(GeneralSettings.CurrentGeneralSettings);

            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the backing fields directly, so no PropertyChanged is raised. Any call after the
        /// bindings exist must be followed by a target refresh, as btnResetOptions_Click does.
        /// </summary>
        private void InitFields(GeneralSettings oSettings)
		{
			_updateInterval = oSettings.NetworkSettings.UpdateInterval;
            _acsUpdate = oSettings.NetworkSettings.ACSUpdate;
            _pmUpdate = oSettings.NetworkSettings.PMUpdate;
        }

		#endregion

        #region Controller called methods

        /// <summary>
        /// Updates the current settings object items based on user entries.
        /// To be called when the user press on 'OK'.
        /// </summary>
        public void Save()
        {
            // Copies the local values back. If the page closes without Save, the settings object
            // keeps its previous values.
            GUI.Controller.GuiController.CurrentGeneralSettings.NetworkSettings.UpdateInterval = this._updateInterval;
            GUI.Controller.GuiController.CurrentGeneralSettings.NetworkSettings.ACSUpdate = this._acsUpdate;
            GUI.Controller.GuiController.CurrentGeneralSettings.NetworkSettings.PMUpdate = this._pmUpdate;
        }

        public void Init(MainWindow oWindow) {
            _parentWindow = oWindow;
        }

        #endregion

		#region Update timer

		private void StopUpdater()
		{
			this._controller.StopUpdateTimer();
		}

		#endregion

		private void BtnUpdateACSNow_Click(object sender, RoutedEventArgs e) {
            // When the online check fails, an information box is shown and no update dialog opens.
            if (NetCom.CheckOnlineStatus(NetConstants.sOnlinePMCheck, true, NetConstants.sOnlinePMResponse) == false) {
                GUI.Helper.GUIHelperFunctions.MessageBoxWrapper(GUI.Resources.GUIResource.NoInternetConnection, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // The window hosting this control becomes the owner of the update dialog.
            _parentWindow.ShowUpdateDialog(Window.GetWindow(this));
        }

        private void BtnUpdatePMNow_Click(object sender, RoutedEventArgs e) {
            if (NetCom.CheckOnlineStatus(NetConstants.sOnlinePMCheck, true, NetConstants.sOnlinePMResponse) == false) {
                GUI.Helper.GUIHelperFunctions.MessageBoxWrapper(Window.GetWindow(this), GUI.Resources.GUIResource.NoInternetConnection, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // Disabled so a second check cannot start while one is running. PMUpdate_Completed
            // enables it again.
            this.BtnUpdatePMNow.IsEnabled = false;
            UpdateNow();
        }

        private void UpdateNow() {
            // A new worker is created for each click. DoWork runs off the UI thread, and the
            // completion handler updates controls.
            System.ComponentModel.BackgroundWorker oWorker = new System.ComponentModel.BackgroundWorker();

            oWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(PMUpdate_DoWork);
            oWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(PMUpdate_Completed);
            oWorker.WorkerSupportsCancellation = false;

            oWorker.RunWorkerAsync();
        }

        private void PMUpdate_DoWork(object sender, DoWorkEventArgs e) {
            Model.BackgroundWorkerResult oResult = new Model.BackgroundWorkerResult();
            oResult.Value = new List<ACSDataExchange>();
            // Assigned before StartUpdate, so the controller receives the same object that
            // PMUpdate_Completed reads back from e.Result.
            e.Result = oResult;

            this._controller.StartUpdate(sender as BackgroundWorker, UpdateTypeFlags.PMUpdate, true, e.Result);
        }

        private void PMUpdate_Completed(object sender, RunWorkerCompletedEventArgs e) {
            // After a failed check e.Result would throw, so it is not read; the button is usable again.
            if (e.Error != null) {
                this.BtnUpdatePMNow.IsEnabled = true;
                return;
            }
            Model.BackgroundWorkerResult oResult = e.Result as Model.BackgroundWorkerResult;
            // If the result is missing or of another type, the method returns here, leaving the
            // button disabled and UpdateCheckPMDone unchanged.
            if (oResult == null)
                return;

            // Only this status leads to the yes/no prompt. Every other status, including a failed
            // lookup, shows the not-found message.
            if (oResult.Status == GUI.Enums.BackgroundWorkerResultStatus.Update_NewPMVersion) {
                MessageBoxResult oResultMessage = GUI.Helper.GUIHelperFunctions.MessageBoxWrapper(Window.GetWindow(this), GUI.Resources.GUIResource.NetPMUpdateAvailable, "Profile Migrator", MessageBoxButton.YesNo, MessageBoxImage.Information);
                // Declining ends the check without opening anything.
                if (oResultMessage == MessageBoxResult.No) {
                    this.UpdateCheckPMDone = true;
                    this.BtnUpdatePMNow.IsEnabled = true;
                    return;
                }
                try {
                    // In this branch Value is read as a string and passed to Process.Start, which
                    // asks the shell to open it with its default handler.
                    System.Diagnostics.Process.Start(oResult.Value as string);
                }
                catch (System.ComponentModel.Win32Exception) {
                    // Show an error message if no browser could be launched
                    GUI.Helper.GUIHelperFunctions.MessageBoxWrapper(CoreFunctions.HelperFunctions.FormatHelper(GUI.Resources.GUIResource.BrowserStartFailed, new[] { (oResult.Value as string) }), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            } 
            else {
                GUI.Helper.GUIHelperFunctions.MessageBoxWrapper(Window.GetWindow(this), GUI.Resources.GUIResource.NetPMUpdateNotFound, "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Information);
            }

            // Reached after the prompt was accepted or after the not-found message.
            this.UpdateCheckPMDone = true;
            this.BtnUpdatePMNow.IsEnabled = true;
        }

		private void btnResetOptions_Click(object sender, RoutedEventArgs e)
		{
			// The defaults are applied to a copy, so the live settings stay unchanged unless Save
			// is called afterwards.
			GeneralSettings oDefaultSettings = (GeneralSettings)GeneralSettings.CurrentGeneralSettings.Clone();
			// The controller is asked to reset, on the copy, the settings selected by
			// ResetOptions.Update.
			GUI.Controller.GuiController.CurrentController.SetDefaultSettings(oDefaultSettings, GUI.Enums.ResetOptions.Update);
			InitFields(oDefaultSettings);

			// Needed because InitFields bypasses the property setters, so the controls would
			// otherwise keep showing the old values.
			GUI.Helper.GUIHelperFunctions.UpdateAllTargets(this);
		}
    }
}
