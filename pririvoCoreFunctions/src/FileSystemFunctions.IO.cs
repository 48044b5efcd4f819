namespace pririvo.CoreFunctions
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using pririvo.CustomExceptions;

    /// Dateisystemzugriffe über System.IO; Fehler des Dateisystems kommen als Win32APICallFailedException.
    public sealed partial class FileSystemFunctions
    {
        /// Liefert die Namen (ohne Pfad) der Unterverzeichnisse und/oder Dateien, die auf das Muster passen.
        /// 'lsDirs' bzw. 'lsFiles' dürfen 'null' sein. Rückgabe: Anzahl der gefundenen Einträge (0 für ein fehlendes Verzeichnis).
        public static long GetAllChildsFromDirWithPattern(string ssDir, string sPattern, List<string> lsDirs, List<string> lsFiles)
        {
            if (string.IsNullOrEmpty(ssDir)) throw new ArgumentNullException("ssDir");
            if (string.IsNullOrEmpty(sPattern)) throw new ArgumentNullException("sPattern");

            long nCount = 0;
            try
            {
                if (lsDirs != null)
                {
                    foreach (string sDir in Directory.GetDirectories(ssDir, sPattern))
                    {
                        lsDirs.Add(Path.GetFileName(sDir));
                        nCount++;
                    }
                }
                if (lsFiles != null)
                {
                    foreach (string sFile in Directory.GetFiles(ssDir, sPattern))
                    {
                        lsFiles.Add(Path.GetFileName(sFile));
                        nCount++;
                    }
                }
            }
            catch (DirectoryNotFoundException)
            {
                // ein fehlendes Verzeichnis hat keine Einträge (DeleteDir mit bIgnoreNotFound)
            }
            catch (Exception e)
            {
                if (!IsAccessError(e))
                    throw;
                throw Win32Failure(e);
            }
            return nCount;
        }

        /// Liefert die Namen (ohne Pfad) der Dateien eines Verzeichnisses, die auf das Muster passen.
        public static void GetFilesFromDir(string ssDir, string sPattern, List<string> lsFiles)
        {
            if (lsFiles == null) throw new ArgumentNullException("lsFiles");

            GetAllChildsFromDirWithPattern(ssDir, sPattern, null, lsFiles);
        }

        /// Legt ein Verzeichnis an; bRecursive legt fehlende übergeordnete Verzeichnisse mit an.
        /// Ein vorhandenes Verzeichnis ist kein Fehler.
        public static void CreateDir(string ssDir, bool bRecursive)
        {
            if (string.IsNullOrEmpty(ssDir)) throw new ArgumentNullException("ssDir");

            ssDir = ssDir.TrimEnd('\\');
            string sParent = HelperFunctions.GetParentContainer(ssDir);
            if (!bRecursive && sParent.Length > 0 && !DirExists(sParent))
                throw new Win32APICallFailedException(HelperFunctions.FormatHelper(Resources.Errors.DirNotFound, sParent));

            try
            {
                Directory.CreateDirectory(ssDir);
            }
            catch (Exception e)
            {
                if (!IsAccessError(e))
                    throw;
                throw Win32Failure(e);
            }
        }

        /// Legt eine leere Datei an (eine vorhandene wird geleert).
        public static void CreateFileWrapper(string ssPath)
        {
            if (string.IsNullOrEmpty(ssPath)) throw new ArgumentNullException("ssPath");

            try
            {
                File.Create(ssPath).Close();
            }
            catch (Exception e)
            {
                if (!IsAccessError(e))
                    throw;
                throw Win32Failure(e);
            }
        }

        /// Liefert die Attribute (FileSystemAttribs) einer Datei oder eines Verzeichnisses.
        public static uint GetFSAttribs(string ssPath)
        {
            if (string.IsNullOrEmpty(ssPath)) throw new ArgumentNullException("ssPath");

            try
            {
                return (uint)File.GetAttributes(ssPath);
            }
            catch (Exception e)
            {
                if (!IsAccessError(e))
                    throw;
                throw Win32Failure(e);
            }
        }

        /// Setzt die Attribute (FileSystemAttribs) einer Datei oder eines Verzeichnisses.
        public static void SetFSAttribs(string ssPath, uint uiAttribs)
        {
            if (string.IsNullOrEmpty(ssPath)) throw new ArgumentNullException("ssPath");

            try
            {
                File.SetAttributes(ssPath, (FileAttributes)uiAttribs);
            }
            catch (Exception e)
            {
                if (!IsAccessError(e))
                    throw;
                throw Win32Failure(e);
            }
        }

        /// Kopiert eine Datei. Ohne bOverwrite bleibt eine vorhandene Zieldatei unverändert.
        public static void CopySingleFile(string ssSrc, string ssTrgt, bool bOverwrite)
        {
            if (string.IsNullOrEmpty(ssSrc)) throw new ArgumentNullException("ssSrc");
            if (string.IsNullOrEmpty(ssTrgt)) throw new ArgumentNullException("ssTrgt");

            if (!bOverwrite && FileExists(ssTrgt))
                return;

            try
            {
                File.Copy(ssSrc, ssTrgt, bOverwrite);
            }
            catch (Exception e)
            {
                if (!IsAccessError(e))
                    throw;
                throw Win32Failure(e);
            }
        }

        /// Wie CopySingleFile, legt aber das Zielverzeichnis an, wenn es fehlt.
        public static void CopySingleFileEx(string ssSrc, string ssTrgt, bool bOverwrite)
        {
            if (string.IsNullOrEmpty(ssTrgt)) throw new ArgumentNullException("ssTrgt");

            string sTrgtDir = HelperFunctions.GetParentContainer(ssTrgt);
            if (sTrgtDir.Length > 0 && !DirExists(sTrgtDir))
                CreateDir(sTrgtDir, true);

            CopySingleFile(ssSrc, ssTrgt, bOverwrite);
        }

        /// Löscht eine Datei. Eine fehlende Datei ist nur mit bIgnoreNotFound kein Fehler.
        public static void DeleteFileWrapper(string ssPath, bool bIgnoreNotFound)
        {
            if (string.IsNullOrEmpty(ssPath)) throw new ArgumentNullException("ssPath");

            if (!FileExists(ssPath))
            {
                if (bIgnoreNotFound)
                    return;
                throw new Win32APICallFailedException(HelperFunctions.FormatHelper(Resources.Errors.ObjNotFound, ssPath));
            }

            try
            {
                File.Delete(ssPath);
            }
            catch (Exception e)
            {
                if (!IsAccessError(e))
                    throw;
                throw Win32Failure(e);
            }
        }

        /// Entfernt ein leeres Verzeichnis. Ein fehlendes ist nur mit bIgnoreNotFound kein Fehler.
        public static void RemoveDirWrapper(string ssPath, bool bIgnoreNotFound)
        {
            if (string.IsNullOrEmpty(ssPath)) throw new ArgumentNullException("ssPath");

            if (bIgnoreNotFound && !DirExists(ssPath))
                return;

            try
            {
                Directory.Delete(ssPath, false);
            }
            catch (Exception e)
            {
                if (!IsAccessError(e))
                    throw;
                throw Win32Failure(e);
            }
        }

        /// Verschiebt oder benennt eine Datei bzw. ein Verzeichnis um.
        public static void MoveFileOrDir(string ssSrc, string ssTrgt)
        {
            if (string.IsNullOrEmpty(ssSrc)) throw new ArgumentNullException("ssSrc");
            if (string.IsNullOrEmpty(ssTrgt)) throw new ArgumentNullException("ssTrgt");

            try
            {
                if (DirExists(ssSrc))
                    Directory.Move(ssSrc.TrimEnd('\\'), ssTrgt.TrimEnd('\\'));
                else
                    File.Move(ssSrc, ssTrgt);
            }
            catch (Exception e)
            {
                if (!IsAccessError(e))
                    throw;
                throw Win32Failure(e);
            }
        }

        /// Öffnet eine Datei exklusiv; das Handle gibt UnLockFileOrDir wieder frei.
        public static IntPtr LockFileOrDir(string ssPath)
        {
            if (string.IsNullOrEmpty(ssPath)) throw new ArgumentNullException("ssPath");

            try
            {
                FileStream oStream = new FileStream(ssPath, FileMode.Open, FileAccess.Read, FileShare.None);
                return System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(oStream));
            }
            catch (Exception e)
            {
                if (!IsAccessError(e))
                    throw;
                throw Win32Failure(e);
            }
        }

        /// Gibt ein Handle von LockFileOrDir frei.
        public static void UnLockFileOrDir(IntPtr hHandle)
        {
            System.Runtime.InteropServices.GCHandle oHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(hHandle);
            ((FileStream)oHandle.Target).Close();
            oHandle.Free();
        }

        /// true, wenn beide Objekte denselben Zeitpunkt der letzten Änderung tragen.
        public static bool CompareTimeStampsOfFiles(string ssLeft, string ssRight)
        {
            if (string.IsNullOrEmpty(ssLeft)) throw new ArgumentNullException("ssLeft");
            if (string.IsNullOrEmpty(ssRight)) throw new ArgumentNullException("ssRight");

            GetFSAttribs(ssLeft);
            GetFSAttribs(ssRight);
            return File.GetLastWriteTimeUtc(ssLeft) == File.GetLastWriteTimeUtc(ssRight);
        }

        /// Schreibt ein Objekt in eine Datei: ein XmlDocument als XML, sonst seine Textdarstellung.
        public static void WriteObjectToFile(string ssPath, object oData)
        {
            if (string.IsNullOrEmpty(ssPath)) throw new ArgumentNullException("ssPath");
            if (oData == null) throw new ArgumentNullException("oData");

            try
            {
                if (oData is System.Xml.XmlDocument)
                    ((System.Xml.XmlDocument)oData).Save(ssPath);
                else
                    File.WriteAllText(ssPath, oData.ToString());
            }
            catch (Exception e)
            {
                if (!IsAccessError(e))
                    throw;
                throw Win32Failure(e);
            }
        }

        /// Liest einen Eintrag einer INI-Datei; leer, wenn Abschnitt oder Schlüssel fehlen.
        /// Eine fehlende Datei löst FileNotFoundException aus.
        public static string GetINIEntry(string ssFile, string sSection, string sKey)
        {
            if (string.IsNullOrEmpty(ssFile)) throw new ArgumentNullException("ssFile");
            if (!FileExists(ssFile)) throw new FileNotFoundException(ssFile, ssFile);

            bool bInSection = false;
            foreach (string sRawLine in File.ReadAllLines(ssFile))
            {
                string sLine = sRawLine.Trim();
                if (sLine.StartsWith("[") && sLine.EndsWith("]"))
                {
                    bInSection = string.Equals(sLine.Substring(1, sLine.Length - 2).Trim(), sSection, StringComparison.OrdinalIgnoreCase);
                }
                else if (bInSection && sLine.IndexOf('=') > 0 &&
                    string.Equals(sLine.Substring(0, sLine.IndexOf('=')).Trim(), sKey, StringComparison.OrdinalIgnoreCase))
                {
                    return sLine.Substring(sLine.IndexOf('=') + 1).Trim();
                }
            }
            return string.Empty;
        }

        /// Trägt in allen desktop.ini-Dateien eines Profils den neuen Besitzer ein
        /// (Eintrag "Owner" im Abschnitt [DeleteOnCopy]), damit die Ordner für ihn personalisiert bleiben.
        public static void PersonalizeDesktopINIs(string ssProfilePath, string sUserName)
        {
            if (string.IsNullOrEmpty(ssProfilePath)) throw new ArgumentNullException("ssProfilePath");
            if (string.IsNullOrEmpty(sUserName)) throw new ArgumentNullException("sUserName");

            // "DOMÄNE\Benutzer" -> "Benutzer"
            string sOwner = sUserName.Substring(sUserName.LastIndexOf('\\') + 1);

            foreach (string sIni in Directory.GetFiles(ssProfilePath, ConstFileNames.sDesktopIni, SearchOption.AllDirectories))
            {
                System.Text.Encoding oEncoding;
                List<string> lsLines = new List<string>();
                using (StreamReader oReader = new StreamReader(sIni, System.Text.Encoding.Default, true))
                {
                    string sLine;
                    while ((sLine = oReader.ReadLine()) != null)
                        lsLines.Add(sLine);
                    oEncoding = oReader.CurrentEncoding;
                }

                bool bInSection = false;
                bool bChanged = false;
                for (int i = 0; i < lsLines.Count; i++)
                {
                    string sLine = lsLines[i].Trim();
                    if (sLine.StartsWith("["))
                        bInSection = sLine.Equals("[DeleteOnCopy]", StringComparison.OrdinalIgnoreCase);
                    else if (bInSection && sLine.StartsWith("Owner=", StringComparison.OrdinalIgnoreCase))
                    {
                        lsLines[i] = "Owner=" + sOwner;
                        bChanged = true;
                    }
                }

                if (!bChanged)
                    continue;

                // desktop.ini ist meist versteckt/System; zum Schreiben Attribute kurz zurücksetzen
                uint uiAttribs = GetFSAttribs(sIni);
                SetFSAttribs(sIni, (uint)FileAttributes.Normal);
                File.WriteAllLines(sIni, lsLines.ToArray(), oEncoding);
                SetFSAttribs(sIni, uiAttribs);
            }
        }

        /// Fehler, die System.IO bzw. Microsoft.Win32 melden (statt eines Win32-Fehlercodes).
        internal static bool IsAccessError(Exception e)
        {
            return e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException ||
                e is System.Security.SecurityException;
        }

        /// Wandelt einen Fehler von System.IO bzw. Microsoft.Win32 in eine Win32APICallFailedException um.
        internal static Win32APICallFailedException Win32Failure(Exception e)
        {
            Win32APICallFailedException oFailure = new Win32APICallFailedException(e.Message);
            oFailure.m_nErrorCode = e.HResult & 0xFFFF;
            return oFailure;
        }
    }
}
