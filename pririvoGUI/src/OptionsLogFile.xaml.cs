/*
 * Shows the log-file settings (path, severity, size) as bindable properties of a WPF user control
 * that is its own data context. Values are copied from the current general settings into backing
 * fields at construction, edited through bindings that raise PropertyChanged, and written back
 * only when Save is called. Severity appears as localized resource strings, which LogLevel
 * translates to and from LogSeverities. Reset applies defaults to a cloned settings object and
 * refreshes the bindings, so the stored settings stay unchanged until Save.
 */
using pririvo.GUI.Controller;
using pririvo.GUI.Enums;
using pririvo.GUI.Helper;
using pririvo.GUI.Resources;
using pririvo.Logging;
using pririvo.MainFunctions;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace pririvo.GUI
{
	/// <summary>
	///     Interaktionslogik für OptionsLogFile.xaml
	/// </summary>
	public partial class OptionsLogFile : System.Windows.Controls.UserControl, INotifyPropertyChanged
	{
		//Private Members
		MainWindow _parentWindow;

        /// <summary>
        /// Items for the severity selector; each entry must equal one of the strings the LogLevel
        /// setter compares against, or the selection is ignored.
        /// </summary>
        ObservableCollection<string> _logLevelValues;

        private string _logfilePath;
        private LogSeverities _loglevel;
        private string _logsize;

        //public Members
        public ObservableCollection<string> LogLevelValues
        {
            get
            {
                return _logLevelValues;
            }
            set
            {
                if (value != _logLevelValues)
                {
                    _logLevelValues = value;
                    NotifyPropertyChanged("LogLevelValues");
                }
            }
        }



        public string LogLevel
        {
            get
            {
                // Error and Critical both show as the Error text, so a stored Critical level is
                // written back as Error once the setter receives that text.
                switch (_loglevel)
                {
                    case LogSeverities.Error:
                    case LogSeverities.Critical:
                        return GUIResource.AppSettingsLogLevelError;
                    case LogSeverities.Warning:
                        return GUIResource.AppSettingsLogLevelWarning;
                    case LogSeverities.Info:
                        return GUIResource.AppSettingsLogLevelInfo;
                    case LogSeverities.Verbose:
                        return GUIResource.AppSettingsLogLevelVerbose;
                    default:
                        return GUIResource.AppSettingsLogLevelNone;
                }
            }
            set
            {
                // A string matching none of the resource texts leaves _loglevel unchanged, yet the
                // change notification below is still raised.
                if (value == GUIResource.AppSettingsLogLevelNone)
                {
                    _loglevel = LogSeverities.None;
                }
                else if (value == GUIResource.AppSettingsLogLevelVerbose)
                {
                    _loglevel = LogSeverities.Verbose;
                }
                else if (value == GUIResource.AppSettingsLogLevelInfo)
                {
                    _loglevel = LogSeverities.Info;
                }
                else if (value == GUIResource.AppSettingsLogLevelWarning)
                {
                    _loglevel = LogSeverities.Warning;
                }
                else if (value == GUIResource.AppSettingsLogLevelError)
                {
                    _loglevel = LogSeverities.Error;
                }

                NotifyPropertyChanged("LogLevel");
            }
        }

        public string LogSize
        {
            get { return _logsize; }
            set
            {
                _logsize = value;
                NotifyPropertyChanged("LogSize");
            }
        }

        public string LogFilePath
        {
            get { return _logfilePath; }
            set
            {
                _logfilePath = value;
                NotifyPropertyChanged("LogFilePath");
            }
        }


		public OptionsLogFile()
		{
			LogLevelValues = new ObservableCollection<string>();
			LogLevelValues.Add(GUIResource.AppSettingsLogLevelNone);
			LogLevelValues.Add(GUIResource.AppSettingsLogLevelError);
			LogLevelValues.Add(GUIResource.AppSettingsLogLevelWarning);
			LogLevelValues.Add(GUIResource.AppSettingsLogLevelInfo);
			LogLevelValues.Add(GUIResource.AppSettingsLogLevelVerbose);

			// Fills the backing fields directly without raising PropertyChanged; this works
			// because the bindings are created afterwards by InitializeComponent and read the
			// values then.
			InitFields(GeneralSettings.CurrentGeneralSettings);

			DataContext = this;
			InitializeComponent();
		}


        private void InitFields(GeneralSettings oSettings)
        {
            // Writes fields rather than properties, so no notifications are raised; a caller that
            // runs after the bindings exist must refresh them itself, as the reset handler does.
            _logfilePath = oSettings.LogFilePath;
            _loglevel = oSettings.LogLevel;
		    // The size is kept as text so the view can bind any input; it is converted back to a
		    // number in Save.
		    _logsize = oSettings.LogSize.ToString();
        }

        public void Init(Window oWindow)
        {
            // Stays null if the given window is not a MainWindow.
            _parentWindow = oWindow as MainWindow;
        }

        public void Save()
        {
            GuiController.CurrentGeneralSettings.LogFilePath = LogFilePath;
            
			GuiController.CurrentGeneralSettings.LogLevel = _loglevel;
			
            try
			{			   
				// Text that is empty, negative or above uint.MaxValue, such as "-5" or "abc",
				// throws here and is swallowed, so the previously stored size is kept.
				uint logsize = uint.Parse(_logsize);
				GeneralSettings.CurrentGeneralSettings.LogSize = logsize;
			}
			catch {}

		}

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged!= null)
            PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        #endregion

        private void btnSelectLogFilePath_Click(object sender, RoutedEventArgs e)
        {
            string initDir = string.Empty;
            string initFile = string.Empty;

            // Splits the current path into its existing directory and file name so the dialog
            // opens where the present log file is.
            FileSystemRoutines.GetExistentPathComponent(LogFilePath, ref initDir, ref initFile);

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = initDir;
            dlg.FileName = initFile;
            dlg.Filter = GUIResource.AppSettingsDialogFilterLogFile;
            // Allows a file name that does not yet exist, so a new log file can be chosen.
            dlg.CheckFileExists = false;

            DialogResult retVal = dlg.ShowDialog();
            // Cancel or close leaves the path as it was.
            if (retVal != DialogResult.OK)
            {
                return;
            }

            LogFilePath = dlg.FileName;
        }

        

        private void btnResetOptions_Click(object sender, RoutedEventArgs e)
        {
            // Defaults are applied to a clone so the shared current settings stay untouched until
            // Save.
            GeneralSettings oCopy = (GeneralSettings)GeneralSettings.CurrentGeneralSettings.Clone();

            //Auf dem Kopie die Defaultwerte setzen.
            GuiController.CurrentController.SetDefaultSettings(oCopy, ResetOptions.LogFile);

            //Kopie an die Oberfläche weitergeben
            InitFields(oCopy);
            // Needed because InitFields raises no notifications, so the controls would keep
            // showing the old values.
            GUIHelperFunctions.UpdateAllTargets(this);
        }

        private void TbLogFilePath_LostFocus(object sender, RoutedEventArgs e)
        {
            // An emptied path box falls back to the default log file path instead of keeping an
            // empty path.
            if (string.IsNullOrEmpty(TbLogFilePath.Text))
            {
                LogFilePath = GuiController.CurrentController.GetDefaultLogFilePath();
            }
        }


    }
}
