/*
 * Holds the shared constants of the profile migrator: dialog texts, temp names, Active Directory
 * attribute names and a search filter, network status strings, service URI templates, error codes,
 * and regular expressions that check condition expressions. It also holds ACSMigrationConfig, a
 * cloneable settings object with the layout GUID, the target version name, bitness and version
 * mode, and a priority list of source version names. ADUserWrapper holds the fields of one
 * directory user. ACSFileObject reads an ACSMigrationConfig in Migrate, picks the first source
 * version name and the target version name, builds full paths under both profile paths and copies
 * the file once the source exists. Its lookups match version entries by parent and name, ignoring
 * case, and its Clone re-parents every cloned entry to the new copy.
 */
using System;
using System.Collections.Generic;

using pririvo.CoreFunctions;

namespace pririvo.MainFunctions
{
    public static class StringConstants
    {
        /// <summary>
        /// FILE_PREFIX is a const, so its value is compiled into each use inside this assembly; the
        /// static readonly members below are read at run time instead.
        /// </summary>
        internal const string FILE_PREFIX = "file:///";
        public static readonly string REMOVE_ITEM_TEXT = "Remove the selected item?";
        public static readonly string REMOVE_ITEM_CAPTION = "Item removal";
        /// <summary>
        /// TEMPFOLDER and TEMPFILE are bare names with no path separators, so they must be joined
        /// to a base directory to give a usable path.
        /// </summary>
        public static readonly string TEMPFOLDER = "temp";
        public static readonly string TEMPFILE = "tempfile.temp";
        /// <summary>
        /// The suffix begins with its own dot, so appending it to a folder name such as "user1"
        /// gives "user1.V2" with no extra separator.
        /// </summary>
        public static readonly string V2PROFILE_SUFFIX = ".V2";
    }

    public static class ConstActiveDirectory
    {
        public static readonly string sProfilePath = "profilePath";
        public static readonly string sSamAccountName = "sAMAccountName";
        /// <summary>
        /// Standard LDAP filter syntax: the leading ampersand requires both clauses, so only
        /// entries whose objectclass is user and whose objectcategory is person match.
        /// </summary>
        public static readonly string sObjectClassUser = "(&(objectclass=user)(objectcategory=person))";
    }

    public static class MigrationConstants
    {
        public static readonly int NumOfSimultaneousMigrationsPerCore = 3;
    }

    public static class GeneralConstants
    {
        /// <summary>
        /// HH is the 24-hour clock and every field is zero-padded to a fixed width, so stamps in
        /// this format sort in time order when compared as plain text.
        /// </summary>
        public static readonly string TimeStampFormat = "yyyy-MM-dd HH:mm:ss";
    }
    
    public static class NetConstants
    {
        /// <summary>
        /// Some values repeat across groups ("failed" for login and registration, "unknown" for
        /// serial and user status), so a response string alone doesn't show which constant was
        /// meant; compare it only against the constants of the request that produced it.
        /// </summary>
        public static readonly string  sNetLoginVld                   = "success";
		public static readonly string  sNetLoginInv                   = "failed";
		public static readonly string  sNetSerialValid                = "valid";
		public static readonly string  sNetSerialBanned               = "banned";
		public static readonly string  sNetSerialExpired              = "expired";
		public static readonly string  sNetSerialUnknown              = "unknown";
		public static readonly string  sNetSerialNoSerial             = "noserial";
		public static readonly string  sNetSerialDeactivated          = "deactivated";
		public static readonly string  sNetSerialEvalValid            = "valid_eval";
		public static readonly string  sNetSerialEvalBanned           = "banned_eval";
		public static readonly string  sNetSerialEvalExpired          = "expired_eval";
		public static readonly string  sNetSerialEvalUnknown          = "unknown_eval";
		public static readonly string  sNetSerialEvalDeactivated      = "deactivated_eval";
		public static readonly string  sNetRegUNameExists             = "username_already_exists";
		public static readonly string  sNetRegEmailExists             = "email_already_exists";
		public static readonly string  sNetRegFailed                  = "failed";
		public static readonly string  sNetRegSuccess                 = "registered";
		public static readonly string  sNetRegUNameNotComp            = "username_not_compatible";
		public static readonly string  sNetRegPassNotComp             = "password_not_compatible";
		public static readonly string  sNetRegEmailNotComp            = "email_not_compatible";
		public static readonly string  sNetUsrStatActive              = "active";
		public static readonly string  sNetUsrStatNotActive           = "notactive";
		public static readonly string  sNetUsrStatUnknown             = "unknown";
		public static readonly string  sNetMethodGET                  = "GET";
		public static readonly string  sNetTrueString                 = "TRUE";
		public static readonly string  sNetFalseString                = "FALSE";        
        /// <summary>
        /// A char, not a string, so it can be passed straight to String.Split to break a
        /// comma-joined response into fields.
        /// </summary>
        public static readonly char    cSeperator                     = ',';
        public static readonly string  sPMAgent                       = "Profile Migrator Client";
        public static readonly string  sOnlinePMResponse              = "PMONLINE";
		public static readonly string  sOnlineStatusCheck 			  = "www.vendor.example";
		/// <summary>
		/// ConfigurationManager.AppSettings returns null for a key that is absent, so the ??
		/// operator supplies the built-in prefix only when "NetUriPrefix" is not configured; a
		/// configured value replaces it whole and should end in a slash, because the templates
		/// below append file names to it directly.
		/// </summary>
		public static readonly string  sUriPrefix					  = System.Configuration.ConfigurationManager.AppSettings["NetUriPrefix"] ?? "https://api.vendor.example/v1_1/";
        /// <summary>
        /// Same pattern as sUriPrefix, read from the "NetOnlinePMCheck" key, but this value is a
        /// full address on its own and is not built from the prefix.
        /// </summary>
        public static readonly string  sOnlinePMCheck                 = System.Configuration.ConfigurationManager.AppSettings["NetOnlinePMCheck"] ?? "www.vendor-db.example/v1_1/netstat.php";
        /// <summary>
        /// Static readonly fields are initialized in text order, so sUriPrefix must stay above
        /// every template built from it; moved below, it would still be null here and each template
        /// would lose its host part. The numbered composite-format placeholders put email,
        /// username, password, first name, last name, newsletter and language into the query string
        /// as they are, so any URL escaping has to happen to the values before formatting.
        /// </summary>
        public static readonly string  sUriRegisterUser               = sUriPrefix + "user_registration.php?email={0}&username={1}&password={2}&firstname={3}&lastname={4}&newsletter={5}&language={6}";
        public static readonly string  sUriUserStatusCheck            = sUriPrefix + "check_registration_status.php?username={0}&password={1}";
		public static readonly string  sUriAuth						  = sUriPrefix + "check_user.php?username={0}&password={1}";
        public static readonly string  sUriSerialCheck                = sUriPrefix + "check_serial.php?serial={0}";
        /// <summary>
        /// Two forms of the same request: this one asks for a given revision of a layout GUID,
        /// while sUriAcsRequestLatest leaves out as_revision.
        /// </summary>
        public static readonly string  sUriAcsRequest                 = sUriPrefix + "get.php?as_guid={0}&as_revision={1}";
        public static readonly string  sUriAcsRequestLatest           = sUriPrefix + "get.php?as_guid={0}";
        public static readonly string  sUriAcsListRequest             = sUriPrefix + "list.php?FormatVersion={0}";
        public static readonly string  sUriLatestPMVersion            = sUriPrefix + "get_software_version.php";
    }

    public static class NetExceptionErrorCodes
    {
        /// <summary>
        /// Code strings grouped by failure kind: connection and response, user account status, full
        /// serials and evaluation serials, the last group marked by an "Eval" suffix.
        /// </summary>
        public static readonly string sExceptionNoConnection            = "NoConnection";
        public static readonly string sExceptionBadResponse             = "BadResponse";

        public static readonly string sExceptionUserStatus              = "UserStatusFailed";
        public static readonly string sExceptionUserStatusNotActive     = "UserStatusInactive";
        public static readonly string sExceptionRegFailed               = "UserAccRegFailed";
        public static readonly string sExceptionUserStatusUnknown       = "UserStatusUnknown";
        
        public static readonly string sExceptionExpired                 = "ExpiredSerial";
        public static readonly string sExceptionBanned                  = "BannedSerial";
        public static readonly string sExceptionUnknown                 = "UnknownSerial";
        public static readonly string sExceptionDeactivated             = "DeactivatedSerial";

        public static readonly string sExceptionExpiredEval             = "ExpiredSerialEval";
        public static readonly string sExceptionBannedEval              = "BannedSerialEval";
        public static readonly string sExceptionUnknownEval             = "UnknownSerialEval";
        public static readonly string sExceptionDeactivatedEval         = "DeactivatedSerialEval";
    }
    
    static class RegularExpressions
    {
        /// <summary>
        /// Each pattern is anchored with ^ and $, so the whole expression must match. Doubled
        /// quotes in the verbatim strings stand for one literal quote. Path segments can't hold a
        /// backslash and can't be empty, so RegKeyExists("Software\App") matches but a leading,
        /// trailing or doubled backslash does not.
        /// </summary>
        internal static readonly string sRegKeyExistsConditionRegEx = @"^RegKeyExists\(""[^\\]+(\\[^\\]+)*""\)$";
        /// <summary>
        /// Same key rule as RegKeyExists, then a comma and a quoted value name of one or more
        /// characters of any kind, for example RegValueExists("Software\App","Setting").
        /// </summary>
        internal static readonly string sRegValueExistsConditionRegEx = @"^RegValueExists\(""[^\\]+(\\[^\\]+)*"","".+""\)$";
        /// <summary>
        /// The first segment is either a name free of the characters Windows forbids in file names
        /// or a token written as :acs_...:, so both DirExists("Folder\Sub") and
        /// DirExists(":acs_x:\Sub") match, while DirExists("C:\Folder") fails because of the colon.
        /// </summary>
        internal static readonly string sDirExistsConditionRegEx = @"^DirExists\(""([^\\/:*\?""<>\|]+|:acs_.+:)(\\[^\\/:*\?""<>\|]+)*""\)$";
        /// <summary>
        /// Same directory rule as DirExists, followed by a quoted file name that may not hold a
        /// path separator, so the file name can't carry a subfolder.
        /// </summary>
        internal static readonly string sFileExistsConditionRegEx = @"^FileExists\(""([^\\/:*\?""<>\|]+|:acs_.+:)(\\[^\\/:*\?""<>\|]+)*"",""[^\\/:*\?""<>\|]+""\)$";
        /// <summary>
        /// Only the exact words V1 or V2 are accepted, and case counts, so ProfileType("v2") does
        /// not match.
        /// </summary>
        internal static readonly string sProfileTypeConditionRegEx = @"^ProfileType\(""(V1|V2)""\)$";

    }

    /// <summary>
    /// Data object with all required configuration for an ACS migration.
    /// </summary>
    /// <remarks>This class is used to pass the layout configuration to the <see cref="UserProfile"/> and <see cref="ProfileMigrator"/>.</remarks>
    public class ACSMigrationConfig : ICloneable
    {
        /// <summary>
        /// Backing field of SrcVerNames; the constructor sets it to an empty list, but the setter
        /// accepts null.
        /// </summary>
        private List<string> m_lsSrcVerNames;

        /// <summary>
        /// Gets or sets the ACS GUID of the layout used for the migration.
        /// </summary>
        public string m_sACSGUID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the version name of the layout that shall be used as the target for the migration.
        /// </summary>
        public string m_sTrgtVerName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the architecture type of the target VDI (x86 or x64).
        /// </summary>
        public ConstCommons.Bitness m_eTrgtBitness
        {
            get;
            set;
        }

        /// <summary>
        /// permits migration to the virtually layered version of the application (<see cref="ConstAppSettings.AppVersion.VLAppl"/>)
        /// or the installed version of the application (<see cref="ConstAppSettings.AppVersion.release"/>)
        /// or no migration at all (<see cref="ConstAppSettings.AppVersion.unchanged"/>).
        /// </summary>
        public ConstAppSettings.AppVersion m_eTrgtVersion
        {
            get;
            set;
        }

        /// <summary>
        /// List of strings with source versions, sorted by descending priority.
        /// </summary>
        /// <remarks>
        /// The priority depends on the position of the string in the list. The higher the index, the lower the priority.
        /// </remarks>
        public List<string> SrcVerNames
        {
            // Returns the stored list itself, so changes made through the returned reference
            // change this configuration. Migrate in ACSFileObject reads only index 0, and the list
            // indexer throws ArgumentOutOfRangeException when the list is empty.
            get
            {
                return this.m_lsSrcVerNames;
            }
            set
            {
                this.m_lsSrcVerNames = value;
            }
        }

        /// <summary>
        /// Initializes an instance of the <see cref="ACSMigrationConfig"/> class.
        /// </summary>
        public ACSMigrationConfig()
        {
            // Defaults are x64, no version change and an empty target name. m_sACSGUID is not set
            // and stays null until assigned, and Clone needs it to be non-null.
            this.m_eTrgtBitness = ConstCommons.Bitness.x64;
            this.m_eTrgtVersion = ConstAppSettings.AppVersion.unchanged;
            this.m_sTrgtVerName = String.Empty;
            this.m_lsSrcVerNames = new List<String>();
        }

        /// <summary>
        /// Creates a deep copy of this instance.
        /// </summary>
        /// <returns>Deep copy of this instance.</returns>
        public object Clone()
        {
            // The new List holds the same source names in a separate list, so adding or removing
            // names on the copy leaves the original untouched. The two strings are cloned through
            // String.Clone, so both must be non-null before this is called.
            return new ACSMigrationConfig()
            {
                m_sACSGUID = (string)this.m_sACSGUID.Clone(),
                m_sTrgtVerName = (string)this.m_sTrgtVerName.Clone(),
                m_eTrgtBitness = this.m_eTrgtBitness,
                SrcVerNames = new List<string>(this.SrcVerNames),
                m_eTrgtVersion = this.m_eTrgtVersion
            };
        }
    }
    
    /// <summary>
    /// Plain holder for the name, domain, profile path and terminal-services profile path of one
    /// directory user.
    /// </summary>
    public class ADUserWrapper
    {

        #region properties

        private string _username;
        public string UserName
        {
            get
            {
                return _username;
            }
            set
            {
                // The comparison uses string value equality, so assigning an equal value leaves
                // the field as it was; any different value, null included, is stored.
                if (value != _username)
                {
                    _username = value;
                }
            }
        }

        private string _userdomain;
        public string UserDomain
        {
            get
            {
                return _userdomain;
            }
            set
            {
                if (value != _userdomain)
                {
                    _userdomain = value;
                }
            }
        }

        private string _profilePath;
        public string ProfilePath
        {
            get
            {
                return _profilePath;
            }
            set
            {
                if (value != _profilePath)
                {
                    _profilePath = value;
                }
            }
        }

        private string _TSProfilePath;
        public string TSProfilePath
        {
            get
            {
                return _TSProfilePath;
            }
            set
            {
                if (value != _TSProfilePath)
                {
                    _TSProfilePath = value;
                }
            }
        }

        #endregion

        #region c'tors

        /// <summary>
        /// All four values go through the property setters; the fields start out null, so every
        /// non-null argument is stored.
        /// </summary>
        public ADUserWrapper(string username, string userdomain, string profilePath, string tsProfilePath)
        {
            this.UserName = username;
            this.UserDomain = userdomain;
            this.ProfilePath = profilePath;
            this.TSProfilePath = tsProfilePath;
        }

        #endregion
    }

    public class ACSFileObject : ACSObject
    {
        /// <summary>
        /// Fixed for this class, so code that branches on ObjectType treats every ACSFileObject as
        /// a single file-system file.
        /// </summary>
        public override FileRegTypes ObjectType
        {
            get { return FileRegTypes.FileSystemFile; }
        }

        # region Functions

        /// <summary>
        /// Migrates the files in this ACS file object.
        /// </summary>
        /// <param name="rSource"><see cref="UserProfile"/> object of the source profile.</param>
        /// <param name="rTarget"><see cref="UserProfile"/> object of the target profile.</param>
        /// <param name="rMigConfig"><see cref="ACSMigrationConfig"/> object set for this migration.</param>
        /// <param name="eVirtualize">enum that specifies if and how virtualization should be taken into account</param>
        /// <remarks>The other parameters have to be provided by <see cref="ProfileMigrator"/>.</remarks>
        public override void Migrate( UserProfile rSource, UserProfile rTarget, ACSMigrationConfig rMigConfig, Virtualize.VirtFlags eVirtualize )
        {
            // All three arguments are required; rSource and rTarget give the profile versions and
            // base paths, and rMigConfig gives the version names to look up.
            if ( rSource == null )
            {
                throw new ArgumentNullException( "rSource" );
            }
            if ( rTarget == null )
            {
                throw new ArgumentNullException( "rTarget" );
            }
            if ( rMigConfig == null )
            {
                throw new ArgumentNullException( "rMigConfig" );
            }

            // The source entry is chosen by the highest-priority source name only; later names in
            // SrcVerNames are not tried. The as cast yields null both when no entry is found and
            // when the entry is not file version data, and either way the error is logged and
            // nothing is copied.
            ACSFileVersionData oSrcFileVersionData = GetVersionData( rSource.m_eVersion, rMigConfig.SrcVerNames[ 0 ] ) as ACSFileVersionData;
            if ( oSrcFileVersionData == null )
            {
                Logging.Logger.Log( Logging.LogSeverities.Error, Logging.LogCategories.FileSystem,
                     new Logging.Logger.GetLogMsg( () => Resources.Information.ACSVerNameNotFound ), rMigConfig.SrcVerNames[ 0 ], this.m_sName, this.m_oParentRef.m_sName, this.m_oParentRef.m_sProductVendor, this.m_oParentRef.m_sGUID );

                return;
            }

            // The target entry is looked up by the target profile's version and m_sTrgtVerName; a
            // miss also ends the migration after logging.
            ACSFileVersionData oTrgtFileVersionData = GetVersionData( rTarget.m_eVersion, rMigConfig.m_sTrgtVerName ) as ACSFileVersionData;
            if ( oTrgtFileVersionData == null )
            {
                pririvo.Logging.Logger.Log( Logging.LogSeverities.Error, Logging.LogCategories.FileSystem,
                    new Logging.Logger.GetLogMsg( () => Resources.Information.ACSVerNameNotFound ), rMigConfig.SrcVerNames[ 0 ], this.m_sName, this.m_oParentRef.m_sName, this.m_oParentRef.m_sProductVendor, this.m_oParentRef.m_sGUID );

                return;
            }



            // Each full path is the profile path, a backslash, then either the bare name or the
            // resolved parent, a backslash and the name.
            string sSourcePath = rSource.m_sPath + @"\";
            string sSourceParent = String.Empty;
            // Only InvalidDataException from path resolution is caught and turned into a logged
            // warning and an early return; any other exception leaves this method.
            try
            {
                if ( !String.IsNullOrEmpty( oSrcFileVersionData.m_sParent ) )
                {
                    sSourceParent = rSource.GetResolvedPath( oSrcFileVersionData.m_sParent, false );
                }
            }
            catch ( System.IO.InvalidDataException )
            {
                pririvo.Logging.Logger.Log( Logging.LogSeverities.Warning, Logging.LogCategories.FileSystem,
                    new Logging.Logger.GetLogMsg( () => Resources.Information.ACSPathResolvingFailed ), oSrcFileVersionData.m_sParent, this.m_oParentRef.m_sGUID );

                // Migration can't be continued.
                return;
            }
            
            sSourcePath += String.IsNullOrEmpty( oSrcFileVersionData.m_sParent ) ? oSrcFileVersionData.m_sName : sSourceParent + @"\" + oSrcFileVersionData.m_sName;



            string sTargetPath = rTarget.m_sPath + @"\";
            string sTargetParent = String.Empty;
            try
            {
                if ( !String.IsNullOrEmpty( oTrgtFileVersionData.m_sParent ) )
                {
                    sTargetParent = rTarget.GetResolvedPath( oTrgtFileVersionData.m_sParent, false );
                }
            }
            catch ( System.IO.InvalidDataException )
            {
                pririvo.Logging.Logger.Log( Logging.LogSeverities.Warning, Logging.LogCategories.FileSystem,
                    new Logging.Logger.GetLogMsg( () => Resources.Information.ACSPathResolvingFailed ), oTrgtFileVersionData.m_sParent, this.m_oParentRef.m_sGUID );

                // Migration can't be continued.
                return;
            }
            
            // Built the same way as the source path, but from the target profile path and the
            // target version entry's parent and name.
            sTargetPath += String.IsNullOrEmpty( oTrgtFileVersionData.m_sParent ) ? oTrgtFileVersionData.m_sName : sTargetParent + @"\" + oTrgtFileVersionData.m_sName;


            
            // Check if the file exists.
            if ( !pririvo.CoreFunctions.FileSystemFunctions.FileExists( sSourcePath ) )
            {
                // A missing source file is logged as an error and ends the migration without an
                // exception, so the caller can go on with other objects.
                pririvo.Logging.Logger.Log( Logging.LogSeverities.Error, Logging.LogCategories.FileSystem,
                    new Logging.Logger.GetLogMsg( () => Resources.Information.MigrationSrcObjectNotFound ), sSourcePath );

                return;
            }

            // The copy runs only after both lookups, both path resolutions and the source
            // existence check have succeeded; no existence check is made on the target side here.
            FileSystemRoutines.CopyFile( sSourcePath, sTargetPath, true );
        }

        /// <summary>
        /// Checks if the current object can be found in the given location.
        /// </summary>
        /// <param name="sParentPath">Path of the object's parent.</param>
        /// <param name="sName">Name of the object to find.</param>
        /// <param name="bRecursive">Placeholder for compliance with base class; no function for this class.</param>
        /// <param name="eObjType">Placeholder for compliance with base class; no function for this class.</param>
        /// <returns>Returns TargetDoesExist if the object can be found; TargetDoesNotExist otherwise.</returns>
        public override ConstCommons.SrcTrgtCompareResult DoesObjectExist( string sParentPath, string sName, bool bRecursive, FileRegTypes eObjType )
        {
            // Both arguments must be non-null; empty strings are allowed and match entries whose
            // parent or name is also empty.
            if ( sParentPath == null )
            {
                throw new ArgumentNullException( "sParentPath" );
            }

            if ( sName == null )
            {
                throw new ArgumentNullException( "sName" );
            }

            // Matching uses ToLower on both sides, so "AppData\App" and "appdata\app" compare
            // equal; every version entry needs a non-null parent and name, since ToLower on null
            // throws NullReferenceException.
            if ( m_lVersionData.Exists( ( ACSVersionData oVersionData ) =>
            {
                return oVersionData.m_sParent.ToLower() == sParentPath.ToLower() &&
                    oVersionData.m_sName.ToLower() == sName.ToLower();
            } ) == true )
            {
                // A match on any version entry returns Identical and no match returns Different;
                // the entry's type is not checked, unlike DoesVersionObjectExist.
                return ConstCommons.SrcTrgtCompareResult.Identical;
            }
            else
            {
                return ConstCommons.SrcTrgtCompareResult.Different;
            }
        }

        /// <summary>
        /// Checks if the respective version data exists in the current object.
        /// </summary>
        /// <param name="sParent">Relative path of the object's parent.</param>
        /// <param name="sName">Name to be searched.</param>
        /// <returns>Returns true if the respective version data exists; false if doesn't exist.</returns>
        public override bool DoesVersionObjectExist( string sParent, string sName )
        {
            // Exit if one the arguments is null.
            if ( sParent == null )
            {
                throw new ArgumentNullException( "sParent" );
            }

            // An empty name is rejected as well as null, and both raise ArgumentNullException; an
            // empty parent is allowed.
            if ( String.IsNullOrEmpty( sName ) )
            {
                throw new ArgumentNullException( "sName" );
            }

            // Check if the specified version data exists.
            ACSFileVersionData oTrgtFileVersion = m_lVersionData.Find
            (
                ( ACSVersionData oVersionData ) =>
                    oVersionData.m_sParent.ToLower() == sParent.ToLower() &&
                    oVersionData.m_sName.ToLower() == sName.ToLower()
            )
            as ACSFileVersionData;

            // Find returns the first match, ignoring case, and the as cast turns a match that is
            // not ACSFileVersionData into null, so such an entry reports false here even when
            // DoesObjectExist would report Identical.
            if ( oTrgtFileVersion == null )
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        # endregion

        # region ICloneable member implementations

        /// <summary>
        /// Creates a deep copy of this instance.
        /// </summary>
        /// <returns>Deep copy of this instance.</returns>
        public override object Clone()
        {
            // Only the name, a new GUID, the virtualization flag and the version entries are set
            // on the copy.
            ACSFileObject oCopy = new ACSFileObject();

            oCopy.m_sName = ( string ) this.m_sName.Clone();
            // A new GUID is generated instead of copying this one, so the copy and the original
            // can be told apart by GUID.
            oCopy.m_sGUID = HelperFunctions.CreateGUID();
            oCopy.m_bNoVirtualization = this.m_bNoVirtualization;

            ACSVersionData oFileVersionData;
            foreach ( ACSVersionData oVersionData in this.m_lVersionData )
            {
                // Each version entry is cloned and its m_oParentRef is pointed at the copy, so
                // lookups and logging through the cloned entries reach the new object and not the
                // original.
                oFileVersionData = ( ACSVersionData ) oVersionData.Clone();
                oFileVersionData.m_oParentRef = oCopy;
                oCopy.m_lVersionData.Add( oFileVersionData );
            }

            return oCopy;
        }

        # endregion
    }
}
