namespace pririvo.CoreFunctions
{
	/// <summary>
	/// Konstanten-Deklarationen fuer das Projekt-Framework ACS.
	/// </summary>
	public sealed class ConstProductInformation
	{
		public const string sVendorName = "pririvo";	// Hersteller des Produktes
		public const string sProductName = "Profile Migrator"; // Produktname
		public const string CredentialsSeed = "CredentialsSeed";

		/// <summary>
		/// Private constructor: the class only holds constants and cannot be instantiated.
		/// </summary>
		private ConstProductInformation()
        {
        }
	}
}
