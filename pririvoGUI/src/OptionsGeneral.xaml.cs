using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using pririvo.CoreFunctions;
using pririvo.GUI.Controller;
using pririvo.GUI.Resources;

namespace pririvo.GUI
{
	/// <summary>
	/// Interaction logic for OptionsGeneral.xaml
	/// </summary>
	public partial class OptionsGeneral : UserControl, INotifyPropertyChanged
	{
		private GuiController _controller;

		private MainWindow _parentWindow;

		/// <summary>
		/// The fields hold a working copy; the shared settings change only when Save writes them
		/// back.
		/// </summary>
		private String _localStorePath;

		private bool _confirmRemoveListViewItem;

		private bool _confirmRemoveACS;

		private bool _toolTipsEnabled;

		/// <summary>
		/// Gets or sets the ACS directory.
		/// </summary>
		/// <value>The ACS store path.</value>
		public String ACSDirectory
		{
			get
			{
				return this._localStorePath;
			}

			set
			{
				// Notifies even when the value is unchanged; the text box updates on every
				// keystroke, so each edit passes through here.
				this._localStorePath = value;

				this.NotifyPropertyChanged("ACSDirectory");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [tool tips enabled].
		/// </summary>
		/// <value><c>true</c> if [tool tips enabled]; otherwise, <c>false</c>.</value>
		public bool ToolTipsEnabled
		{
			get
			{
				return this._toolTipsEnabled;
			}

			set
			{
				this._toolTipsEnabled = value;

				this.NotifyPropertyChanged("ToolTipsEnabled");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [confirm remove list view item].
		/// </summary>
		/// <value>
		/// <c>true</c> if [confirm remove list view item]; otherwise, <c>false</c>.
		/// </value>
		public bool ConfirmRemoveListViewItem
		{
			get
			{
				return this._confirmRemoveListViewItem;
			}

			set
			{
				this._confirmRemoveListViewItem = value;

				this.NotifyPropertyChanged("ConfirmRemoveListViewItem");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [confirm remove ACS].
		/// </summary>
		/// <value><c>true</c> if [confirm remove ACS]; otherwise, <c>false</c>.</value>
		public bool ConfirmRemoveACS
		{
			get
			{
				return this._confirmRemoveACS;
			}

			set
			{
				this._confirmRemoveACS = value;

				this.NotifyPropertyChanged("ConfirmRemoveACS");
			}
		}

		/// <summary>
		/// Gets the in edit mode.
		/// </summary>
		/// <value>The in edit mode.</value>
		public bool InEditMode
		{
			get
			{
				return this._controller.InEditMode;
			}
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Notify property changed.
		/// </summary>
		/// <param name="info">The info.</param>
		public void NotifyPropertyChanged(String info)
		{
			// Invokes event
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(info));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OptionsGeneral"/> class.
		/// </summary>
		public OptionsGeneral()
		{
			this._controller = GuiController.CurrentController;
			this.InitializeComponent();

			// Binding to this control lets the values InitFields assigns reach the controls
			// through change notification.
			this.DataContext = this;

			this.InitFields(GuiController.CurrentGeneralSettings);
		}

		/// <summary>
		/// Initializes the fields.
		/// </summary>
		/// <param name="oSettings">The o settings.</param>
		private void InitFields(GeneralSettings oSettings)
		{
			this.ACSDirectory = oSettings.ACSDirectory;
			this.ToolTipsEnabled = oSettings.ToolTipsEnabled;
			this.ConfirmRemoveListViewItem = oSettings.ConfirmRemoveEntries;
			this.ConfirmRemoveACS = oSettings.ConfirmRemoveACS;
		}

		/// <summary>
		/// Stores the reference to the specified main window.
		/// </summary>
		/// <param name="oWindow">The o window.</param>
		public void Init(MainWindow oWindow)
		{
			// Save the ref on the main window
			this._parentWindow = oWindow;
		}

		/// <summary>
		/// Saves this instance.
		/// </summary>
		public void Save()
		{
			// ConfirmRemoveListViewItem is stored as ConfirmRemoveEntries; the other three names
			// match.
			GuiController.CurrentGeneralSettings.ACSDirectory = this.ACSDirectory;
			GuiController.CurrentGeneralSettings.ConfirmRemoveEntries = this.ConfirmRemoveListViewItem;
			GuiController.CurrentGeneralSettings.ConfirmRemoveACS = this.ConfirmRemoveACS;
			GuiController.CurrentGeneralSettings.ToolTipsEnabled = this.ToolTipsEnabled;
		}

		/// <summary>
		/// Handles the Click event of the btnSelectApplicationSettingsPath control.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void btnSelectApplicationSettingsPath_Click(object sender, RoutedEventArgs e)
		{
			string strPath;
			System.Windows.Forms.DialogResult dlgResult;
			// The control must be shown in a window, since FromVisual returns null otherwise; the
			// handle lets the dialog open over that window.
			IntPtr ptrHandle = ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(this)).Handle;

			strPath = String.Empty;

			// The dialog starts at the current path and returns the chosen folder through strPath.
			dlgResult = this._controller.FolderBrowserDialogWrapper(this.ACSDirectory, GUIResource.SettingsDialogHeaderApplicationSettingsPath, 
                ref strPath, ptrHandle, FileSystemFunctions.FolderSelectionNamespaces.ACSFolder);

			// Only Cancel keeps the current path; any other result replaces it with strPath.
			if (dlgResult == System.Windows.Forms.DialogResult.Cancel) {
				return;
			}

			// save 
			this.ACSDirectory = strPath;
		}

		/// <summary>
		/// Handles the Click event of the btnResetOptions control.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void btnResetOptions_Click(object sender, RoutedEventArgs e)
		{
			GeneralSettings default_settings;

			// Get default settings.
			default_settings = (GeneralSettings)GeneralSettings.CurrentGeneralSettings.Clone();
			// Defaults are applied to the object returned by Clone and then loaded into the fields
			// below.
			GuiController.CurrentController.SetDefaultSettings(default_settings, Enums.ResetOptions.GeneralSettings);

			this.InitFields(default_settings);

			// Update bindings
			Helper.GUIHelperFunctions.UpdateAllTargets(this);
		}

		/// <summary>
		/// Handles the LostFocus event of the TbACSStore control.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void TbACSStore_LostFocus(object sender, RoutedEventArgs e)
		{
			// reset to default
			if (String.IsNullOrEmpty(this.TbACSStore.Text)) {
				// An empty box falls back to the default path on leaving it; whitespace-only text
				// is kept as typed.
				this.ACSDirectory = GuiController.CurrentController.GetDefaultACSStorePath();
			}
		}
	}
}
