using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;

using pririvo.Logging;
using pririvo.CoreFunctions;
using pririvo.CustomExceptions;
using pririvo.Resources;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// This class is a container class for all information associated with a single user profile.
    /// 
    /// It contains information about the path to the profile, its type, versions this profile is compatible with etc.
    /// </summary>
    public class UserProfile
    {
        /// <summary>
        /// Necessary information resulting from the path name of a profile.
        /// </summary> 
        #region local string variables

        /// <summary>
        /// Full path to the profile directory.
        /// </summary>
        public string m_sPath { get; set; }

        /// <summary>
        /// Path to the original profile used as a source to create this profile. 
        /// It can be used for both temporary profiles and copies of them. As usualy the path has to be determined.
        /// 
        /// Value will be empty in all other cases.
        /// </summary>
        public string m_sOriginalPath { get; set; }

        /// <summary>
        /// Object representation of the type of the profile as defined in \ConstProfile.cs
        /// </summary>        
        public ConstProfiles.ProfileType m_eType { get; set; }

        /// <summary>
        /// String reprsentation of the <see cref="m_eType"/>.
        /// </summary>
        public string m_sType 
        { 
            get
            {
                return ProfileTypeToString( m_eType );
            }
            private set
            {
            }
        }

        /// <summary>
        /// Object representation of the version of the profile as defined in \ConstProfile.cs
        /// </summary>
        public ConstProfiles.ProfileVersion m_eVersion { get; set; }

        /// <summary>
        /// String reprsentation of the <see cref="m_eVersion"/>.
        /// </summary>
        public string m_sVersion
        {
            get
            {
                return ProfileVersionToString( m_eVersion );
            }
            private set
            {
            }
        }

        /// <summary>
        /// Object representation of the profile as defined in \ConstProfile.cs
        /// </summary>
        public ConstProfiles.Profile m_eProfile { get; set; }

        /// <summary>
        /// String reprsentation of the <see cref="m_eProfile"/>.
        /// </summary>
        public string m_sProfile
        {
            get
            {
                return ProfileToString( m_eProfile );
            }
            private set
            {
            }
        }

        /// <summary>
        /// Object representation of the value as defined in \ConstCommons.cs
        /// </summary>
        public ConstCommons.Bitness m_eBitness { get; set; }

        /// <summary>
        /// String reprsentation of the <see cref="m_eBitness"/>.
        /// </summary>
        public string m_sBitness
        {
            get
            {
                return BitnessToString( m_eBitness );
            }
            private set
            {
            }
        }

        /// <summary>
        /// Personalized username.
        /// Value can be empty until the owner of the profile has been determined.
        /// </summary>
        public string m_sUserName { get; set; }

        ///<summary>
        /// Name of the domain (or Computer name in an non-domain environment) the <see cref="m_sUserName"/> resides in.
        ///</summary>
        public string m_sUserDomain { get; set; }

        /// <summary>
        /// Object representation of the profile as defined in \ConstProfile.cs
        /// </summary>
        public ConstProfiles.ProfileLanguage m_eLanguage { get; set; }

        /// <summary>
        /// String reprsentation of the <see cref="m_eLanguage"/>.
        /// </summary>
        public string m_sLanguage
        {
            get
            {
                return LanguangeToString( m_eLanguage );
            }
            private set
            {
            }
        }

        /// <summary>
        /// Specifies the native language used for <see cref="m_eLanguage"/> if that value indicates the UPM profile language.
        /// Will be ignored in other cases.
        /// </summary>
        public ConstProfiles.ProfileLanguage m_eNativeLanguage { get; set; }

        /// <summary>
        /// Key of the profile's hive root within the Windows registry. 
        /// 
        /// Only available once <see cref="LoadHive"/> was called.
        /// </summary>
        public string m_sRegRoot { get; private set; }

        
        /// <summary>
        /// Holds the SID of the profile owner.
        /// </summary>
        public string m_sUserSID { get; set; }

        /// <summary>
        /// Contains name and path to directories used thoughtout the profile.
        /// </summary>
        public Dictionary<string, string> m_dVirtDirs { get; set; }

        /// <summary>
        /// User registry hive name. 
        /// Empty if hive not determined yet.
        /// </summary>
        public string m_sUserHive { get; set; }

        /// <summary>
        /// Specifies whether or not the profile shall be removed. 
        /// This is useful for example when temporary profiles are in use for a migration - they would
        /// remain on the source computer even after the migration is complete.
        /// </summary>
        public bool m_bRemove { get; set; }

        /// <summary>
        /// Name of the first domain controller of the domain <see cref="m_sUserDomain"/> belongs to.
        /// May secifically be used when a file shall be copied to a foreign domain and no trust relation exists
        /// between both, but normal read/write access is possible.
        /// </summary>
        public string m_sDCName
        {
            get
            {
                string sNetBIOSDomain;

                if ( string.IsNullOrEmpty( _sDCName ) )
                { // retrieve information from AD services
                    ADFunctions.GetDCNameFromDNSDomain( m_sUserDomain, out _sDCName, out sNetBIOSDomain );
                }
                return _sDCName;
            }
            set
            {
                _sDCName = value;
            }
        }

        /// <summary>
        /// Name of the first domain controller of the domain this profile belongs to, NetBIOS based.
        /// May secifically be used when a file shall be accessed and no trust relation exists
        /// between home/source domain and local/target domain, but normal read/write access is possible.
        /// </summary>
        public string m_sDCNameNetBios 
        {
            get
            {
                string sDomain;

                if ( string.IsNullOrEmpty( _sDCNameNetBios ) )
                { // retrieve information from AD services
                    ADFunctions.GetDCNameFromDNSDomain( m_sUserDomain, out sDomain, out _sDCNameNetBios );
                }
                return _sDCNameNetBios;
            }
            set
            {
                _sDCNameNetBios = value;
            }
        }

        /// <summary>
        /// Indicates whether the hive file name has already been determined.
        /// </summary>
        private bool m_bHiveDetermined { get; set; }

        /// <summary>
        /// Indicates whether the user registry hive is currently loaded.
        /// </summary>
        private bool m_bHiveLoaded { get; set; }

        /// <summary>
        /// Indicates whether the user registry hive has to be unloaded by this instance.
        /// </summary>
        private bool m_bUnloadHive { get; set; }

        #endregion local string variables

        #region Language dependend path resolution

        private bool m_bReadOnly = false;

        /// <summary>
        /// Used for the temporary generation of the local hive file name
        /// </summary>
        private string m_sLocalHiveFile = String.Empty;

        /// <summary>
        /// Internal copy of the <see cref="m_sDCName"/> property
        /// </summary>
        private string _sDCName = String.Empty;

        /// <summary>
        /// Internal copy of the <see cref="m_sDCNameNetBios"/> property
        /// </summary>
        private string _sDCNameNetBios;

        /// <summary>
        /// Helper funciton to intialize all properties to their default values.
        /// </summary>
        private void Init()
        {
            // boolean data
            this.m_bHiveDetermined = false;
            this.m_bHiveLoaded = false;
            this.m_bUnloadHive = true;
            this.m_bRemove = false;

            // object/enum data
            this.m_eLanguage = ConstProfiles.ProfileLanguage.uninitialized;
            this.m_eNativeLanguage = ConstProfiles.ProfileLanguage.uninitialized;

            // string data
            this.m_sPath = String.Empty;
            this.m_sOriginalPath = String.Empty;
            this.m_sRegRoot = String.Empty;
            this.m_sUserDomain = String.Empty;
            this.m_sUserHive = String.Empty;
            this.m_sUserName = String.Empty;
            this.m_sUserSID = String.Empty;

            // object/enum data
            this.m_eBitness = ConstCommons.Bitness.uninitialized;
            this.m_eType = ConstProfiles.ProfileType.uninitialized;
            this.m_eVersion = ConstProfiles.ProfileVersion.uninitialized;
            this.m_eProfile = ConstProfiles.Profile.Windows;

            // object data
            this.m_dVirtDirs = new Dictionary<String, String>();
            this.m_CurrentCulture = Thread.CurrentThread.CurrentCulture;
            this.m_bReadOnly = false;
        }

        /// <summary>
        /// Holds the current user specifc <see cref="CultureInfo"/> - this is used for the comparison of file system path and virtualization path.
        /// 
        /// HAS TO BE INITIALIZED IN EVERY CONSTRUCTOR that is exposed to the public.
        /// </summary>
        public CultureInfo m_CurrentCulture { get; private set; }

        #endregion Language dependend path resolution

        #region Constructors

        /// <summary>
        /// Default constructor that will create a <see cref="UserProfile"/> containing information about the
        /// user and computer the application is run on.
        /// </summary>
        public UserProfile()
        {
            Init();
            
            this.m_bReadOnly = false;

            // current user counts as loaded even if there is nothing to show
            this.m_bHiveLoaded = true;
            this.m_bUnloadHive = false;

            // initialize members that are independent from language and thus the same accross profile versions 
            this.m_sPath = Environment.GetEnvironmentVariable( "userprofile" );
            // Trailing backslashes are trimmed so that later code can append @"\" + name without
            // producing a double separator, and so that m_sPath.Length + 1 in GetResolvedPath and
            // GetVariablizedPath skips exactly the path plus one separator.
            this.m_sPath = this.m_sPath.TrimEnd( new char[] { '\\' } );

            this.m_sUserSID = SecurityFunctions.GetSidFromUserName( Environment.UserDomainName + '\\' + Environment.UserName );
            // The running user's hive is already mounted under HKEY_USERS by its SID, so the SID
            // is used as the registry root. m_bUnloadHive is false, so UnloadHive never touches
            // it.
            this.m_sRegRoot = this.m_sUserSID; // since this is the main running profile, no hive has to be loaded - corresponding keys can be found at the below location   
            this.m_sUserName = Environment.UserName;
            this.m_sUserDomain = Environment.UserDomainName;

            // Initialize dictionary with most basic data
            this.m_dVirtDirs.Add( "Windows", Environment.GetEnvironmentVariable( "systemroot" ) );
            this.m_dVirtDirs.Add( "Program Files", Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles ) );
            this.m_dVirtDirs.Add( "User Profiles", HelperFunctions.GetParentContainer( this.m_sPath ) );

            // Set values that are dependend upon the current OS version
            if ( Environment.OSVersion.Version.Major < 6 )
            { // definitely v1
                this.m_eVersion = ConstProfiles.ProfileVersion.V1;
                int nLCID = System.Globalization.CultureInfo.InstalledUICulture.LCID;
                try
                {
                    this.m_eLanguage = ConvertLCID2Enum( nLCID );
                }
                catch ( InvalidDataException e )
                { 
                    // An unsupported installed UI language does not stop construction. The profile
                    // is marked LanguageUnknown, and GetResolvedPath and GetVariablizedPath then
                    // refuse V1 path conversion.
                    Logger.Log( LogSeverities.Warning, LogCategories.None,
                        () => { return Warnings.NotSupportedLanguage; }, nLCID.ToString(), e.Message);           

                    this.m_eLanguage = ConstProfiles.ProfileLanguage.LanguageUnknown;
                }
            }
            else // OS version 6 and above -> v2
            {
                this.m_eVersion = ConstProfiles.ProfileVersion.V2;
                this.m_eLanguage = ConstProfiles.ProfileLanguage.LanguageIndependent;
            }
        }

        /// <summary>
        /// Constructor that retrieves all data available from the given profile directory.
        /// 
        /// This means, it also tries to determine all data the user had not chosen a value to in the first place.
        /// In particular, this involves determining all Targeted Virtualization paths found
        /// </summary>
        /// <param name="sPath">Path to the profile directory.</param>
        /// <param name="bDefaultProfile">Specifies whether the given path points to a personal profile directory or a default profile.</param>
        /// <exception cref="ObjectNotFoundException">The path specified does not contain a valid user profile.</exception>
        /// <exception cref="InvalidDataException">None of the virtualization paths could be determined.</exception>
        /// <remarks>
        /// If any call for ascertaining virtual paths should fail, the default will be taken instead.
        /// </remarks>
        public UserProfile( string sPath, bool bDefaultProfile )
        {
            if ( string.IsNullOrEmpty( sPath ) )
            {
                throw new ArgumentNullException( "sPath" );
            }
            
            Init();

            // This instance analyses an existing profile, so LoadHive copies the hive file to a
            // local folder and loads that copy instead of the file inside the profile.
            this.m_bReadOnly = true;

            // check whether passed path exists at all
            if ( !FileSystemFunctions.DirExists( sPath ) )
            {
                throw new DirectoryNotFoundException( sPath );
            }

            // copy path passed
            this.m_sPath = sPath;
            // remove trailing backslashes
            this.m_sPath = this.m_sPath.TrimEnd( new char[] { '\\' } );
            
            // We need the user's hive in most cases now - lets try to load it.

            try
            {
                // The hive has to be loaded before GetOwnerSID, GetWindowsDir and the other
                // readers below, because they all read through m_sRegRoot.
                LoadHive();
            }
            catch ( ObjectNotFoundException )
            { // if no matching hive could be found, let's see whether
                // we are dealing with a UPM profile
                if ( ( !FileSystemFunctions.DirExists( this.m_sPath + @"\" + "UPM_Profile" ) )
                    || ( !FileSystemFunctions.FileExists( this.m_sPath + @"\" + "UPM_Profile" + @"\" + "ntuser.dat" ) ) )
                {
                    throw;
                }

                // since both exist, we can assume this is a UPM profile    
                this.m_sPath = this.m_sPath + @"\" + "UPM_Profile";
                LoadHive();
            }

            // now extract all other values
            try
            {                                
                // extract the profile's owner, since this will always be needed in
                // all cases where the Registry Hive, and also the file system will be accessed
                if ( ! bDefaultProfile )
                {
                    this.m_sUserSID = GetOwnerSID( );

                    // get domain\username combination from SID as well
                    string sUser = SecurityFunctions.GetUserNameFromSID( this.m_sUserSID );
                    this.m_sUserName = sUser.Split( new char[] { '\\' } )[ 1 ];
                    this.m_sUserDomain = sUser.Split( new char[] { '\\' } )[ 0 ];
                }

                // isolate the language used for this profile, this MUST be run before any virtualized path is determined
                this.m_eVersion = GetProfileVersion( m_sPath );
                this.m_eLanguage = GetProfileLanguage( );

                // flag used to throw exception (in the end) when a path could not be determined
                bool bErrorOccured = false;

                try
                {
                    // Dictionary.Add throws on a duplicate key. The dictionary was freshly created
                    // in Init, so each key is added exactly once here.
                    this.m_dVirtDirs.Add( "Windows", GetWindowsDir( ) );
                }
                catch ( Exception e )
                {
                    // Try to use defaults instead
                    try
                    {
                        string sTemp = GetDefaultVirtDir( "Windows" );
                        this.m_dVirtDirs.Add( "Windows", sTemp );
                        Logger.Log( LogSeverities.Warning, LogCategories.None,
                            () => { return Warnings.SetDefaultVirtualizationPath; }, "Windows", sTemp );
                    }
                    catch ( Exception )
                    {
                        Logger.Log( LogSeverities.Error, LogCategories.None,
                            () => { return Errors.PathDeterminationFailed; }, "Windows", e.Message );
                        bErrorOccured = true;
                    }
                }

                try
                {
                    this.m_dVirtDirs.Add( "Program Files", GetProgramFilesDir( ) );
                }
                catch ( Exception e )
                {
                    // Try to use defaults instead
                    try
                    {
                        string sTemp = GetDefaultVirtDir( "Program Files" );
                        this.m_dVirtDirs.Add( "Program Files", sTemp );
                        Logger.Log( LogSeverities.Warning, LogCategories.None,
                            () => { return Warnings.SetDefaultVirtualizationPath; }, "Program Files", sTemp );
                    }
                    catch ( Exception )
                    {
                        Logger.Log( LogSeverities.Error, LogCategories.None,
                            () => { return Errors.PathDeterminationFailed; }, "Program Files", e.Message );
                        bErrorOccured = true;
                    }
                }

                try
                {
                    this.m_dVirtDirs.Add( "User Profiles", GetUserProfilesDir( ) );
                }
                catch ( Exception e )
                {
                    // Try to use defaults instead
                    try
                    {
                        string sTemp = GetDefaultVirtDir( "User Profiles" );
                        this.m_dVirtDirs.Add( "User Profiles", sTemp );
                        Logger.Log( LogSeverities.Warning, LogCategories.None,
                            () => { return Warnings.SetDefaultVirtualizationPath; }, "User Profiles", sTemp );
                    }
                    catch ( Exception )
                    {
                        Logger.Log( LogSeverities.Error, LogCategories.None,
                            () => { return Errors.PathDeterminationFailed; }, "User Profiles", e.Message );
                        bErrorOccured = true;
                    }
                }

                // throw exception when any of the paths could neither be determined nor defaulted
                if ( bErrorOccured )
                {
                    // This is thrown only after all three attempts have run, so every failing
                    // directory has already been logged.
                    throw new InvalidDataException( Errors.ProfileAnalysisFailed );
                }
            }
            finally
            {
                // close handles to all open files
                UnloadHive();
            }
        }

        /// <summary>
        /// Constructor used by the V2 processing logic code.
        /// All values are expect to be provided.
        /// 
        /// If any needed information is missing, an exception will be thrown.
        /// </summary>
        /// <param name="sPath">Path where the <see cref="UserProfile"/> sits in.</param>
        /// <param name="sUserSID">Account SID this profile belongs to</param>
        /// <param name="eBitness">Bitness the profile's label was created for</param>
        /// <param name="dVirtDirs">Contains replacements for Windows, ProgramFiles and UserProfiles pahts.</param>
        public UserProfile( string sPath, string sUserSID, ConstCommons.Bitness eBitness, Dictionary<string, string> dVirtDirs )
            : this( )            
        {
            // check shared parameters
            if ( string.IsNullOrEmpty( sPath ) )
            {
                throw new ArgumentNullException( "sPath" );
            }
            if ( string.IsNullOrEmpty( sUserSID ) )
            {
                throw new ArgumentNullException( "sUserSID" );
            }
            // Bitness has no null value, so uninitialized is treated as missing and reported with
            // ArgumentNullException.
            if ( eBitness == ConstCommons.Bitness.uninitialized )
            {
                throw new ArgumentNullException( "eBitness" );
            }
            if ( dVirtDirs == null )
            {
                throw new ArgumentNullException( "dVirtDirs" );
            }

            // Init runs after this line and sets m_bReadOnly to false again. It also resets
            // m_bHiveLoaded to false and m_bUnloadHive to true, so this instance loads and unloads
            // its hive itself, unlike the current-user instance.
            this.m_bReadOnly = false;
            // Init discards everything the default constructor set, including the virtualization
            // directories and culture. Only the values assigned below remain.
            Init();

            // set parameters passed
            this.m_sPath = sPath;
            this.m_sPath = this.m_sPath.TrimEnd( new char[] { '\\' } );

            this.m_sUserSID = sUserSID;
            this.m_eBitness = eBitness;

            // get domain\username string from given SID
            string sUser = SecurityFunctions.GetUserNameFromSID( this.m_sUserSID );
            this.m_sUserName = sUser.Split( new char[] { '\\' } )[ 1 ];
            this.m_sUserDomain = sUser.Split( new char[] { '\\' } )[ 0 ];

            // update path values to the values passed 
            this.m_dVirtDirs = new Dictionary<string, string>( dVirtDirs );
        }

        #endregion Constructors
        #region Profile Analysis

        /// <summary>
        /// Ascertains whether the given directory contains a V1 or V2 profile.
        /// </summary>
        /// <param name="sProfileDir">Full path to the profile directory.</param>
        /// <returns>The version of the profile - <see cref="ConstProfiles.ProfileVersion.V1"/> or <see cref="ConstProfiles.ProfileVersion.V2"/></returns>
        /// <exception cref="ObjectNotFoundException">Either the parameters passed (or content found in those locations) are invalid.</exception>
        public static ConstProfiles.ProfileVersion GetProfileVersion( string sProfileDir )
        {
            // check whether given directory exists
            if ( string.IsNullOrEmpty( sProfileDir ) )
            {
                throw new ObjectNotFoundException( Errors.ObjNotFound.FormatHelper( "sProfileDir" ) );
            }

            // get contents of entire directory so that specific subitems can be analyzed later
            var loChilds = new List<string>();
            // Only the direct child names are compared below, so the list must hold bare names
            // such as "AppData" rather than full paths.
            FileSystemFunctions.GetAllChildsFromDir( sProfileDir, loChilds, null );

            // no childs in there means there is no profile
            if ( loChilds.Count == 0 )
            {
                throw new ObjectNotFoundException( Errors.ProfileNotFound.FormatHelper( sProfileDir ) );
            }

            // determine whether profile version is V1 or V2 
            bool[] bMarks = new bool[]{ 
                                  loChilds.Contains( "AppData" ), 
                                  loChilds.Contains( "Contacts" ), 
                                  loChilds.Contains( "Links" ), 
                                  loChilds.Contains( "Searches" ), 
                                  sProfileDir.ToLower().EndsWith( StringConstants.V2PROFILE_SUFFIX.ToLower() ) };

            uint nCounter = 0;
            foreach ( bool bMark in bMarks )
            {
                if (bMark)
                {
                    nCounter++;
                }
            }

            if ( nCounter >= 2 )
            { // at least 2 V2 indices found, we should have a V2 profile
                return ConstProfiles.ProfileVersion.V2;
            }
            else // all other cases bail out with a V1 profile.
            {
                return ConstProfiles.ProfileVersion.V1;
            }
        }

        /// <summary>
        /// Converts a <see cref="ConstProfiles.ProfileLanguage"/> object to a corresponding string representation.
        /// </summary>
        /// <param name="m_eLanguage"><see cref="ConstProfiles.ProfileLanguage"/> object to convert.</param>
        /// <returns>String representation of the <see cref="ConstProfiles.ProfileLanguage"/> object.</returns>
        private string LanguangeToString( ConstProfiles.ProfileLanguage m_eLanguage )
        {
            // Unlisted enum values map to an empty string rather than throwing, so the string
            // properties are always safe to read.
            switch ( m_eLanguage )
            {
                case ConstProfiles.ProfileLanguage.Chinese:
                    return "Chinese";
                case ConstProfiles.ProfileLanguage.English:
                    return "English";
                case ConstProfiles.ProfileLanguage.French:
                    return "French";
                case ConstProfiles.ProfileLanguage.German:
                    return "German";
                case ConstProfiles.ProfileLanguage.Greek:
                    return "Greek";
                case ConstProfiles.ProfileLanguage.Italian:
                    return "Italian";
                case ConstProfiles.ProfileLanguage.Japanese:
                    return "Japanese";
                case ConstProfiles.ProfileLanguage.LanguageIndependent:
                    return "LanguageIndependent";
                case ConstProfiles.ProfileLanguage.LanguageUnknown:
                    return "LanguageUnknown";
                case ConstProfiles.ProfileLanguage.Polish:
                    return "Polish";
                case ConstProfiles.ProfileLanguage.Portuguese:
                    return "Portugese";
                case ConstProfiles.ProfileLanguage.Russian:
                    return "Russian";
                case ConstProfiles.ProfileLanguage.Spanish:
                    return "Spanish";
                case ConstProfiles.ProfileLanguage.Turkish:
                    return "Turkish";
                case ConstProfiles.ProfileLanguage.Dutch:
                    return "Dutch";
                case ConstProfiles.ProfileLanguage.UPM:
                    return "UPM";
                case ConstProfiles.ProfileLanguage.Taiwanese:
                    return "Taiwanese";
                case ConstProfiles.ProfileLanguage.HongKongChinese:
                    return "HongKongChinese";
                case ConstProfiles.ProfileLanguage.ChineseSimple:
                    return "ChineseSimple";
                case ConstProfiles.ProfileLanguage.PortugueseBrazil:
                    return "PortugueseBrazil";
                case ConstProfiles.ProfileLanguage.Danish:
                    return "Danish";
                case ConstProfiles.ProfileLanguage.Swedish:
                    return "Swedish";
                case ConstProfiles.ProfileLanguage.Norwegian:
                    return "Norwegian";
                case ConstProfiles.ProfileLanguage.Finnish:
                    return "Finnish";
                case ConstProfiles.ProfileLanguage.Arabic:
                    return "Arabic";
                case ConstProfiles.ProfileLanguage.Hungarian:
                    return "Hungarian";
                case ConstProfiles.ProfileLanguage.Korean:
                    return "Korean";
                case ConstProfiles.ProfileLanguage.Hebrew:
                    return "Hebrew";
                case ConstProfiles.ProfileLanguage.Czech:
                    return "Czech";
                case ConstProfiles.ProfileLanguage.uninitialized:
                    return "uninitialized";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts the <see cref="ConstCommons.Bitness"/> object to a corresponding string representation.
        /// </summary>
        /// <param name="m_eBitness">m_eBitness to convert</param>
        /// <returns>String representation of the <see cref="ConstCommons.Bitness"/> object.</returns>
        private string BitnessToString( ConstCommons.Bitness m_eBitness )
        {
            switch ( m_eBitness )
            {
                case ConstCommons.Bitness.uninitialized:
                    return "uninitialized";
                case ConstCommons.Bitness.x64:
                    return "x64";
                case ConstCommons.Bitness.x86:
                    return "x86";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts the <see cref="ConstProfiles.Profile"/> object to a corresponding string representation.
        /// </summary>
        /// <param name="m_eProfile">m_eProfile to convert.</param>
        /// <returns>String representation of the <see cref="ConstProfiles.Profile"/> object.</returns>
        private string ProfileToString( ConstProfiles.Profile m_eProfile )
        {
            switch ( m_eProfile )
            {
                case ConstProfiles.Profile.UPM:
                    return "UPM";
                case ConstProfiles.Profile.Windows:
                    return "Windows";
                case ConstProfiles.Profile.uninitialized:
                    return "uninitialized";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts the <see cref="ConstProfiles.ProfileVersion"/> object to a corresponding string representation.
        /// </summary>
        /// <param name="m_eVersion">m_eVersion to convert.</param>
        /// <returns>String representation of the <see cref="ConstProfiles.ProfileVersion"/> object.</returns>
        private string ProfileVersionToString( ConstProfiles.ProfileVersion m_eVersion )
        {
            switch ( m_eVersion )
            {
                case ConstProfiles.ProfileVersion.V1:
                    return "V1";
                case ConstProfiles.ProfileVersion.V2:
                    return "V2";
                case ConstProfiles.ProfileVersion.uninitialized:
                    return "uninitialized";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts the <see cref="ConstProfiles.ProfileType"/> object to a corresponding string representation.
        /// </summary>
        /// <param name="m_eProfileType">m_eType to convert.</param>
        /// <returns>String representation of the <see cref="ConstProfiles.ProfileType"/> object.</returns>
        private string ProfileTypeToString( ConstProfiles.ProfileType m_eProfileType )
        {
            switch ( m_eProfileType )
            {
                case ConstProfiles.ProfileType.Local:
                    return "Local";
                case ConstProfiles.ProfileType.Mandatory:
                    return "Mandatory";
                case ConstProfiles.ProfileType.Roaming:
                    return "Roaming";
                case ConstProfiles.ProfileType.SameAsSource:
                    return "SameAsSource";
                case ConstProfiles.ProfileType.SuperMandatory:
                    return "SuperMandatory";
                case ConstProfiles.ProfileType.Temporary:
                    return "Temporary";
                case ConstProfiles.ProfileType.uninitialized:
                    return "uninitialized";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Tries to determine the configured Windows folder.
        /// It will use the Internet Explorer's local page as well as the Fonts' paths - after removing
        /// all sub parts - to determine the location of the Windows folder.
        /// </summary>
        /// <returns>The path to the Windows folder.</returns>
        /// <exception cref="ObjectNotFoundException">The path could not be resolved or both resolved paths
        /// do not match.</exception>
        private string GetWindowsDir()
        {
            #region local variables
            // paths found
            string sWin = string.Empty;
            string sIEPath = string.Empty;
            string sFontDir = string.Empty;

            // value attributes
            RegistryValueKind eKind = RegistryValueKind.Unknown;

            // registry key path
            string sKey = string.Empty;
            #endregion local variables

            // find Win folder via Internet Explorer's local page
            try
            {
                sKey = m_sRegRoot + @"\Software\Microsoft\Internet Explorer\Main";

                sIEPath = RegistryFunctions.GetStringValue( sKey, "Local Page", ref eKind );
            }
            catch ( Exception e )
            {
                Logger.Log( LogSeverities.Warning, LogCategories.Migration,
                    () => { return Warnings.DeterminingWinPathFailed; }, sKey, e.Message );
            }

            // find winpath also via Fonts folder location
            try
            {
                sKey = m_sRegRoot + @"\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";

                sFontDir = RegistryFunctions.GetStringValue( sKey, "Fonts", ref eKind );
            }
            catch ( Exception e )
            {
                Logger.Log( LogSeverities.Warning, LogCategories.Migration,
                    () => { return Warnings.DeterminingWinPathFailed; }, sKey, e.Message );
            }

            // cut off sub folders from path
            sWin = sIEPath.Substring( 0, sIEPath.IndexOf( '\\', 3 ) > 0 ? sIEPath.IndexOf( '\\', 3 ) : 0 );
            // If a registry read above failed, the string is still empty. IndexOf returns -1 and
            // the substring stays empty.
            sFontDir = sFontDir.Substring( 0, sFontDir.IndexOf( '\\', 3 ) > 0 ? sFontDir.IndexOf( '\\', 3 ) : 0 );

            // if path can neither be resolved by both means or is not equal - error
            if ( string.IsNullOrEmpty( sWin ) || !sWin.Equals( sFontDir, StringComparison.CurrentCultureIgnoreCase ) )
            {
                throw new ObjectNotFoundException( Errors.InvalidPath.FormatHelper( sWin ) );
            }

            return sWin;

        }

        /// <summary>
        /// Tries to determine the configured ProgramFiles folder.
        /// It first uses the path to the Windows Media Player binary found in the user's hive.
        /// If that fails, the path of the Internet Explorer start menu item found in the
        /// start menu's programs cache is used.
        /// </summary>
        /// <returns>The path to the ProgramFiles folder.</returns>
        /// <exception cref="ObjectNotFoundException">The path could not be determined by any means.</exception>
        private string GetProgramFilesDir( )
        {
            #region local variables
            // path returned
            string sPath = string.Empty;

            // value attributes
            RegistryValueKind eKind = RegistryValueKind.Unknown;

            // path & name of the registry value
            string sValue = string.Empty;
            string sValueName = "ExePath";

            // content of the programs cache
            string sProgList = string.Empty;
            #endregion local variables

            // Trying to find ProgFiles folder via Windows Mediaplayer binary in the user's hive
            try
            {
                // Only Win32APICallFailedException leads to the fallback. Any other exception from
                // this read or from the Substring goes straight to the caller.
                sValue = RegistryFunctions.GetStringValue( m_sRegRoot + @"\Software\Microsoft\Keyboard\Native Media Players\WMP", sValueName, ref eKind );

                // Same cut as in GetWindowsDir. The first folder level below the drive is taken as
                // Program Files, for example "C:\Program Files" from "C:\Program Files\Windows
                // Media Player\wmplayer.exe".
                sPath = sValue.Substring( 0, sValue.IndexOf( '\\', 3 ) > 0 ? sValue.IndexOf( '\\', 3 ) : 0 );
            }
            catch ( Win32APICallFailedException )
            {
                // if previous call failed, try finding the path to the Internet Explorer's start menu item in the registry
                // since this item is located within ProgramFiles
                try
                {
                    sProgList = RegistryFunctions.GetBinaryValueAsString( true, m_sRegRoot + @"\Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage2", "ProgramsCache", ref eKind );
                }
                catch ( Win32APICallFailedException )
                {
                    // if StartPage2 could not be read, fall back to StartPage
                    sProgList = RegistryFunctions.GetBinaryValueAsString( true, m_sRegRoot + @"\Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage", "ProgramsCache", ref eKind ); 
                }                              

                // isolate the path in front of the Internet Explorer folder
                int nEndPath = sProgList.IndexOf( "\\Internet Explorer\\iexplore.exe" );
                if ( nEndPath == -1 )
                {
                    throw new ObjectNotFoundException( Errors.CouldNotDetermineProgramFilesDir.FormatHelper( this.m_sPath ) );
                }

                // LastIndexOf searches backwards from nEndPath, so the marker nearest in front of
                // the Internet Explorer entry is found.
                int nStartPath = sProgList.LastIndexOf( "\\0", nEndPath );
                if ( nStartPath == -1 )
                {
                    throw new ObjectNotFoundException( Errors.CouldNotDetermineProgramFilesDir.FormatHelper( this.m_sPath ) );
                }

                // The offset of 2 skips the two characters of the "\0" marker itself. If that
                // marker directly precedes the suffix, the length is 0 and the empty check below
                // throws.
                sPath = sProgList.Substring( nStartPath + 2, nEndPath - nStartPath - 2 );                
            }

            // if path cannot be resolved by any means, throw exception as 
            // all methods must be failed
            if ( string.IsNullOrEmpty( sPath ) )
            {
                throw new ObjectNotFoundException( Errors.InvalidPath.FormatHelper( sValue ) );
            }

            return sPath;
        }

        /// <summary>
        /// Tries to determine the configured user profiles folder.
        /// It uses the top level folder of the local application data path found in the user's hive.
        /// </summary>
        /// <returns>The path to the user profiles folder.</returns>
        /// <exception cref="ObjectNotFoundException">The path could not be determined.</exception>
        private string GetUserProfilesDir()
        {
            #region local variables
            // path returned
            string sPath = string.Empty;

            // value attributes
            RegistryValueKind eKind = RegistryValueKind.Unknown;
            
            // local path & name of the registry value
            string sValue = RegistryFunctions.GetStringValue( m_sRegRoot + @"\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders",
                                                              "Local AppData", ref eKind );
            #endregion local variables

            // isolate path
            sPath = sValue.Substring( 0, sValue.IndexOf( '\\', 3 ) > 0 ? sValue.IndexOf( '\\', 3 ) : 0 );

            // if path cannot be resolved by any means, throw exception as 
            // all methods must be failed
            if ( string.IsNullOrEmpty( sPath ) )
            {
                throw new ObjectNotFoundException( Errors.InvalidPath.FormatHelper( sValue ) );
            }

            return sPath;
        }

        #endregion Profile Analysis
        #region Hive loading and unloading

        /// <summary>
        /// Tries to determine the hive file name of the hive on disk.
        /// </summary>
        /// <returns>The filename of the user's hive.</returns>
        /// <exception cref="ObjectNotFoundException">In case there is no file of the expected name in the correct location.</exception>
        private string GetHiveName( )
        {
            // Once a name has been looked up, later calls return m_sUserHive without touching the
            // file system, even if that field is still empty.
            if ( this.m_bHiveDetermined )
            {
                return m_sUserHive;
            }

            // The result is only cached through the flag. Storing the name in m_sUserHive is left
            // to the caller, as LoadHive does.
            string sTemp = ProfileFunctions.GetUserHive( this.m_sPath, m_sUserName );
            this.m_bHiveDetermined = true;

            return sTemp;
        }

        /// <summary>
        /// Determines whether or not this object represents an existing user profile.
        /// </summary>
        /// <param name="bIsTargetUPMProfile">Determines whether or not the profile is to be located within
        /// the UPM subdirectory of the profile path.</param>
        /// <returns>true if it exists, else false.</returns>
        public bool IsProfileExistent( bool bIsTargetUPMProfile )
        {
            try
            {
                if ( bIsTargetUPMProfile )
                {
                    ProfileFunctions.GetUserHive( this.m_sPath + @"\UPM_Profile", m_sUserName );
                }
                else
                {
                    ProfileFunctions.GetUserHive( this.m_sPath, m_sUserName );
                }
            }
            catch ( ObjectNotFoundException )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the user's registry hive.
        /// 
        /// For read only profiles the hive file is copied to a local folder first.
        /// </summary>
        public void LoadHive()
        {
            // no need to do this if already loaded
            if ( m_bHiveLoaded )
            {
                return;
            }

            // get hive file name if previous call wasn't successful
            if ( string.IsNullOrEmpty( m_sUserHive ) )
            {
                m_sUserHive = GetHiveName();
            }

            // generate hive path
            string sPath = this.m_sPath + @"\" + m_sUserHive;

            // generate hive name
            m_sRegRoot = HelperFunctions.GenerateHiveName( this.m_sUserSID, false );

            // load hive
            try
            {
                if ( m_bReadOnly )
                {
                    // copy to local folder first
                    m_sLocalHiveFile = GetLocalHiveFileName( );
                    FileSystemFunctions.CopySingleFileEx( HelperFunctions.CombinePathAndName( this.m_sPath, m_sUserHive, @"\" ), m_sLocalHiveFile, true );

                    RegistryFunctions.LoadHive( m_sLocalHiveFile, m_sRegRoot );
                }
                else
                {
                    RegistryFunctions.LoadHive( sPath, m_sRegRoot );
                }
            }
            catch ( HiveLoadException )
            {
                // switch to alternative name
                m_sRegRoot = HelperFunctions.GenerateHiveName( this.m_sUserSID, true );

                // error will be treated upstream...
                if ( m_bReadOnly )
                {
                    RegistryFunctions.LoadHive( m_sLocalHiveFile, m_sRegRoot );
                }
                else
                {
                    RegistryFunctions.LoadHive( sPath, m_sRegRoot );
                }
            }

            this.m_bHiveLoaded = true;
        }

        /// <summary>
        /// Unloads the user registry hive of the user profile.
        /// </summary>
        public void UnloadHive()
        {
            // only unload when loaded
            if ( !m_bHiveLoaded | !m_bUnloadHive )
            {
                return;
            }

            try
            {
                if ( m_bReadOnly )
                {
                    RegistryFunctions.UnloadHive( m_sLocalHiveFile, this.m_sRegRoot );

                    // The local copy is deleted only after the hive has been unloaded, because a
                    // mounted hive keeps its file open.
                    FileSystemFunctions.DeleteFileWrapper( m_sLocalHiveFile, false );
                    this.m_sLocalHiveFile = string.Empty;
                }
                else
                {
                    RegistryFunctions.UnloadHive(this.m_sPath + @"\" + m_sUserHive, this.m_sRegRoot);
                }
                // If unloading throws, the flag stays true. The hive still counts as loaded, and
                // CleanUp will try again.
                this.m_bHiveLoaded = false;
            }
            catch ( HiveUnloadException e )
            {
                // logged and ignored otherwise
                Logger.Log(LogSeverities.Critical, LogCategories.None,
                    () => { return Errors.HiveUnloadFailed; }, this.m_sPath, e.Message);
            }
        }

        /// <summary>
        /// Generates the name to be used for the locally copied hive file.
        /// </summary>
        /// <returns>The path named after <see cref="m_sRegRoot"/> within the %localappdata% subfolder of the Profile Migrator.</returns>
        /// <remarks>
        /// Method must be called after the <see cref="m_sRegRoot"/> has changed
        /// </remarks>
        private string GetLocalHiveFileName( )
        {
            // For example, with LocalApplicationData "C:\Users\jdoe\AppData\Local" and root
            // "S-1-5-21-…_x", the result is "C:\Users\jdoe\AppData\Local\pririvo\Profile
            // Migrator\S-1-5-21-…_x".
            string sPath = HelperFunctions.CombinePathAndName(
                System.Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "pririvo", @"\" );
            sPath = HelperFunctions.CombinePathAndName(
                sPath, "Profile Migrator", @"\" );
            sPath = HelperFunctions.CombinePathAndName(
                sPath, this.m_sRegRoot, @"\" );

            return sPath;
        }
        #endregion Hive loading

        #region Profile creation
        /// <summary>
        /// Creates a profile from a profile path or clones it from a default profile.
        /// </summary>
        /// <param name="sDefaultProfile">Specifies the default profile to use as template.</param>
        /// <param name="bDoNotSetOwner">If set to true will personalize the passed profile for the current user (will not set the owner)</param>
        public void CreateProfile(string sDefaultProfile, bool bDoNotSetOwner)
        {
            // A UPM target is never given an owner here, whatever bDoNotSetOwner says.
            ProfileFunctions.PersonalizeDefaultProfile( this.m_sPath, sDefaultProfile, this.m_sUserSID, bDoNotSetOwner || (this.m_eProfile == ConstProfiles.Profile.UPM) );

            // The template has just been written, so version and language are read again from disk
            // before any path is resolved.
            this.m_eVersion = GetProfileVersion( m_sPath );
            this.m_eLanguage = GetProfileLanguage();
            // This builds a variable from entry 12 of the first V2 variables row, wrapped in the
            // delimiter on both sides, and resolves it relative to the profile. UsrClass.dat below
            // it gets the owner's permissions only if the file exists.
            string sCachePath = GetResolvedPath( V1ShellFolders.V1VarDelimiters[ 0 ] + V2ShellFolders.V2Variables[ 0 ][ 12 ] + V1ShellFolders.V1VarDelimiters[ 0 ], false );
            string sPath = this.m_sPath + @"\" + sCachePath + @"\Microsoft\Windows\UsrClass.dat";
            if ( FileSystemFunctions.FileExists(sPath) )
            {
                ProfileFunctions.ResetPermissionsOnRegistryHive( sPath, m_sUserSID );
            }
            // The defaults depend on the version and language just determined, so this must follow
            // GetProfileLanguage.
            CompleteMissingTrgtVirtDirs();

            if ( this.m_eProfile != ConstProfiles.Profile.UPM ) return;
            // Language-specific V1 folders are renamed to their UPM names before the whole content
            // is moved into UPM_Profile. V2 profiles are moved unchanged.
            if ( this.m_eVersion == ConstProfiles.ProfileVersion.V1 )
            {
                ConvertV1ProfileToUPMProfile( this.m_sPath );
            }

            this.m_sPath = MoveV1ToUPM( this.m_sPath );
            // The language is set to UPM only after the move, because ConvertV1ProfileToUPMProfile
            // needs the profile's real language to find its folders.
            this.m_eLanguage = ConstProfiles.ProfileLanguage.UPM;
        }

        /// <summary>
        /// Adds the default virtualization directories for all entries not yet present in <see cref="m_dVirtDirs"/>.
        /// </summary>
        private void CompleteMissingTrgtVirtDirs()
        {
            if ( !this.m_dVirtDirs.ContainsKey("Windows") )
            {
                string sTemp = GetDefaultVirtDir( "Windows" );
                this.m_dVirtDirs.Add( "Windows", sTemp );
            }
            if ( !this.m_dVirtDirs.ContainsKey( "Program Files" ) )
            {
                string sTemp = GetDefaultVirtDir( "Program Files" );
                this.m_dVirtDirs.Add( "Program Files", sTemp );
            }
            if ( !this.m_dVirtDirs.ContainsKey( "User Profiles" ) )
            {
                string sTemp = GetDefaultVirtDir( "User Profiles" );
                this.m_dVirtDirs.Add( "User Profiles", sTemp );
            }
        }

        /// <summary>
        /// Renames all existing language specific folders of a V1 profile to the folder names
        /// used by UPM profiles.
        /// </summary>
        /// <param name="sV1ProfilePath">(Non-variablzed) path to a V1 profile.</param>
        /// <exception cref="ArgumentNullException">If <c>NULL</c> is passed.</exception>
        public void ConvertV1ProfileToUPMProfile(string sV1ProfilePath)
        {
            if ( string.IsNullOrEmpty( sV1ProfilePath ) )
            {
                throw new ArgumentNullException( "sV1ProfilePath" );
            }

            // Without a known language the folder names on disk cannot be identified, so nothing
            // is renamed.
            if ( this.m_eLanguage == ConstProfiles.ProfileLanguage.LanguageUnknown )
            {
                return;
            }

            // Paths from the below list will become the reference later on.
            List<string> loNumPaths = new List<string>();
            // Rows before V1FirstDataRow are header rows of the table and are skipped.
            for ( uint nVarPath = V1ShellFolders.V1FirstDataRow; nVarPath < V1ShellFolders.Names.Length; nVarPath++ )
            {
                loNumPaths.Add( V1ShellFolders.Names[ nVarPath ][ V1ShellFolders.V1VarColumn ] );
            }

            string sProfilePath = sV1ProfilePath.TrimEnd( new char[] { '\\' } );
            sProfilePath = sProfilePath + @"\";

            // language indices of the profile and of the UPM naming
            uint nProfileLang = 0;
            uint nUPMLang = 0;
            ConstProfiles.ProfileLanguage eProfileLang = this.m_eLanguage;
            ConstProfiles.ProfileLanguage eUPMLang = ConstProfiles.ProfileLanguage.UPM;

            // The language index comes from the profile's own language. The UPM column index is
            // always 1.
            GetLanguage( ref nProfileLang, ref eProfileLang );
            GetLanguage( ref nUPMLang, ref eUPMLang );

            // remove all paths which do not exist on the disk
            for ( int nPathEntry = 0; nPathEntry < loNumPaths.Count; nPathEntry++ )
            {
                // Existence is checked under the profile's language names. Folders that are
                // missing are dropped so that no move is attempted for them.
                if ( !FileSystemFunctions.DirExists( sProfilePath + ConvertNumericPath( loNumPaths[nPathEntry], nProfileLang ) ) )
                {
                    loNumPaths.Remove( loNumPaths[ nPathEntry ] );
                    // The index steps back after a removal so that the element shifted into this
                    // slot is not skipped.
                    nPathEntry--;
                }
            }

            // sort paths by depth, deepest paths first
            loNumPaths.Sort( delegate( string s1, string s2 )
            {
                int nS1Level = s1.Split( new char[] { '\\' } ).Length;
                if ( nS1Level < s2.Split( new char[] { '\\' } ).Length )
                {
                    return 1;
                }
                else
                {
                    if ( nS1Level > s2.Split( new char[] { '\\' } ).Length )
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            } );

            string sSourcePath;
            string sTargetPath;
            string sSource;
            string sTarget;
            foreach ( string sDirToConvert in loNumPaths )
            {
                // Both paths are built under their full names, but only the last segment is
                // renamed. The parent part comes from the profile language. The parents have not
                // been renamed yet, thanks to the sort order.
                sSourcePath = sProfilePath + ConvertNumericPath( sDirToConvert, nUPMLang );
                sTargetPath = sProfilePath + ConvertNumericPath( sDirToConvert, nProfileLang );

                sSource = sSourcePath.Substring( sSourcePath.LastIndexOf( '\\' ) + 1 );
                // The folder keeps its place in the profile-language tree and only its last name
                // changes, for example ...\Eigene Dateien\Eigene Bilder becomes ...\Eigene
                // Dateien\<UPM name>.
                sTarget = sTargetPath.Substring( 0, sTargetPath.LastIndexOf( '\\' ) );

                FileSystemFunctions.MoveFileOrDir( sTargetPath, sTarget + @"\" + sSource );
            }
        }

        /// <summary>
        /// Accepts a V1 profile and moves its content into newly created UPM_Profile subfolder.
        /// </summary>
        /// <param name="sV1ProfilePath">Path to the V1 profile.</param>
        /// <returns>Full target path, including the freshly created
        /// UPM_Profile folder.</returns>
        public string MoveV1ToUPM( string sV1ProfilePath )
        {
            if ( string.IsNullOrEmpty( sV1ProfilePath ) )
            {
                throw new ArgumentNullException( "sV1ProfilePath" );
            }

            // create upm subfolder
            FileSystemFunctions.CreateDir( sV1ProfilePath + @"\" + "UPM_Profile", false);

            // move all contents
            List<string> loDirs = new List<string>();
            List<string> loFiles = new List<string>();
            FileSystemFunctions.GetAllChildsFromDir(   sV1ProfilePath, loDirs, loFiles);
            foreach ( string sDir in loDirs )
            {
                // The new subfolder is itself a child of the profile folder and must not be moved
                // into itself.
                if ( sDir == "UPM_Profile" ) continue;
                FileSystemFunctions.MoveFileOrDir( sV1ProfilePath + @"\" + sDir,
                                                   sV1ProfilePath + @"\" + "UPM_Profile" + @"\" + sDir );
            }
            foreach ( string sFile in loFiles )
            {
                FileSystemFunctions.MoveFileOrDir( sV1ProfilePath + @"\" + sFile,
                                                   sV1ProfilePath + @"\" + "UPM_Profile" + @"\" + sFile );
            }
            // The return value is built from m_sPath, not from the argument. The two agree only
            // when the caller passes m_sPath, as CreateProfile does.
            return m_sPath.TrimEnd( new char[]{ '\\' } ) + @"\" + "UPM_Profile";                        
        }
        #endregion Profile creation

        #region Profile Paths Resolution

        /// <summary>
        /// Takes a variabilized path and returns a fuly qualified path to that folder
        /// using the path to the profile itself.
        /// </summary>
        /// <param name="sVariablizedPath">Variablized path.</param>
        /// <param name="bUPMRegFlag">Indicates whether the UPM registry should be taken into
        /// account or not. Will be ignored in all other cases.</param>
        /// <returns>Resolved path</returns>
        /// <exception cref="InvalidDataException">The variabilized path is incomplete or the profile language is not supported.</exception>
        /// <exception cref="ArgumentNullException">When an empty string or <c>NULL</c> was passed.</exception>
        public string GetResolvedPath( string sVariablizedPath, bool bUPMRegFlag)
        {
            if ( string.IsNullOrEmpty( sVariablizedPath ) )
            {
                throw new ArgumentNullException( "sVariabilizedPath" );
            }

            // FOR creating expanded pack list...
            bool bReturnFirstFound = false;
            string sDevar = sVariablizedPath;
            // The "_onelevel_" suffix marks a variable for which only the last resolved folder
            // name is wanted. The marker is removed before parsing and handled again when the
            // result is built.
            if ( sDevar.EndsWith( "_onelevel_:" ) )
            {
                sDevar = sDevar.Replace( "_onelevel_:", ":" );
                bReturnFirstFound = true;
            }
            // ...for creating expanded pack list

            if ( !sDevar.EndsWith( @"\" ) )
            {
                sDevar = sDevar + @"\";
            }

            // check whether path hasn't been devirtualized yet
            if ( m_sPath != string.Empty && sDevar.ToLower( m_CurrentCulture ).StartsWith( m_sPath.ToLower( m_CurrentCulture ) ) )
            {
                sDevar = sDevar.Remove( 0, m_sPath.Length + 1 );
            }
            else
            {
                // UNC paths and valid absolute paths outside the profile are returned unchanged.
                if ( sDevar.StartsWith( @"\" ) )
                {
                    return sVariablizedPath;
                }

                bool bNoAbsolutePath = false;
                try
                {
                    FileSystemFunctions.ValidateAbsoluteFSPath(sDevar);
                }
                catch ( ArgumentException )
                {
                    bNoAbsolutePath = true;
                }
                if ( !bNoAbsolutePath )
                {
                    return sVariablizedPath;
                }
            }

            sDevar = sDevar.TrimEnd( "\\".ToCharArray() );
            // 1. Reduce the path into realying on a known value which will be easier to process
            int nStart1 = sDevar.IndexOf( V1ShellFolders.V1VarDelimiters[ 0 ] ); // first ocurence of the delimiter
            if ( nStart1 == -1 )
            {
                return sVariablizedPath;
            }
            string sPathSplit1 = sDevar.Substring( 0, nStart1 );
            if ( nStart1 + 1 >= sDevar.Length )
            {
                throw new InvalidDataException( Errors.InvalidContent.FormatHelper( sDevar ) );
            }

            int nEnd2 = sDevar.IndexOf( V1ShellFolders.V1VarDelimiters[ 0 ], nStart1 + 1 ); // remaining delimiter if present

            if ( nEnd2 == -1 )
            {
                throw new InvalidDataException( Errors.InvalidContent.FormatHelper( sDevar ) );
            }
            string sPathSplit2 = sDevar.Substring( nStart1 + 1, nEnd2 - nStart1 - 1 );
            if ( string.IsNullOrEmpty( sPathSplit2 ) )
            {
                throw new InvalidDataException( Errors.InvalidContent.FormatHelper( sDevar ) );
            }
            string sPathSplit3 = sDevar.Substring( nEnd2 + 1 );     
            // A third delimiter in the rest means more than one variable, which is rejected.
            if ( sPathSplit3.ToLower( m_CurrentCulture ).Contains( V1ShellFolders.V1VarDelimiters[ 0 ].ToString().ToLower( m_CurrentCulture ) ) )
            {
                throw new InvalidDataException( Errors.InvalidContent.FormatHelper( sDevar ) );
            }
            sPathSplit2 = sPathSplit2.Trim( new char[] { V1ShellFolders.V1VarDelimiters[ 0 ] } );
                       
            // 2. resolution
            switch ( this.m_eVersion )
            {
                case ConstProfiles.ProfileVersion.V1:

                    // throw exception if language is not known
                    if ( ( this.m_eLanguage == ConstProfiles.ProfileLanguage.LanguageUnknown ) 
                        || ( this.m_eLanguage == ConstProfiles.ProfileLanguage.uninitialized ) )
                    {
                        throw new InvalidDataException( Errors.LanguageNotSupported.FormatHelper( m_sPath ) );
                    }

                    // Check & return known variables, else throw exception
                    for ( int i = 0; i < V1ShellFolders.V1Variables[ V1ShellFolders.V1VarItems ].Length; i++ )
                    {
                        // Variable names are compared ignoring case under the profile culture. The
                        // resolved folder uses the language column of this profile.
                        if ( V1ShellFolders.V1Variables[ V1ShellFolders.V1VarItems ][ i ].Equals( sPathSplit2, StringComparison.CurrentCultureIgnoreCase ) )
                        {
                            uint nLang = 0;

                            // if this is a UPM profile, the native language may be used instead
                            ConstProfiles.ProfileLanguage eLang = this.m_eLanguage;
                            // For a UPM profile, bUPMRegFlag selects the native-language folder
                            // names instead of the UPM names.
                            if ( this.m_eLanguage == ConstProfiles.ProfileLanguage.UPM )
                            {
                                if ( bUPMRegFlag )
                                {
                                    eLang = this.m_eNativeLanguage;
                                }
                            }

                            GetLanguage( ref nLang, ref eLang );

                            string sResult = ConvertNumericPath( V1ShellFolders.V1Variables[ V1ShellFolders.V1VarPath ][ i ], nLang );

                            string sString = sPathSplit1 + sResult + sPathSplit3;
                            if ( sString.EndsWith( @"\" ) )
                            {
                                // Remove at LastIndexOf(@"\") drops only the final trailing
                                // backslash.
                                sString = sString.Remove( sString.LastIndexOf( @"\" ) );
                            }

                            // remove path when required after conversion is complete
                            if (bReturnFirstFound)
                            {
                                sString = sString.Substring(sString.LastIndexOf('\\') + 1);
                            }

                            return sString;
                        }
                    }

                    // In one-level mode an unknown variable is returned unchanged instead of
                    // throwing.
                    if ( bReturnFirstFound )
                    {
                        return sVariablizedPath;
                    }

                    throw new InvalidDataException( Errors.InvalidContent.FormatHelper( sPathSplit2 ) );

                case ConstProfiles.ProfileVersion.V2:

                    // V2 names are language independent, so ConvertNumericPath gets no language
                    // index.
                    for ( int i = 0; i < V2ShellFolders.V2Variables[ V2ShellFolders.V2VarItems ].Length; i++ )
                    {
                        if ( V2ShellFolders.V2Variables[ V2ShellFolders.V2VarItems ][ i ].Equals( sPathSplit2, StringComparison.CurrentCultureIgnoreCase ) )
                        {               
                            string sResult = ConvertNumericPath( V2ShellFolders.V2Variables[ V2ShellFolders.V2VarPath ][ i ], null );

                            string sString = sPathSplit1 + sResult + sPathSplit3;
                            if ( sString.EndsWith( @"\" ) )
                            {
                                sString = sString.Remove( sString.LastIndexOf( @"\" ) );
                            }

                            // remove path when required after conversion is complete 
                            if (bReturnFirstFound)
                            {
                                sString = sString.Substring(sString.LastIndexOf('\\') + 1);
                            }

                            return sString;
                        }
                    }

                    if ( bReturnFirstFound )
                    {
                        return sVariablizedPath;
                    }

                    throw new InvalidDataException( Errors.InvalidContent.FormatHelper( sPathSplit2 ) );

                default:
                    throw new InvalidDataException( Errors.InvalidContent.FormatHelper( this.m_eVersion ) );
            }
        }

        /// <summary>
        /// Searches for the matching numeric path in the shell folder variables and returns the
        /// respective variable name.
        /// </summary>
        /// <param name="sVarPath">Numeric path to convert</param>
        /// <returns>The variable name matching the given numeric path.</returns>
        /// <exception cref="InvalidDataException">When the version of the profile is yet unknown.</exception>
        /// <exception cref="ArgumentException">When the path is unknown.</exception>
        private string ConvertNumPathToVariable( string sVarPath )
        {
            if ( string.IsNullOrEmpty( sVarPath ) )
            {
                throw new ArgumentNullException( "sVarPath" );
            }
            if ( this.m_eVersion == ConstProfiles.ProfileVersion.uninitialized )
            {
                throw new InvalidDataException( Errors.InvalidContent.FormatHelper( "m_eVersion" ) );
            }

            string sReturn = string.Empty;

            string[][] saVariables;
            uint nPathRow = 0;
            uint nNameRow = 0;

            // switch both parameters depending on the version
            if ( this.m_eVersion == ConstProfiles.ProfileVersion.V1 )
            {
                saVariables = V1ShellFolders.V1Variables;
                nPathRow = V1ShellFolders.V1VarPath;
                nNameRow = V1ShellFolders.V1VarItems;
            }
            else  // no need for extra safeguards here since the above if condition is more than definite
            {
                saVariables = V2ShellFolders.V2Variables;
                nPathRow = V2ShellFolders.V2VarPath;
                nNameRow = V2ShellFolders.V2VarItems;
            }

            // retrieve path
            for ( int i = 0; i < saVariables[ nPathRow ].Length; i++ )
            {
                if ( saVariables[ nPathRow ][ i ].ToLower( m_CurrentCulture ) == sVarPath.ToLower( m_CurrentCulture ) )
                {
                    sReturn = saVariables[ nNameRow ][ i ];
                    break;
                }
            }

            if ( string.IsNullOrEmpty( sReturn ) )
            {
                throw new ArgumentException( Errors.InvalidContent.FormatHelper( sVarPath ) );
            }

            return sReturn;
        }

        /// <summary>
        /// Takes a devirtualized path and returns the variablized path.
        /// </summary>
        /// <param name="sDevariablizedPath">The path to convert.</param>
        /// <param name="bUPMRegFlag">Indicates whether the Registry extracted came from
        /// an UPM profile or not.</param>
        /// <returns>The variablized path contained in <paramref name="sDevariablizedPath"/>.</returns>
        /// <exception cref="ArgumentNullException">If <c>NULL</c> was passed.</exception>
        /// <exception cref="InvalidDataException">If version or language of the profile are unknown.</exception>
        public string GetVariablizedPath(string sDevariablizedPath, bool bUPMRegFlag)
        {
            if ( string.IsNullOrEmpty( sDevariablizedPath ) )
            {
                throw new ArgumentNullException("sDevariabilizedPath");
            }
            if ( this.m_eVersion == ConstProfiles.ProfileVersion.uninitialized )
            {
                throw new InvalidDataException( Errors.InvalidContent.FormatHelper( this.m_eVersion ) );
            }

            // without a known language no variablization is possible
            if ( ( this.m_eLanguage == ConstProfiles.ProfileLanguage.uninitialized ) 
                || ( this.m_eLanguage == ConstProfiles.ProfileLanguage.LanguageUnknown ) )
            {
                throw new InvalidDataException( Errors.LanguageNotSupported.FormatHelper( this.m_sPath ) );
            }

            string sResult = sDevariablizedPath;
            bool bStringStartFS = false;
            bool bFrontPathRemoved = false;

            // strip the profile path, the remainder is processed relative to it
            if ( sResult.ToLower( m_CurrentCulture ).StartsWith(m_sPath.ToLower( m_CurrentCulture ).TrimEnd( "\\".ToCharArray() ) + @"\") )
            {
                sResult = sResult.Remove( 0, this.m_sPath.Length + 1 );
                bStringStartFS = true;
            }
            else if ( sResult.StartsWith( @"\\" ) || sResult.Contains( @":\" ) ) // absolute path outside of the profile
            {                
                return sDevariablizedPath;
            }

            // retrieve path for comparision
            string[][] saVerComp;
            uint nItemRow = 0;
            int nRowCount = 0;
            uint nPathColumn = 0;
            uint nVarColumn = 0;
            // V1 needs a language column and passes it as nLang. V2 leaves nLang null, which makes
            // ConvertNumericPath use the language-independent names.
            uint nLangRaw = V1ShellFolders.V1InvalidLangColumn;
            uint? nLang = null;

            ConstProfiles.ProfileLanguage eLang = this.m_eLanguage;

            // switch paths for comparison based upon the profile version
            if ( this.m_eVersion == ConstProfiles.ProfileVersion.V1 )
            {
                saVerComp = V1ShellFolders.Names;
                nItemRow = V1ShellFolders.V1FirstDataRow;
                nRowCount = V1ShellFolders.Names.Length;
                nPathColumn = V1ShellFolders.V1VarColumn;
                nVarColumn = V1ShellFolders.V1VarItems;

                if ( eLang == ConstProfiles.ProfileLanguage.UPM )
                {
                    if ( bUPMRegFlag )
                    {
                        eLang = this.m_eNativeLanguage;
                    }
                }

                GetLanguage( ref nLangRaw, ref eLang );
                nLang = nLangRaw;
            }
            else
            {
                saVerComp = V2ShellFolders.Names;
                nItemRow = V2ShellFolders.V2FirstDataRow;
                nRowCount = V2ShellFolders.Names.Length;
                nPathColumn = V2ShellFolders.V2VarColumn;
                nVarColumn = V2ShellFolders.V2VarItems;
            }

            // working variables
            string sPartEval = string.Empty;
            string sRest = string.Empty;

            // Search for all elements forming a path
            string[] saResSplit = sResult.Split( @"\".ToCharArray() );

            // possible solutions for the current path part
            List<uint> loLgSolution = new List<uint>();

            // solutions of the first match, used for backtracking
            List<uint> loLgSolutionFallback = new List<uint>();

            foreach ( string sSplit in saResSplit )
            {
                if ( sSplit == string.Empty )
                {
                    continue;
                }

                // A segment containing ':' is a drive or an existing variable. It and everything
                // after it are kept literally.
                if ( sSplit.Contains(":") )
                {
                    sPartEval = sPartEval + sSplit + @"\";
                    bFrontPathRemoved = true;
                    continue;
                }

                if ( bFrontPathRemoved )
                {
                    sPartEval = sPartEval + sSplit + @"\";
                    continue;
                }

                sRest += sSplit;

                string sRestCmp = sRest.ToLower(m_CurrentCulture);
                sRestCmp = sRestCmp.EndsWith(@"\") ? sRestCmp : sRestCmp + @"\";

                // look for conformance
                string sPathing;
                if ( loLgSolution.Count == 0 )
                {
                    // try to find matches in entire list
                    for ( uint nRow = nItemRow; nRow < nRowCount; nRow++ )
                    {
                        sPathing = ConvertNumericPath( saVerComp[ nRow ][ nPathColumn ], nLang ).ToLower(m_CurrentCulture);
                        sPathing = sPathing.EndsWith(@"\") ? sPathing : sPathing + @"\";

                        if ( sPathing.StartsWith( sRestCmp ) )
                        {
                            loLgSolution.Add( nRow );
                        }
                    }
                    // If no row starts with the first segment, the segment is kept literally, and
                    // no further matching is tried for the rest of the path.
                    if ( loLgSolution.Count == 0 )
                    {
                        sPartEval = sPartEval + sSplit + @"\";
                        bFrontPathRemoved = true;
                        sRest = string.Empty;
                    }
                    else
                    {
                        // The candidates of the first match are kept for backtracking, because
                        // later filtering can empty loLgSolution.
                        loLgSolutionFallback.Clear();
                        loLgSolutionFallback.AddRange( loLgSolution );
                    }
                }
                else
                {
                    // update solution
                    for ( int nRow = 0; nRow < loLgSolution.Count; nRow++ )
                    {
                        sPathing = ConvertNumericPath( saVerComp[ loLgSolution[ nRow ] ][ nPathColumn ], nLang ).ToLower(m_CurrentCulture);
                        sPathing = sPathing.EndsWith(@"\") ? sPathing : sPathing + @"\";

                        if ( !sPathing.StartsWith( sRestCmp ) )
                        {
                            // nRow-- keeps the index on the element that moved into the removed
                            // slot.
                            loLgSolution.RemoveAt( nRow-- );
                        }
                    }
                    if ( loLgSolution.Count == 0 )
                    {
                        // backtrack search: step back level by level until a known path is found
                        string sRestPathIdentBackupSearch = string.Empty;
                        string sCurrentName = string.Empty;
                        bool bBTrackSolved = false;

                        // Backtracking removes the last segment until the remaining prefix equals
                        // a candidate row exactly. The removed segments are appended literally
                        // after the variable. An empty prefix ends the loop with all segments
                        // literal.
                        do
                        {
                            // prepare for backtracking search
                            if ( sRestPathIdentBackupSearch != string.Empty )
                            {
                                sRestPathIdentBackupSearch = sRestPathIdentBackupSearch.Insert( 0, @"\" );
                            }

                            // extraction of the last entry
                            sCurrentName = sRest.Substring( sRest.LastIndexOf(@"\") + 1 );
                            sRestPathIdentBackupSearch = sRestPathIdentBackupSearch.Insert( 0, sCurrentName );
                            // The segment is located by a case-insensitive LastIndexOf, which
                            // always hits the final segment because sCurrentName was just taken
                            // from the end.
                            sRest = sRest.Remove( sRest.ToLower( m_CurrentCulture ).LastIndexOf( sCurrentName.ToLower(m_CurrentCulture) ) );
                            sRest = sRest.TrimEnd( @"\".ToCharArray() );

                            sRestCmp = sRest.ToLower(m_CurrentCulture);
                            sRestCmp = sRestCmp.EndsWith(@"\") ? sRestCmp : sRestCmp + @"\";

                            if ( sRest == string.Empty )
                            {
                                bBTrackSolved = true;
                            }

                            for ( int nRow = 0; nRow < loLgSolutionFallback.Count && !bBTrackSolved; nRow++ )
                            {
                                sPathing = ConvertNumericPath( saVerComp[ loLgSolutionFallback[ nRow ] ][ nPathColumn ], nLang ).ToLower(m_CurrentCulture);
                                sPathing = sPathing.EndsWith(@"\") ? sPathing : sPathing + @"\";

                                if ( sPathing == sRestCmp )
                                {
                                    sPartEval = sPartEval + V1ShellFolders.V1VarDelimiters[ 0 ] + ConvertNumPathToVariable( saVerComp[ loLgSolutionFallback[ nRow ] ][ nVarColumn ] ) + V1ShellFolders.V1VarDelimiters[ 0 ] + @"\";
                                    bFrontPathRemoved = true;
                                    sRest = string.Empty;
                                    loLgSolution.Clear();
                                    bBTrackSolved = true;
                                }
                            }
                        } while ( !bBTrackSolved );

                        sPartEval = sPartEval + sRestPathIdentBackupSearch + @"\";
                        bFrontPathRemoved = true;
                    }
                }

                // unique solution found
                if ( loLgSolution.Count == 1 )
                {
                    sPartEval = sPartEval + V1ShellFolders.V1VarDelimiters[ 0 ] + ConvertNumPathToVariable( saVerComp[ loLgSolution[ 0 ] ][ nVarColumn ] ) + V1ShellFolders.V1VarDelimiters[ 0 ] + @"\";
                    bFrontPathRemoved = true;
                    loLgSolution.Clear();
                }

                // single entries that are part of the roaming application data path remain unchanged on V2 profiles
                if ( ( saResSplit.Length == 1 ) 
                    && ( GetResolvedPath( ":acs_appdata:", false ).ToLower().StartsWith( saResSplit[0].ToLower() ) )
                    && ( this.m_eVersion == ConstProfiles.ProfileVersion.V2 ) )
                {
                    return sDevariablizedPath;
                }

                if ( !string.IsNullOrEmpty( sRest ) )
                {
                    sRest = sRest + @"\";
                }
            } 

            // polish result: resolve the remaining part if solutions are still open
            if ( loLgSolution.Count > 0 )
            {
                loLgSolution.Clear();
                loLgSolution.AddRange( loLgSolutionFallback );
                string sCurrentName = string.Empty;
                string sRestPathIdent = string.Empty;
                bool bSolved = false;

                if ( sRest.EndsWith( @"\" ) )
                {
                    sRest = sRest.Remove( sRest.LastIndexOf( @"\" ) );
                }

                do
                {
                    // Once anything has been written literally, the rest is appended as it is and
                    // the loop ends.
                    if ( bFrontPathRemoved )
                    {
                        sPartEval = sPartEval + sRest + @"\";
                        bSolved = true;
                    }

                    string sRestCmp = sRest.ToLower(m_CurrentCulture);
                    sRestCmp = sRestCmp.EndsWith(@"\") ? sRestCmp : sRestCmp + @"\";

                    for ( int nRow = 0; nRow < loLgSolution.Count && !bSolved; nRow++ )
                    {
                        string sPathing = ConvertNumericPath( saVerComp[ loLgSolution[ nRow ] ][ nPathColumn ], nLang ).ToLower(m_CurrentCulture);
                        sPathing = sPathing.EndsWith(@"\") ? sPathing : sPathing + @"\";

                        if ( sPathing == sRestCmp )
                        {
                            sPartEval = sPartEval + V1ShellFolders.V1VarDelimiters[ 0 ] + ConvertNumPathToVariable( saVerComp[ loLgSolution[ nRow ] ][ nVarColumn ] ) + V1ShellFolders.V1VarDelimiters[ 0 ] + @"\";
                            bFrontPathRemoved = true;
                            sRest = string.Empty;
                            loLgSolution.Clear();
                            bSolved = true;
                        }
                    }

                    // if no solution was found, step backwards one level
                    if ( sRest.Contains( @"\" ) && !bSolved )
                    {
                        if ( sRestPathIdent != string.Empty )
                        {
                            sRestPathIdent = sRestPathIdent.Insert( 0, @"\" );
                        }

                        sCurrentName = sRest.Substring( sRest.LastIndexOf( @"\" ) + 1 );
                        sRestPathIdent = sRestPathIdent.Insert( 0, sCurrentName );

                        // remove just added ident from full path
                        sRest = sRest.Remove( sRest.ToLower(m_CurrentCulture).LastIndexOf( sCurrentName.ToLower(m_CurrentCulture) ) );
                        sRest = sRest.TrimEnd( @"\".ToCharArray() );
                    }
                    // no level left to step back: the next pass keeps the rest literally
                    else if ( !bSolved )
                    {
                        bFrontPathRemoved = true;
                    }
                } while ( !bSolved );

                if ( sRestPathIdent != string.Empty )
                {
                    sPartEval = sPartEval + sRestPathIdent + @"\";
                }
            }

            // add profile path back to the front
            if ( bStringStartFS )
            {
                // The profile path is prepended again only when it was stripped at the start, so
                // relative input stays relative.
                sPartEval = m_sPath + @"\" + sPartEval;
            }

            // remove trailing backslash
            if ( sPartEval.EndsWith(@"\") )
            {
                sPartEval = sPartEval.Remove ( sPartEval.LastIndexOf(@"\") );
            }

            return sPartEval;
        }

        /// <summary>
        /// Uses the <see cref="m_sRegRoot"/> of the profile and the permissions on the hive file to
        /// determine the SID of the owning user of the profile.
        /// </summary>
        /// <returns>The SID of the profile owner.</returns>
        /// <exception cref="OwnerNotDeterminedException">The hive is a mandatory (.man) hive, or the
        /// candidate SIDs cannot be narrowed down to exactly one owner.</exception>
        private string GetOwnerSID()
        {
            string sHiveName = GetHiveName();

            // A .man hive belongs to a mandatory profile and has no individual owner to detect.
            if ( sHiveName.ToLower( m_CurrentCulture ).EndsWith( ".man" ) )
            {
                throw new OwnerNotDeterminedException( Errors.ObjNotFoundInContainer.FormatHelper( "User registry hive",m_sPath) );
            }

            // collect SIDs with read/write access to the hive file
            List<string> loPotSIDS = SecurityFunctions.GetUsersWithRWAccess( m_sPath + @"\" + sHiveName, SecurityFunctions.ObjectTypes.FileFolder );

            // one item left, all right!
            if ( loPotSIDS.Count == 1 )
            {
                return loPotSIDS[ 0 ];
            }
            // no SID left - error exit!
            else if ( loPotSIDS.Count == 0 )
            {
                throw new OwnerNotDeterminedException( Errors.ProfileOwnerDetectionFailed.FormatHelper( m_sPath ) );
            }

            // method onwards only entered if multiple items are left        
            string sUserName, sDomain, sUser;
            // The loop runs over a copy because unresolvable SIDs are removed from loPotSIDS
            // inside it.
            foreach ( string sTypeList in new List<string>( loPotSIDS ) )
            {
                // orphaned SIDs will be left out this way
                try
                {
                    // extract domain name and username off same string when form domain_name\username 
                    sUser = SecurityFunctions.GetUserNameFromSID( sTypeList );
                    sUserName = sUser.Split( new char[] { '\\' } )[ 1 ];
                    sDomain = sUser.Split( new char[] { '\\' } )[ 0 ];
                }
                catch ( Win32APICallFailedException )
                {
                    Logger.Log(LogSeverities.Warning, LogCategories.None,
                        () => { return Warnings.UserProfileContainsObsoleteSID; }, this.m_sPath, sHiveName);                    
                    
                    // remove item
                    loPotSIDS.Remove( sTypeList );

                    continue;
                }

                // force all to lower case
                string sCompVar = m_sPath;
                // remove trailing backslashes and append a single backslash
                sCompVar = sCompVar.TrimEnd( new char[] { '\\' } );
                sCompVar = sCompVar + @"\";
                sCompVar = sCompVar.ToLower( m_CurrentCulture );
                sUserName = sUserName.ToLower( m_CurrentCulture );
                // leading backslash added to avoid matching wrong folder names
                sUserName = @"\" + sUserName;
                sDomain = sDomain.ToLower( m_CurrentCulture );

                // Four folder-name forms are accepted: for user "jdoe" in domain "corp", "\jdoe\",
                // "\jdoe.corp\", "\jdoe.v2\" and "\jdoe.corp.v2\" anywhere in the path. The first
                // matching SID is returned, even if others would match too.
                if ( sCompVar.Contains( sUserName + @"\" ) // without domain
                 || sCompVar.Contains( sUserName + "." + sDomain + @"\" ) // with domain
                 || sCompVar.Contains( sUserName + ".v2\\" ) // without domain, V2 suffix
                 || sCompVar.Contains( sUserName + "." + sDomain + ".v2\\" ) ) // with domain, V2 suffix
                {
                    // the profile folder name matches the user name
                    return sTypeList;
                }
            }

            // one item left, all right!
            if ( loPotSIDS.Count == 1 )
            {
                return loPotSIDS[ 0 ];
            }
            else if ( loPotSIDS.Count == 0 )
            {
                throw new OwnerNotDeterminedException( Errors.ProfileOwnerDetectionFailed.FormatHelper( m_sPath ) );
            }

            // filter by access to the software key
            List<string> loRegSIDs = SecurityFunctions.GetUsersWithRWAccess( m_sRegRoot + @"\Software", SecurityFunctions.ObjectTypes.RegistryKey );

            // remove all entries without access to the software key
            for ( int nPotSid = 0; nPotSid < loPotSIDS.Count; nPotSid++ )
            {
                if ( !loRegSIDs.Contains( loPotSIDS[ nPotSid ] ) )
                {
                    // The index steps back after a removal so that the shifted element is checked
                    // as well.
                    loPotSIDS.Remove( loPotSIDS[ nPotSid-- ] );
                }
            }

            // one item left, all right!
            if ( loPotSIDS.Count == 1 )
            {
                return loPotSIDS[ 0 ];
            }
            // no SID left - error exit!
            else if ( loPotSIDS.Count == 0 )
            {
                throw new OwnerNotDeterminedException( Errors.ProfileOwnerDetectionFailed.FormatHelper( m_sPath ) );
            }

            if ( !RegistryFunctions.KeyExists( m_sRegRoot + @"\Software\Microsoft\Protected Storage System Provider" ) )
            { // no more data to retrieve -> throw exception
                throw new OwnerNotDeterminedException( Errors.ProfileOwnerDetectionFailed.FormatHelper( m_sPath ) );
            }

            // filter Protected Storage Key
            List<string> lsProtectedStorageSids = new List<string>();
            RegistryFunctions.GetAllChildsFromKey( m_sRegRoot + @"\Software\Microsoft\Protected Storage System Provider", lsProtectedStorageSids, null );

            bool bIsUserSID = false;
            foreach ( string sCurrentProtStorKey in new List<string>( lsProtectedStorageSids ) )
            {
                // The second IsUserSID call sits inside a try. If the first call throws
                // Win32APICallFailedException, the method leaves here without reaching that try.
                if ( !SecurityFunctions.IsUserSID( sCurrentProtStorKey ) )
                {
                    try
                    {
                        bIsUserSID = SecurityFunctions.IsUserSID( sCurrentProtStorKey );
                    }
                    catch ( Win32APICallFailedException )
                    {
                        lsProtectedStorageSids.Remove( sCurrentProtStorKey );
                    }

                    if ( !bIsUserSID )
                    {
                        lsProtectedStorageSids.Remove( sCurrentProtStorKey );
                    }
                }
            }

            if ( lsProtectedStorageSids.Count == 0 )
            { // nothing more to work with
                throw new OwnerNotDeterminedException( Errors.ProfileOwnerDetectionFailed.FormatHelper( m_sPath ) );
            }

            // validate against Protected Storage Key
            for ( int nSID = 0; nSID < loPotSIDS.Count; nSID++ )
            {
                if ( !lsProtectedStorageSids.Contains( loPotSIDS[ nSID ] ) )
                {
                    loPotSIDS.Remove( loPotSIDS[ nSID-- ] );
                }
            }

            // one item left, all right!
            if ( loPotSIDS.Count == 1 )
            {
                return loPotSIDS[ 0 ];
            }
            // no SID left - error exit!
            else if ( loPotSIDS.Count == 0 )
            {
                throw new OwnerNotDeterminedException( Errors.ProfileOwnerDetectionFailed.FormatHelper( m_sPath ) );
            }
            else
            { // no more data to differenciate anything
                throw new OwnerNotDeterminedException( Errors.ProfileOwnerDetectionFailed.FormatHelper( m_sPath ) );
            }
        }

        /// <summary>
        /// Builds the absolute path of an object within the profile.
        /// </summary>
        /// <param name="sParent">Parent path relative to the profile, may be empty.</param>
        /// <param name="sObject">Name of the object.</param>
        /// <returns>The absolute path.</returns>
        public string GetAbsolutePath( string sParent, string sObject )
        {
            string sPath = m_sPath + @"\";
            sPath += string.IsNullOrEmpty( sParent ) ? "" : sParent + @"\";
            sPath += sObject;
            return sPath;
        }

        /// <summary>
        /// Converts a numeric path into the folder names of the given language (V1)
        /// or of the language independent V2 profile (if no language is given).
        /// </summary>
        /// <param name="sVariablizedPath">Numeric path to convert.</param>
        /// <param name="nLang">Language index for V1 paths, <c>NULL</c> for V2 paths.</param>
        /// <returns>The converted path.</returns>
        /// <exception cref="ArgumentNullException">If an empty path was passed.</exception>
        /// <exception cref="ArgumentException">If the language index or the path is invalid.</exception>
        public string ConvertNumericPath( string sVariablizedPath, uint? nLang )
        {
            if ( string.IsNullOrEmpty( sVariablizedPath ) )
            {
                throw new ArgumentNullException( "sVariablizedPath" );
            }

            string sResult = string.Empty;

            if ( nLang.HasValue )
            {
                // Index 0 is rejected and so is anything beyond the language row, so the lookup
                // into the language column below stays in range.
                if ( nLang.Value == 0 || nLang.Value >= V1ShellFolders.Names[ V1ShellFolders.V1LangRow ].Length )
                {
                    throw new ArgumentException( Errors.InvalidContent, nLang.Value.ToString() );
                }

                string[] saParts = sVariablizedPath.Split( "\\".ToCharArray() );
                uint nRow = 0;
                foreach ( string sPart in saParts )
                {
                    try
                    {
                        // Each segment of a V1 numeric path is a row number, possibly wrapped in
                        // delimiters. For "3\5" with language 4, the result is Names[3][4] + "\" +
                        // Names[5][4]. The language row itself is never a valid folder row.
                        nRow = Convert.ToUInt32( sPart.Trim( V1ShellFolders.V1VarDelimiters ) );
                        if ( nRow >= V1ShellFolders.Names.Length || nRow == V1ShellFolders.V1LangRow )
                        {
                            throw new ArgumentException( Errors.InvalidContent.FormatHelper( sVariablizedPath ) );
                        }
                    }
                    catch ( FormatException e )
                    {
                        throw new ArgumentException( Errors.InvalidContent.FormatHelper( sVariablizedPath ), e );
                    }
                    catch ( OverflowException e )
                    {
                        throw new ArgumentException( Errors.InvalidContent.FormatHelper( sVariablizedPath ), e );
                    }

                    sResult = sResult + V1ShellFolders.Names[ nRow ][ nLang.Value ] + @"\";
                }
            }
            else
            {
                string[] saParts = sVariablizedPath.Split( "\\".ToCharArray() );
                uint nRow = 0;
                foreach ( string sPart in saParts )
                {
                    // In V2 only segments that start with the delimiter are row numbers. Other
                    // segments are copied literally. An empty segment, for example from "a\\b" or
                    // a trailing backslash, makes sPart[0] throw IndexOutOfRangeException.
                    if ( sPart[ 0 ] != V2ShellFolders.V2VarDelimiters[ 0 ] )
                    {
                        sResult = sResult + sPart + @"\";
                    }
                    else
                    {
                        try
                        {
                            nRow = Convert.ToUInt32( sPart.Trim( V2ShellFolders.V2VarDelimiters ) );
                            if ( nRow >= V2ShellFolders.Names.Length )
                            {
                                throw new ArgumentException( Errors.InvalidContent.FormatHelper( sVariablizedPath ) );
                            }
                        }
                        catch ( FormatException e )
                        {
                            throw new ArgumentException( Errors.InvalidContent.FormatHelper( sVariablizedPath ), e );
                        }
                        catch ( OverflowException e )
                        {
                            throw new ArgumentException( Errors.InvalidContent.FormatHelper( sVariablizedPath ), e );
                        }

                        sResult = sResult + V2ShellFolders.Names[ nRow ][ V2ShellFolders.V2VarPath ] + @"\";
                    }
                }
            }

            if ( !string.IsNullOrEmpty( sResult ) )
            {
                sResult = sResult.TrimEnd( "\\".ToCharArray() );
            }

            return sResult;
        }
        #endregion Profile Paths Resolution

        /// <summary>Goes through the passed <see cref="ACSContainerVersionData"/>
        /// object and replaces variablized paths with resolved file system paths.
        /// </summary>
        /// <param name="oVerData">Original container object to alter.</param>
        /// <exception cref="ArgumentNullException">If oVerData is <c>NULL</c>.</exception>
        /// <exception cref="InvalidDataException">If a path processing error occured upstream.</exception>
        public void DevariabilizeVerData(ACSContainerVersionData oVerData)
        {
            // The cast fails, with InvalidCastException, if ACSContainerVersionData does not
            // convert to ACSVersionData.
            if ( (ACSVersionData)oVerData == null )
            {
                throw new ArgumentNullException( "oVerData" );
            }

            // devirtulize paths - if any
            if ( !string.IsNullOrEmpty( oVerData.m_sName ) )
            {
                oVerData.m_sName = GetResolvedPath( oVerData.m_sName, false );
            }
            if ( !string.IsNullOrEmpty( oVerData.m_sParent ) )
            {
                oVerData.m_sParent =  GetResolvedPath( oVerData.m_sParent, false );
            }
            // devirtualize all other names within inclexcl object
            VariabilizeExInc( oVerData.m_oInclExcl, false );
        }

        /// <summary>
        /// Recursively variabilizes or devariabilizes the paths of Exclude & Include data.
        /// </summary>
        /// <param name="oWrapper">InclExcl data given</param>
        /// <param name="bVariabilize">Entires to be variabilized <c>TRUE</c>, <c>false</c> for devariabilization</param>
        /// <exception cref="ArgumentNullException">Is thrown if oWrapper is <c>NULL</c>.</exception>
        public void VariabilizeExInc( InclExclWrapper oWrapper, bool bVariabilize )
        {
            if ( oWrapper == null )
            {
                throw new ArgumentNullException( "oWrapper" );
            }

            string sRebuilt, sDiscards;
            string[] saPathSplits;
            bool bSolved;

            foreach ( InclExclEntry oItem in oWrapper.m_loSubItems )
            {
                // Children are converted first, depth first, so their full paths are built from
                // parents that have not been converted yet.
                VariabilizeExInc( oItem.m_oInclExclEntries, bVariabilize );

                if ( bVariabilize )
                {
                    // craft ExInc absolute path, but 'remove' item name so that
                    // right most relative path entry can be found.
                    sRebuilt = oItem.GetFullPath( oItem, true );
                    sDiscards = string.Empty;
                    string sItemName = oItem.m_sParent;

                    if ( oItem.m_sParent == string.Empty )
                    {
                        // The item name and its separator are cut off, leaving only the absolute
                        // path above the item. The "- 1" assumes a separator directly before the
                        // name.
                        sRebuilt = sRebuilt.Substring( 0, sRebuilt.LastIndexOf( oItem.m_sName ) - 1 );                        
                    }
                    else // parent is the entry we need
                    {
                        sRebuilt = sRebuilt.Substring( 0, sRebuilt.LastIndexOf(oItem.m_sParent) - 1 );

                        // extract all path levels
                        saPathSplits = oItem.m_sParent.Split( new char[] { '\\' } );

                        // rebuild with variablizing item
                        bSolved = VariabilizedExIncPathCreator( sRebuilt, saPathSplits, ref sDiscards );
                        oItem.m_sParent = sDiscards != string.Empty ? sDiscards : oItem.m_sParent;

                        if ( bSolved )
                        {
                            // Once the parent has been variabilized, the name stays as it is.
                            continue;
                        }
                    }

                    // append parent path                    
                    sRebuilt = HelperFunctions.CombinePathAndName( sRebuilt, sItemName, @"\" );
                    saPathSplits = oItem.m_sName.Split( new char[] { '\\' } );

                    // rebuild with variablized result, if present
                    VariabilizedExIncPathCreator( sRebuilt, saPathSplits, ref sDiscards );
                    oItem.m_sName = sDiscards != string.Empty ? sDiscards : oItem.m_sName;
                } // turn variablized path into file system path
                else
                {
                    // extract all path levels, including variables
                    saPathSplits = oItem.m_sParent.Split( new char[] { '\\' } );

                    sDiscards = string.Empty;
                    DeVariabilizedExIncPathCreator( saPathSplits, ref sDiscards );
                    oItem.m_sParent = sDiscards != string.Empty ? sDiscards : oItem.m_sParent;

                    // extract all path levels, including variables
                    saPathSplits = oItem.m_sName.Split( new char[] { '\\' } );

                    // sDiscards is reset inside DeVariabilizedExIncPathCreator, so the parent
                    // result above does not leak into the name.
                    DeVariabilizedExIncPathCreator( saPathSplits, ref sDiscards );
                    oItem.m_sName = sDiscards != string.Empty ? sDiscards : oItem.m_sName;
                }
            }
        }

        /// <summary>
        /// Takes a variabilized path string as part of Include and Exclude objects and devariabilizes it. 
        /// </summary>
        /// <param name="sPathSplits">Variabilized string containing to-be converted path.</param>
        /// <param name="sResult">Final path.</param>
        /// <exception cref="ArgumentNullException">If any parameter is flagged NULL.</exception>
        private void DeVariabilizedExIncPathCreator( string[] sPathSplits, ref string sResult )
        {
            if ( sPathSplits == null )
            {
                throw new ArgumentNullException( "sPathSplits" );
            }
            if ( sResult == null )
            {
                throw new ArgumentNullException( "sResult" );
            }

            sResult = string.Empty;
            
            if ( sPathSplits.Length == 0 )
            {
                return;
            }

            string VarPath = String.Empty;

            foreach ( string sPart in sPathSplits )
            {
                // non-variable strings are accepted as is
                if ( !sPart.EndsWith( "_onelevel_:" ) )
                {
                    sResult = HelperFunctions.CombinePathAndName( sResult, sPart, @"\" );
                } // variable strings will be resolved now
                else
                {
                    VarPath = GetResolvedPath( sPart, false );
                    sResult = HelperFunctions.CombinePathAndName( sResult, VarPath, @"\" );
                }
            }
        }

        /// <summary>
        /// Takes a file system string as part of Include and Exclude objects and replaces path levels by variables where possible.
        /// </summary>
        /// <param name="sParentPath">File system path up to the parent path.</param>
        /// <param name="sPathSplits">String containing to-be converted path.</param>
        /// <param name="sResult">Final variablized path.</param>
        /// <returns>Whether the path was variabilized.</returns>
        /// <exception cref="ArgumentNullException">If any parameter is flagged NULL.</exception>
        private bool VariabilizedExIncPathCreator( string sParentPath, string[] sPathSplits, ref string sResult )
        {
            if ( string.IsNullOrEmpty( sParentPath ) )
            {
                throw new ArgumentNullException( "sParentVar" );
            }
            if ( sPathSplits == null )
            {
                throw new ArgumentNullException( "sPathSplits" );
            }
            if ( sResult == null )
            {
                throw new ArgumentNullException( "sResult" );
            }

            sResult = string.Empty;
            bool bVariabilized = false;        
            string sRebuild = sParentPath;            
            string sCurrentResult = string.Empty;
            if ( sPathSplits.Length == 0 )
            {
                return bVariabilized;
            }

            foreach ( string sCurrentSplit in sPathSplits )
            {
                // expand sub path
                sRebuild = HelperFunctions.CombinePathAndName( sRebuild, sCurrentSplit, @"\" );

                // if the application data paths are met, the entry is taken unchanged
                if ( sRebuild == GetResolvedPath( ":acs_appdata:", false )
                    || sRebuild == GetResolvedPath( ":acs_localappdata:", false ) )
                {
                    sResult = sCurrentSplit;
                    return bVariabilized;
                }

                // as long as no virtual path entry was created, continue
                if ( !bVariabilized )
                {
                    sCurrentResult = GetVariablizedPath( sRebuild, false );

                    // A result that contains a backslash holds a variable followed by a remainder.
                    // From then on, the remaining segments are appended literally.
                    if ( sCurrentResult.Contains(@"\") )
                    {
                        bVariabilized = true;

                        // the Microsoft and Windows folders below the application data need further treatment
                        string sAppDataPath = ":acs_appdata:";
                        string sMicrosoftPath = HelperFunctions.CombinePathAndName( sAppDataPath, "Microsoft", @"\" );
                        string sWindowsPath = HelperFunctions.CombinePathAndName( sMicrosoftPath, "Windows", @"\" );

                        // Results of exactly AppData\Microsoft or AppData\Microsoft\Windows do not
                        // count as variabilized, so variabilization is retried on deeper segments.
                        if ( sCurrentResult.ToLower() == sMicrosoftPath.ToLower()
                            || sCurrentResult.ToLower() == sWindowsPath.ToLower() )
                        {
                            bVariabilized = false;
                        }
                    }
                    else
                    {
                        // A single-level result is marked one-level by inserting "_onelevel_"
                        // before its last ':', which DeVariabilizedExIncPathCreator later
                        // recognises. For example ":x:" becomes ":x_onelevel_:".
                        sCurrentResult = sCurrentResult.Insert( sCurrentResult.LastIndexOf( ":" ), @"_onelevel_" );
                        sResult = HelperFunctions.CombinePathAndName( sResult, sCurrentResult, @"\" );
                        continue; // ensure all following entries are still added as sub entries
                    }
                }

                sResult = HelperFunctions.CombinePathAndName( sResult, sCurrentSplit, @"\" );
            }

            return bVariabilized;
        }

        #region Profile Paths Resolution - begin
        /// <summary>
        /// Retrieves the <see cref="ConstProfiles.ProfileLanguage"/> of the profile by probing the language specific shell folder paths.
        /// </summary>
        /// <returns>The language if supported or <see cref="ConstProfiles.ProfileLanguage.LanguageUnknown"/> if not</returns>
        /// <exception cref="ObjectNotFoundException">If m_sPath property is <c>NULL</c> or empty.</exception>
        public ConstProfiles.ProfileLanguage GetProfileLanguage()
        {
            if (string.IsNullOrEmpty(m_sPath))
            {
                throw new ObjectNotFoundException(Errors.ObjNotFound.FormatHelper("m_sPath"));
            }

            ConstProfiles.ProfileLanguage eLang = ConstProfiles.ProfileLanguage.uninitialized;

            if (this.m_eVersion == ConstProfiles.ProfileVersion.uninitialized)
            {
                this.m_eVersion = GetProfileVersion(m_sPath);
            }

            // Special case 'UPM profile detected'
            if (m_sPath.EndsWith(@"\" + "UPM_Profile"))
            {
                m_eProfile = ConstProfiles.Profile.UPM;
                m_eNativeLanguage = GetUPMNativeLanguage();
                return ConstProfiles.ProfileLanguage.UPM;
            }

            // V2 does need no further analysis
            if (m_eVersion == ConstProfiles.ProfileVersion.V2)
            {
                return ConstProfiles.ProfileLanguage.LanguageIndependent;
            }

            // list of language indices still possible
            List<uint> loIndexList = new List<uint>();
            // Column 0 holds no language, so the probe starts at index 1.
            for ( uint nLangIndex = 1; nLangIndex < V1ShellFolders.Names[ V1ShellFolders.V1LangRow ].Length; nLangIndex++ )
            {
                loIndexList.Add( nLangIndex );
            }

            // V1 - resolve probe: go through entire list starting with the top-most path
            for ( uint nFolderRow = V1ShellFolders.V1FirstDataRow; nFolderRow < V1ShellFolders.Names.Length; nFolderRow++ )
            {
                List<uint> loTempList = new List<uint>();

                string VarPath = V1ShellFolders.Names[ nFolderRow ][ V1ShellFolders.V1VarColumn ];

                // check all up-to-now valid items
                for ( int nItem = 0; nItem < loIndexList.Count; nItem++ )
                {
                    uint nLang = loIndexList[nItem];

                    string sFolderName = V1ShellFolders.Names[nFolderRow][nLang];

                    string sFolderPath = ConvertNumericPath( VarPath, nLang );

                    // The complete path to the folder
                    string sCompletePath = m_sPath + @"\" + sFolderPath;

                    if ( FileSystemFunctions.DirExists( sCompletePath ) )
                    {
                        uint nMatchCount = 0;
                        List<uint> loMatches = new List<uint>();
                        for ( int nItem2 = 0; nItem2 < loIndexList.Count; nItem2++ )
                        {
                            uint nLangInt = loIndexList[nItem2];
                            string sOtherFolderName = V1ShellFolders.Names[nFolderRow][nLangInt];
                            if (sOtherFolderName == sFolderName)
                            {
                                string sOtherFolderPath = ConvertNumericPath( VarPath, nLangInt );
                                // Several languages can share a folder name. All of them stay
                                // candidates, and the next rows have to tell them apart.
                                if ( sOtherFolderPath == sFolderPath )
                                {
                                    nMatchCount++;
                                    loMatches.Add( nLangInt );
                                }
                            }
                        }

                        if ( nMatchCount == 1 )
                        {
                            GetLanguage( ref nLang, ref eLang );
                            break;
                        }
                        else
                        {
                            loIndexList = loMatches;
                            break;
                        }
                    }
                    else // remember the item to start over again with other directory(ies)
                    {
                        loTempList.Add( nLang );
                        loIndexList.Remove( nLang );
                        nItem--;
                    }
                }

                // if the list goes to zero, revert to the previous list
                if ( eLang != ConstProfiles.ProfileLanguage.uninitialized )
                {
                    break;
                }
                // If no candidate's folder exists in this row, the row gives no information, so
                // the previous candidate set is restored.
                if ( loIndexList.Count == 0 )
                {
                    loIndexList = loTempList;
                }
            }

            if ( eLang == ConstProfiles.ProfileLanguage.uninitialized )
            {// return of unsupported language code
                eLang = ConstProfiles.ProfileLanguage.LanguageUnknown;
            }

            // if our profile is a UPM profile, mark it as such and
            // determine its native language
            if ( eLang == ConstProfiles.ProfileLanguage.UPM )
            {
                // update information to be UPM
                m_eProfile = ConstProfiles.Profile.UPM;

                // also save native language of this profile
                m_eNativeLanguage = GetUPMNativeLanguage();
            }
            else if ( eLang != ConstProfiles.ProfileLanguage.LanguageUnknown )
            { // regular profile, just generate culture               
                m_CurrentCulture = GetProfileCulture( eLang );
            }

            return eLang;
        }
        #endregion Profile Paths Resolution - end

        /// <summary>
        /// Determines the native language of a UPM profile from the UPM settings file next to the profile folder.
        /// </summary>
        /// <returns>The native language or <see cref="ConstProfiles.ProfileLanguage.LanguageUnknown"/> if it cannot be read.</returns>
        /// <exception cref="InvalidDataException">The profile is no UPM profile or the language is not supported.</exception>
        private ConstProfiles.ProfileLanguage GetUPMNativeLanguage()
        {
            if ( !m_sPath.EndsWith( @"\" + "UPM_Profile" ) )
            {
                throw new InvalidDataException( Errors.InvalidContent.FormatHelper( m_sPath ) );
            }

            // The UPMSettings.ini file sits in the parent folder of UPM_Profile.
            string sIniFile = m_sPath.Substring( 0, m_sPath.LastIndexOf( '\\' ) );
            sIniFile = HelperFunctions.CombinePathAndName( sIniFile, "UPMSettings.ini", @"\" );

            string sIsoCode;
            try
            {
                sIsoCode = FileSystemFunctions.GetINIEntry( sIniFile, "Windows information", "OSLanguage" );
            }
            catch ( FileNotFoundException )
            {
                return ConstProfiles.ProfileLanguage.LanguageUnknown;
            }
            catch ( ObjectNotFoundException )
            {
                return ConstProfiles.ProfileLanguage.LanguageUnknown;
            }

            if ( sIsoCode == string.Empty )
            {
                return ConstProfiles.ProfileLanguage.LanguageUnknown;
            }

            // translate ISO code to LCID
            string sLCID = string.Empty;
            string sIsoEntry = string.Empty;
            for ( int i = 0; i < LCIDLangCodes.LcidIsoMapping[ LCIDLangCodes.ISO2LetterRow ].Length; i++ )
            {
                sIsoEntry = LCIDLangCodes.LcidIsoMapping[ LCIDLangCodes.ISO2LetterRow ][ i ];
                // The two-letter ISO code is compared ignoring case. An unknown code raises an
                // exception instead of LanguageUnknown.
                if ( sIsoEntry.ToLower() == sIsoCode.ToLower() )
                {
                    sLCID = LCIDLangCodes.LcidIsoMapping[ LCIDLangCodes.LCIDRow ][ i ];
                    break;
                }
            }

            if ( sLCID == string.Empty )
            {
                throw new InvalidDataException( Errors.LanguageNotSupported.FormatHelper( sIsoCode ) );
            }

            ConstProfiles.ProfileLanguage eLang = ConvertLanguageString( sLCID );
            m_CurrentCulture = GetProfileCulture( eLang );
            return eLang;
        }

        /// <summary>
        /// Determines the default local path of a virtualization directory for the profile.
        /// </summary>
        /// <param name="sVirtType">Name of the path to get the actual string/path for in the local environment:
        /// <c>Windows</c>, <c>Program Files</c>, <c>User Profiles</c></param>
        /// <returns>The default path matching the version and language of the profile.</returns>
        /// <exception cref="ArgumentNullException">If the <paramref name="sVirtType"/> is <c>NULL</c>.</exception>
        /// <exception cref="InvalidDataException">If a value of either <see cref="ConstProfiles.ProfileLanguage"/> 
        /// or <see cref="ConstProfiles.ProfileVersion"/> is not set.</exception>
        /// <remarks>
        /// The only drive letter used will be <c>C:</c> which represents the default install path.
        /// </remarks>
        public string GetDefaultVirtDir(String sVirtType)
        {
            if ( sVirtType == null )
            {
                throw new ArgumentNullException( "sVirtType" );
            }
            if ( this.m_eLanguage == ConstProfiles.ProfileLanguage.uninitialized )
            {
                throw new InvalidDataException( "m_eLanguage" );
            }
            if ( this.m_eVersion == ConstProfiles.ProfileVersion.uninitialized )
            {
                throw new InvalidDataException( "m_eVersion" );
            }

            // V2 paths are language independent
            if ( m_eVersion == ConstProfiles.ProfileVersion.V2 )
            {
                switch ( sVirtType )
                {
                    case "Windows":
                        // V2 defaults always assume drive C:, whatever the profile's real drive.
                        return @"C:\" + Virtualize.VirtDirsV2[ 0 ];
                    case "Program Files":
                        return @"C:\" + Virtualize.VirtDirsV2[ 1 ];
                    case "User Profiles":
                        return @"C:\" + Virtualize.VirtDirsV2[ 2 ];
                }
            }

            // UPM only: use native language
            ConstProfiles.ProfileLanguage eLang = ConstProfiles.ProfileLanguage.uninitialized;
            if (m_eLanguage == ConstProfiles.ProfileLanguage.UPM)
            {
                
                eLang = m_eNativeLanguage;
            }
            else
            {
                eLang = m_eLanguage;
            }

            // get path via language
            uint nLang = 0;
            GetLanguage( ref nLang, ref eLang ); // this line retrieves the language into the  variable nLang.
            switch ( sVirtType )
            {
                case "Windows":
                    // VirtDirsV1 has no rows for the table indices 0 and 1, so index 2 (German)
                    // maps to row 0. A UPM profile whose native language is unknown reaches
                    // GetLanguage, which throws InvalidDataException.
                    return @"C:\" + Virtualize.VirtDirsV1[ nLang - 2 ][ 1 ];
                case "Program Files":
                    return @"C:\" + Virtualize.VirtDirsV1[ nLang - 2 ][ 2 ];
                case "User Profiles":
                    return @"C:\" + Virtualize.VirtDirsV1[ nLang - 2 ][ 3 ];
            }

            throw new ArgumentException( Errors.InvalidContent, sVirtType );
        }


        /// <summary>
        /// Attempts to determine the <see cref="System.Globalization.CultureInfo"/> from passed <see cref="ConstProfiles.ProfileLanguage"/>
        /// enumeration object.
        /// </summary>
        /// <param name="eLang">Language enum object to convert.</param>
        /// <returns>The <see cref="System.Globalization.CultureInfo"/> instance or the current thread's culture should the lookup fail.</returns>
        /// <exception cref="InvalidDataException">The <see cref="ConstProfiles.ProfileLanguage"/> is uninitialized.</exception>
        private CultureInfo GetProfileCulture( ConstProfiles.ProfileLanguage eLang )
        {
            if ( eLang == ConstProfiles.ProfileLanguage.uninitialized )
            {
                throw new InvalidDataException( "eLang" );
            }
            else if ( eLang == ConstProfiles.ProfileLanguage.UPM )
            {
                // A UPM profile takes the culture of its native language. If that is still UPM,
                // the recursion does not end.
                return GetProfileCulture( m_eNativeLanguage );
            }

            // get language code
            uint nLang = 0;
            GetLanguage( ref nLang, ref eLang );
            // The language row holds language code strings, as mapped by ConvertLanguageString,
            // for example "7" for German. A value that is not a valid culture falls back to the
            // thread culture.
            string sLangCode = V1ShellFolders.Names[ V1ShellFolders.V1LangRow ][ nLang ];

            // convert LCID to regular integer
            int nLCID = 0;
            try
            {
                nLCID = Convert.ToInt32( sLangCode );
            }
            catch ( Exception )
            {
                return Thread.CurrentThread.CurrentCulture;
            }

            // determine the language code
            try
            {
                return new CultureInfo( nLCID );
            }
            catch
            {
                return Thread.CurrentThread.CurrentCulture;
            }
        }

        #region Language handling - begin


        /// <summary>
        /// Converts between a language index of the shell folder table and the associated language enumeration object.
        /// </summary>
        /// <param name="nLangIndex">Index within the shell folder table. Set from <paramref name="eLang"/> unless that is uninitialized.</param>
        /// <param name="eLang">Language to convert. If uninitialized, it is set from <paramref name="nLangIndex"/>.</param>
        /// <exception cref="ArgumentOutOfRangeException">The index passed is not valid.</exception>
        /// <exception cref="InvalidDataException">The language is not supported.</exception>
        private void GetLanguage( ref uint nLangIndex, ref ConstProfiles.ProfileLanguage eLang )
        {
            // determine the language from the index
            if ( eLang == ConstProfiles.ProfileLanguage.uninitialized )
            {
                // The index is unsigned, so the < 0 test is always false. Only the upper bound
                // matters.
                if ( nLangIndex < 0 || nLangIndex >= V1ShellFolders.Names[ V1ShellFolders.V1LangRow ].Length )
                {
                    throw new ArgumentOutOfRangeException( nLangIndex.ToString() );
                }

                string sLangIso = V1ShellFolders.Names[ V1ShellFolders.V1LangRow ][ nLangIndex ];

                eLang = ConvertLanguageString( sLangIso );
            }
            else // determine the 'nLangIndex' value for the given language.
            {
                // These indices must match the columns of V1ShellFolders.Names. Chinese, Hong Kong
                // Chinese and Taiwanese share column 12.
                switch ( eLang )
                {
                    case ConstProfiles.ProfileLanguage.UPM:
                        nLangIndex = 1;
                        break;
                    // V1: Actual language items    
                    case ConstProfiles.ProfileLanguage.German: //(GER)
                        nLangIndex = 2;
                        break;
                    case ConstProfiles.ProfileLanguage.Spanish: //(SPN)
                        nLangIndex = 3;
                        break;
                    case ConstProfiles.ProfileLanguage.English: //(USA)
                        nLangIndex = 4;
                        break;
                    case ConstProfiles.ProfileLanguage.French: //(FRA)
                        nLangIndex = 5;
                        break;
                    case ConstProfiles.ProfileLanguage.Italian: //(ITL)
                        nLangIndex = 6;
                        break;
                    case ConstProfiles.ProfileLanguage.Polish: //(PLK)
                        nLangIndex = 7;
                        break;
                    case ConstProfiles.ProfileLanguage.Greek: //(GRC)
                        nLangIndex = 8;
                        break;
                    case ConstProfiles.ProfileLanguage.Portuguese: //(PR1/PTG)
                        nLangIndex = 9;
                        break;
                    case ConstProfiles.ProfileLanguage.Russian: //(RUS)
                        nLangIndex = 10;
                        break;
                    case ConstProfiles.ProfileLanguage.Turkish: //(TRK)
                        nLangIndex = 11;
                        break;
                    // Special treatment for asian language variants
                    case ConstProfiles.ProfileLanguage.Chinese:      //(CHN)
                    case ConstProfiles.ProfileLanguage.HongKongChinese:    //(HKG)
                    case ConstProfiles.ProfileLanguage.Taiwanese:    //(CHT)
                        nLangIndex = 12;
                        break;
                    case ConstProfiles.ProfileLanguage.Japanese:    //(JPN)
                        nLangIndex = 13;
                        break;
                    case ConstProfiles.ProfileLanguage.Dutch:    //(NLD)
                        nLangIndex = 14;
                        break;
                    case ConstProfiles.ProfileLanguage.ChineseSimple: //(CHS)
                        nLangIndex = 15;
                        break;
                    case ConstProfiles.ProfileLanguage.PortugueseBrazil:    //(PTB)
                        nLangIndex = 16;
                        break;
                    case ConstProfiles.ProfileLanguage.Danish: //(DNK)
                        nLangIndex = 17;
                        break;
                    case ConstProfiles.ProfileLanguage.Swedish: //(SVE)
                        nLangIndex = 18;
                        break;
                    case ConstProfiles.ProfileLanguage.Norwegian: //(NOR)
                        nLangIndex = 19;
                        break;
                    case ConstProfiles.ProfileLanguage.Finnish: //(FIN)
                        nLangIndex = 20;
                        break;
                    case ConstProfiles.ProfileLanguage.Arabic: //(ARA)
                        nLangIndex = 21;
                        break;
                    case ConstProfiles.ProfileLanguage.Hungarian: //(HUN)
                        nLangIndex = 22;
                        break;
                    case ConstProfiles.ProfileLanguage.Korean: //(KOR)
                        nLangIndex = 23;
                        break;
                    case ConstProfiles.ProfileLanguage.Hebrew: //(HEB)
                        nLangIndex = 24;
                        break;
                    case ConstProfiles.ProfileLanguage.Czech: //(CZE)
                        nLangIndex = 25;
                        break;
                    default:
                        throw new InvalidDataException( Errors.LanguageNotSupported.FormatHelper( m_sPath ) );
                }
            }
        }

        /// <summary>
        /// Helper function that converts a language code string of the shell folder table to the matching language enumeration object.
        /// </summary>
        /// <param name="sLangShort">String representing the language code to check.</param>
        /// <returns>The associated <see cref="ConstProfiles.ProfileLanguage"/> - enumeration object.</returns>
        /// <exception cref="ArgumentNullException">If the string passed was <c>NULL</c>.</exception>
        /// <exception cref="InvalidDataException">The given string didn't converted to an enumeration contained in <see cref="ConstProfiles.ProfileLanguage"/> - enumeration.</exception>
        private static ConstProfiles.ProfileLanguage ConvertLanguageString( string sLangShort )
        {
            if ( string.IsNullOrEmpty( sLangShort ) )
            {
                throw new ArgumentNullException( "sLangShort" );
            }

            switch ( sLangShort )
            {
                case "255":
                    return ConstProfiles.ProfileLanguage.UPM;
                // V1: Actual language items    
                case "7":     //(GER)   
                    return ConstProfiles.ProfileLanguage.German;
                case "10":    //(SPN)
                    return ConstProfiles.ProfileLanguage.Spanish;
                case "9":     //(ENU)
                    return ConstProfiles.ProfileLanguage.English;
                case "12":    //(FRA)
                    return ConstProfiles.ProfileLanguage.French;
                case "16":    //(ITL)
                    return ConstProfiles.ProfileLanguage.Italian;
                case "21":    //(PLK)
                    return ConstProfiles.ProfileLanguage.Polish;
                case "8":     //(ELL)
                    return ConstProfiles.ProfileLanguage.Greek;
                case "2070":  //(PRT)
                    return ConstProfiles.ProfileLanguage.Portuguese;
                case "25":    //(RUS)
                    return ConstProfiles.ProfileLanguage.Russian;
                case "31":     //(TRK)
                    return ConstProfiles.ProfileLanguage.Turkish;
                // Special treatment for asian language variants
                case "4":     //(CHN)
                    return ConstProfiles.ProfileLanguage.Chinese;
                case "1028":  //(CHT)
                    return ConstProfiles.ProfileLanguage.Taiwanese;
                case "3076":  //(HKG)
                    return ConstProfiles.ProfileLanguage.HongKongChinese;
                case "17":    //(JPN)
                    return ConstProfiles.ProfileLanguage.Japanese;
                case "19":    //(NLD)
                    return ConstProfiles.ProfileLanguage.Dutch;
                case "2052":    //(CHS)
                    return ConstProfiles.ProfileLanguage.ChineseSimple;
                case "1046":    //(PTB)
                    return ConstProfiles.ProfileLanguage.PortugueseBrazil;
                case "6":     //(DNK)
                    return ConstProfiles.ProfileLanguage.Danish;
                case "29":    //(SVE)
                    return ConstProfiles.ProfileLanguage.Swedish;
                case "20":    //(NOR)    
                    return ConstProfiles.ProfileLanguage.Norwegian;
                case "11":    //(FIN)    
                    return ConstProfiles.ProfileLanguage.Finnish;
                case "1":     //(ARA)    
                    return ConstProfiles.ProfileLanguage.Arabic;
                case "14":     //(HUN)    
                    return ConstProfiles.ProfileLanguage.Hungarian;
                case "18":     //(KOR)    
                    return ConstProfiles.ProfileLanguage.Korean;
                case "13":     //(HEB)    
                    return ConstProfiles.ProfileLanguage.Hebrew;
                case "5":     //(CZE)    
                    return ConstProfiles.ProfileLanguage.Czech;
                default:
                    throw new InvalidDataException( Errors.LanguageNotSupported.FormatHelper( sLangShort ) );
            }
        }

        /// <summary>
        /// Converts a <i>valid</i> LCID to the matching language enumeration object.
        /// </summary>
        /// <param name="nLCID">LCID to convert.</param>
        /// <returns>The associated <see cref="ConstProfiles.ProfileLanguage"/> enumeration object.</returns>
        /// <exception cref="InvalidDataException">The given LCID didn't converted to an enumeration contained in <see cref="ConstProfiles.ProfileLanguage"/> - enumeration.</exception>
        public static ConstProfiles.ProfileLanguage ConvertLCID2Enum( int nLCID )
        {
            // The low byte is the primary language. For example 0x0407 (German) gives 7. Chinese
            // (4) and Portuguese (22) keep the full LCID to tell variants apart, for example 1028
            // and 2052. The primary code 22 itself has no case in ConvertLanguageString, so only
            // LCIDs whose full value is listed are accepted.
            int nTemp = nLCID & 0x000000FF;
            if ( nTemp.ToString() == "4" || nTemp.ToString() == "22" )
            {
                // Chinese and Portuguese variants are distinguished by the full LCID
                nTemp = nLCID;
            }
            return ConvertLanguageString( nTemp.ToString() );
        }
        #endregion Language handling - end

        /// <summary>
        /// Unloads the registry hive if still loaded and removes the profile directory if requested.
        /// </summary>
        public void CleanUp()
        {
            if ( m_bHiveLoaded )
            {
                // UnloadHive and DeleteDir run in this order, so a mounted hive file does not
                // block the deletion.
                UnloadHive();
            }
            if ( m_bRemove )
            {
                // The recursive delete removes the folder m_sPath currently points to. After
                // MoveV1ToUPM that is the UPM_Profile subfolder, not the original folder.
                FileSystemFunctions.DeleteDir( m_sPath, true );
            }
        }
    }
}
