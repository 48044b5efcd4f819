namespace pririvo.CoreFunctions
{
    /// Nützliche Funktionen zum Arbeiten mit dem lokalen Dateisystem.
    public sealed partial class FileSystemFunctions
    {
        #region construction

        /// Statische Klasse.
        private FileSystemFunctions()
        {
        }

        #endregion // construction

        #region public functions

        /// Liefert alle Unterverzeichnisse und/oder Dateien eines übergebenen Verzeichnisses. Deren Namen werden in die entsprechenden
        /// Listen gespeichert. Wenn 'lsDirs' bzw. 'lsFiles' 'null' ist, werden die jeweiligen Informationen ignoriert.
        /// Pfad des Verzeichnisses, dessen Unterverzeichnisse und/oder Dateien ermittelt werden sollen. MUSS ohne trennendes '\' am Ende angegeben werden!
        /// Liste, die durchnummeriert sämtlich Unterverzeichnisse des angegebenen Verzeichnisses enthalten wird. 'null', wenn diese Information nicht gebraucht wird.
        /// Liste, die durchnummeriert sämtliche Dateien des angegebenen Verzeichnisses enthalten wird. 'null', wenn diese Information nicht gebraucht wird.
        /// Anzahl der Unterverzeichnisse und/oder Dateien.
        public static long GetAllChildsFromDir(string ssDir, System.Collections.Generic.List<string> lsDirs, System.Collections.Generic.List<string> lsFiles)
        {
            // Parametervalidierungen ...
            if(string.IsNullOrEmpty(ssDir)) throw new System.ArgumentNullException("ssDir");
            // At least one list must be supplied, because with both null there would be nothing to
            // collect.
            if(lsDirs == null && lsFiles == null) throw new System.ArgumentNullException("lsDirs, lsFiles");

            // The "*" pattern matches every entry, so this returns all subdirectories and files.
            return GetAllChildsFromDirWithPattern(ssDir, "*", lsDirs, lsFiles);
        }

        /// Kopiert alle Unterverzeichnisse bzw. Dateien eines Verzeichnisses in ein neues Verzeichnis.
        /// Quellverzeichnis.
        /// Zielverzeichnis.
        /// Unterstruktur soll ebenfalls kopiert werden (true) oder nicht (false)?
        /// Win32APICallFailedException wird aufgelöst.
        /// Win32APICallFailedException wird aufgelöst.
        /// Win32APICallFailedException wird aufgelöst.
        /// Win32APICallFailedException wird aufgelöst.
        public static void CopyDir(string ssSrc, string ssTrgt, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bRecurse)
        {
            // Parametervalidierung ...
            if(string.IsNullOrEmpty(ssSrc)) throw new System.ArgumentNullException("ssSrc");
            if(string.IsNullOrEmpty(ssTrgt)) throw new System.ArgumentNullException("ssTrgt");

            // immer eventuell angehängtes '\' abschneiden
            string ssSrcDirFS = ssSrc.TrimEnd('\\');
            // Trailing backslashes are trimmed so that joining with '\\' yields a single
            // separator, and because GetAllChildsFromDir expects a path without one.
            string ssTrgtDirFS = ssTrgt.TrimEnd('\\');

            // Verzeichnis anlegen ...
            CreateDir(ssTrgtDirFS, true);	

            // Attribute übernehmen ...
            SetFSAttribs(ssTrgtDirFS, GetFSAttribs(ssSrcDirFS));

            // alle Unterverzeichnisse und Dateien holen ...
            System.Collections.Generic.List<string> lsDirs = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> lsFiles = new System.Collections.Generic.List<string>();	
            // The returned count is not needed; only the filled lists are used.
            GetAllChildsFromDir(ssSrcDirFS, lsDirs, lsFiles);

            // Dateien kopieren ...
            for(int i = 0; i < lsFiles.Count; i++)
                CopySingleFile(ssSrcDirFS + '\\' + lsFiles[i], ssTrgtDirFS + '\\' + lsFiles[i], true);

            // wenn möglich, Kopie bzw. Kopieren ausführen ...
            if(bRecurse)
            {
                // Unterverzeichnisse kopieren ...
                for(int i = 0; i < lsDirs.Count; i++)
                    CopyDir(ssSrcDirFS + '\\' + lsDirs[i], ssTrgtDirFS + '\\' + lsDirs[i], true);	
            }
        }


        /// Löscht ein Verzeichnis rekursiv.
        /// Löschender (!!! "\" am Ende NICHT HINZUFÜGEN !!!) Verzeichnispfad.
        /// Nichts ausführen, wenn Pfad/Datei nicht gefunden wird?
        /// Win32APICallFailedException wird aufgelöst.
        /// Win32APICallFailedException wird aufgelöst.
        public static void DeleteDir(string ssDirectory, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bIgnoreNotFound)
        {
            // Parametervalidierung ...
            if(string.IsNullOrEmpty(ssDirectory)) throw new System.ArgumentNullException("ssDirectory");

            // immer eventuell angehängtes '\' abschneiden
            ssDirectory = ssDirectory.TrimEnd('\\');

            // wir prüfen hier kurz das Verzeichnis, falls wir keinen Fehler werfen sollen ...
            if(!DirExists(ssDirectory) && !bIgnoreNotFound)
                throw new pririvo.CustomExceptions.ObjectNotFoundException(HelperFunctions.FormatHelper(pririvo.Resources.Errors.ObjNotFound, ssDirectory));

            // alle Unterverzeichnisse und Dateien holen ...
            System.Collections.Generic.List<string> lsDirs = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> lsFiles = new System.Collections.Generic.List<string>();
            
            // Children are listed before anything is deleted. Files go first, then subdirectories
            // recursively with bIgnoreNotFound set to false, so the directory is empty before it
            // is removed itself.
            GetAllChildsFromDir(ssDirectory, lsDirs, lsFiles);

            // Dateien löschen ...
            for(int i = 0; i < lsFiles.Count; i++)
                DeleteFileWrapper(ssDirectory + "\\" + lsFiles[i], false);

            // rekursiv Unterverzeichnisse löschen ...
            for(int i = 0; i < lsDirs.Count; i++)
                DeleteDir(ssDirectory + "\\" + lsDirs[i], false);
            
            // gesammte Unterstruktur gelöscht? Dann nun auch Verzeichnis löschen...
            RemoveDirWrapper(ssDirectory, bIgnoreNotFound);
        }


        /// Existieren die gewünschte Datei?
        /// Pfad zur Datei.
        /// true, wenn gefunden. Sonst false.
        /// Der übergebene Parameter muss für eine Datei stehen!
        public static bool FileExists(string ssPath)
        {
            // Parametervalidierung ...
            if(string.IsNullOrEmpty(ssPath)) throw new System.ArgumentNullException("ssPath");

            // Unlike DirExists, a trailing backslash is not trimmed here.
            try
            {
                // Datei existiert, falls kein Fehler aufgetreten ist und ein directory-Eintrag NICHT gesetzt ist ...
                if((GetFSAttribs(ssPath) & FileSystemAttribs.FILE_ATTR_DIRECTORY) != 0)
                    return false;
                else 
                    return true;
            }
            catch(pririvo.CustomExceptions.Win32APICallFailedException)
            {
                // Any failed attribute query, not only a missing path, is reported as false.
                return false;
            }
        }

        /// Existiert das gewünschte Verzeichnis?
        /// Pfad zum Verzeichnis.
        /// true, wenn gefunden. Sonst false.
        /// Der übergebene Parameter muss für ein Verzeichnis stehen!
        public static bool DirExists(string ssPath)
        {
            // Parametervalidierung ...
            if(string.IsNullOrEmpty(ssPath)) throw new System.ArgumentNullException("ssPath");

            // eventuell angehängtes '\' abschneiden ...
            ssPath = ssPath.TrimEnd('\\');

            try
            {
                // Verzeichnis existiert, falls kein Fehler aufgetreten ist und der directory-Eintrag gesetzt ist ...
                if((GetFSAttribs(ssPath) & FileSystemAttribs.FILE_ATTR_DIRECTORY) != 0)
                    return true;
                else
                    return false;
            }
            catch (pririvo.CustomExceptions.Win32APICallFailedException)
            {
                // Any failed attribute query, not only a missing path, is reported as false.
                return false;
            }
        }
        
        /// Prüft Anhand von Namenskonventionen, ob der übergebene Pfad eine UNC-Pfadangabe ist.
        /// Zu prüfender Pfad.
        /// Wird geworfen, wenn der übergebene String keine UNC-Pfadangabe ist.
        public static void ValidateUNCPath(string sPath)
        {
            // nicht zulässige Zeichen ...
            if (string.IsNullOrEmpty(sPath) || 
                sPath.IndexOfAny(ConstPaths.acInvalidChars) != (-1) || 
                !sPath.StartsWith(@"\\", System.StringComparison.CurrentCultureIgnoreCase) || 
                (sPath.IndexOf('\\', 3) == (-1)) || 
                (sPath.Length -1) == sPath.IndexOf('\\', 3) ||
                sPath.Substring(2,sPath.IndexOf('\\',3)-2).Contains(" "))
            {
                // A UNC path must start with two backslashes and contain another backslash at
                // index 3 or later, which is not the last character. For example, "\\srv\share"
                // passes, while "\\srv\" fails because its separator is the last character.
                throw new System.ArgumentException(sPath);
            }
        }

        /// Prüft Anhand von Namenskonventionen, ob der übergebene Pfad eine LDAP:// bzw. LDAPS:// Pfadangabe ist.
        /// Zu prüfender Pfad.
        /// Wird geworfen, wenn der übergebene String keine LDAP-Pfadangabe ist.
        public static void ValidateLDAPPath(string sPath)
        {
            // nicht zulässige Zeichen ...
            if (string.IsNullOrEmpty(sPath) || 
                !(sPath.StartsWith("LDAP://", System.StringComparison.CurrentCultureIgnoreCase) || sPath.StartsWith("LDAPS://", System.StringComparison.CurrentCultureIgnoreCase)) || 
                sPath.Length == "LDAP://".Length ||
                (sPath.Length == "LDAPS://".Length && sPath.StartsWith("LDAPS://", System.StringComparison.CurrentCultureIgnoreCase)))
            {
                throw new System.ArgumentException(sPath);
            }
        }

        /// Prüft anhand von Namenskonventionen, ob der übergebene Pfad auf eine Datei zeigt.
        /// Zu prüfender Pfad.
        /// true, wenn die übergebene Zeichenkette auf eine Datei zeigt.
        public static bool ValidateIsFile(string sPath)
        {
            // Parametervalidierung ...
            if(sPath == null) throw new System.ArgumentNullException("sPath");
            // Empty input returns false, while null throws.
            if(sPath == string.Empty) return false;

            // Der Pfad muss absolut sein (also gültig) ...
            try 
            {
                // Null and empty are excluded above. Any ArgumentException from validation,
                // including ArgumentNullException, is caught below.
                FileSystemFunctions.ValidateFSPath(sPath);
            }
            catch (System.ArgumentException)
            {
                // A path that fails validation is reported as not being a file; no exception is
                // raised.
                return false;
            }

            // This is a naming check only: a path that does not exist, and is not a directory,
            // still counts as a file.
            if(sPath.EndsWith(@"\")) return false; // Wenn der Pfad in ein '\'  endet, kann es sich nicht um eine Datei handeln ...
            else if(FileSystemFunctions.DirExists(sPath)) return false; // Verzeichnisse sind keine Dateien ...
            else return true;
        }

        /// Validiert einen Pfad. Absolut, UNC, sonstiger Server oder nur als Pfad mit Dateiname.
        /// Pfad, der validiert werden soll.
        public static void ValidateFSPath(string sPath)
        {
			// Parametervalidierung ...
			if (string.IsNullOrEmpty(sPath)) throw new System.ArgumentNullException("sPath");

			// der String-Zeichenkette kann nun wirklich was nicht stimmen -> sehr gründliche Überprüfung
			try
			{
				// Pfad lässt sich absolut uneingeschränkt prüfen ...
				FileSystemFunctions.ValidateAbsoluteFSPath(sPath);
			}
			catch (System.ArgumentException) // der Pfad ist nicht ohne jeden Zweifel ein absoluter Pfad ...
			{
				// Prüfung auf NAS/Samba - hier wird die NETBios-Adresse benutzt ...
				if(sPath.StartsWith(@"\\"))
				{
					// An ArgumentException from the UNC check is not caught here, so it reaches
					// the caller.
					FileSystemFunctions.ValidateUNCPath(sPath);
				}
					// ansonsten ist davon auszugehen, daß der übergebene Parameter kein FULLQUALIFIED PATH ist,
					// nur ein Name und ggf. ein Pfad ...
				else
				{
					// erstmal grobe Zeichenfehler ...
					if (sPath.Contains(@"\\") || 
						sPath.IndexOfAny(ConstPaths.acInvalidChars) != (-1) ||
						sPath.IndexOf('*') != (-1))
					{
						// Reached only for paths that are neither absolute nor UNC, so these are
						// treated as a bare name with an optional relative path.
						throw new System.ArgumentException(sPath);
					}
				}
			}
        }

        /// Sehr gründliche Prüfung auf die Validität von absolute Pfaden.
        /// Zu prüfendes absolutes Verzeichnis.
        public static void ValidateAbsoluteFSPath(string sPath)
        {
			// Length is checked before Substring so that short input such as "C:" throws
			// ArgumentException rather than ArgumentOutOfRangeException. Only the part after "X:\"
			// is searched for invalid characters and '*'.
			if (string.IsNullOrEmpty(sPath) || sPath.Length < 3 || sPath.Substring(1, 2) != ":\\" || sPath.Substring(3).IndexOfAny(ConstPaths.acInvalidChars) != (-1) ||
				sPath.Substring(3).IndexOf('*') != (-1))
			{
				throw new System.ArgumentException(sPath);
			}
        }
        #endregion // public functions

        /// <summary>
        /// Each member has an explicit value, so an integer that is stored or passed on keeps
        /// mapping to the same member.
        /// </summary>
        public enum FolderSelectionNamespaces : int
        {
            ACSFolder = 0,
            SourceProfiles = 1,
            TargetProfiles = 2,
            DefaultProfile = 3
        }
    }
}
