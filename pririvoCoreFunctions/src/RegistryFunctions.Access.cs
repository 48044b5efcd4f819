using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using Microsoft.Win32;
using pririvo.CustomExceptions;
using pririvo.Resources;

namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Registry-Zugriffe über Microsoft.Win32.Registry. Schlüssel ohne führendes bool liegen unter
    /// HKEY_USERS und beginnen mit dem Namen der eingehängten Hive. Das führende bool der übrigen
    /// Funktionen: true = Pfad unter HKEY_USERS, false = Pfad unter HKEY_LOCAL_MACHINE.
    /// Fehlende Schlüssel oder Werte und Zugriffsfehler kommen als Win32APICallFailedException.
    /// </summary>
    public sealed partial class RegistryFunctions
    {
        private const string sSubKeyCurrentVersionNT = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        private const string sSubKeyCurrentVersion = @"SOFTWARE\Microsoft\Windows\CurrentVersion";
        private const string sSubKeyProfileList = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList";

        #region keys

        /// <summary>
        /// Legt einen Schlüssel an (vorhandene bleiben unverändert).
        /// </summary>
        public static void CreateKey(string sKey)
        {
            CreateKey(true, sKey).Close();
        }

        /// <summary>
        /// Existiert der Schlüssel?
        /// </summary>
        public static bool KeyExists(string sKey)
        {
            using (RegistryKey oKey = OpenKey(true, sKey, false, false))
            {
                return oKey != null;
            }
        }

        /// <summary>
        /// Löscht einen Schlüssel, mit bRecursive samt Unterschlüsseln. Ein fehlender Schlüssel ist kein Fehler.
        /// </summary>
        public static void DeleteKey(string sKey, bool bRecursive)
        {
            if (string.IsNullOrEmpty(sKey)) throw new ArgumentNullException("sKey");

            try
            {
                if (bRecursive)
                    Registry.Users.DeleteSubKeyTree(sKey, false);
                else
                    Registry.Users.DeleteSubKey(sKey, false);
            }
            catch (Exception e)
            {
                if (!FileSystemFunctions.IsAccessError(e))
                    throw;
                throw FileSystemFunctions.Win32Failure(e);
            }
        }

        /// <summary>
        /// Liefert die Namen der Unterschlüssel und/oder Werte eines Schlüssels; beide Listen dürfen null sein.
        /// </summary>
        /// <returns>Anzahl der gelieferten Namen.</returns>
        public static long GetAllChildsFromKey(string sKey, List<string> lsKeys, List<string> lsValues)
        {
            long nCount = 0;
            using (RegistryKey oKey = OpenKey(true, sKey, false, true))
            {
                if (lsKeys != null)
                {
                    string[] asKeys = oKey.GetSubKeyNames();
                    lsKeys.AddRange(asKeys);
                    nCount += asKeys.Length;
                }
                if (lsValues != null)
                {
                    string[] asValues = oKey.GetValueNames();
                    lsValues.AddRange(asValues);
                    nCount += asValues.Length;
                }
            }
            return nCount;
        }

        #endregion // keys

        #region values

        /// <summary>
        /// Existiert der Wert? Ein fehlender Schlüssel ergibt false.
        /// </summary>
        public static bool ValueExists(bool bUserHive, string sKey, string sValue)
        {
            using (RegistryKey oKey = OpenKey(bUserHive, sKey, false, false))
            {
                return oKey != null && oKey.GetValue(sValue) != null;
            }
        }

        /// <summary>
        /// Liest einen Wert als Zeichenkette: REG_SZ/REG_EXPAND_SZ unverändert, Zahlen dezimal,
        /// REG_MULTI_SZ mit "\0" zwischen den Einträgen. Binäre Daten lösen InvalidDataException aus.
        /// </summary>
        public static string GetStringValue(string sKey, string sValue, ref RegistryValueKind eKind)
        {
            object oData = ReadValue(true, sKey, sValue, ref eKind);

            switch (eKind)
            {
                case RegistryValueKind.String:
                case RegistryValueKind.ExpandString:
                    return (string)oData;
                case RegistryValueKind.DWord:
                    return unchecked((uint)(int)oData).ToString();
                case RegistryValueKind.QWord:
                    return unchecked((ulong)(long)oData).ToString();
                case RegistryValueKind.MultiString:
                    return string.Join(@"\0", (string[])oData);
                default:
                    throw new System.IO.InvalidDataException(HelperFunctions.FormatHelper(Errors.InvalidContent, sKey + "\\" + sValue));
            }
        }

        /// <summary>
        /// Liest die Daten eines Wertes als Unicode-Text; Nullzeichen erscheinen als "\0".
        /// </summary>
        public static string GetBinaryValueAsString(bool bUserHive, string sKey, string sValue, ref RegistryValueKind eKind)
        {
            byte[] aData = DataToBytes(ReadValue(bUserHive, sKey, sValue, ref eKind));

            return Encoding.Unicode.GetString(aData).Replace("\0", @"\0");
        }

        /// <summary>
        /// Fügt die Einträge eines REG_MULTI_SZ-Wertes an die Liste an.
        /// </summary>
        public static void ReadMultiSZRegistryString(bool bUserHive, string sKey, string sValue, List<string> lsData)
        {
            if (lsData == null) throw new ArgumentNullException("lsData");

            RegistryValueKind eKind = RegistryValueKind.Unknown;
            object oData = ReadValue(bUserHive, sKey, sValue, ref eKind);

            if (oData is string[])
                lsData.AddRange((string[])oData);
            else
                lsData.Add(oData.ToString());
        }

        /// <summary>
        /// Schreibt die Liste als REG_MULTI_SZ-Wert; der Schlüssel wird bei Bedarf angelegt.
        /// </summary>
        public static void WriteMultiSZValue(bool bUserHive, List<string> lsData, string sKey, string sValue)
        {
            if (lsData == null) throw new ArgumentNullException("lsData");

            WriteData(bUserHive, sKey, sValue, lsData.ToArray(), RegistryValueKind.MultiString, true);
        }

        /// <summary>
        /// Schreibt eine Zeichenkette als Wert der Art eKind (Umkehrung von GetStringValue bzw.
        /// GetBinaryValueAsString für REG_BINARY); der Schlüssel wird bei Bedarf angelegt.
        /// </summary>
        public static void WriteStringValue(string sKey, string sValue, string sData, RegistryValueKind eKind)
        {
            WriteStringValueEx(true, sKey, sValue, sData, eKind, true);
        }

        /// <summary>
        /// Wie WriteStringValue; bCreateKey legt einen fehlenden Schlüssel an, sonst ist er ein Fehler.
        /// </summary>
        public static void WriteStringValueEx(bool bUserHive, string sKey, string sValue, string sData, RegistryValueKind eKind, bool bCreateKey)
        {
            if (sData == null) throw new ArgumentNullException("sData");

            object oData;
            switch (eKind)
            {
                case RegistryValueKind.Binary:
                    oData = Encoding.Unicode.GetBytes(sData.Replace(@"\0", "\0"));
                    break;
                case RegistryValueKind.DWord:
                    oData = unchecked((int)uint.Parse(sData));
                    break;
                case RegistryValueKind.QWord:
                    oData = unchecked((long)ulong.Parse(sData));
                    break;
                case RegistryValueKind.MultiString:
                    oData = sData.Split(new string[] { @"\0" }, StringSplitOptions.None);
                    break;
                default:
                    oData = sData;
                    break;
            }

            WriteData(bUserHive, sKey, sValue, oData, eKind, bCreateKey);
        }

        /// <summary>
        /// Schreibt Rohdaten (wie im Registry-Format abgelegt) als Wert der Art eKind.
        /// </summary>
        public static void WriteValue(byte[] aData, string sKey, string sValue, RegistryValueKind eKind)
        {
            if (aData == null) throw new ArgumentNullException("aData");

            WriteData(true, sKey, sValue, BytesToData(aData, eKind), eKind, true);
        }

        /// <summary>
        /// Kopiert einen Wert mit Rohdaten und Art; ohne bOverwrite bleibt ein vorhandener Zielwert unverändert.
        /// </summary>
        public static void CopyValueBinary(string sSrcKey, string sSrcValue, string sTrgtKey, string sTrgtValue, bool bOverwrite)
        {
            RegistryValueKind eKind = RegistryValueKind.Unknown;
            object oData = ReadValue(true, sSrcKey, sSrcValue, ref eKind);

            if (!bOverwrite && ValueExists(true, sTrgtKey, sTrgtValue))
                return;

            WriteData(true, sTrgtKey, sTrgtValue, oData, eKind, true);
        }

        /// <summary>
        /// Überträgt einen Teil der Quelldaten in die Zieldaten: ab nSrcPos nNumOfBytesToCopy Bytes
        /// (sonst nSrcLen, sonst den Rest), umgewandelt von eSrc nach eTrgt (ConvertData) und an
        /// nTrgtPos in die vorhandenen Zieldaten bzw. aDefaultData gemischt (MergeDataWithExistingData).
        /// Mit bSingleBit entscheidet das Bit nSrcPos der Quelle zwischen nValueMappedToZero und nValueMappedToOne.
        /// </summary>
        public static void WriteConvertedData(string sSrcKey, string sSrcValue, string sTrgtKey, string sTrgtValue,
            RegistryValueKind eSrc, RegistryValueKind eTrgt, int nSrcPos, int nTrgtPos, int nSrcLen, int nTrgtLen,
            int nNumOfBytesToCopy, bool bSingleBit, int nValueMappedToZero, int nValueMappedToOne, byte[] aDefaultData)
        {
            RegistryValueKind eKind = RegistryValueKind.Unknown;
            byte[] aSrcData = DataToBytes(ReadValue(true, sSrcKey, sSrcValue, ref eKind));
            byte[] aPart;

            if (nSrcPos < 0 || (nSrcPos >= aSrcData.Length && !bSingleBit) || (bSingleBit && nSrcPos / 8 >= aSrcData.Length))
            {
                throw new IndexOutOfRangeException(Errors.ByteCopyStartIndexInSourceIsOutOfRange);
            }

            if (bSingleBit)
            {
                bool bSet = HelperFunctions.GetBitsInByte(aSrcData[nSrcPos / 8])[nSrcPos % 8];
                aPart = BitConverter.GetBytes(bSet ? nValueMappedToOne : nValueMappedToZero);
            }
            else
            {
                ConvertData(ref aSrcData, nSrcPos, nSrcLen, eSrc, eTrgt);

                // Binary -> DWord: ConvertData has already cut out (or reversed) the four bytes
                int nStart = (eSrc == RegistryValueKind.Binary && eTrgt == RegistryValueKind.DWord) ? 0 : nSrcPos;
                int nCount = (nNumOfBytesToCopy > 0) ? nNumOfBytesToCopy : ((nSrcLen > 0) ? nSrcLen : aSrcData.Length - nStart);
                nCount = Math.Min(nCount, aSrcData.Length - nStart);

                aPart = new byte[nCount];
                Array.Copy(aSrcData, nStart, aPart, 0, nCount);
            }

            if (nTrgtLen > 0 && nTrgtLen < aPart.Length)
            {
                Array.Resize(ref aPart, nTrgtLen);
            }

            byte[] aTrgtData = ValueExists(true, sTrgtKey, sTrgtValue) ? DataToBytes(ReadValue(true, sTrgtKey, sTrgtValue, ref eKind)) : aDefaultData;
            if (aTrgtData == null || aTrgtData.Length == 0)
            {
                aTrgtData = new byte[nTrgtPos + aPart.Length];
            }

            if (nTrgtPos < 0 || nTrgtPos > aTrgtData.Length)
            {
                throw new IndexOutOfRangeException(Errors.ByteCopyStartIndexInTargetIsOutOfRange);
            }

            MergeDataWithExistingData(aPart, ref aTrgtData, nTrgtPos);

            WriteValue(aTrgtData, sTrgtKey, sTrgtValue, eTrgt);
        }

        #endregion // values

        #region hives

        /// <summary>
        /// Hängt die Hive-Datei unter HKEY_USERS\sMountName ein.
        /// </summary>
        /// <exception cref="HiveLoadException">Das Einhängen schlug fehl (z.B. Name belegt).</exception>
        public static void LoadHive(string sHiveFile, string sMountName)
        {
            if (string.IsNullOrEmpty(sHiveFile)) throw new ArgumentNullException("sHiveFile");
            if (string.IsNullOrEmpty(sMountName)) throw new ArgumentNullException("sMountName");

            int nResult = RegLoadKey(HKEY_USERS, sMountName, sHiveFile);
            if (nResult != 0)
            {
                throw new HiveLoadException(sHiveFile + ": " + HelperFunctions.GetLastErrorMessage(nResult));
            }
        }

        /// <summary>
        /// Hängt die Hive HKEY_USERS\sMountName wieder aus.
        /// </summary>
        /// <exception cref="HiveUnloadException">Das Aushängen schlug fehl (z.B. noch offene Schlüssel).</exception>
        public static void UnloadHive(string sHiveFile, string sMountName)
        {
            if (string.IsNullOrEmpty(sMountName)) throw new ArgumentNullException("sMountName");

            int nResult = RegUnLoadKey(HKEY_USERS, sMountName);
            if (nResult != 0)
            {
                throw new HiveUnloadException(sHiveFile + ": " + HelperFunctions.GetLastErrorMessage(nResult));
            }
        }

        /// <summary>
        /// Gibt dem Benutzer sSID Vollzugriff auf die eingehängte Hive (vererbt auf die Unterschlüssel).
        /// </summary>
        public static void ResetSecurity(string sMountName, string sSID)
        {
            if (string.IsNullOrEmpty(sMountName)) throw new ArgumentNullException("sMountName");
            if (string.IsNullOrEmpty(sSID)) throw new ArgumentNullException("sSID");

            try
            {
                using (RegistryKey oKey = Registry.Users.OpenSubKey(sMountName, RegistryKeyPermissionCheck.ReadWriteSubTree,
                    RegistryRights.ReadKey | RegistryRights.ChangePermissions))
                {
                    if (oKey == null)
                        throw new Win32APICallFailedException(HelperFunctions.FormatHelper(Errors.ObjNotFound, sMountName));

                    RegistrySecurity oSecurity = oKey.GetAccessControl();
                    oSecurity.AddAccessRule(new RegistryAccessRule(new System.Security.Principal.SecurityIdentifier(sSID), RegistryRights.FullControl,
                        InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                    oKey.SetAccessControl(oSecurity);
                }
            }
            catch (Exception e)
            {
                if (!FileSystemFunctions.IsAccessError(e))
                    throw;
                throw FileSystemFunctions.Win32Failure(e);
            }
        }

        #endregion // hives

        /// <summary>
        /// Liest über die (entfernte) Registry eines Rechners die Standardverzeichnisse: Windows,
        /// Programme, Profilverzeichnis und Standardprofil (Umgebungsvariablen bleiben unaufgelöst),
        /// sowie "1" für ein 64-Bit-System, sonst "0". sMachine "." ist der lokale Rechner.
        /// </summary>
        public static DeterminationResults GetStandardWindowsDirectories(string sMachine, ref string sWindowsDir, ref string sProgramFilesDir,
            ref string sUsersDir, ref string sDefaultProfileDir, ref string sIs64Bit)
        {
            if (string.IsNullOrEmpty(sMachine)) throw new ArgumentNullException("sMachine");

            RegistryKey oHKLM = null;
            try
            {
                oHKLM = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, (sMachine == ".") ? string.Empty : sMachine, RegistryView.Registry64);
            }
            catch (System.IO.IOException)
            {
                return DeterminationResults.ComputerDoesNotExist;
            }
            catch (Exception e)
            {
                if (!(e is UnauthorizedAccessException || e is System.Security.SecurityException))
                    throw;
                return DeterminationResults.NoPermissions;
            }

            try
            {
                using (RegistryKey oNT = oHKLM.OpenSubKey(sSubKeyCurrentVersionNT))
                using (RegistryKey oCV = oHKLM.OpenSubKey(sSubKeyCurrentVersion))
                using (RegistryKey oProfiles = oHKLM.OpenSubKey(sSubKeyProfileList))
                {
                    if (oNT == null || oCV == null || oProfiles == null)
                        return DeterminationResults.CouldNotReadRegistry;

                    sWindowsDir = oNT.GetValue("SystemRoot", string.Empty) as string;
                    sProgramFilesDir = oCV.GetValue("ProgramFilesDir", string.Empty) as string;
                    sIs64Bit = (oCV.GetValue("ProgramFilesDir (x86)") != null) ? "1" : "0";
                    sUsersDir = oProfiles.GetValue("ProfilesDirectory", string.Empty, RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
                    if (string.IsNullOrEmpty(sWindowsDir) || string.IsNullOrEmpty(sProgramFilesDir) || string.IsNullOrEmpty(sUsersDir))
                        return DeterminationResults.CouldNotReadRegistry;

                    // Vista und später: "Default"; XP: "DefaultUserProfile" relativ zum Profilverzeichnis
                    sDefaultProfileDir = oProfiles.GetValue("Default", string.Empty, RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
                    if (string.IsNullOrEmpty(sDefaultProfileDir))
                    {
                        string sDefaultUser = oProfiles.GetValue("DefaultUserProfile", string.Empty) as string;
                        if (string.IsNullOrEmpty(sDefaultUser))
                            return DeterminationResults.CouldNotDetermineDefaultProfile;
                        sDefaultProfileDir = HelperFunctions.CombinePathAndName(sUsersDir, sDefaultUser);
                    }
                }
            }
            catch (System.IO.IOException)
            {
                return DeterminationResults.CouldNotReadRegistry;
            }
            catch (Exception e)
            {
                if (!(e is UnauthorizedAccessException || e is System.Security.SecurityException))
                    throw;
                return DeterminationResults.NoPermissions;
            }
            finally
            {
                oHKLM.Close();
            }

            return DeterminationResults.Success;
        }

        #region private helpers

        private static readonly IntPtr HKEY_USERS = new IntPtr(unchecked((int)0x80000003));

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegLoadKey(IntPtr hKey, string lpSubKey, string lpFile);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegUnLoadKey(IntPtr hKey, string lpSubKey);

        /// <summary>
        /// Öffnet einen Schlüssel; fehlt er, gibt es null bzw. mit bMustExist eine Win32APICallFailedException.
        /// </summary>
        private static RegistryKey OpenKey(bool bUserHive, string sKey, bool bWritable, bool bMustExist)
        {
            if (string.IsNullOrEmpty(sKey)) throw new ArgumentNullException("sKey");

            RegistryKey oKey;
            try
            {
                oKey = (bUserHive ? Registry.Users : Registry.LocalMachine).OpenSubKey(sKey, bWritable);
            }
            catch (Exception e)
            {
                if (!FileSystemFunctions.IsAccessError(e))
                    throw;
                throw FileSystemFunctions.Win32Failure(e);
            }

            if (oKey == null && bMustExist)
                throw new Win32APICallFailedException(HelperFunctions.FormatHelper(Errors.ObjNotFound, sKey));
            return oKey;
        }

        /// <summary>
        /// Legt einen Schlüssel an bzw. öffnet ihn zum Schreiben.
        /// </summary>
        private static RegistryKey CreateKey(bool bUserHive, string sKey)
        {
            if (string.IsNullOrEmpty(sKey)) throw new ArgumentNullException("sKey");

            try
            {
                return (bUserHive ? Registry.Users : Registry.LocalMachine).CreateSubKey(sKey);
            }
            catch (Exception e)
            {
                if (!FileSystemFunctions.IsAccessError(e))
                    throw;
                throw FileSystemFunctions.Win32Failure(e);
            }
        }

        /// <summary>
        /// Liest die Daten eines Wertes (Umgebungsvariablen unaufgelöst) und seine Art.
        /// </summary>
        private static object ReadValue(bool bUserHive, string sKey, string sValue, ref RegistryValueKind eKind)
        {
            using (RegistryKey oKey = OpenKey(bUserHive, sKey, false, true))
            {
                object oData = oKey.GetValue(sValue, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                if (oData == null)
                    throw new Win32APICallFailedException(HelperFunctions.FormatHelper(Errors.ObjNotFound, sKey + "\\" + sValue));

                eKind = oKey.GetValueKind(sValue);
                return oData;
            }
        }

        /// <summary>
        /// Schreibt einen Wert; bCreateKey legt den Schlüssel bei Bedarf an.
        /// </summary>
        private static void WriteData(bool bUserHive, string sKey, string sValue, object oData, RegistryValueKind eKind, bool bCreateKey)
        {
            using (RegistryKey oKey = bCreateKey ? CreateKey(bUserHive, sKey) : OpenKey(bUserHive, sKey, true, true))
            {
                try
                {
                    oKey.SetValue(sValue, oData, eKind);
                }
                catch (Exception e)
                {
                    if (!FileSystemFunctions.IsAccessError(e))
                        throw;
                    throw FileSystemFunctions.Win32Failure(e);
                }
            }
        }

        /// <summary>
        /// Daten eines Wertes als Bytes im Registry-Format (Zahlen little-endian, Texte Unicode).
        /// </summary>
        private static byte[] DataToBytes(object oData)
        {
            if (oData is byte[])
                return (byte[])oData;
            if (oData is int)
                return BitConverter.GetBytes((int)oData);
            if (oData is long)
                return BitConverter.GetBytes((long)oData);
            if (oData is string[])
                return Encoding.Unicode.GetBytes(string.Join("\0", (string[])oData));
            return Encoding.Unicode.GetBytes(oData.ToString());
        }

        /// <summary>
        /// Umkehrung von DataToBytes für die Art eKind.
        /// </summary>
        private static object BytesToData(byte[] aData, RegistryValueKind eKind)
        {
            switch (eKind)
            {
                case RegistryValueKind.DWord:
                    Array.Resize(ref aData, Math.Max(aData.Length, 4));
                    return BitConverter.ToInt32(aData, 0);
                case RegistryValueKind.QWord:
                    Array.Resize(ref aData, Math.Max(aData.Length, 8));
                    return BitConverter.ToInt64(aData, 0);
                case RegistryValueKind.String:
                case RegistryValueKind.ExpandString:
                    return Encoding.Unicode.GetString(aData).TrimEnd('\0');
                case RegistryValueKind.MultiString:
                    return Encoding.Unicode.GetString(aData).TrimEnd('\0').Split('\0');
                default:
                    return aData;
            }
        }

        #endregion // private helpers
    }
}
