using System;

using pririvo.CoreFunctions;
using pririvo.CustomExceptions;
using pririvo.Logging;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// Version data for a folder or registry container; adds a recurse flag, a creation flag and an
    /// include/exclude tree rooted at this object.
    /// </summary>
    public class ACSContainerVersionData : ACSVersionData
    {
        #region Properties

        #region Public

        public bool m_bRecurse
        {
            get;
            set;
        }

        public CreationFlags m_nCreationFlag
        {
            get;
            set;
        }

        public InclExclWrapper m_oInclExcl
        {
            get;
            private set;
        }

        public string ExcludedKeys
        {
            get;
            private set;
        }

        public override string FullPath
        {
            get
            {
                return HelperFunctions.CombinePathAndName(m_sParent, m_sName, "\\");
            }
        }

        #endregion

        #endregion

        public ACSContainerVersionData()
        {
            // Every instance starts with an empty include/exclude root that points back here, so
            // AddInclExclObject never sees a missing list from a fresh object.
            m_oInclExcl = new InclExclWrapper();
            m_oInclExcl.m_oParentRef = this;
            m_oInclExcl.m_bRootOfExclude = true;
        }

        #region Methods

        #region Public

        public override FileRegTypes ObjectType
        {
            get
            {
                // A container takes its base type from the owning ACS object; only the recurse
                // flag adds FileRegTypes.Recursive on top of it.
                if (!m_bRecurse)
                    return m_oParentRef.ObjectType;
                return (m_oParentRef.ObjectType | FileRegTypes.Recursive);
            }
        }

        /// <summary>
        /// Sets the exclude list (InclExclwrapper) for this ACS container version
        /// </summary>
        /// <param name="oInclExclWrapper">InclExcl list to set.</param>
        public void SetExcludes(InclExclWrapper oInclExclWrapper)
        {
            if (oInclExclWrapper == null)
                throw new ArgumentNullException("oInclExclWrapper");
            // The wrapper passed in is taken over, not copied: its parent link and root marker are
            // overwritten so it behaves like the list built by the constructor.
            oInclExclWrapper.m_oParentRef = this;
            oInclExclWrapper.m_bRootOfExclude = true;
            m_oInclExcl = oInclExclWrapper;
        }

        /// <summary>
        /// Adds an exclude object to the exclude list of this ACS container version
        /// </summary>
        /// <param name="sName">The name of the object</param>
        /// <param name="sParent">Its parent path. Note: Name and Parent must be an existing object.</param>
        /// <param name="eFlags">The object type flags.</param>
        /// <param name="bInclude">True if the object shall be included; false if it shall be excluded.</param>
        public void AddInclExclObject(String sName, String sParent, FileRegTypes eFlags,
                                      bool bInclude)
        {
            // The Recursive bit of the incoming flags only decides whether the new entry switches
            // on content; whether the entry itself recurses is decided below from the key or
            // folder type.
            bool bIsContentSwitch = (eFlags & FileRegTypes.Recursive) ==
                                    FileRegTypes.Recursive;
            bool bIsRecursive;

            string sResultOut = String.Empty;
            if (m_oInclExcl == null)
            {
                throw new ObjectNotFoundException("m_oInclExcl");
            }
            InclExclEntry oItemFound = null;
            // Starts as the container's own full path; the search below moves it to the full path
            // of the deepest existing entry that lies above sParent.
            string sHelpVersionPath = HelperFunctions.CombinePathAndName(m_sParent, m_sName, "\\");
            bool bAlreadyExists = GetOrRemoveMostDetailedChild(sName, sParent, ref sHelpVersionPath,
                                                               null, ref oItemFound);
            // An entry with the same path was found. The search has already taken it out of its
            // list, so the call ends with that entry removed and nothing added in its place.
            if (bAlreadyExists)
            {
                m_oInclExcl.GetExcludedObjectsAsString(null, "\r\n", ref sResultOut);
                this.ExcludedKeys = sResultOut;
                return;
            }
            string sNewItemParentPath;
            // Cuts the container or entry path plus one separator off the front of sParent. For
            // example, with a base path of "A\B" and sParent "A\B\C\D", the stored parent is
            // "C\D"; when sParent is no longer than the base plus the separator, the parent
            // becomes empty.
            if (sParent.Length > sHelpVersionPath.Length + "\\".Length)
                sNewItemParentPath = sParent.Substring(sHelpVersionPath.Length + "\\".Length);
            else
                sNewItemParentPath = string.Empty;
            FileRegTypes nNewFileRegTypeNoFlags = FileRegTypes.None;
            // Folders and registry keys become recursive entries; anything else becomes a file or
            // registry value. FilePath picks the file system side, and every other input falls to
            // the registry side.
            if (((eFlags & FileRegTypes.RegistryKey) == FileRegTypes.RegistryKey) ||
                ((eFlags & FileRegTypes.FileSystemDirectory) == FileRegTypes.FileSystemDirectory))
            {
                bIsRecursive = true;
                if ((eFlags & FileRegTypes.FileSystem) == FileRegTypes.FileSystem)
                    nNewFileRegTypeNoFlags = FileRegTypes.FileSystem | FileRegTypes.FileSystemDirectory;
                else
                    nNewFileRegTypeNoFlags = FileRegTypes.Registry | FileRegTypes.RegistryKey;
                nNewFileRegTypeNoFlags |= FileRegTypes.Recursive;
            }
            else
            {
                bIsRecursive = false;
                if ((eFlags & FileRegTypes.FileSystem) == FileRegTypes.FileSystem)
                    nNewFileRegTypeNoFlags = FileRegTypes.FileSystem | FileRegTypes.FileSystemFile;
                else
                    nNewFileRegTypeNoFlags = FileRegTypes.Registry | FileRegTypes.RegistryValue;
            }
            // If no entry lies above sParent, the new entry goes straight into the root list.
            if (oItemFound == null)
            {
                InclExclEntry oNewItem = new InclExclEntry(sNewItemParentPath, sName, sParent, nNewFileRegTypeNoFlags,
                                                           bIsContentSwitch, bInclude, bIsRecursive);
                m_oInclExcl.AddInclExclEntry(oNewItem);
                // ExcludedKeys is rebuilt from the root list after each add, one object per line
                // joined by CRLF.
                m_oInclExcl.GetExcludedObjectsAsString(null, "\r\n", ref sResultOut);
                this.ExcludedKeys = sResultOut;
            }
            else
            {
                InclExclWrapper oInclExclWrapper;
                // The child list of the found entry is reused when it already has items; otherwise
                // a new wrapper is created with the content switch flag and attached to the entry
                // once the new item is in it.
                if (oItemFound.m_oInclExclEntries != null && oItemFound.m_oInclExclEntries.m_loSubItems != null)
                    oInclExclWrapper = oItemFound.m_oInclExclEntries;
                else
                    oInclExclWrapper = new InclExclWrapper(bIsContentSwitch);
                InclExclEntry oNewItem = new InclExclEntry(sNewItemParentPath, sName, sParent, nNewFileRegTypeNoFlags, bIsContentSwitch, bInclude, bIsRecursive);
                oInclExclWrapper.AddInclExclEntry(oNewItem);
                oItemFound.m_oInclExclEntries = oInclExclWrapper;
                m_oInclExcl.GetExcludedObjectsAsString(null, "\r\n", ref sResultOut);
                this.ExcludedKeys = sResultOut;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Gets the item in oInclExclList that is most detailed related to sParent. Note: The item returned may not be the parent itself.
        /// </summary>
        /// <param name="sName">The name of the object to search for.</param>
        /// <param name="sParent">The parent path of the object to search for.</param>
        /// <param name="sHelpVersionPath">Must be given as valid path input. Contains the resolved path of all items in oInclExclList always.</param>
        /// <param name="oInclExclList">The list to search in.</param>
        /// <param name="oItemResult">Receives the item found as reference</param>
        /// <returns>True if object already existed; otherwise false.</returns>
        private bool GetOrRemoveMostDetailedChild(String sName, String sParent, ref String sHelpVersionPath, InclExclWrapper oInclExclList,
                                                  ref InclExclEntry oItemResult)
        {
            // Walks oInclExclList, or the root list when that is null, from the end. It removes
            // any entry that lies below the new path, and it removes and returns an exact match.
            // Otherwise it remembers, in oItemResult and sHelpVersionPath, the entry with the
            // longest display path that is a prefix of sParent, and descends into that entry's
            // children.
            if (sHelpVersionPath == null)
                throw new ArgumentNullException("sHelpVersionPath");
            InclExclWrapper oList;
            if (oInclExclList == null)
                oList = m_oInclExcl;
            else
                oList = oInclExclList;
            if (oList.m_loSubItems == null)
                return false;
            string sTempKey;
            string sKey;
            //iterate over the whole list "reversed", hence, also delete all childs of parent folders that might have been added before
            for (int i = oList.m_loSubItems.Count - 1; i >= 0; i--)
            {
                sTempKey = sHelpVersionPath + "\\" +
                           HelperFunctions.CombinePathAndName(oList.m_loSubItems[i].m_sParent, oList.m_loSubItems[i].m_sName, "\\");
                sKey = HelperFunctions.CombinePathAndName(sParent, sName, "\\");
                // Paths are compared case-insensitively through ToLower, both here and in the
                // prefix tests below.
                if (sTempKey.ToLower() == sKey.ToLower())
                {
                    //item to add already exists - search will be finished
                    sHelpVersionPath = sTempKey;
                    oItemResult = oList.m_loSubItems[i];
                    oList.m_loSubItems.RemoveAt(i);
                    return true;
                }
                else if ((sTempKey.ToLower()).StartsWith(sKey.ToLower()))
                {
                    //item in list is "higher" in the directory tree then sParent - delete item in list
                    oList.m_loSubItems.RemoveAt(i);
                }
                else if ((sParent.ToLower()).StartsWith(sTempKey.ToLower()))
                {
                    //sParent is "higher" in the directory tree then item in list - will be added as child. If there is another like him already ...
                    if (oItemResult == null ||
                        oList.m_loSubItems[i].m_sDisplayFullPath.Length > oItemResult.m_sDisplayFullPath.Length)
                    {
                        //item found is more detailed as other results - memorize item
                        sHelpVersionPath = sTempKey;
                        oItemResult = oList.m_loSubItems[i];
                    }
                    if (oList.m_loSubItems[i].m_oInclExclEntries != null)
                    {
                        // A match found in a nested list ends the whole search. The recursive call
                        // keeps sHelpVersionPath as the path of the branch it descends.
                        if (GetOrRemoveMostDetailedChild(sName, sParent, ref sHelpVersionPath,
                                                         oList.m_loSubItems[i].m_oInclExclEntries, ref oItemResult))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares if oVersionData is data equivalent to the ACS container version caller object.
        /// </summary>
        /// <param name="oVersionData">Other ACS container version to compare. OVersion data != null required.</param>
        /// <returns>True if oVersionData is data equivalent to the container version caller object; otherwise false.</returns>
        public bool IsDataEquivalent(ACSContainerVersionData oVersionData)
        {
            if (oVersionData == null)
                throw new ArgumentNullException("oVersionData");
            // Equivalence looks only at parent, name and recurse flag, ignoring case; excludes,
            // the creation flag and applied versions are not compared.
            if (m_sParent.ToLower() == oVersionData.m_sParent.ToLower()
                && m_sName.ToLower() == oVersionData.m_sName.ToLower()
                && m_bRecurse == oVersionData.m_bRecurse)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Interface Clone

        public override object Clone()
        {
            // The new object gets its own include/exclude root from the constructor, but that root
            // is then replaced by the clone of this one, so its parent link is reset to the copy.
            ACSContainerVersionData oResult = new ACSContainerVersionData();
            oResult.m_sName = (String)m_sName.Clone();
            oResult.m_sParent = (String)m_sParent.Clone();
            oResult.m_bRecurse = m_bRecurse;
            oResult.m_nCreationFlag = m_nCreationFlag;
            oResult.ExcludedKeys = this.ExcludedKeys;
            foreach (AppliedVersionData oAppliedVersionData in m_lAppliedVersion)
            {
                oResult.m_lAppliedVersion.Add((AppliedVersionData)oAppliedVersionData.Clone());
            }
            oResult.m_oInclExcl = (InclExclWrapper)m_oInclExcl.Clone();
            oResult.m_oInclExcl.m_oParentRef = oResult;
            return oResult;
        }

        #endregion

        #endregion
    }
}
