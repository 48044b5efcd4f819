namespace pririvo.CoreFunctions
{
	using System;

	/// <summary>
	/// Constants and enumerations for dealing with virtualized directories
	/// </summary>
    public sealed class Virtualize
    {
        /// <summary>
        /// Private constructor: the class only holds constants and static tables and is never
        /// instantiated.
        /// </summary>
        private Virtualize() { }

        /// <summary>
        /// Default system drive, assumed to be constant
        /// </summary>
        public const string sDefSysDrive = @"C:\";

        /// <summary>
        /// Virtual directories for Windows XP and Windows Server 2003
        /// </summary>
        public static string[][] VirtDirsV1 = new string[][] {
          new string[] { "7", "Windows", "Programme", "Dokumente und Einstellungen" },
          new string[] { "10", "Windows", "Archivos de programa", "Documents and Settings" },
          new string[] { "9", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "12", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "16", "Windows", "Programmi", "Documents and Settings" },
          new string[] { "21", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "8", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "2070", "Windows", "Programas", "Documentos e definições" },
          new string[] { "25", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "31", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "4", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "17", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "19", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "2052", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "1046", "Windows", "Arquivos de programas", "Documents and Settings" },
          new string[] { "6", "Windows", "Programmer", "Documents and Settings" },
          new string[] { "29", "Windows", "Program", "Documents and Settings" },
          new string[] { "20", "Windows", "Programfiler", "Documents and Settings" },
          new string[] { "11", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "1", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "14", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "18", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "13", "Windows", "Program Files", "Documents and Settings" },
          new string[] { "5", "Windows", "Program Files", "Documents and Settings" }
        };

        /// <summary>
        /// Virtual directories for Windows Vista and Windows 7
        /// </summary>
        public static string[] VirtDirsV2 = new string[] { "Windows", "Program Files", "Users" };

		/// <summary>
		/// processing flags
		/// </summary>
		[FlagsAttribute]
		public enum VirtFlags : int 
		{
			/// <summary>Used for initialization</summary>
			None				= 0x0001,	// Used for initialization
			/// <summary>Do not virtualize (still, maybe, output to filesystem will be virtualized)</summary>
			DoNotVirtualize		= 0x0002,	// Do not virtualize (still, maybe, output to filesystem will be virtualized)
			/// <summary>Virtualize</summary>
			Virtualize			= 0x0004,	// Virtualize
			/// <summary>Virtualize entirely twice</summary>
			VirtualizeBinary	= 0x0008,	// Virtualize entirely twice
			/// <summary>Copy binary data that cannot be read as a string byte for byte</summary>
			convertBinToSZ		= 0x0010
		}
	}
}
