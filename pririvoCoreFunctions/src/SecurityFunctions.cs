using System;
using System.Security.AccessControl;
using System.Security;
using pririvo.Resources;
using pririvo.CustomExceptions;

namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Stellt Security- und Permission-Funktionalitäten bereit.
    /// </summary>
    public sealed partial class SecurityFunctions
    {
        /// <summary>
        /// Enthält eine Aufzählung aller Objekttypen, die für
        /// Permissionfunktionen zur Verfügung stehen.
        /// </summary>
        public enum ObjectTypes
        {
            /// <summary>
            /// The numbers are not in declaration order; Service is 0x2 and Printer 0x3.
            /// </summary>
            None = 0x0,             // Dummy-Objekt, noch nicht festgelegt
            FileFolder = 0x1,       // Datei oder Ordner innerhalb eines Dateisystem
            Printer = 0x3,          // Drucker
            Service = 0x2,          // UNIX Service (noch nicht spezifiziert)
            RegistryKey = 0x4,      // Registry-Schlüssel (Key) innerhalb einer Hive
            Share = 0x5,            // Windows-Freigabe
            KernelObj = 0x6,        // Kernel-Objekt (noch nicht spezifiert)
            WindowObj = 0x7,        // Fenster-Objekt (noch nicht spezifiert)
            DSObj = 0x8,            // AD-Objekt (noch nicht spezifiert)
            DSObjAll = 0x9,         // AD-Objekt mit allen Eigenschaften (noch nicht spezifiert)
            ProvDefObj = 0xA,       // ...(noch nicht spezifiert)
            WMIGuidObj = 0xB,       // ...(noch nicht spezifiert)
            RegWow6432Key = 0xC     // Registry-Schlüssel (Key) innerhalb einer Hive im 64-Bit-Modus
        };

        /// <summary>
        /// Initialisiert eine Instanz der Unterklasse.
        /// </summary>
        private SecurityFunctions()
        {
        }

        /// <summary>
        /// Gibt die Benutzernamen für die angegebene SID zurück.
        /// </summary>
        /// <param name="ssSID">Die SID, für die der Benutzername bestimmt werden soll.</param>
        /// <returns>Der Benutzername.</returns>
        public unsafe static string GetUserNameFromSID(string ssSID)
        {
            string sUserName = null;

            sUserName = LookupAccountSidWrapper(ssSID, 0);
            return sUserName;
        }

        /// <summary>
        /// Gibt die SID für den angegebenen Benutzer zurück.
        /// </summary>
        /// <param name="sUserName">Der Benutzer, für den die SID bestimmt werden soll.</param>
        /// <returns>Die SID.</returns>
        public static string GetSidFromUserName(string sUserName)
        {
            System.Security.Principal.SecurityIdentifier oSID = null;
            string tmpString = null;

            if (String.IsNullOrEmpty(sUserName))
            {
                throw new System.ArgumentNullException("sUserName");
            }

            System.Security.Principal.NTAccount NT_Object = new System.Security.Principal.NTAccount(sUserName);

            oSID = (System.Security.Principal.SecurityIdentifier)NT_Object.Translate(typeof(System.Security.Principal.SecurityIdentifier));

            tmpString = (oSID == null) ? string.Empty : oSID.ToString();

            return tmpString;
        }

        /// <summary>
        /// Stellt den Authorisationssuffix für den aktuellen Benutzer (Computer) zur Verfügung,
        /// der für die Authorisation und Identifizierung eingesetzt wird.
        /// </summary>
        /// <param name="bForceWrite">Ist dieser Parameter nicht gesetzt,
        /// wird der Suffix nur dann intialisiert, wenn noch keine vorhanden ist.
        /// Ansonsten wird ein neuer erstellt (der sich ergibt aus der bisher
        /// danach verwendeten Routinen).</param>
        public static void FirstStart(bool bForceWrite)
        {
            // ValueExists returning anything other than true means the seed is missing, so it is
            // written.
            bool bErrorCannotBeCaused = true;
            string sNewSeed = null;

            DateTime oCurrentDate = DateTime.Now;
            // This exact format must match the one ReadSeedInformation parses.
            sNewSeed = oCurrentDate.ToString("yyyy-MM-dd HH:mm:ss");

            if (bForceWrite || (RegistryFunctions.ValueExists(false, "Software\\pririvo\\Profile Migrator", "CredentialsSeed") != bErrorCannotBeCaused))
            {
                // The date string is stored as binary registry data and read back through
                // GetBinaryValueAsString.
                RegistryFunctions.WriteStringValueEx(false, "Software\\pririvo\\Profile Migrator", "CredentialsSeed", sNewSeed, Microsoft.Win32.RegistryValueKind.Binary, true);
            }
        }

        /// <summary>
        /// Ermittelt die Zeit- und Datumandaten als DateTime.
        /// </summary>
        /// <returns>Die ausgelesen Zeiten und Daten.</returns>
        public static DateTime ReadSeedInformation()
        {
            DateTime currentDate;

            string sDate = null;
            Microsoft.Win32.RegistryValueKind eValueKind = default(Microsoft.Win32.RegistryValueKind);

            currentDate = new DateTime();

            // No seed stored yet: DateTime.MinValue, which the callers treat as "no seed".
            if (!RegistryFunctions.ValueExists(false, "Software\\pririvo\\Profile Migrator", "CredentialsSeed"))
                return DateTime.MinValue;

            sDate = RegistryFunctions.GetBinaryValueAsString(false, "Software\\pririvo\\Profile Migrator", "CredentialsSeed", ref eValueKind);
            // Throws FormatException if the stored value is not in the exact format written by
            // FirstStart; the invariant culture keeps parsing independent of the machine locale.
            currentDate = DateTime.ParseExact(sDate, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            return currentDate;
        }
    }
}
