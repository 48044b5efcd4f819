namespace pririvo.CoreFunctions
{
	/// <summary>
	/// Konstanten-Deklarationen fuer den pririvo_CoreFunctions.
	/// </summary>
	public sealed class ConstFileNames
    {
        #region Constructors

        private ConstFileNames()
        {
        }

        #endregion

        // registry / files:
        public const string sStdRegExt				= ".dat";
		/// <summary>
		/// .man marks a mandatory profile hive, the counterpart of the .dat extension.
		/// </summary>
		public const string sStdManRegExt			= ".man";
		public const string sStdRegHive				= "ntuser.dat";
		public const string sStdManRegHive			= "ntuser.man";
		public const string sStdUsrClassHive		= "usrclass.dat";

		// User-Library
		public const string sACSFileExt				= "acsx";
		/// <summary>
		/// Must stay in step with sACSFileExt.
		/// </summary>
		public const string sACSSearchPattern		= "*.acsx";

		// Project files
		public const string sProjectFileExt			= "pmmp";

		// spezial files for profile migration
		public const string sDesktopIni				= "desktop.ini";

		// transactional File systemm and registry
		public const string sRegistryLogPattern					= ".log*";
		/// <summary>
		/// Transaction log files kept beside registry hives. Unlike these two, sRegistryLogPattern
		/// has no leading wildcard.
		/// </summary>
		public const string sRegistryBlfPattern					= "*.blf";
		public const string sRegistryRegTransMsPattern			= "*.regtrans-ms";
	}
}
