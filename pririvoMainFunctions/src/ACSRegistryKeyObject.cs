using System;

using pririvo.Logging;
using pririvo.CoreFunctions;
using static pririvo.CoreFunctions.Virtualize;

namespace pririvo.MainFunctions
{
	/// <summary>
	/// Represents an Registry Object within an ACSDefinition.
	/// </summary>
	public class ACSRegistryKeyObject : ACSObject
	{
		public override FileRegTypes ObjectType
		{
			get { return FileRegTypes.Registry | FileRegTypes.RegistryKey; }
		}

		public override void Migrate(UserProfile rSource, UserProfile rTarget, ACSMigrationConfig rMigConfig, VirtFlags eVirtualize)
		{
			if (rSource == null)
			{
				throw new ArgumentNullException("rSource");
			}
			if (rTarget == null)
			{
				throw new ArgumentNullException("rTarget");
			}
			if (rMigConfig == null)
			{
				throw new ArgumentNullException("rMigConfig");
			}

			// The target version data is looked up first because every later branch, including
			// creating a key with no source, needs the target path.
			ACSContainerVersionData oTrgtVerData =
				GetVersionData(rTarget.m_eVersion, rMigConfig.m_sTrgtVerName) as ACSContainerVersionData;

			// If the ACSVerName for target version was not found we should exit the method.
			if (oTrgtVerData == null)
			{
				Logger.Log(LogSeverities.Warning, LogCategories.Migration, () => pririvo.Resources.Information.ACSVerNameNotFound,
					rMigConfig.SrcVerNames[0], m_sName, m_oParentRef.m_sName, m_oParentRef.m_sProductVendor, m_oParentRef.m_sGUID);
				return;
			}

			// Empty parent gives just the name, so no leading backslash is added; for example
			// parent "Software\App" and name "Settings" give "Software\App\Settings".
			string sTrgtObjectPath = (string.IsNullOrEmpty(oTrgtVerData.m_sParent) ? "" : oTrgtVerData.m_sParent + @"\");
			sTrgtObjectPath += oTrgtVerData.m_sName;

			ACSContainerVersionData oSrcVerData =
				GetVersionData(rSource.m_eVersion, rMigConfig.SrcVerNames[0]) as ACSContainerVersionData;

			// If the ACSVerName for source version was not found we should exit the method.
			if (oSrcVerData == null)
			{
				// If the key should be created anyway, do it
				if (oTrgtVerData.m_nCreationFlag != CreationFlags.None)
				{
					RegistryFunctions.CreateKey(rTarget.m_sRegRoot + @"\" + sTrgtObjectPath);
				}
				else
				{
					Logger.Log(LogSeverities.Warning, LogCategories.Migration, () => pririvo.Resources.Information.ACSVerNameNotFound,
						rMigConfig.SrcVerNames[0], m_sName, m_oParentRef.m_sName, m_oParentRef.m_sProductVendor, m_oParentRef.m_sGUID);
				}

				return;
			}

			string sSrcObjectPath = (string.IsNullOrEmpty(oSrcVerData.m_sParent) ? "" : oSrcVerData.m_sParent + @"\");
			sSrcObjectPath += oSrcVerData.m_sName;

			string sInitSourcePath = sSrcObjectPath;
			string sInitTargetPath = sTrgtObjectPath;

			// CreateAlways only creates the key and returns, so the source key is never copied for
			// this flag.
			if (oTrgtVerData.m_nCreationFlag == CreationFlags.CreateAlways)
			{
				RegistryFunctions.CreateKey(rTarget.m_sRegRoot + @"\" + sTrgtObjectPath);
				return;
			}

			// Check whether the source key exists, else try to create the target key if CreateWhenNotInSource flag is specified
			if (!RegistryFunctions.KeyExists(rSource.m_sRegRoot + @"\" + sSrcObjectPath))
			{
				if (oTrgtVerData.m_nCreationFlag == CreationFlags.CreateWhenNotInSource)
				{
					RegistryFunctions.CreateKey(rTarget.m_sRegRoot + @"\" + sTrgtObjectPath);
					return;
				}

				Logger.Log(LogSeverities.Warning, LogCategories.Migration, () => pririvo.Resources.Information.MigrationSrcObjectNotFound,
					rSource.m_sPath + @"\" + sSrcObjectPath);

				return;
			}

			// Delete the target key (append to current path).
			RegistryFunctions.DeleteKey(rTarget.m_sRegRoot + (string.IsNullOrEmpty(sTrgtObjectPath) ? "" : @"\" + sTrgtObjectPath), true);

			// The initial paths are passed alongside the current ones, and both pairs start equal
			// here.
			RegistryRoutines.CopyKey(sSrcObjectPath, sTrgtObjectPath, sInitSourcePath, sInitTargetPath, oSrcVerData, oTrgtVerData,
				rSource, rTarget, rMigConfig, eVirtualize);
		}

		/// <summary>
		/// Checks if the Registry Key (argument sName) exists for a specified version ACSRegistryKeyObject instance.
		/// </summary>
		/// <param name="sParentPath">The parent sParentPath of the key.</param>
		/// <param name="sName">The name of the key.</param>
		/// <param name="bRecursive">Is the ACSDefinition recursive.</param>
		/// <param name="eObjType">The object type of sName.</param>
		/// <returns></returns>
		public override ConstCommons.SrcTrgtCompareResult DoesObjectExist(string sParentPath, string sName, bool bRecursive, FileRegTypes eObjType)
		{
			if (sParentPath == null)
			{
				throw new ArgumentNullException("sParentPath");
			}
			if (string.IsNullOrEmpty(sName))
			{
				throw new ArgumentNullException("sName");
			}

			// The first version entry that encloses or matches the key decides the result; later
			// entries are not checked.
			foreach (ACSContainerVersionData oVersionData in m_lVersionData)
			{
				ConstCommons.SrcTrgtCompareResult eRes = HelperFunctions.SrcTrgtCompare(oVersionData.m_sParent, oVersionData.m_sName,
					oVersionData.m_bRecurse, FileRegTypes.RegistryKey, sParentPath, sName, eObjType);

				// Key is not contained, continue
				if (eRes == ConstCommons.SrcTrgtCompareResult.Different)
				{
					continue;
				}

				// Key is contained; an enclosed target only counts when recursive
				if (bRecursive || eRes != ConstCommons.SrcTrgtCompareResult.SourceIsSubset)
				{
					return eRes;
				}
			}

			return ConstCommons.SrcTrgtCompareResult.Different;
		}

		public override bool DoesVersionObjectExist(string sParent, string sName)
		{
			if (sParent == null)
			{
				throw new ArgumentNullException("sParent");
			}
			if (string.IsNullOrEmpty(sName))
			{
				throw new ArgumentNullException("sName");
			}

			// Parent and name are compared without case, since registry paths are not case
			// sensitive.
			ACSContainerVersionData oData = m_lVersionData.Find(oVersionData => oVersionData.m_sParent.ToLower() == sParent.ToLower()
				&& oVersionData.m_sName.ToLower() == sName.ToLower()) as ACSContainerVersionData;

			if (oData == null)
			{
				return false;
			}

			return true;
		}

		public override object Clone()
		{
			ACSRegistryKeyObject oRegKeyObj = new ACSRegistryKeyObject();
			oRegKeyObj.m_sName = (string)this.m_sName.Clone();
			// The clone gets a new GUID rather than the original's, and each cloned version entry
			// is pointed back at the clone.
			oRegKeyObj.m_sGUID = HelperFunctions.CreateGUID();
			oRegKeyObj.m_bNoVirtualization = this.m_bNoVirtualization;

			ACSVersionData oData;
			foreach (ACSVersionData oVersionData in this.m_lVersionData)
			{
				oData = (ACSVersionData)oVersionData.Clone();
				oData.m_oParentRef = oRegKeyObj;
				oRegKeyObj.m_lVersionData.Add(oData);
			}

			return oRegKeyObj;
		}
	}
}
