/*
 * Formats log messages and forwards them to the native MsgLogger.dll library, then hands the same
 * message to any registered in-process observers. Log resolves the message through a callback,
 * formats it with the invariant culture, and prefixes the name of the method that called Log. It
 * writes the result natively first and then invokes a snapshot of the observer list taken under a
 * lock. The remaining Logger methods pass configuration straight through to native exports, using
 * the enum values defined alongside.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;

namespace pririvo.Logging
{
    public static class Logger
    {
        /// <summary>
        /// Supplies the raw composite format string whose {n} placeholders are filled from the
        /// variables passed to Log.
        /// </summary>
        public delegate string GetLogMsg();

        /// <summary> Is called when an observer message is logged. The severity, category and the string are passed as parameters. </summary>
        public delegate void ObserverDelegate(LogSeverities severity, LogCategories category, string method, string message);
        /// <summary>
        /// Created on the first registration, so null means no observer has ever been added. It is
        /// read and written only while oObserversLock is held.
        /// </summary>
        private static List<ObserverDelegate> loObservers;
        private static readonly object oObserversLock = new object();

        public static void RegisterObserver(ObserverDelegate oObserver)
        {
            if (null == oObserver)
            {
                throw new ArgumentNullException("oObserver");
            }
            lock (Logger.oObserversLock)
            {
                if (null == Logger.loObservers)
                {
                    Logger.loObservers = new List<ObserverDelegate>();
                }
                Logger.loObservers.Add(oObserver);
            }
        }

        public static void UnregisterObserver(ObserverDelegate oObserver)
        {
            if (null == oObserver)
            {
                throw new ArgumentNullException("oObserver");
            }
            lock (Logger.oObserversLock)
            {
                if (null == Logger.loObservers)
                {
                    return;
                }
                // Remove drops only the first matching entry. A delegate registered twice is
                // invoked twice per message and must be unregistered twice.
                Logger.loObservers.Remove(oObserver);
            }
        }

        static public void Log(LogSeverities nSeverity, LogCategories nCategory, GetLogMsg MsgGetter, params string[] asMessageVariables)
        {
            if (null == MsgGetter)
            {
                throw new ArgumentNullException("MsgGetter");
            }

            if (null == asMessageVariables)
            {
                throw new ArgumentNullException("asMessageVariables");
            }

            // The getter runs and the message is formatted on every call, because no severity or
            // category check happens on the managed side.
            string sRawMsg = MsgGetter();
            // Frame 0 is Log itself, so frame 1 is its caller. A call from a method named Save
            // yields the prefix "Save: ".
            string sMethod = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name + ": ";
            String sMessage;
            try
            {
                // For example, "Opened {0} in {1} ms" with "a.txt" and "12" gives "Opened a.txt in
                // 12 ms". A placeholder such as {1} with only one variable throws FormatException,
                // and a null raw string throws ArgumentNullException. Both cases fall back to a
                // fixed error text, so formatting never aborts the log call.
                sMessage = String.Format(CultureInfo.InvariantCulture, sRawMsg, asMessageVariables);
            }
            catch (FormatException)
            {
                sMessage = "ERROR, String.format failed! Unformatted string: " + sRawMsg;
            }
            catch (ArgumentNullException)
            {
                sMessage = "ERROR, String.format failed! Unformatted string was null.";
            }

            // The native log receives the method prefix and the message joined together, while
            // observers receive the two parts separately.
            SafeNativeMethods.LogMsg(nSeverity, nCategory, sMethod + sMessage);

            ObserverDelegate[] aoObservers;
            lock (Logger.oObserversLock)
            {
                if (null == Logger.loObservers)
                {
                    return;
                }
                // Observers run on a copy taken outside the lock, so an observer may register or
                // unregister during its callback without changing the list being enumerated. An
                // exception from an observer propagates to Log's caller and skips the observers
                // after it.
                aoObservers = Logger.loObservers.ToArray();
            }
            foreach (ObserverDelegate oDelegate in aoObservers)
            {
                oDelegate.Invoke(nSeverity, nCategory, sMethod, sMessage);
            }
        }

        public static void Shutdown()
        {
            SafeNativeMethods.ShutdownLogging();
        }

        public static void SetLogFile(String sLogFile)
        {
            SafeNativeMethods.SetLogFile(sLogFile);
        }

        public static String GetLogFile()
        {
            return SafeNativeMethods.GetLogFile();
        }

        public static void SetLogLevel(LogSeverities nLogLevel)
        {
            SafeNativeMethods.SetLogLevel(nLogLevel);
        }

        public static void SetCategories2Log(LogCategories nCategories2Log)
        {
            SafeNativeMethods.SetCategories2Log(nCategories2Log);
        }

        public static void SetLogFormat(LogFormat nLogFormat)
        {
            SafeNativeMethods.SetLogFormat(nLogFormat);
        }

        public static void SetMaxLogFileSize(uint nMaxLogFileSize)
        {
            SafeNativeMethods.SetMaxLogFileSize(nMaxLogFileSize);
        }
    }

    #region API constant wrapper

    [Flags]
    public enum LogSeverities : uint
    {
        /// <summary>
        /// Values run sequentially from 0 to 6 rather than as separate bits.
        /// </summary>
        Debug = 0,
        Verbose,
        Info,
        Warning,
        Error,
        Critical,
        None
    }

    [Flags]
    public enum LogCategories : uint
    {
        /// <summary>
        /// Each category occupies its own bit, and All sets every bit of the uint.
        /// </summary>
        None = 0,
        FileSystem = 1,
        Registry = 2,
        ActiveDirectory = 4,
        Database = 8,
        XML = 16,
        Logon = 32,
        Logoff = 64,
        Import = 128,
        Export = 256,
        Migration = 512,
        Synchronization = 1024,
        Backup = 2048,
        Restore = 4096,
        Scan = 8192,
        General = 16384,
        Profile = 32768,
        Network = 65536,
        All = UInt32.MaxValue
    }

    [Flags]
    public enum LogFormat : uint
    {
        /// <summary>
        /// The low bits choose which fields accompany a message, and the two highest bits choose
        /// the output destination: 2147483648 is bit 31 and 1073741824 is bit 30.
        /// </summary>
        None = 0,
        Timestamp = 1,
        ThreadID = 2,
        UserName = 4,
        Severity = 8,
        Category = 16,
        ToLogfile = 2147483648,
        ToEventlog = 1073741824,
        All = UInt32.MaxValue
    }

    #endregion

    #region SafeNativeMethods
    /// <summary>The class <c>SafeNativeMethods</c> provides access to unmanaged code that required a call
    /// to SetSecurityPermission. Because of a missing permission set, SetLastError functionality is broken.
    /// </summary>
    [SuppressUnmanagedCodeSecurityAttribute]
    static class SafeNativeMethods
    {
        /// <summary>
        /// Every import binds to its export by exact name and passes strings as UTF-16, matching
        /// the Unicode character set.
        /// </summary>
        [DllImport("MsgLogger.dll", ExactSpelling = true,
        CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi)]
        internal static extern void LogMsg(LogSeverities nSeverity, LogCategories nCategory, string sMessage);

        [DllImport("MsgLogger.dll", ExactSpelling = true,
        CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi)]
        internal static extern void SetLogFile([MarshalAs(UnmanagedType.LPWStr)] String sLogFile);

        /// <summary>
        /// For a returned string, the marshaler copies the text and frees the native buffer with
        /// CoTaskMemFree, so the library must allocate it accordingly.
        /// </summary>
        [DllImport("MsgLogger.dll", ExactSpelling = true,
        CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        internal static extern String GetLogFile();

        [DllImport("MsgLogger.dll", ExactSpelling = true,
        CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi)]
        internal static extern void SetLogLevel(LogSeverities nLogLevel);

        [DllImport("MsgLogger.dll", ExactSpelling = true,
        CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi)]
        internal static extern void SetCategories2Log(LogCategories nCategories2Log);

        [DllImport("MsgLogger.dll", ExactSpelling = true,
        CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi)]
        internal static extern void SetLogFormat(LogFormat nLogFormat);
    
        [DllImport("MsgLogger.dll", ExactSpelling = true,
        CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi)]
        internal static extern void SetMaxLogFileSize(uint nMaxLogFileSize);

        [DllImport("MsgLogger.dll", ExactSpelling = true,
        CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi)]
        internal static extern void ShutdownLogging();
    }
    #endregion
}
