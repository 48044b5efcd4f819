namespace pririvo.CoreFunctions
{
    using pririvo.Resources;
    using System;

    /// <summary>
    /// generic helper functions: path shortcuts, name appendices, error texts
    /// </summary>
    public static partial class HelperFunctions
    {
        /// <summary>
        /// counter behind GenerateAppendix, shared by all threads
        /// </summary>
        private static int m_nAppendix = 0;

        /// <summary>
        /// combines path elements with the Windows directory separator
        /// </summary>
        /// <param name="sPath">path</param>
        /// <param name="sName">path element</param>
        /// <returns>combined path</returns>
        public static string CombinePathAndName(string sPath, string sName)
        {
            return CombinePathAndName(sPath, sName, ConstCommons.sPathSeperator);
        }

        /// <summary>
        /// cuts off the last element of a path separated by '\'
        /// </summary>
        /// <param name="ssPath">path</param>
        /// <returns>abbreviated path</returns>
        public static string RemoveLastPathElement(string ssPath)
        {
            return RemoveLastPathElement(ssPath, ConstCommons.cPathSeperator);
        }

        /// <summary>
        /// suffix for hive mount names and renamed folders, e.g. "_3"
        /// </summary>
        /// <param name="bAddOne">true: count on, so every call gives a new suffix;
        /// false: the current suffix (empty before the first count)</param>
        /// <returns>suffix</returns>
        public static string GenerateAppendix(bool bAddOne)
        {
            int nAppendix = bAddOne ? ++m_nAppendix : m_nAppendix;

            return (nAppendix == 0) ? string.Empty : "_" + nAppendix.ToString();
        }

        /// <summary>
        /// system text of a Win32 error code
        /// </summary>
        /// <param name="nErrorCode">error code; 0 takes the last error of the calling thread</param>
        /// <returns>error text</returns>
        public static string GetLastErrorMessage(int nErrorCode)
        {
            if (nErrorCode == 0)
                nErrorCode = System.Runtime.InteropServices.Marshal.GetLastWin32Error();

            return new System.ComponentModel.Win32Exception(nErrorCode).Message;
        }

        /// <summary>
        /// installs a handler that shows every unhandled exception of the AppDomain
        /// </summary>
        public static void SetCustomExceptionHandler()
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CustomExceptionHandler);
        }

        /// <summary>
        /// shows an unhandled exception
        /// </summary>
        private static void CustomExceptionHandler(object oSender, UnhandledExceptionEventArgs oArgs)
        {
            Exception e = oArgs.ExceptionObject as Exception;
            if (e == null)
                return;

            System.Windows.Forms.MessageBox.Show(FormatHelper(Errors.GlobalExceptionHandler, e.GetType().ToString(), e.Message, e.Source, e.StackTrace,
                (e.TargetSite == null) ? string.Empty : e.TargetSite.ToString(), (e.InnerException == null) ? string.Empty : e.InnerException.Message),
                ConstProductInformation.sProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
    }
}
