/*
 * A modal window owned by the main window that shows licensed, migrated and underlicensed user
 * counts together with evaluation status and progress. While a migration runs and the evaluation
 * has not expired, a background worker counts down 60 seconds, and only then does Continue become
 * available. Until then, closing is refused unless the controller reports the migration as
 * canceled, so the user must wait, buy, or cancel. The Cancel action asks the controller to stop
 * the migration and closes only if that succeeds.
 */
using System;
using pririvo.GUI.Resources;
using System.ComponentModel;
using pririvo.GUI.Commands;
using System.Windows.Input;
using System.Diagnostics;
using pririvo.GUI.Controller;
using System.Windows;
using pririvo.GUI.Helper;
using pririvo.CoreFunctions;
using pririvo.Licensing;
using System.Threading;
using System.Windows.Controls;

namespace pririvo.GUI
{
    /// <summary>
    /// Interaction logic for UnderlicensedWindow.xaml
    /// </summary>
    public partial class UnderlicensedWindow : Window, INotifyPropertyChanged
    {
        #region Variables

        private bool _migrationRunning;
        /// <summary>
        /// Gates both the Continue command and window closing; set once the countdown ends, or on
        /// load when no migration is running.
        /// </summary>
        private bool _canContinue;
        private bool _evaluationKey;
        private bool _evaluationExpired;
        private bool _evaluationPeriodValid;
        /// <summary>
        /// Holds the remaining countdown seconds as text, updated once per second from the worker's
        /// progress reports.
        /// </summary>
        private String _count;
        private int _daysLeftInEvaluationPeriod;
        private int _daysInEvaluationPeriod;
        private double _evaluationProgress;
        private String _evaluationExpiredPeriod;
        private bool _isUnderlicensed;

        #region Commands
        private RelayCommand _continueCommand = null;
        private RelayCommand _buyCommand = null;
        private RelayCommand _cancelCommand = null;
        private RelayCommand _tellAFriendCommand = null;
        #endregion

        #endregion

        #region Properties

        public String EvaluationExpiredPeriod
        {
            get { return _evaluationExpiredPeriod; }
            set
            {
                _evaluationExpiredPeriod = value;
                NotifyPropertyChanged("EvaluationExpiredPeriod");
            }
        }
        
        public int DaysLeftInEvaluationPeriod
        {
            get { return _daysLeftInEvaluationPeriod; }
            set
            {
                _daysLeftInEvaluationPeriod = value;
                NotifyPropertyChanged("DaysLeftInEvaluationPeriod");
            }
        }

        public int DaysInEvaluationPeriod
        {
            get { return _daysInEvaluationPeriod; }
            set
            {
                _daysInEvaluationPeriod = value;
                NotifyPropertyChanged("DaysInEvaluationPeriod");
            }
        }

        public double EvaluationProgress
        {
            get { return _evaluationProgress; }
            set
            {
                _evaluationProgress = value;
                NotifyPropertyChanged("EvaluationProgress");
            }
        }

        public String UnderlicensedMessage
        {
            // Formats the message with 60, the same value the countdown starts from.
            get { return HelperFunctions.FormatHelper(GUIResource.UnderlicensedMessage, 60); }
        }

        public String EvaluationExpiredMessage
        {
            get { return GUIResource.EvaluationExpired; }
        }

        public bool EvaluationPeriodValid
        {
            get { return _evaluationPeriodValid; }
            set
            {
                _evaluationPeriodValid = value;
                NotifyPropertyChanged("EvaluationPeriodValid");
            }
        }

        public bool EvaluationExpired
        {
            get { return _evaluationExpired; }
            set
            {
                _evaluationExpired = value;
                NotifyPropertyChanged("EvaluationExpired");
            }
        }

        public String Count
        {
            get { return _count; }
            set
            {
                _count = value;
                NotifyPropertyChanged("Count");
            }
        }

        public String LicensedUserMigrations
        {
            get { return PMLicensingComponent.Instance.NumOfLicensedUsers.ToString(); }
        }

        public String AlreadyMigrated
        {
            get { return PMLicensingComponent.MigratedUsers.NumberofMigratedAndMigratingUsers.ToString(); }
        }

        public String UnderlicensedUsers
        {
            // Migrated and migrating users minus licensed users, for example 75 - 50 gives "25";
            // it can be negative when fewer users are migrated than licensed.
            get { return (PMLicensingComponent.MigratedUsers.NumberofMigratedAndMigratingUsers - PMLicensingComponent.Instance.NumOfLicensedUsers).ToString(); }
        }

        public bool MigrationRunning
        {
            get { return _migrationRunning; }
            set
            {
                _migrationRunning = value;
                NotifyPropertyChanged("MigrationRunning");
            }
        }

        public bool EvaluationKey
        {
            get { return _evaluationKey; }
            set
            {
                _evaluationKey = value;
                NotifyPropertyChanged("EvaluationKey");
            }
        }

        public bool IsUnderlicensed
        {
            get { return _isUnderlicensed; }
            set
            {
                _isUnderlicensed = value;
                NotifyPropertyChanged("IsUnderlicensed");
            }
        }

        #region Commands

        public ICommand ContinueCommand
        {
            get
            {
                if(_continueCommand == null)
                    _continueCommand = new RelayCommand(param => this.Close(), param => this._canContinue);
                return _continueCommand;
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

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                    _cancelCommand = new RelayCommand(param => this.Cancel());
                return _cancelCommand;
            }
        }

        public ICommand TellAFriendCommand
        {
            get
            {
                if (_tellAFriendCommand == null)
                    _tellAFriendCommand = new RelayCommand(param => this.TellAFriend());
                return _tellAFriendCommand;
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

        public UnderlicensedWindow()
        {
        }

        /// <summary>
        /// owner must not be null, because its Title is read. With an expired evaluation,
        /// EvaluationKey and EvaluationPeriodValid are both false. With an unexpired one, both follow
        /// bEvalKey.
        /// </summary>
        public UnderlicensedWindow(Window owner, bool bMigration, bool bEvalKey, bool bEvalExpired)
        {
            this.DataContext = this;
            // DataContext is set first so the bindings created by InitializeComponent resolve
            // against this window.
            InitializeComponent();
            MigrationRunning = bMigration;
            EvaluationExpired = bEvalExpired;
            EvaluationPeriodValid = bEvalKey && !bEvalExpired;
            EvaluationKey = bEvalExpired ? false : bEvalKey;
            _canContinue = false;

            this.Owner = owner;
            // Copies the owner's title, so owner must be a real window, as the constructor comment
            // says.
            this.Title = owner.Title;

            DaysLeftInEvaluationPeriod = GuiController.CurrentController.LicensingComponent.EvaluationDaysLeft();
            // Fraction of the evaluation already used: with 30 maximum days and 10 left this is
            // (30 - 10) / 30, about 0.67. Because the division is done in double, a zero maximum
            // gives NaN or infinity rather than throwing.
            EvaluationProgress = (double)(GuiController.CurrentController.LicensingComponent.MaxEvaluationDays() - DaysLeftInEvaluationPeriod) / (double)GuiController.CurrentController.LicensingComponent.MaxEvaluationDays();

            // The help document is resolved relative to the application's startup folder.
            this.EvaluationStatusHelpText.Source = new Uri(System.Windows.Forms.Application.StartupPath + @"\" + GUIResource.HelpEvaluationStatus);
        }

        #endregion

        #region Event handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a running migration there is nothing to wait for, so Continue is enabled at
            // once.
            if (!MigrationRunning)
            {
                _canContinue = true;
                return;
            }

            // With an expired evaluation no countdown starts and _canContinue stays false, so the
            // window can only close through a canceled migration.
            if (EvaluationExpired)
                return;

            BackgroundWorker worker = new BackgroundWorker();

            worker.WorkerReportsProgress = true;
            worker.DoWork += new DoWorkEventHandler(StartCountDown);
            worker.ProgressChanged += new ProgressChangedEventHandler(
                delegate(object oSender, ProgressChangedEventArgs ev)
                {
                    // ProgressPercentage carries the remaining seconds here, not a percentage.
                    UpdateCountDownProgress(ev.ProgressPercentage);
                }
                );
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(CountDownEnded);
            worker.RunWorkerAsync();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is refused while Continue is not yet allowed, unless the controller reports
            // the migration as canceled.
            if (!_canContinue && !GuiController.CurrentController.MigrationCanceled)
                e.Cancel = true;
        }

        #endregion

        #region Responses

        private void Cancel()
        {
            // Closes only if the controller reports that the migration was stopped; otherwise the
            // window stays open.
            bool result = GuiController.CurrentController.StopMigration();
            if (result)
                Close();
        }

        private void Buy()
        {
            try
            {
                Process.Start("http://www.vendor.example/pm/shop");
            }
            catch (Win32Exception)
            {
                GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.BrowserStartFailed, "http://www.vendor.example/pm/shop"),
                    "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void TellAFriend()
        {
            try
            {
                Process.Start("http://www.vendor.example/pm/tellafriend");
            }
            catch (Win32Exception)
            {
                GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.BrowserStartFailed, "http://www.vendor.example/pm/tellafriend"),
                    "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void StartCountDown(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            if(worker == null)
                return;

            // Reports 60 immediately and then one lower value per second down to 0, so about 60
            // seconds pass and 61 reports are made.
            int count = 60;

            // ReportProgress raises ProgressChanged on the thread that started the worker, so
            // Count is updated on the UI thread.
            worker.ReportProgress(count);
            do
            {
                Thread.Sleep(1000);
                count--;
                worker.ReportProgress(count);
            } while(count != 0);
        }

        private void UpdateCountDownProgress(int percentProgress)
        {
            Count = percentProgress.ToString();
        }

        private void CountDownEnded(object sender, RunWorkerCompletedEventArgs e)
        {
            _canContinue = true;
            // Makes WPF query the commands' can-execute state again, so the Continue button
            // becomes enabled without further user input.
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion
        #endregion
    }
}
