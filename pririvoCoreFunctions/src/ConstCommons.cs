namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Constants and enumerations used throughout an .exe
    /// may be distributed across multiple files
    /// </summary>
    #region constants applying to more than one .exe
    public sealed class ConstCommons
    {
        private ConstCommons() { }

        /// <summary>
        /// Suffix of "_onelevel_" variables - do not remove or else they would take precedence
        /// </summary>
        public const string sExIncVarSuffix = "_onelevel_";

        /// <summary>
        /// Path separator, separates directories and subdirectories
        /// </summary>
        public const char cPathSeperator = '\\';

        /// <summary>
        /// Path separator, separates directories and subdirectories
        /// </summary>
        public const string sPathSeperator = @"\";
        
        /// <summary>
        /// Common constant used in the code, do not edit
        /// </summary>
        public const string sColon = ":";

        /// <summary>
        /// HKEY_USERS section in FILESYSTEM file, do not edit
        /// </summary>
        public const string sAPIPrefixHKEY_USERS = @"USERS\";      // (Relative) section in FILESYSTEM

        /// <summary>
        /// default hive name, used when no SID is given
        /// </summary>
        public const string sDefaultHiveName = "PMTemporaryHive";

        /// <summary>
        /// Maximum path length in a Windows filesystem
        /// </summary>
		public static uint MAXPATH = 260;	// Maximale Pfadlänge;

        #region messages

        /// <summary>
        /// Message
        /// </summary>
        public const string sFormatError = "Error, String.Format failed. Unformatted string: ";

        /// <summary>
        /// Message
        /// </summary>
        public const string sAdditionalInfo = " Additional information: ";

        /// <summary>
        /// Message
        /// </summary>
        public const string sMsgSkipping = "skipping";

        /// <summary>
        /// Message
        /// </summary>
        public const string sMsgRenaming = "renaming";

        /// <summary>
        /// Message
        /// </summary>
        public const string sMsgDeleting = "deleting";

        /// <summary>
        /// Message
        /// </summary>
        public const string sMsgTrgtRenamed = " Renamed existing target profile to: ";

        /// <summary>
        /// Message
        /// </summary>
        public const string sMsgTrgtReplaced = " Replaced existing target profile.";

        /// <summary>
        /// Message
        /// </summary>
        public const string sMsgSrcRenamed = " Existing source profile was renamed.";

        /// <summary>
        /// Message
        /// </summary>
        public const string sMsgSrcReplaced = " Existing source profile was renamed and deleted after migration.";
		
		#endregion

        /// <summary>
        /// Bit width of a Microsoft Windows operating system
        /// </summary>
        public enum Bitness : int
        {
            /// <summary>not initialized value</summary>
            uninitialized = 0,
            /// <summary>32-bit operating system</summary>
            x86 = 1,
            /// <summary>64_bit operating system</summary>
            x64 = 2

        }


        /// <summary>
        /// possible results of comparing two directories or filesystem objects
        /// </summary>
        public enum SrcTrgtCompareResult : int
        {
            /// <summary>not identical, but no subset feature because otherwise objects would be identical</summary>
            Different = 3,
            /// <summary>the objects to be compared are identical</summary>
            Identical = 0,
            /// <summary>target directory is a subdirectory of source</summary>
            TargetIsSubset = 2,
            /// <summary>source directory is a subdirectory of target</summary>
            SourceIsSubset = 1
        }
    }
    #endregion
}
