/*
 * Holds fixed strings for folder names, path variables, directory-service and renaming markers,
 * registry subkeys and value names, plus one shared character array. These sit in two classes
 * whose private constructors block instances, so they serve only as containers of constants.
 */
namespace pririvo.CoreFunctions
{
	/// <summary>
	/// Konstanten-Deklarationen fuer pririvo_CoreFunctions.
	/// </summary>
	public sealed class ConstPaths
    {
        #region Constructors

        private ConstPaths()
        {
        }
        #endregion

		public const string sUserLibrary		= "UserLibrary";
		public const string sPririvoLibrary		= "Pririvo";

		// You can specify predefined variables in a path with the following values:
		public const string sVarUsername		= "%username%";   
		public const string sVarUserdomain		= "%userdomain%";
		public const string sVarUserProfile		= "userprofile";
		public const string sVarSystemRoot		= "systemroot";	// c:\windows

		/// <summary>
		/// Unlike the constants, this is a static array whose elements can be changed at run time,
		/// and every user of the class sees that change.
		/// </summary>
		public static char[] acInvalidChars = new char[] { '/', ':', '?', '"', '<', '>', '|' };

		public const string sLDAPPrefix			= "LDAP://";

		public const string sRenamingAppendix	= "-Renamed";

		// id optionen der xml-dateien
		public const string sIDWinDir			= "Windows";
		public const string sIDProgramFiles		= "Program Files";
		public const string sIDUserProfiles		= "User Profiles";
		/// <summary>
		/// The leading space lets it be appended directly: sIDProgramFiles + sX86Appendix gives
		/// "Program Files (x86)".
		/// </summary>
		public const string sX86Appendix		= " (x86)";

		// registry access
		public const string sRegKey_IE_Main			= "Software\\Microsoft\\Internet Explorer\\Main";
		public const string sRegValue_LocalPage		= "Local Page";
		/// <summary>
		/// The keys in this group are subkey paths without a hive name, so they are opened below a
		/// root key the caller chooses.
		/// </summary>
		public const string sRegKey_ShellFolders	= @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
		public const string sRegValue_Fonts			= "Fonts";
		public const string sRegValue_LocalAppData	= "Local AppData";
		public const string sRegKey_WMP				= @"Software\Microsoft\Keyboard\Native Media Players\WMP";
		public const string sRegValue_ExePath		= "ExePath";
		public const string sRegKey_StartPage		= @"Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage";
		public const string sRegKey_StartPage2		= @"Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage2";
		public const string sRegValue_ProgramsCache	= "ProgramsCache";

		/// <summary>
		/// Starts with a backslash, so it joins a folder path that has no trailing separator.
		/// </summary>
		public const string sInternetExplorerExeSubPath		 = "\\Internet Explorer\\iexplore.exe";
		public const string sSoftwareClassesPath             = @"Software\Classes";
    }

	public sealed class V2ProfilePath
    {
        private V2ProfilePath()
        {
        }

		public const string AppData	  = "AppData";
		public const string Contacts  = "Contacts";
		public const string Links	  = "Links";
		public const string Searches  = "Searches";
	}
}
