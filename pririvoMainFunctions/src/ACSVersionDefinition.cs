using System;
using System.Collections.Generic;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// A version is identified by its name alone, compared without regard to letter case;
    /// description, index, conditions and parent play no part in equality.
    /// </summary>
    public class ACSVersionDefinition : ICloneable
    {

        #region Properties

        /// <summary>
        /// The name of the ACS compile condition
        /// </summary>
        public string m_sName { get; set; }

        /// <summary>
        /// The description of the ACS version
        /// </summary>
        public string m_sDescription { get; set; }

        /// <summary>
        /// The index of the version
        /// </summary>
        public int m_nVersionIndex { get; set; }

        /// <summary>
        /// The conditions, if needed
        /// </summary>
        public List<string> m_lConditions { get; set; }

        /// <summary>
        /// Reference to the parent definition object
        /// </summary>
        public ACSDefinition m_oParentRef { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The list is created here so conditions can be added right away and Clone can append
        /// without a null check.
        /// </summary>
        public ACSVersionDefinition() {

            // initialize
            m_lConditions = new List<string>();

        }

        #endregion

        #region overriden operators

        /// <summary>
        /// equal operator: this is the key point to be able to use 
        /// res.Contains(tsd) for this object (compile condition), this operator must be overwritten!!
        /// </summary>
        /// <returns>equal or not</returns>
        public static bool operator ==(ACSVersionDefinition oLeftObject, ACSVersionDefinition oRightObject) {

            // null check
            if ((Object)oRightObject == null) {

                // The casts to Object compare references, so this check does not call back into
                // this operator; two nulls count as equal.
                if ((Object)oLeftObject == null) {

                    return true;
                }
               
                return false;
            }

            if ((Object)oLeftObject == null) {

                return false;
            }

            // Both names must be non-null, since ToLower is called on each; "Base" and "BASE"
            // compare equal.
            if (oLeftObject.m_sName.ToLower() == oRightObject.m_sName.ToLower()) {

                return true;
            }

            return false;
        }

        /// <summary>
        /// unequal operator: this is the key point to be able to use 
        /// res.Contains(tsd) for this object (compile condition), this operator must be overwritten!!
        /// </summary>
        /// <returns>equal or not</returns>
        public static bool operator !=(ACSVersionDefinition oLeftObject, ACSVersionDefinition oRightObject) {

            // Defined through == so the two operators can never disagree.
            return !(oLeftObject == oRightObject);
        }

        /// <summary>
        /// Overriden equal method
        /// </summary>
        public override bool Equals(object obj) {

            // check, if object is null
            if (obj == null)
                return false;

            // try cast of object
            ACSVersionDefinition oCopy = obj as ACSVersionDefinition;

            // check for cast is null
            if ((Object)oCopy == null) {

                if (oCopy == this)
                    return true;

                return false;
            }


            if (m_sName.ToLower() == oCopy.m_sName.ToLower()) {

                return true;
            }

            return false;
        }

        /// <summary>
        /// Compute hascode to name
        /// </summary>
        public override int GetHashCode() {
            // A null or empty name falls back to the reference-based hash.
            if (string.IsNullOrEmpty(m_sName))
                return base.GetHashCode();

            return m_sName.ToLower().GetHashCode();
        }

        /// <summary>
        /// Output name
        /// </summary>
        /// <returns>output name</returns>
        public override string ToString() {
            return m_sName;
        }

        #endregion

        /// <summary>
        /// Deep clone
        /// </summary>
        public object Clone() {

            // The parent reference is not copied, so the clone's m_oParentRef stays null.
            ACSVersionDefinition oResult = new ACSVersionDefinition();

            oResult.m_sName = m_sName;
            oResult.m_sDescription = m_sDescription;
            oResult.m_nVersionIndex = m_nVersionIndex;

            // The clone gets its own list, so changing its conditions leaves this instance's list
            // unchanged.
            oResult.m_lConditions.AddRange(m_lConditions);

            return oResult;
        }

    }
}
