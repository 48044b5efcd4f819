using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using MainFunctions;
using pririvo.Licensing;
using pririvo.MainFunctions;
using Xunit;

namespace pririvo.Tests
{
    // NetCom against the stand-in of the vendor's web service (stubs/netcom-service), started on the
    // port of the test configuration's NetUriPrefix (App.config) for each test.
    public class NetComTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "pririvoNet" + Guid.NewGuid().ToString("N"));
        private readonly Process m_oService;
        private const string sGuid = "{7A1B2C3D-0000-4000-8000-0000000000AA}";

        public NetComTests()
        {
            Uri oPrefix = new Uri(NetConstants.sUriPrefix);
            Assert.Equal("127.0.0.1", oPrefix.Host); // no test reaches beyond this machine
            Directory.CreateDirectory(Path.Combine(m_sDir, "service"));
            string sFile = Path.Combine(m_sDir, "service", "app.acsx");
            File.WriteAllText(sFile, @"<?xml version=""1.0"" encoding=""utf-8""?>
<ApplicationConfigurationSetDefinitions>
  <ApplicationConfigurationSet Name=""Online App"" GUID=""" + sGuid + @""">
    <Header><CreationDate>2026-12-14</CreationDate><ACSFormatVersion>1.0.1</ACSFormatVersion><ProductVendor>pririvo</ProductVendor>
      <SupportedApplicationVersions><Version Name=""App 1""><VersionIndex>1</VersionIndex><Condition>RegKeyExists(""Software\App"")</Condition></Version></SupportedApplicationVersions>
    </Header>
    <Body>
      <Object Name=""Ini"" GUID=""{7A1B2C3D-0000-4000-8000-0000000000AB}"">
        <Version Type=""File""><AppliesTo><AppVersion>App 1</AppVersion></AppliesTo><Parent>:acs_appdata:\App</Parent><Name>app.ini</Name></Version>
      </Object>
    </Body>
  </ApplicationConfigurationSet>
</ApplicationConfigurationSetDefinitions>");
            File.SetLastWriteTime(sFile, new DateTime(2026, 1, 2, 3, 4, 5));

            string sScript = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/netcom-service/netcom_service.py"));
            m_oService = Process.Start(new ProcessStartInfo("python3", "\"" + sScript + "\" \"" + Path.Combine(m_sDir, "service") + "\" --port " + oPrefix.Port) { UseShellExecute = false });
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", oPrefix.Port))
                        break;
                }
                catch (SocketException)
                {
                    if (i >= 100 || m_oService.HasExited)
                        throw;
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            if (!m_oService.HasExited)
                m_oService.Kill();
            m_oService.WaitForExit();
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void ServiceDefinitionsAreDownloadedStoredAndLoaded()
        {
            NetCom oNet = new NetCom();
            List<ACSDataExchange> lList = new List<ACSDataExchange>();
            oNet.GetACSList(new BackgroundWorker(), lList);
            // Read as the GUI's AppCollection does.
            List<ACSAppID> lApps = ((XmlDocument)lList[0].Data).SelectNodes("/AppCollection/App").Cast<XmlElement>()
                .Select(o => new ACSAppID(o.GetAttribute("GUID").ToLower(), o["Revision"].InnerText, o["TimeStamp"].InnerText)).ToList();
            Assert.Equal("2026-01-02 03:04:05", Assert.Single(lApps).AppTimeStamp);

            // The same NetCom goes on, as the GUI's update does, with the session the service started;
            // a GUID the service lacks gets no entry, and none is stamped with it.
            lApps.Add(new ACSAppID("{7a1b2c3d-0000-4000-8000-0000000000ff}", "1", "2026-01-01 00:00:00"));
            List<ACSDataExchange> lFiles = new List<ACSDataExchange>();
            oNet.GetACSFiles(new BackgroundWorker(), lApps, lFiles);
            ACSDataExchange oFile = Assert.Single(lFiles);
            Assert.Equal(sGuid.ToLower(), oFile.GUID);

            string sStore = Path.Combine(m_sDir, "store");
            new ACSCollection().SaveACSFile(oFile.GUID, oFile.TimeStamp, oFile.Data, sStore);
            ACSDefinition oDef = new ACSCollection().LoadACSFile(Path.Combine(sStore, sGuid.ToLower() + ".acsx"));
            Assert.Equal("Online App", oDef.m_sName);
            Assert.Equal("2026-01-02 03:04:05", oDef.m_sTimeStamp);
        }

        [Fact]
        public void SerialRefusedByTheServiceIsReported()
        {
            // An empty key object (no signed key is made): the stand-in knows no serial.
            // Three keys: each response is closed, or the host's connections run out and a check waits for ever.
            List<PMLicenseKey> lKeys = Enumerable.Range(0, 3).Select(i => (PMLicenseKey)Activator.CreateInstance(typeof(PMLicenseKey), true)).ToList();
            ACSDataExchange oEarlier = new ACSDataExchange("earlier", NetComDataType.ACSFiles);
            List<ACSDataExchange> lResult = new List<ACSDataExchange> { oEarlier };
            new NetCom().CheckSerials(new BackgroundWorker(), lKeys, lResult);
            Assert.All(lKeys, o => Assert.Equal(LicenseStatus.UNKNOWN, o.Status));
            Assert.Equal("earlier", oEarlier.Data);
        }

        [Fact]
        public async Task LatestVersionComesFromTheService()
        {
            List<ACSDataExchange> lResult = new List<ACSDataExchange>();
            new NetCom().GetLatestPMVersion(new BackgroundWorker(), lResult);
            Assert.StartsWith("9.9.0.0,", (string)Assert.Single(lResult).Data);

            // With the service gone the call returns with nothing instead of waiting for ever.
            m_oService.Kill();
            m_oService.WaitForExit();
            lResult.Clear();
            Task oCall = Task.Run(() => new NetCom().GetLatestPMVersion(new BackgroundWorker(), lResult));
            Assert.Same(oCall, await Task.WhenAny(oCall, Task.Delay(10000)));
            await oCall;
            Assert.Empty(lResult);
        }
    }
}
