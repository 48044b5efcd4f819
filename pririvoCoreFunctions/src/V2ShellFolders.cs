namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Information on shell folders in .v2 profiles
    /// </summary>
    public class V2ShellFolders
    {
        /// <summary>
        /// Private constructor: all members are static and are filled by the static constructor
        /// below.
        /// </summary>
        private V2ShellFolders() { }

        #region .v2 shell folder mapping file

       /// <summary>
        /// column containing variables in .v2 profile shell folder mapping file
        /// </summary>
        public static uint V2VarColumn = 0;
        
        /// <summary>
        /// column containing values in .v2 profile shell folder mapping file
        /// </summary>
        public static uint V2DataColumn = 1;
        
        /// <summary>
        /// number of table items
        /// </summary>
        public static uint V2VarItems = 0;
        
        /// <summary>
        /// value path within .v2 shell folder mapping file
        /// </summary>
        public static uint V2VarPath = 1;
        
        /// <summary>
        /// first row that is not a header
        /// </summary>
        public static uint V2FirstDataRow = 0;

        /// <summary>
        /// delimiter used to separate data in .v2 profile shell folder mapping file
        /// </summary>
        public static char[] V2VarDelimiters = { ':' };

        /// <summary>
        /// supported .v2 shell folder variables and their defaults, source:
        /// http://support.microsoft.com/kb/947373
        /// </summary>
        public static string[][] V2Variables = new string[2][];

        #endregion

        /// <summary>
        /// possible shell folders as array with both registry and filesystem values
        /// </summary>
        public static string[][] Names = new string[29][];

        /// <summary>
        /// Builds both tables once, on first access to any static member. Names depends on
        /// V2Variables, so V2Variables must be filled first.
        /// </summary>
        static V2ShellFolders()
        {
            // Row 0 holds the variable names and row 1 their default paths. Both rows need 29
            // entries so that index i refers to the same folder in each row and in Names.
            V2Variables[0] = new string[29];
            V2Variables[1] = new string[29];

            V2Variables[0][0] = "acs_accessibility";
            V2Variables[0][1] = "acs_accessories";
            V2Variables[0][2] = "acs_admintools";
            V2Variables[0][3] = "acs_appdata";
            V2Variables[0][4] = "acs_cache";
            V2Variables[0][5] = "acs_contacts";
            V2Variables[0][6] = "acs_cookies";
            V2Variables[0][7] = "acs_desktop";
            V2Variables[0][8] = "acs_downloads";
            V2Variables[0][9] = "acs_favorites";
            V2Variables[0][10] = "acs_history";
            V2Variables[0][11] = "acs_links";
            V2Variables[0][12] = "acs_localappdata";
            V2Variables[0][13] = "acs_localsettings";
            V2Variables[0][14] = "acs_mymusic";
            V2Variables[0][15] = "acs_mypictures";
            V2Variables[0][16] = "acs_myvideos";
            V2Variables[0][17] = "acs_nethood";
            V2Variables[0][18] = "acs_personal";
            V2Variables[0][19] = "acs_printhood";
            V2Variables[0][20] = "acs_programs";
            V2Variables[0][21] = "acs_recent";
            V2Variables[0][22] = "acs_savedgames";
            V2Variables[0][23] = "acs_searches";
            V2Variables[0][24] = "acs_sendto";
            V2Variables[0][25] = "acs_startmenu";
            V2Variables[0][26] = "acs_startup";
            V2Variables[0][27] = "acs_systemtools";
            V2Variables[0][28] = "acs_templates";

            // In each path, a token ":n:" is colon-delimited (see V2VarDelimiters), and every
            // entry ends with the token for its own index. For example, entry 26 ends with ":26:"
            // and is nested under the tokens of entries 3, 25 and 20.
            V2Variables[1][0] = @":3:\Microsoft\Windows\:25:\:20:\:1:\:0:";
            V2Variables[1][1] = @":3:\Microsoft\Windows\:25:\:20:\:1:";
            V2Variables[1][2] = @":3:\Microsoft\Windows\:25:\:20:\:2:";
            V2Variables[1][3] = @":3:";
            V2Variables[1][4] = @":12:\Microsoft\Windows\:4:";
            V2Variables[1][5] = @":5:";
            V2Variables[1][6] = @":3:\Microsoft\Windows\:6:";
            V2Variables[1][7] = @":7:";
            V2Variables[1][8] = @":8:";
            V2Variables[1][9] = @":9:";
            V2Variables[1][10] = @":12:\Microsoft\Windows\:10:";
            V2Variables[1][11] = @":11:";
            V2Variables[1][12] = @":12:";
            V2Variables[1][13] = @":13:";
            V2Variables[1][14] = @":14:";
            V2Variables[1][15] = @":15:";
            V2Variables[1][16] = @":16:";
            V2Variables[1][17] = @":3:\Microsoft\Windows\:17:";
            V2Variables[1][18] = @":18:";
            V2Variables[1][19] = @":3:\Microsoft\Windows\:19:";
            V2Variables[1][20] = @":3:\Microsoft\Windows\:25:\:20:";
            V2Variables[1][21] = @":3:\Microsoft\Windows\:21:";
            V2Variables[1][22] = @":22:";
            V2Variables[1][23] = @":23:";
            V2Variables[1][24] = @":3:\Microsoft\Windows\:24:";
            V2Variables[1][25] = @":3:\Microsoft\Windows\:25:";
            V2Variables[1][26] = @":3:\Microsoft\Windows\:25:\:20:\:26:";
            V2Variables[1][27] = @":3:\Microsoft\Windows\:25:\:20:\:1:\:27:";
            V2Variables[1][28] = @":3:\Microsoft\Windows\:28:";

            // Each Names row is a pair: [0] is the variable path from V2Variables, and [1] is the
            // plain folder name.
            Names[0] = new string[2];
            Names[1] = new string[2];
            Names[2] = new string[2];
            Names[3] = new string[2];
            Names[4] = new string[2];
            Names[5] = new string[2];
            Names[6] = new string[2];
            Names[7] = new string[2];
            Names[8] = new string[2];
            Names[9] = new string[2];
            Names[10] = new string[2];
            Names[11] = new string[2];
            Names[12] = new string[2];
            Names[13] = new string[2];
            Names[14] = new string[2];
            Names[15] = new string[2];
            Names[16] = new string[2];
            Names[17] = new string[2];
            Names[18] = new string[2];
            Names[19] = new string[2];
            Names[20] = new string[2];
            Names[21] = new string[2];
            Names[22] = new string[2];
            Names[23] = new string[2];
            Names[24] = new string[2];
            Names[25] = new string[2];
            Names[26] = new string[2];
            Names[27] = new string[2];
            Names[28] = new string[2];


            // V2VarPath is 1, so column 0 copies the default paths from V2Variables row 1.
            // Changing V2VarPath changes which row is copied here.
            Names[0][0] = V2Variables[V2VarPath][0];
            Names[1][0] = V2Variables[V2VarPath][1];
            Names[2][0] = V2Variables[V2VarPath][2];
            Names[3][0] = V2Variables[V2VarPath][3];
            Names[4][0] = V2Variables[V2VarPath][4];
            Names[5][0] = V2Variables[V2VarPath][5];
            Names[6][0] = V2Variables[V2VarPath][6];
            Names[7][0] = V2Variables[V2VarPath][7];
            Names[8][0] = V2Variables[V2VarPath][8];
            Names[9][0] = V2Variables[V2VarPath][9];
            Names[10][0] = V2Variables[V2VarPath][10];
            Names[11][0] = V2Variables[V2VarPath][11];
            Names[12][0] = V2Variables[V2VarPath][12];
            Names[13][0] = V2Variables[V2VarPath][13];
            Names[14][0] = V2Variables[V2VarPath][14];
            Names[15][0] = V2Variables[V2VarPath][15];
            Names[16][0] = V2Variables[V2VarPath][16];
            Names[17][0] = V2Variables[V2VarPath][17];
            Names[18][0] = V2Variables[V2VarPath][18];
            Names[19][0] = V2Variables[V2VarPath][19];
            Names[20][0] = V2Variables[V2VarPath][20];
            Names[21][0] = V2Variables[V2VarPath][21];
            Names[22][0] = V2Variables[V2VarPath][22];
            Names[23][0] = V2Variables[V2VarPath][23];
            Names[24][0] = V2Variables[V2VarPath][24];
            Names[25][0] = V2Variables[V2VarPath][25];
            Names[26][0] = V2Variables[V2VarPath][26];
            Names[27][0] = V2Variables[V2VarPath][27];
            Names[28][0] = V2Variables[V2VarPath][28];

            Names[0][1] = "Accessibility";
            Names[1][1] = "Accessories";
            Names[2][1] = "Administrative Tools";
            // Entries 12 and 13 both map to "AppData\Local". A lookup by folder name therefore
            // matches more than one index.
            Names[3][1] = "AppData\\Roaming";
            Names[4][1] = "Temporary Internet Files";
            Names[5][1] = "Contacts";
            Names[6][1] = "Cookies";
            Names[7][1] = "Desktop";
            Names[8][1] = "Downloads";
            Names[9][1] = "Favorites";
            Names[10][1] = "History";
            Names[11][1] = "Links";
            Names[12][1] = "AppData\\Local";
            Names[13][1] = "AppData\\Local";
            Names[14][1] = "Music";
            Names[15][1] = "Pictures";
            Names[16][1] = "Videos";
            Names[17][1] = "Network Shortcuts";
            Names[18][1] = "Documents";
            Names[19][1] = "Printer Shortcuts";
            Names[20][1] = "Programs";
            Names[21][1] = "Recent";
            Names[22][1] = "Saved Games";
            Names[23][1] = "Searches";
            Names[24][1] = "SendTo";
            Names[25][1] = "Start Menu";
            Names[26][1] = "Startup";
            Names[27][1] = "System Tools";
            Names[28][1] = "Templates";
        }

    }
}
