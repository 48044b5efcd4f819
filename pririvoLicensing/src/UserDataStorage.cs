/*
 * Stores and reads per-user licensing state in the product's registry key under HKEY_CURRENT_USER:
 * cached user name and password, a registration flag, a registration day and the last update time.
 * Credentials are encoded as UTF-16, encrypted with Windows DPAPI for the current user plus a
 * fixed entropy array, and saved as binary values; reading reverses these steps. Registration time
 * is kept as a count of whole days since the Unix epoch, written as text and parsed back. When
 * values are missing, the readers return empty strings, false or DateTime.MinValue rather than
 * throwing.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Globalization;

namespace pririvo.Licensing
{
    /// <summary>
    /// This class is be used to encrypt, save and decrypt cached credentials to/from the registry.
    /// </summary>
    public class UserDataStorage
    {
        // Create byte array for additional entropy when using Protect method.
        static byte[] aditionalEntropy = { 9, 8, 7, 6, 5 };

        #region public methods

        /// <summary>
        /// Encrypts with DPAPI scoped to the current Windows user. Unprotect must be given the same
        /// entropy bytes, so changing aditionalEntropy makes every previously cached credential
        /// unreadable.
        /// </summary>
        private static byte[] Protect(byte[] data)
        {
            try
            {
                // Encrypt the data using DataProtectionScope.CurrentUser. The result can be decrypted
                //  only by the same current user.
                return ProtectedData.Protect(data, aditionalEntropy, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException e)
            {
                // On failure the error is written to the console and null is returned instead of
                // throwing, so callers get null rather than an exception.
                Console.WriteLine("Data was not encrypted. An error occurred.");
                Console.WriteLine(e.ToString());
                return null;
            }
        }

        private static byte[] Unprotect(byte[] data)
        {
            try
            {
                // Decrypt the data using DataProtectionScope.CurrentUser.
                return ProtectedData.Unprotect(data, aditionalEntropy, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException e)
            {
                Console.WriteLine("Data was not decrypted. An error occurred.");
                Console.WriteLine(e.ToString());
                return null;
            }
        }
        /// <summary>
        /// Saves the user name and password to the registry
        /// </summary>
        /// <param name="sUserName">User name to be saved</param>
        /// <param name="sPassword">Password to be saved</param>
        public static void CacheUserCredentials(string sUserName, string sPassword)
        {
            // GetUserCredentials decodes with the same UTF-16 encoding, so the two methods must
            // change together.
            byte[] binUserName = Protect(Encoding.Unicode.GetBytes(sUserName));
            byte[] binPassword = Protect(Encoding.Unicode.GetBytes(sPassword));
            // Full path form, as Registry.SetValue requires; SetValue creates the key if it does
            // not exist. The same path string is rebuilt in several methods of this class.
            string sCompleteRegPath = CachedCredentialsConstants.RegistryPathHive + @"\" + CachedCredentialsConstants.RegistryPathSubPath + @"\pririvo\Profile Migrator";
            // Byte arrays are stored as REG_BINARY values, which is what the byte[] casts in
            // GetUserCredentials depend on.
            Registry.SetValue(sCompleteRegPath, CachedCredentialsConstants.UserNameRegValueName, binUserName);
            Registry.SetValue(sCompleteRegPath, CachedCredentialsConstants.PasswordRegValueName, binPassword);
        }

        /// <summary>
        /// Fetches the username and password from the registry
        /// </summary>
        /// <param name="sUserName">Username fetched</param>
        /// <param name="sPassword">Password fetched</param>
        public static void GetUserCredentials(out string sUserName, out string sPassword)
        {
            string sCompleteRegPath = CachedCredentialsConstants.RegistryPathHive + @"\" + CachedCredentialsConstants.RegistryPathSubPath + @"\pririvo\Profile Migrator";
            // Registry.GetValue returns null when the key is absent, and the given default (also
            // null here) when the value is absent.
            object oUserName = Registry.GetValue(sCompleteRegPath, CachedCredentialsConstants.UserNameRegValueName, null);
            object oPassword = Registry.GetValue(sCompleteRegPath, CachedCredentialsConstants.PasswordRegValueName, null);

            byte[] aUnencryptedUserName = null;
            byte[] aUnencryptedPassword = null;

            if (oUserName != null)
            {
                aUnencryptedUserName = oUserName as byte[];
            }
            if (oPassword != null)
            {
                aUnencryptedPassword = oPassword as byte[];
            }

            // Both values must be present and binary. If only one is, both outputs are set to
            // empty rather than half filled.
            if ((aUnencryptedUserName != null) && (aUnencryptedPassword != null))
            {
                // If decryption fails, Unprotect returns null and the empty array takes its place,
                // so the result is an empty string and a failed read looks the same as no cached
                // data.
                sUserName = Encoding.Unicode.GetString(Unprotect(aUnencryptedUserName) ?? new byte[0]);
                sPassword = Encoding.Unicode.GetString(Unprotect(aUnencryptedPassword) ?? new byte[0]);
            }
            else
            {
                sUserName = string.Empty;
                sPassword = string.Empty;
            }
        }

        /// <summary>
        /// Removes the cached credentials from the registry
        /// </summary>
        public static void RemoveCachedCredentials()
        {
			string sCompleteRegPath =  CachedCredentialsConstants.RegistryPathSubPath + @"\pririvo\Profile Migrator";

            // Opened writable because values are deleted. OpenSubKey returns null when the key
            // does not exist, and then there is nothing to remove.
            RegistryKey oGeneralKey = Registry.CurrentUser.OpenSubKey(sCompleteRegPath, true);

            if (oGeneralKey != null)
            {
                try
                {
                    // Passing false means a value that is already missing raises no exception.
                    oGeneralKey.DeleteValue(CachedCredentialsConstants.UserNameRegValueName, false);
                    oGeneralKey.DeleteValue(CachedCredentialsConstants.PasswordRegValueName, false);
                }
                finally
                {
                    oGeneralKey.Close();
                }
            }

        }

        public static bool SetLastUpdateTime()
        {
            string sCompleteRegPath = UpdateConstants.RegistryPathHive + @"\" + UpdateConstants.RegistryPathSubPath + @"\pririvo\Profile Migrator";

            try
            {
                // The invariant culture keeps the stamp text the same whatever the user's locale.
                string sTimeStamp = DateTime.Now.ToString(UpdateConstants.TimeStampFormat, CultureInfo.InvariantCulture);
                Registry.SetValue(sCompleteRegPath, UpdateConstants.UpdateTimeStamp, sTimeStamp);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public static bool GetLastUpdateTime(out string sTimeStamp)
        {
            string sCompleteRegPath = UpdateConstants.RegistryPathHive + @"\" + UpdateConstants.RegistryPathSubPath + @"\pririvo\Profile Migrator";

            sTimeStamp = string.Empty;
            // Because string.Empty is the default, a missing value still returns true with an
            // empty stamp. False comes only when the key itself is absent and GetValue returns
            // null.
            object oTimeStamp = Registry.GetValue(sCompleteRegPath, UpdateConstants.UpdateTimeStamp, string.Empty);
            if (oTimeStamp != null)
            {
                sTimeStamp = oTimeStamp.ToString();
                return true;
            }
            return false;
        }

        public static void SetRegistrationStatus(bool bStatus)
        {
            string sCompleteRegPath = CachedCredentialsConstants.RegistryPathHive + @"\" + CachedCredentialsConstants.RegistryPathSubPath + @"\pririvo\Profile Migrator";
            // Stored as the integer 1 or 0 so the value is written as a DWORD, which IsRegistered
            // casts straight to int.
            int nStatus = 0;

            if (bStatus)
            {
                nStatus = 1;
            }

            Registry.SetValue(sCompleteRegPath, CachedCredentialsConstants.UserRegisteredValueName, nStatus);
        }

        public static void SetRegistrationTime()
        {
            string sCompleteRegPath = CachedCredentialsConstants.RegistryPathHive + @"\" + CachedCredentialsConstants.RegistryPathSubPath + @"\pririvo\Profile Migrator";

            DateTime oInitialTimeStamp = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Today is local midnight, so the span is a whole number of days since the Unix epoch.
            // For example, 100 days after the epoch stores the text "100".
            TimeSpan oTimeSpan = DateTime.Today - oInitialTimeStamp;

            Registry.SetValue(sCompleteRegPath, CachedCredentialsConstants.RegistrationTimeValueName, oTimeSpan.Days.ToString(CultureInfo.InvariantCulture));
        }

        public static DateTime GetRegistrationTime()
        {
            string sCompleteRegPath = CachedCredentialsConstants.RegistryPathHive + @"\" + CachedCredentialsConstants.RegistryPathSubPath + @"\pririvo\Profile Migrator";

            try
            {
                string sTimeSpanValue = Registry.GetValue(sCompleteRegPath, CachedCredentialsConstants.RegistrationTimeValueName, null) as string;
                if (string.IsNullOrEmpty(sTimeSpanValue))
                {
                    return DateTime.MinValue;
                }

                // The text counts days, as written by SetRegistrationTime, and AddDays below turns
                // it back into the epoch plus that many days. A non-numeric or out-of-range value
                // throws and is caught, giving DateTime.MinValue.
                int numOfSeconds = int.Parse(sTimeSpanValue, CultureInfo.InvariantCulture);

                DateTime oInitialTimeStamp = new DateTime(1970, 1, 1, 0, 0, 0, 0);

                return oInitialTimeStamp.AddDays(numOfSeconds);
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }

        public static bool IsRegistered()
        {
            bool bIsRegistered = false;
            string sCompleteRegPath = CachedCredentialsConstants.RegistryPathSubPath + @"\pririvo\Profile Migrator";

            RegistryKey oGeneralKey = Registry.CurrentUser.OpenSubKey(sCompleteRegPath, true);

            if (oGeneralKey != null)
            {
                try
                {
                    object registrationValue = oGeneralKey.GetValue(CachedCredentialsConstants.UserRegisteredValueName, 0);
                    if (registrationValue != null)
                    {
                        // A missing value defaults to 0 and reads as not registered. The cast
                        // assumes a DWORD, so a value of another type throws into the empty catch
                        // and the method returns false.
                        int nStatus = (int)registrationValue;

                        if (nStatus == 1)
                        {
                            bIsRegistered = true;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    oGeneralKey.Close();
                }

            }
            return bIsRegistered;
        }

        #endregion
    }
}
