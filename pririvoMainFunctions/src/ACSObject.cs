/*
 * Defines the abstract base for a named file or registry item that carries one configuration
 * record per group of application versions. AddVersionData attaches records, rejects any
 * application version already held by another record, and points each record back at this object.
 * The lookup methods then find a record by application version name, ignoring case. Two objects
 * are equal when their names match ignoring case and their ObjectType is the same. Subclasses
 * supply migration, existence checks and cloning.
 */
using System;
using System.Collections.Generic;
using pririvo.CoreFunctions;
using pririvo.Resources;

namespace pririvo.MainFunctions
{
    public abstract class ACSObject : ICloneable
    {
        #region Properties

        /// <summary>
        /// Compared ignoring case by ==, Equals and GetHashCode, so names differing only in case
        /// identify the same object.
        /// </summary>
        public string m_sName { get; set; }

        /// <summary>
        /// Unique Identifier to handle moved Objects correctly
        /// </summary>
        public string m_sGUID { get; set; }

        /// <summary>
        /// Lists the path/regKey for that no VFS-virualisation should be done eventhough existance check fail
        /// </summary>
        public bool m_bNoVirtualization { get; set; }

        public abstract FileRegTypes ObjectType
        {
            get;
        }
        
        /// <summary>
        /// Contains all configuration-information for a Profile-Version and the corresponding application version
        /// </summary>
        public List<ACSVersionData> m_lVersionData { get; set; }

        public ACSDefinition m_oParentRef { get; set; }
        #endregion Properties

        #region Methods
        public ACSObject()
        {
            // Created up front so the lookups and AddVersionData can iterate or add without a null
            // check.
            m_lVersionData = new List<ACSVersionData>();
        }

        /// <summary>
        /// Walks the records in list order and returns the first one listing the version, ignoring
        /// case, or null if none does. A null or empty name throws ArgumentNullException. Records
        /// added through AddVersionData never share a version, so at most one of them can match.
        /// </summary>
        public ACSVersionData GetVersionDataByVersionName(string sVersionName)
        {
            if (String.IsNullOrEmpty(sVersionName))
            {
                throw new ArgumentNullException("sVersionName");
            }
            foreach (ACSVersionData oVerData in m_lVersionData)
            {
                foreach (AppliedVersionData oAppliedVersion in oVerData.m_lAppliedVersion)
                {
                    if (oAppliedVersion.m_sAppVer.ToLower() == sVersionName.ToLower())
                    {
                        return oVerData;
                    }
                }
            }
            return null;
        }


        #region Abstract Methods
        public abstract void Migrate(UserProfile rSource, UserProfile rTarget, ACSMigrationConfig rMigConfig, Virtualize.VirtFlags eVirtualize);

        public abstract ConstCommons.SrcTrgtCompareResult DoesObjectExist(string sParentPath, string sPath, bool bRecursive, FileRegTypes eObjType);

        public abstract bool DoesVersionObjectExist(string sParent, string sName);
        
        #endregion Abstract Methods

        #region Operator Overload
        /// <summary>
        /// Both null gives true and exactly one null gives false. Otherwise the result is a
        /// case-insensitive name match plus an equal ObjectType. The casts to Object stop the null
        /// tests from calling this operator again.
        /// </summary>
        public static bool operator ==(ACSObject oLeftObject, ACSObject oRightObject)
        {
            if ((Object)oRightObject == null)
            {
                return (Object)oLeftObject == null;
            }

            if ((Object)oLeftObject == null)
            {
                return false;
            }
            
            if (oLeftObject.m_sName.ToLower() == oRightObject.m_sName.ToLower() && oLeftObject.ObjectType == oRightObject.ObjectType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(ACSObject oLeftObject, ACSObject oRightObject)
        {
            return !(oLeftObject == oRightObject);
        }

        /// <summary>
        /// If the argument is not an ACSObject, the reference comparison yields false. Otherwise it
        /// applies the same name and ObjectType rule as ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            ACSObject oRightObject = obj as ACSObject;
            if ((Object)oRightObject == null)
            {
                return System.Object.ReferenceEquals(this, obj);
            }

            if (m_sName.ToLower() == oRightObject.m_sName.ToLower() && ObjectType == oRightObject.ObjectType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hashes only the lowercased name, so objects that are equal under Equals always get equal
        /// hashes. Leaving ObjectType out only adds collisions between same-named items of
        /// different types.
        /// </summary>
        public override int GetHashCode()
        {
           if (String.IsNullOrEmpty(m_sName))
           {
               return base.GetHashCode();
           }
           else
           {
               return m_sName.ToLower().GetHashCode();
           }
        }
        #endregion Operator Overload


        /// <summary>
        /// Throws ArgumentNullException for a null record or one with no applied versions. Every
        /// version is checked against all stored records before anything changes, so a failed add
        /// leaves the list untouched. Example: if a stored record lists "2.0", adding one that
        /// lists "2.0" throws ArgumentException naming that version and this object. The back
        /// reference set afterwards is what ACSVersionData.ObjectType reads.
        /// </summary>
        public void AddVersionData(ACSVersionData oACSVersionData)
        {
            if (oACSVersionData == null || oACSVersionData.m_lAppliedVersion.Count <= 0)
            {
                throw new ArgumentNullException("oACSVersionData");
            }
            
            foreach (AppliedVersionData oAppliedVer in oACSVersionData.m_lAppliedVersion)
            {
                if (m_lVersionData.Exists(oStoredVer => oStoredVer.m_lAppliedVersion.Exists(oStoredAppliedVer => oStoredAppliedVer.m_sAppVer.Equals(oAppliedVer.m_sAppVer, StringComparison.CurrentCultureIgnoreCase))))
                {
                    throw new ArgumentException(HelperFunctions.FormatHelper(Errors.ACSVerDataConflict, oAppliedVer.m_sAppVer, m_sName));
                }
            }
            oACSVersionData.m_oParentRef = this;
            m_lVersionData.Add(oACSVersionData);
        }



        /// <summary>
        /// Uses the same case-insensitive lookup as GetVersionDataByVersionName, but through
        /// List.Find. eProfileVer plays no part in the match. Returns null when no record lists
        /// sAppVer.
        /// </summary>
        protected ACSVersionData GetVersionData(ConstProfiles.ProfileVersion eProfileVer, string sAppVer)
        {
            if (string.IsNullOrEmpty(sAppVer))
            {
                throw new ArgumentNullException("sAppVer");
            }
            ACSVersionData oRetObj = m_lVersionData.Find(delegate(ACSVersionData oACSVerData)
            {
                return oACSVerData.m_lAppliedVersion.Exists(delegate(AppliedVersionData oAppliedVer)
                {
                    return (oAppliedVer.m_sAppVer.ToLower() == sAppVer.ToLower());
                });
            }
            );
            return oRetObj;
        }


        #endregion methods
        #region ICloneable Members

        public abstract object Clone();

        #endregion
    }
}
