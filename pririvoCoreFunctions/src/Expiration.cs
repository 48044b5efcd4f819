namespace pririvo.CoreFunctions
{
	/// <summary>
	/// Summary description for Expiration.
	/// 
	/// Diese Klasse ermöglicht das Einofusieren des Ablaufdatums in den Code.
	/// </summary>
	public sealed class Expiration
	{
		private static Expiration _instance;
		public const string EndDate = "";
		public const string BetaRevision = "2";

		// dieser Parameter muss durch die Verwender des Framework gefuellt werden...
		public string AppTag = "";

		/// <summary>
		/// Creates the one shared instance on first call, so an AppTag set by callers is seen by
		/// every later caller.
		/// </summary>
		public static Expiration Instance()
		{
			if (_instance == null)
			{
				_instance = new Expiration();
			}
			return _instance;
		}

		public static bool BetaRelease = false;
	}
}
