using System;
using System.Diagnostics;
using System.IO;
using pririvo.MainFunctions;
using pririvo.Resources;
using Xunit;

namespace pririvo.Tests
{
    public class MigratorConsoleTests
    {
        // Starts Migrator.exe as the README does: mono Migrator.exe ... with MONO_IOMAP=all.
        private static int RunMigrator(string sArgs, out string sOutput)
        {
            ProcessStartInfo oInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Migrator.exe") + "\" " + sArgs);
            oInfo.UseShellExecute = false;
            oInfo.RedirectStandardOutput = true;
            oInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process oProcess = Process.Start(oInfo))
            {
                sOutput = oProcess.StandardOutput.ReadToEnd();
                oProcess.WaitForExit();
                return oProcess.ExitCode;
            }
        }

        [Fact]
        public void HelpPrintsUsageAndExitsWithHelpOnly()
        {
            string sOutput;
            Assert.Equal(CommonFunctions.Category.helpOnly, RunMigrator("-verbose -help", out sOutput));
            Assert.Contains(Information.ConsoleHelp, sOutput);
        }

        [Fact]
        public void ParameterErrorsAreReportedAndExitWithParamError()
        {
            string sOutput;
            string sMissing = Path.Combine(Path.GetTempPath(), "pririvoMissing" + Guid.NewGuid().ToString("N") + ".pmmp");
            string[][] aCases =
            {
                new[] { "-bogus", string.Format(Errors.CmdLineInvalidArgument, "-bogus") },
                new[] { "-conflicthandling:maybe", string.Format(Errors.CmdLineInvalidValue, "maybe", "-conflicthandling") },
                new[] { "-migrationproject:" + sMissing, string.Format(Errors.MigProjectLoadFailed, sMissing, string.Empty) },
                new[] { "-directory:" + Path.GetTempPath() + " -targetpath:" + Path.GetTempPath(), Errors.DefaultProfileNotSet },
            };
            foreach (string[] aCase in aCases)
            {
                Assert.Equal(CommonFunctions.Category.paramError, RunMigrator(aCase[0], out sOutput));
                Assert.Contains(aCase[1], sOutput);
            }
        }
    }
}
