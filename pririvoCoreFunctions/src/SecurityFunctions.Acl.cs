using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using pririvo.CustomExceptions;
using pririvo.Resources;

namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Objektart für AddACEsFromSIDs (Werte wie SE_OBJECT_TYPE der Win32-API).
    /// </summary>
    public enum _SE_OBJECT_TYPE
    {
        SE_FILE_OBJECT = 1
    }

    /// <summary>
    /// Art der Rechtevergabe für AddACEsFromSIDs (Werte wie ACCESS_MODE der Win32-API).
    /// </summary>
    public enum _ACCESS_MODE
    {
        GRANT_ACCESS = 1
    }

    /// <summary>
    /// SIDs, Rechte und Privilegien über System.Security.Principal/AccessControl.
    /// </summary>
    public sealed partial class SecurityFunctions
    {
        /// <summary>
        /// Schaltet ein Privileg (z.B. "SeBackupPrivilege") des Prozesses ein oder aus.
        /// </summary>
        /// <exception cref="Win32APICallFailedException">Das Privileg fehlt dem Benutzer oder ist unbekannt.</exception>
        public static void SetPrivilege(string sPrivilege, bool bEnable)
        {
            if (string.IsNullOrEmpty(sPrivilege)) throw new ArgumentNullException("sPrivilege");

            using (WindowsIdentity oIdentity = WindowsIdentity.GetCurrent(TokenAccessLevels.AdjustPrivileges | TokenAccessLevels.Query))
            {
                TOKEN_PRIVILEGES oPrivileges = new TOKEN_PRIVILEGES();
                oPrivileges.PrivilegeCount = 1;
                oPrivileges.Attributes = bEnable ? SE_PRIVILEGE_ENABLED : 0;

                if (!LookupPrivilegeValue(null, sPrivilege, out oPrivileges.Luid) ||
                    !AdjustTokenPrivileges(oIdentity.Token, false, ref oPrivileges, 0, IntPtr.Zero, IntPtr.Zero) ||
                    Marshal.GetLastWin32Error() != 0)   // ERROR_NOT_ALL_ASSIGNED
                {
                    Win32APICallFailedException oFailure = new Win32APICallFailedException(sPrivilege + ": " + HelperFunctions.GetLastErrorMessage(0));
                    oFailure.m_nErrorCode = Marshal.GetLastWin32Error();
                    throw oFailure;
                }
            }
        }

        /// <summary>
        /// Liefert den Kontonamen einer SID als "DOMÄNE\Benutzer" (die Aufrufer übergeben nFormat 0).
        /// </summary>
        /// <exception cref="Win32APICallFailedException">Die SID lässt sich keinem Konto zuordnen.</exception>
        public static string LookupAccountSidWrapper(string ssSID, int nFormat)
        {
            if (string.IsNullOrEmpty(ssSID)) throw new ArgumentNullException("ssSID");

            string sAccount;
            try
            {
                sAccount = new SecurityIdentifier(ssSID).Translate(typeof(NTAccount)).Value;
            }
            catch (SystemException e)    // IdentityNotMappedException, ungültige SID, Fehler der Kontoauflösung
            {
                throw FileSystemFunctions.Win32Failure(e);
            }

            return sAccount;
        }

        /// <summary>
        /// Ergänzt die Zugriffsliste einer Datei bzw. eines Verzeichnisses um je einen Eintrag je SID.
        /// </summary>
        /// <param name="sPath">Datei oder Verzeichnis.</param>
        /// <param name="eObjectType">nur SE_FILE_OBJECT.</param>
        /// <param name="asSIDs">SIDs, die das Recht erhalten; die erste wird mit nSetOwner Besitzer.</param>
        /// <param name="eAccessMode">nur GRANT_ACCESS.</param>
        /// <param name="uiAccessMask">Zugriffsmaske, z.B. 0x10000000 (GENERIC_ALL).</param>
        /// <param name="uiInheritance">Vererbung wie in ACE-Flags: 1 = Dateien, 2 = Ordner.</param>
        /// <param name="nKeepExisting">1: vorhandene Einträge bleiben, 0: nur die neuen Einträge.</param>
        /// <param name="nInheritFromParent">1: Einträge des übergeordneten Ordners gelten weiter, 0: nicht.</param>
        /// <param name="nSetOwner">1: die erste SID wird Besitzer.</param>
        public static void AddACEsFromSIDs(string sPath, _SE_OBJECT_TYPE eObjectType, string[] asSIDs, _ACCESS_MODE eAccessMode, uint uiAccessMask,
            uint uiInheritance, int nKeepExisting, int nInheritFromParent, int nSetOwner)
        {
            if (string.IsNullOrEmpty(sPath)) throw new ArgumentNullException("sPath");
            if (asSIDs == null || asSIDs.Length == 0) throw new ArgumentNullException("asSIDs");

            try
            {
                bool bDirectory = FileSystemFunctions.DirExists(sPath);
                FileSystemSecurity oSecurity = bDirectory ? (FileSystemSecurity)Directory.GetAccessControl(sPath) : File.GetAccessControl(sPath);

                if (nKeepExisting == 0)
                {
                    foreach (FileSystemAccessRule oRule in oSecurity.GetAccessRules(true, false, typeof(SecurityIdentifier)))
                        oSecurity.RemoveAccessRuleSpecific(oRule);
                }
                oSecurity.SetAccessRuleProtection(nInheritFromParent == 0, false);

                // GENERIC_ALL gilt im Dateisystem als Vollzugriff
                FileSystemRights eRights = ((uiAccessMask & 0x10000000u) != 0) ? FileSystemRights.FullControl : (FileSystemRights)uiAccessMask;
                InheritanceFlags eInheritance = InheritanceFlags.None;
                if (bDirectory && (uiInheritance & 1u) != 0) eInheritance |= InheritanceFlags.ObjectInherit;     // OBJECT_INHERIT_ACE
                if (bDirectory && (uiInheritance & 2u) != 0) eInheritance |= InheritanceFlags.ContainerInherit;  // CONTAINER_INHERIT_ACE

                foreach (string sSID in asSIDs)
                {
                    oSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(sSID), eRights, eInheritance, PropagationFlags.None, AccessControlType.Allow));
                }

                if (nSetOwner != 0)
                    oSecurity.SetOwner(new SecurityIdentifier(asSIDs[0]));

                if (bDirectory)
                    Directory.SetAccessControl(sPath, (DirectorySecurity)oSecurity);
                else
                    File.SetAccessControl(sPath, (FileSecurity)oSecurity);
            }
            catch (Exception e)
            {
                if (!(FileSystemFunctions.IsAccessError(e) || e is InvalidOperationException || e is IdentityNotMappedException))
                    throw;
                throw FileSystemFunctions.Win32Failure(e);
            }
        }

        /// <summary>
        /// Liefert die SIDs der Benutzerkonten (siehe IsUserSID), die ein Objekt lesen und schreiben dürfen.
        /// </summary>
        /// <param name="sPath">Datei/Ordner bzw. Registry-Schlüssel unter HKEY_USERS.</param>
        /// <param name="eObjectType">FileFolder oder RegistryKey.</param>
        public static List<string> GetUsersWithRWAccess(string sPath, ObjectTypes eObjectType)
        {
            if (string.IsNullOrEmpty(sPath)) throw new ArgumentNullException("sPath");

            AuthorizationRuleCollection oRules;
            int nReadWrite;
            try
            {
                if (eObjectType == ObjectTypes.RegistryKey)
                {
                    using (RegistryKey oKey = Registry.Users.OpenSubKey(sPath, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ReadPermissions))
                    {
                        if (oKey == null)
                            throw new Win32APICallFailedException(HelperFunctions.FormatHelper(Errors.ObjNotFound, sPath));
                        oRules = oKey.GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));
                    }
                    nReadWrite = (int)(RegistryRights.QueryValues | RegistryRights.SetValue);
                }
                else if (eObjectType == ObjectTypes.FileFolder)
                {
                    oRules = (FileSystemFunctions.DirExists(sPath) ? (FileSystemSecurity)Directory.GetAccessControl(sPath) : File.GetAccessControl(sPath))
                        .GetAccessRules(true, true, typeof(SecurityIdentifier));
                    nReadWrite = (int)(FileSystemRights.ReadData | FileSystemRights.WriteData);
                }
                else
                {
                    throw new ArgumentException(eObjectType.ToString(), "eObjectType");
                }
            }
            catch (Exception e)
            {
                if (!(FileSystemFunctions.IsAccessError(e) && !(e is ArgumentException)))
                    throw;
                throw FileSystemFunctions.Win32Failure(e);
            }

            List<string> lsAllowed = new List<string>();
            List<string> lsDenied = new List<string>();
            foreach (AccessRule oRule in oRules)
            {
                int nRights = (oRule is RegistryAccessRule) ? (int)((RegistryAccessRule)oRule).RegistryRights : (int)((FileSystemAccessRule)oRule).FileSystemRights;
                string sSID = oRule.IdentityReference.Value;

                if (oRule.AccessControlType == AccessControlType.Deny)
                {
                    if ((nRights & nReadWrite) != 0) lsDenied.Add(sSID);
                }
                else if ((nRights & nReadWrite) == nReadWrite && IsUserSID(sSID) && !lsAllowed.Contains(sSID))
                {
                    lsAllowed.Add(sSID);
                }
            }

            lsAllowed.RemoveAll(delegate(string s) { return lsDenied.Contains(s); });
            return lsAllowed;
        }

        /// <summary>
        /// Steht die SID für ein Konto einer Domäne bzw. eines Rechners (S-1-5-21-...)?
        /// </summary>
        /// <exception cref="Win32APICallFailedException">Die Zeichenkette ist keine SID.</exception>
        public static bool IsUserSID(string sSID)
        {
            if (string.IsNullOrEmpty(sSID)) throw new ArgumentNullException("sSID");

            try
            {
                return new SecurityIdentifier(sSID).IsAccountSid();
            }
            catch (ArgumentException e)
            {
                throw FileSystemFunctions.Win32Failure(e);
            }
        }

        #region Win32 (token privileges)

        private const int SE_PRIVILEGE_ENABLED = 0x2;

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TOKEN_PRIVILEGES
        {
            public int PrivilegeCount;
            public long Luid;
            public int Attributes;
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, out long lpLuid);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(IntPtr hToken, bool bDisableAllPrivileges, ref TOKEN_PRIVILEGES pNewState,
            int nBufferLength, IntPtr pPreviousState, IntPtr pReturnLength);

        #endregion
    }
}
