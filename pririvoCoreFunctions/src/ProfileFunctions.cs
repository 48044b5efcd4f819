using System;
using pririvo.CustomExceptions;
using pririvo.Resources;

namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Stellt Funktionen für die Bereitstellung von Profilen zur Verfügung
    /// </summary>
    public sealed class ProfileFunctions
    {
        /// <summary>
        /// Initialisiert eine Instanz der Unterklasse.
        /// </summary>
        private ProfileFunctions()
        {
        }

        /// <summary>
        /// Gibt den Namen der Registry-Datei des Benutzerprofils relativ
        /// zu einem angegebenen Verzeichnis und den verfügbaren Profiltypen
        /// zurück.
        /// </summary>
        /// <param name="ssProfilePath">Das Pfadverzeichnis, indem nach dem
        /// Benutzerprofil gesucht werden soll</param>
        /// <param name="ssUserName">Der Name des Benutzers. Die initiale
        /// Profil-Bereitstellung legt als Registry-Datei zwar nur den
        /// Benutzernamen + ".dat" an, es kann aber die Situation auftreten,
        /// dass Profile mit älteren Versionen (beta, rtm) nicht gefunden
        /// werden können, so dass über den Benutzernamen eine gezielte Suche
        /// möglich ist.</param>
        /// <returns>Registry-Dateiname relativ zum angegebenen Pfad.</returns>
        public static string GetUserHive(string ssProfilePath, string ssUserName)
        {
            string sUserHive = null;

            if (ssProfilePath == null || ssProfilePath == string.Empty)
            {
                throw new ArgumentNullException("ssProfilePath");
            }

            sUserHive = null;

            // The profile type decides the hive file name; the order of checks in GetProfileType
            // sets precedence when several hive files exist.
            switch (GetProfileType(ssProfilePath, ssUserName))
            {
                case ConstProfiles.ProfileType.Roaming:
                    sUserHive = "ntuser.dat";
                    break;
                case ConstProfiles.ProfileType.Mandatory:
                    sUserHive = "ntuser.man";
                    break;
                case ConstProfiles.ProfileType.pririvoPROFILE:
                    // Only this type depends on the user name; a null name gives just ".dat".
                    sUserHive = ssUserName + ".dat";
                    break;
                default:
                    // An uninitialized profile (no hive found) is an error here rather than a null
                    // result.
                    throw new ObjectNotFoundException(HelperFunctions.FormatHelper(
                        Resources.Errors.ObjNotFoundInContainer, "Registry Hive", ssProfilePath));
            }

            return sUserHive;
        }

        /// <summary>
        /// Stellt ein neues Profilverzeichnis bereit.
        /// </summary>
        /// <param name="ssProfilePath">Ziel-Verzeichnis, indem das neue Profilverzeichnis erstellt werden soll.</param>
        /// <param name="ssUserSID">Die SID des Benutzers, für den dieses Profil erstellt werden soll.</param>
        /// <param name="bTargetUPM">False, wenn ein HUP/RUP-Profil erstellt werden soll.
        /// True, wenn ein UPM-Profil erstellt werden soll</param>
        public static void CreateNewProfileContainer(string ssProfilePath, string ssUserSID, bool bTargetUPM)
        {
            string[] ssaSIDList = null;

            if (string.IsNullOrEmpty(ssProfilePath))
            {
                throw new ArgumentNullException("ssProfilePath");
            }

            if (string.IsNullOrEmpty(ssUserSID))
            {
                throw new ArgumentNullException("ssUserSID");
            }

            FileSystemFunctions.CreateDir(ssProfilePath, true);

            // The user, Local System (S-1-5-18) and the built-in Administrators group
            // (S-1-5-32-544) all get the same grant.
            ssaSIDList = new string[3];
            ssaSIDList[0] = ssUserSID;
            ssaSIDList[1] = "S-1-5-18";
            ssaSIDList[2] = "S-1-5-32-544";

            // 0x10000000 is GENERIC_ALL; the last argument depends on bTargetUPM and is passed as
            // 0 for UPM targets and 1 otherwise.
            SecurityFunctions.AddACEsFromSIDs(
                ssProfilePath,
                _SE_OBJECT_TYPE.SE_FILE_OBJECT,
                ssaSIDList,
                _ACCESS_MODE.GRANT_ACCESS,
                0x10000000u,
                3u,
                1,
                1,
                bTargetUPM ? 0 : 1);
        }

        /// <summary>
        /// Wie CreateProfile, erstellt aber zusätzlich eine Kopie des Standard-Benutzerprofils im
        /// der ntuser.dat darin personalisiert, so dass der neue Benutzer nicht von Neuem anfangen
        /// muss die Arbeitsumgebung zu konfigurieren.
        /// </summary>
        /// <param name="ssProfilePath">Ziel-Verzeichnis, indem das neue Profilverzeichnis erstellt werden soll.</param>
        /// <param name="ssTemplateProfilePath">Quellverzeichnis, in dem das Standard-Benutzerprofil liegt.</param>
        /// <param name="ssUserSID">Die SID des Benutzers, für den dieses Profil erstellt werden soll.</param>
        /// <param name="bDoNotSetOwner">False, wenn ein HUP/RUP-Profil erstellt werden soll.
        /// True, wenn ein UPM-Profil erstellt werden soll</param>
        public static void PersonalizeDefaultProfile(string ssProfilePath, string ssTemplateProfilePath, string ssUserSID, bool bDoNotSetOwner)
        {
            string sUserName = null;
            string sProfileHiveFullPath = null;

            if (string.IsNullOrEmpty(ssProfilePath))
            {
                throw new ArgumentNullException("ssProfilePath");
            }

            if (string.IsNullOrEmpty(ssTemplateProfilePath))
            {
                throw new ArgumentNullException("ssTemplateProfilePath");
            }

            if (string.IsNullOrEmpty(ssUserSID))
            {
                throw new ArgumentNullException("ssUserSID");
            }

            // The container and its ACL must exist before the template is copied into it.
            CreateNewProfileContainer(ssProfilePath, ssUserSID, bDoNotSetOwner);

            FileSystemFunctions.CopyDir(ssTemplateProfilePath, ssProfilePath, true);

            // The name is taken from the SID so desktop.ini files and the hive lookup use the
            // account's own name.
            sUserName = SecurityFunctions.GetUserNameFromSID(ssUserSID);

            FileSystemFunctions.PersonalizeDesktopINIs(ssProfilePath, sUserName);

            // 16 is the directory attribute value applied to the profile folder.
            FileSystemFunctions.SetFSAttribs(ssProfilePath, 16u);

            // Fails with ObjectNotFoundException if the copied template holds none of the known
            // hive files.
            sProfileHiveFullPath = ssProfilePath + "\\" + GetUserHive(ssProfilePath, sUserName);

            // Runs after the copy so the hive taken from the template gets the new user's
            // permissions.
            ResetPermissionsOnRegistryHive(sProfileHiveFullPath, ssUserSID);
        }

        /// <summary>
        /// Gibt den Typ des Profils zurück. Ein Drittparteien-Analyse-Tool, das
        /// nicht von pririvo stammt, kann nur Roaming und UPM-Profilen vernünftig
        /// unterscheiden. Über den Benutzernamen können pririvo-Profile erkannt
        /// werden.
        /// </summary>
        /// <param name="ssProfilePath">Der Pfad, indem der Registry-Hive enthalten sein müsste.</param>
        /// <param name="ssUserName">Der Name des Benutzers, für den der Profiltyp bestimmt werden soll.
        /// Darf leer sein, wenn das Drittparteien-Tool nicht in der Lage ist, pririvo-Profile zu erkennen.</param>
        public static ConstProfiles.ProfileType GetProfileType(string ssProfilePath, string ssUserName)
        {
            ConstProfiles.ProfileType eProfileType;

            if (string.IsNullOrEmpty(ssProfilePath))
            {
                throw new ArgumentNullException("ssProfilePath");
            }

            // ntuser.dat is checked before ntuser.man, so a folder holding both counts as roaming.
            if (FileSystemFunctions.FileExists(ssProfilePath + "\\" + "ntuser.dat"))
            {
                eProfileType = ConstProfiles.ProfileType.Roaming;
            }
            else if (FileSystemFunctions.FileExists(ssProfilePath + "\\" + "ntuser.man"))
            {
                eProfileType = ConstProfiles.ProfileType.Mandatory;
            }
            else if (!string.IsNullOrEmpty(ssUserName) && FileSystemFunctions.FileExists(ssProfilePath + "\\" + ssUserName + ".dat"))
            {
                eProfileType = ConstProfiles.ProfileType.pririvoPROFILE;
            }
            else
            {
                eProfileType = ConstProfiles.ProfileType.uninitialized;
            }

            return eProfileType;
        }

        /// <summary>
        /// Setzt die ACLs auf einem angegebenen Registry-Hive zurück. Gedacht ist diese
        /// Funktion nur für temporär geöffnete Hives, die unbedingten Vollzugriff für den
        /// angegebenen Benutzer benötigen. 
        /// </summary>
        /// <param name="ssProfilePath">Der Dateipfad des Registry-Hives.</param>
        /// <param name="ssUserSID">Die SID des Benutzers, der den Vollzugriff auf dem Registry-Hive
        /// erhalten soll</param>
        public static void ResetPermissionsOnRegistryHive(string ssProfilePath, string ssUserSID)
        {
            string sTempHandle = null;

            // A hive name generated from the SID is the mount point while the file is loaded.
            sTempHandle = HelperFunctions.GenerateHiveName(ssUserSID, false);

            RegistryFunctions.LoadHive(ssProfilePath, sTempHandle);
            
            // Also try to set permissions on Registry Hive
            try
            {
                RegistryFunctions.ResetSecurity(sTempHandle, ssUserSID);
            }
            finally
            {
              // Unloads even when ResetSecurity throws, so the hive file is not left locked.
              RegistryFunctions.UnloadHive(ssProfilePath, sTempHandle);
            }
        }
    }
}
