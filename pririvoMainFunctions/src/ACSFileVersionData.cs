using System;

using pririvo.CoreFunctions;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// Version data for a single file: just a parent and a name, with no include/exclude list.
    /// </summary>
    public class ACSFileVersionData : ACSVersionData
    {
        #region Methods

        #region Public

        /// <summary>
        /// Compares if oVersionData is data equivalent to the ACS file version caller object.
        /// </summary>
        /// <param name="oVersionData">The ACS file version data to check.</param>
        /// <returns>True if oVersionData is equivalent to the caller.</returns>
        public bool IsDataEquivalent(ACSFileVersionData oVersionData)
        {
            if (oVersionData == null)
                throw new ArgumentNullException("oVersionData");
            // Two file versions are equivalent when their parent and name match, ignoring case;
            // applied versions are not compared.
            if (m_sParent.ToLower() == oVersionData.m_sParent.ToLower() && m_sName.ToLower() == oVersionData.m_sName.ToLower())
                return true;
            return false;
        }

        #endregion

        #region Interface Clone

        public override object Clone()
        {
            ACSFileVersionData oResult = new ACSFileVersionData();
            oResult.m_sName = (String)this.m_sName.Clone();
            oResult.m_sParent = (String)this.m_sParent.Clone();
            foreach (AppliedVersionData oAppliedVersionData in this.m_lAppliedVersion)
            {
                oResult.m_lAppliedVersion.Add((AppliedVersionData) oAppliedVersionData.Clone());
            }
            return oResult;
        }

        #endregion

        #endregion
    }
}
