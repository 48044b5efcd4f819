using System;
using System.Collections.Generic;
using System.Diagnostics;
using pririvo.CoreFunctions;
using pririvo.CustomExceptions;
using pririvo.Logging;
using pririvo.Resources;
using System.IO;
using InvalidDataException = System.IO.InvalidDataException;



namespace pririvo.MainFunctions
{
    /// <summary>
    /// <para type="description">
    /// This class represents an complete Application Definition to be used for migration (objects of class <see cref="ACSDefinition"/>)
    /// </para>
    /// </summary>
    /// <example>
    /// <para>The following example shows a possible application definition:</para>
    /// <code>
    /// &lt;?xml version="1.0" encoding="utf-8"?&gt;
    /// &lt;ApplicationConfigurationSetDefinitions FormatVersion="1.0.1"&gt;
    ///     &lt;Definition ProductVendor="Vendor" 
    ///       CreationDate="2002-5-30T9:30:0" 
    ///       Name="Application 1" 
    ///       GUID="12356712-aaad-1234-5465-146200000000"&gt;
    ///           
    ///     &lt;!-- definitions of application versions 1.8 and 2.0 --&gt;
    ///     &lt;SupportedApplicationVersions&gt;
    ///         &lt;Version Name="1.8" Condition="RegKeyExists(Software\Company\Software18)"/&gt;
    ///         &lt;Version Name="2.0" Condition="RegKeyExists(Software\Company\Software20)"/&gt;
    ///     &lt;/SupportedApplicationVersions&gt;
    ///     &lt;!-- profile data to be migrated --&gt;
    ///     &lt;Data&gt;
    ///         &lt;Registry Path="Software\Company\SubKeyforV20" RegType="Key" Name=""&gt;
    ///             &lt;Applies Name="2.0"/&gt;
    ///         &lt;/Registry&gt;
    ///     &lt;/Data&gt;
    ///     &lt;/Definition&gt;
    /// &lt;/ApplicationConfigurationSetDefinitions&gt;
    /// </code>
    /// </example>
    public class ACSDefinition : ICloneable
    {
        #region private member

        //Localized texts for logging
        private static Logger.GetLogMsg g_GetStrRegKeyExists = delegate { return Errors.ACSRegKeyExists; };
        private static Logger.GetLogMsg g_GetStrRegValueExists = delegate { return Errors.ACSRegValueExists; };
        private static Logger.GetLogMsg g_GetStrDirExists = delegate { return Errors.ACSDirExists; };
        private static Logger.GetLogMsg g_GetStrFileExists = delegate { return Errors.ACSFileExists; };

        private static Logger.GetLogMsg g_GetStrCondsNotUnique = delegate { return Errors.ACSVerDefIndicesNotUnique; };
        private static Logger.GetLogMsg g_GetStrResetVerDefIndices = delegate { return Warnings.ACSResetVerDefIndices; };
        private static Logger.GetLogMsg g_GetStrGenerateCondition = delegate { return Information.ACSGenerateCondition; };
        private static Logger.GetLogMsg g_GetStrProfileType = delegate { return Errors.ProfileType; };

        #endregion

        #region public member

        /// <summary>
        /// Name of the Application Definition
        /// </summary>
        public string m_sName
        {
            get;
            set;
        }

        /// <summary>
        /// Creation date of the Application Definition
        /// </summary>
        public string m_sDate
        {
            get;
            set;
        }

        /// <summary>
        /// Description of the Application Definition
        /// </summary>
        public string m_sDescription
        {
            get;
            set;
        }

        /// <summary>
        /// GUID of the Application Definition
        /// </summary>
        public string m_sGUID
        {
            get;
            set;
        }

        /// <summary>
        /// Vendor of the Application Definition
        /// </summary>
        public string m_sProductVendor
        {
            get;
            set;
        }

        /// <summary>
        /// Definition format version created with
        /// </summary>
        public string m_sACSFormatVersion
        {
            get;
            set;
        }

        /// <summary>
        /// timestamp that is refreshed ONLY when the definition is saved
        /// </summary>
        public string m_sTimeStamp
        {
            get;
            set;
        }

        /// <summary>
        /// dictionary of all version definitions of this <see cref="ACSDefinition"/> object
        /// </summary>
        public Dictionary<string, ACSVersionDefinition> m_dVerDefs
        {
            get;
            set;
        }

        /// <summary>
        /// list of all application profile objects of this <see cref="ACSDefinition"/> object
        /// </summary>
        public List<ACSObject> m_lACSObjects
        {
            get;
            private set;
        }

        /// <summary>
        /// reference to the parent <see cref="ACSCollection"/> object
        /// </summary>
        public ACSCollection m_oParentRef
        {
            get;
            set;
        }

        #endregion

        #region constructors

        /// <summary>
        /// Create a new empty/standard ACS definition
        /// </summary>
        public ACSDefinition()
        {
            // Each new instance gets a fresh GUID, and that GUID is what == and Equals compare.
            m_sGUID = HelperFunctions.CreateGUID();
            m_sName = String.Empty;
            m_sDate = DateTime.Now.ToString(GeneralConstants.TimeStampFormat);
            m_sTimeStamp = DateTime.Now.ToString(GeneralConstants.TimeStampFormat);
            m_sACSFormatVersion = "1.0.1";
            m_sProductVendor = String.Empty;
            m_sDescription = String.Empty;
            m_dVerDefs = new Dictionary<string, ACSVersionDefinition>(StringComparer.OrdinalIgnoreCase);
            m_lACSObjects = new List<ACSObject>();
        }

        #endregion

        #region public functions

        /// <summary>
        /// Perform migration with a loaded ACS definition
        /// </summary>
        /// <param name="rSource">Source profile to migrate from (cannot be null)</param>
        /// <param name="rTarget">Target profile to migrate to (cannot be null)</param>
        /// <param name="rMigConfig">Application version configuration to be used (cannot be null)</param>
        /// <exception cref="ArgumentNullException">One parameter is null</exception>
        /// <exception cref="ObjectNotFoundException">No valid source version</exception>
        public void Migrate(UserProfile rSource, UserProfile rTarget, ACSMigrationConfig rMigConfig)
        {
            #region check input parameters for null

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

            #endregion

            //create copy of local ACSMigrationConfig instance as it will be changed
            ACSMigrationConfig oLocalMigConfig = (ACSMigrationConfig)rMigConfig.Clone();

            int i;

            //make local copy of source versions, since we will remove them in for using multiple definitions
            for (i = 0; i < oLocalMigConfig.SrcVerNames.Count; i++)
            {
                // Unknown source names are removed from the local copy. The i-- keeps the index on
                // the element that moved into the removed slot. The lookup ignores case, as
                // ContainsVersion does.
                string sCurrentName = oLocalMigConfig.SrcVerNames[i];
                if (!ContainsVersion(sCurrentName))
                {
                    oLocalMigConfig.SrcVerNames.Remove(sCurrentName);
                    i--;
                    Logger.Log(LogSeverities.Error, LogCategories.General, delegate
                    {
                        return Errors.ACSVerNameUnknown;
                    },
                    sCurrentName, this.m_sName);
                }
            }

            // If every source name is unknown, the call throws. If no conditions are met further
            // down, it only returns.
            if (oLocalMigConfig.SrcVerNames.Count == 0)
            {
                throw new ObjectNotFoundException(
                    HelperFunctions.FormatHelper(
                    Errors.ACSNoValidSrcNames,
                    this.m_sName));
            }

            string sCurrentSrcVerName = String.Empty;

            #region no conditions in application definition

            // ValidateConditions returns false only when there is exactly one definition and it
            // has no conditions. This path does not shorten the list, so every remaining source
            // name is migrated by the loop below. With more than one definition, any definition
            // without conditions makes ValidateConditions throw InvalidDataException out of
            // Migrate.
            if (!this.ValidateConditions())
            { //we assume that no condition configuration is available then, so that the first available source version name is taken
                sCurrentSrcVerName = oLocalMigConfig.SrcVerNames[0];
            }
            //condition configuration available, go through source versions
            else
            {
                bool versionFound = false;

                // Source names are tried in list order, and the first one whose conditions all
                // hold is chosen. All later names are dropped, so exactly one version is migrated.
                while (oLocalMigConfig.SrcVerNames.Count > 0)
                {
                    sCurrentSrcVerName = oLocalMigConfig.SrcVerNames[0];

                    //check for all source versions whether any's conditions are fulfilled
                    foreach (string sCurrentCondition in m_dVerDefs[sCurrentSrcVerName].m_lConditions)
                    {
                        // Every condition of a version must hold, and the first failing one ends
                        // the check. versionFound is false at the start of each pass, so a version
                        // with an empty condition list is never chosen here.
                        versionFound = VerifyCondition(sCurrentCondition, rSource);

                        if (!versionFound)
                        {
                            break;
                        }
                    }

                    if (!versionFound)
                    {
                        //if not, remove current source version from local source version configuration and try again
                        oLocalMigConfig.SrcVerNames.RemoveAt(0);
                    }
                    else
                    {
                        //if yes, remove all following source versions and break out afterwards, because migration source version is final now
                        if (oLocalMigConfig.SrcVerNames.Count > 1)
                        {
                            oLocalMigConfig.SrcVerNames.RemoveRange(1, oLocalMigConfig.SrcVerNames.Count - 1);
                        }

                        break;
                    }
                }//while(local source versions to be considered remaining)

                // When no version matches, this is only logged at Debug level and migration ends
                // without an error.
                if (oLocalMigConfig.SrcVerNames.Count == 0)
                {
                    Logger.Log(LogSeverities.Debug, LogCategories.General, delegate
                    {
                        return Information.ACSNoSrcVerFound;
                    },
                    this.m_sName, this.m_sProductVendor, this.m_sGUID);

                    return;
                }
            }

            #endregion

            //iterate over all conditioned version names where conditions are fulfilled
            while (oLocalMigConfig.SrcVerNames.Count > 0)
            {
                sCurrentSrcVerName = oLocalMigConfig.SrcVerNames[0];

                //in case no target version was given, assume version name of the current source version
                if (oLocalMigConfig.m_eTrgtVersion == ConstAppSettings.AppVersion.unchanged)
                {
                    oLocalMigConfig.m_sTrgtVerName = sCurrentSrcVerName;
                }

                Logger.Log(LogSeverities.Info,
                LogCategories.General,
                delegate
                {
                    return Information.MigrationCurrentACSVerStart;
                },
                this.m_sName, sCurrentSrcVerName, oLocalMigConfig.m_sTrgtVerName);

                CoreFunctions.Virtualize.VirtFlags eVirtFlag;
                // Objects migrate in list order. AddACSObject puts job objects at the front, so
                // they run before application objects.
                foreach (ACSObject oCurrentObject in this.m_lACSObjects)
                {
                    Logger.Log(LogSeverities.Info, LogCategories.General, delegate
                    {
                        return Information.MigrationCurrentObjectStart;
                    },
                    oCurrentObject.m_sName, oCurrentObject.m_sGUID);

                    //do not use copy-on-write data (if existing) because the location of the migrated file will not be the original location anymore
                    eVirtFlag = CoreFunctions.Virtualize.VirtFlags.Virtualize; //reparse the data every time - do not use cached values
                    // NoVirtualization replaces Virtualize for this object only, because the flag is
                    // reset for every object.
                    if (oCurrentObject.m_bNoVirtualization)
                    {
                        eVirtFlag = CoreFunctions.Virtualize.VirtFlags.DoNotVirtualize;
                    }

                    oCurrentObject.Migrate(rSource, rTarget, oLocalMigConfig, eVirtFlag);

                    Logger.Log(LogSeverities.Info, LogCategories.General, delegate
                    {
                        return Information.MigrationCurrentObjectStop;
                    },
                    oCurrentObject.m_sName, oCurrentObject.m_sGUID);
                }

                Logger.Log(LogSeverities.Info,
                LogCategories.General,
                delegate
                {
                    return Information.MigrationCurrentACSVerStop;
                },
                this.m_sName, sCurrentSrcVerName, oLocalMigConfig.m_sTrgtVerName);

                // Removing the finished name is what ends the loop.
                oLocalMigConfig.SrcVerNames.RemoveAt(0);
            }//while(oCurrentConfig.SrcVerNamesSet.Count > 0)
        }

        /// <summary>
        /// Change a version name in the whole application definition - maily used by the ACSEditor
        /// </summary>
        /// <param name="sOldName">old version name</param>
        /// <param name="sNewName">new version name</param>
        public void ChangeVersionName(string sOldName, string sNewName)
        {
            // The comparison ignores case, so a rename that changes only letter case returns here
            // and changes nothing. sOldName must not be null.
            if (sOldName.Equals(sNewName, StringComparison.CurrentCultureIgnoreCase))
            {
                return; //nothing to change (or type does not match)
            }

            //if new V-Name given, add version definition with new name and remove old version definition
            foreach (KeyValuePair<string, ACSVersionDefinition> kvpCurrent in m_dVerDefs)
            {
                if (kvpCurrent.Key.Equals(sOldName, StringComparison.CurrentCultureIgnoreCase))
                {
                    kvpCurrent.Value.m_sName = sNewName;
                    // The new key is stored before the old one is removed. A definition already
                    // held under sNewName is overwritten by this one.
                    m_dVerDefs[sNewName] = kvpCurrent.Value;
                    m_dVerDefs.Remove(sOldName);

                    // The break has to follow the dictionary changes at once. Adding and removing
                    // keys while this foreach is still enumerating would make the next MoveNext
                    // throw InvalidOperationException.
                    break;//only one instance with this name should be present in the version definitions list
                }
            }

            //walk through all application configuration objects ...
            foreach (ACSObject oCurrentAPDataObj in m_lACSObjects)
            {
                //... and all version data objects for all versions ...
                foreach (ACSVersionData oCurrentVData in oCurrentAPDataObj.m_lVersionData)
                {
                    //... and replace all version names in the conditions by new name
                    foreach (AppliedVersionData oCurrentAppliedVersion in oCurrentVData.m_lAppliedVersion)
                    {
                        // Only the first matching applied version in each version data entry is
                        // renamed. Version indices are left as they are.
                        if (oCurrentAppliedVersion.m_sAppVer.Equals(sOldName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            oCurrentAppliedVersion.m_sAppVer = sNewName;
                            break; //only one occurance of each version name is allowed
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Wrapper function to be used for verifying a version condition.
        /// </summary>
        /// <param name="sCondition">Condition, e.g. RegKeyExists(subkey) or DirExists(folder name)</param>
        /// <param name="oProfile">Profile to apply the checks upon</param>
        /// <returns>true - condition is satisfied, false - condition not satisfied</returns>
        private static bool VerifyCondition(string sCondition, UserProfile oProfile)
        {
            string sSubComp1 = String.Empty;
            string sSubComp2 = String.Empty;
            string sSubComp3 = String.Empty;

            // DirExists reads its folder from the first argument. FileExists reads a folder from
            // the first and a file name from the second. RegKeyExists reads a subkey from the
            // first. RegValueExists reads a subkey and a value name. ProfileType expects V1 or V2
            // as its first argument.
            ConditionTypes eType = ACSDefinition.ParseCondition(sCondition,
                out sSubComp1, out sSubComp2, out sSubComp3);

            //perform sub-function queries
            switch (eType)
            {
                case ConditionTypes.FileSystemDirectory: //DirExists
                    string sSubString = String.Empty;
                    try
                    {
                        sSubString = oProfile.GetResolvedPath(sSubComp1, false);
                    }
                    catch (InvalidDataException)
                    {
                        Logger.Log(LogSeverities.Debug, LogCategories.General, delegate
                        {
                            return Information.ACSPathResolvingFailed;
                        },
                        sSubComp1, sCondition);
                    }
                    // If resolving fails, this is logged at Debug level, and the empty result
                    // makes the test use the profile folder itself. Example: m_sPath C:\P with
                    // resolved AppData\App gives C:\P\AppData\App.
                    string sRealPath = (String.IsNullOrEmpty(sSubString) ? oProfile.m_sPath : (oProfile.m_sPath + "\\" + sSubString));
                    return FileSystemFunctions.DirExists(sRealPath);

                case ConditionTypes.FileSystemFile: //FileExists
                    string sSubString2 = String.Empty;
                    try
                    {
                        sSubString2 = oProfile.GetResolvedPath(sSubComp1, false);
                    }
                    catch (InvalidDataException)
                    {
                        Logger.Log(LogSeverities.Debug, LogCategories.General, delegate
                        {
                            return Information.ACSPathResolvingFailed;
                        },
                        sSubComp1, sCondition);
                    }
                    // Example: a folder that resolves to AppData plus the file a.ini gives
                    // m_sPath\AppData\a.ini. With no folder it gives m_sPath\a.ini.
                    string sSubString3 = (String.IsNullOrEmpty(sSubString2) ? oProfile.m_sPath + "\\" + sSubComp2 : oProfile.m_sPath + "\\" + sSubString2 + "\\" + sSubComp2);
                    return FileSystemFunctions.FileExists(sSubString3);

                case ConditionTypes.RegistryKey: //RegKeyExists
                    // An empty subkey tests the profile's registry root itself. Otherwise the
                    // subkey is appended after a backslash.
                    return RegistryFunctions.KeyExists(oProfile.m_sRegRoot + ((sSubComp1 == String.Empty) ? "" : ("\\" + sSubComp1)));

                case ConditionTypes.RegistryValue: //RegValueExists
                    return RegistryFunctions.ValueExists(true, oProfile.m_sRegRoot + ((sSubComp1 == String.Empty) ? "" : ("\\" + sSubComp1)), sSubComp2);

                case ConditionTypes.ProfileType:
                    // The match is case-sensitive. Any other value gives false rather than an
                    // exception.
                    switch (sSubComp1)
                    {
                        case "V1":
                            return oProfile.m_eVersion == ConstProfiles.ProfileVersion.V1;
                        case "V2":
                            return oProfile.m_eVersion == ConstProfiles.ProfileVersion.V2;
                    }
                    return false;

                default:
                    // ParseCondition already rejects unknown function names, so this branch only
                    // covers ConditionTypes values not handled above.
                    throw new InvalidDataException(
                        HelperFunctions.FormatHelper(
                        Errors.InvalidContent,
                        sCondition));
            }
        }

        /// <summary>
        /// Remove all <see cref="ACSObject"/>s of an <see cref="ACSDefinition"/> object therefore creating a standard version definition
        /// </summary>
        public void RemoveAllACSObjects()
        {
            m_lACSObjects.Clear();
        }

        #region SetVerDef/SetApplsConfObjs new and unchanged

        /// <summary>
        /// Add a new <see cref="ACSVersionDefinition"/> to the definition
        /// </summary>
        /// <param name="rVerDef">The <see cref="ACSVersionDefinition"/> to add to the list</param>
        /// <param name="bParserActive">true - the version index of the definition is kept,
        ///                             false - the version index is set automatically</param>
        public void AddVersionDefinition(ACSVersionDefinition rVerDef, bool bParserActive)
        {
            #region check that function parameter is not null

            if (rVerDef == null)
            {
                throw new ArgumentNullException("rVerDef");
            }

            #endregion

            // The duplicate check ignores case and runs before anything is changed, so a rejected
            // definition keeps its parent and index.
            if (ContainsVersion(rVerDef.m_sName))
            {
                throw new ObjectAlreadyExistsException(
                    HelperFunctions.FormatHelper(
                    Errors.ObjAlreadyExists,
                    rVerDef.m_sName));
            }

            rVerDef.m_oParentRef = this;

            //set version index automatically, the user does not care, it is for loading, saving and equality checks
            if (!bParserActive)
            {
                // The index is the count before adding, so the first three definitions get 0, 1
                // and 2. Indices kept from parsing are used as read and may repeat;
                // AreVerDefIndicesUnique and ResetVersionIndices deal with that.
                rVerDef.m_nVersionIndex = m_dVerDefs.Values.Count;
            }

            // The key is the definition's name at the time it is added. ChangeVersionName keeps
            // the key and the name in step.
            m_dVerDefs.Add(rVerDef.m_sName, rVerDef);
        }

        #endregion // SetVerDef/SetApplsConfObjs new and unchanged

        #region AddACSObject() and RemoveACSObject()

        /// <summary>
        /// add a new ACS Object into the object collection list
        /// </summary>
        /// <param name="rACSObject"></param>
        public void AddACSObject(ACSObject rACSObject)
        {
            #region check input parameter for null

            if (rACSObject == null)
            {
                throw new ArgumentNullException("rACSObject");
            }
            #endregion

            rACSObject.m_oParentRef = this;

            //if the ACS Object is a job definition, this definition should get a higher priority than application objects
            if ((rACSObject.ObjectType & ConstAppDefinitions.ObjTypeGeneralJobs) == ConstAppDefinitions.ObjTypeGeneralJobs)
            {
                // Inserting at index 0 puts each new job ahead of earlier ones, so jobs end up in
                // the reverse of the order they were added.
                m_lACSObjects.Insert(0, rACSObject);
            }
            //all other objects are appended at the end of the list (real order does not matter)
            else
            {
                m_lACSObjects.Add(rACSObject);
            }
        }

        #endregion // AddACSObject() and RemoveACSObject()

        #region DoesObjectExist()

        /// <summary>
        /// Check whether an object exists in any of the <see cref="ACSObject"/>s of this definition
        /// </summary>
        /// <param name="sParentPath">Start path of the object, e.g. start of "folder1"</param>
        /// <param name="sPath">Path of the object, e.g. "folder1\folder2\folder3"</param>
        /// <param name="bRecursive">recursive within the objects possible or not</param>
        /// <param name="eObjType">type of the object, e.g. Folder or File</param>
        /// <returns>if given object is found within list, given data type is not permitted as parameter</returns>
        public ConstCommons.SrcTrgtCompareResult DoesObjectExist(
            string sParentPath,
            string sPath,
            bool bRecursive,
            FileRegTypes eObjType)
        {
            #region check input for null and for unsuitable data types

            if (sParentPath == null)
            {
                throw new ArgumentNullException("sParentPath");
            }

            if (sPath == null)
            {
                throw new ArgumentNullException("sPath");
            }

            // Folder is refused as a type before any object is searched.
            if (eObjType == FileRegTypes.FileSystemDirectory)
            {
                throw new ArgumentException(
                    HelperFunctions.FormatHelper(
                    Errors.InvalidContent,
                    eObjType));
            }

            #endregion

            // Different is returned when there are no objects or every object returns Different. The first
            // other result ends the search and is returned.
            ConstCommons.SrcTrgtCompareResult iFound = ConstCommons.SrcTrgtCompareResult.Different;

            foreach (ACSObject oCurrentObj in m_lACSObjects)
            {
                iFound = oCurrentObj.DoesObjectExist(sParentPath, sPath, bRecursive, eObjType);

                if (iFound != ConstCommons.SrcTrgtCompareResult.Different)
                {
                    break;//stop looking further, because the object (of the wanted data type) has been found on the first appearence of FILE_REG_FOLDER (or because of error)
                }
            }

            return iFound;
        }

        #endregion // DoesObjectExist()

        #region GetConditionType() and ParseCondition()

        /// <summary>
        /// Get the condition type from a query string
        /// </summary>
        /// <param name="sConditionFunction">Query string, e.g. "RegKeyExists"</param>
        /// <exception cref="System.IO.InvalidDataException">3rd party application sends invalid query string</exception>
        /// <returns>the Condition Type constant</returns>
        public static ConditionTypes GetConditionType(string sConditionFunction)
        {
            // An empty string also throws ArgumentNullException.
            if (String.IsNullOrEmpty(sConditionFunction))
            {
                throw new ArgumentNullException("sConditionFunction");
            }

            // Function names must match exactly, including case.
            switch (sConditionFunction)
            {
                case "RegKeyExists":
                    return ConditionTypes.RegistryKey;
                case "RegValueExists":
                    return ConditionTypes.RegistryValue;
                case "DirExists":
                    return ConditionTypes.FileSystemDirectory;
                case "FileExists":
                    return ConditionTypes.FileSystemFile;
                case "ProfileType":
                    return ConditionTypes.ProfileType;
                default:
                    throw new InvalidDataException(
                        HelperFunctions.FormatHelper(
                        Errors.ACSInvalidCondition,
                        sConditionFunction));
            }
        }

        /// <summary>
        /// Parse query string to get constituent strings
        /// </summary>
        /// <param name="sCondition">Source string to be parsed, e.g. "RegValueExists("Software\SourceRegType", "SourceString"). RegType will be 1 then.</param>
        /// <param name="sPath">Path of the condition object (e.g. first argument), empty if none is available</param>
        /// <param name="sObject">Main argument of the condition - depends on the condition type, e.g. first registry value in RegValueExists</param>
        /// <param name="sContent">Object data, empty if none is available</param>
        /// <returns>the condition type</returns>
        public static ConditionTypes ParseCondition(string sCondition,
            out string sPath,
            out string sObject,
            out string sContent)
        {
            #region parsing of a statement with three parameters ...

            int nFirst = 0;

            const UInt32 nParams = 3;
            sPath = sObject = sContent = String.Empty;
            // The condition must contain '('. Without one, IndexOf returns -1 and Substring throws
            // ArgumentOutOfRangeException.
            int nParen = sCondition.IndexOf('(');
            // Example: for RegValueExists("Software\A","Val"), sFirstPart is RegValueExists and
            // sLastPart is "Software\A","Val" with its quotes.
            string sFirstPart = sCondition.Substring(0, nParen);
            // TrimEnd strips every trailing ')', not only the one that closes the call, so the
            // text inside must end in something else, such as a closing quote.
            string sLastPart = sCondition.Remove(0, nParen + 1).TrimEnd(')');
            char cPrevChar = '\\';
            string[] sAsgPars = new string[nParams];

            //parse the string sequence "xxx, "xxx", "xxx"" for multiple commas
            for (int i = 0, j = 0;
                i < sLastPart.Length && j < nParams;
                i++)
            {
                // A comma splits arguments only when the previous character is not a backslash.
                // Because cPrevChar starts as '\\', a comma in the first position never splits.
                // Only three arguments are stored, since j ends the loop after the third.
                if (sLastPart[i].Equals(',') && cPrevChar != '\\')
                {
                    string sSub = sLastPart.Substring(nFirst, i - nFirst).Trim();
                    // Each trimmed piece loses its first and last character, which are expected to
                    // be the enclosing quotes. A piece shorter than two characters, such as an
                    // empty one between two commas, makes Remove throw ArgumentOutOfRangeException.
                    sSub = sSub.Remove(0, 1);           //remove 1st parantheses
                    sSub = sSub.Remove(sSub.Length - 1);    //remove 2nd parantheses
                    sAsgPars[j++] = sSub;
                    nFirst = i + 1;
                }
                else
                {
                    // The last argument has no comma after it, so it is cut when the final
                    // character is reached. Example: in "Software\A","Val" the comma at index 12
                    // yields Software\A and the end yields Val. sContent stays empty. An empty
                    // argument list such as X() leaves all three outputs empty.
                    if (i == sLastPart.Length - 1)
                    {
                        string sSubString = sLastPart.Substring(nFirst, i + 1 - nFirst).Trim();
                        sSubString = sSubString.Remove(0, 1);            //remove 1st parantheses
                        sSubString = sSubString.Remove(sSubString.Length - 1);  //remove 2nd parantheses
                        sAsgPars[j++] = sSubString;
                    }
                }

                cPrevChar = sLastPart[i];
            }

            #endregion parsing of a statement with three parameters

            #region replace '\,' by ',' AND replace '\"'' by '"'

            for (int i = 0; i < nParams; i++)
            {
                if (!String.IsNullOrEmpty(sAsgPars[i])) //may be null if the condition does not use this parameter!
                {
                    // Unescaping happens after splitting, so an escaped comma stays inside its
                    // argument: "a\,b" becomes a,b. A \" becomes a plain quote.
                    sAsgPars[i] = sAsgPars[i].Replace(@"\,", ",");
                    sAsgPars[i] = sAsgPars[i].Replace(@"\""", "\"");
                }
            }

            #endregion replace '\,' by ','

            #region concluding tasks

            //must copy because otherwise the strings would have the same reference

            if (!String.IsNullOrEmpty(sAsgPars[0])) //may be null if the condition does not use this parameter!
            {
                sPath = String.Copy(sAsgPars[0]);
            }

            if (!String.IsNullOrEmpty(sAsgPars[1])) //may be null if the condition does not use this parameter!
            {
                sObject = String.Copy(sAsgPars[1]);
            }

            //may be null if the condition does not use this parameter!
            if (!String.IsNullOrEmpty(sAsgPars[2]))
            {
                sContent = String.Copy(sAsgPars[2]);
            }

            #endregion

            // The function name is checked only after parsing, so a malformed argument list throws
            // before an unknown name would.
            ConditionTypes eCond = ACSDefinition.GetConditionType(sFirstPart);
            return eCond;
        }

        #endregion // GetConditionType() and ParseCondition()

        /// <summary>
        /// Remove a specified <see cref="ACSObject"/> from the our list
        /// </summary>
        /// <param name="oACSObject">The <see cref="ACSObject"/> to get removed</param>
        public void RemoveACSObject(ACSObject oACSObject)
        {
            try
            {
                // List.Remove returns false and leaves the list unchanged when the object is not
                // in it.
                m_lACSObjects.Remove(oACSObject);
            }
            catch (ObjectNotFoundException)
            {
                //nor problem if the object could not be found, it will not exist in the mig worksheet anyway, so no removing necessary
            }
        }

        #region consistency checks in general

        /// <summary>
        /// very basic function that checks for some needed important pieces of ACS definition data
        /// </summary>
        /// <exception cref="InvalidDataException">if a version definition has no conditions specified</exception>
        /// <returns>true/false YES/NO conditions have been defined at all</returns>
        public bool ValidateConditions()
        {
            //iterate through the version dictionary, if not empty, look for at least one version with condition defined (see below)
            if (m_dVerDefs.Count == 1) //if there is exactly 1 definition it may not have conditions because it is not needed (standard migration set)
            {
                #region if only one version in dictionary search iteratively for any defined conditions

                // With exactly one definition, the result is true if it has conditions and false
                // otherwise. This branch never throws.
                using (IEnumerator<ACSVersionDefinition> verDefsEnum = m_dVerDefs.Values.GetEnumerator())
                {
                    ACSVersionDefinition oCurrentVerDef;
                    while (verDefsEnum.MoveNext())
                    {
                        oCurrentVerDef = verDefsEnum.Current;

                        //must not be zero
                        if (oCurrentVerDef.m_lConditions.Count != 0)
                        {
                            return true;
                        }//else go on in iteration and test next version until either a defined condition is found or the dictionary has been run through entirely
                    }

                    //if the dictionary has been run through entirely without any defined conditions, conditions shall not be available
                    return false;
                }

                #endregion //after searching for one version definition containing no conditions we are done here

            } //Count(m_dVerDef) > 1:
            else

            //if more than one definition is available, we require conditions for all definitions due to avoiding undefined migration behaviour
            {
                // With zero definitions this loop does not run, and the result is true. With more
                // than one, every definition needs at least one condition.
                foreach (ACSVersionDefinition oCurrentVerDef in m_dVerDefs.Values)
                {
                    if (oCurrentVerDef.m_lConditions.Count == 0)
                    {
                        throw
                            new InvalidDataException(
                                HelperFunctions.FormatHelper(
                                Errors.ACSConditionsMissing, m_sName));
                    }//else conditions are available and all keys are evaluated
                }
            }

            return true;
        }

        /// <summary>
        /// This function checks the whole ACS definition for several important properties
        /// </summary>
        /// <returns>a list containing all errors found</returns>
        public List<ACSErrorRecord> CheckConsistency()
        {
            List<ACSErrorRecord> lRes = new List<ACSErrorRecord>();

            if (String.IsNullOrEmpty(this.m_sName))
            {
                lRes.Add(new ACSErrorRecord(this, String.Empty, "Name", Errors.ACSGuiNoDefinitionName));
            }

            if (String.IsNullOrEmpty(this.m_sGUID))
            {
                lRes.Add(new ACSErrorRecord(this, String.Empty, "GUID", Errors.ACSGuiNoDefinitionGUID));
            }

            if (String.IsNullOrEmpty(this.m_sDate))
            {
                lRes.Add(new ACSErrorRecord(this, String.Empty,
                    "CreationDate", Errors.ACSGuiNoDefinitionDate));
            }

            if (String.IsNullOrEmpty(this.m_sProductVendor))
            {
                lRes.Add(new ACSErrorRecord(this, String.Empty,
                    "ProductVendor", Errors.ACSGuiNoProductVendor));
            }

            if (String.IsNullOrEmpty(this.m_sACSFormatVersion))
            {
                lRes.Add(new ACSErrorRecord(this, String.Empty,
                    "ACSFormatVersion", Errors.ACSGuiNoFormatVersion));
            }

            if (this.m_dVerDefs.Count == 0)
            {
                lRes.Add(new ACSErrorRecord(this, String.Empty,
                    "SupportedApplicationVersions", Errors.ACSGuiNoVersionDefinitions));
            }

            if (this.m_oParentRef == null)
            {
                lRes.Add(new ACSErrorRecord(this, String.Empty,
                    "ApplicationConfigurationSetDefinitions", Errors.ACSGuiNoParent));
            }

            // A thrown error is turned into a record, so all problems are reported together. The
            // true or false result is not used here.
            try
            {
                this.ValidateConditions();
            }
            catch (InvalidDataException idEx)
            {
                lRes.Add(new ACSErrorRecord(this,
                    String.Empty, "Condition", idEx.Message));
            }

            return lRes;
        }

        #endregion // consistency checks in general

        #region several small functions to maintain ACS versions and indices and their uniqueness

        /// <summary>
        /// This function returns if the version indices are unique for all versions in this ACS definition
        /// </summary>
        /// <returns>true - all indices are unique, false - two or more versions use a same index</returns>
        public bool AreVerDefIndicesUnique()
        {
            // An empty dictionary counts as unique.
            List<int> iVerDefIndices = new List<int>();

            foreach (ACSVersionDefinition oCurrentVerDef in m_dVerDefs.Values)
            {
                if (iVerDefIndices.Contains(oCurrentVerDef.m_nVersionIndex))
                {
                    return false;
                }
                else
                {
                    iVerDefIndices.Add(oCurrentVerDef.m_nVersionIndex);
                }
            }

            return true;
        }

        /// <summary>
        /// Reset version indices within the ACS Editor for example - in case they are not consecutive and unique anymore
        /// </summary>
        public void ResetVersionIndices()
        {
            int iDummy = 0;

            // Indices run from 0 to n-1 in the order the dictionary enumerates its values.
            // Afterwards AreVerDefIndicesUnique returns true.
            foreach (ACSVersionDefinition oCurrentVersionDef in m_dVerDefs.Values)
            {
                oCurrentVersionDef.m_nVersionIndex = iDummy;
                iDummy++;
            }
        }

        /// <summary>
        /// Inspect this version definition for a named condition
        /// </summary>
        /// <param name="version">Name of the version</param>
        /// <returns>true - name is available, false - unknown name</returns>
        public bool ContainsVersion(string version)
        {
            foreach (string sCurrentKey in m_dVerDefs.Keys)
            {
                // ToLower uses the current culture. version must not be null.
                if (sCurrentKey.ToLower() == version.ToLower())
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region equality

        /// <summary>
        /// Identify the equality of two <see cref="ACSDefinition"/> instances - e.g. using GUIDs
        /// </summary>
        /// <param name="oLeftObject">left <see cref="ACSDefinition"/> object instance</param>
        /// <param name="oRightObject">right <see cref="ACSDefinition"/> object instance</param>
        /// <returns>are both objects equal</returns>
        public static bool operator ==(ACSDefinition oLeftObject, ACSDefinition oRightObject)
        {
            //suggested by Microsoft to prevent == to recursively call itself.
            object oLeft = oLeftObject;
            object oRight = oRightObject;

            // The null checks run on object references, so they do not call this operator again.
            if (oRight == null)
            {
                if (oLeft == null)
                {
                    return true;
                }
                return false;
            }

            // Two non-null instances are equal when their GUID strings match exactly, including
            // case. All other fields are ignored.
            if (oLeft == null)
            {
                return false;
            }

            //the unique GUID attribute becomes compared (e.g. when matching against a physical existing migration definition)
            return (oLeftObject.m_sGUID == oRightObject.m_sGUID);
        }

        /// <summary>
        /// Identify the non-equality of two <see cref="ACSDefinition"/> instances - e.g. using GUIDs
        /// </summary>
        /// <param name="oLeftObject">left <see cref="ACSDefinition"/> object instance</param>
        /// <param name="oRightObject">right <see cref="ACSDefinition"/> object instance</param>
        /// <returns>is any of both objects not equal</returns>
        public static bool operator !=(ACSDefinition oLeftObject, ACSDefinition oRightObject)
        {
            return !(oLeftObject == oRightObject);
        }

        /// <summary>
        /// equals function instanciates over object to <see cref="ACSDefinition"/> to enable two-step comparison
        /// </summary>
        /// <param name="obj">second input param before casting</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            #region work the given parameter

            //parameter may not be null due to >same reference< comparison behaviour (XX == null => true <=> (XX == null? == GENERAL: true == false?} => operator=(false == null?) => || (oObj == null) => false == null? && ... => false)
            if (obj == null)
                return false;

            //try casting the parameter to an object of the desired type
            ACSDefinition oThisObject = obj as ACSDefinition;

            // Any argument that is not an ACSDefinition gives false.
            if (oThisObject == null) //parameter obj is no object of desired type => ACSDefinition
            {
                if (oThisObject == this)
                {
                    return true;
                }
                return false;
            }

            #endregion

            //the unique GUID attribute becomes compared (e.g. when matching against a physical existing migration definition)
            return (this.m_sGUID == oThisObject.m_sGUID);
        }

        /// <summary>
        /// helper function for searching in object dictionaries, also used to create special type of objects for GUI comparisons
        /// </summary>
        /// <returns>the hastcode for this object instance</returns>
        public override int GetHashCode()
        {
            // The hash comes from m_sGUID, the same field that Equals compares, and a null GUID
            // gives 0. Changing the GUID of an instance changes its hash, so it must not be changed
            // while it is a key in a hashed collection.
            return (this.m_sGUID == null) ? 0 : m_sGUID.GetHashCode();
        }

        #endregion

        #region cloning

        /// <summary>
        /// Create a deep copy of this object and all its childs by value
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            ACSDefinition rDef = new ACSDefinition();
            // Every string field must be non-null here, because calling Clone on a null string
            // throws NullReferenceException.
            rDef.m_sName = (string)this.m_sName.Clone();
            rDef.m_sDate = (string)this.m_sDate.Clone();
            rDef.m_sDescription = (string)this.m_sDescription.Clone();
            rDef.m_sProductVendor = (string)this.m_sProductVendor.Clone();
            rDef.m_sACSFormatVersion = (string)this.m_sACSFormatVersion.Clone();
            rDef.m_sTimeStamp = (string)this.m_sTimeStamp.Clone();

            foreach (ACSVersionDefinition rVerDef in this.m_dVerDefs.Values)
            {
                // Copied version definitions are keyed again by each definition's own name.
                rDef.m_dVerDefs.Add(rVerDef.m_sName, (ACSVersionDefinition)rVerDef.Clone());
            }

            ACSObject rClonedAcsObject;

            foreach (ACSObject rObj in this.m_lACSObjects)
            {
                rClonedAcsObject = (ACSObject)rObj.Clone();
                // Copied objects point at the new definition, not at this instance.
                rClonedAcsObject.m_oParentRef = rDef;
                rDef.m_lACSObjects.Add(rClonedAcsObject);
            }

            return rDef;
        }

        #region explicit interface implementation - cloning

        /// <summary>
        /// Create a deep copy of this object and all its childs by value throuhg interface
        /// </summary>
        /// <returns></returns>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion explicit interface implementation - cloning

        #endregion // cloning

        #endregion
    } //class ACSDefinition
}
