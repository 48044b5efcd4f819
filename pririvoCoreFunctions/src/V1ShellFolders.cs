namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Information on shell folders in .v1 profiles (Windows XP and Windows Server 2003),
    /// whose folder names depend on the language of the installation
    /// </summary>
    public class V1ShellFolders
    {
        /// <summary>
        /// Private constructor: all members are static and are filled by the static constructor
        /// below.
        /// </summary>
        private V1ShellFolders() { }

        /// <summary>
        /// column of Names holding the numeric path of a folder
        /// </summary>
        public static uint V1VarColumn = 0;

        /// <summary>
        /// row of V1Variables holding the variable names; also the column of Names holding the
        /// numeric path that is looked up in V1Variables
        /// </summary>
        public static uint V1VarItems = 0;

        /// <summary>
        /// row of V1Variables holding the numeric paths
        /// </summary>
        public static uint V1VarPath = 1;

        /// <summary>
        /// row of Names holding the language codes (LCIDLangCodes) of the columns
        /// </summary>
        public static uint V1LangRow = 0;

        /// <summary>
        /// first row of Names that is a folder
        /// </summary>
        public static uint V1FirstDataRow = 1;

        /// <summary>
        /// column of Names that is no language
        /// </summary>
        public static uint V1InvalidLangColumn = 0;

        /// <summary>
        /// delimiter of variables and of row numbers within numeric paths, e.g. ":22:\:19:"
        /// </summary>
        public static char[] V1VarDelimiters = { ':' };

        /// <summary>
        /// supported .v1 shell folder variables (row V1VarItems) and their numeric paths (row V1VarPath);
        /// the first 25 entries are in the order of the %PM_VAR_WKF...% placeholders of the migrator
        /// </summary>
        public static string[][] V1Variables = new string[2][];

        /// <summary>
        /// shell folders: row V1LangRow holds the language codes, every further row the numeric path
        /// of one folder (column V1VarColumn) and its name in each language (columns 1 to 25, see
        /// UserProfile.GetLanguage: 1 = UPM, 2 = German ... 25 = Czech)
        /// </summary>
        public static string[][] Names;

        /// <summary>
        /// Builds both tables once, on first access to any static member. Row n of Names (n >= 1)
        /// is the folder of V1Variables entry n - 1.
        /// </summary>
        static V1ShellFolders()
        {
            V1Variables[0] = new string[] {
                "acs_accessibility", "acs_accessories", "acs_admintools", "acs_appdata", "acs_cache", "acs_cookies",
                "acs_desktop", "acs_entertainment", "acs_favorites", "acs_history", "acs_links", "acs_localsettings",
                "acs_mymusic", "acs_mypictures", "acs_myvideos", "acs_nethood", "acs_personal", "acs_printhood",
                "acs_programs", "acs_recent", "acs_sendto", "acs_startmenu", "acs_startup", "acs_systemtools",
                "acs_templates", "acs_localappdata" };

            // each number is a row of Names
            V1Variables[1] = new string[] {
                @":22:\:19:\:2:\:1:", @":22:\:19:\:2:", @":22:\:19:\:3:", @":4:", @":12:\:5:", @":6:",
                @":7:", @":22:\:19:\:2:\:8:", @":9:", @":12:\:10:", @":9:\:11:", @":12:",
                @":17:\:13:", @":17:\:14:", @":17:\:15:", @":16:", @":17:", @":18:",
                @":22:\:19:", @":20:", @":21:", @":22:", @":22:\:19:\:23:", @":22:\:19:\:2:\:24:",
                @":25:", @":12:\:26:" };

            string[] asLangCodes = {
                string.Empty, LCIDLangCodes.sUPM, LCIDLangCodes.sDEU, LCIDLangCodes.sSPA, LCIDLangCodes.sENG, LCIDLangCodes.sFRA,
                LCIDLangCodes.sITA, LCIDLangCodes.sPOL, LCIDLangCodes.sELL, LCIDLangCodes.sPRT, LCIDLangCodes.sRUS, LCIDLangCodes.sTUR,
                LCIDLangCodes.sCHT, LCIDLangCodes.sJPN, LCIDLangCodes.sDUT, LCIDLangCodes.sCHS, LCIDLangCodes.sBRA, LCIDLangCodes.sDAN,
                LCIDLangCodes.sSWE, LCIDLangCodes.sNOR, LCIDLangCodes.sFIN, LCIDLangCodes.sARA, LCIDLangCodes.sHUN, LCIDLangCodes.sKOR,
                LCIDLangCodes.sHEB, LCIDLangCodes.sCES };

            // folder names per language, in the order of V1Variables
            string sEnglish = "Accessibility|Accessories|Administrative Tools|Application Data|Temporary Internet Files|Cookies|Desktop|Entertainment|Favorites|History|Links|Local Settings|My Music|My Pictures|My Videos|NetHood|My Documents|PrintHood|Programs|Recent|SendTo|Start Menu|Startup|System Tools|Templates|Application Data";
            string[] asNames = {
                sEnglish,   // UPM
                "Eingabehilfen|Zubehör|Verwaltung|Anwendungsdaten|Temporary Internet Files|Cookies|Desktop|Unterhaltungsmedien|Favoriten|Verlauf|Links|Lokale Einstellungen|Eigene Musik|Eigene Bilder|Eigene Videos|Netzwerkumgebung|Eigene Dateien|Druckumgebung|Programme|Recent|SendTo|Startmenü|Autostart|Systemprogramme|Vorlagen|Anwendungsdaten",
                "Accesibilidad|Accesorios|Herramientas administrativas|Datos de programa|Archivos temporales de Internet|Cookies|Escritorio|Entretenimiento|Favoritos|Historial|Vínculos|Configuración local|Mi música|Mis imágenes|Mis vídeos|Entorno de red|Mis documentos|Impresoras|Programas|Reciente|SendTo|Menú Inicio|Inicio|Herramientas del sistema|Plantillas|Datos de programa",
                sEnglish,
                "Accessibilité|Accessoires|Outils d'administration|Application Data|Temporary Internet Files|Cookies|Bureau|Divertissement|Favoris|Historique|Liens|Local Settings|Ma musique|Mes images|Mes vidéos|Voisinage réseau|Mes documents|Voisinage d'impression|Programmes|Recent|SendTo|Menu Démarrer|Démarrage|Outils système|Modèles|Application Data",
                "Accesso facilitato|Accessori|Strumenti di amministrazione|Dati applicazioni|Temporary Internet Files|Cookies|Desktop|Svago|Preferiti|Cronologia|Collegamenti|Impostazioni locali|Musica|Immagini|Video|Risorse di rete|Documenti|Stampanti|Programmi|Recent|SendTo|Menu Avvio|Esecuzione automatica|Utilità di sistema|Modelli|Dati applicazioni",
                "Ułatwienia dostępu|Akcesoria|Narzędzia administracyjne|Dane aplikacji|Temporary Internet Files|Cookies|Pulpit|Rozrywka|Ulubione|Historia|Łącza|Ustawienia lokalne|Moja muzyka|Moje obrazy|Moje wideo|NetHood|Moje dokumenty|PrintHood|Programy|Recent|SendTo|Menu Start|Autostart|Narzędzia systemowe|Szablony|Dane aplikacji",
                sEnglish,   // Greek
                "Acessibilidade|Acessórios|Ferramentas administrativas|Dados de aplicações|Temporary Internet Files|Cookies|Ambiente de trabalho|Entretenimento|Favoritos|Histórico|Ligações|Definições locais|As minhas músicas|As minhas imagens|Os meus vídeos|NetHood|Os meus documentos|PrintHood|Programas|Recent|SendTo|Menu Iniciar|Arranque|Ferramentas do sistema|Modelos|Dados de aplicações",
                "Специальные возможности|Стандартные|Администрирование|Application Data|Temporary Internet Files|Cookies|Рабочий стол|Развлечения|Избранное|Журнал|Ссылки|Local Settings|Моя музыка|Мои рисунки|Мои видеозаписи|NetHood|Мои документы|PrintHood|Программы|Recent|SendTo|Главное меню|Автозагрузка|Служебные|Шаблоны|Application Data",
                "Erişilebilirlik|Donatılar|Yönetimsel Araçlar|Application Data|Temporary Internet Files|Cookies|Masaüstü|Eğlence|Sık Kullanılanlar|Geçmiş|Bağlantılar|Local Settings|Müziğim|Resimlerim|Videolarım|NetHood|Belgelerim|PrintHood|Programlar|Recent|SendTo|Başlat Menüsü|Başlangıç|Sistem Araçları|Şablonlar|Application Data",
                sEnglish,   // Chinese
                sEnglish,   // Japanese
                "Toegankelijkheid|Bureau-accessoires|Systeembeheer|Application Data|Temporary Internet Files|Cookies|Bureaublad|Entertainment|Favorieten|Geschiedenis|Koppelingen|Local Settings|Mijn muziek|Mijn afbeeldingen|Mijn video's|NetHood|Mijn documenten|PrintHood|Programma's|Recent|SendTo|Menu Start|Opstarten|Systeemwerkset|Templates|Application Data",
                sEnglish,   // Chinese (simplified)
                "Acessibilidade|Acessórios|Ferramentas administrativas|Dados de aplicativos|Temporary Internet Files|Cookies|Área de trabalho|Entretenimento|Favoritos|Histórico|Links|Configurações locais|Minhas músicas|Minhas imagens|Meus vídeos|NetHood|Meus documentos|PrintHood|Programas|Recent|SendTo|Menu Iniciar|Inicializar|Ferramentas do sistema|Modelos|Dados de aplicativos",
                "Hjælpefunktioner|Tilbehør|Administration|Application Data|Temporary Internet Files|Cookies|Skrivebord|Underholdning|Foretrukne|Oversigt|Links|Lokale indstillinger|Min musik|Mine billeder|Mine videoer|NetHood|Dokumenter|PrintHood|Programmer|Recent|SendTo|Menuen Start|Start|Systemværktøjer|Skabeloner|Application Data",
                "Hjälpmedel|Tillbehör|Administrationsverktyg|Application Data|Temporary Internet Files|Cookies|Skrivbord|Underhållning|Favoriter|History|Länkar|Local Settings|Min musik|Mina bilder|Mina videoklipp|NetHood|Mina dokument|PrintHood|Program|Recent|SendTo|Start-meny|Autostart|Systemverktyg|Mallar|Application Data",
                "Tilgjengelighet|Tilbehør|Administrative verktøy|Programdata|Temporary Internet Files|Cookies|Skrivebord|Underholdning|Favoritter|Logg|Koblinger|Lokale innstillinger|Min musikk|Mine bilder|Mine videoer|NetHood|Mine dokumenter|PrintHood|Programmer|Recent|SendTo|Start-meny|Oppstart|Systemverktøy|Maler|Programdata",
                "Helppokäyttötoiminnot|Apuohjelmat|Valvontatyökalut|Application Data|Temporary Internet Files|Cookies|Työpöytä|Viihde|Suosikit|History|Linkit|Local Settings|Omat musiikkitiedostot|Omat kuvatiedostot|Omat videotiedostot|NetHood|Omat tiedostot|PrintHood|Ohjelmat|Recent|SendTo|Käynnistä-valikko|Käynnistys|Järjestelmätyökalut|Templates|Application Data",
                sEnglish,   // Arabic
                "Kisegítő lehetőségek|Kellékek|Felügyeleti eszközök|Application Data|Temporary Internet Files|Cookies|Asztal|Szórakozás|Kedvencek|Előzmények|Hivatkozások|Local Settings|Zene|Képek|Videók|NetHood|Dokumentumok|PrintHood|Programok|Recent|SendTo|Start menü|Indítópult|Rendszereszközök|Sablonok|Application Data",
                sEnglish,   // Korean
                sEnglish,   // Hebrew
                "Usnadnění|Příslušenství|Nástroje pro správu|Data aplikací|Temporary Internet Files|Cookies|Plocha|Zábava|Oblíbené položky|Historie|Odkazy|Local Settings|Hudba|Obrázky|Video|NetHood|Dokumenty|PrintHood|Programy|Recent|SendTo|Nabídka Start|Po spuštění|Systémové nástroje|Šablony|Data aplikací" };

            Names = new string[V1Variables[V1VarPath].Length + 1][];
            Names[V1LangRow] = asLangCodes;
            for (int nRow = 1; nRow < Names.Length; nRow++)
            {
                Names[nRow] = new string[asLangCodes.Length];
                Names[nRow][V1VarColumn] = V1Variables[V1VarPath][nRow - 1];
                for (int nLang = 1; nLang < asLangCodes.Length; nLang++)
                {
                    Names[nRow][nLang] = asNames[nLang - 1].Split('|')[nRow - 1];
                }
            }
        }
    }
}
