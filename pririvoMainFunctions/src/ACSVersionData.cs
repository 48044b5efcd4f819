/*
 * Holds one version-specific record of an item: its name, its parent path, the application
 * versions it applies to, and a reference to the owning ACSObject. FullPath combines parent and
 * name with a backslash separator. ObjectType is read through the owner, so it needs m_oParentRef,
 * which ACSObject.AddVersionData sets. Two records are equal when name and parent match ignoring
 * case and both hold the same application versions, in any order and counting duplicates.
 * IsVersionApplied checks whether one version is listed.
 */
using System;
using System.Collections.Generic;
using pririvo.CoreFunctions;

namespace pririvo.MainFunctions
{
    public abstract class ACSVersionData : IVersionData, ICloneable
    {
        #region properties
        /// <summary>
        /// Name of the folder, registry key or reg/file. For folders and registry keys, it can be a single character representing the entire path.
        /// </summary>
        public string m_sName { get; set; }

        /// <summary>
        /// Parent folder, registry key or reg/file to work on. Could be also a single character (".", "\A") if the file/folder/regkey is in root path
        /// </summary>
        public string m_sParent { get; set; }

        /// <summary>
        /// List of Application versions this ACS-file/folder/regkey/reginfo is affected by
        /// </summary>
        public List<AppliedVersionData> m_lAppliedVersion { get; set; }

        /// <summary>
        /// Until this is set, for example before the record is passed to ACSObject.AddVersionData,
        /// reading ObjectType throws NullReferenceException.
        /// </summary>
        public ACSObject m_oParentRef { get; set; }

        public virtual string FullPath
        {
            get
            {
                // The joining itself is done by HelperFunctions.CombinePathAndName, with backslash
                // as the separator.
                return HelperFunctions.CombinePathAndName(m_sParent, m_sName, @"\");
            }
        }

        public virtual FileRegTypes ObjectType
        {
            get
            {
                return this.m_oParentRef.ObjectType;
            }
        }

        #endregion

        #region methods
        public ACSVersionData() {
            m_lAppliedVersion = new List<AppliedVersionData>();
        }

        /// <summary>
        /// Null handling matches ACSObject: both null gives true and one null gives false. After
        /// that, name and parent must match ignoring case, and the version lists must have equal
        /// counts before they are matched pairwise.
        /// </summary>
        public static bool operator == (ACSVersionData oLeftObject, ACSVersionData oRightObject)
        {
            if((object)oRightObject == null)
            {
                return (object)oLeftObject == null;
            }

            if((object)oLeftObject == null)
            {
                return false;
            }

            if(String.Compare(oLeftObject.m_sName.ToLower(), oRightObject.m_sName.ToLower()) != 0)
            {
                return false;
            }

            if(String.Compare(oLeftObject.m_sParent.ToLower(), oRightObject.m_sParent.ToLower()) != 0)
            {
                return false;
            }

            if(oLeftObject.m_lAppliedVersion.Count != oRightObject.m_lAppliedVersion.Count)
            {
                return false;
            }

            // One bit per right-hand version marks it as claimed. Each left-hand version claims
            // the first unclaimed right-hand entry with the same name, ignoring case, so
            // duplicates must pair one to one. Example: left {"1.0","1.0"} against right
            // {"1.0","2.0"}: the first left entry claims index 0, the second finds index 0 taken
            // and no other match, so bit 1 stays false.
            System.Collections.BitArray oAppVer = new System.Collections.BitArray(oRightObject.m_lAppliedVersion.Count);
            for(int iLeftCounter = 0; iLeftCounter < oLeftObject.m_lAppliedVersion.Count; iLeftCounter++)
            {
                for(int iRightCounter = 0; iRightCounter < oAppVer.Count; iRightCounter++)
                {
                    if(!oAppVer[iRightCounter] && oLeftObject.m_lAppliedVersion[iLeftCounter].m_sAppVer.ToLower() == oRightObject.m_lAppliedVersion[iRightCounter].m_sAppVer.ToLower())
                    {
                        oAppVer[iRightCounter] = true;
                        break;
                    }
                }
            }
            // Since the counts are equal, every bit being set means both lists hold the same
            // versions with the same multiplicities. Any clear bit means the lists differ.
            foreach(bool bVersion in oAppVer)
            {
                if(!bVersion)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool operator != (ACSVersionData oLeftObject, ACSVersionData oRightObject)
        {
            return !(oLeftObject == oRightObject);
        }

        /// <summary>
        /// Repeats the comparison of ==. An argument that is not an ACSVersionData yields false
        /// through the reference comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }

            ACSVersionData oRightObject = obj as ACSVersionData;
            if((object)oRightObject == null)
            {
                return System.Object.ReferenceEquals( this, obj);
            }

            if (String.Compare(m_sName.ToLower(), oRightObject.m_sName.ToLower()) != 0)
            {
                return false;
            }

            if (String.Compare(m_sParent.ToLower(), oRightObject.m_sParent.ToLower()) != 0)
            {
                return false;
            }

            // As in ==, the counts must match and every right-hand version must be claimed by a
            // distinct left-hand version.
            if (m_lAppliedVersion.Count != oRightObject.m_lAppliedVersion.Count)
            {
                return false;
            }
            System.Collections.BitArray oAppVer = new System.Collections.BitArray(oRightObject.m_lAppliedVersion.Count);
            for (int iLeftCounter = 0; iLeftCounter < this.m_lAppliedVersion.Count; iLeftCounter++)
            {
                for (int iRightCounter = 0; iRightCounter < oAppVer.Count; iRightCounter++)
                {
                    if (!oAppVer[iRightCounter] && m_lAppliedVersion[iLeftCounter].m_sAppVer.ToLower() == oRightObject.m_lAppliedVersion[iRightCounter].m_sAppVer.ToLower())
                    {
                        oAppVer[iRightCounter] = true;
                        break;
                    }
                }
            }
            foreach (bool bVersion in oAppVer)
            {
                if (!bVersion)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// XORs the lowercased name, the lowercased parent and the version count. Version order
        /// does not affect the hash, which matches the order-insensitive equality.
        /// </summary>
        public override int GetHashCode()
        {
            return m_sName.ToLower().GetHashCode() ^ m_sParent.ToLower().GetHashCode() ^ m_lAppliedVersion.Count.GetHashCode();
        }


        /// <summary>
        /// Matches on the version name alone, ignoring case. Any other data on the argument is not
        /// compared. A null argument throws ArgumentNullException.
        /// </summary>
        public bool IsVersionApplied(AppliedVersionData oVersionData)
        {
            if (oVersionData == null)
                throw new ArgumentNullException("oVersionData");

            return m_lAppliedVersion.Exists(delegate(AppliedVersionData oVerData)
            {
                return oVerData.m_sAppVer.ToLower() == oVersionData.m_sAppVer.ToLower();
            });
        }

        /// <summary>
        /// Throws only for null. An empty string is searched like any other name, unlike
        /// ACSObject.GetVersionDataByVersionName, which rejects empty names.
        /// </summary>
        public bool IsVersionApplied(string sVersionName)
        {
            if (sVersionName == null)
                throw new ArgumentNullException("sVersionName");

            return m_lAppliedVersion.Exists(delegate(AppliedVersionData oVerData)
            {
                return oVerData.m_sAppVer.ToLower() == sVersionName.ToLower();
            });
        }
        #endregion
        
        #region ICloneable Members

        public abstract object Clone();

        #endregion
    }
}
