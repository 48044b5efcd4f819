/*
 * Holds fixed licensing values: the registry value name for license keys, the evaluation limits, a
 * public RSA key in XML form, and the registry locations and value names where UserDataStorage
 * keeps cached credentials, registration state and the last update time.
 */
namespace pririvo.Licensing
{
    // These are the constant values for Licensing
    public static class PMLicensingConstants
    {
        public static readonly string LicensingRegValue = "LicenseKeys";
        public static readonly uint NumberOfMigrationsInEvalualitionVersion = 3;
        public static readonly int NumberOfDaysInEvalualitionVersion = 30;

        #region Internal Members

        /// <summary>
        /// Internal, so only code in this assembly can read it directly.
        /// </summary>
        internal static readonly string PublicRSAKey = "<RSAKeyValue><Modulus>lhnZjQ2bTFhOC9aRrB6x/auOGqw+0tYKYSR3Ammi43FfO59PxgiDC9LwpUnD8aKlEmWkGR9hCyWROy/21Q37cw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        public static readonly string LicenseKeyRegistryPathPrefix = @"Software\";
        #endregion
    }

    public static class CachedCredentialsConstants
    {
        #region Internal Members
        /// <summary>
        /// UserDataStorage joins hive and sub path with a backslash and appends the product folder.
        /// These fields are not readonly, so assembly code could change the location at run time.
        /// </summary>
        internal static string RegistryPathHive = "HKEY_CURRENT_USER";
        internal static string RegistryPathSubPath = "Software";
        internal static string UserNameRegValueName = "CachedCredentials0";
        internal static string PasswordRegValueName = "CachedCredentials1";
        internal static string UserRegisteredValueName = "IsRegistered";
        internal static string RegistrationTimeValueName = "RegistrationTimeStamp";
        #endregion

    }

    public static class UpdateConstants
    {
        public static readonly string RegistryPathHive = "HKEY_CURRENT_USER";
        public static readonly string RegistryPathSubPath = "Software";
        public static readonly string UpdateTimeStamp = "LastUpdate";
        public static readonly uint DefaultUpdateInterval = 7;
        /// <summary>
        /// SetLastUpdateTime formats DateTime.Now with this pattern and the invariant culture,
        /// giving a 24-hour, zero-padded year-month-day hours:minutes:seconds stamp.
        /// </summary>
        public static readonly string TimeStampFormat = "yyyy-MM-dd HH:mm:ss";

    }
}
