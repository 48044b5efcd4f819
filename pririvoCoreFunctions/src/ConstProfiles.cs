namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Constants and enumerations for dealing with user profiles
    /// </summary>
    #region constants used in code
    public sealed class ConstProfiles
    {
        /// <summary>
        /// Private constructor: the class only exposes constants and nested enums.
        /// </summary>
        private ConstProfiles() { }

        /// <summary>
        /// hardcoded for all versions of UPM and pririvo PROFILE
        /// </summary>
        public const string sStdV2ProfileExt = @".v2";

        /// <summary>
        /// Possible handlings with an existing target profile
        /// </summary>
        public enum ConflictHandling : int
        {
            /// <summary>not initialized value</summary>
            uninitialized = 0,
            /// <summary>skip profile</summary>
            Skip = 1, 
            /// <summary>overwrite profile</summary>
            Overwrite = 2, 
            /// <summary>rename profile</summary>
			Rename = 3,
		}

        /// <summary>
        /// which profiles of a user are migrated
        /// </summary>
        public enum Profile : int
        {
            /// <summary>not initialized value</summary>
            uninitialized = 0,
            /// <summary>Windows profile</summary>
			Windows = 1,		// Windows profile is migrated
            /// <summary>UPM profile</summary>
			UPM = 2,				// UPM profile is migrated
		}

        /// <summary>
        /// Possible UPM profile languages
        /// advantage over profile languages: a profile is always available
        /// generic list taken from Microsoft OPK
        /// </summary>
        public enum ProfileLanguage : int 
		{
            /// <summary>not initialized value</summary>
            uninitialized = 0,
            /// <summary>language independent profile</summary>
            LanguageIndependent = 1,
            /// <summary>language unknown</summary>
            LanguageUnknown = 2,
            /// <summary>German</summary>
            German = 3,
            /// <summary>Spanish</summary>
            Spanish = 4,
            /// <summary>English</summary>
            English = 5,
            /// <summary>French</summary>
            French = 6,
            /// <summary>Italian</summary>
            Italian = 7,
            /// <summary>Polish</summary>
            Polish = 8,
            /// <summary>Greek</summary>
            Greek = 9,
            /// <summary>Portuguese</summary>
            Portuguese = 10,
            /// <summary>Russian</summary>
            Russian = 11,
            /// <summary>Turkish</summary>
            Turkish = 12,
            /// <summary>Chinese</summary>
            Chinese = 13,
            /// <summary>Japanese</summary>
            Japanese = 14,
            /// <summary>Dutch (ISO-3166 country code)</summary>
			Dutch = 15,			// according to ISO-3166-1
            /// <summary>Taiwanese</summary>
            Taiwanese = 16,
            /// <summary>Hongkong Chinese</summary>
            HongKongChinese = 17,
            /// <summary>Chinese simpl.</summary>
            ChineseSimple = 18,
            /// <summary>Brazilian Portuguese</summary>
            PortugueseBrazil = 19,
            /// <summary>Danish</summary>
            Danish = 20,
            /// <summary>Swedish</summary>
            Swedish = 21,
            /// <summary>Norwegian</summary>
            Norwegian = 22,
            /// <summary>Finnish</summary>
            Finnish = 23,
            /// <summary>Arabic</summary>
            Arabic = 24,
            /// <summary>Hungarian</summary>
            Hungarian = 25,
            /// <summary>Korean</summary>
            Korean = 26,
            /// <summary>Hebrew</summary>
            Hebrew = 27,
            /// <summary>Czec</summary>
            Czech = 28,
            /// <summary>reserved in order to get a maximum numeric value</summary>
            UPM = 29
        }

        /// <summary>
        /// Possible types of target profiles.
        /// Windows migration only supports local profiles
        /// </summary>
        public enum ProfileType : int
        {
            /// <summary>not initialized value</summary>
            uninitialized = 0,
            /// <summary>use same origin as the source profile</summary>
            SameAsSource = 1,   // Profiles on the target machine will be of the same type as on the source machine
            /// <summary>local Windows profile</summary>
            Local = 2,                                // Windows profile will be stored locally 	= 2
            /// <summary>Roaming Windows profile</summary>
            Roaming = 3,                              // Windows profile will be stored roaming 	= 3
            /// <summary>Windows Mandatory profile</summary>
            Mandatory = 4,                          // Windows profile will be mandatory 		= 4
            /// <summary>Windows Super Mandatory profile</summary>
            SuperMandatory = 5,                 // Windows profile will be super mandatory 	= 5
            /// <summary>Temporary profile</summary>
            Temporary = 6,                            // Temporary profile 						= 6

            /// <summary>pririvo PROFILE.v1 and .v2</summary>
            pririvoPROFILE = 7           // PROFILE.v1 or .v2
        }

        /// <summary>
        /// Possible versions of target profiles.
        /// </summary>
        public enum ProfileVersion : int
        {
            /// <summary>not initialized value</summary>
            uninitialized = 0,
            /// <summary>Windows XP and Windows Server 2003</summary>
            V1 = 1, 
            /// <summary>Windows Vista and (up to now) Windows 7</summary>
            V2 = 2

        }
    }
    #endregion
}
