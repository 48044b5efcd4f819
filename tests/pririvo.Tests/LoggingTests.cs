using System;
using System.Collections.Generic;
using System.IO;
using pririvo.Logging;
using Xunit;

namespace pririvo.Tests
{
    // The native logger is process-wide, so its tests share one class and run one after another.
    public class LoggingTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "pririvoLog" + Guid.NewGuid().ToString("N"));

        public LoggingTests()
        {
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Logger.SetLogFile(null);
            Logger.SetLogLevel(LogSeverities.Info);
            Logger.SetCategories2Log(LogCategories.All);
            Logger.SetMaxLogFileSize(10485760);
            Logger.Shutdown();
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void LogWritesOnlyAtOrAboveLevelAndInCategoryMask()
        {
            string sFile = Path.Combine(m_sDir, "migrator.log");
            var lsSeen = new List<string>();
            Logger.ObserverDelegate oObserver = (nSeverity, nCategory, sMethod, sMessage) => lsSeen.Add(sMethod + sMessage);
            Logger.SetLogFile(sFile);
            Logger.SetLogLevel(LogSeverities.Warning);
            Logger.SetCategories2Log(LogCategories.Registry | LogCategories.General);
            Logger.RegisterObserver(oObserver);
            try
            {
                Logger.Log(LogSeverities.Error, LogCategories.General, delegate() { return "copied {0} of {1}"; }, "3", "5");
                Logger.Log(LogSeverities.Info, LogCategories.General, delegate() { return "below level"; });
                Logger.Log(LogSeverities.Critical, LogCategories.FileSystem, delegate() { return "outside mask"; });
            }
            finally
            {
                Logger.UnregisterObserver(oObserver);
            }
            Logger.Shutdown();

            Assert.Equal(sFile, Logger.GetLogFile());
            string sLog = File.ReadAllText(sFile);
            Assert.Contains("Error General LogWritesOnlyAtOrAboveLevelAndInCategoryMask: copied 3 of 5", sLog);
            Assert.DoesNotContain("below level", sLog);
            Assert.DoesNotContain("outside mask", sLog);
            Assert.Contains("LogWritesOnlyAtOrAboveLevelAndInCategoryMask: outside mask", lsSeen);
        }

        [Fact]
        public void LogFileStaysWithinMaxSize()
        {
            string sFile = Path.Combine(m_sDir, "small.log");
            Logger.SetLogFile(sFile);
            Logger.SetMaxLogFileSize(400);
            for (int i = 0; i < 20; i++)
            {
                Logger.Log(LogSeverities.Error, LogCategories.Migration, delegate() { return "line {0}"; }, i.ToString());
            }
            Logger.Shutdown();

            Assert.InRange(new FileInfo(sFile).Length, 1, 400);
            Assert.Contains("line 19", File.ReadAllText(sFile));
        }
    }
}
