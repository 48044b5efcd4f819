using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using pririvo.CoreFunctions;
using pririvo.CustomExceptions;
using pririvo.Licensing;
using pririvo.MainFunctions;
using pririvo.Resources;

namespace pririvo.MigratorConsole
{
    /// <summary>
    /// The command-line migrator: Migrator.ProcessCmdLineParamsWrapper reads the arguments itself.
    /// </summary>
    internal static class Program
    {
        private delegate bool HandlerRoutine(CtrlType ctrlType);

        // Kept in a field so that the collector does not take the delegate the console still calls.
        private static HandlerRoutine m_oHandler;

        [DllImport("kernel32.dll")]
        private static extern bool SetConsoleCtrlHandler(HandlerRoutine oHandler, bool bAdd);

        private static int Main()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Only the Win32 handler is told of close, logoff and shutdown.
                m_oHandler = delegate(CtrlType ctrlType)
                {
                    Migrator.HandleCancelEvent(ctrlType);
                    return true;
                };
                SetConsoleCtrlHandler(m_oHandler, true);

                // Hive load and profile ACLs need these privileges, as in the GUI's start.
                try
                {
                    SecurityFunctions.SetPrivilege("SeBackupPrivilege", true);
                    SecurityFunctions.SetPrivilege("SeRestorePrivilege", true);
                    SecurityFunctions.SetPrivilege("SeSecurityPrivilege", true);
                    SecurityFunctions.SetPrivilege("SeTakeOwnershipPrivilege", true);
                }
                catch (Win32APICallFailedException ex)
                {
                    Console.WriteLine(Errors.CouldNotEnablePrivilege, ex.Message);
                    return CommonFunctions.Category.unknown;
                }
            }
            else
            {
                Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
                {
                    // The handler only sets the cancel flag; the run stops at its next check.
                    e.Cancel = true;
                    Migrator.HandleCancelEvent(e.SpecialKey == ConsoleSpecialKey.ControlBreak ? CtrlType.CTRL_USERBREAK : CtrlType.CTRL_C);
                };
            }

            // Users migrated in earlier runs keep counting against the licenses, as in the GUI.
            MigratedUsersCollectionSerializer.DeSerializeObject(Application.StartupPath, Application.StartupPath + @"\MigratedUsers.xml", PMLicensingComponent.Instance.LicenseKeyList);

            return Migrator.ProcessCmdLineParamsWrapper();
        }
    }
}
