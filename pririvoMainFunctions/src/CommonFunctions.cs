using System;
using System.Globalization;
using System.Text.RegularExpressions;

using pririvo.CoreFunctions;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// Functions shared by the console and the GUI program.
    /// </summary>
    public static class CommonFunctions
    {
        /// <summary>
        /// Exit codes of the console program, ordered by weight: SetErrorLevel keeps the highest.
        /// </summary>
        public static class Category
        {
            public const int noError = 0;
            public const int noErrorInfo = 1;
            public const int helpOnly = 2;
            public const int replacingExistingUserProfilesSkipped = 3;
            public const int replacedExistingUserProfilesRenamed = 4;
            public const int replacedExistingUserProfilesDeleted = 5;
            public const int duplicateSourceProfiles = 6;
            public const int noProfilesToProcess = 7;
            public const int noACSMignConfigs = 8;
            public const int epmInvalid = 9;
            /// <summary>Also the literal 10 of Migrator.Migrate: a user waits for a licence.</summary>
            public const int underLicensed = 10;
            public const int sourceProfileNotFound = 11;
            public const int migrationOwnerSIDNotDetermined = 12;
            public const int migrationScriptPreFailed = 13;
            public const int migrationScriptPostFailed = 14;
            public const int migrationFailed = 15;
            public const int expired = 16;
            public const int paramError = 17;
            public const int processingCanceled = 18;
            public const int unknown = 19;
        }

        /// <summary>
        /// Start-up checks of both programs.
        /// </summary>
        /// <exception cref="pririvo.CustomExceptions.ExpiredException">Thrown when this build has expired.</exception>
        public static void OnStartUp()
        {
            HelperFunctions.ExpirationCheck();
        }

        /// <summary>
        /// Product name and version of this build.
        /// </summary>
        public static string GetAppVersionString()
        {
            return ConstProductInformation.sProductName + " " + typeof(CommonFunctions).Assembly.GetName().Version;
        }

        public static bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// Converts the Data of a binary ACS registry value, hex bytes optionally separated by
        /// commas, blanks or dashes ("01,ff,3a"), into bytes.
        /// </summary>
        /// <returns>Null without Data (a value made in the editor): WriteConvertedData then has no default.</returns>
        /// <exception cref="FormatException">Thrown for a character that is no hex digit or an odd number of digits.</exception>
        public static byte[] ACSDataStringToByteArray(string sData)
        {
            if (sData == null)
            {
                return null;
            }
            string sHex = Regex.Replace(sData, @"[\s,\-]", String.Empty);
            if (sHex.Length % 2 != 0)
            {
                throw new FormatException(sData);
            }
            byte[] aBytes = new byte[sHex.Length / 2];
            for (int i = 0; i < aBytes.Length; i++)
            {
                aBytes[i] = byte.Parse(sHex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return aBytes;
        }

        /// <summary>
        /// Fills the placeholders of a URL template with the URL-escaped arguments.
        /// </summary>
        public static string CreateURL(string sTemplate, string[] saArgs)
        {
            object[] oaEscaped = new object[saArgs.Length];
            for (int i = 0; i < saArgs.Length; i++)
            {
                oaEscaped[i] = Uri.EscapeDataString(saArgs[i]);
            }
            return String.Format(CultureInfo.InvariantCulture, sTemplate, oaEscaped);
        }

        /// <summary>
        /// Checks an ACS version condition against the condition syntax (RegularExpressions).
        /// </summary>
        public static bool IsValidCondition(string sCondition)
        {
            if (String.IsNullOrEmpty(sCondition))
            {
                return false;
            }
            return Regex.IsMatch(sCondition, RegularExpressions.sRegKeyExistsConditionRegEx)
                || Regex.IsMatch(sCondition, RegularExpressions.sRegValueExistsConditionRegEx)
                || Regex.IsMatch(sCondition, RegularExpressions.sDirExistsConditionRegEx)
                || Regex.IsMatch(sCondition, RegularExpressions.sFileExistsConditionRegEx)
                || Regex.IsMatch(sCondition, RegularExpressions.sProfileTypeConditionRegEx);
        }
    }
}
