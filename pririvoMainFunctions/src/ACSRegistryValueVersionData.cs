using System;
namespace pririvo.MainFunctions
{
    /// <summary>ACS version data for registry valuesd</summary>
    /// <creationDate>2010-08-05</creationDate>
    /// <lastChange>2012-09-30</lastChange>
    /// <change version="1.0.1.2243">Added fucntion Clone()</change>
    public class ACSRegistryValueVersionData : ACSVersionData
    {
        #region Properties
        /// <summary>The type of the Registry value</summary>
        public RegValueType m_nValueType { get; set; }
        /// <summary>The creation flag of the Registry value</summary>
        public CreationFlags m_nCreationFlag { get; set; }

        #region Binary value properties
        /// <summary>Position of the value part in the regitry entry</summary>
        /// <remarks>The position is 0 based!</remarks>
        public int m_nPosition { get; set; }

        /// <summary>Length of the value part in the regitry entry</summary>
        /// <remarks>This is the length in bytes!</remarks>
        public int m_nLength { get; set; }

        /// <summary>The number of bytes to copy from a data section</summary>
        public int m_nNumOfBytesToCopy { get; set; }

        /// <summary>The value that will be interpreted as a 0</summary>
        /// <remarks>This value is also use as the default value for this
        /// entry</remarks>
        public int m_nValueMappedToZero { get; set; }

        /// <summary>The value used for a 1</summary>
        public int m_nValueMappedToOne { get; set; }

        /// <summary>Is the value single bit entry</summary>
        /// <remarks>In the case that the entry contains a single bit, the value will 
        /// be constructed as 
        /// 2 to the power of m_nPosition 
        /// * m_nValueMappedToOne</remarks>
        public bool m_bSingleBit { get; set; }
        #endregion
        /// <summary>Data section of the registry value</summary>
        public string m_sData { get; set; }

        #endregion

        #region Public functions


        /// <summary>Check if the two registry values are equivalent</summary>
        /// <remarks>Only the parent and the name are compared, ignoring
        /// case</remarks>
        /// <param name="oVersionData">The version data object to compare to</param>
        public bool IsDataEquivalent(ACSRegistryValueVersionData oVersionData)
        {
            // A null argument is rejected before any comparison, so the method never returns false
            // for null.
            if (oVersionData == null)
            {
                throw new ArgumentNullException("oVersionData");
            }

            // Equivalence ignores every other property, so two entries with different types or
            // data still match when parent and name agree; ToLower uses the current culture.
            if ((m_sParent.ToLower() == oVersionData.m_sParent.ToLower()) &&
                (m_sName.ToLower() == oVersionData.m_sName.ToLower()))
            {
                return true;
            }

            return false;
        }

        /// <summary>Clone this object</summary>
        /// <creationDate>2012-09-30</creationDate>
        /// <lastChange>2012-09-30</lastChange>
        /// <change version="1.0.1.2243">Initial code</change>
        public override object Clone()
        {
            // The new instance starts with the constructor defaults, and each property below then
            // overwrites them, so a property added later keeps its default in the copy unless it
            // is also assigned here.
            ACSRegistryValueVersionData nVersionData = new ACSRegistryValueVersionData();
            // Name and parent must not be null here, or the copy throws.
            nVersionData.m_sName = (string)m_sName.Clone();
            nVersionData.m_sParent = (string)m_sParent.Clone();
            nVersionData.m_nValueType = m_nValueType;
            nVersionData.m_bSingleBit = m_bSingleBit;
            nVersionData.m_nNumOfBytesToCopy = m_nNumOfBytesToCopy;
            nVersionData.m_nValueMappedToZero = m_nValueMappedToZero;
            nVersionData.m_nValueMappedToOne = m_nValueMappedToOne;
            nVersionData.m_nPosition = m_nPosition;
            // The data string is assigned directly rather than cloned like the name and parent.
            nVersionData.m_sData = m_sData;
            nVersionData.m_nLength = m_nLength;
            nVersionData.m_nCreationFlag = m_nCreationFlag;
            // Each applied version entry is cloned individually, so changing the copy's list or
            // its entries leaves this object's list untouched.
            foreach (AppliedVersionData ad in m_lAppliedVersion)
            {
                nVersionData.m_lAppliedVersion.Add((AppliedVersionData)ad.Clone());
            }
            return nVersionData;
        }
        #endregion

        #region Constructor
        /// <summary>Default constructor</summary>
        /// <revision version="?.?.?.?">Initial version</revision>
        public ACSRegistryValueVersionData()
        {
            // The value type stays unspecified until it is set. The zero and one mappings start at
            // 0 and 1, so a single bit value at position 3 with these defaults is 2^3 * 1 = 8.
            m_nValueType = RegValueType.ACSUnspecified;
            m_bSingleBit = false;
            m_nValueMappedToZero = 0;
            m_nValueMappedToOne = 1;
        }
        #endregion
    }
}
