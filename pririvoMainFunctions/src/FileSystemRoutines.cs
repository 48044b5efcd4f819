using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;
using pririvo.CoreFunctions;
using pririvo.CustomExceptions;
using pririvo.Logging;
using pririvo.Resources;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// Implements file system routines.
    /// </summary>
    public class FileSystemRoutines
    {
        /// <summary>
        /// Copies the contents of a directory.
        /// </summary>
        /// <param name="sRelSrcPath">Relative directory within source root directory from which the contents shall be copied.</param>
        /// <param name="sRelTrgtPath">Relative directory within target root directory to which the contents shall be copied.</param>
        /// <param name="sRelSrcRoot">Relative path of source root directory.</param>
        /// <param name="sRelTrgtRoot">Relative path of target root directory.</param>
        /// <param name="srcPath">Absolute path to the source root directory container.</param>
        /// <param name="trgtPath">Absolute path to the target root directory container.</param>
        /// <param name="rSrcVerData">Source container version data.</param>
        /// <param name="rTrgtVerData">Target container version data.</param>
        /// <exception cref="ArgumentNullException">Thrown when an argument passed to this function and which must not have value Null is Null.</exception>
        public static void CopyDirectory(string sRelSrcPath, string sRelTrgtPath,
            string sRelSrcRoot, string sRelTrgtRoot,
            string srcPath, string trgtPath,
            ACSContainerVersionData rSrcVerData, ACSContainerVersionData rTrgtVerData)
        {
            if (string.IsNullOrEmpty(sRelSrcPath) == true)
            {
                throw new ArgumentNullException("sRelSrcPath");
            }
            if (string.IsNullOrEmpty(sRelTrgtPath) == true)
            {
                throw new ArgumentNullException("sRelTrgtPath");
            }
            if (string.IsNullOrEmpty(sRelSrcRoot) == true)
            {
                throw new ArgumentNullException("sRelSrcRoot");
            }
            if (string.IsNullOrEmpty(sRelTrgtRoot) == true)
            {
                throw new ArgumentNullException("sRelTrgtRoot");
            }
            if (string.IsNullOrEmpty(srcPath) == true)
            {
                throw new ArgumentNullException("srcPath");
            }
            if (string.IsNullOrEmpty(trgtPath) == true)
            {
                throw new ArgumentNullException("trgtPath");
            }
            if (rSrcVerData == null)
            {
                throw new ArgumentNullException("rSrcVerData");
            }
            if (rTrgtVerData == null)
            {
                throw new ArgumentNullException("rTrgtVerData");
            }

            Logger.Log(LogSeverities.Debug, LogCategories.FileSystem, () => Information.CopyDirStart, srcPath + "\\" + sRelSrcPath, trgtPath + "\\" + sRelTrgtPath);

            string sFullPathSrcDir = srcPath + "\\" + sRelSrcPath;
            string sFullPathTrgtDir = trgtPath + "\\" + sRelTrgtPath;

            // Create the target directory - this routine will functionally fail later but 
            // continue if the target directory can't be created.
            FileSystemFunctions.CreateDir(sFullPathTrgtDir, true);

            List<String> aFoundFilesInDir = new List<String>(), aFoundDirsInDir = new List<String>();
            FileSystemFunctions.GetAllChildsFromDir(sFullPathSrcDir, aFoundDirsInDir, aFoundFilesInDir);

            // Copy all files that match the selected wildcard pattern - I need to copy the files manually because I could be
            // copying by pattern
            foreach (string sSingleFileName in aFoundFilesInDir)
            {
                string sFullPathSrcFile = sFullPathSrcDir + "\\" + sSingleFileName;
                string sFullPathTrgtFile = sFullPathTrgtDir + "\\" + sSingleFileName;

                // A file is copied only if both the source rules and the target rules report it as
                // Included. Any other result from either side skips the file.
                if ((rSrcVerData.m_oInclExcl.IsExcludedWrapper(sRelSrcPath, sSingleFileName, FileRegTypes.FileSystemFile | FileRegTypes.NoMultiSyncSel) != InExResult.Included) ||
                    (rTrgtVerData.m_oInclExcl.IsExcludedWrapper(sRelTrgtPath, sSingleFileName, FileRegTypes.FileSystemFile | FileRegTypes.NoMultiSyncSel) != InExResult.Included))
                {
                    continue; // Skip these files
                }

                // Copy it o the new directory. We don't want to erase read-only attributes or any other settings.
                CopyFile(sFullPathSrcFile, sFullPathTrgtFile, true);
            }

            // Are there subdirectories to copy?
            if (rSrcVerData.m_bRecurse == false)
            {
                return; // No and completed
            }

            InExResult oInExResSrc = InExResult.Excluded;

            // Check and copy the subdirectories if applicable
            foreach (string sSingleDirName in aFoundDirsInDir)
            {
                oInExResSrc = rSrcVerData.m_oInclExcl.IsExcludedWrapper(sRelSrcPath, sSingleDirName, FileRegTypes.FileSystemDirectory | FileRegTypes.NoMultiSyncSel);
                // A folder excluded in the source but with included sub-items is still descended
                // into, so its included children can be copied. Its own excluded files are then
                // filtered out by the checks in the recursive call.
                if ((oInExResSrc == InExResult.ExcludedWithIncludedSubItems) ||
                    (oInExResSrc == InExResult.Included))
                {
                    switch (rTrgtVerData.m_oInclExcl.IsExcludedWrapper(sRelTrgtPath, sSingleDirName, FileRegTypes.FileSystemDirectory | FileRegTypes.NoMultiSyncSel))
                    {
                        // For the target, only NoRecurse and Excluded skip the folder. Every other
                        // target result, including ExcludedWithIncludedSubItems, allows recursion.
                        case InExResult.NoRecurse:
                        case InExResult.Excluded:
                            continue;   // Skip
                    }

                    // Relative paths grow by one level with each call, while the absolute roots
                    // stay fixed across the recursion.
                    string sSubDir = sRelSrcPath + "\\" + sSingleDirName;
                    string sTrgtSubDir = sRelTrgtPath + "\\" + sSingleDirName;

                    CopyDirectory(sSubDir, sTrgtSubDir,
                        sRelSrcRoot, sRelTrgtRoot,
                        srcPath, trgtPath,
                        rSrcVerData, rTrgtVerData);
                }
            }

            // This stop message is only logged when recursion is enabled; the early return above
            // leaves it out.
            Logger.Log(LogSeverities.Debug, LogCategories.FileSystem, () => Information.CopyDirStop, srcPath + "\\" + sRelSrcPath, trgtPath + "\\" + sRelTrgtPath);
            return;
        }


        /// <summary>
        /// Copies a file.
        /// </summary>
        /// <param name="sSrcPath">Full source path (directory + file).</param>
        /// <param name="sTrgtPath">Full target path (directory + file).</param>
        /// <param name="bOverwrite">If set to true the target file will be overwritten. If false and a file of the same name already exists then the existing file remains unchanged and no exception will be thrown.</param>
        public static void CopyFile(string sSrcPath, string sTrgtPath, bool bOverwrite)
        {
            Logger.Log(LogSeverities.Debug, LogCategories.FileSystem, () => Information.CopyFileStart, sSrcPath, sTrgtPath);
            // The overwrite argument is ignored here and true is always passed, so existing target
            // files may be overwritten whatever the caller asked for.
            FileSystemFunctions.CopySingleFileEx(sSrcPath, sTrgtPath, true);
        }

        /// <summary>
        /// Returns the first existing path component of a given path.
        /// </summary>
        /// <param name="sPath">Path which shall be examined for existent path components.</param>
        /// <param name="sExistent">Existent path component.</param>
        /// <param name="sNonexistent">Nonexistent path component.</param>
        /// <exception cref="System.Exception">If the path contains a component that is a drive, and the drive isn't ready -or- therewas a failure attempting to open the root directory.</exception>
        public static void GetExistentPathComponent(string sPath, ref string sExistent, ref string sNonexistent)
        {
            if (sPath == null)
            {
                throw new ArgumentNullException("sPath");
            }

            sExistent = null;
            sNonexistent = null;

            char[] chars = { '\\', ' ' };

            // Trailing backslashes and spaces are trimmed first, so "C:\a\b\ " is searched as
            // "C:\a\b". The remainder, however, is still cut from the untrimmed input.
            string searchPath = sPath.TrimEnd(chars);

            while (searchPath != null && searchPath.Length > 0)
            {
                if (FileSystemFunctions.DirExists(searchPath) == true)
                {
                    sExistent = searchPath;

                    // A drive root such as "C:\" already ends with a separator, so no extra
                    // character is skipped. For example, with "C:\x\y" where only C:\ exists, the
                    // existent part is "C:\" and the remainder is "x\y"; with "C:\a\b" where C:\a
                    // exists, the remainder is "b".
                    int iPosOffset = (searchPath.EndsWith("\\")) ? 0 : 1;

                    if (searchPath.Length < sPath.Length)
                    {
                        sNonexistent = sPath.Substring(searchPath.Length + iPosOffset);
                    }

                    return;
                }

                try
                {
                    // GetDirectoryName returns null at a root, which ends the loop and leaves both
                    // outputs null when nothing exists. Invalid or overlong paths set both outputs
                    // to empty instead, so null and empty mean different failures.
                    searchPath = Path.GetDirectoryName(searchPath);
                }
                catch (PathTooLongException)
                {
                    sExistent = string.Empty;
                    sNonexistent = string.Empty;
                    break;
                }
                catch (ArgumentException)
                {
                    sExistent = string.Empty;
                    sNonexistent = string.Empty;
                    break;
                }
            }
        }

        /// <summary>
        /// Determines whether two directory paths point to the same directory.
        /// </summary>
        /// <param name="sDirLeft">First directory path.</param>
        /// <param name="sDirRight">Second directory path.</param>
        /// <returns>True if both paths point to the same directory otherwise false.</returns>
        /// <exception cref="ArgumentNullException">Thrown when an argument passed to this function and which must not have value Null is Null.</exception>
        public static bool DoPathsPointToSameDir(string sDirLeft, string sDirRight)
        {
            if (string.IsNullOrEmpty(sDirLeft) == true)
            {
                throw new ArgumentNullException("sDirLeft");
            }
            if (string.IsNullOrEmpty(sDirRight) == true)
            {
                throw new ArgumentNullException("sDirRight");
            }

            // Equal paths are decided without touching the disk, using a case-insensitive
            // comparison. Trailing separators or relative forms are not normalised, so equivalent
            // paths written differently fall through to the content check.
            if (sDirLeft.ToLower() == sDirRight.ToLower())
            {
                return true;
            }

            #region Compare the content of the directories by timestamps

            List<string> loFilesLeft = new List<string>();
            FileSystemFunctions.GetFilesFromDir(sDirLeft, "*.*", loFilesLeft);
            List<string> loFilesRight = new List<string>();
            FileSystemFunctions.GetFilesFromDir(sDirRight, "*.*", loFilesRight);
            // Different file counts mean the paths cannot name the same folder. Equal counts alone
            // prove nothing.
            if (loFilesLeft.Count != loFilesRight.Count)
            {
                return false;
            }

            IntPtr hDirs1 = IntPtr.Zero, hDirs2 = IntPtr.Zero;
            foreach (string sFileNameLeft in loFilesLeft)
            {
                if (loFilesRight.Contains(sFileNameLeft) == false)
                {
                    return (false);
                }

                try
                {
                    // A file that cannot be locked on the left side is skipped, and the next file
                    // is tried.
                    hDirs1 = FileSystemFunctions.LockFileOrDir(HelperFunctions.CombinePathAndName(sDirLeft, sFileNameLeft, "\\"));
                }
                catch (Exception)
                {
                    continue;
                }

                try
                {
                    hDirs2 = FileSystemFunctions.LockFileOrDir(HelperFunctions.CombinePathAndName(sDirRight, sFileNameLeft, "\\"));
                }
                catch (Exception)
                {
                    // Locked through the left path already: both paths name the same file.
                    FileSystemFunctions.UnLockFileOrDir(hDirs1);
                    return (true);
                }

                // Both handles are released before the next file, so no lock outlives this call.
                FileSystemFunctions.UnLockFileOrDir(hDirs1);
                FileSystemFunctions.UnLockFileOrDir(hDirs2);
            }

            try
            {
                // Only when the file loop above never returns does the timestamp comparison
                // decide, and any failure during that comparison counts as not the same folder.
                if (FileSystemFunctions.CompareTimeStampsOfFiles(sDirLeft, sDirRight) == true)
                {
                    return (true);
                }
            }
            catch (Exception)
            {
                return (false);
            }

            return (false);
            #endregion
        }
    }
}
