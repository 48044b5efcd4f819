using System;

namespace pririvo.Licensing
{
    public static class LicensingConstants
    {
        /// <summary>
        /// The largest signed 32-bit Unix time stamp (2038-01-19 03:14:07); a key expiring then
        /// never expires.
        /// </summary>
        public static readonly DateTime MaxUnixTimeStampDateTime = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(int.MaxValue);
    }
}
