/*
 * Keeps one shared list of product license keys, loads it from a registry multi-string value and
 * writes it back, and answers licensing questions from it. The constructor reads the stored
 * entries as key/status pairs and passes each key to AddLicenseKey. AddLicenseKey parses the key,
 * rejects serial numbers already loaded and rewrites the registry value; removal also rewrites it.
 * The user-count, license-type, latest-key and day-count queries count only keys that are
 * unexpired and carry the VALID flag. When no keys are loaded, these queries fall back to the seed
 * date read from SecurityFunctions. Statuses are stored as fixed strings, converted by two private
 * mapping helpers.
 */
using System;
using System.Collections.Generic;
using pririvo.CoreFunctions;
using pririvo.CustomExceptions;
using SecurityFunctions = pririvo.CoreFunctions.SecurityFunctions;

namespace pririvo.Licensing
{
    public class PMLicensingComponent
    {
        #region Member Variables

        /// <summary>
        /// Backing field for Instance, created on the first get.
        /// </summary>
        static PMLicensingComponent _licensingComponent;
        /// <summary>
        /// Keys in the order they were added; AddLicenseKey keeps one key per SerialNumber. The
        /// constructor replaces the null, so the list is non-null once an instance exists.
        /// </summary>
        List<PMLicenseKey> m_loLicenseKeys = null;

        #endregion Member Variables

        /// <summary>
        /// Exposes the same shared collection that DoesLicensingMismatchExist counts.
        /// </summary>
        public static MigratedUsersCollection MigratedUsers
        {
            get
            {
                return MigratedUsersCollection.Instance;
            }
        }

        #region public member functions
        /// <summary>
        /// Lazily creates the shared component, and with it the registry read in the constructor,
        /// on first access. The constructor is public, so other instances can still be made, each
        /// reading the registry again.
        /// </summary>
        public static PMLicensingComponent Instance
        {
            get
            {
                if (_licensingComponent == null)
                    _licensingComponent = new PMLicensingComponent();

                return _licensingComponent;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so anything added through it skips the
        /// duplicate check and the registry write.
        /// </summary>
        public List<PMLicenseKey> LicenseKeyList
        {
            get
            {
                return m_loLicenseKeys;
            }
        }

        /// <summary>
        /// Builds a new list of raw key strings in list order; gives the same result as
        /// LicenseKeys.
        /// </summary>
        public List<string> LicenseKeyStringList
        {
            get
            {
                List<string> loResults = new List<string>();

                foreach (PMLicenseKey oLicKey in LicenseKeyList)
                {
                    loResults.Add(oLicKey.LicenseKey);
                }

                return loResults;
            }
        }

        public List<string> LicenseKeys
        {
            get
            {
                List<string> loResults = new List<string>();

                foreach (PMLicenseKey oLicKey in m_loLicenseKeys)
                {
                    loResults.Add(oLicKey.LicenseKey);
                }

                return loResults;
            }
        }

        // Number of licensed users.
        // 0 = Unuestricted
        public uint NumOfLicensedUsers
        {
            get
            {
                // With no keys, returns the evaluation allowance. Otherwise it sums the user
                // counts of unexpired VALID keys, and the first such key with a count of 0 returns
                // 0 (unrestricted) at once. Example: valid keys for 10 and 25 users plus an
                // expired 50-user key give 35.
                if (LicenseKeyList.Count == 0)
                {
                    return PMLicensingConstants.NumberOfMigrationsInEvalualitionVersion;
                }
                else
                {
                    uint iActiveLicensesCount = 0;
                    foreach (PMLicenseKey oLicKey in m_loLicenseKeys)
                    {
                        if (!oLicKey.IsExpired() && (oLicKey.Status & LicenseStatus.VALID) == LicenseStatus.VALID)
                        {
                            if (oLicKey.NumOfLicensedUsers == 0)
                            {
                                return 0; //unrestricted
                            }
                            else
                            {
                                iActiveLicensesCount += oLicKey.NumOfLicensedUsers;
                            }
                        }
                    }

                    return iActiveLicensesCount;
                }
            }
        }

        public PMLicenseTypeEnum HighestLicenseTypeAvailable
        {
            get
            {
                // Uninitialized is 0, the lowest value, so the first qualifying key always
                // replaces it. Keys are compared by numeric enum order, so a valid ASP (6) key and
                // a valid Licensed (7) key give Licensed.
                PMLicenseTypeEnum eLicType = PMLicenseTypeEnum.Uninitialized;

                bool bValidLicens = false;

                foreach (PMLicenseKey oLicKey in m_loLicenseKeys)
                {
                    //if key is expired, just skip it
                    if (oLicKey.IsExpired() == true)
                        continue;

                    //if key isn't valid, skip it.
                    if ((oLicKey.Status & LicenseStatus.VALID) != LicenseStatus.VALID)
                        continue;

                    bValidLicens = true;

                    if (oLicKey.PMLicenseType > eLicType)
                        eLicType = oLicKey.PMLicenseType;
                }

                // Evaluation is returned only when no keys are loaded at all and today is on or
                // before the seed date plus the evaluation days. If keys exist but none qualifies,
                // the result is ExpiredEvaluation whatever the date.
                if (bValidLicens == false)
                {
                    DateTime dtSeed = SecurityFunctions.ReadSeedInformation();
                    if (m_loLicenseKeys.Count == 0 && DateTime.Compare(DateTime.Today, dtSeed.AddDays(PMLicensingConstants.NumberOfDaysInEvalualitionVersion)) <= 0)
                    {
                        return PMLicenseTypeEnum.Evaluation;
                    }

                    return PMLicenseTypeEnum.ExpiredEvaluation;
                }

                return eLicType;
            }
        }

        public int DayOfEvaluation
        {
            get
            {
                // Gives whole days elapsed since the seed; TimeSpan.Days truncates, so a seed 3.5
                // days ago gives 3, and a seed in the future gives a negative value.
                DateTime dtSeed = SecurityFunctions.ReadSeedInformation();
                TimeSpan t = DateTime.Now.Subtract(dtSeed);
                return t.Days;
            }
        }

        #endregion public member functions

        #region license key management
        public PMLicensingComponent()
        {
            m_loLicenseKeys = new List<PMLicenseKey>();

            //lets read all the licenses we have
            string sSoftwareRegKey = PMLicensingConstants.LicenseKeyRegistryPathPrefix + @"pririvo\Profile Migrator";
            List<string> oLicenseKeys = new List<string>();

            try
            {
                // Any exception while reading is swallowed, and the loop below works on whatever
                // the list holds, possibly nothing.
                RegistryFunctions.ReadMultiSZRegistryString(false, sSoftwareRegKey, PMLicensingConstants.LicensingRegValue, oLicenseKeys);
            }
            catch
            {
                //ignore the error
            }

            //parse two elements - license files and the matching ban and expire status
            for (int i = 0; i < oLicenseKeys.Count; i++)
            {
                string sLicenseKey = oLicenseKeys[i];
                string sStatus = string.Empty;
                LicenseStatus licenseStatus = LicenseStatus.VALID;
                // The entry after a key is read as its status, while the last entry has no
                // successor and keeps the default VALID. Because i advances by one, every entry is
                // also tried as a key; entries that fail to parse throw from NewLicenseKey and are
                // skipped by the catch below.
                if (i + 1 < oLicenseKeys.Count)
                {
                    sStatus = oLicenseKeys[i + 1];
                    licenseStatus = MapRegistryDataToLicenseStatus(sStatus);
                }

                try
                {
                    // Each newly added key also triggers a full registry rewrite, so loading
                    // rewrites the stored value as it goes.
                    AddLicenseKey(sLicenseKey, licenseStatus);
                }
                catch
                {
                    //ignore when key can't be added
                }
            }
        }

        public void AddLicenseKey(string sLicenseKey, LicenseStatus nLicKeyStatus)
        {
            //check if license key is already in the list
            //if so, don't add it
            PMLicenseKey oKey = NewLicenseKey(sLicenseKey, nLicKeyStatus);
            // Parsing comes first, so an invalid key throws LicenseKeyException before the
            // duplicate check. Duplicates are matched by SerialNumber, not by key text, so a
            // different string with a known serial is ignored and nothing is written.
            if (m_loLicenseKeys.Exists(o => o.SerialNumber == oKey.SerialNumber) == false)
            {
                m_loLicenseKeys.Add(oKey);

                // Rewrites the whole stored value from the list so the registry matches memory.
                WriteLicenseKeyToRegistry();
            }
        }

        private static PMLicenseKey NewLicenseKey(string sLicenseKey, LicenseStatus nLicKeyStatus)
        {
            // Parses the key against the built-in public RSA key. Signature failures and format
            // failures both become the same LicenseKeyException carrying the key text; other
            // exceptions pass through unchanged.
            try
            {
                return new PMLicenseKey(sLicenseKey, PMLicensingConstants.PublicRSAKey, nLicKeyStatus);
            }
            catch (InvalidSignatureException)
            {
                throw new LicenseKeyException(HelperFunctions.FormatHelper(pririvo.Resources.Errors.LicenseKeyIsInvalid, sLicenseKey));
            }
            catch (InvalidLicenseKeyException)
            {
                throw new LicenseKeyException(HelperFunctions.FormatHelper(pririvo.Resources.Errors.LicenseKeyIsInvalid, sLicenseKey));
            }
        }

        public void WriteLicenseKeyToRegistry()
        {
            string sSoftwareRegKey = PMLicensingConstants.LicenseKeyRegistryPathPrefix + @"pririvo\Profile Migrator";
            // Builds the stored layout of each key followed by its status, in list order, which
            // the constructor reads back as pairs.
            List<string> oLicenseKeys = new List<string>();

            foreach (PMLicenseKey oLicKey in LicenseKeyList)
            {
                oLicenseKeys.Add(oLicKey.LicenseKey);
                // The REGISTERED flag is not stored; a status outside the mapped combinations
                // is written as UNKNOWN, so every key is followed by its status.
                string status = MapLicenseStatusToRegistryData(oLicKey.Status);
                if (!string.IsNullOrEmpty(status))
                {
                    oLicenseKeys.Add(status);
                }
            }

            // Replaces the whole value in one write. Any exception from the write reaches the
            // caller after the in-memory list has already changed.
            RegistryFunctions.WriteMultiSZValue(false, oLicenseKeys, sSoftwareRegKey, PMLicensingConstants.LicensingRegValue);
        }

        public void RemoveLicenseKey(string sLicenseKey)
        {
            //make sure the license key exists.

            if (m_loLicenseKeys.Exists(o => o.LicenseKey == sLicenseKey) == true)
            {
                // Matches by exact key text, not serial number. Only the first match is removed,
                // and an unknown key leaves both the list and the registry untouched.
                PMLicenseKey oFoundKey = m_loLicenseKeys.Find(o => o.LicenseKey == sLicenseKey);
                m_loLicenseKeys.Remove(oFoundKey);
                WriteLicenseKeyToRegistry();
            }
        }

        public void VerifyLicenseKey(string sLicenseKey)
        {
            //first check for duplicate
            PMLicenseKey oKey = NewLicenseKey(sLicenseKey, LicenseStatus.UNKNOWN);

            // The key is parsed with UNKNOWN status only for comparison and is never added.
            // Invalid text throws from NewLicenseKey, and a serial that is already loaded throws
            // LicenseKeyAlreadyEntered.
            if (m_loLicenseKeys.Exists(o => o.SerialNumber == oKey.SerialNumber) == true)
            {
                throw new LicenseKeyException(LicensingResources.LicenseKeyAlreadyEntered);
            }

            //now verify it matches if there is an already entered license key
            PMLicenseTypeEnum ePLTHighest = HighestLicenseTypeAvailable;
            // Only when a type above Evaluation is in effect must the new key match it exactly.
            // With a valid SystemIntegrator key loaded, a Licensed key is rejected, while under
            // Evaluation or ExpiredEvaluation any type passes.
            if (ePLTHighest > PMLicenseTypeEnum.Evaluation)
            {
                if (ePLTHighest != oKey.PMLicenseType)
                {
                    throw new LicenseKeyException(LicensingResources.LicenseKeyTypeMismatch);
                }
            }
        }

        /// <summary>
        /// Checks number of migrated or migrating users against number of licensed users.
        /// </summary>
        /// <param name="sADSecurityGroup">In this overloaded function this param is just to keep signature compatible</param>
        /// <param name="nCount">Number of migrated and migrating users</param>
        /// <returns>True if more users are migrated than licensed</returns>
        public bool DoesLicensingMismatchExist(string sADSecurityGroup, out int nCount)
        {
            // First we need the count of licensed users
            nCount = MigratedUsersCollection.Instance.NumberofMigratedAndMigratingUsers;

            // 0 = Unlimited licensing
            if (NumOfLicensedUsers > 0)
            {
                //check is over licensed
                if (nCount > NumOfLicensedUsers)
                {
                    // The check is strict: with 20 licensed users, a count of 20 passes and 21
                    // reports a mismatch. NumOfLicensedUsers is recomputed on each access.
                    return true;
                }
            }

            return false; // no licensing issue
        }

        public int MaxEvaluationDays()
        {
            // With no keys, returns the fixed evaluation length. Otherwise it returns the whole
            // days from the seed date to the expiry of the latest valid key, for example 365 for
            // an expiry 365 days after the seed, or 0 if no key qualifies.
            DateTime dtSeed = SecurityFunctions.ReadSeedInformation();

            //if we're evaluating, look at number of days from original run
            if (LicenseKeyList.Count == 0)
            {
                return PMLicensingConstants.NumberOfDaysInEvalualitionVersion;
            }
            else
            {
                PMLicenseKey oLatest = GetLatestValidLicense();
                if (oLatest == null)
                    return 0;
                else
                    return (oLatest.ExpirationDate.Subtract(dtSeed)).Days;
            }
        }

        public int EvaluationDaysLeft()
        {
            //if we're evaluating, look at number of days from original run, else, run of latest key
            DateTime dtDueDate;
            if (LicenseKeyList.Count == 0)
            {
                dtDueDate = SecurityFunctions.ReadSeedInformation();
                dtDueDate = dtDueDate.AddDays(PMLicensingConstants.NumberOfDaysInEvalualitionVersion);
                // Math.Max clamps a past due date to 0, and Days truncates, so 2 days 20 hours
                // left gives 2.
                return Math.Max(0,((dtDueDate.Subtract(DateTime.Now)).Days));
            }
            else
            {
                // With keys loaded, counts down to the latest valid key's expiry instead of the
                // evaluation end; no qualifying key gives 0.
                PMLicenseKey oLatest = GetLatestValidLicense();
                if (oLatest == null)
                    return 0;
                else
                    return Math.Max(0,((oLatest.ExpirationDate.Subtract(DateTime.Now)).Days));
            }
        }

        public PMLicenseKey GetLatestValidLicense()
        {
            PMLicenseKey oLatestKey = null;
            foreach (PMLicenseKey oKey in LicenseKeyList)
            {
                // Keeps the qualifying key with the strictly latest ExpirationDate, so on a tie
                // the key earlier in the list wins. Returns null when no key is both unexpired and
                // VALID.
                if ((oLatestKey == null || oLatestKey.ExpirationDate < oKey.ExpirationDate) &&
                    (oKey.IsExpired() == false && (oKey.Status & LicenseStatus.VALID) == LicenseStatus.VALID))
                {
                    oLatestKey = oKey;
                }
            }

            return oLatestKey;
        }

        public bool IsLicenseKeyPresent(string sGuid)
        {
            foreach (PMLicenseKey oKey in LicenseKeyList)
            {
                // Compares sGuid with each SerialNumber using ordinal, case-sensitive string
                // equality.
                if (oKey.SerialNumber == sGuid)
                    return true;
            }

            return false;
        }

        private string MapLicenseStatusToRegistryData(LicenseStatus Status)
        {
            // Each case covers a base status with and without REGISTERED. The returned literals
            // equal the RegistryLicensingStatusStrings constants, so
            // MapRegistryDataToLicenseStatus reads them back as the base status.
            switch (Status)
            {
                case LicenseStatus.UNINITIALIZED:
                case LicenseStatus.UNINITIALIZED | LicenseStatus.REGISTERED:
                    return "556E696E697461696C7A6564";
                case LicenseStatus.VALID:
                case LicenseStatus.VALID | LicenseStatus.REGISTERED:
                    return "56616C6964";
                case LicenseStatus.DEACTIVATED:
                case LicenseStatus.DEACTIVATED | LicenseStatus.REGISTERED:
                    return "4465616374697661746564";
                case LicenseStatus.BANNED:
                case LicenseStatus.BANNED | LicenseStatus.REGISTERED:
                    return "42616E6E6564";
                case LicenseStatus.EXPIRED:
                case LicenseStatus.EXPIRED | LicenseStatus.REGISTERED:
                    return "45787069726564";
                case LicenseStatus.UNKNOWN:
                case LicenseStatus.UNKNOWN | LicenseStatus.REGISTERED:
                    return "556E6B6E6F776E";
                default:
                    return RegistryLicensingStatusStrings.Unknown;
            }
        }

        private LicenseStatus MapRegistryDataToLicenseStatus(string RegistryData)
        {
            // Unrecognised text falls to default and becomes UNKNOWN, the same as the stored
            // Unknown string; a null string also reaches default.
            switch (RegistryData)
            {
                case RegistryLicensingStatusStrings.Uninitialized:
                    return LicenseStatus.UNINITIALIZED;
                case RegistryLicensingStatusStrings.Valid:
                    return LicenseStatus.VALID;
                case RegistryLicensingStatusStrings.Deactivated:
                    return LicenseStatus.DEACTIVATED;
                case RegistryLicensingStatusStrings.Banned:
                    return LicenseStatus.BANNED;
                case RegistryLicensingStatusStrings.Expired:
                    return LicenseStatus.EXPIRED;
                case RegistryLicensingStatusStrings.Unknown:
                    return LicenseStatus.UNKNOWN;
                default:
                    return LicenseStatus.UNKNOWN;
            }
        }
        #endregion license key management
    }

    #region supporting types
    /// <summary>
    /// Numeric order matters: HighestLicenseTypeAvailable takes the largest value, and
    /// VerifyLicenseKey treats anything above Evaluation (3) as a type new keys must match.
    /// </summary>
    public enum PMLicenseTypeEnum
    {
        Uninitialized = 0,
        Unsupported = 1,
        ExpiredEvaluation = 2,
        Evaluation = 3,
        EvaluationWithKey = 4,
        SystemIntegrator = 5,
        ASP = 6,
        Licensed = 7,
        OEM = 8
    }

    /// <summary>
    /// Status strings stored after each key. They must stay identical to the literals in
    /// MapLicenseStatusToRegistryData, or stored statuses read back as UNKNOWN.
    /// </summary>
    public static class RegistryLicensingStatusStrings
    {
        public const string Uninitialized = "556E696E697461696C7A6564";
        public const string Valid = "56616C6964";
        public const string Deactivated = "4465616374697661746564";
        public const string Banned = "42616E6E6564";
        public const string Expired = "45787069726564";
        public const string Unknown = "556E6B6E6F776E";
    }
    
    /// <summary>
    /// Product identifiers grouped by license type. As const fields, they are copied into any
    /// assembly that references them at compile time.
    /// </summary>
    public static class PririvoLicenseKeyProductIDs
    {
        public const uint Evaluation = 300385959;
        public const uint Licensed = 300380201;
        public const uint ASP = 300385958;
        public const uint SystemIntegrator = 300385960;
        public const uint OEM = 300385961;
    }
    #endregion supporting types
}
