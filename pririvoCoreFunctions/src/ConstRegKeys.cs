namespace pririvo.CoreFunctions
{
    /// <summary>
    /// constants for registry keys or subkeys
    /// </summary>
    #region registry constants
    public sealed class ConstRegKeys
    {
        /// <summary>
        /// Private constructor: the class only holds registry path constants.
        /// </summary>
        private ConstRegKeys() { }

        /// <summary>
        /// Keys below this in the registry tree contain user-specific settings
        /// </summary>
        public const string sShellFolders = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";

        /// <summary>
        /// Subkey with sensitive user data is at a fixed location relative to a user's hive base key
        /// </summary>
        public const string sProtectedSysStore = @"Software\Microsoft\Protected Storage System Provider";

        /// <summary>
        /// User settings are below this key, however, read protected
        /// </summary>
        public const string sSoftware = @"Software";
    }
    #endregion
}
