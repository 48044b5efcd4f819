using System;
using System.Diagnostics.CodeAnalysis;
using pririvo.CoreFunctions;
using pririvo.CustomExceptions; // Keys Exception
using pririvo.Resources;
using System.Globalization;

namespace pririvo.Licensing
{
    [ SuppressMessage( "Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses" ) ]
    public class PMLicenseKey : PririvoLicenseKey
    {
        #region Public Members

        /// <summary>
        /// Gets the NFR status of the license key as a YES/NO formatted string
        /// </summary>
        public string NFR
        {
            // Returns an empty string, not a "no" text, when the key is not NFR.
            get
            {
                if (NFRLicense == true)
                    return LicensingResources.Yes;
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Gets the Serial Number part (or GUID) from the license key  as a string
        /// </summary>
        public string SerialNumber
        {
            // Hides the base SerialNumber to expose it as a string. LicenseFileEntry._licenseGUID
            // values are matched against this string.
            get
            {
                return base.SerialNumber.ToString();
            }
        }

        /// <summary>
        /// Gets the Product Type of the license key (PMLicenseTypeEnum)
        /// </summary>
        public PMLicenseTypeEnum PMLicenseType
        {
            get
            {
                return PMLicenseTypes.MapProductIDToLicenceType(ProductID);
            }
        }

        public uint NumOfLicensedUsers
        {
            get
            {
                return NumberOfLicensedUsers;
            }
        }

        public string ExpirationDateString
        {
            get
            {
                // The maximum Unix timestamp date marks a key without expiry, and such a key is
                // shown with an empty date.
                if (ExpirationDate == LicensingConstants.MaxUnixTimeStampDateTime)
                {
                    return string.Empty;
                }
                else
                {
                    return ExpirationDate.ToString("d", CultureInfo.CurrentCulture);
                }
            }
        }
        
        public string NumOfLicensedUsersString
        {
            get
            {
                // Zero licensed users means unlimited. GetAvailableLicense treats zero the same
                // way.
                if (NumOfLicensedUsers != 0)
                {
                    return NumOfLicensedUsers.ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    return LicensingResources.UnlimitedNumOfUsers;
                }
            }
        }

        public string LicenseTypeString
        {
            get
            {
                switch (PMLicenseType)
                {
                    case PMLicenseTypeEnum.ExpiredEvaluation:
                        return LicensingResources.ExpiredEvaluationText;
                    case PMLicenseTypeEnum.EvaluationWithKey:
                        return LicensingResources.EvaluationText;
                    case PMLicenseTypeEnum.Licensed:
                        return LicensingResources.LicensedText;
                    case PMLicenseTypeEnum.ASP:
                        return LicensingResources.ASPText;
                    case PMLicenseTypeEnum.SystemIntegrator:
                        return LicensingResources.SystemIntegratorText;
                    case PMLicenseTypeEnum.OEM:
                        return LicensingResources.OEMText;
                    default:
                        return LicensingResources.UnknownLicenseTypeText;
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Construct a new PMLicenseKey object using the provided licence key and public RSA key.
        /// Args:
        ///    key - text representation of the license key. (cannot be null or empty and should be valid)
        ///    publicRSAkey - a string containing the public RSA key (cannot be null or empty)
        /// </summary>
        /// <param name="sLicenseKey">Text representation of the license key. (cannot be null or empty and should be valid)</param>
        public PMLicenseKey(string sLicenseKey, string sPublicRSAKey, LicenseStatus nLicKeyStatus) : base(sLicenseKey, sPublicRSAKey)
        {
            if (sLicenseKey == null)
                throw new ArgumentNullException("sLicenseKey");

            if (sPublicRSAKey == null)
                throw new ArgumentNullException("sPublicRSAKey");


            // Do we support this Product ID? CheckIf it is valid
            if ((PMLicenseTypes.MapProductIDToLicenceType(ProductID) == PMLicenseTypeEnum.Unsupported) ||
                (PMLicenseTypes.MapProductIDToLicenceType(ProductID) == PMLicenseTypeEnum.Uninitialized ) ||
                (PMLicenseTypes.MapProductIDToLicenceType(ProductID) == PMLicenseTypeEnum.OEM))
            {
                throw new LicenseKeyException(HelperFunctions.FormatHelper(Errors.LicenseKeyNotForThisProduct, base.LicenseKey));
            }

            // An expired key always gets ExpiredLicense, overriding the status passed in.
            // GetAvailableLicense only hands out keys with VALID.
            if (IsExpired() == false)
            {
                Status = nLicKeyStatus;
            }
            else
            {
                Status = LicenseStatus.EXPIRED;
            }

        }

        /// <summary>
        /// Construct an empty PMLicenseKey object.
        /// </summary>
        private PMLicenseKey():base()
        {
        }

        /// <summary>
        /// this method checks if a key is expired by comparing its expiration date with today.
        /// </summary>
        public bool IsExpired()
        {
            // Compares against midnight of today, so a key whose ExpirationDate falls on today
            // still counts as valid. It counts as expired from the next day.
            if (DateTime.Compare(DateTime.Today, ExpirationDate) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }

}
