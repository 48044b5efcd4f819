/*
 * Copies registry keys and values from one user profile's registry root to another's, rewriting
 * paths found in string data so they point into the target profile. CopyKey walks a key tree,
 * filters each value and subkey through both the source and the target inclusion/exclusion rules,
 * and hands each value that passes to CopyValue. CopyValue chooses between a byte-for-byte copy, a
 * type conversion and a read-virtualize-write path, depending on the requested types and the
 * virtualization flags. VirtualizeString does the path rewriting, and CreateValue writes a single
 * value from its text form. All members are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;

using pririvo.CoreFunctions;
using pririvo.Logging;

using pririvo.Resources;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// Provides functions for storing/restoring/comparing/etc. the Registry
    /// </summary>
    public class RegistryRoutines
    {
        #region Backup Functions

        /// <summary>
        /// Copies all values and subkeys from sRelSrcKey to sRelTrgtKey.
        /// </summary>
        /// <param name="sRelSrcKey">[in] Source key, must be relative to the registry-root of the source.</param>
        /// <param name="sRelTrgtKey">[in] Target key, must be relative to the registry-root of the source.</param>
        /// <param name="sRelSrcRoot">[in] The registry-root-key. This must be the same as sRelSrcKey starts.</param>
        /// <param name="sRelTrgtRoot">[in] The registry-root-key. This must be the same as sRelTrgtKey starts.</param>
        /// <param name="rSrcVerData">[in] Inclusion/Exclusion-Object from Source</param>
        /// <param name="rTrgtVerData">[in] Inclusion/Exclusion-Object from Target</param>
        /// <param name="rSource">[in] UserProfile of the source</param>
        /// <param name="rTarget">[in] UserProfile of the target</param>
        /// <param name="rMigConfig">[in] data for Virtualization</param>
        /// <param name="eVirtualize">[in] instruction how to behave while Virtualizing</param>
        public static void CopyKey(string sRelSrcKey, string sRelTrgtKey, string sRelSrcRoot, string sRelTrgtRoot,
            ACSContainerVersionData rSrcVerData, ACSContainerVersionData rTrgtVerData, UserProfile rSource, UserProfile rTarget,
            ACSMigrationConfig rMigConfig, Virtualize.VirtFlags eVirtualize)
        {
            #region sanity checks
            // Every string argument must be non-empty and every object must be non-null;
            // eVirtualize is an enum and is not checked.
            if (string.IsNullOrEmpty(sRelSrcKey)) throw new ArgumentNullException("sRelSrcKey");
            if (string.IsNullOrEmpty(sRelTrgtKey)) throw new ArgumentNullException("sRelTrgtKey");
            if (string.IsNullOrEmpty(sRelSrcRoot)) throw new ArgumentNullException("sRelSrcRoot");
            if (string.IsNullOrEmpty(sRelTrgtRoot)) throw new ArgumentNullException("sRelTrgtRoot");
            if (rSrcVerData == null) throw new ArgumentNullException("rSrcVerData");
            if (rTrgtVerData == null) throw new ArgumentNullException("rTrgtVerData");
            if (rSource == null) throw new ArgumentNullException("rSource");
            if (rTarget == null) throw new ArgumentNullException("rTarget");
            if (rMigConfig == null) throw new ArgumentNullException("rMigConfig");

            Logger.Log(LogSeverities.Verbose, LogCategories.Registry, () => Information.CopyKeyStart, rSource.m_sRegRoot + "\\" + sRelSrcKey, rTarget.m_sRegRoot + "\\" + sRelTrgtKey);
            #endregion
            // The trailing backslash is added only for the Software\Classes test. It keeps a key
            // such as Software\ClassesX from matching, while Software\Classes itself still
            // matches; all other steps use the unmodified names.
            string sRelSrcKey_bs = (sRelSrcKey.EndsWith(@"\")) ? sRelSrcKey : sRelSrcKey + @"\";
            string sRelTrgtKey_bs = (sRelTrgtKey.EndsWith(@"\")) ? sRelTrgtKey : sRelTrgtKey + @"\";

            #region Migration of SoftwareClasses is not supported by intention
            // A key at or under Software\Classes, on either side, is skipped entirely, with its
            // values and subkeys, before the target key is even created.
            if (sRelSrcKey_bs.StartsWith(@"Software\Classes" + @"\"))
            {
                Logger.Log(LogSeverities.Verbose, LogCategories.Registry, () => Information.CopyKeyContainsSWClasses, rSource.m_sRegRoot + "\\" + sRelSrcKey);
                return;
            }
            if (sRelTrgtKey_bs.StartsWith(@"Software\Classes" + @"\"))
            {
                Logger.Log(LogSeverities.Verbose, LogCategories.Registry, () => Information.CopyKeyContainsSWClasses, rTarget.m_sRegRoot + "\\" + sRelTrgtKey);
                return;
            }
            #endregion
            // Each absolute path puts the profile's registry root in front of the relative key,
            // while the relative names stay in use for the rule checks.
            string sAbsSrcKey = rSource.m_sRegRoot + "\\" + sRelSrcKey;
            string sAbsTrgtKey = rTarget.m_sRegRoot + "\\" + sRelTrgtKey;

            // The target key is created before any value is copied, so a key whose values are all
            // excluded, or which has none, still appears in the target.
            RegistryFunctions.CreateKey(sAbsTrgtKey);

            List<string> dAllSubKeys = new List<string>();
            List<string> dAllValues = new List<string>();
            // The two lists are filled with the child names that the loops below use, both as
            // rule-check items and as path segments.
            RegistryFunctions.GetAllChildsFromKey(sAbsSrcKey, dAllSubKeys, dAllValues);

            #region Copy all Values
            foreach (string sVal in dAllValues)
            {
                // A value is copied only when the source rules, checked against the source path,
                // and the target rules, checked against the target path, both return Included; any
                // other result drops it. The same name is used on both sides, and ACSUnspecified
                // for both types asks CopyValue for a copy without type conversion.
                if (rSrcVerData.m_oInclExcl.IsExcludedWrapper(sRelSrcKey, sVal, FileRegTypes.RegistryValue) == InExResult.Included &&
                    rTrgtVerData.m_oInclExcl.IsExcludedWrapper(sRelTrgtKey, sVal, FileRegTypes.RegistryValue) == InExResult.Included)
                {
                    CopyValue(sAbsSrcKey, sVal, sAbsTrgtKey, sVal, RegValueType.ACSUnspecified, RegValueType.ACSUnspecified, rSource, rTarget, rMigConfig, eVirtualize);
                }
            }
            #endregion

            #region Copy all Subkeys
            // Without recursion only the values of this key are copied, and the method returns
            // here.
            if (!rSrcVerData.m_bRecurse) return;

            InExResult eSrcResult = InExResult.Excluded;

            foreach (string sKey in dAllSubKeys)
            {
                eSrcResult = rSrcVerData.m_oInclExcl.IsExcludedWrapper(sRelSrcKey, sKey, FileRegTypes.RegistryKey);
                // A subkey is entered when the source rules include it, or exclude it while still
                // including items beneath it. In the latter case the recursive call's own value
                // and subkey checks decide what is actually copied.
                if (eSrcResult == InExResult.ExcludedWithIncludedSubItems || eSrcResult == InExResult.Included)
                {
                    // The target rules can stop a subkey only by returning Excluded or NoRecurse;
                    // any other result, including ExcludedWithIncludedSubItems, lets it through.
                    switch (rTrgtVerData.m_oInclExcl.IsExcludedWrapper(sRelTrgtKey, sKey, FileRegTypes.RegistryKey))
                    {
                        case InExResult.Excluded:
                        case InExResult.NoRecurse:
                            continue;
                    }

                    // Child paths are built from the relative names without the added backslash,
                    // e.g. Software\App plus Settings gives Software\App\Settings. The recursion
                    // passes the same rule objects, profiles and flags unchanged.
                    string sRelSrcKeyNew = sRelSrcKey + @"\" + sKey;
                    string sRelTrgtKeyNew = sRelTrgtKey + @"\" + sKey;

                    CopyKey(sRelSrcKeyNew, sRelTrgtKeyNew, sRelSrcRoot, sRelTrgtRoot, rSrcVerData, rTrgtVerData, rSource, rTarget, rMigConfig, eVirtualize);
                }
            }
            #endregion
            Logger.Log(LogSeverities.Verbose, LogCategories.Registry, () => Information.CopyKeyStop, rSource.m_sRegRoot + "\\" + sRelSrcKey, rTarget.m_sRegRoot + "\\" + sRelTrgtKey);
        } //end of CopyKey

        /// <summary>
        /// Copies a single registry-value
        /// </summary>
        /// <param name="sSrcKey">[in] absolute path to SourceKey</param>
        /// <param name="sSrcVal">[in] name of the source-value </param>
        /// <param name="sTrgtKey">[in] absolute path to TargetKey</param>
        /// <param name="sTrgtVal">[in] name of the target-value</param>
        /// <param name="nSrcType">[in] type of the source-value. This must be <code>ACSUnspecified</code> if you don't want string-conversion and the registry-type should be retrieved from Registry.</param>
        /// <param name="nTrgtType">[in] type of the target-value. This must be <code>ACSUnspecified</code> if you don't want string-conversion and the registry-type should be retrieved from Registry.</param>
        /// <param name="rSrc">containers UserProfile of the source</param> 
        /// <param name="rTrgt">containers UserProfile of the target</param> 
        /// <param name="rMigConfig">containers information for Virtualization</param> 
        /// <param name="eVirtualize">instruction to control behaviour while writing the new registry-values</param> 
        public static void CopyValue(string sSrcKey, string sSrcVal, string sTrgtKey, string sTrgtVal, RegValueType nSrcType,
            RegValueType nTrgtType, UserProfile rSrc, UserProfile rTrgt, ACSMigrationConfig rMigConfig, Virtualize.VirtFlags eVirtualize)
        {
            #region input sanity checks
            if (rSrc == null) throw new ArgumentNullException("rSrc");
            if (rTrgt == null) throw new ArgumentNullException("rTrgt");
            if (rMigConfig == null) throw new ArgumentNullException("rMigConfig");

            if (string.IsNullOrEmpty(sSrcKey)) throw new ArgumentNullException("sSrcKey");
            if (string.IsNullOrEmpty(sTrgtKey)) throw new ArgumentNullException("sTrgtKey");
            // A value name may be empty, which addresses a key's default value, but it may not be
            // null; key paths must be non-empty.
            if (sSrcVal == null) throw new ArgumentNullException("sSrvVal");
            if (sTrgtVal == null) throw new ArgumentNullException("sTrgtVal");
            Logger.Log(LogSeverities.Verbose, LogCategories.Registry, () => Information.CopyValueStart, sSrcVal, sSrcKey, sTrgtVal, sTrgtKey);
            #endregion

            #region Migration of SoftwareClasses is not supported by intention
            // This is the same Software\Classes guard as in CopyKey, applied to the key paths as
            // they were passed in.
            string sSrcKey_bs = (sSrcKey.EndsWith(@"\")) ? sSrcKey : sSrcKey + @"\";
            string sTrgtKey_bs = (sTrgtKey.EndsWith(@"\")) ? sTrgtKey : sTrgtKey + @"\";

            if (sSrcKey_bs.StartsWith(@"Software\Classes" + @"\"))
            {
                Logger.Log(LogSeverities.Verbose, LogCategories.Registry, () => Information.CopyKeyContainsSWClasses, rSrc.m_sRegRoot + "\\" + sSrcKey);
                return;
            }
            if (sTrgtKey_bs.StartsWith(@"Software\Classes" + @"\"))
            {
                Logger.Log(LogSeverities.Verbose, LogCategories.Registry, () => Information.CopyKeyContainsSWClasses, rTrgt.m_sRegRoot + "\\" + sTrgtKey);
                return;
            }
            #endregion

            // Only identical types or these conversions are accepted: Binary to DWORD, Binary to
            // REG_SZ, DWORD to Binary and REG_SZ to Binary. For example, REG_SZ to DWORD, or
            // ACSUnspecified paired with a concrete type, throws NotImplementedException before
            // anything is written.
            if (nSrcType != nTrgtType && !((nSrcType == RegValueType.ACSRegBinary && (nTrgtType == RegValueType.ACSRegDword || nTrgtType == RegValueType.ACSRegSZ)) ||
                (nSrcType == RegValueType.ACSRegDword && nTrgtType == RegValueType.ACSRegBinary) ||
                (nSrcType == RegValueType.ACSRegSZ && nTrgtType == RegValueType.ACSRegBinary)))
                throw new NotImplementedException(HelperFunctions.FormatHelper(Errors.RegistryValueConversionNotImplemented, nSrcType.ToString(), nTrgtType.ToString()));

            #region Copy as Binary
            // With DoNotVirtualize set, data is copied without any path rewriting, the bitness
            // checks below are never reached, and this branch returns in every case.
            if ((eVirtualize & Virtualize.VirtFlags.DoNotVirtualize) == Virtualize.VirtFlags.DoNotVirtualize)
            {
                if (nSrcType == RegValueType.ACSRegSZ && nTrgtType == RegValueType.ACSRegBinary)
                {
                    RegistryValueKind nType = RegistryValueKind.Unknown;
                    // The string read from the source is written back under the Binary kind; the
                    // kind reported through nType is not used.
                    string sStringFromRegistry = RegistryFunctions.GetStringValue(sSrcKey, sSrcVal, ref nType);
                    RegistryFunctions.WriteStringValue(sTrgtKey, sTrgtVal, sStringFromRegistry, RegistryValueKind.Binary);
                    return;
                }
                else if (nSrcType == RegValueType.ACSRegBinary && nTrgtType == RegValueType.ACSRegSZ)
                {
                    RegistryValueKind nType = RegistryValueKind.Unknown;
                    // The binary data is read out as text and stored as REG_SZ; the exception path
                    // further down uses the same conversion.
                    string sStringFromRegistry = RegistryFunctions.GetBinaryValueAsString(true, sSrcKey, sSrcVal, ref nType);
                    RegistryFunctions.WriteStringValue(sTrgtKey, sTrgtVal, sStringFromRegistry, RegistryValueKind.String);
                    return;
                }
                else
                {
                    // Every other accepted pair, including identical types, Binary to DWORD and
                    // DWORD to Binary, is copied byte for byte.
                    RegistryFunctions.CopyValueBinary(sSrcKey, sSrcVal, sTrgtKey, sTrgtVal, true);
                    return;
                }
            }
            #endregion
            // Both bitness values must be set before any virtualizing. A 32-bit target profile
            // combined with a 64-bit migration target is rejected, while the reverse combination
            // is allowed.
            if (rTrgt.m_eBitness == ConstCommons.Bitness.uninitialized) throw new ArgumentNullException("rTrgt.m_eBitness");
            if (rMigConfig.m_eTrgtBitness == ConstCommons.Bitness.uninitialized) throw new ArgumentNullException("rMigConfig.m_eTrgtBitness");
            if (rTrgt.m_eBitness == ConstCommons.Bitness.x86 && rMigConfig.m_eTrgtBitness == ConstCommons.Bitness.x64)
                throw new ArgumentException(Errors.MigBitnessInvalid);

            // A non-empty value name that is exactly equal, case-sensitively, on both sides is
            // treated as a path and rewritten as well. Renamed values and the default value keep
            // the caller's target name. Because VirtualizeString can return lower-case text, a
            // rewritten name may differ in case from the source name.
            if ((sSrcVal != string.Empty) && (string.Compare(sSrcVal, sTrgtVal, false) == 0))
                sTrgtVal = VirtualizeString(sSrcVal, rSrc, rTrgt, rMigConfig);

            #region smarter Copy-Func
            // nSrcKind is filled by the read and reused as the kind of the written value, except
            // for the REG_SZ to Binary pair, which forces Binary.
            RegistryValueKind nSrcKind = RegistryValueKind.Unknown;
            try // GetStringValue kann eine InvalidDataException werfen (z.B. wenn "Microsoft\Speech" als REG_BINARY verwendet wird)
            {
                string sStringFromRegistry = RegistryFunctions.GetStringValue(sSrcKey, sSrcVal, ref nSrcKind);
                // Empty or null data skips VirtualizeString and is written back as it was read.
                if (string.IsNullOrEmpty(sStringFromRegistry))   // @"" == null
                {
                    if (nSrcType == RegValueType.ACSRegSZ && nTrgtType == RegValueType.ACSRegBinary)
                    {
                        RegistryFunctions.WriteStringValue(sTrgtKey, sTrgtVal, sStringFromRegistry, RegistryValueKind.Binary);
                    }
                    else
                    {
                        RegistryFunctions.WriteStringValue(sTrgtKey, sTrgtVal, sStringFromRegistry, nSrcKind);
                    }
                }
                else
                {
                    // Non-empty data has its paths rewritten first. The write then uses the source
                    // kind, or Binary for the REG_SZ to Binary pair.
                    sStringFromRegistry = VirtualizeString(sStringFromRegistry, rSrc, rTrgt, rMigConfig);
                    if (nSrcType == RegValueType.ACSRegSZ && nTrgtType == RegValueType.ACSRegBinary)
                    {
                        RegistryFunctions.WriteStringValue(sTrgtKey, sTrgtVal, sStringFromRegistry, RegistryValueKind.Binary);
                    }
                    else
                    {
                        RegistryFunctions.WriteStringValue(sTrgtKey, sTrgtVal, sStringFromRegistry, nSrcKind);
                    }
                }
            }
            catch (InvalidDataException)
            {
                // This runs when the data cannot be read as a string. With convertBinToSZ set, the
                // value is copied byte for byte. Otherwise the Binary to REG_SZ pair is converted
                // to text and every other pair is copied byte for byte, so the data itself is
                // never rewritten on this path.
                if ((eVirtualize & Virtualize.VirtFlags.convertBinToSZ) == Virtualize.VirtFlags.convertBinToSZ)
                    RegistryFunctions.CopyValueBinary(sSrcKey, sSrcVal, sTrgtKey, sTrgtVal, true);
                else
                {
                    if (nSrcType == RegValueType.ACSRegBinary && nTrgtType == RegValueType.ACSRegSZ)
                    {
                        RegistryValueKind nType = RegistryValueKind.Unknown;
                        string sStringFromRegistry = RegistryFunctions.GetBinaryValueAsString(true, sSrcKey, sSrcVal, ref nType);
                        RegistryFunctions.WriteStringValue(sTrgtKey, sTrgtVal, sStringFromRegistry, RegistryValueKind.String);
                    }
                    else
                        RegistryFunctions.CopyValueBinary(sSrcKey, sSrcVal, sTrgtKey, sTrgtVal, true);
                }
            } // InvalidDataException
            #endregion
        } //end of CopyValue

        #region Virtualization-Methods
        /// <summary>
        /// replaces the source-specific paths in sOld (user-profile path, variablized paths,
        /// Windows-, User Profiles- and Program Files-folders) with the corresponding paths of rTrgt<br/>
        /// </summary>
        /// <param name="sOld">[in] input-string</param>
        /// <param name="rSrc">[in] profile of the source container</param>
        /// <param name="rTrgt">[in] profile of the target container</param>
        /// <param name="rMigConfig">[in] receives data about the target</param>
        /// <returns>[out] sOld with all substring of rSrc replaced by rTrgt</returns>
        /// <remarks>This method has been build for replacing known variables by using a simple string.Replace().</remarks>
        private static string VirtualizeString(string sOld, UserProfile rSrc, UserProfile rTrgt, ACSMigrationConfig rMigConfig)
        {
            if (rTrgt == null) throw new ArgumentNullException("rTrgt");
            if (rMigConfig == null) throw new ArgumentNullException("rMigConfig");
            // All work is done on a lower-cased copy, matched against folder paths that are
            // lower-cased the same way, so every match below ignores case. The caller's casing
            // survives only when nothing changes; see the final comparison.
            string s = sOld.ToLower();
            // All three folder entries must exist and be non-empty in both profiles, and this is
            // checked before any rewriting. A missing entry throws ArgumentException naming the
            // folder and that profile's path.
            string[] _sJustDirs = new string[] { "Windows", "Program Files", "User Profiles" };
            foreach (string sDir in _sJustDirs)
            {
                if (!rSrc.m_dVirtDirs.ContainsKey(sDir) || string.IsNullOrEmpty(rSrc.m_dVirtDirs[sDir]))
                    throw new ArgumentException(HelperFunctions.FormatHelper(Errors.SrcVirtDirMissing, sDir, rSrc.m_sPath));
                if (!rTrgt.m_dVirtDirs.ContainsKey(sDir) || string.IsNullOrEmpty(rTrgt.m_dVirtDirs[sDir]))
                    throw new ArgumentException(HelperFunctions.FormatHelper(Errors.TrgtVirtDirMissing, sDir, rTrgt.m_sPath));
            }
            // A string is treated as an absolute drive path when it has more than three characters
            // and its second and third characters are a colon and a backslash, e.g. c:\x. A bare
            // c:\, three characters long, takes the other branch.
            if (s.Length > 3 && s.Substring(1, 2) == @":\")
            {
                string sNew = string.Empty,
                    sDriveAndFolder = string.Empty;

                // If the path lies inside the source user's own profile folder, written either as
                // <User Profiles>\<user>\ or as <User Profiles>\<user>.<domain>\, that prefix is
                // remembered and removed from sNew.
                if (s.StartsWith((rSrc.m_dVirtDirs["User Profiles"] + @"\" + rSrc.m_sUserName + @"\").ToLower()))
                {
                    sDriveAndFolder = (rSrc.m_dVirtDirs["User Profiles"] + @"\" + rSrc.m_sUserName + @"\").ToLower();
                    sNew = s.Replace((rSrc.m_dVirtDirs["User Profiles"] + @"\" + rSrc.m_sUserName + @"\").ToLower(), string.Empty);
                }

                if (s.StartsWith((rSrc.m_dVirtDirs["User Profiles"] + @"\" + rSrc.m_sUserName + "." + rSrc.m_sUserDomain + @"\").ToLower()))
                {
                    sDriveAndFolder = (rSrc.m_dVirtDirs["User Profiles"] + @"\" + rSrc.m_sUserName + "." + rSrc.m_sUserDomain + @"\").ToLower();
                    sNew = s.Replace((rSrc.m_dVirtDirs["User Profiles"] + @"\" + rSrc.m_sUserName + "." + rSrc.m_sUserDomain + @"\").ToLower(), string.Empty);
                }

                if (!string.IsNullOrEmpty(sNew))
                {
                    string sRemoved = sNew;
                    try
                    {
                        sNew = rSrc.GetVariablizedPath(sNew, true);
                        sNew = rTrgt.GetResolvedPath(sNew, true);
                    }
                    catch (InvalidDataException)
                    {
                        sNew = sRemoved;
                    }
                    s = sDriveAndFolder + sNew;
                }
            }
            else
            {
                // Strings that are not drive paths make the same variablize-then-resolve round
                // trip as a whole, falling back to the lower-cased input on InvalidDataException.
                string sOrig = s;
                try
                {
                    s = rSrc.GetVariablizedPath(s, true);
                    s = rTrgt.GetResolvedPath(s, true);
                }
                catch (InvalidDataException)
                {
                    s = sOrig;
                }
            }
            // Each folder is given exactly one trailing backslash before the plain substring
            // replacement. So C:\Windows and C:\Windows\ both match as c:\windows\, and a sibling
            // such as c:\windowsapps\ is left alone. Every occurrence anywhere in the string is
            // replaced, in the order Windows, User Profiles, Program Files.
            string sSrcDirWindows = (rSrc.m_dVirtDirs["Windows"].TrimEnd(new char[] { '\\' }) + '\\').ToLower();
            s = s.Replace(sSrcDirWindows, (rTrgt.m_dVirtDirs["Windows"].TrimEnd(new char[] { '\\' }) + '\\').ToLower());
            string sSrcDirUserProfile = (rSrc.m_dVirtDirs["User Profiles"].TrimEnd(new char[] { '\\' }) + '\\').ToLower();
            s = s.Replace(sSrcDirUserProfile, (rTrgt.m_dVirtDirs["User Profiles"].TrimEnd(new char[] { '\\' }) + '\\').ToLower());
            // For a 64-bit target, by profile or by migration config, both the source Program
            // Files folder and its " (x86)" form map to the target's Program Files; otherwise both
            // map to the target's " (x86)" folder. Example with C:\Program Files on both sides and
            // a 32-bit target: c:\program files\app\a.exe becomes c:\program files
            // (x86)\app\a.exe, and the second replacement then finds identical text and changes
            // nothing.
            if (rTrgt.m_eBitness == ConstCommons.Bitness.x64 || rMigConfig.m_eTrgtBitness == ConstCommons.Bitness.x64)
            {
                string sSrcDirPF = (rSrc.m_dVirtDirs["Program Files"].TrimEnd(new char[] { '\\' }) + '\\').ToLower();
                s = s.Replace(sSrcDirPF, (rTrgt.m_dVirtDirs["Program Files"].TrimEnd(new char[] { '\\' }) + '\\').ToLower());
                // The " (x86)" form is searched separately. The plain folder string, ending in a
                // backslash, never matches inside it, because a space follows the folder name
                // there.
                string sSrcDirPF86 = (rSrc.m_dVirtDirs["Program Files"].TrimEnd(new char[] { '\\' }) + " (x86)\\").ToLower();
                s = s.Replace(sSrcDirPF86, (rTrgt.m_dVirtDirs["Program Files"].TrimEnd(new char[] { '\\' }) + '\\').ToLower());
            }
            else
            {
                string sSrcDirPF = (rSrc.m_dVirtDirs["Program Files"].TrimEnd(new char[] { '\\' }) + '\\').ToLower();
                s = s.Replace(sSrcDirPF, (rTrgt.m_dVirtDirs["Program Files"].TrimEnd(new char[] { '\\' }) + " (x86)\\").ToLower());
                string sSrcDirPF86 = (rSrc.m_dVirtDirs["Program Files"].TrimEnd(new char[] { '\\' }) + " (x86)\\").ToLower();
                s = s.Replace(sSrcDirPF86, (rTrgt.m_dVirtDirs["Program Files"].TrimEnd(new char[] { '\\' }) + " (x86)\\").ToLower());
            }
            // If the result differs from the input only in case, the input is returned with its
            // original casing; any real change returns the lower-cased string.
            if (sOld.ToLower().Equals(s)) return sOld;
            return s;
        } //end of VirtualizeString
        #endregion

        /// <summary>
        /// Creates a new Value
        /// </summary>
        /// <param name="sKey"> [in] key where the value is to write</param>
        /// <param name="sVal"> [in] name of the value</param> 
        /// <param name="nType">[in] data-type </param>
        /// <param name="sData">[in] data-writable representation</param> 
        public static void CreateValue(string sKey, string sVal, RegValueType nType, string sData)
        {
            // sanity checks
            if (string.IsNullOrEmpty(sKey)) throw new ArgumentNullException("sKey");
            // Name and data must both be non-empty, so this method cannot write a default value or
            // an empty string.
            if (string.IsNullOrEmpty(sVal)) throw new ArgumentNullException("sVal");
            if (string.IsNullOrEmpty(sData)) throw new ArgumentNullException("sData");

            RegistryValueKind eType;

            byte[] aBytes = null;

            switch (nType)
            {
                case RegValueType.ACSRegBinary:
                    eType = RegistryValueKind.Binary;
                    // The binary text is turned into bytes by
                    // CommonFunctions.ACSDataStringToByteArray, whose input format is defined
                    // there.
                    aBytes = CommonFunctions.ACSDataStringToByteArray(sData);
                    break;
                case RegValueType.ACSRegDword:
                    eType = RegistryValueKind.DWord;
                    // The data is parsed as a decimal number; e.g. 42 gives four bytes in the
                    // machine's byte order, 2A 00 00 00 on little-endian. Negative or too-large
                    // input makes uint.Parse throw OverflowException.
                    uint iBuf = uint.Parse(sData);
                    aBytes = BitConverter.GetBytes(iBuf);
                    break;
                case RegValueType.ACSRegQword:
                    eType = RegistryValueKind.QWord;
                    // This works like the DWORD case, with eight bytes and the ulong range.
                    ulong lBuf = ulong.Parse(sData);
                    aBytes = BitConverter.GetBytes(lBuf);
                    break;
                case RegValueType.ACSRegMultiSZ:
                    eType = RegistryValueKind.MultiString;
                    // The two-character text \0 marks separators and becomes a real NUL character,
                    // e.g. a\0b\0 turns into a, NUL, b, NUL; the result is encoded as UTF-16
                    // little-endian.
                    string s2 = sData.Replace(@"\0", "\0");
                    System.Text.UnicodeEncoding oEnc = new System.Text.UnicodeEncoding();
                    aBytes = oEnc.GetBytes(s2);
                    break;
                // String kinds leave aBytes null and are written as text below.
                case RegValueType.ACSRegExpandSZ:
                    eType = RegistryValueKind.ExpandString;
                    break;
                case RegValueType.ACSRegSZ:
                    eType = RegistryValueKind.String;
                    break;
                // Any other type, ACSUnspecified included, gets the Unknown kind with no bytes and
                // is passed to WriteValue that way.
                default:
                    eType = RegistryValueKind.Unknown;
                    break;
            }

            if (eType == RegistryValueKind.ExpandString || eType == RegistryValueKind.String)
            {
                RegistryFunctions.WriteStringValue(sKey, sVal, sData, eType);
                return;
            }

            RegistryFunctions.WriteValue(aBytes, sKey, sVal, eType);
        }
        #endregion

        /// <summary>
        /// All members are static, so an instance created here holds no state.
        /// </summary>
        public RegistryRoutines()
        { }
    }
}
