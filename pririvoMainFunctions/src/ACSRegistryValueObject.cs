/*
 * Carries one registry value from a source user profile to a target one. Migrate looks up the
 * version entry for each profile. Depending on the creation flag and on whether the value exists
 * under the source root, it then creates the value from stored data, converts part of it through
 * WriteConvertedData, or copies it through CopyValue. The existence checks match parent and name
 * case-insensitively against m_lVersionData, and Clone rebuilds that list under a new GUID.
 */
using pririvo.CoreFunctions;
using Microsoft.Win32;
using pririvo.Resources;
using pririvo.Logging;
using System;
using static pririvo.CoreFunctions.Virtualize;

namespace pririvo.MainFunctions
{
    // defines a registry value object in ACS and handles access

    public class ACSRegistryValueObject : ACSObject
    {
        #region object type

        /// <summary>
        /// Both flags are combined, so a bitwise test for either Registry or RegistryValue matches
        /// this object.
        /// </summary>
        public override FileRegTypes ObjectType
        {
            get { return FileRegTypes.Registry | FileRegTypes.RegistryValue; }
        }

        #endregion

        #region migration

        /// <summary>
        /// Paths are built as profile root, a backslash and the optional parent. For example, root
        /// R and parent P give R\P\ for the copy or conversion paths, while an empty parent gives
        /// R\ alone.
        /// </summary>
        public override void Migrate(UserProfile rSource, UserProfile rTarget, ACSMigrationConfig rMigConfig, VirtFlags eVirtualize)
        {
            #region argument checks

            // Each argument is dereferenced below, so a null one fails before any registry access.
            if (rSource == null)
            {
                throw (new ArgumentNullException("rSource"));
            }
            if (rTarget == null)
            {
                throw (new ArgumentNullException("rTarget"));
            }
            if (rMigConfig == null)
            {
                throw (new ArgumentNullException("rMigConfig"));
            }

            #endregion
            // get version data for the target user profile
            ACSRegistryValueVersionData oSrcVersionData = GetVersionData(rTarget.m_eVersion, rMigConfig.m_sTrgtVerName) as ACSRegistryValueVersionData;
            // target version obj not found
            if (oSrcVersionData == null)
            {
                // DEBUG - version name not found
                Logger.Log(LogSeverities.Info, LogCategories.Migration, () => Information.ACSVerNameNotFound, rMigConfig.SrcVerNames[0], m_sName, this.m_oParentRef.m_sName, this.m_oParentRef.m_sProductVendor, this.m_oParentRef.m_sGUID);
                // With no entry for the target profile's version there is no name, parent or data
                // to write, so the step only logs.
                return;
            }
            // get version data in source user profile
            ACSRegistryValueVersionData oTrgtVersionData = GetVersionData(rSource.m_eVersion, rMigConfig.SrcVerNames[0]) as ACSRegistryValueVersionData;
            // no version data found - either generate it or do nothing
            if (oTrgtVersionData == null)
            {
                // a creation flag was set - create the value
                if (oSrcVersionData.m_nCreationFlag != CreationFlags.None)
                {
                    #region create the registry key with the value
                    // The value is written under the target root from oSrcVersionData's stored
                    // data, without reading the source profile at all.
                    RegistryRoutines.CreateValue(rTarget.m_sRegRoot + @"\" + (string.IsNullOrEmpty(oSrcVersionData.m_sParent) ? "" : oSrcVersionData.m_sParent), oSrcVersionData.m_sName, oSrcVersionData.m_nValueType, oSrcVersionData.m_sData);
                    #endregion
                }
                else
                {
                    // With no source entry and no creation flag, nothing can be read or created.
                    Logger.Log(LogSeverities.Info, LogCategories.Migration, () => Information.ACSVerNameNotFound, rMigConfig.SrcVerNames[0], m_sName, this.m_oParentRef.m_sName, this.m_oParentRef.m_sProductVendor, this.m_oParentRef.m_sGUID);
                }

                return;
            }

            // oTrgtVersionData is the entry for the source profile's version, so sSource points
            // into the source hive.
            string sSourceParent = string.IsNullOrEmpty(oTrgtVersionData.m_sParent) ? "" : oTrgtVersionData.m_sParent + @"\";
            string sSource = rSource.m_sRegRoot + @"\" + sSourceParent;
            // sTarget comes from the target profile's entry, so source and target may differ in
            // both parent key and value name.
            string sTarget = rTarget.m_sRegRoot + @"\" + (string.IsNullOrEmpty(oSrcVersionData.m_sParent) ? "" : oSrcVersionData.m_sParent + @"\");
            // CreateAlways writes the stored data even when the source value exists, which skips
            // both copy and conversion.
            if (oSrcVersionData.m_nCreationFlag == CreationFlags.CreateAlways)
            {
                #region create the registry key with the value
                //  ***Creation Flags***
                // to write the value always set the creation flag to always 
                RegistryRoutines.CreateValue(rTarget.m_sRegRoot + @"\" + (string.IsNullOrEmpty(oSrcVersionData.m_sParent) ? "" : oSrcVersionData.m_sParent), oSrcVersionData.m_sName, oSrcVersionData.m_nValueType, oSrcVersionData.m_sData);
                #endregion
            }
            else
            {
                #region if source version not found
                if (!RegistryFunctions.ValueExists(true, sSource, oTrgtVersionData.m_sName))
                {
                    // The CreateWhenNotInSource flag only matters when the source value is absent.
                    // With any other flag the target is left untouched.
                    if (oSrcVersionData.m_nCreationFlag == CreationFlags.CreateWhenNotInSource)
                    {
                        RegistryRoutines.CreateValue(rTarget.m_sRegRoot + @"\" + (string.IsNullOrEmpty(oSrcVersionData.m_sParent) ? "" : oSrcVersionData.m_sParent),
                        oSrcVersionData.m_sName, oSrcVersionData.m_nValueType, oSrcVersionData.m_sData);

                        return;
                    }

                    // Only the parent part is logged, and it is an empty string when the entry has
                    // no parent.
                    Logger.Log(LogSeverities.Info, LogCategories.Migration, () => Information.MigrationSrcObjectNotFound, sSourceParent);
                    return;
                }
                #endregion

                #region if we have one bit of a data value that needs to be migrated
                // Conversion runs when the types differ, except for the Binary and SZ pairing in
                // either direction, or when either entry sets a position, a byte count or
                // single-bit handling. For example, a DWord source to a QWord target converts,
                // while a Binary source to an SZ target with no offsets falls through to a plain
                // copy.
                if ((oTrgtVersionData.m_nValueType != oSrcVersionData.m_nValueType
                    && !((oTrgtVersionData.m_nValueType == RegValueType.ACSRegBinary && oSrcVersionData.m_nValueType == RegValueType.ACSRegSZ) // conversion from binary to string representation is possible
                    || (oTrgtVersionData.m_nValueType == RegValueType.ACSRegSZ && oSrcVersionData.m_nValueType == RegValueType.ACSRegBinary))) // or the other way around
                    || oTrgtVersionData.m_nPosition > 0 || oTrgtVersionData.m_nNumOfBytesToCopy > 0 || oTrgtVersionData.m_bSingleBit
                    || oSrcVersionData.m_nPosition > 0 || oSrcVersionData.m_nNumOfBytesToCopy > 0 || oSrcVersionData.m_bSingleBit)
                {
                    // Both kinds stay Unknown for any value type not listed in the switches below.
                    RegistryValueKind regSourceValueKind = RegistryValueKind.Unknown, regTargetValueKind = RegistryValueKind.Unknown;

                    #region determine RegistryValueKinds for RegistryValueTypes

                    // The source kind is read from oTrgtVersionData because that entry describes
                    // the source profile.
                    switch (oTrgtVersionData.m_nValueType)
                    {
                        case RegValueType.ACSRegBinary:
                            regSourceValueKind = RegistryValueKind.Binary;
                            break;
                        case RegValueType.ACSRegDword:
                            regSourceValueKind = RegistryValueKind.DWord;
                            break;
                        case RegValueType.ACSRegExpandSZ:
                            regSourceValueKind = RegistryValueKind.ExpandString;
                            break;
                        case RegValueType.ACSRegMultiSZ:
                            regSourceValueKind = RegistryValueKind.MultiString;
                            break;
                        case RegValueType.ACSRegQword:
                            regSourceValueKind = RegistryValueKind.QWord;
                            break;
                        case RegValueType.ACSRegSZ:
                            regSourceValueKind = RegistryValueKind.String;
                            break;
                    }

                    switch (oSrcVersionData.m_nValueType)
                    {
                        case RegValueType.ACSRegBinary:
                            regTargetValueKind = RegistryValueKind.Binary;
                            break;
                        case RegValueType.ACSRegDword:
                            regTargetValueKind = RegistryValueKind.DWord;
                            break;
                        case RegValueType.ACSRegExpandSZ:
                            regTargetValueKind = RegistryValueKind.ExpandString;
                            break;
                        case RegValueType.ACSRegMultiSZ:
                            regTargetValueKind = RegistryValueKind.MultiString;
                            break;
                        case RegValueType.ACSRegQword:
                            regTargetValueKind = RegistryValueKind.QWord;
                            break;
                        case RegValueType.ACSRegSZ:
                            regTargetValueKind = RegistryValueKind.String;
                            break;
                    }

                    #endregion

                    // Offset, length, byte count and single-bit flag on the source side come from
                    // the source entry. The target offset, length, zero and one mappings and the
                    // data bytes parsed from the stored string come from the target entry.
                    RegistryFunctions.WriteConvertedData(sSource, oTrgtVersionData.m_sName, sTarget, oSrcVersionData.m_sName,
                        regSourceValueKind, regTargetValueKind /*source/target representation*/,
                        oTrgtVersionData.m_nPosition /*source offset*/, oSrcVersionData.m_nPosition, /*target offset*/
                        oTrgtVersionData.m_nLength /*source length*/, oSrcVersionData.m_nLength, /*target length*/
                        oTrgtVersionData.m_nNumOfBytesToCopy, oTrgtVersionData.m_bSingleBit, /* source number of bytes to copy, source single bit value */
                        oSrcVersionData.m_nValueMappedToZero, oSrcVersionData.m_nValueMappedToOne /*target mapped to value zero and one*/,
                        CommonFunctions.ACSDataStringToByteArray(oSrcVersionData.m_sData));
                }
                #endregion
                else
                {
                    #region copy value as is
                    // Both value types are passed, so a Binary and SZ pair that skipped conversion
                    // still reaches CopyValue with its differing types.
                    RegistryRoutines.CopyValue(sSource, oTrgtVersionData.m_sName, sTarget, oSrcVersionData.m_sName, oTrgtVersionData.m_nValueType, oSrcVersionData.m_nValueType, rSource, rTarget, rMigConfig, eVirtualize);
                    #endregion
                }
            }
        }

        #endregion

        #region other methods

        /// <summary>
        /// determines whether the file or registry object exists
        /// </summary>
        /// <param name="sParentPath">parent file or reg path</param>
        /// <param name="sName">name of file or key</param>
        /// <param name="bRecursive">for folders or reg</param>
        /// <param name="eObjType">src or target object</param>
        /// <returns>enum of object compare result</returns>
        public override ConstCommons.SrcTrgtCompareResult DoesObjectExist(string sParentPath, string sName,
                                                                bool bRecursive, FileRegTypes eObjType)
        {
            // Both arguments are lowercased for comparison, so null is rejected first.
            if (sParentPath == null)
                throw new ArgumentNullException("sParentPath");
            if (sName == null)
                throw new ArgumentNullException("sName");

            // check if a target entry for this source version exists
            if (m_lVersionData.Exists(oVersionData => oVersionData.m_sParent.ToLower() == sParentPath.ToLower() && oVersionData.m_sName.ToLower() == sName.ToLower()))
            {
                // Identical only means some version entry has this parent and name, ignoring case.
                // bRecursive and eObjType don't affect the result, and the registry is not read.
                return ConstCommons.SrcTrgtCompareResult.Identical;
            }

            return ConstCommons.SrcTrgtCompareResult.Different;
        }

        public override bool DoesVersionObjectExist(string sParent, string sName)
        {
            // Unlike DoesObjectExist, an empty parent is also rejected, so entries with an empty
            // parent can't be matched here.
            if (string.IsNullOrEmpty(sParent))
            {
                throw new ArgumentNullException("sParent");
            }
            if (sName == null)
            {
                throw new ArgumentNullException("sName");
            }

            // initialize object
            ACSRegistryValueVersionData oVersionObject = m_lVersionData.Find(oVersionData => ((oVersionData.m_sParent.ToLower() == sParent.ToLower())) && ((oVersionData.m_sName.ToLower() == sName.ToLower()))) as ACSRegistryValueVersionData;

            // Both a missing entry and an entry of another version data type yield null through
            // the as cast, and both report false.
            if (oVersionObject == null)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region virtual method overloads

        public override object Clone()
        {
            ACSRegistryValueObject oMyObj = new ACSRegistryValueObject();

            // clone the file path and object guid
            oMyObj.m_sName = (string)m_sName.Clone();
            // The copy gets a newly created GUID rather than the original's.
            oMyObj.m_sGUID = HelperFunctions.CreateGUID();
            oMyObj.m_bNoVirtualization = m_bNoVirtualization;

            // clone the version data
            foreach (ACSVersionData oVersionData in m_lVersionData)
            {
                // Each cloned entry has its parent reference repointed to the new object so it no
                // longer refers to the original.
                ACSVersionData oMyVersionData = (ACSVersionData)oVersionData.Clone();

                // set parent
                oMyVersionData.m_oParentRef = oMyObj;

                oMyObj.m_lVersionData.Add(oMyVersionData);
            }

            return oMyObj;
        }

        #endregion
    }
}
