using System;

using pririvo.CoreFunctions;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// One entry of an inclusion/exclusion list: a container (folder or registry key) or an object
    /// (file or registry value), given by its parent path relative to the owning container or
    /// entry and its name. Containers may hold a nested list of the opposite kind.
    /// </summary>
    public class InclExclEntry : ICloneable
    {
        public string m_sParent;
        public string m_sName;
        /// <summary>Full path as parsed: display path of the owner + parent + name.</summary>
        public string m_sDisplayFullPath;
        public bool m_bInclude;
        public bool m_bRecurse;
        public bool m_bContainer;
        public FileRegTypes m_eObjType;
        /// <summary>The wrapper that holds this entry.</summary>
        public InclExclWrapper m_oParentRef;
        /// <summary>The nested list; never null.</summary>
        public InclExclWrapper m_oInclExclEntries;

        public InclExclEntry(string sParent, string sName, string sParentDisplayPath, FileRegTypes eType,
                             bool bRecurse, bool bInclude, bool bContainer)
        {
            this.m_sParent = sParent;
            this.m_sName = sName;
            this.m_sDisplayFullPath = HelperFunctions.CombinePathAndName(
                HelperFunctions.CombinePathAndName(sParentDisplayPath, sParent, "\\"), sName, "\\");
            this.m_eObjType = eType;
            this.m_bRecurse = bRecurse;
            this.m_bInclude = bInclude;
            this.m_bContainer = bContainer;
            this.m_oInclExclEntries = new InclExclWrapper(!bInclude);
            this.m_oInclExclEntries.m_oParentRef = this;
        }

        /// <summary>
        /// Builds the full path of an entry from the current parents and names of the entry, the
        /// entries above it and the owning container version data.
        /// </summary>
        public string GetFullPath(InclExclEntry oEntry, bool bWithName)
        {
            string sPath = oEntry.m_sParent;
            if (bWithName)
            {
                sPath = HelperFunctions.CombinePathAndName(sPath, oEntry.m_sName, "\\");
            }
            object oOwner = (oEntry.m_oParentRef == null) ? null : oEntry.m_oParentRef.m_oParentRef;
            if (oOwner is InclExclEntry)
            {
                return HelperFunctions.CombinePathAndName(GetFullPath((InclExclEntry)oOwner, true), sPath, "\\");
            }
            if (oOwner is ACSContainerVersionData)
            {
                return HelperFunctions.CombinePathAndName(((ACSContainerVersionData)oOwner).FullPath, sPath, "\\");
            }
            return sPath;
        }

        /// <summary>
        /// Checks the object sPath\sName against this entry and its nested list, ignoring case.
        /// </summary>
        /// <returns>ObjectNotFoundInCollection if the entry does not cover the object.</returns>
        public InExResult IsExcluded(string sPath, string sName, FileRegTypes eObjType, InclExclEntry oSelf)
        {
            string sEntry = GetFullPath(oSelf, true).ToLower();
            string sObject = HelperFunctions.CombinePathAndName(sPath, sName, "\\").ToLower();
            bool bObjIsContainer = (eObjType & (FileRegTypes.FileSystemDirectory | FileRegTypes.RegistryKey)) != 0;

            if (sObject == sEntry && bObjIsContainer == oSelf.m_bContainer)
            {
                if (oSelf.m_bInclude)
                {
                    return InExResult.Included;
                }
                return oSelf.m_oInclExclEntries.m_loSubItems.Exists(oSub => oSub.m_bInclude)
                    ? InExResult.ExcludedWithIncludedSubItems : InExResult.Excluded;
            }
            // A container above an included entry must be walked to reach it.
            if (oSelf.m_bInclude && bObjIsContainer && sEntry.StartsWith(sObject + "\\"))
            {
                return InExResult.ExcludedWithIncludedSubItems;
            }
            if (!oSelf.m_bContainer || !sObject.StartsWith(sEntry + "\\"))
            {
                return InExResult.ObjectNotFoundInCollection;
            }

            InExResult eNested = oSelf.m_oInclExclEntries.IsContainerOrObjectExcluded(sPath, sName, eObjType, null);
            if (eNested != InExResult.ObjectNotFoundInCollection)
            {
                return eNested;
            }
            // Without Recurse an entry covers only the objects directly in it.
            if (!oSelf.m_bRecurse && (bObjIsContainer || sObject.LastIndexOf('\\') > sEntry.Length))
            {
                return InExResult.NoRecurse;
            }
            return oSelf.m_bInclude ? InExResult.Included : InExResult.Excluded;
        }

        /// <summary>
        /// Deep copy; the nested list points at the copy, the parent reference stays.
        /// </summary>
        public object Clone()
        {
            InclExclEntry oClone = (InclExclEntry)this.MemberwiseClone();
            oClone.m_oInclExclEntries = (InclExclWrapper)this.m_oInclExclEntries.Clone();
            oClone.m_oInclExclEntries.m_oParentRef = oClone;
            return oClone;
        }

        /// <summary>
        /// Hash of the full path, type and kind, so that two entries for one object collide.
        /// </summary>
        public override int GetHashCode()
        {
            return (GetFullPath(this, true).ToLower() + "|" + m_bContainer).GetHashCode();
        }
    }
}
