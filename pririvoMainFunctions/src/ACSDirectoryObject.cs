using System;

using pririvo.CoreFunctions;
using static pririvo.CoreFunctions.Virtualize;
using pririvo.Logging;
using pririvo.Resources;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// An ACS object for a file system folder; its version data entries are expected to be
    /// ACSContainerVersionData.
    /// </summary>
    public class ACSDirectoryObject : ACSObject
    {
        #region Methods

        #region Public

        public override FileRegTypes ObjectType
        {
            get
            {
                return FileRegTypes.FileSystem | FileRegTypes.FileSystemDirectory;
            }
        }

        public override void Migrate(UserProfile rSource, UserProfile rTarget, ACSMigrationConfig rMigConfig,
                                     VirtFlags eVirtualize)
        {
            if (rSource == null)
                throw new ArgumentNullException("rSource");
            if (rTarget == null)
                throw new ArgumentNullException("rTarget");
            if (rMigConfig == null)
                throw new ArgumentNullException("rMigConfig");

            // Only the first source version name is used. When no matching container data exists
            // for either profile version, the event is logged and the migration of this object is
            // skipped without an error.
            ACSContainerVersionData oSource = GetVersionData(rSource.m_eVersion, rMigConfig.SrcVerNames[0]) as ACSContainerVersionData;
            if (oSource == null)
            {
                Logger.Log(LogSeverities.Info, LogCategories.Migration,
                           () => Information.ACSVerNameNotFound, rMigConfig.SrcVerNames[0], m_sName, m_oParentRef.m_sName,
                           m_oParentRef.m_sProductVendor, m_oParentRef.m_sGUID);
                return;
            }

            ACSContainerVersionData oTarget = GetVersionData(rTarget.m_eVersion, rMigConfig.m_sTrgtVerName) as ACSContainerVersionData;
            if (oTarget == null)
            {
                Logger.Log(LogSeverities.Info, LogCategories.Migration,
                           () => Information.ACSVerNameNotFound, rMigConfig.m_sTrgtVerName, m_sName, m_oParentRef.m_sName,
                           m_oParentRef.m_sProductVendor, m_oParentRef.m_sGUID);
                return;
            }

            // Builds "parent\name", or just the name when there is no parent, before it is
            // resolved against the profile; paths that cannot be resolved end the migration with a
            // warning.
            String sSourcePath = (string.IsNullOrEmpty(oSource.m_sParent) ? "" : oSource.m_sParent + "\\") + oSource.m_sName;
            try
            {
                sSourcePath = rSource.GetResolvedPath(sSourcePath, false);
            }
            catch (System.IO.InvalidDataException)
            {
                Logger.Log(LogSeverities.Warning, LogCategories.Migration,
                           () => Resources.Information.ACSPathResolvingFailed, sSourcePath, m_oParentRef.m_sGUID);
                return;
            }

            String sTargetPath = (string.IsNullOrEmpty(oTarget.m_sParent) ? "" : oTarget.m_sParent + "\\") + oTarget.m_sName;
            try
            {
                sTargetPath = rTarget.GetResolvedPath(sTargetPath, false);
            }
            catch (System.IO.InvalidDataException)
            {
                Logger.Log(LogSeverities.Warning, LogCategories.Migration,
                           () => Resources.Information.ACSPathResolvingFailed, sTargetPath, m_oParentRef.m_sGUID);
                return;
            }

            string sSourceLogicalPath;
            string sTargetLogicalPath;
            {
                //Create logical paths
                sSourceLogicalPath = sSourcePath;
                sTargetLogicalPath = sTargetPath;
            }
            // The source must exist under the source profile root, otherwise nothing is done; in
            // that case the target is also left untouched.
            if (FileSystemFunctions.DirExists(rSource.m_sPath + @"\" + sSourcePath) == false)
            {
                Logger.Log(LogSeverities.Info, LogCategories.Migration,
                           () => Resources.Information.MigrationSrcObjectNotFound,
                           sSourcePath);
                // No directory existing --> nothing to do
                return;
            }
            // The existing target tree is deleted before copying, so the target ends up as a copy
            // of the source rather than a merge with what was there.
            FileSystemFunctions.DeleteDir(rTarget.m_sPath + @"\" + sTargetPath, true);

            // Create clones of ACS directories as they are devariabilized during copy/move
            ACSContainerVersionData oTempSource = (ACSContainerVersionData)oSource.Clone();
            ACSContainerVersionData oTempTarget = (ACSContainerVersionData)oTarget.Clone();
            rSource.DevariabilizeVerData(oTempSource);
            rTarget.DevariabilizeVerData(oTempTarget);

            FileSystemRoutines.CopyDirectory(sSourcePath, sTargetPath, sSourceLogicalPath, sTargetLogicalPath, rSource.m_sPath,
                                             rTarget.m_sPath, oTempSource, oTempTarget);
        }

        /// <summary>
        /// Checks if a file system or registry key ACS object exists at a defined parent path
        /// </summary>
        /// <param name="sParentPath">The parent path to check. Must not be contain ACS variables; a valid registry automat path is mandatory for registry containers.</param>
        /// <param name="sName">Name of file system v registry key to check.</param>
        /// <param name="bRecursive">True if the whole directory tree shall be checked for object existance. False is child itemss shall not be included.</param>
        /// <param name="eObjType">FileRegTypes to check (source and target object must have exactly that type)</param>
        /// <returns>The compare result of the first matching version data; NotMatching if none matches.</returns>
        public override ConstCommons.SrcTrgtCompareResult DoesObjectExist(String sParentPath, String sName, bool bRecursive,
                                                      FileRegTypes eObjType)
        {
            if (sParentPath == null)
                throw new ArgumentNullException("sParentPath");
            if (String.IsNullOrEmpty(sName))
                throw new ArgumentNullException("sName");
            // Returns the result of the first version data that gives a non-matching result. A
            // plain Matching only counts when bRecursive is set; otherwise the search goes on to
            // the other entries.
            foreach (ACSContainerVersionData oVersionData in m_lVersionData)
            {
                ConstCommons.SrcTrgtCompareResult eResult = HelperFunctions.SrcTrgtCompare(oVersionData.m_sParent, oVersionData.m_sName,
                                                                   oVersionData.m_bRecurse,
                                                                   FileRegTypes.FileSystemDirectory, sParentPath,
                                                                   sName, eObjType);
                if (eResult != ConstCommons.SrcTrgtCompareResult.Different)
                {
                    if (bRecursive || eResult != ConstCommons.SrcTrgtCompareResult.Identical)
                        return eResult;
                }
            }
            return ConstCommons.SrcTrgtCompareResult.Different;
        }

        /// <summary>
        /// Checks if a file system or registry key ACS object exists at a defined parent path. Name not case sensitive.
        /// </summary>
        /// <param name="sParent">The parent path of the version data to return, this may contain ACS path variables or none. Must not be null or empty.</param>
        /// <param name="sName">The name of the version data to return. May be empty or null string. Not case sensitive.</param>
        /// <returns>True if version data does exist; otherwise false.</returns>
        public override bool DoesVersionObjectExist(String sParent, String sName)
        {
            // The parent must be non-empty, while the name may be empty but not null; both are
            // compared ignoring case.
            if (String.IsNullOrEmpty(sParent))
                throw new ArgumentNullException("sParent");
            if (sName == null)
                throw new ArgumentNullException("sName");
            ACSContainerVersionData oResult =
                m_lVersionData.Find(delegate(ACSVersionData oVersionData)
                                    {
                                        return oVersionData.m_sParent.ToLower() == sParent.ToLower()
                                               && oVersionData.m_sName.ToLower() == sName.ToLower();
                                    }) as ACSContainerVersionData;
            if (oResult == null)
                return false;
            return true;
        }

        #endregion

        #region Interface Clone

        public override object Clone()
        {
            ACSDirectoryObject oResult = new ACSDirectoryObject();
            oResult.m_sName = (String)this.m_sName.Clone();
            // The clone gets a new GUID, so it is a separate object rather than a second reference
            // to the same one.
            oResult.m_sGUID = HelperFunctions.CreateGUID();
            oResult.m_bNoVirtualization = this.m_bNoVirtualization;
            foreach (ACSVersionData oVersionData in this.m_lVersionData)
            {
                ACSVersionData oNewVersionData = (ACSVersionData)oVersionData.Clone();
                oNewVersionData.m_oParentRef = oResult;
                oResult.m_lVersionData.Add(oNewVersionData);
            }
            return oResult;
        }

        #endregion

        #endregion
    }
}
