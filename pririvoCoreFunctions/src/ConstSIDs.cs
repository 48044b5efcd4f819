/*
 * Holds three well-known Windows security identifiers in their string form, in a class whose
 * private constructor blocks instances.
 */
namespace pririvo.CoreFunctions
{
	/// <summary>
	/// SID-Konstanten-Deklarationen (WellKnownSIDs)
	/// </summary>
	public sealed class ConstSIDs
    {
        #region Constructors

        private ConstSIDs()
        {
        }
        #endregion

		public const string sSIDAdministrators			= "S-1-5-32-544";
		public const string sSIDLocalSystem				= "S-1-5-18";
		public const string sSIDRestrictedCode			= "S-1-5-12";
	}
}
