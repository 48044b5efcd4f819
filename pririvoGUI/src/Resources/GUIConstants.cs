/*
 * Holds the GUI's shared literals: website links, window-show codes, path and file name formats,
 * privilege names, focus and ribbon view identifiers, input patterns and defaults. Most members
 * are const, so their values are copied into each referencing assembly at compile time, and
 * changing one means rebuilding those assemblies. The nested TreeViewConstants instead holds
 * static fields that are filled when that class is first initialized, some of them from
 * GUIResource.
 */
using System;
using pririvo.CoreFunctions;


namespace pririvo.GUI.Resources
{
    public static class GUIConstants
    {
        #region Website URLs
        public const string  sURLTellAFriend = "http://www.pm-vendor.example/pm/tellafriend";
        public const string  sURLBuyLicense = "http://www.pm-vendor.example/pm/shop";
        public const string  sURLFeedback = "http://www.pm-vendor.example/pm/feedback";
        public const string  sURLForum = "http://forum.pm-vendor.example";
        public const string sURLNews = "http://acs.pm-vendor.example/v1_1/pmnews";
        #endregion

        // Create Main Window Title
        public static readonly string sMainWindowTitlePrefix = "Profile Migrator" +
                                        Expiration.Instance().AppTag + " by " +
                                        "pririvo";

        /// <summary>
        /// Labels and tags for tree view nodes. NodeRegistry and NodeFileSystem are read from
        /// GUIResource once, when this class is first touched, so later changes to what GUIResource
        /// returns do not reach them.
        /// </summary>
        public static class TreeViewConstants
        {
            public static string NodeTopLevel = String.Empty;
            public static string NodeTopLevelText = "Loaded Profiles";
            public static string NodeRegistry = GUIResource.EditorRegistryNode;
            public static string NodeRegistryTag = "REG";
            public static string NodeFileSystem = GUIResource.EditorFileSystemNode;
            public static string NodeFileSystemTag = "FIL";
            public static string NodeEmptyChildList = String.Empty;
            public static string NodeTemporaryNode = "<expanding...>";
            public static string NodeTargetTopNode = "ACS Definition";
            public static string NodeDefaultRegistryValue = "(Standard)";
        }

        /// <summary>
        /// Window show codes with the same values as the Win32 ShowWindow constants of these names.
        /// </summary>
        public const int SW_SHOWNORMAL = 1;
        public const int SW_SHOWMINIMIZED = 2;
        public const int SW_SHOWMAXIMIZED = 3;
        /// <summary>
        /// Processor architecture names in the spelling Windows uses for PROCESSOR_ARCHITECTURE.
        /// </summary>
        public const string sOSBitnessx64 = "AMD64";
        public const string sOSBitnessx86 = "x86";
        public const int nUnderlicensedWaitInterval = 60; // Timeout in seconds that will be applied until the metadata are loaded again.
                                                          // There exist three cases that use this constant:
                                                          // 1. if not enough licenses are available onces a user selects a profile or
                                                          //    an profile is monitored while it had been attached by the maximum number
                                                          //    of allowed users.
                                                          // 2. in any case that License Client Service can not validate the license,
                                                          //    e.g. invalid grant time, license does not match the GlobalUnit,... 
                                                          // 3. if GetUserData raises CONTENTEXCEPTION_NONET

        public const string sParameterProjectFile = "-ProjectFile";

        public const string sTitleSeparator = " - ";
        public const string sChangeIndicator = "*";

        /// <summary>
        /// 1024 * 1024 = 1,048,576. The 10 MByte of nDefaultLogsize is 10 * nMegaByte = 10,485,760
        /// bytes, which is still well within UInt32.
        /// </summary>
        public const UInt32 nMegaByte = 1024 * 1024;
        public const UInt32 nDefaultLogsize = 10;  // in MByte; 

        public const int nFilterTimeout = 1;  // 1 second
        public const int nUserInputTimeout = 4;  // 4 seconds
        
        #region Target Paths

        /// <summary>
        /// Each format joins three parts with backslashes and adds a fixed last folder: for parts
        /// a, b and c, string.Format gives a\b\c\LocalStore or a\b\c\UpdateStore.
        /// </summary>
        public const string sLocalStoreDirFormat = "{0}\\{1}\\{2}\\LocalStore";
        public const string sUpdateStoreDirFormat = "{0}\\{1}\\{2}\\UpdateStore";

        #endregion

        #region Log File

        public const string sLogFileDirFormat = "{0}\\{1}\\{2}";

        /// <summary>
        /// The name starts with its own backslash, so concatenating it to a directory formatted by
        /// sLogFileDirFormat needs no extra separator: a\b\c plus {0}=x gives a\b\c\x.log.
        /// </summary>
        public const string sLogFileName = "\\{0}.log";

        #endregion

        public const string sPMAppMonExe = "PMAppMon.exe";

        #region GeneralSettingsFile

        /// <summary>
        /// string.Format fills only {0} and {1}. The %APPDATA% token stays literal and needs
        /// environment-variable expansion, such as Environment.ExpandEnvironmentVariables, before
        /// the path is usable.
        /// </summary>
        public const string sGeneralSettingsDirFormat = "%APPDATA%\\{0}\\{1}";
        public const string sGeneralSettingsFile = "settings.xml";

        #endregion

        #region Backup & Restore Names
        /// <summary>
        /// Windows privilege names, spelled exactly as the system's SE_*_NAME constants define
        /// them.
        /// </summary>
        public const string sSE_BACKUP_NAME = "SeBackupPrivilege";

        public const string sSE_RESTORE_NAME = "SeRestorePrivilege";

        public const string sSE_SECURITY_NAME = "SeSecurityPrivilege";

        public const string sSE_TAKE_OWNERSHIP_NAME = "SeTakeOwnershipPrivilege";
        #endregion

        #region Change Focus Elements

        /// <summary>
        /// Identifiers for dialogs and fields that can receive focus. The values do not always
        /// repeat the constant names: sChangeFocusFieldProfilesTargetProfilePath is
        /// "FieldTargetProfile", and sChangeFocusFieldProfilesDoNotSetOwnerObject starts with
        /// "FieldProfiles" rather than "FieldTarget".
        /// </summary>
        public const string sChangeFocusDialogHome = "DialogHome";
        public const string sChangeFocusDialogSource = "DialogSource";
        public const string sChangeFocusDialogApplication = "DialogApplication";
        public const string sChangeFocusDialogTarget = "DialogTarget";
        public const string sChangeFocusDialogEditor = "DialogEditor";
        public const string sChangeFocusDialogOptions = "DialogOptions";
        public const string sChangeFocusDialogLoginRegistration = "DialogLoginRegistration";
        public const string sChangeFocusDialogLicenses = "DialogLicenses";

        public const string sChangeFocusFieldSourceProfiles = "FieldSourceProfiles";
        public const string sChangeFocusFieldSourceApplications = "FieldSourceApplications";
        public const string sChangeFocusFieldProfilesTargetProfilePathSameAsSource = "FieldTargetProfilePathSameAsSource";
        public const string sChangeFocusFieldProfilesTargetProfilePath = "FieldTargetProfile";
        public const string sChangeFocusFieldProfilesDefaultProfile = "FieldTargetDefaultProfile";
        public const string sChangeFocusFieldProfilesTargetWindowsDir = "FieldTargetDefaultWindowsDir";
        public const string sChangeFocusFieldProfilesTargetUserProfilesDir = "FieldTargetDefaultProfileDir";
        public const string sChangeFocusFieldProfilesTargetProgramFilesDir = "FieldTargetDefaultProgramFilesDir";
        public const string sChangeFocusFieldProfilesConflictHandling = "FieldTargetTargetConflict";
        public const string sChangeFocusFieldProfilesTargetArchitecture = "FieldTargetTargetBitness";
        public const string sChangeFocusFieldProfilesGPOProfiles = "FieldTargetTargetProfileGPO";
        public const string sChangeFocusFieldProfilesUpdateUserObject = "FieldTargetTargetUserObject";
        public const string sChangeFocusFieldProfilesUseTSPath = "FieldTargetTargetUseTSPath";
        public const string sChangeFocusFieldProfilesTargetUPM = "FieldTargetTargetUPMProfile";
        public const string sChangeFocusFieldProfilesDoNotSetOwnerObject = "FieldProfilesDoNotSetOwner";

        #endregion

        #region View Conditions

        /// <summary>
        /// View state identifiers. The value of sRibbonHomeShowLogFile is "RibbonShowLogFile",
        /// without the "Home" that the other RibbonHome values carry.
        /// </summary>
        public const string sRibbonHomeHome  = "RibbonHomeHome";
        public const string sRibbonHomeSource  = "RibbonHomeSource";
        public const string sRibbonHomeApplication  = "RibbonHomeApplication";
        public const string sRibbonHomeTarget  = "RibbonHomeTarget";
        public const string sRibbonHomeEditor  = "RibbonHomeEditor";
        public const string sRibbonHomeShowLogFile = "RibbonShowLogFile";
        public const string sRibbonHomeOptions = "RibbonHomeOptions";
        public const string sRibbonHomePMAppMon = "RibbonHomePMAppMon";
        public const string sRibbonHomeLoginRegistration = "RibbonHomeLoginRegistration";
        public const string sRibbonHomeLicenses = "RibbonHomeLicenses";
        public const string sRibbonMigNew = "RibbonMigNew";
        public const string sRibbonMigLoad = "RibbonMigLoad";
        public const string sRibbonMigSave = "RibbonMigSave";
        public const string sRibbonMigSaveAs = "RibbonMigSaveAs";
        public const string sRibbonSettings = "RibbonSettings";
        public const string sRibbonCollectorNewACS = "RibbonCollectorNewACS";
        public const string sRibbonCollectorEditACS = "RibbonCollectorEditACS";
        public const string sRibbonCollectorRename = "RibbonCollectorRename";
        public const string sRibbonCollectorDelete = "RibbonCollectorDelete";
        public const string sRibbonCollectorImport = "RibbonCollectorImport";
        public const string sRibbonCollectorExport = "RibbonCollectorExport";
        public const string sRibbonCollectorUpdate = "RibbonCollectorUpdate";
        public const string sRibbonCollectorRefresh = "RibbonCollectorRefresh";
        public const string sRibbonProfileCurrent = "RibbonProfileCurrent";
        public const string sRibbonProfileDifferent = "RibbonProfileDifferent";
        
        #endregion

        #region Registration

        /// <summary>
        /// Name of the well-known Active Directory group that holds domain user accounts.
        /// </summary>
        public const string sDefaultADSecurityGroup = "Domain Users";

        /// <summary>
        /// The {1} class followed by * means one or more characters that are a space, word
        /// character, dot or hyphen. A name of only spaces matches, and the pattern sets no upper
        /// length.
        /// </summary>
        public const string sUserNameRegEx = "^[ \\w.-]{1}[ \\w.-]*$";
        /// <summary>
        /// Requires at least one character; the dot does not match a newline unless
        /// RegexOptions.Singleline is set.
        /// </summary>
        public const string sPasswordRegEx = "^.{1}.*$";
        public const string sEMailAddressRegEx = "^[A-Z0-9._%+-]+@(?:[A-Z0-9-]+\\.)+[A-Z]+$";
        
        public const UInt32 MaxUserInputLen = 64;

        #endregion

        #region Default Setting
        public const UInt32 nDefaultUpdateInterval = 7;
        #endregion
    } // class GUIConstants

} // namespace pririvo.GUI.Resources
