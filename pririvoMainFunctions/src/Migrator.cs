using System;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text.RegularExpressions;
using System.DirectoryServices;
using System.ComponentModel;
using System.Threading;
using pririvo.Logging;
using pririvo.CoreFunctions;
using pririvo.CustomExceptions;
using pririvo.Licensing;
using pririvo.Resources;
using Bitness = pririvo.CoreFunctions.ConstCommons.Bitness;
using ConflictHandling = pririvo.CoreFunctions.ConstProfiles.ConflictHandling;
using ProfileType = pririvo.CoreFunctions.ConstProfiles.ProfileType;
using ProfileVersion = pririvo.CoreFunctions.ConstProfiles.ProfileVersion;
using Profile = pririvo.CoreFunctions.ConstProfiles.Profile;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private. So the command-line
    /// parser, FillWithProjectSettings and Migrate all read and write one shared set of settings,
    /// item lists and statistics.
    /// </summary>
    public class Migrator
    {
        /// <summary>
        /// Receives a fraction between 0.0 and 1.0 and a message. MigrateInternal reports 0.01,
        /// 0.02 and 0.03 for its setup steps, each finished worker reports a value up to 0.99, and
        /// the end of a run reports 1.0. A null message is sent while an interactive run waits for
        /// more licences.
        /// </summary>
        public delegate void ProgressDelegate(double progress, string message);

        #region Fields
        /// <summary>
        /// Static pool of worker slots. MigrateInternal takes one before starting each
        /// BackgroundWorker and MigrationThreadEnded gives it back, so no more workers run at once
        /// than the initial count. The constructor replaces the pool, so a new instance starts with
        /// every slot free.
        /// </summary>
        private static Semaphore _NumOfSimultaneousThreads;
        /// <summary>
        /// Holds one event per started worker, each set by MigrationThreadEnded. MigrateInternal
        /// waits on all of them, in groups of 64, before it writes the final summary.
        /// </summary>
        private static List<ManualResetEvent> _WaitHandles;

        /// <summary>
        /// Guards StatsSucceeded, which is a plain Hashtable and receives writes from several
        /// workers.
        /// </summary>
        private readonly Object _repSuccededLock = new Object();
        /// <summary>
        /// Guards StatsWarnings in the same way, for the AD update warnings written in
        /// MigrateSingleItem.
        /// </summary>
        private readonly Object _repWarningsLock = new Object();
        /// <summary>
        /// Serializes the m_nCurrent increment together with the progress callback, so each
        /// finished worker reports a distinct count.
        /// </summary>
        private readonly Object _progressLock = new Object();
        /// <summary>
        /// Base progress fraction. It is set to 0.03 just before workers start and serves as the
        /// offset in every worker's progress report.
        /// </summary>
        private double m_nProgress = 0.0;
        /// <summary>
        /// Counts the workers that have reported in the current run; MigrateInternal resets it to
        /// zero before dispatch.
        /// </summary>
        private int m_nCurrent = 0;

        /// <summary>
        /// The dispatch loop waits on this event when an interactive run has run out of licences,
        /// and code outside this class must Set it to let the loop go on. Because the event resets
        /// automatically, one Set releases one waiting call.
        /// </summary>
        public AutoResetEvent _ContinueMigrationEvent = new AutoResetEvent(false);

        private static Migrator _instance = null;
        /// <summary>
        /// Profile pairs built from the sources. Licence limits and duplicate-SID removal trim the
        /// list before dispatch, and workers read its count as the progress total.
        /// </summary>
        private List<ProfileMigrationItem> m_loMigItems = new List<ProfileMigrationItem>();
        /// <summary>
        /// ACS migration configs, taken from the project file or built from every loaded
        /// definition. MigrateSingleItem applies each of them to every profile.
        /// </summary>
        private List<ACSMigrationConfig> m_loACSMigConfigs = new List<ACSMigrationConfig>();
        private ProgressDelegate m_oProgressDelegate = null;
        /// <summary>
        /// Highest category reported so far; SetErrorLevel only ever raises it.
        /// </summary>
        private int _errorLevel;
        private Mutex _SuccessfulMigrationTickCountsMutex = new Mutex(); //required to make list SuccessfulMigrationTickCounts thread safe
        #endregion

        #region Properties

        /// <summary>
        /// Creates the singleton on first access. After Dispose clears the reference, the next
        /// access builds a fresh instance with empty lists and a new worker pool.
        /// </summary>
        public static Migrator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Migrator();
                }

                return _instance;
            }
        }

        /// <summary>
        /// HandleCancelEvent sets this flag, and many steps poll it. Any check that finds it true
        /// throws CancelEventException, which ends as the processingCanceled result.
        /// </summary>
        private bool _isCanceled { get; set; }

        /// <summary>
        /// Shares and OUs to scan; CreateMigItemsFromSources expands each of them into its
        /// profiles.
        /// </summary>
        private List<SourceItemWrapper> m_loSourceItems { get; set; }

        /// <summary>
        /// Passed to CountProfiles when source profiles are enumerated.
        /// </summary>
        private List<ADVariableWrapper> m_loADVariables { get; set; }

        /// <summary>
        /// Root folder of the ACS definitions. ProcessParameters loads its Pririvo and UserLibrary
        /// subfolders when no collection was supplied.
        /// </summary>
        public string LocalACSStore { get; set; }

        /// <summary>
        /// Template profile for CreateProfile. Its version also decides whether target paths get
        /// the V2 suffix.
        /// </summary>
        public string DefaultProfile { get; set; }

        /// <summary>
        /// When true, each target path is derived from the source path instead of from TargetPath.
        /// </summary>
        public bool UseSourcePath { get; set; }

        /// <summary>
        /// Base folder for targets. If it does not contain %username%, the user name and domain are
        /// appended as a subfolder; if it does, the token is replaced (see CreateProfilePair).
        /// </summary>
        public string TargetPath { get; set; }

        /// <summary>
        /// Passed to CountProfiles, which sets each profile's update mode; MigrateSingleItem uses
        /// that mode to choose which AD profile path it rewrites.
        /// </summary>
        public bool UpdateUser { get; set; }

        public Bitness SourceBitness { get; set; }

        public Bitness TargetBitness { get;  set; }

        /// <summary>
        /// Consulted twice: in CreateProfilePair when the derived target equals the source path,
        /// and in MigrateSingleProfile when the target already exists.
        /// </summary>
        public ConflictHandling ConflictHandling { get; set; }

        /// <summary>
        /// The keys used here are "Windows", "Program Files" and "User Profiles"; a missing key is
        /// logged as automatic detection. The map is passed to every target UserProfile.
        /// </summary>
        public Dictionary<string, string> TargetVirtDirs { get; set; }

        /// <summary>
        /// If this is null when ProcessParameters runs, definitions are loaded from LocalACSStore
        /// and the configs are defaulted or checked. A collection set beforehand skips that step.
        /// </summary>
        public ACSCollection ACSDefinitions { get; set; }

        /// <summary>
        /// Each value is validated as an LDAP path. Filters from the project and from -filter
        /// options accumulate.
        /// </summary>
        public List<string> Filters { get; set; }

        /// <summary>
        /// All three Stats tables are keyed by source profile path. They are read after every
        /// worker has finished, to build the summary.
        /// </summary>
        public Hashtable StatsSucceeded { get; set; }

        /// <summary>
        /// The constructor wraps this table with Hashtable.Synchronized, so workers write failures
        /// to it without taking an extra lock.
        /// </summary>
        public Hashtable StatsFailed { get; set; }

        public Hashtable StatsWarnings { get; set; }

        /// <summary>
        /// Elapsed DateTime ticks for each successful profile, added under
        /// SuccessfulMigrationTickCountsMutex; FillWithProjectSettings clears the list.
        /// </summary>
        public List<long> SuccessfulMigrationTickCounts { get; set; }

        /// <summary>
        /// When set, targets are marked as UPM, the V2 suffix is not appended to target paths, and
        /// MigrateSingleItem returns before any AD update.
        /// </summary>
        public bool TargetUPM { get; set; }

        /// <summary>
        /// Passed to CreateProfile for each target.
        /// </summary>
        public bool DoNotSetOwner { get; set; }

        public Mutex SuccessfulMigrationTickCountsMutex { get { return _SuccessfulMigrationTickCountsMutex; } }

        /// <summary>
        /// Command line run before each profile. SplitScript splits it, placeholders are resolved
        /// without the target folder variables, and a nonzero exit fails that profile.
        /// </summary>
        public string PreScript { get; set; }

        /// <summary>
        /// Command line run after a profile has been migrated. Target folder variables are resolved
        /// as well, and a failure reverts the migration.
        /// </summary>
        public string PostScript { get; set; }

        /// <summary>
        /// ProcessCmdLineParamsWrapper returns this value as the process exit code.
        /// </summary>
        public int ErrorLevel
        {
            get { return _errorLevel; }
            private set { _errorLevel = value; }
        }

        public ProgressDelegate ProgressObserver
        {
            get
            {
                return m_oProgressDelegate;
            }
            set
            {
                if (value != m_oProgressDelegate)
                {
                    m_oProgressDelegate = value;
                }
            }
        }
        #endregion

        #region CTor Dtor
        /// <summary>
        /// Resets every setting to its default. Conflicts default to Skip, and both bitness values
        /// start uninitialized, so ProcessParameters demands an explicit target bitness. The field
        /// initializers run before this body, so the objects they created are replaced here.
        /// </summary>
        private Migrator()
        {
            UpdateUser = false;
            LocalACSStore = string.Empty;
            DefaultProfile = string.Empty;
            UseSourcePath = false;
            TargetPath = string.Empty;
            m_loMigItems = new List<ProfileMigrationItem>();
            m_loACSMigConfigs = new List<ACSMigrationConfig>();
            m_loSourceItems = new List<SourceItemWrapper>();
            m_loADVariables = new List<ADVariableWrapper>();
            Filters = new List<string>();
            TargetVirtDirs = new Dictionary<string, string>();
            StatsSucceeded = new Hashtable();
            StatsWarnings = new Hashtable();
            // written by the parallel workers
            StatsFailed = Hashtable.Synchronized(new Hashtable());
            SourceBitness = Bitness.uninitialized;
            TargetBitness = Bitness.uninitialized;
            ConflictHandling = ConflictHandling.Skip;
            TargetUPM = false;
            DoNotSetOwner = false;
            _isCanceled = false;
            // The initial and maximum counts are both the per-core limit times the processor
            // count. For example, a per-core limit of 2 on 4 cores lets up to 8 profiles migrate
            // at once.
            _NumOfSimultaneousThreads = new Semaphore(MigrationConstants.NumOfSimultaneousMigrationsPerCore * Environment.ProcessorCount, MigrationConstants.NumOfSimultaneousMigrationsPerCore * Environment.ProcessorCount);
            _WaitHandles = new List<ManualResetEvent>();
            _repSuccededLock = new Object();
            _repWarningsLock = new Object();
            _progressLock = new Object();
            _ContinueMigrationEvent = new AutoResetEvent(false);
            SuccessfulMigrationTickCounts = new List<long>();
            _SuccessfulMigrationTickCountsMutex = new Mutex();
        }

        /// <summary>
        /// Despite its name this only drops the singleton reference and releases no handles, so the
        /// next Instance call starts over.
        /// </summary>
        public static void Dispose()
        {
            _instance = null;
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Console control handler. It writes the exit message for the control type to the log and
        /// the console, then raises the cancel flag. Work already running stops at its next flag
        /// check rather than at once.
        /// </summary>
        public static void HandleCancelEvent(CtrlType ctrlType)
        {
            switch (ctrlType)
            {
                case CtrlType.CTRL_C:
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ExitCtrlC; });
                    Console.WriteLine(Errors.ExitCtrlC);
                    break;

                case CtrlType.CTRL_LOGOFF:
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ExitLogoff; });
                    Console.WriteLine(Errors.ExitLogoff);
                    break;

                case CtrlType.CTRL_SHUTDOWN:
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ExitShutdown; });
                    Console.WriteLine(Errors.ExitShutdown);
                    break;

                case CtrlType.CTRL_CLOSE:
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ExitClose; });
                    Console.WriteLine(Errors.ExitClose);
                    break;

                case CtrlType.CTRL_USERBREAK:
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ExitUserBreak; });
                    Console.WriteLine(Errors.ExitUserBreak);
                    break;

                default:
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ExitUnknown; });
                    Console.WriteLine(Errors.ExitUnknown);
                    break;
            }

            // Going through Instance creates a new singleton if none exists yet.
            Instance._isCanceled = true;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns one wrapper per user object under the given LDAP path, carrying the account
        /// name, its domain and the profile paths found. An empty path throws
        /// ArgumentNullException. Users without either profile path still appear, with empty
        /// strings.
        /// </summary>
        public static List<ADUserWrapper> GetProfilesFromOU(string sLDAPPath)
        {
            if (string.IsNullOrEmpty(sLDAPPath))
            {
                throw new ArgumentNullException("sLDAPPath");
            }


            List<ADUserWrapper> lRet = new List<ADUserWrapper>();
            Logger.Log(LogSeverities.Info, LogCategories.ActiveDirectory, delegate() { return Information.OUProfileExtractionStart; }, sLDAPPath);
            // The path is upper-cased before binding.
            DirectoryEntry oDomEntry = new DirectoryEntry(sLDAPPath.ToUpper());
            DirectoryEntry oEntry = null;
            DirectorySearcher oSearcher = new DirectorySearcher(oDomEntry);
            // The user-class filter constant selects user objects, and FindAll returns every match
            // beneath the entry.
            oSearcher.Filter = ConstActiveDirectory.sObjectClassUser;
            SearchResultCollection oResults = oSearcher.FindAll();
            string sUserName;
            string sUserDomain;
            string sProfilePath;
            string sRDSProfilePath;
            foreach (SearchResult oSearchResult in oResults)
            {
                sProfilePath = string.Empty;
                sRDSProfilePath = string.Empty;
                oEntry = oSearchResult.GetDirectoryEntry();
                sUserName = oEntry.Properties[ConstActiveDirectory.sSamAccountName].Value.ToString();
                // The domain comes from a round trip through the SID: the account name is resolved
                // to a SID and back to DOMAIN\name, and the part before the first backslash is
                // kept. For example, "DOM\User1" gives "DOM".
                sUserDomain = SecurityFunctions.GetUserNameFromSID(SecurityFunctions.GetSidFromUserName(sUserName)).Split('\\')[0];
                // The RDS path is read from the userParameters blob through UPGetValue, not from a
                // separate attribute.
                sRDSProfilePath = ADFunctions.UPGetValue(oEntry, UserParametersKeys.TerminalServicesProfilePath);
                if (!string.IsNullOrEmpty(sRDSProfilePath))
                {
                    Logger.Log(LogSeverities.Debug, LogCategories.ActiveDirectory, delegate() { return Information.OURDSProfilePathFound; }, sRDSProfilePath, sUserName);
                }

                // Contains is checked first, because indexing Properties for an absent attribute
                // yields an empty collection whose Value is null.
                if (oEntry.Properties.Contains(ConstActiveDirectory.sProfilePath))
                {
                    sProfilePath = oEntry.Properties[ConstActiveDirectory.sProfilePath].Value.ToString();
                    if (!string.IsNullOrEmpty(sProfilePath))
                    {
                        Logger.Log(LogSeverities.Debug, LogCategories.ActiveDirectory, delegate() { return Information.OUProfilePathFound; }, sProfilePath, sUserName);
                    }
                }

                // Each entry is closed before the loop moves on; the wrapper keeps only strings.
                if (oEntry != null) oEntry.Close();

                lRet.Add(new ADUserWrapper(sUserName, sUserDomain, sProfilePath, sRDSProfilePath));
            }

            Logger.Log(LogSeverities.Info, LogCategories.ActiveDirectory, delegate() { return Information.OUProfileExtractionStop; }, sLDAPPath);
            if (oDomEntry != null) oDomEntry.Close();
            return lRet;
        }

        /// <summary>
        /// Entry point for a console run, returning the exit code. Expiry and cancellation map to
        /// fixed categories. Any other exception that escapes is logged with its stack, and the
        /// method returns unknown.
        /// </summary>
        public static int ProcessCmdLineParamsWrapper()
        {
            try
            {
                // Start-up work runs first. An ExpiredException raised here or later skips the
                // migration entirely.
                CommonFunctions.OnStartUp();

                ProcessCmdLineParams();

                return Instance.ErrorLevel;
            }
            catch (ExpiredException)
            {
                Console.WriteLine("ERROR: This program has expired. Please check for a new version.\n");
                return CommonFunctions.Category.unknown;
            }
            catch (Exception ex)
            {
                if (ex is CancelEventException)
                {
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ProcessingCanceled; });
                    Console.WriteLine(Errors.ProcessingCanceled);
                    return CommonFunctions.Category.processingCanceled;
                }
                else
                {
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.GlobalExceptionHandler; }, ex.GetType().ToString(), ex.Message, ex.Source, ex.StackTrace, ex.TargetSite.ToString());
                    Console.WriteLine(Errors.GlobalExceptionHandler, ex.GetType().ToString(), ex.Message, ex.Source, ex.StackTrace, ex.TargetSite);
                    return CommonFunctions.Category.unknown;
                }
            }
            finally
            {
                // Runs on every return path, so nothing can be logged after this method.
                Logger.Shutdown();
            }
        }

        #endregion
        
        #region Private Methods, Parameter

        /// <summary>
        /// Chooses between help output, a parameter error and a migration run, and records the
        /// outcome through SetErrorLevel. Only cancellation and unexpected exceptions from parsing
        /// or migration propagate out of it.
        /// </summary>
        private static void ProcessCmdLineParams()
        {
            // GetCommandLineArgs puts the executable path at index 0, so fewer than two entries
            // means no arguments were given.
            ArrayList lsParams = new ArrayList(Environment.GetCommandLineArgs());
            if (lsParams.Count < 2)
            {
                Console.WriteLine(Information.ConsoleHelp);
                Instance.SetErrorLevel(CommonFunctions.Category.helpOnly);
                return;
            }

            foreach (string sParameter in lsParams)
            {
                // -help matches in any case, but /? matches only exactly. A help request anywhere
                // in the list wins over all other arguments.
                if (sParameter.ToLower() == "-help" || sParameter == "/?")
                {
                    Console.WriteLine(Information.ConsoleHelp);
                    Instance.SetErrorLevel(CommonFunctions.Category.helpOnly);
                    return;
                }
                if (sParameter.ToLower() == "-examples")
                {
                    Console.WriteLine(Information.ConsoleHelp);
                    Console.WriteLine();
                    Console.WriteLine(Information.ConsoleExamples);
                    Instance.SetErrorLevel(CommonFunctions.Category.helpOnly);
                    return;
                }
            }

            //remove .exe name from list
            lsParams.RemoveAt(0);

            try
            {
                // Parsing fills the singleton's settings. The exception types caught below become
                // the paramError category plus a hint, and no migration starts.
                ParseParameters(lsParams);
            }
            catch (Exception ex)
            {
                if (ex is CancelEventException)
                {
                    throw;
                }

                else if (ex is ArgumentException || ex is ObjectAlreadyExistsException || ex is InvalidParameterException)
                {
                    if (ex is InvalidParameterException)
                    {
                        var exIPE = ex as InvalidParameterException;
                        Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.InvalidCommandLineArgument; }, exIPE.Message, exIPE.ParameterValue);
                        Console.WriteLine(Errors.InvalidCommandLineArgument, exIPE.Message, exIPE.ParameterValue);
                    }

                    if (ex is ArgumentException)
                    {
                        Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.CmdLineInvalidArgument; }, ex.Message);
                        Console.WriteLine(Errors.CmdLineInvalidArgument, ex.Message);
                    }

                    if (ex is ObjectAlreadyExistsException)
                    {
                        Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.CmdLineMultipleParamDefs; }, ex.Message);
                        Console.WriteLine(Errors.CmdLineMultipleParamDefs, ex.Message);
                    }
                    Console.WriteLine(Information.CommandLineHelpHint);
                    Instance.SetErrorLevel(CommonFunctions.Category.paramError);
                    return;
                }
                else
                {
                    throw;
                }
            }

            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.CmdLineStop; });

            // A Ctrl+C received during parsing becomes CancelEventException here, before any
            // profile work begins.
            if (Instance._isCanceled)
            {
                throw new CancelEventException();
            }
            try
            {
                // Passing true sends the summary to the console and selects the countdown, rather
                // than the GUI wait, when licences run out.
                Instance.Migrate(true);
            }
            catch(Exception ex)
            {
                if (ex is CancelEventException)
                {
                    throw;
                }

                // An ObjectNotFoundException only prints its message and leaves the error level as
                // it is.
                if (ex is ObjectNotFoundException)
                {
                    Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.NoMigrationItems; });
                    Console.WriteLine(ex.Message);
                    return;
                }

                if (ex is ArgumentException)
                {
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.CmdLineError; }, ex.Message);
                    Console.WriteLine(ex.Message);
                    Instance.SetErrorLevel(CommonFunctions.Category.paramError);
                    return;
                }

                Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.MigrationFailed; }, ex.GetType().ToString(), ex.Message, ex.Source, ex.StackTrace, ex.TargetSite.ToString());
                Console.WriteLine(Errors.MigrationFailed, ex.GetType().ToString(), ex.Message, ex.Source, ex.StackTrace, ex.TargetSite);
                Instance.SetErrorLevel(CommonFunctions.Category.unknown);
                return;
            }
            // SetErrorLevel only raises the level, so any higher category recorded during the run
            // stays in place.
            Instance.SetErrorLevel(CommonFunctions.Category.noError);
        }

        /// <summary>
        /// Runs two pre-passes first. The log file comes first, so every later message goes there;
        /// the project file comes next, and the remaining options then override or extend its
        /// settings. Each other option may appear only once, except -ou, -directory and -filter,
        /// which accumulate. An unknown option throws ArgumentException carrying the whole
        /// argument.
        /// </summary>
        private static void ParseParameters(ArrayList lsParams)
        {
            var nCntLogParam = 0;
            var nCntProjectParam = 0;

            ParseLogFileLocation(lsParams);

            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.StartUp; }, CommonFunctions.GetAppVersionString());

            // Because the project is applied before the loop, -targetpath on the command line
            // replaces the project's target path, while -ou and -directory add to its source
            // items.
            ParseMigProjectFile(lsParams);

            // Records the option names seen so far. Hashtable.Add throws on a duplicate key, and
            // that is rethrown as ObjectAlreadyExistsException for the multiple-definition
            // message.
            Hashtable htParamsFound = new Hashtable();

            foreach (string sArg in lsParams)
            {
                if (Instance._isCanceled)
                {
                    throw new CancelEventException();
                }

                string sParam = string.Empty;
                string sValue = string.Empty;
                // An option without a colon yields an empty value; the flag options below require
                // exactly that.
                SplitParameter(sArg, out sParam, out sValue);
                sParam = sParam.ToLower();

                // Both of these names were handled in the pre-passes. Here, later copies only
                // produce a warning and are otherwise ignored.
                if (sParam.ToLower() == "-migrationproject".ToLower())
                {
                    if (nCntProjectParam >= 1)
                    {
                        Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.CommandLineParameterIgnoreDuplicate; }, sParam, sValue);
                        Console.WriteLine(Warnings.CommandLineParameterIgnoreDuplicate, sParam, sValue);
                    }
                    nCntProjectParam++;
                }
                else if (sParam.ToLower() == "-logfile".ToLower())
                {
                    if (nCntLogParam >= 1)
                    {
                        Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.CommandLineParameterIgnoreDuplicate; }, sParam, sValue);
                        Console.WriteLine(Warnings.CommandLineParameterIgnoreDuplicate, sParam, sValue);
                    }
                    nCntLogParam++;
                }
                else
                {
                    try
                    {
                        // The exempt options skip only the duplicate check; they still reach the
                        // switch.
                        if (sParam != "-ou" && sParam != "-directory" && sParam != "-filter") //allow multiple ou, directory and -filter definitions
                        {
                            htParamsFound.Add(sParam, null);
                        }
                    }
                    catch (ArgumentException)
                    {
                        throw new ObjectAlreadyExistsException(sParam);
                    }

                    switch (sParam)
                    {
                        case "-logfile":
                            break;

                        case "-migrationproject":
                            break;

                        case "-verbose":
                            // Raising the log level here affects only the messages logged after
                            // this option.
                            Logger.SetLogLevel(LogSeverities.Debug);
                            break;

                        case "-localacsstore":
                            Instance.LocalACSStore = sValue;
                            break;
                        case "-directory":
                            // Options that take a value reject an empty one; the flag options
                            // further down reject any value at all.
                            if (sValue == null || string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            // Share sources are not validated here, whereas OU sources must be
                            // valid LDAP paths.
                            Instance.m_loSourceItems.Add(new SourceItemWrapper(SourceItemType.Share, sValue));
                            break;
                        case "-ou":
                            if (sValue == null || string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            FileSystemFunctions.ValidateLDAPPath(sValue);
                            Instance.m_loSourceItems.Add(new SourceItemWrapper(SourceItemType.OU, sValue));
                            break;
                        case "-defaultprofile":
                            if (sValue == null || string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            Instance.DefaultProfile = sValue;
                            break;

                        // Flag option written as "-usesourcepath" alone; "-usesourcepath:yes"
                        // throws InvalidParameterException.
                        case "-usesourcepath":
                            if (!string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            Instance.UseSourcePath = true;
                            break;

                        case "-targetpath":
                            if (sValue == null || string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            Instance.TargetPath = sValue;
                            break;

                        case "-targetwindows":
                            if (sValue == null || string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            // Only absolute file-system paths are accepted. An existing entry,
                            // such as one from the project file, is replaced.
                            FileSystemFunctions.ValidateAbsoluteFSPath(sValue);
                            if (Instance.TargetVirtDirs.ContainsKey("Windows"))
                            {
                                Instance.TargetVirtDirs.Remove("Windows");
                            }
                            Instance.TargetVirtDirs.Add("Windows", sValue);
                            break;

                        case "-targetprogramfiles":
                            if (sValue == null || string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            FileSystemFunctions.ValidateAbsoluteFSPath(sValue);
                            if (Instance.TargetVirtDirs.ContainsKey("Program Files"))
                            {
                                Instance.TargetVirtDirs.Remove("Program Files");
                            }
                            Instance.TargetVirtDirs.Add("Program Files", sValue);
                            break;

                        case "-targetuserprofiles":
                            if (sValue == null || string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            FileSystemFunctions.ValidateAbsoluteFSPath(sValue);
                            if (Instance.TargetVirtDirs.ContainsKey("User Profiles"))
                            {
                                Instance.TargetVirtDirs.Remove("User Profiles");
                            }
                            Instance.TargetVirtDirs.Add("User Profiles", sValue);
                            break;

                        case "-targetbitness":
                            if (sValue == null || string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            // Accepts x86 or x64 in any case. Anything else throws
                            // ArgumentException, which is reported as a parameter error.
                            Instance.TargetBitness = ParseProfileBitness(sValue);
                            break;

                        case "-conflicthandling":
                            if (sValue == null || string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            Instance.ConflictHandling = ParseConflictHandling(sValue);
                            break;

                        case "-updateuser":
                            if (!string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            Instance.UpdateUser = true;
                            break;
                        case "-filter":
                            if(sValue == null || string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            FileSystemFunctions.ValidateLDAPPath(sValue);
                            Instance.Filters.Add(sValue);
                            break;

                        // Flag option that sets TargetUPM.
                        case "-targetcpm":
                            if (!string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            Instance.TargetUPM = true;
                            break;

                        case "-donotsetowner":
                            if (!string.IsNullOrEmpty(sValue))
                            {
                                throw new InvalidParameterException(sValue, sParam);
                            }
                            Instance.DoNotSetOwner = true;
                            break;

                        // sArg is the full argument, so the error message shows the value as well.
                        default:
                            throw new ArgumentException(sArg);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first -logfile argument, strips surrounding double quotes from its value and,
        /// if the value names a valid file, switches the logger to it. An empty value throws
        /// InvalidParameterException. An invalid file name only prints a message, and logging stays
        /// where it was.
        /// </summary>
        private static void ParseLogFileLocation(ArrayList lsParams)
        {
            string sLogFile = string.Empty;
            foreach (string sArg in lsParams)
            {
                // Matched by prefix in any case. For example, "-LogFile:"C:\logs\run.log"" gives
                // C:\logs\run.log.
                if (sArg.StartsWith("-logfile", StringComparison.CurrentCultureIgnoreCase))
                {
                    string sParam = string.Empty;
                    string sValue = string.Empty;
                    SplitParameter(sArg, out sParam, out sValue);
                    sLogFile = sValue.Trim(new char[] { '"' });

                    if (!string.IsNullOrEmpty(sLogFile))
                    {
                        // The first non-empty value wins; ParseParameters warns about any later
                        // -logfile arguments.
                        break;
                    }
                    else
                    {
                        throw new InvalidParameterException(sLogFile, "-logfile");
                    }
                }
            }

            if (string.IsNullOrEmpty(sLogFile))
            {
                return;
            }

            if (FileSystemFunctions.ValidateIsFile(sLogFile))
            {
                Logger.SetLogFile(sLogFile);
                return;
            }

            // The message shows the rejected name and the log file still in use.
            Console.WriteLine(HelperFunctions.FormatHelper(Errors.LogFileNameInvalid, sLogFile, Logger.GetLogFile()));
            Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.LogFileNameInvalid; }, sLogFile, Logger.GetLogFile());
        }

        /// <summary>
        /// Loads the project file named by the first -migrationproject argument and copies its
        /// settings onto the singleton. The name is split off before comparing, so only an exact
        /// -migrationproject, in any case, counts. A load failure becomes an ArgumentException
        /// carrying the file name and cause, which ProcessCmdLineParams reports as a parameter
        /// error.
        /// </summary>
        private static void ParseMigProjectFile(ArrayList lsParams)
        {
            string sMigrationProjectFileName = string.Empty;
            foreach (string sArg in lsParams)
            {
                if (sArg.StartsWith("-migrationproject", StringComparison.CurrentCultureIgnoreCase))
                {
                    string sParam = string.Empty;
                    string sValue = string.Empty;
                    SplitParameter(sArg, out sParam, out sValue);
                    sParam = sParam.ToLower();

                    if (sParam == "-migrationproject")
                    {
                        sMigrationProjectFileName = sValue.Trim(new char[] { '"' });
                        if (!string.IsNullOrEmpty(sMigrationProjectFileName))
                        {
                            break;
                        }
                        else
                        {
                            throw new InvalidParameterException(sMigrationProjectFileName, "-migrationproject");
                        }
                    }
                }
            }

            if (string.IsNullOrEmpty(sMigrationProjectFileName))
            {
                return;
            }

            MigrationProjectSettings oMigrationProject = new MigrationProjectSettings();
            
            try
            {
                oMigrationProject.LoadProjectFile(sMigrationProjectFileName);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(HelperFunctions.FormatHelper(Errors.MigProjectLoadFailed, sMigrationProjectFileName, ex.Message));
            }

            // No ACS collection is passed here, so ProcessParameters later loads the definitions
            // from LocalACSStore.
            FillWithProjectSettings(oMigrationProject, null);
        }

        /// <summary>
        /// Replaces the singleton's sources, AD variables, virtual directories, statistics, items
        /// and tick counts with the project's values, so a reused instance starts a run clean. ACS
        /// configs and filters are appended with AddRange. A null project throws
        /// ArgumentNullException, and a null oACSCollection leaves ACSDefinitions unchanged.
        /// </summary>
        public static void FillWithProjectSettings(MigrationProjectSettings oMigrationProject, ACSCollection oACSCollection)
        {
            if (oMigrationProject == null)
            {
                throw new ArgumentNullException("oMigrationProject");
            }

            // Fill also properties as member of a singleton instance of this class
            Instance.m_loSourceItems.Clear();
            Instance.m_loADVariables.Clear();
            Instance.TargetVirtDirs.Clear();
            Instance.StatsFailed.Clear();
            Instance.StatsSucceeded.Clear();
            Instance.StatsWarnings.Clear();
            Instance.m_loMigItems.Clear();
            Instance.SuccessfulMigrationTickCounts.Clear();

            Instance.m_loSourceItems.AddRange(oMigrationProject.SourceProfileProperties.GetSourceItems());
            Instance.m_loADVariables.AddRange(oMigrationProject.SourceProfileProperties.ADVariables);
            // String.Clone returns the same string instance, so these casts amount to plain
            // assignments.
            Instance.DefaultProfile = (string)oMigrationProject.TargetProfileProperties.DefaultProfilePath.Clone();
            if (oACSCollection != null)
            {
                Instance.ACSDefinitions = (ACSCollection)oACSCollection.Clone();
            }
            // Only non-empty directories become entries; a missing key later means automatic
            // detection.
            if (!string.IsNullOrEmpty(oMigrationProject.TargetProfileProperties.WindowsDir))
            {
                Instance.TargetVirtDirs.Add("Windows", (string)oMigrationProject.TargetProfileProperties.WindowsDir.Clone());
            }
            if (!string.IsNullOrEmpty(oMigrationProject.TargetProfileProperties.ProgramFilesDir))
            {
                Instance.TargetVirtDirs.Add("Program Files", (string)oMigrationProject.TargetProfileProperties.ProgramFilesDir.Clone());
            }
            if (!string.IsNullOrEmpty(oMigrationProject.TargetProfileProperties.ProfilesDir))
            {
                Instance.TargetVirtDirs.Add("User Profiles", (string)oMigrationProject.TargetProfileProperties.ProfilesDir.Clone());
            }
            Instance.m_loACSMigConfigs.AddRange(oMigrationProject.ACSConfigs.AsReadOnly());
            Instance.UseSourcePath = oMigrationProject.TargetProfileProperties.UseSamePath;
            Instance.TargetPath = (string)oMigrationProject.TargetProfileProperties.TargetPath.Clone();
            Instance.TargetBitness = oMigrationProject.TargetProfileProperties.Bitness;
            Instance.ConflictHandling = oMigrationProject.TargetProfileProperties.ConflictHandling;
            // Verbose only raises the log level; a project without it does not lower the level.
            if (oMigrationProject.Verbose)
            {
                Logger.SetLogLevel(LogSeverities.Debug);
            }
            Instance.UpdateUser = oMigrationProject.TargetProfileProperties.UpdateUser;
            Instance.Filters.AddRange(oMigrationProject.SourceProfileProperties.Filter.AsReadOnly());
            Instance.TargetUPM = oMigrationProject.TargetProfileProperties.TargetUPM;
            Instance.DoNotSetOwner = oMigrationProject.TargetProfileProperties.DoNotSetOwner;
            Instance.PreScript = oMigrationProject.TargetProfileProperties.PreScript;
            Instance.PostScript = oMigrationProject.TargetProfileProperties.PostScript;
        }

        /// <summary>
        /// Splits "-name:value" at the first colon, so later colons stay in the value:
        /// "-targetpath:C:\Profiles" gives "-targetpath" and "C:\Profiles". Without a colon, the
        /// whole argument is the name and the value is empty.
        /// </summary>
        private static void SplitParameter(string sArg, out string sParam, out string sValue)
        {
            sParam = string.Empty;
            sValue = string.Empty;

            int nPos = sArg.IndexOf(':');
            if( nPos != -1 )
            {
                sParam = sArg.Substring(0, nPos);

                // A trailing colon, as in "-ou:", gives an empty value, which throws
                // ArgumentException just below.
                sValue = (sArg.Length > nPos ? sArg.Substring(nPos+1) : string.Empty);

                if (string.IsNullOrEmpty(sValue))
                {
                    throw new ArgumentException(HelperFunctions.FormatHelper(Errors.CmdLineInvalidValue, sValue, sParam));
                }
            }
            else
            {
                sParam = sArg;
            }
        }

        /// <summary>
        /// Maps the value, in any case, to x86 or x64. Any other text throws ArgumentException
        /// naming -targetbitness.
        /// </summary>
        private static Bitness ParseProfileBitness(string sBitness)
        {
            string sHelp = sBitness.ToLower();

            switch (sHelp)
            {
                case "x86":
                    return Bitness.x86;

                case "x64":
                    return Bitness.x64;

                default:
                    throw new ArgumentException(HelperFunctions.FormatHelper(Errors.CmdLineInvalidValue, sBitness, "-targetbitness"));
            }
        }

        /// <summary>
        /// Maps overwrite, rename or skip, in any case, to the enum. Any other text throws
        /// ArgumentException naming -conflicthandling.
        /// </summary>
        private static ConflictHandling ParseConflictHandling(string sConflictHandling)
        {
            string sHelp = sConflictHandling.ToLower();

            switch (sHelp)
            {
                case "overwrite":
                    return ConflictHandling.Overwrite;

                case "rename":
                    return ConflictHandling.Rename;

                case "skip":
                    return ConflictHandling.Skip;

                default:
                    throw new ArgumentException(HelperFunctions.FormatHelper(Errors.CmdLineInvalidValue, sConflictHandling, "-conflicthandling"));
            }
        }

        /// <summary>
        /// Escapes the characters that LDAP search filters reserve as a backslash plus a hex pair,
        /// so a user name cannot change the structure of the filter. For example, "a*b(c)" becomes
        /// "a\2ab\28c\29". Each input character is written once, so a backslash produced by one
        /// escape is never escaped again. Null and empty strings come back unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string sValue)
        {
            if (string.IsNullOrEmpty(sValue)) return sValue;

            StringBuilder sbEscaped = new StringBuilder();
            foreach (char cChar in sValue)
            {
                switch (cChar)
                {
                    case '\\': sbEscaped.Append(@"\5c"); break;
                    case '*': sbEscaped.Append(@"\2a"); break;
                    case '(': sbEscaped.Append(@"\28"); break;
                    case ')': sbEscaped.Append(@"\29"); break;
                    case '\0': sbEscaped.Append(@"\00"); break;
                    default: sbEscaped.Append(cChar); break;
                }
            }
            return sbEscaped.ToString();
        }

        /// <summary>
        /// Sets the AD profile path of the account matching sUserName in sDomain to sPath. Only the
        /// first match that has the attribute is touched, and only if it already held a non-empty
        /// path; accounts without one are left as they are. Empty arguments throw
        /// ArgumentNullException, which MigrateSingleItem turns into a warning.
        /// </summary>
        private static void UpdateProfilePath(string sDomain, string sUserName, string sPath)
        {
            if (string.IsNullOrEmpty(sDomain)) throw new ArgumentNullException("sDomain");
            if (string.IsNullOrEmpty(sUserName)) throw new ArgumentNullException("sUserName");
            if (string.IsNullOrEmpty(sPath)) throw new ArgumentNullException("sPath");
                
            DirectoryEntry oDomEntry = new DirectoryEntry("LDAP://" + sDomain);
            DirectorySearcher oSearcher = new DirectorySearcher(oDomEntry);
            // The filter ANDs the user-class constant with the account-name attribute equal to the
            // escaped user name.
            oSearcher.Filter = "(&"+ConstActiveDirectory.sObjectClassUser+"("+ConstActiveDirectory.sSamAccountName+"="+EscapeLdapFilterValue(sUserName)+"))";
            DirectoryEntry oEntry = null;
            foreach (SearchResult oSearchResult in oSearcher.FindAll())
            {
                oEntry = oSearchResult.GetDirectoryEntry();
                if (oEntry.Properties.Contains(ConstActiveDirectory.sProfilePath))
                {
                    string sOld = oEntry.Properties[ConstActiveDirectory.sProfilePath].Value.ToString();
                    if (string.IsNullOrEmpty(sOld))
                    {
                        break;
                    }
                    // Clear followed by Add replaces the value, and CommitChanges writes it to the
                    // directory.
                    oEntry.Properties[ConstActiveDirectory.sProfilePath].Clear();
                    oEntry.Properties[ConstActiveDirectory.sProfilePath].Add(sPath);
                    oEntry.CommitChanges();
                    if (oEntry != null) oEntry.Close();
                    break;
                }
            }
            if (oDomEntry != null) oDomEntry.Close(); 
        }

        #endregion
        #region Public Methods, Parameter
        /// <summary>
        /// Keeps the largest category seen, so the exit code reports the worst outcome. Starting
        /// from 0, a call with 5 followed by a call with 3 leaves 5.
        /// </summary>
        public void SetErrorLevel(int errorLevel)
        {
            //highest errorLevel will be reported!
            if (errorLevel > ErrorLevel)
            {
                ErrorLevel = errorLevel;
            }
        }
        /// <summary>
        /// Checks the settings a run needs, then builds the migration items. Each failed check
        /// throws ArgumentException with the reason, and MigrateInternal logs and rethrows it. The
        /// checks run in this order: default profile set, present and loadable; target path or
        /// UseSourcePath; ACS definitions; target bitness.
        /// </summary>
        public void ProcessParameters()
        {
            // DefaultProfile
            if (string.IsNullOrEmpty(DefaultProfile))
            {
                throw new ArgumentException(Errors.DefaultProfileNotSet);
            }
            if (!FileSystemFunctions.DirExists(DefaultProfile))
            {
                throw new ArgumentException(HelperFunctions.FormatHelper(Errors.DefaultProfileNotFound, DefaultProfile));
            }
            UserProfile defProfile = null;
            try
            {
                // Loading the default profile proves it is usable. The finally block cleans it up
                // whether or not the load worked, and any load error is replaced by the not-found
                // message.
                defProfile = new UserProfile(DefaultProfile, true);
            }
            catch
            {
                throw new ArgumentException(HelperFunctions.FormatHelper(Errors.DefaultProfileNotFound, DefaultProfile));
            }
            finally {
                if (defProfile != null) defProfile.CleanUp();
                defProfile = null;
            }

            // TargetPath
            if (!UseSourcePath && string.IsNullOrEmpty(TargetPath))
            {
                throw new ArgumentException(Errors.TargetPathNotSetAndOptionNotSpecified);
            }

            // Cancellation is polled between the slower steps.
            if (this._isCanceled) { throw new CancelEventException(); }

            // ACSDefinitions
            if (ACSDefinitions == null)
            {
                ACSDefinitions = new ACSCollection();

                if (string.IsNullOrEmpty(LocalACSStore))
                {
                    throw new ArgumentException(Errors.NoACSDefsPath);
                }

                if (!FileSystemFunctions.DirExists(LocalACSStore))
                {
                    throw new ArgumentException(HelperFunctions.FormatHelper(Errors.DirNotFound, LocalACSStore));
                }

                // Definitions come from the Pririvo and UserLibrary subfolders of the store,
                // joined with a backslash.
                ACSDefinitions.LoadACSFromDir(HelperFunctions.CombinePathAndName(LocalACSStore, "Pririvo", "\\"));
                ACSDefinitions.LoadACSFromDir(HelperFunctions.CombinePathAndName(LocalACSStore, "UserLibrary", "\\"));
                if (this._isCanceled) { throw new CancelEventException(); }
                // Without configs from the project, every loaded definition gets a default config.
                // With them, any config that names an unknown definition or lacks a target bitness
                // is dropped.
                if (m_loACSMigConfigs.Count <= 0)
                {
                    AddACSMigConfigs();
                }
                else
                {
                    CheckACSMigConfigs();
                }
            }

            if (this._isCanceled) { throw new CancelEventException(); }
            // m_loADVariables: no check required: for each $(Var), replacement is done or constant string
            // TargetVirtDirs: no check: OS value will be used, FS pathes are checked in ParseParameters()
            // SourceBitness: no check, detection works for source profiles

            if (TargetBitness == Bitness.uninitialized)
            {
                throw new ArgumentException(Errors.TargetArchitectureNotSet);
            }

            // Items are built only after every settings check has passed.
            CreateMigItemsFromSources();
        }

        /// <summary>
        /// Walks backwards so that RemoveAt never shifts an index not yet visited. Each removed
        /// config is logged with its GUID.
        /// </summary>
        private void CheckACSMigConfigs()
        {
            for (int i = (m_loACSMigConfigs.Count - 1); i >= 0; i--)
            {
                if (!ACSDefinitions.ContainsACSDefinition(m_loACSMigConfigs[i].m_sACSGUID))
                {
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ACSDefNotFound; }, m_loACSMigConfigs[i].m_sACSGUID);
                    m_loACSMigConfigs.RemoveAt(i);
                }
                else if (m_loACSMigConfigs[i].m_eTrgtBitness == Bitness.uninitialized)
                {
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ACSInstallPathNotSet; }, m_loACSMigConfigs[i].m_sACSGUID);
                    m_loACSMigConfigs.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Expands each source into profiles and turns each profile into a migration item. A
        /// profile that cannot be paired is logged and counted in StatsFailed instead of stopping
        /// the run.
        /// </summary>
        public void CreateMigItemsFromSources()
        {
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigItemCreationStart; });
            
            foreach (SourceItemWrapper oSource in m_loSourceItems)
            {
                // CountProfiles fills oSource.Profiles and gives each profile an update mode
                // derived from UpdateUser and the source's RDS choice.
                oSource.CountProfiles(UpdateUser, oSource.UseRDSPath, m_loADVariables);
                if (this._isCanceled) { throw new CancelEventException(); }
                foreach (ProfileWrapper oProfile in oSource.Profiles)
                {
                    CreateProfilePairWrapper(oProfile);
                }
            }

            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigItemCreationStop; });
        }

        /// <summary>
        /// Builds one item for a profile and adds it to m_loMigItems when CreateProfilePair returns
        /// without throwing. Each known exception type gets its own message and category in
        /// StatsFailed, keyed by the profile path. Any other exception is recorded with its method
        /// and message.
        /// </summary>
        private void CreateProfilePairWrapper(ProfileWrapper oProfile)
        {
            ProfileMigrationItem oMigItem = new ProfileMigrationItem();
            oMigItem.eUpdateUser = oProfile.UpdateMode;
            try
            {
                CreateProfilePair(oProfile.Path, oMigItem);
            }
            catch (Exception ex)
            {
                if (ex is ObjectAlreadyExistsException)
                {
                    Logger.Log(LogSeverities.Error, LogCategories.Profile, delegate() { return Errors.ProfilePathsConflict; }, oProfile.Path);
                    StatsFailed.Add(oProfile.Path, HelperFunctions.FormatHelper(Errors.ProfilePathsConflict, oProfile.Path));
                    SetErrorLevel(CommonFunctions.Category.migrationFailed);
                }
                else if (ex is DirectoryNotFoundException)
                {
                    Logger.Log(LogSeverities.Error, LogCategories.Profile, delegate() { return Errors.ProfileNotFound; }, oProfile.Path);
                    StatsFailed.Add(oProfile.Path, HelperFunctions.FormatHelper(Errors.ProfileNotFound, oProfile.Path));
                    SetErrorLevel(CommonFunctions.Category.sourceProfileNotFound);
                }
                else if (ex is InvalidDataException)
                {
                    Logger.Log(LogSeverities.Error, LogCategories.Profile, delegate() { return Errors.ProfileMigItemCreationFailed; }, oProfile.Path);
                    StatsFailed.Add(oProfile.Path, HelperFunctions.FormatHelper(Errors.ProfileMigItemCreationFailed, oProfile.Path));
                    SetErrorLevel(CommonFunctions.Category.migrationFailed);
                }
                else if (ex is OwnerNotDeterminedException)
                {
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ProfileOwnerDetectionFailed; }, oProfile.Path);
                    StatsFailed.Add(oProfile.Path, HelperFunctions.FormatHelper(Errors.ProfileOwnerDetectionFailed, oProfile.Path));
                    SetErrorLevel(CommonFunctions.Category.migrationOwnerSIDNotDetermined);
                }
                else
                {
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ExceptionCaught; }, ex.TargetSite.ToString(), ex.Message);
                    StatsFailed.Add(oProfile.Path, HelperFunctions.FormatHelper(Errors.ExceptionCaught, ex.TargetSite.ToString(), ex.Message));
                    SetErrorLevel(CommonFunctions.Category.migrationFailed);
                }
                return;
            }
            m_loMigItems.Add(oMigItem);
        }

        /// <summary>
        /// Loads the source profile, then derives the target path and target profile object.
        /// Mandatory profiles are skipped with a debug message. When the derived target equals the
        /// source path, ConflictHandling decides: Skip throws, while Overwrite and Rename first
        /// move the source aside so the target path becomes free.
        /// </summary>
        private void CreateProfilePair(string sSrcProfile, ProfileMigrationItem oMigItem)
        {
            if (oMigItem == null)
            {
                throw new ArgumentNullException("oMigItem");
            }

            ProfileType eType = ProfileFunctions.GetProfileType(sSrcProfile, string.Empty);

            if (eType == ProfileType.Mandatory)
            {
                Logger.Log(LogSeverities.Debug, LogCategories.General, delegate() { return Warnings.MandatatoryProfileNotAllowed; }, sSrcProfile);
                return;
            }

            // get user information from source profile by loading it
            oMigItem.oSourceProfile = new UserProfile(sSrcProfile, false);
            string sTargetPath = string.Empty;
            if (!UseSourcePath)
            {
                // Try to get user information from source user name
                if (string.IsNullOrEmpty(TargetPath))
                {
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.TargetPathNotSetAndOptionNotSpecified; });
                    return;
                }
                // Trailing backslashes are dropped so the separator added below is never doubled.
                // This changes the property itself, so later items see the trimmed value.
                TargetPath = TargetPath.TrimEnd(new char[] { '\\' });
                if (!TargetPath.ToLower().Contains("%username%".ToLower()))
                {
                    sTargetPath = TargetPath + @"\" + oMigItem.oSourceProfile.m_sUserName + "." + oMigItem.oSourceProfile.m_sUserDomain;
                }
                else
                {
                    sTargetPath = TargetPath;
                    sTargetPath = sTargetPath.ToLower().Replace("%username%".ToLower(), oMigItem.oSourceProfile.m_sUserName);
                }
                sTargetPath = sTargetPath.ToLower().Replace("%userdomain%".ToLower(), oMigItem.oSourceProfile.m_sUserDomain);
            }
            else
            {
                sTargetPath = oMigItem.oSourceProfile.m_sPath;
                if (UserProfile.GetProfileVersion(oMigItem.oSourceProfile.m_sPath) == ProfileVersion.V2)
                {
                    // may only happen when migrating from profile v2 to profile v1.
                    // here we expect v2 suffix in source, remove it and pass result as target paths
                    int nLen = sTargetPath.ToLower().LastIndexOf(".v2".ToLower());
                    if (nLen != -1)
                    {
                        sTargetPath = sTargetPath.Remove(nLen);
                    }
                }
            }

            // if target profile version is V2, add .V2 prefix
            if (UserProfile.GetProfileVersion(DefaultProfile) == ProfileVersion.V2 && !Instance.TargetUPM)
            {
                sTargetPath += StringConstants.V2PROFILE_SUFFIX;
            }

            // check if source and target pathes are the same
            if( oMigItem.oSourceProfile.m_sPath.Equals(sTargetPath, StringComparison.CurrentCultureIgnoreCase) == true )
            {
                // This branch is reached, for example, with UseSourcePath when the source and the
                // default profile share a version, because the derived target then equals the
                // source path. The comparison ignores case.
                switch (ConflictHandling)
                {
                    case ConflictHandling.Skip:
                        // skip this profile
                        throw new ObjectAlreadyExistsException(HelperFunctions.FormatHelper(Errors.ObjAlreadyExists, sTargetPath));
                    case ConflictHandling.Overwrite:
                        // source and target is the same
                        // so we will move source to any directory that we don't migrate 
                        // and set these to new user path.
                        // before going on we rename the profile
                        string sRenamed = oMigItem.oSourceProfile.m_sPath + "-Renamed" + HelperFunctions.GenerateAppendix(false);
                        while (FileSystemFunctions.DirExists(sRenamed)) sRenamed = oMigItem.oSourceProfile.m_sPath + "-Renamed" + HelperFunctions.GenerateAppendix(true);
                        // The new name is the source path plus "-Renamed" and an appendix,
                        // regenerated until no folder of that name exists. A failed move is logged
                        // and rethrown, so CreateProfilePairWrapper records the profile as failed.
                        try
                        {
                            FileSystemFunctions.MoveFileOrDir(oMigItem.oSourceProfile.m_sPath, sRenamed);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.MigTrgtProfileRenamingFailed; }, oMigItem.oSourceProfile.m_sPath, ex.Message);
                            throw;
                        }
                        // m_sOriginalPath marks the move. MigrateSingleProfile uses it to report
                        // the source as replaced or renamed, and the revert moves the source back
                        // to that path. m_bRemove is set only for Overwrite.
                        oMigItem.oSourceProfile.m_sOriginalPath = oMigItem.oSourceProfile.m_sPath;
                        oMigItem.oSourceProfile.m_sPath = sRenamed;
                        oMigItem.oSourceProfile.m_bRemove = true;
                        break;
                    case ConflictHandling.Rename:
                        // source and target is the same
                        // so we will move source to any directory that we don't migrate 
                        // and set these to new user path.
                        // before going on we rename the profile
                        string sRenamed2 = oMigItem.oSourceProfile.m_sPath + "-Renamed" + HelperFunctions.GenerateAppendix(false);
                        while (FileSystemFunctions.DirExists(sRenamed2)) sRenamed2 = oMigItem.oSourceProfile.m_sPath + "-Renamed" + HelperFunctions.GenerateAppendix(true);
                        try
                        {
                            FileSystemFunctions.MoveFileOrDir(oMigItem.oSourceProfile.m_sPath, sRenamed2);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.MigTrgtProfileRenamingFailed; }, oMigItem.oSourceProfile.m_sPath, ex.Message);
                            throw;
                        }
                        // Source has been renamed, target not, in the mass migration mode it is checked for target existence.
                        oMigItem.oSourceProfile.m_sOriginalPath = oMigItem.oSourceProfile.m_sPath;
                        oMigItem.oSourceProfile.m_sPath = sRenamed2;
                        break;
                    default:
                        // Reached only with a ConflictHandling value outside the three handled
                        // ones.
                        throw new ArgumentException("m_eConflictHandling");
                }
            }


            // The target gets the source's SID, the target bitness and the virtual directory map;
            // UPM is recorded on it afterwards when requested.
            oMigItem.oTargetProfile = new UserProfile(sTargetPath, oMigItem.oSourceProfile.m_sUserSID, TargetBitness, TargetVirtDirs);
            if (TargetUPM) oMigItem.oTargetProfile.m_eProfile = Profile.UPM;

            Logger.Log(LogSeverities.Debug, LogCategories.General, delegate() { return Information.MigItemAdded; }, oMigItem.oSourceProfile.m_sUserName, oMigItem.oSourceProfile.m_sPath, oMigItem.oTargetProfile.m_sPath);
        }

        /// <summary>
        /// Runs the whole migration and, even if it throws, prints the summary of StatsSucceeded,
        /// StatsWarnings and StatsFailed. With bConsoleSummary, a temporary logger observer echoes
        /// every log message to the console while the summary is written, and it is removed
        /// afterwards. The migrating-users list is cleared both before and after the run.
        /// </summary>
        public void Migrate(bool bConsoleSummary)
        {
            try
            {
                // clean previous migration and logon users
                PMLicensingComponent.MigratedUsers.ClearMigratingUsers();
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigStartHeader; });
                MigrateInternal(bConsoleSummary);
            }
            finally
            {
                // registring observer temporarily
                Logger.ObserverDelegate oObserver = null;
                if (bConsoleSummary)
                {
                    oObserver = delegate(LogSeverities nSeverity, LogCategories category, string method, string sMessage)
                    {
                        Console.WriteLine(sMessage);
                    };
                    Logger.RegisterObserver(oObserver);
                }

                #region Printing summary of migration progress
                // The counts are printed only when some profile has a result. Each count is logged
                // against nMigSum, the total of all three tables; for example, 7 succeeded, 1
                // warning and 2 failed give a total of 10.
                if (Instance.StatsSucceeded.Count > 0 ||
                    Instance.StatsWarnings.Count > 0 ||
                    Instance.StatsFailed.Count > 0)
                {
                    Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.SummaryHeader; });
                    int nMigSum = Instance.StatsSucceeded.Count + Instance.StatsWarnings.Count + Instance.StatsFailed.Count;

                    if (Instance.StatsSucceeded.Count > 0)
                    {
                        Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.SummarySucceededCount; }, Instance.StatsSucceeded.Count.ToString(), nMigSum.ToString());
                    }

                    if (Instance.StatsWarnings.Count > 0)
                    {
                        Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.SummaryWarningsCount; }, Instance.StatsWarnings.Count.ToString(), nMigSum.ToString());
                    }

                    if (Instance.StatsFailed.Count > 0)
                    {
                        Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.SummaryFailedCount; }, Instance.StatsFailed.Count.ToString(), nMigSum.ToString());
                    }

                    Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.SummarySplitter; });
                }

                if (Instance.StatsSucceeded.Count > 0)
                {
                    Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.SummarySuccessHeader; });
                    foreach (DictionaryEntry oEntry in Instance.StatsSucceeded)
                    {
                        Logger.Log(LogSeverities.Info, LogCategories.Profile, delegate() { return Information.SummaryEntry; }, oEntry.Key.ToString(), oEntry.Value.ToString());
                    }
                }

                if (Instance.StatsWarnings.Count > 0)
                {
                    Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.SummaryWarningsHeader; });
                    foreach (DictionaryEntry oEntry in Instance.StatsWarnings)
                    {
                        Logger.Log(LogSeverities.Info, LogCategories.Profile, delegate() { return Information.SummaryEntry; }, oEntry.Key.ToString(), oEntry.Value.ToString());
                    }
                }

                if (Instance.StatsFailed.Count > 0)
                {
                    Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.SummaryFailedHeader; });
                    foreach (DictionaryEntry oEntry in Instance.StatsFailed)
                    {
                        Logger.Log(LogSeverities.Info, LogCategories.Profile, delegate() { return Information.SummaryEntry; }, oEntry.Key.ToString(), oEntry.Value.ToString());
                    }
                }
                #endregion

                if (bConsoleSummary)
                {
                    Logger.UnregisterObserver(oObserver);
                }

                // clean logon users: logged on users are always success
                PMLicensingComponent.MigratedUsers.ClearMigratingUsers();
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigEndHeader; });
            }
        }
    

        /// <summary>
        /// Runs one migration. It checks parameters, applies licence limits and drops duplicate
        /// SIDs. It then starts one BackgroundWorker per item, never more at once than the
        /// semaphore allows, and waits for all of them before reporting. Early exits set a category
        /// and return without starting any worker; a failed ProcessParameters is logged and
        /// rethrown.
        /// </summary>
        private void MigrateInternal(bool bConsole)
        {
            m_nProgress = 0.01;
            if (ProgressObserver != null)
            {
                ProgressObserver(m_nProgress, Progress.ProcessingParameters);
            }

            try
            {
                ProcessParameters();
            }
            catch (Exception ex)
            {
                Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.MigFailedMsg; }, ex.Message);
                throw;
            }

            m_nProgress = 0.02;
            if (ProgressObserver != null)
            {
                ProgressObserver(m_nProgress, Progress.PreliminaryChecks);
            }

            // A licence type below Evaluation means nothing migrates, and the level becomes
            // expired.
            if (PMLicensingComponent.Instance.HighestLicenseTypeAvailable < PMLicenseTypeEnum.Evaluation)
            {
                Logger.Log(LogSeverities.Critical, LogCategories.General, delegate() { return Errors.EvaluationExpired; }, "Migrate");
                if (bConsole) Console.WriteLine(Errors.EvaluationExpired);
                SetErrorLevel(CommonFunctions.Category.expired);
                return;
            }
            
            if (PMLicensingComponent.Instance.HighestLicenseTypeAvailable == PMLicenseTypeEnum.Evaluation)
            {
                // Evaluation keeps the first N items in list order and moves the rest to
                // StatsFailed. For example, with a limit of 5 and 8 items, the items at indices 5
                // to 7 are removed.
                if (m_loMigItems.Count > PMLicensingConstants.NumberOfMigrationsInEvalualitionVersion)
                {
                    Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.EvaluationToManyProfiles; }, "Migrate", PMLicensingConstants.NumberOfMigrationsInEvalualitionVersion.ToString());
                    for (int i = (int)PMLicensingConstants.NumberOfMigrationsInEvalualitionVersion; i < m_loMigItems.Count; i++)
                    {
                        StatsFailed.Add(m_loMigItems[i].oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Errors.EvaluationProfileRemoved, PMLicensingComponent.Instance.NumOfLicensedUsers));
                        Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.EvaluationRemovingProfile; }, m_loMigItems[i].oSourceProfile.m_sPath);
                    }
                    m_loMigItems.RemoveRange((int)PMLicensingConstants.NumberOfMigrationsInEvalualitionVersion, m_loMigItems.Count - (int)PMLicensingConstants.NumberOfMigrationsInEvalualitionVersion);
                    SetErrorLevel(CommonFunctions.Category.epmInvalid);
                }
            }
            else
            {
                LimitUsersToMigrateToLicense();
            }

            if (this._isCanceled) { throw new CancelEventException(); }

            LogMigrationParameters();

            // Taken after licence trimming, so profiles removed by it or failed during item
            // creation count in the totals shown to the GUI.
            int nOriginalNumberOfMigs = m_loMigItems.Count + StatsFailed.Count;

            // With no items left, the run ends here; the GUI still gets a summary, so failures
            // from item creation remain visible.
            if (m_loMigItems.Count == 0)
            {
                m_nProgress = 1.0;
                if (ProgressObserver != null)
                {
                    //displaying migration summary for folder profile migration via GUI
                    string sMigrationSummary = "";
                    sMigrationSummary += HelperFunctions.FormatHelper(Progress.MigrationSummarySuccess, nOriginalNumberOfMigs, StatsSucceeded.Count);
                    if (StatsWarnings.Count > 0) sMigrationSummary += HelperFunctions.FormatHelper(Progress.MigrationSummaryWarning, nOriginalNumberOfMigs, StatsWarnings.Count);
                    if (StatsFailed.Count > 0) sMigrationSummary += HelperFunctions.FormatHelper(Progress.MigrationSummaryFail, nOriginalNumberOfMigs, StatsFailed.Count);
                    m_nProgress = 1.0;
                    ProgressObserver(1.0, sMigrationSummary);
                }
                Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.NoMigrationItems; });
                Console.WriteLine(Warnings.NoMigrationItems);
                SetErrorLevel(CommonFunctions.Category.noProfilesToProcess);
                return;
            }
            if (m_loACSMigConfigs.Count == 0)
            {
                m_nProgress = 1.0;
                if (ProgressObserver != null)
                {
                    ProgressObserver(m_nProgress, Progress.NoACSConfigsFound);
                }
                Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.NoACSMigrationConfigs; });
                Console.WriteLine(Warnings.NoACSMigrationConfigs);
                SetErrorLevel(CommonFunctions.Category.noACSMignConfigs);
                return;
            }

            // Must run before dispatch. Items sharing a SID are reduced to the first one, and the
            // rest are recorded as failed.
            FixDuplicateSrcProfiles();

            // Reset for each run, so the worker progress count starts from zero.
            m_nCurrent = 0;

            m_nProgress = 0.03;
            if (ProgressObserver != null)
            {
                ProgressObserver(m_nProgress, Progress.StartingMigration);
            }

            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigrationStart; });
            

            // parallelized method start
            foreach (ProfileMigrationItem oProfile in m_loMigItems)
            {
                // check if this user is already migrated
                bool bPreventAddingUserToMigratingUsers = AddUserToMigratingUsersIfNotExistent(oProfile);

                // If number under license has been exeeded, ask for licenses and wait "forever"
                if (PMLicensingComponent.Instance.NumOfLicensedUsers != 0 && ((long)PMLicensingComponent.Instance.NumOfLicensedUsers - PMLicensingComponent.MigratedUsers.NumberofMigratedAndMigratingUsers) < 0 && !bPreventAddingUserToMigratingUsers)
                {
                    // Reached when a licence count is set, migrated plus migrating users exceed
                    // it, and this user is not already covered. For example, 10 licences with 11
                    // counted users gives -1. The helper above has already added a new user to the
                    // migrating list, so that user is part of the count.
                    SetErrorLevel(10);
                    Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.DelayedMigration; }, oProfile.oSourceProfile.m_sPath);
                    if (ProgressObserver != null && !bConsole)
                    {
                        // wait for license notification
                        ProgressObserver(m_nProgress, null);
                        // An interactive run blocks here, with no timeout, until another thread
                        // sets _ContinueMigrationEvent.
                        _ContinueMigrationEvent.WaitOne();
                    }
                    // count down is done for non-interactive migrations only (missing license key behaves like just-in-time licensing then)
                    else if (PMLicensingComponent.Instance.HighestLicenseTypeAvailable > PMLicenseTypeEnum.Evaluation)
                    {
                        // A console run with a licence type above Evaluation shows a 60-second
                        // countdown. It prints a dot each second, and the remaining seconds at 50,
                        // 40, 30, 20 and 10, checks for cancel every second, then waits for a key
                        // press. Other console runs go on without waiting.
                        Console.Write(Information.UnderlicensedMigrationCountdownStart);
                        for (int i = 60; i > 0; i--)
                        {
                            if (i % 10 == 0 && i != 60)
                            {
                                Console.Write(" " + i.ToString() + " ");
                            }
                            else
                            {
                                Console.Write(".");
                            }

                            if (this._isCanceled) { throw new CancelEventException(); }

                            // wait for license
                            Thread.Sleep(1000);
                        }
                        Console.Write(Information.UnderlicensedMigrationCountdownEnd);
                        Console.ReadKey(true);
                        Console.WriteLine("");
                    }
                }

                // Blocks while the maximum number of workers is running; MigrationThreadEnded
                // releases a slot.
                _NumOfSimultaneousThreads.WaitOne();
                // Release the Semaphore only if migration is not canceled before migration is finished: done in MigrationThreadEnded
                if (_isCanceled) break;

                // Created unset and added before the worker starts, so the wait below always
                // includes it.
                ManualResetEvent oWaitHandle = new ManualResetEvent(false);
                _WaitHandles.Add(oWaitHandle);

                BackgroundWorker oWorker = new BackgroundWorker();
                oWorker.WorkerReportsProgress = true;
                oWorker.DoWork += StartMigrationThread;
                // The lambda captures this item's own handle, so each completion sets exactly its
                // own event.
                oWorker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
                {
                    MigrationThreadEnded(sender, e, oWaitHandle);
                };
                // The item travels as the DoWork argument and comes back as e.Result for cleanup.
                oWorker.RunWorkerAsync(oProfile);
            }

            // Wait for threads to finish
            int nNumOfPackages = _WaitHandles.Count / 64;
            // WaitHandle.WaitAll accepts at most 64 handles, so the list is waited on in groups of
            // 64. With 130 handles that means 2 full groups plus a group of 2, three waits in all;
            // 128 handles give exactly 2 full groups.
            int nRemains = _WaitHandles.Count % 64;
            if (nRemains != 0) nNumOfPackages++;
            for (int nPosition = 0; nPosition < nNumOfPackages; nPosition++)
            {
                if (nPosition == nNumOfPackages - 1 && nRemains > 0)
                    WaitHandle.WaitAll(_WaitHandles.GetRange(nPosition * 64, nRemains).ToArray());
                else
                    WaitHandle.WaitAll(_WaitHandles.GetRange(nPosition * 64, 64).ToArray());
            }
            // parallelized method stop

            if (ProgressObserver != null)
            {
                //displaying migration summary for threaded migration via GUI
                string sMigrationSummary = string.Empty;
                if (m_loMigItems.Count <= 0)
                {
                    sMigrationSummary = Progress.NoProfilesMigrated;
                }
                else
                {
                    sMigrationSummary += HelperFunctions.FormatHelper(Progress.MigrationSummarySuccess, nOriginalNumberOfMigs, StatsSucceeded.Count);
                    sMigrationSummary += StatsWarnings.Count > 0 ? HelperFunctions.FormatHelper(Progress.MigrationSummaryWarning, nOriginalNumberOfMigs, StatsWarnings.Count) : string.Empty;
                    sMigrationSummary += StatsFailed.Count > 0 ? HelperFunctions.FormatHelper(Progress.MigrationSummaryFail, nOriginalNumberOfMigs, StatsFailed.Count) : string.Empty;
                }
                m_nProgress = 1.0;
                ProgressObserver(1.0, sMigrationSummary);
            }

            // after that we reach the last progressbar step.
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigrationStop; });

            // Clean UserCollections - in GUI this is done earlier
            PMLicensingComponent.MigratedUsers.ClearMigratingUsers();
            // Persists the migrated-users collection after the migrating list has been cleared.
            pririvo.Licensing.MigratedUsersCollectionSerializer.SerializeObjectWrapper();
        }

        /// <summary>
        /// Returns true only when this user's key is already in the migrated or migrating list with
        /// a licence GUID that is still among the current keys; such a user does not count against
        /// the licence. A user in neither list is added to the migrating list, and false is
        /// returned.
        /// </summary>
        private bool AddUserToMigratingUsersIfNotExistent(ProfileMigrationItem oMigItem)
        {
            // add user from Migrateditem to bloked users for migration (the are temporarily migrated under a "mandatory profiles" regime)
            // exception stops Migration otherwise in this case
            
            string sGUID = string.Empty;
            // Users are keyed as "domain,username", for example "DOM,User1". The licence limit and
            // AddMigratedUser use the same form.
            string sHelp = oMigItem.oSourceProfile.m_sUserDomain + "," + oMigItem.oSourceProfile.m_sUserName;
            int nIndex;
            if (MigratedUsersCollection.Instance.MigratedUsers.Exists(oHelp => oHelp._username == sHelp))
            {
                //user is already migrated: return nothing and set State
                nIndex = MigratedUsersCollection.Instance.MigratedUsers.FindIndex(oHelp => oHelp._username == sHelp);
                sGUID = MigratedUsersCollection.Instance.MigratedUsers[nIndex]._licenseGUID;
            }
            else if (MigratedUsersCollection.Instance.MigratingUsers.Exists(oHelp => oHelp._username == sHelp))
            {
                //user is already migrated: return serial number and set State
                nIndex = MigratedUsersCollection.Instance.MigratingUsers.FindIndex(oHelp => oHelp._username == sHelp);
                sGUID = MigratedUsersCollection.Instance.MigratingUsers[nIndex]._licenseGUID;
            }
            else
            {
                // add user
                MigratedUsersCollection.Instance.AddMigratingUser(sHelp, PMLicensingComponent.Instance.LicenseKeyList);
                return false;
            }

            sGUID = sGUID ?? string.Empty;
            if (! string.IsNullOrEmpty(sGUID) && PMLicensingComponent.Instance.IsLicenseKeyPresent(sGUID))
            {
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.ProfileAlreadyMigrated; }, oMigItem.oSourceProfile.m_sUserName, oMigItem.oSourceProfile.m_sUserDomain, oMigItem.oSourceProfile.m_sPath);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies below the top licence tier only; above Licensed there is no cap.
        /// Already migrated and currently migrating users count against NumOfLicensedUsers together
        /// with the new users. Removed items go to StatsFailed, and the error level is raised to
        /// underLicensed.
        /// </summary>
        private void LimitUsersToMigrateToLicense()
        {
            if (PMLicensingComponent.Instance.HighestLicenseTypeAvailable > PMLicenseTypeEnum.Licensed)
            {
                // when using epm license: don't do any license checks!
                return;
            }

            // The list starts with everyone already counted, migrated or migrating. GUIDs are
            // copied, but only names are compared.
            List<LicenseFileEntry> oUserList = new List<LicenseFileEntry>();
            foreach (LicenseFileEntry oLicensedUser in PMLicensingComponent.MigratedUsers.MigratedUsers)
            {
                oUserList.Add(new LicenseFileEntry(oLicensedUser._licenseGUID, oLicensedUser._username));
            }
            foreach (LicenseFileEntry oLicensedUser in PMLicensingComponent.MigratedUsers.MigratingUsers)
            {
                oUserList.Add(new LicenseFileEntry(oLicensedUser._licenseGUID, oLicensedUser._username));
            }

            bool bFound;
            bool bLog = false;
            // Walking from the end lets the last items claim the remaining licences first.
            // Example: 3 licences, 1 user already counted, and new users A, B, C, D in that order.
            // D and C fit, at counts 2 and 3. B makes 4 and is removed, and A makes 5 and is
            // removed too, because removed users stay in the list.
            for (int i = (m_loMigItems.Count - 1); i >= 0; i--)
            {
                bFound = false;

                string sHelp = m_loMigItems[i].oSourceProfile.m_sUserDomain + "," + m_loMigItems[i].oSourceProfile.m_sUserName;
                // A user who appears in several items is counted only once.
                bFound = oUserList.Exists(oLicFileEntryHelp => oLicFileEntryHelp._username == sHelp);

                if (!bFound)
                {
                    oUserList.Add(new LicenseFileEntry(String.Empty, sHelp));
                    if (oUserList.Count > (long)PMLicensingComponent.Instance.NumOfLicensedUsers)
                    {
                        StatsFailed.Add(m_loMigItems[i].oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Errors.EvaluationProfileRemoved, PMLicensingComponent.Instance.NumOfLicensedUsers));
                        Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.EvaluationRemovingProfile; }, m_loMigItems[i].oSourceProfile.m_sPath);
                        m_loMigItems.RemoveAt(i);
                        SetErrorLevel(CommonFunctions.Category.underLicensed);
                        bLog = true;
                    }
                }
            }
            if (bLog)
            {
                Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.EvaluationToManyProfiles; }, "Migrate", PMLicensingComponent.Instance.NumOfLicensedUsers.ToString());
            }
        }

        /// <summary>
        /// Writes the effective settings to the log before dispatch: every source with its
        /// profiles, every item with its paths and update mode, and every ACS config.
        /// </summary>
        private void LogMigrationParameters()
        {
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummary; });
            foreach (SourceItemWrapper oSource in m_loSourceItems)
            {
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummarySourceItem; }, oSource.Path, oSource.ItemType.ToString());
                foreach (ProfileWrapper oProfile in oSource.Profiles)
                {
                    Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummarySourceProfile; }, oProfile.Path, oProfile.UpdateMode.ToString());
                }
            }

            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryDefaultProfile; }, DefaultProfile);
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryTargetArchitecture; }, TargetBitness.ToString());
            if (TargetVirtDirs.ContainsKey("Windows"))
            {
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryTargetWindows; }, TargetVirtDirs["Windows"]);
            }
            else
            {
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryTargetWindows; }, "<automatic detection>");
            }
            if (TargetVirtDirs.ContainsKey("Program Files"))
            {
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryTargetProgramFiles; }, TargetVirtDirs["Program Files"]);
            }
            else
            {
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryTargetProgramFiles; }, "<automatic detection>");
            }
            if (TargetVirtDirs.ContainsKey("User Profiles"))
            {
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryTargetUsers; }, TargetVirtDirs["User Profiles"]);
            }
            else
            {
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryTargetUsers; }, "<automatic detection>");
            }
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummarySamePath; }, UseSourcePath.ToString());
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryTargetPath; }, TargetPath);
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryUpdateUser; }, UpdateUser.ToString());
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryTargetCPM; }, TargetUPM.ToString());
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryConflictHandling; }, ConflictHandling.ToString());

            foreach (ProfileMigrationItem oMigItem in m_loMigItems)
            {
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate()
                {
                    return Information.MigParameterSummaryMigItem;
                }, oMigItem.oSourceProfile.m_sPath, oMigItem.oTargetProfile.m_sPath, oMigItem.eUpdateUser.ToString());
            }
            foreach (ACSMigrationConfig oACSMigConfig in m_loACSMigConfigs)
            {
                // Needs at least one source version name per config; the names are joined with
                // commas, for example "A, B".
                string sVers = oACSMigConfig.SrcVerNames[0];
                for (int i = 1; i < oACSMigConfig.SrcVerNames.Count; i++)
                {
                    sVers += ", " + oACSMigConfig.SrcVerNames[i];
                }
                // A target version is shown only when the config defines one; otherwise the source
                // version is kept.
                string sTrgtVers = ((oACSMigConfig.m_eTrgtVersion == ConstAppSettings.AppVersion.defined) ? oACSMigConfig.m_sTrgtVerName : "(same as source)");
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate()
                {
                    return Information.MigParameterSummaryACSMigConfig;
                }, oACSMigConfig.m_sACSGUID, sVers, sTrgtVers, oACSMigConfig.m_eTrgtBitness.ToString());
            }

            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigParameterSummaryEnd; });
        }


        /// <summary>
        /// DoWork handler, run on a pool thread. A cancel from the profile is logged and recorded
        /// here. Any other exception leaves the handler and reaches MigrationThreadEnded as
        /// e.Error, with no progress report for that item.
        /// </summary>
        public void StartMigrationThread(object sender, DoWorkEventArgs e)
        {
            ProfileMigrationItem oMigrationItem = e.Argument as ProfileMigrationItem;
            try
            {
                MigrateSingleProfile(oMigrationItem);
            }
            catch (CancelEventException)
            {
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigrationCancelledByUser; });
                SetErrorLevel(CommonFunctions.Category.processingCanceled);
            }

            lock (_progressLock)
            {
                if (ProgressObserver != null)
                {
                    // Progress moves from the 0.03 base in equal steps over the remaining 0.96,
                    // capped at 0.99; with 4 items the reports are 0.27, 0.51, 0.75 and 0.99. The
                    // count is incremented inside the lock, so no two workers report the same
                    // number.
                    ProgressObserver(Math.Min(m_nProgress + 0.96 / m_loMigItems.Count * ++m_nCurrent, 0.99), HelperFunctions.FormatHelper(Progress.ProfileMigrated, m_nCurrent, m_loMigItems.Count));
                }

                // e.Result is set on the normal path, so MigrationThreadEnded can clean up the
                // profiles.
                e.Result = oMigrationItem;
            }
        }

        /// <summary>
        /// Migrates one pair in order: optional pre-script, existence checks, conflict handling for
        /// an existing target, target creation, ACS migration with AD updates, optional
        /// post-script, then success bookkeeping. Every failure after the target or source has been
        /// moved calls the revert. Outcomes are recorded under the source path in a Stats table,
        /// or, for a missing source, only through the error level. CancelEventException is rethrown
        /// to StartMigrationThread after the revert.
        /// </summary>
        private void MigrateSingleProfile(ProfileMigrationItem oMigItem)
        {
            if (this._isCanceled) { throw new CancelEventException(); }

            // A null item is only logged, and StartMigrationThread still reports progress for it.
            if (oMigItem == null)
            {
                Logger.Log(LogSeverities.Critical, LogCategories.General, delegate() { return Errors.MigrationThreadStartFailed; }, String.Empty);
                return;
            }

            // Start time for the tick count recorded on success.
            DateTime dtOldTimeOfDay = DateTime.Now;//to count migeration time per profile

            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigSingleItemStart; }, oMigItem.oSourceProfile.m_sPath, oMigItem.oSourceProfile.m_sUserName, oMigItem.oSourceProfile.m_sUserDomain, oMigItem.oSourceProfile.m_sUserSID, oMigItem.oSourceProfile.m_sVersion, oMigItem.oSourceProfile.m_sType, oMigItem.oSourceProfile.m_sProfile, oMigItem.oSourceProfile.m_sBitness, oMigItem.oSourceProfile.m_sLanguage);

            string sTargetPathRenamed = string.Empty;

            if (!string.IsNullOrEmpty(PreScript))
            {
                string sAppName;
                string sParameters;
                
                try
                {
                    SplitScript(PreScript, out sAppName, out sParameters);

                    if (!string.IsNullOrEmpty(sAppName))
                    {
                        if (!string.IsNullOrEmpty(sParameters))
                        {
                            // Target folder placeholders refer to a profile that does not exist
                            // yet, so using them draws a warning, and the resolve below skips
                            // them.
                            if (sParameters.IndexOf("%PM_VAR_WKFTARGET_") >= 0)
                            {
                                Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.MigrationScriptInvalidUseOfWKFVariables; });
                            }
                            sParameters = ResolveScriptVariables(oMigItem, sParameters, false);
                        }

                        ProcessStartInfo processInfo = new ProcessStartInfo(sAppName, sParameters);

                        Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigrationScript; }, "pre", sAppName, sParameters);

                        // Process.Start returns null when no new process is started; in that case
                        // the exit code is not checked.
                        Process preProcess = Process.Start(processInfo);

                        if (preProcess != null)
                        {
                            // The worker blocks until the script ends, still holding its semaphore
                            // slot.
                            preProcess.WaitForExit();

                            if (preProcess.ExitCode != 0)
                            {
                                Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.MigScriptFailed; }, "pre", PreScript, preProcess.ExitCode.ToString());
                                StatsFailed.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Errors.MigScriptFailed, "pre", PreScript, preProcess.ExitCode.ToString()));
                                SetErrorLevel(CommonFunctions.Category.migrationScriptPreFailed);
                                // a source renamed in CreateProfilePair goes back to its path
                                if (!string.IsNullOrEmpty(oMigItem.oSourceProfile.m_sOriginalPath)) MigrateSingleProfileRevertMigration(oMigItem, sTargetPathRenamed);
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from splitting, resolving or starting the script are treated like a
                    // nonzero exit. sTargetPathRenamed is still empty at this point, so the revert
                    // can only move back a source that was moved in CreateProfilePair.
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.MigScriptFailed; }, "pre", PreScript, ex.Message);
                    StatsFailed.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Errors.MigScriptFailed, "pre", PreScript, ex.Message));
                    SetErrorLevel(CommonFunctions.Category.migrationScriptPreFailed);
                    if (!string.IsNullOrEmpty(oMigItem.oSourceProfile.m_sOriginalPath)) MigrateSingleProfileRevertMigration(oMigItem, sTargetPathRenamed);
                    return;
                }
            }

            // Check if source profile still exists
            if (!oMigItem.oSourceProfile.IsProfileExistent(false))
            {
                // A source that has disappeared since the items were built is logged and recorded
                // only through the error level, and the method returns.
                Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.MigSrcProfileMissing; }, oMigItem.oSourceProfile.m_sPath);
                SetErrorLevel(CommonFunctions.Category.sourceProfileNotFound);
                return;
            }

            // Check if target profile already exists
            if (oMigItem.oTargetProfile.IsProfileExistent(Instance.TargetUPM))
            {
                // The existence check takes TargetUPM into account. Skip fails the item. Rename
                // and every other value, which here means Overwrite, move the existing target to a
                // free "-Renamed" path; only Overwrite deletes that folder after success.
                switch (ConflictHandling)
                {
                    case ConflictHandling.Skip:
                        Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Warnings.MigTrgtProfileExists; }, oMigItem.oTargetProfile.m_sPath, "skipping");
                        StatsFailed.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Warnings.MigTrgtProfileExists, oMigItem.oTargetProfile.m_sPath, "skipping"));
                        SetErrorLevel(CommonFunctions.Category.replacingExistingUserProfilesSkipped);
                        return;
                    case ConflictHandling.Rename:
                        try
                        {
                            // generate Renamed folder
                            sTargetPathRenamed = oMigItem.oTargetProfile.m_sPath + "-Renamed" + HelperFunctions.GenerateAppendix(false);
                            while (FileSystemFunctions.DirExists(sTargetPathRenamed)) sTargetPathRenamed = oMigItem.oTargetProfile.m_sPath + "-Renamed" + HelperFunctions.GenerateAppendix(true);
                            Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.MigTrgtProfileExists; }, oMigItem.oTargetProfile.m_sPath, "renaming");
                            // Only Win32APICallFailedException is caught here; other move errors
                            // leave this method and reach MigrationThreadEnded.
                            FileSystemFunctions.MoveFileOrDir(oMigItem.oTargetProfile.m_sPath, sTargetPathRenamed);
                            SetErrorLevel(CommonFunctions.Category.replacedExistingUserProfilesRenamed);
                        }
                        catch (Win32APICallFailedException ex)
                        {
                            Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.MigTrgtProfileRenamingFailed; }, oMigItem.oTargetProfile.m_sPath, ex.Message);
                            StatsFailed.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Errors.MigTrgtProfileRenamingFailed, oMigItem.oTargetProfile.m_sPath, ex.Message));
                            SetErrorLevel(CommonFunctions.Category.migrationFailed);
                            return;
                        }
                        break;
                    default:
                        // generate Deleted folder
                        sTargetPathRenamed = oMigItem.oTargetProfile.m_sPath + "-Renamed" + HelperFunctions.GenerateAppendix(false);
                        while (FileSystemFunctions.DirExists(sTargetPathRenamed)) sTargetPathRenamed = oMigItem.oTargetProfile.m_sPath + "-Renamed" + HelperFunctions.GenerateAppendix(true);
                        Logger.Log(LogSeverities.Warning, LogCategories.General, delegate() { return Warnings.MigTrgtProfileExists; }, oMigItem.oTargetProfile.m_sPath, "deleting");
                        try
                        {
                            FileSystemFunctions.MoveFileOrDir(oMigItem.oTargetProfile.m_sPath, sTargetPathRenamed);
                        }
                        catch (Win32APICallFailedException ex)
                        {
                            Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.MigTrgtProfileRenamingFailed; }, oMigItem.oTargetProfile.m_sPath, ex.Message);
                            StatsFailed.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Errors.MigTrgtProfileRenamingFailed, oMigItem.oTargetProfile.m_sPath, ex.Message));
                            SetErrorLevel(CommonFunctions.Category.migrationFailed);
                            return;
                        }
                        break;
                }
            }

            // Create Target Profile
            try
            {
                //check if the operation has been canceled
                if (this._isCanceled) { throw new CancelEventException(); }
                // The target is created from the default profile; setting its owner is skipped
                // when DoNotSetOwner is true.
                oMigItem.oTargetProfile.CreateProfile(DefaultProfile,DoNotSetOwner);
            }
            catch (Exception ex)
            {
                // The revert below may overwrite this entry, through the indexer, with a more
                // specific failure.
                StatsFailed.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Errors.ProfileMigrationFailed, oMigItem.oTargetProfile.m_sPath, ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message));
                Logger.Log(LogSeverities.Error, LogCategories.Profile, delegate() { return Errors.ProfileCreationFailed; }, oMigItem.oTargetProfile.m_sPath, ex.Message);
                MigrateSingleProfileRevertMigration(oMigItem, sTargetPathRenamed);
                //throw in order to log the cancel event more specifically
                if (ex is CancelEventException) throw;
                else return;
            }

            try
            {
                // MigrateSingleItem loads and unloads the hives itself, so the post-script runs
                // with both hives unloaded.
                MigrateSingleItem(oMigItem);

                if (!string.IsNullOrEmpty(PostScript))
                {
                    string sAppName;
                    string sParameters;
                    try
                    {
                        SplitScript(PostScript, out sAppName, out sParameters);

                        if (!string.IsNullOrEmpty(sAppName))
                        {
                            if (!string.IsNullOrEmpty(sParameters))
                            {
                                // Passing true also resolves the TARGET_ well-known folder
                                // placeholders, now that the target exists.
                                sParameters = ResolveScriptVariables(oMigItem, sParameters, true);
                            }
                            ProcessStartInfo processInfo = new ProcessStartInfo(sAppName, sParameters);
                            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigrationScript; }, "post", sAppName, sParameters);
                            Process preProcess = Process.Start(processInfo);

                            if (preProcess != null)
                            {
                                preProcess.WaitForExit();
                                if (preProcess.ExitCode != 0)
                                {
                                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.MigScriptFailed; }, "post", PostScript, preProcess.ExitCode.ToString());
                                    StatsFailed.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Errors.MigScriptFailed, "post", PostScript, preProcess.ExitCode.ToString()));
                                    SetErrorLevel(CommonFunctions.Category.migrationScriptPostFailed);

                                    // revert migration
                                    MigrateSingleProfileRevertMigration(oMigItem, sTargetPathRenamed);
                                    return;
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.MigScriptFailed; }, "post", PostScript, ex.Message);
                        StatsFailed.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Errors.MigScriptFailed, "post", PostScript, ex.Message));
                        SetErrorLevel(CommonFunctions.Category.migrationScriptPostFailed);

                        // revert migration
                        MigrateSingleProfileRevertMigration(oMigItem, sTargetPathRenamed);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Entries are written through the indexer, so an earlier entry for the same source
                // path is replaced rather than causing an exception.
                if (ex is CancelEventException)
                {
                    StatsFailed[oMigItem.oSourceProfile.m_sPath] = Information.MigrationCancelledByUser;
                }
                else
                {
                    Logger.Log(LogSeverities.Error, LogCategories.Profile, delegate() { return Errors.ProfileMigrationFailed; }, oMigItem.oSourceProfile.m_sPath, ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message);
                    StatsFailed[oMigItem.oSourceProfile.m_sPath] = HelperFunctions.FormatHelper(Errors.ProfileMigrationFailed, oMigItem.oTargetProfile.m_sPath, ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message);
                }

                // revert migration
                MigrateSingleProfileRevertMigration(oMigItem, sTargetPathRenamed);
                //throw the exception again in order to log cancel event more specifically
                if (ex is CancelEventException)
                {
                    throw;
                }
                else
                {
                    return;
                }
            }
            // Overwrite kept the old target under the renamed path until now, so a failed
            // migration could still restore it; after success it is deleted.
            if (!string.IsNullOrEmpty(sTargetPathRenamed) && ConflictHandling == ConflictHandling.Overwrite)
            {
                FileSystemFunctions.DeleteDir(sTargetPathRenamed,false);
                SetErrorLevel(CommonFunctions.Category.replacedExistingUserProfilesDeleted);
            }

            // auxilliary information for success
            if (!string.IsNullOrEmpty(sTargetPathRenamed))
            {
                // For a renamed target, the renamed path is appended to the success text; for a
                // replaced one, a fixed note is appended.
                if (ConflictHandling == ConflictHandling.Rename)
                {
                    lock (_repSuccededLock)
                    {
                        StatsSucceeded.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.AppendCustomInfo(oMigItem.oTargetProfile.m_sPath, ConstCommons.sMsgTrgtRenamed, sTargetPathRenamed));
                    }

                }
                else
                {
                    lock (_repSuccededLock)
                    {
                        StatsSucceeded.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.AppendInfo(oMigItem.oTargetProfile.m_sPath, ConstCommons.sMsgTrgtReplaced));
                    }
                }
            }
            else if (!string.IsNullOrEmpty(oMigItem.oSourceProfile.m_sOriginalPath))
            {
                // The source was moved aside in CreateProfilePair, and the note says whether it
                // was renamed or replaced.
                if (ConflictHandling == ConflictHandling.Rename)
                {
                    lock (_repSuccededLock)
                    {
                        StatsSucceeded.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.AppendInfo(oMigItem.oTargetProfile.m_sPath, ConstCommons.sMsgSrcRenamed));
                    }

                }
                else
                {
                    lock (_repSuccededLock)
                    {
                        StatsSucceeded.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.AppendInfo(oMigItem.oTargetProfile.m_sPath, ConstCommons.sMsgSrcReplaced));
                    }
                }
            }
            else
            {
                lock (_repSuccededLock)
                {
                    StatsSucceeded.Add(oMigItem.oSourceProfile.m_sPath, oMigItem.oTargetProfile.m_sPath);
                }
            }
            //update the number of migrated Users
            // only for epm license: do this only here, as only in case of success these should count for the epm license limit
            if (PMLicensingComponent.Instance.HighestLicenseTypeAvailable >= PMLicenseTypeEnum.Licensed && PMLicensingComponent.Instance.NumOfLicensedUsers > 0)
            {
                // Reached only for Licensed or higher licence types with a nonzero licence count,
                // so only a success adds the user to the migrated list.
                PMLicensingComponent.MigratedUsers.AddMigratedUser(oMigItem.oSourceProfile.m_sUserDomain + "," + oMigItem.oSourceProfile.m_sUserName, PMLicensingComponent.Instance.LicenseKeyList);
            }
            //keeping track of migration threads performance
            SuccessfulMigrationTickCountsMutex.WaitOne();
            // DateTime ticks are 100-nanosecond units, so a profile taking 1.5 seconds adds
            // 15,000,000.
            SuccessfulMigrationTickCounts.Add(DateTime.Now.Ticks - dtOldTimeOfDay.Ticks);//num of ticks consumed
            SuccessfulMigrationTickCountsMutex.ReleaseMutex();
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigSingleItemStop; }, oMigItem.oSourceProfile.m_sPath);
        }

        /// <summary>
        /// Undoes a failed migration. It deletes the target folder, then either moves a source that
        /// was moved in CreateProfilePair back to m_sOriginalPath, or moves a target set aside
        /// under sNewPath back into place. A failure in any move or delete is caught and logged,
        /// overwrites the source's StatsFailed entry, and raises the level to migrationFailed.
        /// </summary>
        private void MigrateSingleProfileRevertMigration(ProfileMigrationItem oMigItem, string sNewPath)
        {
            // delete target profile
            try
            {
                FileSystemFunctions.DeleteDir(oMigItem.oTargetProfile.m_sPath, true);
            }
            catch (Exception ex)
            {
                Logger.Log(LogSeverities.Error, LogCategories.Profile, delegate() { return Errors.ProfileDeletionFailed; }, oMigItem.oTargetProfile.m_sPath, ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message);
                StatsFailed[oMigItem.oSourceProfile.m_sPath] = HelperFunctions.FormatHelper(Errors.ProfileDeletionFailed, oMigItem.oTargetProfile.m_sPath, ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message);
                SetErrorLevel(CommonFunctions.Category.migrationFailed);
            }

            // rename source profile if exist
            if (!string.IsNullOrEmpty(oMigItem.oSourceProfile.m_sOriginalPath))
            {
                // Cleared before the move, so the source is not removed later even if moving it
                // back fails.
                oMigItem.oSourceProfile.m_bRemove = false;
                try
                {
                    // try to restore original path
                    FileSystemFunctions.MoveFileOrDir(oMigItem.oSourceProfile.m_sPath, oMigItem.oSourceProfile.m_sOriginalPath);
                    oMigItem.oSourceProfile.m_sPath = oMigItem.oSourceProfile.m_sOriginalPath;
                }
                catch (Exception ex)
                {
                    Logger.Log(LogSeverities.Error, LogCategories.Profile, delegate() { return Errors.ProfileRenamingFailed; }, oMigItem.oSourceProfile.m_sPath, oMigItem.oSourceProfile.m_sOriginalPath, ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message);
                    StatsFailed[oMigItem.oSourceProfile.m_sPath] = HelperFunctions.FormatHelper(Errors.ProfileRenamingFailed, oMigItem.oSourceProfile.m_sPath, oMigItem.oSourceProfile.m_sOriginalPath, ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message);
                    SetErrorLevel(CommonFunctions.Category.migrationFailed);
                }
            }
            else if (!string.IsNullOrEmpty(sNewPath))
            {
                try
                {
                    // try to restore original path
                    FileSystemFunctions.MoveFileOrDir(sNewPath, oMigItem.oTargetProfile.m_sPath);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogSeverities.Error, LogCategories.Profile, delegate() { return Errors.ProfileRenamingFailed; }, sNewPath, oMigItem.oTargetProfile.m_sPath, ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message);
                    StatsFailed[oMigItem.oSourceProfile.m_sPath] = HelperFunctions.FormatHelper(Errors.ProfileRenamingFailed, sNewPath, oMigItem.oTargetProfile.m_sPath, ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message);
                    SetErrorLevel(CommonFunctions.Category.migrationFailed);
                }
            }
        }

        /// <summary>
        /// Replaces the fixed %PM_VAR_...% placeholders with values from the pair and the default
        /// profile. It then replaces each %PM_VAR_AD_&lt;attribute&gt;% with that attribute of the
        /// user's AD account, and finally the well-known folder placeholders of the source and,
        /// when ProcessTargetProfileVars is true, of the target. All matching ignores case. An AD
        /// attribute or folder that cannot be resolved is left in the text.
        /// </summary>
        private string ResolveScriptVariables(ProfileMigrationItem oMigItem,string Parameters, bool ProcessTargetProfileVars)
        {
            string paraAsText = Parameters;
            paraAsText = Regex.Replace(paraAsText, "%PM_VAR_USERNAME%", oMigItem.oSourceProfile.m_sUserName, RegexOptions.IgnoreCase);
            paraAsText = Regex.Replace(paraAsText, "%PM_VAR_USERDOMAIN%", oMigItem.oSourceProfile.m_sUserDomain, RegexOptions.IgnoreCase);
            paraAsText = Regex.Replace(paraAsText, "%PM_VAR_USERSID%", oMigItem.oSourceProfile.m_sUserSID, RegexOptions.IgnoreCase);
            paraAsText = Regex.Replace(paraAsText, "%PM_VAR_SOURCEPATH%", oMigItem.oSourceProfile.m_sPath, RegexOptions.IgnoreCase);
            paraAsText = Regex.Replace(paraAsText, "%PM_VAR_TARGETPATH%", oMigItem.oTargetProfile.m_sPath, RegexOptions.IgnoreCase);
            paraAsText = Regex.Replace(paraAsText, "%PM_VAR_TARGETBITNESS%", oMigItem.oTargetProfile.m_sBitness, RegexOptions.IgnoreCase);
            paraAsText = Regex.Replace(paraAsText, "%PM_VAR_DEFAULTPROFILEPATH%", DefaultProfile, RegexOptions.IgnoreCase);

            // check ad variables
            int nPos = paraAsText.IndexOf("%PM_VAR_AD_", StringComparison.InvariantCultureIgnoreCase);
            DirectorySearcher oSearcher = null;
            DirectoryEntry oDomEntry = null;
            // The domain entry is opened only when an AD placeholder is present, and it is closed
            // at the end.
            if (nPos >= 0)
            {
                oDomEntry = new DirectoryEntry("LDAP://" + oMigItem.oSourceProfile.m_sUserDomain);
                oSearcher = new DirectorySearcher(oDomEntry);
                while(oSearcher != null)
                {
                    // Example: in "-d %PM_VAR_AD_department% -x" the token starts at 3, the name
                    // at 14, and the closing % is at 24, so sAttrName is "department". With the
                    // value "Sales", the text becomes "-d Sales -x", and the next search starts at
                    // 3 + 5 = 8.
                    int nLength = paraAsText.IndexOf("%", nPos + "%PM_VAR_AD_".Length);
                    // A token without a closing % ends the AD pass with a warning and leaves the
                    // rest of the text untouched.
                    if (nLength <= 0)
                    {
                        Logger.Log(LogSeverities.Warning, LogCategories.Profile, delegate() { return Warnings.MigrationScriptParsingError; }, Parameters);
                        break;
                    }
                    int nNewPos = nLength + 1;
                    string sAttrName = paraAsText.Substring(nPos + "%PM_VAR_AD_".Length, nLength - (nPos + "%PM_VAR_AD_".Length));
                    // The account is looked up by the escaped source user name, and only the first
                    // result is used.
                    oSearcher.Filter = "(&" + ConstActiveDirectory.sObjectClassUser + "(" + ConstActiveDirectory.sSamAccountName + "=" + EscapeLdapFilterValue(oMigItem.oSourceProfile.m_sUserName) + "))";
                    foreach (SearchResult oSearchResult in oSearcher.FindAll())
                    {
                        DirectoryEntry oEntry = oSearchResult.GetDirectoryEntry();
                        // A missing attribute leaves the token in place; the search then resumes
                        // after its closing %.
                        if (!oEntry.Properties.Contains(sAttrName))
                        {
                            Logger.Log(LogSeverities.Warning, LogCategories.Profile, delegate() { return Warnings.MigrationScriptADAttributeNotFound; }, sAttrName);
                            break;
                        }
                        // The replace changes every copy of this token at once, so repeated tokens
                        // need only one lookup.
                        paraAsText = Regex.Replace(paraAsText, "%PM_VAR_AD_" + sAttrName + "%", oEntry.Properties[sAttrName].Value.ToString(), RegexOptions.IgnoreCase);

                        //Adjust the position of nNewPos in order to consider the offset after replacement of the string
                        nNewPos = nPos + oEntry.Properties[sAttrName].Value.ToString().Length;
                        if (oEntry != null) oEntry.Close();  // we just read the first (and supposible only result)
                        break;
                    }
                    // The search resumes past the inserted value; when no token remains, IndexOf
                    // returns -1 and the loop ends.
                    nPos = paraAsText.IndexOf("%PM_VAR_AD_", nNewPos, StringComparison.InvariantCultureIgnoreCase);

                    if (nPos <= 0)
                    {
                        break;//exit while
                    }
                }
            }

            // check for well known folders
            paraAsText = ResolveScriptVariablesWellKnownFolder(paraAsText, "SOURCE_", oMigItem.oSourceProfile);
            if (ProcessTargetProfileVars)
            {
                paraAsText = ResolveScriptVariablesWellKnownFolder(paraAsText, "TARGET_", oMigItem.oTargetProfile);
            }

            if (oDomEntry != null) oDomEntry.Close();

            return paraAsText;
        }

        /// <summary>
        /// Placeholder names are paired by position with V2Variables[0] or V1Variables[0], so this
        /// order must match those tables. The V2 list has CONTACTS and SAVEDGAMES, which V1 lacks,
        /// and skips its entries without a placeholder (downloads, localappdata, searches), so the
        /// same name sits at different indices: 29 entries in V2, 25 in V1. Example: prefix
        /// "SOURCE_" handles "%PM_VAR_WKFSOURCE_DESKTOP%".
        /// </summary>
        private string ResolveScriptVariablesWellKnownFolder(string script, string prefix, UserProfile userprofile)
        {
            int nCurrentFolderID = 0;
            // A script without any well-known folder token is returned unchanged, skipping all the
            // lookups.
            if (script.IndexOf("%PM_VAR_WKF", StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return script;
            }

            // The table is chosen by this profile's own version, so source and target use
            // different tables when their versions differ.
            if (userprofile.m_eVersion == ProfileVersion.V2)
            {
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "ACCESSIBILITY%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "ACCESSORIES%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "ADMINTOOLS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "APPDATA%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "TEMPINTERNETFILES%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "CONTACTS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "COOKIES%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "DESKTOP%", script, userprofile);
                nCurrentFolderID++; // V2 has no Entertainment folder; index 8 is acs_downloads
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "FAVORITES%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "HISTORY%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "LINKS%", script, userprofile);
                nCurrentFolderID++; // acs_localappdata has no placeholder
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "LOCALSETTINGS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "MYMUSIC%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "MYPICTURES%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "MYVIDEOS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "NETHOOD%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "MYDOCUMENTS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "PRINTHOOD%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "PROGRAMS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "RECENT%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "SAVEDGAMES%", script, userprofile);
                nCurrentFolderID++; // acs_searches has no placeholder
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "SENDTO%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "STARTMENU%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "STARTUP%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "SYSTEMTOOLS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V2ShellFolders.V2Variables[0][nCurrentFolderID], "%PM_VAR_WKF" + prefix + "TEMPLATES%", script, userprofile);
            }
            else
            {
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "ACCESSIBILITY%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "ACCESSORIES%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "ADMINTOOLS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "APPDATA%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "TEMPINTERNETFILES%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "COOKIES%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "DESKTOP%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "ENTERTAINMENT%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "FAVORITES%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "HISTORY%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "LINKS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "LOCALSETTINGS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "MYMUSIC%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "MYPICTURES%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "MYVIDEOS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "NETHOOD%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "MYDOCUMENTS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "PRINTHOOD%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "PROGRAMS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "RECENT%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "SENDTO%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "STARTMENU%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "STARTUP%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID++], "%PM_VAR_WKF" + prefix + "SYSTEMTOOLS%", script, userprofile);
                script = ResolveScriptVariablesWellKnownFolderSingle(V1ShellFolders.V1Variables[0][nCurrentFolderID], "%PM_VAR_WKF" + prefix + "TEMPLATES%", script, userprofile);
            }

            return script;
        }

        /// <summary>
        /// Replaces one placeholder with the resolved path of a named profile folder. The folder
        /// name is wrapped in the first V1 delimiter on both sides, for either profile version, and
        /// the profile resolves it. If the placeholder is absent or the resolved path is empty, the
        /// text is returned unchanged.
        /// </summary>
        private string ResolveScriptVariablesWellKnownFolderSingle(string UserProfileDirectoryName, string replacement, string pathToBeReplaced, UserProfile userprofile)
        {
            if (pathToBeReplaced.IndexOf(replacement, StringComparison.CurrentCultureIgnoreCase) < 0)
              return pathToBeReplaced;

            string pathToFolder = userprofile.GetResolvedPath(V1ShellFolders.V1VarDelimiters[0] + UserProfileDirectoryName + V1ShellFolders.V1VarDelimiters[0], false);

            if (string.IsNullOrEmpty(pathToFolder)) return pathToBeReplaced;

            return Regex.Replace(pathToBeReplaced, replacement, pathToFolder, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Splits a script command line into a program and its arguments. If the line starts with a
        /// double quote, the program ends at the next quote and the rest, with its leading space,
        /// is the argument string: "C:\Tools\run.cmd" -a gives C:\Tools\run.cmd and " -a".
        /// Otherwise the first space splits the two, and with no space the whole line is the
        /// program. A missing closing quote throws InvalidParameterException.
        /// </summary>
        public void SplitScript(string sPreScript, out string sApplicationName, out string sParameters)
        {
            string sHelp = sPreScript;
            sHelp = sHelp.Trim();
            if (sHelp.StartsWith("\""))
            {
                int nIdxEndQuote = sHelp.IndexOf("\"", 1);
                if (nIdxEndQuote < 0)
                {
                    throw new InvalidParameterException("sPreScript", "");
                }
                sApplicationName = sHelp.Substring(1, nIdxEndQuote - 1);
                sParameters = sHelp.Substring(nIdxEndQuote + 1);
            }
            else
            {
                int nIdxParam = sHelp.IndexOf(" ");
                if (nIdxParam >= 0)
                {
                    sApplicationName = sHelp.Substring(0, nIdxParam);
                    sParameters = sHelp.Substring(nIdxParam + 1);
                }
                else
                {
                    sApplicationName = sHelp;
                    sParameters = string.Empty;
                }
            }
        }

        /// <summary>
        /// RunWorkerCompleted handler. It frees the semaphore slot first, so the dispatch loop can
        /// start the next item. It then logs any worker exception and cleans up both profiles when
        /// the item came back. The item's event is set last, so WaitAll in MigrateInternal returns
        /// only after cleanup.
        /// </summary>
        public void MigrationThreadEnded(object sender, RunWorkerCompletedEventArgs e, ManualResetEvent oEvent)
        {
            //this decreases the thread counter
            _NumOfSimultaneousThreads.Release();
            // A worker that threw has no result: e.Result would rethrow, and oEvent would stay unset.
            ProfileMigrationItem oMigIt = e.Error == null ? e.Result as ProfileMigrationItem : null;
            if (e.Error != null)
            {
                Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return Errors.ExceptionCaught; }, e.Error.TargetSite.ToString(), e.Error.Message);
                SetErrorLevel(CommonFunctions.Category.migrationFailed);
            }
            if (oMigIt != null)
            {
                oMigIt.oSourceProfile.CleanUp();
                oMigIt.oTargetProfile.CleanUp();
            }
            oEvent.Set();
        }

        /// <summary>
        /// Loads both hives and applies every ACS config from source to target. For non-UPM targets
        /// it then updates the user's profile path in AD as chosen by eUpdateUser. The finally
        /// block unloads both hives on every path, including the UPM return and exceptions. AD
        /// update failures become warnings, while ACS failures propagate to MigrateSingleProfile,
        /// which reverts.
        /// </summary>
        private void MigrateSingleItem(ProfileMigrationItem oMigItem)
        {
            if (this._isCanceled) throw new CancelEventException();
            
            try
            {
                oMigItem.oSourceProfile.LoadHive();
                oMigItem.oTargetProfile.LoadHive();

                foreach (ACSMigrationConfig oACSConfig in m_loACSMigConfigs)
                {
                    if (this._isCanceled) throw new CancelEventException();
                    // Each config names its definition by GUID, and that definition performs the
                    // copy between the two loaded profiles.
                    ACSDefinition oACSDefinition = ACSDefinitions.GetACSDefinition(oACSConfig.m_sACSGUID);
                    Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigrationCurrentACSStart; }, oACSDefinition.m_sName, oACSDefinition.m_sProductVendor, oACSDefinition.m_sGUID);
                    oACSDefinition.Migrate(oMigItem.oSourceProfile, oMigItem.oTargetProfile, oACSConfig);
                    Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.MigrationCurrentACSStop; }, oACSDefinition.m_sName, oACSDefinition.m_sProductVendor, oACSDefinition.m_sGUID);
                }

                if (oMigItem.oTargetProfile.m_eProfile == Profile.UPM)
                {
                    // UPM v1: remove user from given OU -> no profile location: done!
                    return;
                }

                // The suffix added in CreateProfilePair is stripped from its last occurrence, so
                // AD receives the base path.
                string sNewPath = oMigItem.oTargetProfile.m_sPath;
                if (oMigItem.oTargetProfile.m_eVersion == ProfileVersion.V2)
                {
                    int nLen = sNewPath.ToLower().LastIndexOf(StringConstants.V2PROFILE_SUFFIX.ToLower());
                    if (nLen != -1)
                    {
                        sNewPath = sNewPath.Remove(nLen);
                    }
                }

                if (oMigItem.eUpdateUser == UpdateUserMode.ProfilePath)
                {
                    try
                    {
                        // Failures here are warnings: the migrated profile stays, the level
                        // becomes noErrorInfo, and StatsWarnings gets an entry under its lock.
                        UpdateProfilePath(oMigItem.oTargetProfile.m_sUserDomain, oMigItem.oTargetProfile.m_sUserName, sNewPath);
                    }
                    catch(Exception ex)
                    {
                        Logger.Log(LogSeverities.Warning, LogCategories.ActiveDirectory, delegate() { return Warnings.UpdateProfilePathFailed; }, oMigItem.oTargetProfile.m_sPath, oMigItem.oTargetProfile.m_sUserName, ex.Message);
                        SetErrorLevel(CommonFunctions.Category.noErrorInfo);
                        lock (_repWarningsLock)
                        {
                            StatsWarnings.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Warnings.UpdateProfilePathFailed, oMigItem.oTargetProfile.m_sPath, oMigItem.oTargetProfile.m_sUserName, ex.Message));
                        }
                    }
                }

                if (oMigItem.eUpdateUser == UpdateUserMode.RDSProfilePath)
                {
                    // domaincontroller may not support anymore 2003 schema (msTSProfilePath attribute) - so better use RDS Update tool, if needed at all!
                    var bRetVal = false;
                    DirectoryEntry entry = null;
                    string sRDSProfilePath = null;
                    // The RDS value is read from and written to the userParameters blob of the
                    // account found through the DC name. Exceptions are swallowed and show up only
                    // as the warning below.
                    string sLDAPObjectPath = ADFunctions.GetLDAPPath(oMigItem.oTargetProfile.m_sDCName, oMigItem.oTargetProfile.m_sUserName);
                    try
                    {
                        entry = new DirectoryEntry(sLDAPObjectPath);
                        sRDSProfilePath = ADFunctions.UPGetValue(entry, UserParametersKeys.TerminalServicesProfilePath);
                        if (!string.IsNullOrEmpty(sRDSProfilePath))
                        {
                            bRetVal = ADFunctions.UPSetValue(entry, UserParametersKeys.TerminalServicesProfilePath, sNewPath);
                        }
                    }
                    catch(Exception)
                    {
                    }
                    finally
                    {
                        if (entry != null) entry.Close();
                    }

                    // Warns whenever no write succeeded. That includes an account whose RDS path
                    // was empty, because the path is written only if it already held a value.
                    if (!bRetVal || sRDSProfilePath == null)
                    {
                        SetErrorLevel(CommonFunctions.Category.noErrorInfo);
                        Logger.Log(LogSeverities.Warning, LogCategories.ActiveDirectory, delegate() { return Warnings.UpdateRDSProfilePathFailed; }, oMigItem.oTargetProfile.m_sPath, oMigItem.oTargetProfile.m_sUserName, HelperFunctions.GetLastErrorMessage(0));
                        lock (_repWarningsLock)
                        {
                            StatsWarnings.Add(oMigItem.oSourceProfile.m_sPath, HelperFunctions.FormatHelper(Warnings.UpdateRDSProfilePathFailed, oMigItem.oTargetProfile.m_sPath, oMigItem.oTargetProfile.m_sUserName, HelperFunctions.GetLastErrorMessage(0)));
                        }
                    }
                }          
            }
            finally
            {
                oMigItem.oSourceProfile.UnloadHive();
                oMigItem.oTargetProfile.UnloadHive();
            }
        }

        /// <summary>
        /// Returns at once if configs already exist. Otherwise it creates one config per loaded ACS
        /// definition, with all of its version names as source versions, highest version index
        /// first. The target version and bitness keep the config's defaults.
        /// </summary>
        private void AddACSMigConfigs()
        {
            if (m_loACSMigConfigs.Count > 0)
            {
                return;
            }
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.ACSDefaultMigConfigStart; });
            ACSMigrationConfig oConfig;
            foreach (ACSDefinition oACSDef in ACSDefinitions.ACSDefinitionList)
            {
                oConfig = new ACSMigrationConfig();
                oConfig.m_sACSGUID = oACSDef.m_sGUID;
                oConfig.SrcVerNames = new List<string>(oACSDef.m_dVerDefs.Keys);
                // Sorts by version index in descending order: for indices A=1, B=3 and C=2 the
                // list becomes B, C, A, and the log line reports B.
                oConfig.SrcVerNames.Sort(delegate(string s1, string s2)
                {
                    if (oACSDef.m_dVerDefs[s1].m_nVersionIndex < oACSDef.m_dVerDefs[s2].m_nVersionIndex) return 1;// compare with "less than". Here index of s1 is greater than index of s2 so that it is in top
                    if (oACSDef.m_dVerDefs[s1].m_nVersionIndex > oACSDef.m_dVerDefs[s2].m_nVersionIndex) return -1;
                    return 0;
                });
                m_loACSMigConfigs.Add(oConfig);
                Logger.Log(LogSeverities.Debug, LogCategories.General, delegate() { return Information.ACSDefaultMigConfigAdded; }, oACSDef.m_sName, oACSDef.m_sProductVendor, oACSDef.m_sGUID, oConfig.SrcVerNames[0]);
            }
            Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return Information.ACSDefaultMigConfigStop; });
        }

        /// <summary>
        /// For each SID, keeps the first item in list order and removes the others, recording each
        /// in StatsFailed and raising duplicateSourceProfiles. Removed items lie after index i,
        /// since an earlier item with the same SID would already have removed item i, so i stays
        /// valid. Example: A(S1), B(S2), C(S1) leaves A and B.
        /// </summary>
        private void FixDuplicateSrcProfiles()
        {
            for (int i = 0; i < m_loMigItems.Count; i++)
            {
                List<ProfileMigrationItem> lMigItems = m_loMigItems.FindAll(oMigItem => oMigItem.oSourceProfile.m_sUserSID == m_loMigItems[i].oSourceProfile.m_sUserSID);
                if(lMigItems.Count>1)
                {
                    // we want to keep only one of the found migration items, but whioch? just keep the first one
                    // remove it from result and start-loop     will not have any effect but:
                    SetErrorLevel(CommonFunctions.Category.duplicateSourceProfiles);
                    Logger.Log(LogSeverities.Error, LogCategories.Profile, delegate() { return Errors.ProfileDuplicateFound; }, m_loMigItems[i].oSourceProfile.m_sPath, m_loMigItems[i].oSourceProfile.m_sUserSID);
                    // Taking the current item out of the match list means RemoveAll drops only its
                    // duplicates.
                    lMigItems.Remove(m_loMigItems[i]);
                    m_loMigItems.RemoveAll(oMigRemove =>
                        {
                            if (lMigItems.Contains(oMigRemove))
                            {
                                Logger.Log(LogSeverities.Error, LogCategories.Profile, delegate() { return Errors.ProfileDuplicateRemoved; }, oMigRemove.oSourceProfile.m_sPath, oMigRemove.oSourceProfile.m_sUserSID);
                                // The indexer is used, so a path already present in StatsFailed is
                                // overwritten rather than causing an exception.
                                StatsFailed[oMigRemove.oSourceProfile.m_sPath] = HelperFunctions.FormatHelper(Errors.ProfileDuplicateRemoved, oMigRemove.oSourceProfile.m_sPath, oMigRemove.oSourceProfile.m_sUserSID);
                                return true;
                            }
                            return false;
                        }
                    );
                    
                }
            }
        }
        #endregion
    }
}
