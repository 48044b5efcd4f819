using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using pririvo.CoreFunctions;
using pririvo.CustomExceptions;
using Xunit;

namespace pririvo.Tests
{
    public class CoreHelperTests
    {
        [Fact]
        public void PathAndFormatHelpers()
        {
            Assert.Equal(@"C:\a\b", HelperFunctions.CombinePathAndName(@"C:\a", "b"));
            Assert.Equal(@"C:\b", HelperFunctions.CombinePathAndName(@"C:\", "b"));
            Assert.Equal(@"a\b", HelperFunctions.RemoveLastPathElement(@"a\b\c\"));
            Assert.Equal("1-x", "{0}-{1}".FormatHelper(1, "x"));
            Assert.Equal(ConstCommons.sFormatError + "{1}", "{1}".FormatHelper(1));
            // all parameters null: the message stays as it is, the prefix is not cut
            Assert.Equal("msg", HelperFunctions.AppendInfo("msg", null, null));
            Assert.Equal("msg" + ConstCommons.sAdditionalInfo + "a | 2", HelperFunctions.AppendInfo("msg", "a", null, 2));
        }

        [Fact]
        public void PathValidation()
        {
            FileSystemFunctions.ValidateUNCPath(@"\\srv\share");
            Assert.Throws<ArgumentException>(() => FileSystemFunctions.ValidateUNCPath(@"\\ srv\share"));
            Assert.Throws<ArgumentException>(() => FileSystemFunctions.ValidateUNCPath(@"\\srv\"));

            FileSystemFunctions.ValidateFSPath(@"C:\dir\file.txt");
            FileSystemFunctions.ValidateFSPath(@"dir\file.txt");
            FileSystemFunctions.ValidateFSPath("ab");
            Assert.Throws<ArgumentException>(() => FileSystemFunctions.ValidateFSPath("a|b.txt"));
            Assert.Throws<ArgumentException>(() => FileSystemFunctions.ValidateFSPath(@"dir\\file"));
            Assert.False(FileSystemFunctions.ValidateIsFile("a*b"));
            FileSystemFunctions.ValidateLDAPPath("LDAPS://OU=Staff,DC=example,DC=com");
        }

        [Fact]
        public void UserParametersEncodingRoundTrip()
        {
            byte[] aEncoded = (byte[])ADFunctions.UPGetEncodedString(@"\\srv\profiles\jdoe").ToArray(typeof(byte));
            Assert.Equal(@"\\srv\profiles\jdoe", ADFunctions.UPGetDecodedString(0, aEncoded));

            // one character and two bytes left over: the decoder stops instead of reading past the end
            byte[] aShort = new byte[] { aEncoded[0], aEncoded[1], aEncoded[2], 0xE3, 0x80 };
            Assert.Equal(@"\", ADFunctions.UPGetDecodedString(0, aShort));
            Assert.Equal(string.Empty, ADFunctions.UPGetDecodedString(3, aShort));

            // insert into empty parameters, replace, read back (the attribute value arrives serialized)
            byte[] aParams = Serialize(string.Empty);
            aParams = Serialize(Encoding.UTF8.GetString(ADFunctions.UPParseAndInsertData(ADFunctions.UPGetEncodedString("old"), UserParametersKeys.TerminalServicesProfilePath, aParams)));
            aParams = Serialize(Encoding.UTF8.GetString(ADFunctions.UPParseAndInsertData(ADFunctions.UPGetEncodedString("X:"), UserParametersKeys.TerminalServicesHomeDrive, aParams)));
            aParams = Serialize(Encoding.UTF8.GetString(ADFunctions.UPParseAndInsertData(ADFunctions.UPGetEncodedString(@"\\srv\p"), UserParametersKeys.TerminalServicesProfilePath, aParams)));

            System.Collections.Hashtable oParams = ADFunctions.UPParseUserParameters(aParams);
            Assert.Equal(2, oParams.Count);
            Assert.Equal(@"\\srv\p", oParams[UserParametersConst.TerminalServicesProfilePath]);
            Assert.Equal("X:", oParams[UserParametersConst.TerminalServicesHomeDrive]);
        }

        [Fact]
        public void LdapDomainHelpers()
        {
            Assert.Equal("test.domain.de", ADFunctions.GetDomainFromLDAPPath("LDAP://srv/CN=u,DC=test,DC=domain,DC=de"));
            Assert.Equal("test.de", ADFunctions.GetDNSDomainFromLDAPPath("DC=test,DC=de"));
        }

        private static byte[] Serialize(string sValue)
        {
            using (MemoryStream oStream = new MemoryStream())
            {
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(oStream, sValue);
                return oStream.ToArray();
            }
        }
    }

    public class CoreFileSystemTests : IDisposable
    {
        private readonly string m_sRoot = Path.Combine(Path.GetTempPath(), "pmcore_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_sRoot))
                Directory.Delete(m_sRoot, true);
        }

        [Fact]
        public void CreateCopyMoveDeleteOnATempTree()
        {
            string sSrc = m_sRoot + @"\src";
            FileSystemFunctions.CreateDir(sSrc + @"\sub\deep", true);
            Assert.Throws<Win32APICallFailedException>(() => FileSystemFunctions.CreateDir(m_sRoot + @"\none\x", false));
            FileSystemFunctions.CreateFileWrapper(sSrc + @"\a.txt");
            File.WriteAllLines(sSrc + @"\sub\UPMSettings.ini", new[] { "[Other]", "OSLanguage=xx", "[Windows information]", " OSLanguage = de " });

            Assert.True(FileSystemFunctions.DirExists(sSrc + @"\sub\"));
            Assert.False(FileSystemFunctions.FileExists(sSrc + @"\sub"));
            Assert.True(FileSystemFunctions.FileExists(sSrc + @"\a.txt"));
            Assert.False(FileSystemFunctions.DirExists(sSrc + @"\a.txt"));
            Assert.False(FileSystemFunctions.FileExists(sSrc + @"\missing.txt"));
            Assert.Throws<Win32APICallFailedException>(() => FileSystemFunctions.GetFSAttribs(sSrc + @"\missing.txt"));
            Assert.Equal("de", FileSystemFunctions.GetINIEntry(sSrc + @"\sub\UPMSettings.ini", "Windows information", "OSLanguage"));
            Assert.Throws<FileNotFoundException>(() => FileSystemFunctions.GetINIEntry(sSrc + @"\none.ini", "s", "k"));

            // non-recursive copy takes the files only
            FileSystemFunctions.CopyDir(sSrc, m_sRoot + @"\flat", false);
            Assert.True(FileSystemFunctions.FileExists(m_sRoot + @"\flat\a.txt"));
            Assert.False(FileSystemFunctions.DirExists(m_sRoot + @"\flat\sub"));

            FileSystemFunctions.CopyDir(sSrc + @"\", m_sRoot + @"\copy", true);
            List<string> lsDirs = new List<string>(), lsFiles = new List<string>();
            Assert.Equal(2, FileSystemFunctions.GetAllChildsFromDir(m_sRoot + @"\copy", lsDirs, lsFiles));
            Assert.Equal(new[] { "sub" }, lsDirs);
            Assert.Equal(new[] { "a.txt" }, lsFiles);
            Assert.True(FileSystemFunctions.DirExists(m_sRoot + @"\copy\sub\deep"));
            Assert.True(FileSystemFunctions.FileExists(m_sRoot + @"\copy\sub\UPMSettings.ini"));

            FileSystemFunctions.MoveFileOrDir(m_sRoot + @"\copy", m_sRoot + @"\moved");
            Assert.Throws<Win32APICallFailedException>(() => FileSystemFunctions.MoveFileOrDir(m_sRoot + @"\copy", m_sRoot + @"\again"));

            FileSystemFunctions.DeleteFileWrapper(m_sRoot + @"\moved\a.txt", false);
            FileSystemFunctions.DeleteFileWrapper(m_sRoot + @"\moved\a.txt", true);
            Assert.Throws<Win32APICallFailedException>(() => FileSystemFunctions.DeleteFileWrapper(m_sRoot + @"\moved\a.txt", false));

            FileSystemFunctions.DeleteDir(m_sRoot + @"\moved", false);
            Assert.False(FileSystemFunctions.DirExists(m_sRoot + @"\moved"));
            FileSystemFunctions.DeleteDir(m_sRoot + @"\moved", true);
            Assert.Throws<ObjectNotFoundException>(() => FileSystemFunctions.DeleteDir(m_sRoot + @"\moved", false));
        }
    }

    // The seed value is shared with LicensingTests.
    [Collection("Registry")]
    public class CoreRegistryTests : IDisposable
    {
        private const string sMount = "PMCoreTest";
        private const string sMachineKey = @"Software\pririvo\Profile Migrator";

        public CoreRegistryTests()
        {
            Dispose();
        }

        public void Dispose()
        {
            Registry.Users.DeleteSubKeyTree(sMount, false);
            using (RegistryKey oKey = Registry.LocalMachine.OpenSubKey(sMachineKey, true))
            {
                if (oKey != null)
                {
                    oKey.DeleteValue("PMCoreTest", false);
                }
            }
        }

        [Fact]
        public void KeysAndValuesCreatedReadConvertedAndDeleted()
        {
            string sKey = sMount + @"\Software\App";
            RegistryValueKind eKind = RegistryValueKind.Unknown;

            RegistryFunctions.CreateKey(sKey + @"\Sub");
            Assert.True(RegistryFunctions.KeyExists(sKey + @"\Sub"));

            RegistryFunctions.WriteStringValue(sKey, "Path", @"%SystemDrive%\x", RegistryValueKind.ExpandString);
            Assert.Equal(@"%SystemDrive%\x", RegistryFunctions.GetStringValue(sKey, "Path", ref eKind));
            Assert.Equal(RegistryValueKind.ExpandString, eKind);

            RegistryFunctions.WriteStringValue(sKey, "Count", "4294967295", RegistryValueKind.DWord);
            Assert.Equal("4294967295", RegistryFunctions.GetStringValue(sKey, "Count", ref eKind));
            Assert.Equal(RegistryValueKind.DWord, eKind);

            // text written as binary: not readable as a string, but as binary text
            RegistryFunctions.WriteStringValue(sKey, "Cache", @"C:\a\0C:\b", RegistryValueKind.Binary);
            Assert.Throws<InvalidDataException>(() => RegistryFunctions.GetStringValue(sKey, "Cache", ref eKind));
            Assert.Equal(@"C:\a\0C:\b", RegistryFunctions.GetBinaryValueAsString(true, sKey, "Cache", ref eKind));
            Assert.Equal(RegistryValueKind.Binary, eKind);
            Assert.Throws<Win32APICallFailedException>(() => RegistryFunctions.GetStringValue(sKey, "Missing", ref eKind));
            Assert.False(RegistryFunctions.ValueExists(true, sKey, "Missing"));

            // raw bytes, plain copy, converted copy (DWord -> big-endian binary, merged at offset 1)
            RegistryFunctions.WriteValue(new byte[] { 0x2A, 0, 0, 0 }, sKey, "Raw", RegistryValueKind.DWord);
            RegistryFunctions.CopyValueBinary(sKey, "Raw", sKey + @"\Sub", "Copy", true);
            Assert.Equal("42", RegistryFunctions.GetStringValue(sKey + @"\Sub", "Copy", ref eKind));
            RegistryFunctions.WriteConvertedData(sKey, "Raw", sKey + @"\Sub", "Bin", RegistryValueKind.DWord, RegistryValueKind.Binary,
                0, 1, 0, 0, 0, false, 0, 1, new byte[] { 9, 9, 9, 9, 9, 9 });
            using (RegistryKey oSub = Registry.Users.OpenSubKey(sKey + @"\Sub"))
            {
                Assert.Equal(new byte[] { 9, 0, 0, 0, 0x2A, 9 }, (byte[])oSub.GetValue("Bin"));
            }
            // converted back (binary -> DWord): the first four of eight bytes, the first one highest
            RegistryFunctions.WriteValue(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, sKey + @"\Sub", "Blob", RegistryValueKind.Binary);
            RegistryFunctions.WriteConvertedData(sKey + @"\Sub", "Blob", sKey + @"\Sub", "Dw", RegistryValueKind.Binary, RegistryValueKind.DWord,
                0, 0, 0, 0, 0, false, 0, 1, null);
            Assert.Equal("16909060", RegistryFunctions.GetStringValue(sKey + @"\Sub", "Dw", ref eKind));

            List<string> lsKeys = new List<string>(), lsValues = new List<string>();
            Assert.Equal(5, RegistryFunctions.GetAllChildsFromKey(sKey, lsKeys, lsValues));
            Assert.Equal("Sub", lsKeys.Single(), true);   // the emulated registry lower-cases key names
            Assert.Equal(new[] { "Cache", "Count", "Path", "Raw" }, lsValues.OrderBy(s => s).ToArray());

            RegistryFunctions.DeleteKey(sMount, true);
            Assert.False(RegistryFunctions.KeyExists(sKey));
            RegistryFunctions.DeleteKey(sMount, true);
        }

        [Fact]
        public void MultiSZRoundTripUnderTheMachineKey()
        {
            List<string> lsWritten = new List<string> { "KEY-1", "Status", "KEY-2" };
            RegistryFunctions.WriteMultiSZValue(false, lsWritten, sMachineKey, "PMCoreTest");

            List<string> lsRead = new List<string>();
            RegistryFunctions.ReadMultiSZRegistryString(false, sMachineKey, "PMCoreTest", lsRead);
            Assert.Equal(lsWritten, lsRead);
        }
    }
}
