namespace pririvo.CoreFunctions
{
	/// <summary>
	/// ##7.1 Globals (Constants)
	/// </summary>
	public sealed class LCIDLangCodes
    {
        #region Constructors

        private LCIDLangCodes()
        {
        }
		#endregion

		/// <summary>
		/// Values up to 31 are decimal primary language IDs. The four-digit values further down are
		/// full LCIDs that also carry a sublanguage.
		/// </summary>
		public const string sCHT = "4"; // Chinese (Simplified)
		public const string sPOR = "22"; // Portuguese
		public const string sARA = "1"; // Arabic

		public const string sCES = "5"; // Czech 
		public const string sDAN = "6"; // Danish 
		public const string sDEU = "7"; // German 
		public const string sELL = "8"; // Greek 
		public const string sENG = "9"; // English 
		public const string sSPA = "10"; // Spanish 
		public const string sFIN = "11"; // Finnish 
		public const string sFRA = "12"; // French 
		public const string sHEB = "13"; // Hebrew 
		public const string sHUN = "14"; // Hungarian 
		public const string sITA = "16"; // Italian 
		public const string sJPN = "17"; // Japanese 
		public const string sKOR = "18"; // Korean 
		public const string sDUT = "19"; // Dutch 
		public const string sNOR = "20"; // Norwegian 
		public const string sPOL = "21"; // Polish 
		public const string sRUS = "25"; // Russian 
		public const string sSWE = "29"; // Swedish 
		public const string sTUR = "31"; // Turkish 
		/// <summary>
		/// Not a language ID, and not part of LcidIsoMapping.
		/// </summary>
		public const string sUPM = "255"; // Translated with UPM

		public const string sTWC = "1028"; // Chinese (Traditional)
		public const string sHKC = "3076"; // Chinese (Hongkong)
		public const string sCHS = "2052"; // Chinese (Simplified)
		public const string sBRA = "1046"; // Portuguese (Brazilian)
		public const string sPRT = "2070"; // Portuguese (Portugal)

		/// <summary>
		/// Row indexes into LcidIsoMapping: row 0 holds the language code, row 1 the ISO code at
		/// the same column.
		/// </summary>
		public static uint LCIDRow = 0;
		public static uint ISO2LetterRow = 1;

		/// <summary>
		/// Both rows must keep the same length and order. Column 13 pairs sBRA with "pt", as column
		/// 7 does for sPOR, so a search by ISO code from the start meets sPOR first. sTWC, sHKC,
		/// sCHS and sPRT are absent.
		/// </summary>
		public static string[][] LcidIsoMapping =
		{
			new string[]{sDEU, sSPA, sENG, sFRA, sITA, sPOL,
							sELL, sPOR, sRUS, sTUR, sCHT, sJPN,
							sDUT, sBRA, sDAN, sSWE, sNOR, sFIN,
							sKOR, sARA, sHUN, sHEB, sCES},
			new string[] {"de", "es", "en", "fr", "it", "pl",
							 "el", "pt", "ru", "tr", "zh", "ja",
							 "nl", "pt", "da", "sv", "no", "fi",
							 "ko", "ar", "hu", "he", "cs" }
		};
	}
}
