/*
 * Holds one pairing of a license serial number string with a user name, and can produce a new
 * entry whose two fields are set from each field's own Clone result.
 */
using System;

namespace pririvo.Licensing
{
    /// <summary>
    /// Data host for the migrated user list
    /// </summary>
    public class LicenseFileEntry : ICloneable
    {
        public string _licenseGUID;
        public string _username;

        public LicenseFileEntry()
        {
        }
        public LicenseFileEntry(string sLicenseGUID, string sUsername)
        {
            _licenseGUID = sLicenseGUID;
            _username = sUsername;
        }


        public object Clone()
        {
            LicenseFileEntry retrunObject = new LicenseFileEntry();
            // Clone is called on both fields, so an entry made with the empty constructor, which
            // leaves both fields null, throws here.
            retrunObject._username = _username.Clone() as string;
            retrunObject._licenseGUID = _licenseGUID.Clone() as string;
            return retrunObject;
        }
    }
}
