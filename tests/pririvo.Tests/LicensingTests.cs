using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;
using pririvo.CoreFunctions;
using pririvo.CustomExceptions;
using pririvo.Licensing;
using Xunit;

namespace pririvo.Tests
{
    // PMLicensingComponent and MigratedUsersCollection are singletons over the emulated registry:
    // these tests run one after another and remove what they write.
    [Collection("Registry")]
    public class LicensingTests : IDisposable
    {
        private const string sRegPath = @"Software\pririvo\Profile Migrator";

        public LicensingTests()
        {
            Dispose();
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(sRegPath, false);
            Registry.CurrentUser.DeleteSubKeyTree(sRegPath, false);
            MigratedUsersCollection.Instance.MigratedUsers = new List<LicenseFileEntry>();
            MigratedUsersCollection.Instance.ClearMigratingUsers();
        }

        private static void WriteSeed(DateTime dtSeed)
        {
            RegistryFunctions.WriteStringValueEx(false, sRegPath, "CredentialsSeed", dtSeed.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), RegistryValueKind.Binary, true);
        }

        [Fact]
        public void EvaluationRunsThirtyDaysFromRegistration()
        {
            // Never registered: no seed, so the evaluation counts as expired.
            Assert.Equal(PMLicenseTypeEnum.ExpiredEvaluation, new PMLicensingComponent().HighestLicenseTypeAvailable);

            SecurityFunctions.FirstStart(true);
            PMLicensingComponent oLicensing = new PMLicensingComponent();
            Assert.Equal(3u, oLicensing.NumOfLicensedUsers);
            Assert.Equal(PMLicenseTypeEnum.Evaluation, oLicensing.HighestLicenseTypeAvailable);
            Assert.Equal(29, oLicensing.EvaluationDaysLeft());

            WriteSeed(DateTime.Now.AddDays(-10));
            Assert.Equal(19, oLicensing.EvaluationDaysLeft());

            WriteSeed(DateTime.Now.AddDays(-31));
            Assert.Equal(PMLicenseTypeEnum.ExpiredEvaluation, oLicensing.HighestLicenseTypeAvailable);
            Assert.Equal(0, oLicensing.EvaluationDaysLeft());
        }

        [Fact]
        public void MalformedOrWronglySignedKeysAreRefused()
        {
            string sPublicKey = "<RSAKeyValue><Modulus>lhnZjQ2bTFhOC9aRrB6x/auOGqw+0tYKYSR3Ammi43FfO59PxgiDC9LwpUnD8aKlEmWkGR9hCyWROy/21Q37cw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            byte[] aFields = Encoding.UTF8.GetBytes(Guid.NewGuid() + "|300380201|10|2000000000|0|Test|");
            byte[] aKey = new byte[aFields.Length + 64];
            aFields.CopyTo(aKey, 0);
            string sWrongSignature = Convert.ToBase64String(aKey);

            Assert.Throws<InvalidLicenseKeyException>(() => new PririvoLicenseKey("not a key", sPublicKey));
            Assert.Throws<InvalidLicenseKeyException>(() => new PririvoLicenseKey(Convert.ToBase64String(new byte[70]), sPublicKey));
            Assert.Throws<InvalidSignatureException>(() => new PririvoLicenseKey(sWrongSignature, sPublicKey));

            PMLicensingComponent oLicensing = new PMLicensingComponent();
            Assert.Contains("not a key", Assert.Throws<LicenseKeyException>(() => oLicensing.AddLicenseKey("not a key", LicenseStatus.VALID)).Message);
            Assert.Throws<LicenseKeyException>(() => oLicensing.VerifyLicenseKey(sWrongSignature));
            Assert.Empty(oLicensing.LicenseKeyList);
            Assert.Null(Registry.LocalMachine.OpenSubKey(sRegPath)?.GetValue(PMLicensingConstants.LicensingRegValue));
        }

        [Fact]
        public void MigratedUsersCountAgainstTheEvaluationLimitAndPersist()
        {
            MigratedUsersCollection oUsers = PMLicensingComponent.MigratedUsers;
            List<PMLicenseKey> loKeys = new List<PMLicenseKey>();
            oUsers.AddMigratingUser("DOM,u1", loKeys);
            oUsers.AddMigratedUser("DOM,u1", loKeys);
            oUsers.AddMigratedUser("DOM,u1", loKeys);
            oUsers.AddMigratingUser("DOM,u2", loKeys);
            oUsers.AddMigratedUser("DOM,u3", loKeys);
            Assert.Equal(3, oUsers.NumberofMigratedAndMigratingUsers);
            Assert.Equal(string.Empty, oUsers.MigratedUsers[0]._licenseGUID);

            int nCount;
            PMLicensingComponent oLicensing = new PMLicensingComponent();
            Assert.False(oLicensing.DoesLicensingMismatchExist(null, out nCount));
            oUsers.AddMigratingUser("DOM,u4", loKeys);
            Assert.True(oLicensing.DoesLicensingMismatchExist(null, out nCount));
            Assert.Equal(4, nCount);

            // A user bound to a key no longer present is released when the file is read back.
            string sDir = Path.Combine(Path.GetTempPath(), "pririvoLic" + Guid.NewGuid().ToString("N"));
            string sFile = Path.Combine(sDir, "MigratedUsers.xml");
            try
            {
                oUsers.MigratedUsers.Add(new LicenseFileEntry(Guid.NewGuid().ToString(), "DOM,u5"));
                MigratedUsersCollectionSerializer.SerializeObject(sDir, sFile);
                oUsers.MigratedUsers = new List<LicenseFileEntry>();
                Assert.True(MigratedUsersCollectionSerializer.DeSerializeObject(sDir, sFile, loKeys));
                Assert.Equal(new[] { "DOM,u1", "DOM,u3" }, oUsers.MigratedUsers.ConvertAll(o => o._username));
            }
            finally
            {
                Directory.Delete(sDir, true);
            }
        }

        [Fact]
        public void CachedCredentialsRoundTripAndAreRemoved()
        {
            string sUser, sPassword;
            UserDataStorage.CacheUserCredentials("jdoe", "secret");
            UserDataStorage.GetUserCredentials(out sUser, out sPassword);
            Assert.Equal(new[] { "jdoe", "secret" }, new[] { sUser, sPassword });

            // Data that cannot be decrypted reads as empty.
            Registry.SetValue(@"HKEY_CURRENT_USER\" + sRegPath, "CachedCredentials0", new byte[] { 1, 2, 3 });
            UserDataStorage.GetUserCredentials(out sUser, out sPassword);
            Assert.Equal(string.Empty, sUser);

            UserDataStorage.RemoveCachedCredentials();
            UserDataStorage.GetUserCredentials(out sUser, out sPassword);
            Assert.Equal(new[] { "", "" }, new[] { sUser, sPassword });
        }
    }
}
