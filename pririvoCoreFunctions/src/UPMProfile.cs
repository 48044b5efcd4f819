/*
 * Names a profile folder, an INI settings file, one section of that file and a key within it, as
 * constants in a class that cannot be instantiated.
 */
namespace pririvo.CoreFunctions
{
	/// <summary>
	/// Konstanten-Deklarationen fuer ein UPM-Profil
	/// </summary>
	public sealed class UPMProfile
    {
        #region Constructors

        private UPMProfile()
        {
        }
        #endregion

		public const string sUPMBase		= "UPM_Profile";
		public const string sUPMSettings	= "UPMSettings.ini";

		// section
		public const string sUPMSettingsWinSection	= "Windows information";

		// keys
		public const string sUPMSettingsOSLang		= "OSLanguage";
	}
}
