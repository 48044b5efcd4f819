using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace pririvo.Licensing
{
    /// <summary>
    /// A signed license key. The key text is Base64 of the UTF-8 field text
    /// "SerialNumber|ProductID|NumberOfLicensedUsers|ExpirationUnixTimeStamp|NFR|RegistrationName|"
    /// (GUID, decimal numbers, NFR as 0 or 1) followed directly by the RSA PKCS#1 v1.5 SHA-256
    /// signature of that field text, as long as the public key's modulus.
    /// </summary>
    public class PririvoLicenseKey
    {
        public string LicenseKey { get; private set; }
        public Guid SerialNumber { get; private set; }
        public uint ProductID { get; private set; }
        /// <summary>
        /// 0 means unlimited.
        /// </summary>
        public uint NumberOfLicensedUsers { get; private set; }
        public DateTime ExpirationDate { get; private set; }
        public bool NFRLicense { get; private set; }
        public string RegistrationName { get; private set; }
        public LicenseStatus Status { get; set; }

        public PririvoLicenseKey()
        {
        }

        public PririvoLicenseKey(string key, string publicRsaXml)
        {
            byte[] aData;
            byte[] aSignature;
            string[] asFields;

            using (RSACryptoServiceProvider oRsa = new RSACryptoServiceProvider())
            {
                oRsa.FromXmlString(publicRsaXml);
                int nSignatureLength = oRsa.KeySize / 8;
                try
                {
                    byte[] aKey = Convert.FromBase64String(key);
                    aData = new byte[aKey.Length - nSignatureLength];
                    aSignature = new byte[nSignatureLength];
                    Array.Copy(aKey, aData, aData.Length);
                    Array.Copy(aKey, aData.Length, aSignature, 0, nSignatureLength);

                    asFields = Encoding.UTF8.GetString(aData).Split('|');
                    if (asFields.Length != 7 || asFields[6].Length != 0)
                        throw new FormatException();

                    SerialNumber = new Guid(asFields[0]);
                    ProductID = uint.Parse(asFields[1], CultureInfo.InvariantCulture);
                    NumberOfLicensedUsers = uint.Parse(asFields[2], CultureInfo.InvariantCulture);
                    ExpirationDate = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(uint.Parse(asFields[3], CultureInfo.InvariantCulture));
                    NFRLicense = asFields[4] == "1";
                    RegistrationName = asFields[5];
                }
                catch (Exception e)
                {
                    if (!(e is FormatException || e is OverflowException || e is ArgumentException))
                        throw;
                    throw new InvalidLicenseKeyException(key, e);
                }

                if (!oRsa.VerifyData(aData, "SHA256", aSignature))
                    throw new InvalidSignatureException(key);
            }

            LicenseKey = key;
        }
    }
}
