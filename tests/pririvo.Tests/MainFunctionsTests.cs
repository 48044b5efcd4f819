using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using pririvo.CoreFunctions;
using pririvo.MainFunctions;
using Xunit;

namespace pririvo.Tests
{
    // The copy test of registry keys writes to the emulated HKEY_USERS, hence the shared collection.
    [Collection("Registry")]
    public class MainFunctionsTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "pririvoMain" + Guid.NewGuid().ToString("N"));
        private const string sRegRoot = "pririvoMainTests";

        public MainFunctionsTests()
        {
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
            Registry.Users.DeleteSubKeyTree(sRegRoot, false);
        }

        private const string sAcs = @"<?xml version=""1.0"" encoding=""utf-8""?>
<ApplicationConfigurationSetDefinitions>
  <ApplicationConfigurationSet Name=""TestApp"" GUID=""{7A1B2C3D-0000-4000-8000-000000000001}"">
    <Header>
      <CreationDate>2026-12-14</CreationDate>
      <ACSFormatVersion>1.0.1</ACSFormatVersion>
      <ProductVendor>pririvo</ProductVendor>
      <SupportedApplicationVersions>
        <Version Name=""App 2""><VersionIndex>2</VersionIndex><Condition>RegKeyExists(""Software\App\2"")</Condition></Version>
        <Version Name=""App 1""><VersionIndex>1</VersionIndex><Condition>{0}</Condition></Version>
      </SupportedApplicationVersions>
    </Header>
    <Body>
      <Object Name=""Settings"" GUID=""{7A1B2C3D-0000-4000-8000-000000000002}"">
        <Version Type=""{1}"">
          <AppliesTo><AppVersion>App 2</AppVersion></AppliesTo>
          <AppliesTo><AppVersion>App 1</AppVersion></AppliesTo>
          <Parent>:acs_appdata:</Parent><Name>App</Name><Recurse/>
          <Exclude>
            <Container><Parent/><Name>Cache</Name><Recurse/>
              <Include><Container><Parent/><Name>Keep</Name></Container></Include>
            </Container>
            <Object><Parent/><Name>lock.tmp</Name></Object>
          </Exclude>
        </Version>
      </Object>
      <Object Name=""Ini"" GUID=""{7A1B2C3D-0000-4000-8000-000000000003}"">
        <Version Type=""File""><AppliesTo><AppVersion>App 1</AppVersion></AppliesTo><Parent>:acs_appdata:\App</Parent><Name>app.ini</Name></Version>
      </Object>
      <Object Name=""Key"" GUID=""{7A1B2C3D-0000-4000-8000-000000000004}"">
        <Version Type=""RegistryKey""><AppliesTo><AppVersion>App 2</AppVersion></AppliesTo><AppliesTo><AppVersion>App 1</AppVersion></AppliesTo>
          <Parent>Software</Parent><Name>App</Name><CreateWhenNotInSource/></Version>
      </Object>
      <Object Name=""Value"" GUID=""{7A1B2C3D-0000-4000-8000-000000000005}"">
        <Version Type=""RegistryValue""><AppliesTo><AppVersion>App 2</AppVersion></AppliesTo>
          <Parent>Software\App</Parent><Name>Size</Name><Type>REG_DWORD</Type><CreateAlways/><Data>5</Data></Version>
      </Object>
    </Body>
  </ApplicationConfigurationSet>
</ApplicationConfigurationSetDefinitions>";

        private string WriteAcs(string sName, string sCondition, string sDirType)
        {
            string sFile = Path.Combine(m_sDir, sName);
            File.WriteAllText(sFile, sAcs.Replace("{0}", sCondition).Replace("{1}", sDirType));
            return sFile;
        }

        private static T Version<T>(ACSDefinition oDef, string sObject) where T : ACSVersionData
        {
            return (T)oDef.m_lACSObjects.Single(o => o.m_sName == sObject).m_lVersionData[0];
        }

        [Fact]
        public void AcsFileLoadsValidatesAndSurvivesSaving()
        {
            ACSCollection oCollection = new ACSCollection();
            ACSDefinition oDef = oCollection.LoadACSFile(WriteAcs("app.acsx", @"DirExists("":acs_appdata:\App"")", "Directory"));
            Assert.Empty(oCollection.ValidateDefinition());
            Assert.Equal(4, oDef.m_lACSObjects.Count);
            Assert.True(oDef.ContainsVersion("app 1"));
            Assert.Equal(ConstCommons.SrcTrgtCompareResult.Identical, oDef.DoesObjectExist(@"Software\App", "Size", false, FileRegTypes.RegistryValue));
            Assert.Equal(ConstCommons.SrcTrgtCompareResult.Different, oDef.DoesObjectExist(@"Software\App", "Other", false, FileRegTypes.RegistryValue));

            string sSaved = Path.Combine(m_sDir, "saved.acsx");
            oCollection.SaveACSFile(sSaved);
            ACSDefinition oReloaded = new ACSCollection().LoadACSFile(sSaved);

            ACSContainerVersionData oDir = Version<ACSContainerVersionData>(oReloaded, "Settings");
            Assert.Equal(new[] { "App 2", "App 1" }, oDir.m_lAppliedVersion.Select(o => o.m_sAppVer));
            Assert.True(oDir.m_bRecurse);
            Assert.Equal(2, oDir.m_oInclExcl.m_loSubItems.Count);
            Assert.Equal(InExResult.Included, oDir.m_oInclExcl.IsExcludedWrapper(@":acs_appdata:\App\Cache", "Keep", FileRegTypes.FileSystemDirectory));
            ACSContainerVersionData oKey = Version<ACSContainerVersionData>(oReloaded, "Key");
            Assert.Equal(new[] { "App 2", "App 1" }, oKey.m_lAppliedVersion.Select(o => o.m_sAppVer));
            Assert.Equal(CreationFlags.CreateWhenNotInSource, oKey.m_nCreationFlag);
            Assert.Equal(CreationFlags.CreateWhenNotInSource, ((ACSContainerVersionData)oKey.Clone()).m_nCreationFlag);
            ACSRegistryValueVersionData oValue = Version<ACSRegistryValueVersionData>(oReloaded, "Value");
            Assert.Equal(CreationFlags.CreateAlways, oValue.m_nCreationFlag);
            Assert.Equal(RegValueType.ACSRegDword, oValue.m_nValueType);

            // A definition saved through a collection that holds none is written all the same.
            new ACSCollection().SaveACSFile(oReloaded, m_sDir);
            Assert.Equal(4, new ACSCollection().LoadACSFile(Path.Combine(m_sDir, oReloaded.m_sGUID + ".acsx")).m_lACSObjects.Count);

            // Errors: an unknown object type and a condition outside the syntax.
            Assert.Throws<InvalidDataException>(() => new ACSCollection().LoadACSFile(WriteAcs("type.acsx", @"DirExists("":acs_appdata:\App"")", "Shortcut")));
            Assert.Throws<InvalidDataException>(() => new ACSCollection().LoadACSFile(WriteAcs("cond.acsx", @"DirExists(:acs_appdata:\App)", "Directory")));
        }

        // Container "AppData\App": Cache excluded with all below it except Cache\Keep (included,
        // without recursion); Temp excluded without recursion; Logs\old.log excluded.
        private static ACSContainerVersionData BuildExcludes()
        {
            ACSContainerVersionData oVer = new ACSContainerVersionData();
            oVer.m_sParent = "AppData";
            oVer.m_sName = "App";
            oVer.m_bRecurse = true;
            const FileRegTypes eDir = FileRegTypes.FileSystem | FileRegTypes.FileSystemDirectory;
            InclExclEntry oCache = new InclExclEntry("", "Cache", oVer.FullPath, eDir, true, false, true);
            oCache.m_oInclExclEntries.AddInclExclEntry(new InclExclEntry("", "Keep", oCache.m_sDisplayFullPath, eDir, false, true, true));
            oVer.m_oInclExcl.AddInclExclEntry(oCache);
            oVer.m_oInclExcl.AddInclExclEntry(new InclExclEntry("", "Temp", oVer.FullPath, eDir, false, false, true));
            oVer.m_oInclExcl.AddInclExclEntry(new InclExclEntry("Logs", "old.log", oVer.FullPath, FileRegTypes.FileSystem | FileRegTypes.FileSystemFile, false, false, false));
            return oVer;
        }

        [Fact]
        public void ExcludesAndNestedIncludesDecideByPathAndRecursion()
        {
            InclExclWrapper oRules = BuildExcludes().m_oInclExcl;
            const FileRegTypes eDir = FileRegTypes.FileSystemDirectory, eFile = FileRegTypes.FileSystemFile;

            Assert.Equal(InExResult.ExcludedWithIncludedSubItems, oRules.IsExcludedWrapper(@"AppData\App", "cache", eDir));
            Assert.Equal(InExResult.Excluded, oRules.IsExcludedWrapper(@"AppData\App\Cache", "x.dat", eFile));
            Assert.Equal(InExResult.Excluded, oRules.IsExcludedWrapper(@"AppData\App\Cache\Other", "y.dat", eFile));
            Assert.Equal(InExResult.Included, oRules.IsExcludedWrapper(@"AppData\App\Cache", "Keep", eDir));
            Assert.Equal(InExResult.Included, oRules.IsExcludedWrapper(@"AppData\App\Cache\Keep", "a.txt", eFile));
            Assert.Equal(InExResult.NoRecurse, oRules.IsExcludedWrapper(@"AppData\App\Cache\Keep", "Sub", eDir));

            Assert.Equal(InExResult.Excluded, oRules.IsExcludedWrapper(@"AppData\App", "Temp", eDir));
            Assert.Equal(InExResult.Excluded, oRules.IsExcludedWrapper(@"AppData\App\Temp", "t.txt", eFile));
            Assert.Equal(InExResult.NoRecurse, oRules.IsExcludedWrapper(@"AppData\App\Temp", "Sub", eDir));

            Assert.Equal(InExResult.Excluded, oRules.IsExcludedWrapper(@"AppData\App\Logs", "OLD.log", eFile));
            Assert.Equal(InExResult.Included, oRules.IsExcludedWrapper(@"AppData\App\Logs", "old.log", eDir));
            Assert.Equal(InExResult.Included, oRules.IsExcludedWrapper(@"AppData\App", "Data", eDir));
            Assert.Throws<ArgumentException>(() => oRules.IsExcludedWrapper(@"AppData\App", "Data", FileRegTypes.None));
        }

        [Fact]
        public void ProjectFileKeepsSourcesTargetAndAcsConfigs()
        {
            MigrationProjectSettings oProject = new MigrationProjectSettings();
            oProject.SourceProfileProperties.AddSourceItem(new SourceItemWrapper(SourceItemType.Share, @"\\srv\profiles"));
            oProject.SourceProfileProperties.AddSourceItem(new SourceItemWrapper(SourceItemType.OU, "LDAP://OU=Staff,DC=example,DC=com", true));
            oProject.TargetProfileProperties.TargetPath = @"\\srv\new";
            oProject.TargetProfileProperties.ConflictHandling = ConstProfiles.ConflictHandling.Rename;
            oProject.TargetProfileProperties.Bitness = ConstCommons.Bitness.x86;
            oProject.TargetProfileProperties.ProfileType = ConstProfiles.ProfileType.Roaming;
            ACSMigrationConfig oConfig = new ACSMigrationConfig();
            oConfig.m_sACSGUID = "{7a1b2c3d-0000-4000-8000-000000000001}";
            oConfig.SrcVerNames.AddRange(new[] { "App 2", "App 1" });
            oConfig.m_sTrgtVerName = "App 2";
            oProject.ACSConfigs.Add(oConfig);
            string sFile = Path.Combine(m_sDir, "project.pmmp");
            oProject.SaveProjectFile(sFile);

            MigrationProjectSettings oLoaded = new MigrationProjectSettings();
            oLoaded.LoadProjectFile(sFile);
            Assert.Equal(new[] { "OU", "Share" }, oLoaded.SourceProfileProperties.GetSourceItems().Select(o => o.ItemType.ToString()).OrderBy(o => o));
            Assert.True(oLoaded.SourceProfileProperties.GetSourceItems().Single(o => o.ItemType == SourceItemType.OU).UseRDSPath);
            Assert.Equal(@"\\srv\new", oLoaded.TargetProfileProperties.TargetPath);
            Assert.Equal(ConstProfiles.ConflictHandling.Rename, oLoaded.TargetProfileProperties.ConflictHandling);
            Assert.Equal(ConstCommons.Bitness.x86, oLoaded.TargetProfileProperties.Bitness);
            Assert.Equal(ConstProfiles.ProfileType.Roaming, oLoaded.TargetProfileProperties.ProfileType);
            ACSMigrationConfig oLoadedConfig = oLoaded.ACSConfigs.Single();
            Assert.Equal(new[] { "App 2", "App 1" }, oLoadedConfig.SrcVerNames);
            Assert.Equal(ConstAppSettings.AppVersion.defined, oLoadedConfig.m_eTrgtVersion);
            Assert.Equal(ConstCommons.Bitness.x64, oLoadedConfig.m_eTrgtBitness);
        }

        [Fact]
        public void CopyDirectoryLeavesOutExcludedFolder()
        {
            string sSrc = Path.Combine(m_sDir, "src"), sTrgt = Path.Combine(m_sDir, "trgt");
            foreach (string sFile in new[] { @"App/a.txt", @"App/Cache/c.dat", @"App/Cache/Keep/k.txt", @"App/Temp/t.txt", @"App/Data/Deep/d.txt" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(sSrc, "AppData", sFile)));
                File.WriteAllText(Path.Combine(sSrc, "AppData", sFile), sFile);
            }

            FileSystemRoutines.CopyDirectory(@"AppData\App", @"AppData\App", @"AppData\App", @"AppData\App", sSrc, sTrgt, BuildExcludes(), BuildExcludes());

            string sApp = Path.Combine(sTrgt, "AppData", "App");
            Assert.Equal(new[] { "Cache/Keep/k.txt", "Data/Deep/d.txt", "a.txt" },
                Directory.GetFiles(sApp, "*", SearchOption.AllDirectories).Select(s => s.Substring(sApp.Length + 1).Replace('\\', '/')).OrderBy(s => s, StringComparer.Ordinal));
            Assert.Equal("App/a.txt", File.ReadAllText(Path.Combine(sApp, "a.txt")));
        }

        [Fact]
        public void CopyKeyCopiesKeyButExcludedValue()
        {
            using (RegistryKey oKey = Registry.Users.CreateSubKey(sRegRoot + @"\src\Software\App\Sub"))
            {
                oKey.SetValue("Deep", 7, RegistryValueKind.DWord);
                oKey.SetValue("Secret", "x");
            }
            using (RegistryKey oKey = Registry.Users.CreateSubKey(sRegRoot + @"\src\Software\App"))
            {
                oKey.SetValue("Name", "value");
                oKey.SetValue("Secret", "top");
            }
            ACSContainerVersionData oVer = new ACSContainerVersionData();
            oVer.m_sParent = "Software";
            oVer.m_sName = "App";
            oVer.m_bRecurse = true;
            oVer.m_oInclExcl.AddInclExclEntry(new InclExclEntry("", "Secret", oVer.FullPath, FileRegTypes.Registry | FileRegTypes.RegistryValue, false, false, false));

            RegistryRoutines.CopyKey(@"Software\App", @"Software\App", "Software", "Software", oVer, oVer,
                Profile(sRegRoot + @"\src"), Profile(sRegRoot + @"\trgt"), new ACSMigrationConfig(), Virtualize.VirtFlags.DoNotVirtualize);

            using (RegistryKey oKey = Registry.Users.OpenSubKey(sRegRoot + @"\trgt\Software\App"))
            {
                Assert.Equal(new[] { "Name" }, oKey.GetValueNames());
                Assert.Equal("value", oKey.GetValue("Name"));
                using (RegistryKey oSub = oKey.OpenSubKey("Sub"))
                {
                    Assert.Equal(7, oSub.GetValue("Deep"));
                    Assert.Equal("x", oSub.GetValue("Secret"));
                }
            }
        }

        // A profile of the emulated registry: only its registry root is used by the copy routines;
        // the constructors load hives and look up SIDs, which are Windows-only.
        private static UserProfile Profile(string sRegRootKey)
        {
            UserProfile oProfile = (UserProfile)FormatterServices.GetUninitializedObject(typeof(UserProfile));
            typeof(UserProfile).GetProperty("m_sRegRoot").SetValue(oProfile, sRegRootKey);
            return oProfile;
        }

        // A profile at a folder, as the constructors set it up before they analyse it.
        private static UserProfile ProfileAt(string sPath)
        {
            UserProfile oProfile = (UserProfile)FormatterServices.GetUninitializedObject(typeof(UserProfile));
            typeof(UserProfile).GetMethod("Init", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oProfile, null);
            oProfile.m_sPath = sPath;
            return oProfile;
        }

        [Fact]
        public async Task ProfileLanguageAndVariablizedPaths()
        {
            // a V1 profile whose folder names belong to no known language
            Directory.CreateDirectory(Path.Combine(m_sDir, "v1", "Dokumente"));
            Assert.Equal(ConstProfiles.ProfileLanguage.LanguageUnknown, ProfileAt(m_sDir + @"\v1").GetProfileLanguage());

            // a UPM profile: its native language comes from UPMSettings.ini beside UPM_Profile
            Directory.CreateDirectory(Path.Combine(m_sDir, "upm", "UPM_Profile", "Desktop"));
            File.WriteAllText(Path.Combine(m_sDir, "upm", "UPMSettings.ini"), "[Windows information]\r\nOSLanguage=de\r\n");
            UserProfile oUpm = ProfileAt(m_sDir + @"\upm\UPM_Profile");
            Assert.Equal(ConstProfiles.ProfileLanguage.UPM, oUpm.GetProfileLanguage());
            Assert.Equal(ConstProfiles.Profile.UPM, oUpm.m_eProfile);
            Assert.Equal(ConstProfiles.ProfileLanguage.German, oUpm.m_eNativeLanguage);

            // V2: a folder that only begins known folders stays as it is
            UserProfile oV2 = ProfileAt(m_sDir + @"\v2");
            oV2.m_eVersion = ConstProfiles.ProfileVersion.V2;
            oV2.m_eLanguage = ConstProfiles.ProfileLanguage.LanguageIndependent;
            Assert.Equal(m_sDir + @"\v2\:acs_appdata:\App", oV2.GetVariablizedPath(m_sDir + @"\v2\AppData\Roaming\App", false));
            Task<string> oAppData = Task.Run(() => oV2.GetVariablizedPath(m_sDir + @"\v2\AppData\", false));
            Assert.Same(oAppData, await Task.WhenAny(oAppData, Task.Delay(10000)));
            Assert.Equal(m_sDir + @"\v2\AppData", await oAppData);
        }

        [Fact]
        public void FailedProfileMigrationRestoresSourceAndReleasesItsWorker()
        {
            // Source and target were one folder, so CreateProfilePair moved the source aside; then
            // the pre-script fails.
            Directory.CreateDirectory(Path.Combine(m_sDir, "jdoe-Renamed", "Desktop"));
            ProfileMigrationItem oItem = new ProfileMigrationItem();
            oItem.oSourceProfile = ProfileAt(m_sDir + @"\jdoe-Renamed");
            oItem.oSourceProfile.m_sOriginalPath = m_sDir + @"\jdoe";
            oItem.oTargetProfile = ProfileAt(m_sDir + @"\jdoe");
            Migrator oMigrator = Migrator.Instance;
            oMigrator.PreScript = "false";
            try
            {
                typeof(Migrator).GetMethod("MigrateSingleProfile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oMigrator, new object[] { oItem });
            }
            finally
            {
                oMigrator.PreScript = null;
            }
            Assert.True(Directory.Exists(Path.Combine(m_sDir, "jdoe", "Desktop")));

            // A worker that threw has no result; its slot and its wait handle are released all the same.
            ((Semaphore)typeof(Migrator).GetField("_NumOfSimultaneousThreads", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).WaitOne();
            ManualResetEvent oEvent = new ManualResetEvent(false);
            Exception oError = Record.Exception(() => Directory.Delete(Path.Combine(m_sDir, "missing")));
            oMigrator.MigrationThreadEnded(oMigrator, new RunWorkerCompletedEventArgs(null, oError, false), oEvent);
            Assert.True(oEvent.WaitOne(0));
            Assert.Equal(CommonFunctions.Category.migrationFailed, oMigrator.ErrorLevel);
        }

        [Fact]
        public void ShareScanFindsFoldersHoldingNtuserDat()
        {
            string sShare = Path.Combine(m_sDir, "share");
            foreach (string sDir in new[] { "anna", "group/bert", "group/empty", "carl" })
            {
                Directory.CreateDirectory(Path.Combine(sShare, sDir));
            }
            File.WriteAllText(Path.Combine(sShare, "anna", "ntuser.dat"), "hive");
            File.WriteAllText(Path.Combine(sShare, "group", "bert", "ntuser.dat"), "hive");
            File.WriteAllText(Path.Combine(sShare, "carl", "notes.txt"), "no profile");

            SourceItemWrapper oItem = new SourceItemWrapper(SourceItemType.Share, sShare);
            oItem.CountProfiles(false, false, null);

            Assert.Equal(new[] { "anna", "bert" }, oItem.Profiles.Select(o => Path.GetFileName(o.Path.Replace('\\', '/'))).OrderBy(s => s));
            Assert.All(oItem.Profiles, o => Assert.Equal(UpdateUserMode.none, o.UpdateMode));
        }
    }
}
