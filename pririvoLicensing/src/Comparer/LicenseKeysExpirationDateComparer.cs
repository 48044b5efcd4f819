using System.Collections.Generic;

namespace pririvo.Licensing.Comparer
{
    /// <summary>
    /// This class is used to compare a license keys date
    /// </summary>
    public class LicenseKeysExpirationDateComparer : IComparer<PMLicenseKey>
    {
        /// <summary>
        /// Orders keys by ascending expiration date so the earliest-expiring key comes first and
        /// keys without expiry come last. Both keys must be non-null.
        /// </summary>
        int IComparer<PMLicenseKey>.Compare(PMLicenseKey oLeftLicenseKey, PMLicenseKey oRightLicenseKey)
        {
            if (oLeftLicenseKey.ExpirationDate < oRightLicenseKey.ExpirationDate)
            {
                return -1;
            }
            else if (oLeftLicenseKey.ExpirationDate > oRightLicenseKey.ExpirationDate)
            {
                return 1;
            }
            else
            {
                return 0;  // No difference
            }
        }
    }


}
