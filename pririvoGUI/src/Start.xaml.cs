/*
 * Runs the start page of the migration GUI. It builds a list of pre-migration checks from the
 * controller's project data, runs those checks on a background worker, and then runs the migration
 * on another worker while it shows progress and timing statistics. FillSummaryList turns each
 * source, target setting, default-profile path and application config into a TargetSummaryData
 * entry that carries a check delegate, and CheckPrerequisitesStart calls Check on every entry off
 * the UI thread. Starting a migration first reruns those checks and asks for confirmation if any
 * entry is not Ok. It then starts MigrationStart together with a statistics worker that raises
 * PropertyChanged for the timing properties once a second until m_dProgressOfCurrentMigration
 * reaches 1.0. The shared _bgWorker field holds whichever worker was started last, and button
 * state goes through SetButtonStatus and SetPreconditionStatus, which need the _parentWindow that
 * the Loaded handler sets.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using pririvo.MainFunctions;
using System.Net;
using System.ComponentModel;
using System.Threading;
using pririvo.GUI.Controller;
using pririvo.CoreFunctions;
using System.DirectoryServices.ActiveDirectory;
using pririvo.GUI.Enums;
using pririvo.GUI.Resources;
using System.Windows.Controls.Primitives;
using pririvo.GUI.Helper;
using pririvo.GUI.Model;

namespace pririvo.GUI
{
    /// <summary>
    /// Interaktionslogik für Start.xaml
    /// </summary>
    public partial class Start : UserControl, INotifyPropertyChanged
    {
        #region members

        // controller
        private readonly GuiController _controller = null;

        // parent window
        private MainWindow _parentWindow = null;

        // target summary listview array
        private string _migrationStatusMsg = string.Empty;
        /// <summary>
        /// Rebuilt from scratch by each FillSummaryList call. Each entry's check delegate reads
        /// project data live when it runs, but the display text was captured when the entry was
        /// built.
        /// </summary>
        private ObservableCollection<TargetSummaryData> _targetSummary;
        /// <summary>
        /// Shared by the prerequisite check and the migration, and replaced on every start, so
        /// IsMigrationRunning reports on whichever worker was started last.
        /// </summary>
        private BackgroundWorker _bgWorker;
        /// <summary>
        /// Migration progress as a fraction from 0.0 to 1.0. 0.0 means no data yet, and 1.0 is set
        /// by MigrationCompleted. It also ends the statistics loop in
        /// PeriodicallyUpdateMigrationStatistics.
        /// </summary>
        private double m_dProgressOfCurrentMigration;
        /// <summary>
        /// Holds the last elapsed time computed while the migration ran, so the display stays fixed
        /// at that value once progress reaches 1.0.
        /// </summary>
        private String _elapsedMigrationTime;
        /// <summary>
        /// Set to DateTime.Now just before the migration worker starts, and put back to MinValue by
        /// Reset(true).
        /// </summary>
        private DateTime _migrationStartTime = DateTime.MinValue;

        #endregion

        #region constructors

        /// <summary>
        /// Reset runs before InitializeComponent, so at that point the named XAML controls are
        /// still null; Reset guards lstStartSummary and PbMigrationStatus for this. Setting
        /// DataContext to this lets the XAML bind directly to the properties below.
        /// </summary>
        public Start()
        {
            // controller
            _controller = GuiController.CurrentController;
            // Stays null until UserControl_Loaded finds the hosting MainWindow.
            // SetPreconditionStatus dereferences it, so the buttons must not be used before
            // Loaded.
            _parentWindow = null;

            // init scenario gui
            Reset(true);

            // bind gui to this class
            this.DataContext = this;

            // draw gui
            InitializeComponent();
        }

        #endregion

        #region public functions

        /// <summary>
        /// The result depends on the progress fraction. At 1.0 or above it returns the value cached
        /// during the run, at 0.0 it returns the no-data text, and otherwise it measures from
        /// _migrationStartTime to now.
        /// </summary>
        public string ElapsedMigrationTime
        {
            // The getter has a side effect: each read during a run overwrites
            // _elapsedMigrationTime, and that value is what stays frozen after completion.
            get
            {
                if( m_dProgressOfCurrentMigration >= 1.0 )
                {
                    // Migration is over. Return final elapsed migration time
                    return _elapsedMigrationTime;
                }
                else if( m_dProgressOfCurrentMigration == 0.0 )
                {
                    // Progress 0.0 covers both "never started" and "started but no progress
                    // reported yet".
                    return GUIResource.MigrationTimeNoData;
                }
                else
                {
                    // migration is not complete yet.
                    _elapsedMigrationTime = GetTimeString( new TimeSpan( ( DateTime.Now.Ticks - _migrationStartTime.Ticks ) ) );
                    // For example, a start 95 seconds ago gives a TimeSpan of 95 s, which
                    // GetTimeString formats as "00:01:35".
                    return _elapsedMigrationTime;
                }
            }
        }

        /// <summary>
        /// Estimates the remaining time by assuming the rest of the work proceeds at the same rate
        /// as the work already done.
        /// </summary>
        public string RemainingMigrationTime
        {
            // The order of the checks matters: no data at 0.0, zero at exactly 1.0, and too little
            // data below 0.1. Only then is the estimate computed.
            get
            {
                if( m_dProgressOfCurrentMigration == 0.0 )
                {
                    // Shares the no-data text with ElapsedMigrationTime, so both fields read the
                    // same before the first progress report.
                    return GUIResource.MigrationTimeNoData;
                }
                // An exact 1.0 comparison works here because MigrationCompleted assigns the
                // literal 1.0, and a 100 percent report divides to exactly 1.0.
                if( m_dProgressOfCurrentMigration == 1.0 )
                {
                    // A zero TimeSpan formats as "00:00:00".
                    return GetTimeString( new TimeSpan( 0 ) );
                }

                // m_dProgressOfCurrentMigration is somewhere in between. return estimate:
                // worktime/workload = total time / total workload
                if( m_dProgressOfCurrentMigration < 0.1 )
                {
                    // Filter borderline values
                    return GUIResource.RemainingMigrationTimeNotEnoughData;
                }
                else
                {
                    // The remaining time is elapsed × (1 − p) / p. For example, 120 s elapsed at p
                    // = 0.25 gives 120 × 0.75 / 0.25 = 360 s, shown as "00:06:00". The result is
                    // truncated to whole ticks by the long cast.
                    return
                       GetTimeString( new
                           TimeSpan(
                               (long)
                               ( ( DateTime.Now.Ticks - _migrationStartTime.Ticks ) * ( ( 1.0 - m_dProgressOfCurrentMigration ) / m_dProgressOfCurrentMigration ) ) ) );
                }
            }
        }

        /// <summary>
        /// Returns the largest per-profile duration recorded by Migrator in
        /// SuccessfulMigrationTickCounts. The values are treated as TimeSpan ticks.
        /// </summary>
        public string LongestProfileMigrationTime
        {
            // The statistics worker reads this every second while the migrator adds to the list,
            // so the list is scanned only while holding its mutex.
            get
            {
                // The try block makes the finally release run on both the empty-list return and
                // the normal return.
                try
                {
                    // Blocks until the migrator side releases the mutex. A long hold there delays
                    // the getter and the binding that asked for it.
                    Migrator.Instance.SuccessfulMigrationTickCountsMutex.WaitOne();

                    // With no successful profiles there is no maximum, so it returns the no-data
                    // text instead of formatting long.MinValue.
                    if( Migrator.Instance.SuccessfulMigrationTickCounts.Count == 0 )
                    {
                        return GUIResource.MigrationTimeNoData;
                    }
                    // Starting from long.MinValue means the first element always replaces it. The
                    // list is known to be non-empty here.
                    long longest = long.MinValue;
                    // A linear scan for the maximum. For example, ticks {3s, 9s, 5s} yield 9 s.
                    foreach( long tickcount in Migrator.Instance.SuccessfulMigrationTickCounts )
                    {
                        if( tickcount > longest )
                        {
                            longest = tickcount;
                        }
                    }
                    // The maximum tick count becomes a TimeSpan and then an hh:mm:ss string.
                    return GetTimeString( new TimeSpan( longest ) );
                }
                finally
                {
                    // Released on every path, including the empty-list return inside the try.
                    Migrator.Instance.SuccessfulMigrationTickCountsMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Mirrors LongestProfileMigrationTime but finds the minimum, under the same mutex.
        /// </summary>
        public string ShortestProfileMigrationTime
        {
            // Returns the smallest duration in SuccessfulMigrationTickCounts, or the no-data text
            // when the list is empty.
            get
            {
                // The try/finally pairs every WaitOne with a ReleaseMutex.
                try
                {
                    // The mutex must be held while the collection is enumerated, because the
                    // migrator may append to it concurrently.
                    Migrator.Instance.SuccessfulMigrationTickCountsMutex.WaitOne();
                    // The empty case returns early, so long.MaxValue never reaches GetTimeString.
                    if( Migrator.Instance.SuccessfulMigrationTickCounts.Count == 0 )
                    {
                        return GUIResource.MigrationTimeNoData;
                    }
                    // Seeded with long.MaxValue so the first recorded value always wins.
                    long shortest = long.MaxValue;
                    // For example, ticks {3s, 9s, 5s} yield 3 s.
                    foreach( long tickcount in Migrator.Instance.SuccessfulMigrationTickCounts )
                    {
                        if( tickcount < shortest )
                        {
                            shortest = tickcount;
                        }
                    }
                    // The minimum is formatted the same way as the other statistics.
                    return GetTimeString( new TimeSpan( shortest ) );
                }
                finally
                {
                    // Released on both return paths.
                    Migrator.Instance.SuccessfulMigrationTickCountsMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Mean duration of the successfully migrated profiles, computed under the same mutex as
        /// the other statistics.
        /// </summary>
        public string AverageProfileMigrationTime
        {
            // Sums and counts in a single pass so the list is enumerated only once while locked.
            get
            {
                // The try/finally guarantees the mutex is released after the division and
                // formatting.
                try
                {
                    // Taken before the Count check so the count and the enumeration see the same
                    // list.
                    Migrator.Instance.SuccessfulMigrationTickCountsMutex.WaitOne();

                    // An empty list would make nr_of_profiles zero, so it returns the no-data text
                    // before the division.
                    if( Migrator.Instance.SuccessfulMigrationTickCounts.Count == 0 )
                    {
                        return GUIResource.MigrationTimeNoData;
                    }
                    // The running total in ticks.
                    long timesum = 0;
                    // Counted during the loop rather than taken from Count. It equals Count
                    // because the list cannot change while the mutex is held.
                    int nr_of_profiles = 0;
                    // For example, 10 s, 20 s and 33 s sum to 63 s over 3 profiles.
                    foreach( long tickcount in Migrator.Instance.SuccessfulMigrationTickCounts )
                    {
                        // Adds this profile's ticks to the total.
                        timesum += tickcount;
                        // One more profile contributes to the mean.
                        nr_of_profiles++;
                    }
                    // Integer division truncates to whole ticks. With the example above, 63 s / 3
                    // = 21 s, formatted as "00:00:21".
                    return GetTimeString( new TimeSpan( timesum / nr_of_profiles ) );
                }
                finally
                {
                    // Released even if the formatting throws.
                    Migrator.Instance.SuccessfulMigrationTickCountsMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The item source for the summary list. Reset raises its change notification itself
        /// because FillSummaryList assigns the backing field directly.
        /// </summary>
        public ObservableCollection<TargetSummaryData> TargetSummaryValues
        {
            // Returns the collection that FillSummaryList most recently built.
            get { return _targetSummary; }
            // Only a different collection instance raises the notification. Changing items inside
            // the same collection does not.
            set
            {
                // Reference comparison, so reassigning the same instance is a no-op.
                if( value != _targetSummary )
                {
                    // The new collection replaces the old one.
                    _targetSummary = value;
                    // The name must match the property name exactly for the binding to refresh.
                    NotifyPropertyChanged( "TargetSummaryValues" );
                }
            }
        }

        /// <summary>
        /// A status line fed from the UserState of migration progress reports and cleared by
        /// Reset(true).
        /// </summary>
        public string MigrationStatusMsg
        {
            // Returns the last status text set.
            get { return _migrationStatusMsg; }
            // Raises PropertyChanged only when the text actually differs.
            set
            {
                // String equality, so repeating the same message does not refresh the binding.
                if( value != _migrationStatusMsg )
                {
                    // The new text is stored before listeners are told.
                    _migrationStatusMsg = value;
                    // The listener reads the new value back through the getter.
                    NotifyPropertyChanged( "MigrationStatusMsg" );
                }
            }
        }

        #endregion

        #region public properties

        /// <summary>
        /// Builds one summary line with totals per status, or a fixed text when no list exists yet.
        /// </summary>
        public string SummaryCountTotal
        {
            // Counting is done on every read, so the text always matches the current statuses of
            // the entries.
            get
            {
                // The list is null only if Reset has not built it, which can happen when
                // PrerequisitesChecked was already true at construction.
                if( TargetSummaryValues == null )
                {
                    // The no-items text stands in for all counts.
                    return GUIResource.StartSummaryStatusCountNoItems;
                }
                // Passes resource label and count pairs in a fixed order: total, Unchecked, Error,
                // Warning, Ok. Each count is a separate LINQ pass over the collection.
                return HelperFunctions.FormatHelper( GUIResource.StartSummaryStatusCountTotal, TargetSummaryValues.Count(), GUIResource.StartSummaryStatusUnchecked, TargetSummaryValues.Count( o => o.Status == SummaryStatus.Unchecked ), GUIResource.StartSummaryStatusError, TargetSummaryValues.Count( o => o.Status == SummaryStatus.Error ), GUIResource.StartSummaryStatusWarning, TargetSummaryValues.Count( o => o.Status == SummaryStatus.Warning ), GUIResource.StartSummaryStatusOk, TargetSummaryValues.Count( o => o.Status == SummaryStatus.Ok ) );
            }
        }

        /// <summary>
        /// Forwards directly to the project's target profile properties, so edits here change the
        /// project data with no copy in this class.
        /// </summary>
        public string PreScript
        {
            // Returns the stored pre-script value.
            get { return _controller.ProjectData.TargetProfileProperties.PreScript; }
            // Writes straight into the project data, with no change notification from this class.
            set { _controller.ProjectData.TargetProfileProperties.PreScript = value; }
        }

        /// <summary>
        /// Forwards to the project data like PreScript.
        /// </summary>
        public string PostScript
        {
            // Returns the stored post-script value.
            get { return _controller.ProjectData.TargetProfileProperties.PostScript; }
            // The value is stored without validation or notification.
            set { _controller.ProjectData.TargetProfileProperties.PostScript = value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns true when migration thread is running. Otherwise false.
        /// </summary>
        /// <returns>bool</returns>
        public bool IsMigrationRunning()
        {
            // Before any worker has been created there is nothing running.
            if( _bgWorker == null )
            {
                // No worker exists yet, so nothing is running.
                return false;
            }
            // Also true while a prerequisite check runs, because that check uses the same field.
            return _bgWorker.IsBusy;
        }

        /// <summary>
        /// True restores the idle layout, with the start icon shown and the project controls
        /// enabled. False shows the stop icon and locks the project controls for a running
        /// migration.
        /// </summary>
        private void SetButtonStatus( bool bShowStartButton )
        {
            // Start controls and project buttons share one enabled state, so they are switched
            // together.
            SetPreconditionStatus( bShowStartButton );
            // The stop icon is enabled exactly when the start icon is not.
            rctIconStopMigration.IsEnabled = !bShowStartButton;
            // Visibility is toggled separately from IsEnabled, and Hidden keeps the layout space
            // so the two icons occupy the same slot.
            if( !bShowStartButton )
            {
                // The migration is running, so the stop icon is shown.
                rctIconStopMigration.Visibility = Visibility.Visible;
                // Hidden, not Collapsed, so the surrounding layout does not shift.
                rctIconStartMigration.Visibility = Visibility.Hidden;
            }
            else
            {
                // Idle, so the stop icon is hidden.
                rctIconStopMigration.Visibility = Visibility.Hidden;
                // The start icon comes back.
                rctIconStartMigration.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Locks or unlocks everything that could change the project or restart work: the parent
        /// window's project buttons, the options button, the check button and the start icon.
        /// </summary>
        private void SetPreconditionStatus( bool bEnabled )
        {
            // Throws if called before UserControl_Loaded has set _parentWindow.
            _parentWindow.btnProjSave.IsEnabled = bEnabled;
            // Save-as is disabled together with save.
            _parentWindow.btnProjSaveAs.IsEnabled = bEnabled;
            // Loading is disabled while work runs.
            _parentWindow.btnProjLoad.IsEnabled = bEnabled;
            // A new project is also blocked.
            _parentWindow.btnProjNew.IsEnabled = bEnabled;
            // Options follow the same state.
            _parentWindow.btnOptions.IsEnabled = bEnabled;
            // Prevents a second check from starting on the shared _bgWorker.
            btnCheckPrerequisites.IsEnabled = bEnabled;
            // The start icon is disabled here too. SetButtonStatus also changes its visibility.
            rctIconStartMigration.IsEnabled = bEnabled;
        }

        /// <summary>
        /// init scenario gui
        /// </summary>
        public void Reset( bool resetMigrationTime )
        {
            // target summary
            if( !_controller.PrerequisitesChecked )
            {
                // The list is rebuilt only while prerequisites are unchecked, so a finished check
                // keeps its statuses when the tab is shown again.
                FillSummaryList();
                // Null during the constructor call, which happens before InitializeComponent.
                if( lstStartSummary != null )
                {
                    // The entries are not observable, so the view is refreshed explicitly.
                    lstStartSummary.Items.Refresh();
                    // Pushes the bound values of this control to the view.
                    GUIHelperFunctions.UpdateAllTargets( this );
                }
                // Needed because FillSummaryList replaced the backing field without going through
                // the setter.
                NotifyPropertyChanged( "TargetSummaryValues" );
            }
            // False when called from the visibility handler, which keeps statistics from a
            // previous run visible.
            if( resetMigrationTime )
            {
                // Clears the status line.
                MigrationStatusMsg = string.Empty;
                // Null during the constructor.
                if( PbMigrationStatus != null )
                {
                    // A zero-length animation to 0 overrides any earlier animation value
                    // immediately. Setting Value directly would be hidden by a still-active
                    // animation.
                    PbMigrationStatus.BeginAnimation( RangeBase.ValueProperty, new DoubleAnimation( 0, new Duration( TimeSpan.FromMilliseconds( 0 ) ) ), HandoffBehavior.Compose );
                }
                // Clears the migrator's list of successful per-profile durations.
                Migrator.Instance.SuccessfulMigrationTickCounts.Clear();
                // Puts the timing properties back into their no-data state.
                m_dProgressOfCurrentMigration = 0.0;
                // Marks the start time as unset.
                _migrationStartTime = DateTime.MinValue;

                // Force total update
                GUIHelperFunctions.UpdateAllTargets( this );
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Builds the entries in a fixed order: domain membership, sources, target settings,
        /// default-profile paths, bitness, then applications. Each entry gets a display text
        /// computed now and a delegate that computes the checked status later.
        /// </summary>
        private void FillSummaryList()
        {
            // Both help strings are captured by the delegates below, so they keep the text chosen
            // at build time.
            string sConflictHandlingHelp;
            // Holds the bitness help text chosen at build time.
            string sTargetBitnessHelp;


            // create target summary listview array
            _targetSummary = new ObservableCollection<TargetSummaryData>();
            // The host name is resolved once while the list is built. The check itself asks for
            // the current domain and maps any exception to Error.
            _targetSummary.Add( new TargetSummaryData( SummaryDataType.Sources, SummaryStatus.Unchecked, GUIResource.StartSummaryDomainMembership, HelperFunctions.FormatHelper( GUIResource.StartSummaryDomainMachine, Dns.GetHostEntry( "localhost" ).HostName ), "DialogSource", delegate( out string msg )
                {
                    // Looking up the current domain throws when the machine is not in a domain,
                    // which is what makes the catch the failure path.
                    try
                    {
                        // Succeeds only on a domain-joined machine.
                        string sDomainName = Domain.GetCurrentDomain().Name;
                        // The domain name is shown in the Ok message.
                        msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryDomainMembershipOK, sDomainName );
                        // Membership confirmed.
                        return SummaryStatus.Ok;
                    }
                    catch
                    {
                        // A catch with no type turns every failure, not just "no domain", into the
                        // same message.
                        msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryDomainMembershipFailed );
                        // The failure is reported as an Error entry.
                        return SummaryStatus.Error;
                    }
                } ) );

            // list all sources
            if( _controller.ProjectData.SourceProfileProperties.GetSourceItems().Count == 0 )
            {
                // A placeholder entry makes an empty source list visible as an Error in the
                // summary.
                _targetSummary.Add( new TargetSummaryData( SummaryDataType.Sources, SummaryStatus.Unchecked, GUIResource.StartSummarySourceItem, GUIResource.StartSummaryNoSources, "DialogSource", delegate( out string msg )
                    {
                        // The same text appears as both display text and check message.
                        msg = GUIResource.StartSummaryNoSources;
                        // Always Error. An empty source list cannot pass.
                        return SummaryStatus.Error;
                    } ) );
            }
            else
            {
                // One entry per source. Each delegate captures its own oCurrent, because the
                // foreach variable is fresh on every iteration.
                foreach( SourceItemWrapper oCurrent in _controller.ProjectData.SourceProfileProperties.GetSourceItems() )
                {
                    // The display text is the source path.
                    _targetSummary.Add( new TargetSummaryData( SummaryDataType.Sources, SummaryStatus.Unchecked, GUIResource.StartSummarySourceItem, oCurrent.Path, "DialogSource", delegate( out string msg )
                        {
                            // Zero profiles only gives a Warning. Having profiles is Ok, unless
                            // the path is the default profile directory.
                            if( oCurrent.Profiles.Count > 0 )
                            {
                                // The default-profile test runs only when the path is set, so an
                                // empty default path never marks a source as Error here.
                                if( ( !String.IsNullOrEmpty( _controller.ProjectData.TargetProfileProperties.DefaultProfilePath ) ) && ( FileSystemRoutines.DoPathsPointToSameDir( _controller.ProjectData.TargetProfileProperties.DefaultProfilePath, oCurrent.Path ) ) )
                                {
                                    // Both paths appear in the message so the user can see the
                                    // overlap.
                                    msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryDefaultProfileAsSource, _controller.ProjectData.TargetProfileProperties.DefaultProfilePath, oCurrent.Path );
                                    // A source pointing at the default profile directory is an
                                    // Error.
                                    return SummaryStatus.Error;
                                }
                                // Includes the number of profiles found under the source.
                                msg = HelperFunctions.FormatHelper( GUIResource.StartSummarySourceItemOk, oCurrent.Path, oCurrent.Profiles.Count );
                                // The source has profiles and is not the default profile.
                                return SummaryStatus.Ok;
                            }
                            else
                            {
                                // No profiles found, so a warning names the path.
                                msg = HelperFunctions.FormatHelper( GUIResource.StartSummarySourceItemWarning, oCurrent.Path );
                                // A Warning, not an Error, so starting asks for confirmation
                                // instead of being blocked.
                                return SummaryStatus.Warning;
                            }
                        } ) );
                }
            }

            // target profile path same as source
            _targetSummary.Add( new TargetSummaryData( SummaryDataType.Target, SummaryStatus.Unchecked, GUIResource.StartTargetProfilePathSameAsSource, BooleanToActivity( _controller.ProjectData.TargetProfileProperties.UseSamePath ), "FieldTargetProfilePathSameAsSource", delegate( out string msg )
                {
                    // Read inside the delegate, so the check sees the current project data even if
                    // the entry was built earlier.
                    string sTargetPath = _controller.ProjectData.TargetProfileProperties.TargetPath;
                    // With a separate target path, that path must be set. When the source path is
                    // reused, the conflict handling only picks the message, and the entry is Ok
                    // unless the handling is uninitialized, which throws.
                    if( !_controller.ProjectData.TargetProfileProperties.UseSamePath )
                    {
                        // With a separate target path the path must be set.
                        if( String.IsNullOrEmpty( sTargetPath ) )
                        {
                            // Missing target path.
                            msg = GUIResource.StartSummaryTargetProfilePathEmpty;
                            // Reported as an Error.
                            return SummaryStatus.Error;
                        }
                        else
                        {
                            // Shows the configured path.
                            msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryTargetProfilePathSet, sTargetPath );
                            // The path is set.
                            return SummaryStatus.Ok;
                        }
                    }
                    else
                    {
                        // Each known conflict mode only picks the message for this entry.
                        switch( _controller.ProjectData.TargetProfileProperties.ConflictHandling )
                        {
                            // Overwrite mode.
                            case ConstProfiles.ConflictHandling.Overwrite:
                                // Text for overwrite.
                                msg = GUIResource.StartSummaryTargetProfilePathEmptyOverwrite;
                                // Leaves the switch and returns Ok.
                                break;

                            // Rename mode.
                            case ConstProfiles.ConflictHandling.Rename:
                                // Text for rename.
                                msg = GUIResource.StartSummaryTargetProfilePathEmptyRename;
                                // Leaves the switch and returns Ok.
                                break;

                            // Skip mode.
                            case ConstProfiles.ConflictHandling.Skip:
                                // Text for skip.
                                msg = GUIResource.StartSummaryTargetProfilePathEmptySkip;
                                // Leaves the switch and returns Ok.
                                break;

                            // uninitialized falls through into default.
                            case ConstProfiles.ConflictHandling.uninitialized:
                            // Any value not listed above also throws.
                            default:
                                // The exception leaves the delegate inside Check, which runs on
                                // the worker thread.
                                throw new System.ArgumentException( "m_eConflictHandling" );
                        }
                        // Reached only after one of the three known modes set msg.
                        return SummaryStatus.Ok;
                    }
                } ) );

            // target profile path
            {
                // Used only for display. The check delegate reads TargetPath again when it runs.
                string sTargetPath = _controller.ProjectData.TargetProfileProperties.TargetPath;
                // An empty target path is shown as the empty-path resource text instead of a blank
                // cell.
                if( string.IsNullOrEmpty( sTargetPath ) )
                {
                    // Only the display text is replaced. The project data stays empty.
                    sTargetPath = GUIResource.StartSummaryTargetProfilePathEmpty;
                }
                // Display text comes from the path computed above. The check reads TargetPath
                // again at run time.
                _targetSummary.Add( new TargetSummaryData( SummaryDataType.Target, SummaryStatus.Unchecked, GUIResource.StartTargetProfilePath, sTargetPath, "FieldTargetProfile", delegate( out string msg )
                {
                    // The current path, read when the check runs.
                    string sPath = _controller.ProjectData.TargetProfileProperties.TargetPath;

                    // PPA
                    if( _controller.ProjectData.TargetProfileProperties.UseSamePath )
                    {
                        // When the source path is reused, an empty target path is the expected
                        // setup.
                        if( string.IsNullOrEmpty( sPath ) )
                        {
                            // Empty is fine when source paths are reused.
                            msg = GUIResource.StartSummaryTargetPathEmptyUseSourcePath;
                            // Ok.
                            return SummaryStatus.Ok;
                        }
                        else
                        {
                            // A set target path alongside "use same path" gets a warning message.
                            msg = GUIResource.StartSummaryTargetPathSetWithUseSourcePath;
                            // Only a Warning, so the run can proceed after confirmation.
                            return SummaryStatus.Warning;
                        }
                    }

                    // PPM
                    if( string.IsNullOrEmpty( sPath ) )
                    {
                        // A separate target needs a path.
                        msg = GUIResource.StartSummaryTargetProfilePathEmpty;
                        // Reported as an Error.
                        return SummaryStatus.Error;
                    }
                    // The target may not be the default profile directory. The test only runs when
                    // a default path is set.
                    if( ( !String.IsNullOrEmpty( _controller.ProjectData.TargetProfileProperties.DefaultProfilePath ) ) && ( FileSystemRoutines.DoPathsPointToSameDir( _controller.ProjectData.TargetProfileProperties.DefaultProfilePath, sPath ) ) )
                    {
                        // Names both paths.
                        msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryDefaultProfileAsTarget, _controller.ProjectData.TargetProfileProperties.DefaultProfilePath, sPath );
                        // Target overlaps the default profile, so Error.
                        return SummaryStatus.Error;
                    }
                    // Permission checks run only after the path tests pass, so they are never
                    // given an empty path.
                    if( !_controller.CheckWritePermissionsOnDirectory( sPath ) )
                    {
                        // No write access to the target.
                        msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryTargetProfilePathNoWritePermission, sPath );
                        // Reported as an Error.
                        return SummaryStatus.Error;
                    }
                    // The TargetUPM flag is passed along, so the owner check can depend on the
                    // target profile mode.
                    if( !_controller.CheckSetOwnerPermissionsOnDirectory( sPath, _controller.ProjectData.TargetProfileProperties.TargetUPM ) )
                    {
                        // Owner cannot be set on the target.
                        msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryTargetProfilePathNoSetOwnerPermissions, sPath );
                        // Reported as an Error.
                        return SummaryStatus.Error;
                    }
                    // All target checks passed.
                    msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryTargetProfilePathSet, sPath );
                    // Ok.
                    return SummaryStatus.Ok;
                } ) );
                // Informational entry that is always Ok. It shows the update-user flag as enabled
                // or disabled text.
                _targetSummary.Add( new TargetSummaryData( SummaryDataType.Target, SummaryStatus.Unchecked, GUIResource.ProfilesUpdateUser, BooleanToActivity( _controller.ProjectData.TargetProfileProperties.UpdateUser ), "FieldTargetTargetUserObject", delegate( out string msg )
                {
                    // The message is built from the flag's value when the check runs.
                    msg = GUIResource.ProfilesUpdateUser + ": " + BooleanToActivity( _controller.ProjectData.TargetProfileProperties.UpdateUser );
                    // Always Ok.
                    return SummaryStatus.Ok;
                } ) );
                // A Warning only when the source path is reused together with TargetUPM. Otherwise
                // it just reports the flag.
                _targetSummary.Add( new TargetSummaryData( SummaryDataType.Target, SummaryStatus.Unchecked, GUIResource.ProfilesTargetUPM, BooleanToActivity( _controller.ProjectData.TargetProfileProperties.TargetUPM ), "FieldTargetTargetUPMProfile", delegate( out string msg )
                {
                    // Both flags must be set for the warning branch.
                    if( _controller.ProjectData.TargetProfileProperties.UseSamePath && _controller.ProjectData.TargetProfileProperties.TargetUPM )
                    {
                        // Base text, extended below by the conflict mode.
                        msg = GUIResource.ProfilesTargetUPMUseSourcePath;
                        // The conflict mode appends its own suffix to msg.
                        switch( _controller.ProjectData.TargetProfileProperties.ConflictHandling )
                        {
                            // Overwrite mode.
                            case ConstProfiles.ConflictHandling.Overwrite:
                                // Appends the overwrite suffix.
                                msg += GUIResource.StartSummaryTargetUPMOverwrite;
                                // Leaves the switch.
                                break;

                            // Rename mode.
                            case ConstProfiles.ConflictHandling.Rename:
                                // Appends the rename suffix.
                                msg += GUIResource.StartSummaryTargetUPMRename;
                                // Leaves the switch.
                                break;

                            // Skip mode.
                            case ConstProfiles.ConflictHandling.Skip:
                                // Appends the skip suffix.
                                msg += GUIResource.StartSummaryTargetUPMSkip;
                                // Leaves the switch.
                                break;

                            // uninitialized falls through into default.
                            case ConstProfiles.ConflictHandling.uninitialized:
                            // Any other value throws as well.
                            default:
                                // The exception leaves the check running on the worker.
                                throw new System.ArgumentException( "m_eConflictHandling" );
                        }
                        // The combination is allowed but flagged as a Warning.
                        return SummaryStatus.Warning;
                    }

                    // Otherwise the entry just reports the flag.
                    msg = GUIResource.ProfilesTargetUPM + ": " + BooleanToActivity( _controller.ProjectData.TargetProfileProperties.TargetUPM );
                    // Ok.
                    return SummaryStatus.Ok;
                } ) );
                // Whether this entry exists is decided when the list is built, so toggling
                // TargetUPM afterwards only takes effect after a rebuild.
                if( !_controller.ProjectData.TargetProfileProperties.TargetUPM )
                {
                    // Shows the do-not-set-owner flag, with a warning when it is enabled.
                    _targetSummary.Add( new TargetSummaryData( SummaryDataType.Target, SummaryStatus.Unchecked, GUIResource.ProfilesDoNotSetProfileOwner, BooleanToActivity( _controller.ProjectData.TargetProfileProperties.DoNotSetOwner ), "FieldProfilesDoNotSetOwner", delegate( out string msg )
                    {
                        // Enabling the option produces a Warning, not an Error.
                        if( _controller.ProjectData.TargetProfileProperties.DoNotSetOwner )
                        {
                            // Warning text.
                            msg = GUIResource.ProfilesDoNotSetOwnerSelectedWarning;
                            // Reported as a Warning.
                            return SummaryStatus.Warning;
                        }
                        // Flag off, so the entry just reports it.
                        msg = GUIResource.ProfilesDoNotSetProfileOwner + ": " + BooleanToActivity( _controller.ProjectData.TargetProfileProperties.DoNotSetOwner );
                        // Ok.
                        return SummaryStatus.Ok;
                    } ) );
                }
                // The conflict text is fixed when the list is built, and the check delegate below
                // reuses it, so a later change does not show until a rebuild. uninitialized shows the
                // Skip text here, while the check delegates above throw for it.
                switch( _controller.ProjectData.TargetProfileProperties.ConflictHandling )
                {
                    // Overwrite mode.
                    case ConstProfiles.ConflictHandling.Overwrite:
                        // Help text for overwrite.
                        sConflictHandlingHelp = GUIResource.TargetConflictHandlingOverwrite;
                        // Leaves the switch.
                        break;

                    // Rename mode.
                    case ConstProfiles.ConflictHandling.Rename:
                        // Help text for rename.
                        sConflictHandlingHelp = GUIResource.TargetConflictHandlingRename;
                        // Leaves the switch.
                        break;

                    // Skip mode.
                    case ConstProfiles.ConflictHandling.Skip:
                        // Help text for skip.
                        sConflictHandlingHelp = GUIResource.TargetConflictHandlingSkip;
                        // Leaves the switch.
                        break;

                    // Shares the Skip text.
                    case ConstProfiles.ConflictHandling.uninitialized: // initial state
                        // Same as the Skip case.
                        sConflictHandlingHelp = GUIResource.TargetConflictHandlingSkip;
                        // Leaves the switch.
                        break;

                    // Any value outside the known members throws while the list is being built,
                    // which means inside Reset.
                    default:
                        // The exception comes from list construction.
                        throw new System.NotImplementedException( "set m_eConflictHandling" );
                }
                // Always Ok. The message reuses the captured help text.
                _targetSummary.Add( new TargetSummaryData( SummaryDataType.Target, SummaryStatus.Unchecked, GUIResource.ProfilesConflictHandling, sConflictHandlingHelp, "FieldTargetTargetConflict", delegate( out string msg )
                {
                    // Built from the captured help text.
                    msg = GUIResource.ProfilesConflictHandling + ": " + sConflictHandlingHelp;
                    // Always Ok.
                    return SummaryStatus.Ok;
                } ) );

                // source/target
                _targetSummary.Add( new TargetSummaryData( SummaryDataType.DefaultProfile, SummaryStatus.Unchecked, GUIResource.StartDefaultProfile, _controller.ProjectData.TargetProfileProperties.DefaultProfilePath, "FieldTargetDefaultProfile", delegate( out string msg )
                    {
                        // Read when the check runs.
                        string sDefaultProfile = _controller.ProjectData.TargetProfileProperties.DefaultProfilePath;
                        // The default profile path is required.
                        if( string.IsNullOrEmpty( sDefaultProfile ) )
                        {
                            // Missing path.
                            msg = GUIResource.StartSummaryDefaultProfilePathEmpty;
                            // Reported as an Error.
                            return SummaryStatus.Error;
                        }
                        // The directory must exist before its profile type is inspected.
                        if( !FileSystemFunctions.DirExists( sDefaultProfile ) )
                        {
                            // The directory is missing.
                            msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryDefaultProfileNotFound, sDefaultProfile );
                            // Reported as an Error.
                            return SummaryStatus.Error;
                        }
                        // An uninitialized profile type means the directory was not recognised as
                        // a profile, and it gets the same not-found message as a missing
                        // directory.
                        ConstProfiles.ProfileType sProfileType = ProfileFunctions.GetProfileType( sDefaultProfile, string.Empty );
                        // The directory is not recognised as a profile.
                        if( sProfileType == ConstProfiles.ProfileType.uninitialized )
                        {
                            // Reuses the not-found message.
                            msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryDefaultProfileNotFound, sDefaultProfile );
                            // Reported as an Error.
                            return SummaryStatus.Error;
                        }
                        // The default profile is valid.
                        msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryDefaultProfileOk, sDefaultProfile );
                        // Ok.
                        return SummaryStatus.Ok;
                    } ) );
                // The Windows directory entry is Error when empty or when ValidateAbsoluteFSPath
                // throws. Otherwise it is Ok.
                _targetSummary.Add( new TargetSummaryData( SummaryDataType.DefaultProfile, SummaryStatus.Unchecked, GUIResource.ProfilesTargetWindowsDir, _controller.ProjectData.TargetProfileProperties.WindowsDir, "FieldTargetDefaultWindowsDir", delegate( out string msg )
                {
                    // Read when the check runs.
                    string sDefaultWinDir = _controller.ProjectData.TargetProfileProperties.WindowsDir;
                    // An empty value is an Error.
                    if( String.IsNullOrEmpty( sDefaultWinDir ) )
                    {
                        // Empty-path message.
                        msg = GUIResource.StartSummaryTargetPathEmpty;
                        // Reported as an Error.
                        return SummaryStatus.Error;
                    }
                    // Validity is signalled only by whether the call throws.
                    try
                    {
                        // Throws for a path it does not accept as absolute.
                        FileSystemFunctions.ValidateAbsoluteFSPath( sDefaultWinDir );
                    }
                    catch
                    {
                        // Any exception counts as a validation failure.
                        msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryTargetPathValidationFailed, sDefaultWinDir );
                        // Reported as an Error.
                        return SummaryStatus.Error;
                    }
                    // Path accepted.
                    msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryTargetPathOk, sDefaultWinDir );
                    // Ok.
                    return SummaryStatus.Ok;
                } ) );
                // Same empty-or-invalid pattern as the Windows directory, applied to the profiles
                // directory.
                _targetSummary.Add( new TargetSummaryData( SummaryDataType.DefaultProfile, SummaryStatus.Unchecked, GUIResource.ProfilesTargetUserProfilesDir, _controller.ProjectData.TargetProfileProperties.ProfilesDir, "FieldTargetDefaultProfileDir", delegate( out string msg )
                {
                    // Read when the check runs.
                    string sDefaultProfileDir = _controller.ProjectData.TargetProfileProperties.ProfilesDir;
                    // An empty value is an Error.
                    if( String.IsNullOrEmpty( sDefaultProfileDir ) )
                    {
                        // Empty-path message.
                        msg = GUIResource.StartSummaryTargetPathEmpty;
                        // Reported as an Error.
                        return SummaryStatus.Error;
                    }
                    // Validation works by exception.
                    try
                    {
                        // Throws for a path it does not accept as absolute.
                        FileSystemFunctions.ValidateAbsoluteFSPath( sDefaultProfileDir );
                    }
                    catch
                    {
                        // Any exception is reported as a validation failure.
                        msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryTargetPathValidationFailed, sDefaultProfileDir );
                        // Reported as an Error.
                        return SummaryStatus.Error;
                    }
                    // Path accepted.
                    msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryTargetPathOk, sDefaultProfileDir );
                    // Ok.
                    return SummaryStatus.Ok;
                } ) );
                // Same pattern again for the Program Files directory.
                _targetSummary.Add( new TargetSummaryData( SummaryDataType.DefaultProfile, SummaryStatus.Unchecked, GUIResource.ProfilesTargetProgramFilesDir, _controller.ProjectData.TargetProfileProperties.ProgramFilesDir, "FieldTargetDefaultProgramFilesDir", delegate( out string msg )
                {
                    // Read when the check runs.
                    string sDefaultProgFilesDir = _controller.ProjectData.TargetProfileProperties.ProgramFilesDir;
                    // An empty value is an Error.
                    if( String.IsNullOrEmpty( sDefaultProgFilesDir ) )
                    {
                        // Empty-path message.
                        msg = GUIResource.StartSummaryTargetPathEmpty;
                        // Reported as an Error.
                        return SummaryStatus.Error;
                    }
                    // Validation works by exception.
                    try
                    {
                        // Throws for a path it does not accept as absolute.
                        FileSystemFunctions.ValidateAbsoluteFSPath( sDefaultProgFilesDir );
                    }
                    catch
                    {
                        // Any exception counts as a validation failure.
                        msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryTargetPathValidationFailed, sDefaultProgFilesDir );
                        // Reported as an Error.
                        return SummaryStatus.Error;
                    }
                    // Path accepted.
                    msg = HelperFunctions.FormatHelper( GUIResource.StartSummaryTargetPathOk, sDefaultProgFilesDir );
                    // Ok.
                    return SummaryStatus.Ok;
                } ) );

                // target bitness
                switch( _controller.ProjectData.TargetProfileProperties.Bitness )
                {
                    // x64 target.
                    case ConstCommons.Bitness.x64:
                        // Help text for x64.
                        sTargetBitnessHelp = GUIResource.TargetBitnessx64_64Bit; // 64 bit
                        // Leaves the switch.
                        break;

                    // x86 target.
                    case ConstCommons.Bitness.x86:
                        // Help text for x86.
                        sTargetBitnessHelp = GUIResource.TargetBitnessx86_32Bit; // 32 bit
                        // Leaves the switch.
                        break;

                    // Unselected bitness still builds an entry. Its check reports the Error.
                    case ConstCommons.Bitness.uninitialized:
                        // Text for no selection.
                        sTargetBitnessHelp = GUIResource.TargetBitness_NoSelectionMade;
                        // Leaves the switch.
                        break;

                    // Any other value throws while the list is being built.
                    default:
                        // The exception comes from list construction.
                        throw new System.NotImplementedException( "set m_eBitness" );
                }
                // Like the conflict text, sTargetBitnessHelp is captured at build time. Only the
                // uninitialized test reads the live value.
                _targetSummary.Add( new TargetSummaryData( SummaryDataType.DefaultProfile, SummaryStatus.Unchecked, GUIResource.ProfilesTargetProfileArchitecture, sTargetBitnessHelp, "FieldTargetTargetBitness", delegate( out string msg )
                {
                    // The live value decides between Error and Ok.
                    if( _controller.ProjectData.TargetProfileProperties.Bitness == ConstCommons.Bitness.uninitialized )
                    {
                        // No bitness chosen.
                        msg = GUIResource.ProfilesTargetProfileArchitectureNotSet;
                        // Reported as an Error.
                        return SummaryStatus.Error;
                    }
                    // Uses the captured help text.
                    msg = GUIResource.ProfilesTargetProfileArchitecture + ": " + sTargetBitnessHelp;
                    // Ok.
                    return SummaryStatus.Ok;
                } ) );
            }

            // all apps
            if( _controller.ProjectData.ACSConfigs.Count == 0 )
            {
                // A placeholder Error entry, so a project with no applications cannot pass the
                // check silently.
                _targetSummary.Add( new TargetSummaryData( SummaryDataType.Applications, SummaryStatus.Unchecked, GUIResource.StartSummaryApplication, GUIResource.StartSummaryNoApps, "DialogApplication", delegate( out string msg )
                    {
                        // Same text as the display column.
                        msg = GUIResource.StartSummaryNoApps;
                        // Always Error.
                        return SummaryStatus.Error;
                    } ) );
            }
            else
            {
                // One entry per application config. The display name is looked up by the config's
                // GUID when the list is built.
                foreach( ACSMigrationConfig sMigrationConfig in _controller.ProjectData.ACSConfigs )
                {
                    // The display text is the application's definition name.
                    _targetSummary.Add( new TargetSummaryData( SummaryDataType.Applications, SummaryStatus.Unchecked, GUIResource.StartSummaryApplication, _controller.GetACSDefinitionName( sMigrationConfig.m_sACSGUID ), "DialogApplication", delegate( out string msg )
                        {
                            // Filled with one of two texts below.
                            string sSrcVer = string.Empty;
                            // Exactly one source version shows that name. Zero or several show the
                            // newest-version text.
                            if( sMigrationConfig.SrcVerNames.Count == 1 )
                            {
                                // Exactly one source version, so its name is shown.
                                sSrcVer = sMigrationConfig.SrcVerNames[ 0 ];
                            }
                            else
                            {
                                // Zero or several versions use this text.
                                sSrcVer = GUIResource.CollectorItemSrcVerNewest; // Newest version (dynamic)
                            }
                            // Filled below from the target version setting.
                            string sTargetVer = string.Empty;
                            // Only AppVersion.defined names a target version. Every other value
                            // shows the same-as-source text.
                            if( sMigrationConfig.m_eTrgtVersion == ConstAppSettings.AppVersion.defined )
                            {
                                // A defined target version shows its name.
                                sTargetVer = sMigrationConfig.m_sTrgtVerName;
                            }
                            else
                            {
                                // Any other target version value uses this text.
                                sTargetVer = GUIResource.CollectorItemTrgtVerSame; // Same version as source
                            }
                            // The name is looked up again when the check runs. Application entries
                            // are always Ok.
                            msg = HelperFunctions.FormatHelper( GUIResource.StartSummarySelectedApp, _controller.GetACSDefinitionName( sMigrationConfig.m_sACSGUID ), sSrcVer, sTargetVer );
                            // Always Ok.
                            return SummaryStatus.Ok;
                        } ) );
                }
            }
        }

        /// <summary>
        /// Sends the selected entry's HyperlinkTag, for example "DialogSource" or
        /// "FieldTargetProfile", to the parent window, which moves focus to the matching dialog or
        /// field.
        /// </summary>
        private void OpenSummaryItem()
        {
            // The cast yields null for no selection or an unexpected item type.
            TargetSummaryData oData = lstStartSummary.SelectedItem as TargetSummaryData;
            // Nothing selected, so nothing to open.
            if( oData == null )
            {
                // Returns without navigating.
                return;
            }
            // Before Loaded there is no window to navigate in.
            if( _parentWindow == null )
            {
                // Returns without navigating.
                return;
            }
            // The tag is the navigation target.
            _parentWindow.ChangeFocus( oData.HyperlinkTag );
        }

        /// <summary>
        /// Maps a flag to the localized enabled or disabled text used by several entries.
        /// </summary>
        private static string BooleanToActivity( bool bValue )
        {
            // False maps to the disabled text.
            if( !bValue )
            {
                // Disabled text.
                return GUIResource.ConverterBooleanToActivatedOff; // Disabled
            }
            // True maps to the enabled text.
            return GUIResource.ConverterBooleanToActivatedOn; // Enabled
        }

        #endregion

        #region ui events

        /// <summary>
        /// The window lookup is skipped in the designer, where the host is not a MainWindow.
        /// </summary>
        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {
            // Design mode leaves _parentWindow null.
            if( DesignerProperties.GetIsInDesignMode( this ) ) { return; }
            // The cast gives null when the host window is of another type, and then navigation and
            // SetPreconditionStatus cannot use it.
            _parentWindow = Window.GetWindow( this ) as MainWindow;
        }

        /// <summary>
        /// Showing the tab resyncs the list with edits made on other tabs. The parent is told about
        /// project data on both show and hide.
        /// </summary>
        private void UserControl_IsVisibleChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            // show/hide checks
            if( (bool)e.NewValue == true )
            {
                // changes may have been applied in other tabs
                Reset( false );
            }

            // Null before Loaded.
            if( _parentWindow != null )
            {
                // Refreshes the parent's binding to the project data.
                _parentWindow.NotifyPropertyChanged( "CurrentProjectData" );
            }
        }

        /// <summary>
        /// A double-click opens the selected entry. The sender check just confirms the event came
        /// from a ListView.
        /// </summary>
        private void lstTargetSummary_MouseDoubleClick( object sender, MouseButtonEventArgs e )
        {
            // The cast yields null for any other sender.
            ListView s = sender as ListView;
            // Returns if the sender is not a ListView.
            if( s == null ) { return; }
            // Acts on the current selection.
            OpenSummaryItem();
        }

        /// <summary>
        /// Starting a migration first reruns every check on a worker.
        /// MigrationPrerequisitesCompleted then decides whether the migration itself starts.
        /// </summary>
        private void BtnMigrationStart_Click( object sender, RoutedEventArgs e )
        {
            // A previous run in this session requires a Yes before continuing.
            if( _controller.MigrationExecutedBefore )
            {
                // No cancels the start.
                if( GUIHelperFunctions.MessageBoxWrapper( GUIResource.StartMigrationExecutedBefore, "Profile Migrator", MessageBoxButton.YesNo, MessageBoxImage.Question ) == MessageBoxResult.No )
                {
                    // Nothing has been changed yet, so returning is enough.
                    return;
                }
            }

            // When the license type, cast to int, is 3 or lower, a wait screen is shown once up
            // front and the start can be cancelled there.
            if( (int)GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable <= 3 )
            {
                // Issue a continue/stop dialog box
                GuiController.CurrentController.ShowWaitScreenIfNecessary( true );
                // The wait screen can set MigrationCanceled.
                if( _controller.MigrationCanceled )
                {
                    // Cancelled before anything was started.
                    return;
                }
            }

            // reset migration
            PbMigrationStatus.BeginAnimation( RangeBase.ValueProperty, new DoubleAnimation( 0, new Duration( TimeSpan.FromMilliseconds( 0 ) ) ), HandoffBehavior.Compose );

            // background thread
            _bgWorker = new BackgroundWorker();
            // No progress handler is attached, so the list is refreshed only when the check
            // completes.
            _bgWorker.WorkerReportsProgress = false;
            // The same check routine used by the check button.
            _bgWorker.DoWork += new DoWorkEventHandler( CheckPrerequisitesStart );
            // This completion handler, not CheckPrerequisitesCompleted, continues into the
            // migration.
            _bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( MigrationPrerequisitesCompleted );

            // The wait cursor is shared with the check button.
            vbWaitCursorCheckPrerequisites.Visibility = Visibility.Visible;
            // Locks the project controls and shows the stop icon for the whole check-then-migrate
            // sequence.
            SetButtonStatus( false );
            // Starts the check on the worker.
            _bgWorker.RunWorkerAsync( null );
        }

        /// <summary>
        /// Runs on the UI thread once the pre-start check finishes. Unlike
        /// CheckPrerequisitesCompleted, it leaves PrerequisitesChecked unchanged, so a later Reset
        /// still rebuilds the list.
        /// </summary>
        public void MigrationPrerequisitesCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            // Shows the statuses the check just produced.
            lstStartSummary.Items.Refresh();
            // Updates the bound values in the view.
            GUIHelperFunctions.UpdateAllTargets( this );

            // Check if any sources/applications are in state warning or error
            if( ( TargetSummaryValues.Count( o => o.Status == SummaryStatus.Ok ) < TargetSummaryValues.Count ) && GUIHelperFunctions.MessageBoxWrapper( GUIResource.StartSummaryContainsErrors, "Profile Migrator", MessageBoxButton.YesNo, MessageBoxImage.Warning ) == MessageBoxResult.No )
            {
                // The user declined, so the controls are unlocked and the idle layout comes back.
                SetPreconditionStatus( true );
                // Idle layout.
                SetButtonStatus( true );
                // Hides the wait cursor.
                vbWaitCursorCheckPrerequisites.Visibility = Visibility.Collapsed;
                // No migration worker is started.
                return;
            }

            // Everything checked. Go!
            vbWaitCursorCheckPrerequisites.Visibility = Visibility.Collapsed;
            // The start time is set before the statistics worker starts so elapsed time begins
            // from here.
            _migrationStartTime = DateTime.Now;
            // Starts the timing properties in their no-data state.
            m_dProgressOfCurrentMigration = 0.0;

            // background thread 1
            _bgWorker = new BackgroundWorker();
            // Progress reports are how the controller drives MigrationStatusChanged.
            _bgWorker.WorkerReportsProgress = true;
            // Runs the migration itself.
            _bgWorker.DoWork += new DoWorkEventHandler( MigrationStart );
            // Updates the progress bar and status text.
            _bgWorker.ProgressChanged += new ProgressChangedEventHandler( MigrationStatusChanged );
            // Restores the buttons and sets progress to 1.0.
            _bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( MigrationCompleted );

            // background thread 2
            BackgroundWorker bgWorkerStatistics = new BackgroundWorker();
            // Progress reporting is enabled but not used. The worker updates by raising
            // PropertyChanged directly.
            bgWorkerStatistics.WorkerReportsProgress = true;
            // Ends only when m_dProgressOfCurrentMigration becomes 1.0.
            bgWorkerStatistics.DoWork += new DoWorkEventHandler( PeriodicallyUpdateMigrationStatistics );
            // Started before the migration worker so the statistics show their no-data state
            // first.
            bgWorkerStatistics.RunWorkerAsync(); // do not call RunWorkerCompleted here. Thread prints last fon screen but never calls "completed".

            // Start migration
            _bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread. The worker is passed on so the controller can report progress
        /// through it.
        /// </summary>
        public void MigrationStart( object sender, DoWorkEventArgs e )
        {
            // Only runs when called with event arguments.
            if( e != null )
            {
                // Hands the reporting worker to the controller.
                _controller.StartMigration( sender as BackgroundWorker );
            }
        }

        /// <summary>
        /// Runs on the UI thread for each ReportProgress call from the migration. The percentage
        /// and UserState together choose one of three actions.
        /// </summary>
        public void MigrationStatusChanged( object sender, ProgressChangedEventArgs e )
        {
            // Without event arguments there is nothing to act on.
            if( e == null )
            {
                // Returns without action.
                return;
            }

            // Refreshed on every report.
            GuiController.CurrentController.RefreshLicensingStatusControl();

            // A percentage of -1 only refreshes the summary list.
            if( e.ProgressPercentage == -1 )
            {
                // Shows the current statuses.
                lstStartSummary.Items.Refresh();
                // Updates the bound values in the view.
                GUIHelperFunctions.UpdateAllTargets( this );
            }
            else
            {
                // A report with text updates the status line and then the bar. A report without
                // text marks one finished profile.
                if( e.UserState != null )
                {
                    // The text becomes the status line.
                    MigrationStatusMsg = e.UserState.ToString();
                }
                else
                {
                    // When migrating truly massive amounts of profiles, this could cause bloating of the execution stack (Could take days)
                    // Thus: For unlicensed versions, users are required to select a "continue/stop" dialog.
                    if( (int)GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable > 3 )
                    {
                        // one profile has been migrated => show current statistics to user and abort for a few seconds
                        GuiController.CurrentController.ShowWaitScreenIfNecessary( true );
                    }
                    // Signals the migrator's continue event after any wait screen, so whatever
                    // waits on it can go on. The progress bar is not updated for this kind of
                    // report.
                    Migrator.Instance._ContinueMigrationEvent.Set();
                    // No bar update for this report.
                    return;
                }

                // update view
                double dNewValue = e.ProgressPercentage / 100.0;
                // For example, a report of 37 sets progress to 0.37, and the timing properties use
                // that value.
                m_dProgressOfCurrentMigration = e.ProgressPercentage / 100.0;
                Duration duration;
                // Exact comparison. 100 / 100.0 is exactly 1.0.
                if( dNewValue != 1.0 )
                {
                    // Intermediate steps animate over one second.
                    duration = new Duration( TimeSpan.FromSeconds( 1 ) );
                }
                else
                {
                    // The final step animates in 100 ms, so the bar fills almost at once.
                    duration = new Duration( TimeSpan.FromMilliseconds( 100 ) );
                }
                // Compose hands the value over from the running animation instead of jumping.
                PbMigrationStatus.BeginAnimation( RangeBase.ValueProperty, new DoubleAnimation( dNewValue, duration ), HandoffBehavior.Compose );
            }
        }

        /// <summary>
        /// Runs on the UI thread after the migration worker ends, whether it finished normally or
        /// stopped.
        /// </summary>
        public void MigrationCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            // Back to the idle layout.
            SetButtonStatus( true );
            // Hides the wait cursor.
            vbWaitCursorCheckPrerequisites.Visibility = Visibility.Collapsed;
            // Ends the statistics loop, freezes ElapsedMigrationTime and makes
            // RemainingMigrationTime show zero.
            m_dProgressOfCurrentMigration = 1.0;
        }

        /// <summary>
        /// Hands the stop request to the controller. The buttons are restored only when
        /// MigrationCompleted runs.
        /// </summary>
        private void rctIconStopMigration_Click( object sender, RoutedEventArgs e )
        {
            _controller.StopMigration();
        }

        /// <summary>
        /// Return opens the selected entry, like a double-click.
        /// </summary>
        private void lstStartSummary_KeyDown( object sender, KeyEventArgs e )
        {
            // Any other key is ignored.
            if( e.Key != Key.Return )
            {
                // Returns without action.
                return;
            }
            // At least one item must be selected.
            if( lstStartSummary.SelectedItems.Count < 1 )
            {
                // Returns without action.
                return;
            }
            // Opens the selected item.
            OpenSummaryItem();
        }

        /// <summary>
        /// A standalone check that does not start a migration. Its completion handler marks
        /// prerequisites as checked.
        /// </summary>
        private void btnCheckPrerequisites_Click( object sender, RoutedEventArgs e )
        {
            // background thread
            _bgWorker = new BackgroundWorker();
            // Enables progress reports, which go to CheckPrerequisitesStatusChanged.
            _bgWorker.WorkerReportsProgress = true;
            // The check routine that runs on the worker.
            _bgWorker.DoWork += new DoWorkEventHandler( CheckPrerequisitesStart );
            // Refreshes the list on progress reports.
            _bgWorker.ProgressChanged += new ProgressChangedEventHandler( CheckPrerequisitesStatusChanged );
            // Completion marks prerequisites as checked.
            _bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( CheckPrerequisitesCompleted );

            // Locks the project controls while the check runs. The start and stop icon layout is
            // left as it is.
            SetPreconditionStatus( false );
            // Shows the wait cursor.
            vbWaitCursorCheckPrerequisites.Visibility = Visibility.Visible;
            // Starts the check.
            _bgWorker.RunWorkerAsync( null );
        }

        /// <summary>
        /// Runs on a worker thread, so each entry's domain, file system and permission checks stay
        /// off the UI thread.
        /// </summary>
        public void CheckPrerequisitesStart( object sender, DoWorkEventArgs e )
        {
            // Without event arguments the routine does nothing.
            if( e == null )
            {
                // Returns without checking.
                return;
            }
            // Uses the collection built by the last FillSummaryList, in list order.
            foreach( TargetSummaryData sData in TargetSummaryValues )
            {
                // A check that throws, such as the conflict-handling switches, leaves this loop.
                sData.Check();
            }
        }

        /// <summary>
        /// Refreshes the list for each progress report from the check worker.
        /// </summary>
        public void CheckPrerequisitesStatusChanged( object sender, ProgressChangedEventArgs e )
        {
            // Shows the current statuses.
            lstStartSummary.Items.Refresh();
            // Updates the bound values in the view.
            GUIHelperFunctions.UpdateAllTargets( this );
        }

        /// <summary>
        /// Setting PrerequisitesChecked keeps Reset from rebuilding the list, so the statuses stay
        /// visible when the tab is shown again.
        /// </summary>
        public void CheckPrerequisitesCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            // Reset no longer rebuilds the list after this.
            _controller.PrerequisitesChecked = true;
            // Unlocks the project controls.
            SetPreconditionStatus( true );
            // Hides the wait cursor.
            vbWaitCursorCheckPrerequisites.Visibility = Visibility.Collapsed;
            // Shows the final statuses.
            lstStartSummary.Items.Refresh();
            // Updates the bound values in the view.
            GUIHelperFunctions.UpdateAllTargets( this );
        }

        /// <summary>
        /// Context menu "go to" opens the selected entry in the same way.
        /// </summary>
        private void CMIGoTo_Click( object sender, RoutedEventArgs e )
        {
            OpenSummaryItem();
        }

        /// <summary>
        /// Opens the log file through the controller.
        /// </summary>
        private void Hyperlink_Click( object sender, RoutedEventArgs e )
        {
            GuiController.CurrentController.OpenLogFile();
        }

        /// <summary>
        /// Runs on its own worker thread and raises PropertyChanged for the five timing properties:
        /// once at start, once a second while the migration runs, and once after it ends.
        /// </summary>
        private void PeriodicallyUpdateMigrationStatistics( object sender, DoWorkEventArgs e )
        {
            // The cast yields null when the sender is not a worker.
            BackgroundWorker worker = sender as BackgroundWorker;

            // Returns if there is no worker.
            if( worker == null )
            {
                return; // Error! Couldn't launch updatemigrationstatistics thread.
            }

            // First update, so the bound fields leave their old values right away.
            NotifyPropertyChanged( "ElapsedMigrationTime" );
            NotifyPropertyChanged( "RemainingMigrationTime" );
            NotifyPropertyChanged( "AverageProfileMigrationTime" );
            NotifyPropertyChanged( "LongestProfileMigrationTime" );
            NotifyPropertyChanged( "ShortestProfileMigrationTime" );

            // Only MigrationCompleted sets the exact value 1.0 that ends this loop.
            while( m_dProgressOfCurrentMigration != 1.0 )
            {
                // Update statistics once a second
                Thread.Sleep( 1000 );

                // The getters run when the bindings read them, so each tick recomputes the elapsed
                // time and takes the mutex three times.
                NotifyPropertyChanged( "ElapsedMigrationTime" );
                NotifyPropertyChanged( "RemainingMigrationTime" );
                NotifyPropertyChanged( "AverageProfileMigrationTime" );
                NotifyPropertyChanged( "LongestProfileMigrationTime" );
                NotifyPropertyChanged( "ShortestProfileMigrationTime" );
            }

            // One last shot
            NotifyPropertyChanged( "ElapsedMigrationTime" );
            // The last remaining-time update.
            NotifyPropertyChanged( "RemainingMigrationTime" );
            NotifyPropertyChanged( "AverageProfileMigrationTime" );
            NotifyPropertyChanged( "LongestProfileMigrationTime" );
            NotifyPropertyChanged( "ShortestProfileMigrationTime" );
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised both from the UI thread and from the statistics worker thread.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public so outside code can trigger a rebind by property name.
        /// </summary>
        public void NotifyPropertyChanged( string info )
        {
            // No subscribers means nothing to notify.
            if( PropertyChanged != null )
            {
                // Raised with this instance as the sender.
                PropertyChanged( this, new PropertyChangedEventArgs( info ) );
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Formats only the Hours, Minutes and Seconds components with two digits each. For
        /// example, 1 h 2 min 3 s gives "01:02:03".
        /// </summary>
        private String GetTimeString( TimeSpan oTime )
        {
            // Builds the hh:mm:ss string.
            return oTime.Hours.ToString( "D2" ) + ":" + oTime.Minutes.ToString( "D2" ) + ":" + oTime.Seconds.ToString( "D2" );
        }
        #endregion
    }
}
