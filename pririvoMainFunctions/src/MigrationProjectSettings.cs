/*
 * Holds a migration project's settings in memory and moves them to and from an XML project file.
 * LoadProjectFile reads the file into a new XmlDocument. The header parser then sets Name,
 * Description and Version, and after it the body parser fills Verbose, the ACS configurations and
 * the source and target profile settings, so the Version read first decides how source version
 * lists are ordered. SaveProjectFile builds a new XmlDocument with the same layout, always stamped
 * version 1.1, and writes it to disk. The string-to-enum readers and the node writers are paired
 * so each written value reads back as the same setting, and unknown values fall to a fixed
 * default.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using pririvo.Resources;
using pririvo.Logging;
using pririvo.CoreFunctions;
using pririvo.MainFunctions;


namespace pririvo.MainFunctions
{
    /// <summary>
    /// Loading appends to ACSConfigs and the source lists and only ever sets flags to true, so its
    /// results match the file only on a newly constructed instance; loading into a used one merges
    /// the file with what is already held.
    /// </summary>
    public class MigrationProjectSettings
    {
        #region Functions
        /// <summary>
        /// The defaults matter for loading: Version stays "1.0" when a file's header has no Version
        /// node, and the lists and property objects must exist before the parsers add to them.
        /// </summary>
        public MigrationProjectSettings()
        {
            //Initialize
            Name = String.Empty;
            Description = String.Empty;
            Version = "1.0";

            this.Verbose = false;
            this.ACSConfigs = new List<ACSMigrationConfig>();
            this.SourceProfileProperties = new SourceProfileProperties();
            this.TargetProfileProperties = new TargetProfileProperties();
            this.DataChanged = false;
            // XmlDoc is created by LoadProjectFile or SaveProjectFile; until one of them has run,
            // the public Add... writers have no document to create nodes in.
            this.XmlDoc = null;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null or empty path; if GetChildNode returns null for
        /// Header or Body, the matching parser throws ArgumentNullException as well.
        /// </summary>
        public void LoadProjectFile(string sPath)
        {
            //Check input values
            if (String.IsNullOrEmpty(sPath) == true)
                throw new ArgumentNullException("sPath");

            Logger.Log(LogSeverities.Info, LogCategories.XML, () => Information.ProjectFileLoadStart, sPath);

            //Load xml
            XmlDoc = new XmlDocument();
            // With no resolver set, external DTDs or entities named in the file are not fetched
            // while it loads.
            XmlDoc.XmlResolver = null;
            XmlDoc.Load(sPath);

            //Parse nodes
            ParseHeaderNode(XmlFunctions.GetChildNode(XmlDoc, "/ProjectFile/Header", false));
            ParseBodyNode(XmlFunctions.GetChildNode(XmlDoc, "/ProjectFile/Body", false));

            Logger.Log(LogSeverities.Info, LogCategories.XML, () => Information.ProjectFileLoadSuccess, sPath);
        }

        /// <summary>
        /// Only Version is optional; when it is absent the value already held is kept, which on a
        /// new instance is "1.0" and marks the file as the older format.
        /// </summary>
        private void ParseHeaderNode(XmlNode oHeaderNode)
        {
            if (oHeaderNode == null)
                throw new ArgumentNullException("oHeaderNode");

            Name = XmlFunctions.GetChildNodeText(oHeaderNode, "Name", false, true);
            Description = XmlFunctions.GetChildNodeText(oHeaderNode, "Description", false, true);

            //Optional due to backwards compatibility
            if (XmlFunctions.ChildNodeExists(oHeaderNode, "Version") == true)
            {
                Version = XmlFunctions.GetChildNodeText(oHeaderNode, "Version", false, false);
            }
        }

        private void ParseBodyNode(XmlNode oBodyNode)
        {
            if (oBodyNode == null)
                throw new ArgumentNullException("oBodyNode");

            // Verbose is a presence flag: the node's text is ignored, and an absent node leaves
            // the current value instead of clearing it.
            if (XmlFunctions.GetChildNode(oBodyNode, "Verbose", true) != null)
            {
                this.Verbose = true;
            }

            // The ACS path is relative to Body, matching where AddBodyNode nests ACSConfigs inside
            // ProfileMigratorApplicationSets.
            ParseACSConfigs(XmlFunctions.GetChildNodes(oBodyNode, "ProfileMigratorApplicationSets/ACSConfigs/ACSConfig", true));
            ParseSourceProfiles(XmlFunctions.GetChildNode(oBodyNode, "SourceItems", false));
            ParseTargetProfiles(XmlFunctions.GetChildNode(oBodyNode, "TargetProfiles", false));
        }

        private void ParseACSConfigs(XmlNodeList loACSConfigs)
        {
            if (loACSConfigs == null)
                throw new ArgumentNullException("loACSConfigs");

            // Each ACSConfig element becomes one ACSMigrationConfig, appended to ACSConfigs in
            // document order.
            foreach (XmlNode loACSConfig in loACSConfigs)
            {
                ACSMigrationConfig oACSConfig = new ACSMigrationConfig();
                oACSConfig.m_sACSGUID = XmlFunctions.GetChildNodeText(loACSConfig, "ACSGUID", false, false);

                //Parse src versions
                XmlNodeList loVersionNodes = XmlFunctions.GetChildNodes(loACSConfig, "SourceVersions/VersionName", false);
                foreach (XmlNode loVersionNode in loVersionNodes)
                {
                    oACSConfig.SrcVerNames.Add(XmlFunctions.GetNodeText(loVersionNode, false));
                }

                //Conditional due to backwards compatibilty
                if (this.Version == "1.0")
                {
                    oACSConfig.SrcVerNames.Reverse();
                }

                //Parse trgt version
                oACSConfig.m_sTrgtVerName = XmlFunctions.GetChildNodeText(loACSConfig, "TargetVersion/VersionName", true, false);

                // A non-empty target version name marks the target version as defined; otherwise
                // m_eTrgtVersion keeps the value the new ACSMigrationConfig started with.
                if (String.IsNullOrEmpty(oACSConfig.m_sTrgtVerName) == false)
                {
                    oACSConfig.m_eTrgtVersion = ConstAppSettings.AppVersion.defined;
                }

                //Parse trgt bitness
                oACSConfig.m_eTrgtBitness = GetBitness(XmlFunctions.GetChildNodeText(loACSConfig, "TargetBitness", false, false));

                //Add to list
                ACSConfigs.Add(oACSConfig);
            }
        }

        /// <summary>
        /// Each of the three sections is read only when its node exists, and its entries are
        /// appended to the existing SourceProfileProperties lists.
        /// </summary>
        public void ParseSourceProfiles(XmlNode oSourceProfilesNode)
        {
            if (oSourceProfilesNode == null)
                throw new ArgumentNullException("oSourceProfilesNode");

            #region Filter

            XmlNode oSourceFilterNode = XmlFunctions.GetChildNode(oSourceProfilesNode, "Filter", true);

            if (oSourceFilterNode != null)
            {
                XmlNodeList loSourceFilterNodes = XmlFunctions.GetChildNodes(oSourceFilterNode, "LDAPPath", false);

                foreach (XmlNode oSourceFilterNode1 in loSourceFilterNodes)
                {
                    SourceProfileProperties.Filter.Add(XmlFunctions.GetNodeText(oSourceFilterNode1, false));
                }
            }

            #endregion

            #region SourceItems

            // Sources holds two kinds of children: LDAPPath elements become OU items and Path
            // elements become Share items. All OUs are added before all shares, so their
            // interleaving in the file is not kept.
            XmlNode oSourcesNode = XmlFunctions.GetChildNode(oSourceProfilesNode, "Sources", true);

            if (oSourcesNode != null)
            {
                XmlNodeList loOUNodes = XmlFunctions.GetChildNodes(oSourcesNode, "LDAPPath", true);

                foreach (XmlNode oOUNode in loOUNodes)
                {
                    string sValue = XmlFunctions.GetAttributeValue(oOUNode, "UseRDSPath", true, false);

                    // A missing UseRDSPath attribute becomes empty text and so reads as false. The
                    // comparison with bool.TrueString is case-sensitive, so only "True", the form
                    // AddSourceProfiles writes, gives true, and "true" gives false.
                    if (sValue == null)
                    {
                        sValue = String.Empty;
                    }

                    //Use Bool.ToString() to cast "True" or "False", instead of NG "true" or "false"
                    SourceProfileProperties.AddSourceItem(new SourceItemWrapper(SourceItemType.OU, XmlFunctions.GetNodeText(oOUNode, false), (sValue == bool.TrueString) ? true : false));
                }

                // AddSourceItem drops any path already held, compared case-insensitively, so an OU
                // and a share with the same text cannot both be kept; the OU, added first, wins.
                XmlNodeList loShareNodes = XmlFunctions.GetChildNodes(oSourcesNode, "Path", true);

                foreach (XmlNode oShareNode in loShareNodes)
                {
                    SourceProfileProperties.AddSourceItem(new SourceItemWrapper(SourceItemType.Share, XmlFunctions.GetNodeText(oShareNode, false)));
                }
            }

            #endregion

            #region ADVariables

            XmlNode oADVariablesNode = XmlFunctions.GetChildNode(oSourceProfilesNode, "ADVariables", true);

            if (oADVariablesNode != null)
            {
                XmlNodeList oADVariablesValueNodes = XmlFunctions.GetChildNodes(oADVariablesNode, "EnvVariable", false);

                foreach (XmlNode oValuesNode in oADVariablesValueNodes)
                {
                    string sVariable = XmlFunctions.GetChildNodeText(oValuesNode, "Variable", false, false);
                    string sValue    = XmlFunctions.GetChildNodeText(oValuesNode, "Value", false, true);

                    // Variables are appended in the order found, with no check for repeated names.
                    SourceProfileProperties.ADVariables.Add(new ADVariableWrapper(sVariable, sValue));
                }
            }

            #endregion
        }
      
        /// <summary>
        /// UseSamePath, UpdateUser, TargetUPM and DoNotSetOwner are presence flags that this parser
        /// only ever sets to true and never clears.
        /// </summary>
        public void ParseTargetProfiles(XmlNode oTargetProfilesNode)
        {
            if (oTargetProfilesNode == null)
                throw new ArgumentNullException("oTargetProfilesNode");

            // Whatever text comes back, an unmatched value, null or empty included, resolves to
            // SameAsSource.
            this.TargetProfileProperties.ProfileType = GetTargetProfilesType(XmlFunctions.GetChildNodeText(oTargetProfilesNode, "Type", true, false));
            this.TargetProfileProperties.Bitness = GetBitness(XmlFunctions.GetChildNodeText(oTargetProfilesNode, "TargetBitness", false, false));
            this.TargetProfileProperties.DefaultProfilePath = XmlFunctions.GetChildNodeText(oTargetProfilesNode, "TemplateProfilePath", true, false);

            // Only the presence of TargetPathSameAsSource is read; the path text AddTargetProfiles
            // writes inside it is ignored, and TargetPath comes from its own node below.
            if (XmlFunctions.GetChildNode(oTargetProfilesNode, "TargetPathSameAsSource", true) != null)
                this.TargetProfileProperties.UseSamePath = true;

            this.TargetProfileProperties.TargetPath = XmlFunctions.GetChildNodeText(oTargetProfilesNode, "TargetPath", true, false);
            this.TargetProfileProperties.ConflictHandling = GetTargetProfilesConflictHandling(XmlFunctions.GetChildNodeText(oTargetProfilesNode, "ExistingProfileHandling", true, false));

            //Virtualization
            this.TargetProfileProperties.ProgramFilesDir = XmlFunctions.GetChildNodeText(oTargetProfilesNode, "Virtualization/ProgramFilesDir", true, false);
            this.TargetProfileProperties.ProfilesDir = XmlFunctions.GetChildNodeText(oTargetProfilesNode, "Virtualization/ProfilesDir", true, false);
            this.TargetProfileProperties.WindowsDir = XmlFunctions.GetChildNodeText(oTargetProfilesNode, "Virtualization/WindowsDir", true, false);

            if (XmlFunctions.GetChildNode(oTargetProfilesNode, "UpdateUser", true) != null)
                this.TargetProfileProperties.UpdateUser = true;

            if (XmlFunctions.GetChildNode(oTargetProfilesNode, "TargetUPM", true) != null)
                this.TargetProfileProperties.TargetUPM = true;

            if (XmlFunctions.GetChildNode(oTargetProfilesNode, "DoNotSetOwner", true) != null)
                this.TargetProfileProperties.DoNotSetOwner = true;

            this.TargetProfileProperties.PreScript = XmlFunctions.GetChildNodeText(oTargetProfilesNode, "PreScript", true, false);
            this.TargetProfileProperties.PostScript = XmlFunctions.GetChildNodeText(oTargetProfilesNode, "PostScript", true, false);
        }

        /// <summary>
        /// The default label shares the SameAsSource branch, so null, empty or unknown text all
        /// give SameAsSource; AddTargetProfilesTypeNode writes the reverse mapping.
        /// </summary>
        public ConstProfiles.ProfileType GetTargetProfilesType(string sType)
        {
            switch (sType)
            {
                default:
                case "same_as_source":
                    return ConstProfiles.ProfileType.SameAsSource;
                case "roaming":
                    return ConstProfiles.ProfileType.Roaming;
                case "local":
                    return ConstProfiles.ProfileType.Local;
            }
        }

        /// <summary>
        /// Matching is exact: "x64" gives x64, while "X64" falls to default and gives
        /// uninitialized, the same result as "Not Defined".
        /// </summary>
        public ConstCommons.Bitness GetBitness(string sBitness)
        {
            switch (sBitness)
            {
                case "x64":
                    return ConstCommons.Bitness.x64;
                case "x86":
                    return ConstCommons.Bitness.x86;
                case "Not Defined":
                    return ConstCommons.Bitness.uninitialized;
                default:
                    return ConstCommons.Bitness.uninitialized;
            }
        }

        /// <summary>
        /// Null, empty or unknown text gives Skip, the same fallback that
        /// AddTargetProfilesConflictHandlingNode uses when writing.
        /// </summary>
        public ConstProfiles.ConflictHandling GetTargetProfilesConflictHandling(string sConflictHandling)
        {
            switch (sConflictHandling)
            {
                default:
                case "skip":
                    return ConstProfiles.ConflictHandling.Skip;
                case "overwrite":
                    return ConstProfiles.ConflictHandling.Overwrite;
                case "rename":
                    return ConstProfiles.ConflictHandling.Rename;
            }
        }
        
        /// <summary>
        /// Rebuilds the whole document from the current properties and replaces XmlDoc, so any
        /// elements of a loaded file that the parsers did not read are not written back.
        /// </summary>
        public void SaveProjectFile(string sPath)
        {
            //Check input values
            if (String.IsNullOrEmpty(sPath) == true)
                throw new ArgumentNullException("sPath");

            Logger.Log(LogSeverities.Info, LogCategories.XML, () => Information.ProjectFileSaveStart, sPath);

            //Create XML document
            XmlDoc = new XmlDocument();

            // The root is appended to the document itself, which gives the ProjectFile/Header and
            // ProjectFile/Body paths that LoadProjectFile expects.
            XmlNode oRootNode = XmlFunctions.CreateAndAddNode(XmlDoc, XmlDoc, "ProjectFile", false);

            //Create and populate content
            AddHeaderNode(oRootNode);
            AddBodyNode(oRootNode);

            //Save xml to disk
            XmlDoc.Save(sPath);

            Logger.Log(LogSeverities.Info, LogCategories.XML, () => Information.ProjectFileSaveSuccess, sPath);
        }

        private void AddHeaderNode(XmlNode oRootNode)
        {
            if (oRootNode == null)
                throw new ArgumentNullException("oRootNode");

            //Create node and add as child to the xml document
            XmlNode oHeaderNode = XmlFunctions.CreateAndAddNode(XmlDoc, oRootNode, "Header", false);

            //Create and add child nodes
            XmlFunctions.CreateAndAddNode(XmlDoc, oHeaderNode, "Name", false, this.Name);
            XmlFunctions.CreateAndAddNode(XmlDoc, oHeaderNode, "Description", false, this.Description);
            // "1.1" is written whatever the Version property holds, so a file loaded as 1.0, whose
            // source versions were already reversed in memory, is saved in the newer order and is
            // not reversed again on the next load.
            XmlFunctions.CreateAndAddNode(XmlDoc, oHeaderNode, "Version", false, "1.1");
        }

        private void AddBodyNode(XmlNode oRootNode)
        {
            if (oRootNode == null)
                throw new ArgumentNullException("oRootNode");

            //Create and add child nodes
            XmlNode oBodyNode = XmlFunctions.CreateAndAddNode(XmlDoc, oRootNode, "Body", false);

            // ProfileMigratorApplicationSets is created before Verbose and so comes first in the
            // document, while its ACSConfigs content is filled in afterwards by AddACSConfigs.
            XmlNode oAppSetNode = XmlFunctions.CreateAndAddNode(XmlDoc, oBodyNode, "ProfileMigratorApplicationSets", false);

            //Verbose
            if (this.Verbose == true)
            {
                XmlFunctions.CreateAndAddNode(XmlDoc, oBodyNode, "Verbose", false);
            }

            AddACSConfigs(oAppSetNode);
            AddSourceProfiles(oBodyNode);
            AddTargetProfiles(oBodyNode);
        }

        private void AddACSConfigs(XmlNode oAppSetNode)
        {
            if (oAppSetNode == null)
                throw new ArgumentNullException("oAppSetNode");

            // ACSConfigs is written even when the list is empty, so the loader's path always finds
            // the container.
            XmlNode oACSConfigsNode = XmlFunctions.CreateAndAddNode(XmlDoc, oAppSetNode, "ACSConfigs", false);

            foreach (ACSMigrationConfig oACSConfig in ACSConfigs)
            {
                XmlNode oACSConfigNode = XmlFunctions.CreateAndAddNode(XmlDoc, oACSConfigsNode, "ACSConfig", false);

                XmlFunctions.CreateAndAddNode(XmlDoc, oACSConfigNode, "ACSGUID", false, oACSConfig.m_sACSGUID);

                XmlNode oSourceVersions = XmlFunctions.CreateAndAddNode(XmlDoc, oACSConfigNode, "SourceVersions", false);

                foreach (string sName in oACSConfig.SrcVerNames)
                {
                    XmlFunctions.CreateAndAddNode(XmlDoc, oSourceVersions, "VersionName", false, sName.ToString());
                }

                // TargetVersion is written only when a name is set, matching the loader, which
                // marks the version defined only for a non-empty name.
                if (String.IsNullOrEmpty(oACSConfig.m_sTrgtVerName) == false)
                {
                    XmlNode oTargetVersionNode = XmlFunctions.CreateAndAddNode(XmlDoc, oACSConfigNode, "TargetVersion", false);
                    XmlFunctions.CreateAndAddNode(XmlDoc, oTargetVersionNode, "VersionName", false, oACSConfig.m_sTrgtVerName);
                }

                //Add target bitness node
                AddBitnessNode(oACSConfigNode, oACSConfig.m_eTrgtBitness);
            }
        }

        /// <summary>
        /// Filter, Sources and ADVariables are each written only when non-empty, and the loader
        /// treats each as optional, so empty collections round-trip as absent nodes.
        /// </summary>
        public void AddSourceProfiles(XmlNode oBodyNode)
        {
            if (oBodyNode == null)
                throw new ArgumentNullException("oBodyNode");

            XmlNode oSourceProfilesNode = XmlFunctions.CreateAndAddNode(XmlDoc, oBodyNode, "SourceItems", false);

            #region Filter

            if (this.SourceProfileProperties.Filter.Count > 0)
            {
                XmlNode oNode = XmlFunctions.CreateAndAddNode(XmlDoc, oSourceProfilesNode, "Filter", false);

                foreach (string sName in this.SourceProfileProperties.Filter)
                {
                    XmlFunctions.CreateAndAddNode(XmlDoc, oNode, "LDAPPath", false, sName);
                }
            }

            #endregion

            #region SourceItems

            if (this.SourceProfileProperties.GetSourceItems().Count > 0)
            {
                XmlNode oSourcesNode = XmlFunctions.CreateAndAddNode(XmlDoc, oSourceProfilesNode, "Sources", false);

                // Items are written in list order, which after a load is all OUs followed by all
                // shares.
                foreach (SourceItemWrapper oOU in this.SourceProfileProperties.GetSourceItems())
                {
                    switch (oOU.ItemType)
                    {
                        case SourceItemType.OU:
                            XmlNode oNode = XmlFunctions.CreateAndAddNode(XmlDoc, oSourcesNode, "LDAPPath", false, oOU.Path);
                            // bool.ToString() gives "True" or "False", the exact casing that
                            // ParseSourceProfiles compares against.
                            XmlFunctions.AddAttribute(XmlDoc, oNode, "UseRDSPath", oOU.UseRDSPath.ToString());
                            break;
                        case SourceItemType.Share:
                            XmlFunctions.CreateAndAddNode(XmlDoc, oSourcesNode, "Path", false, oOU.Path);
                            break;
                        default:
                            // Any item type other than OU or Share throws before SaveProjectFile
                            // reaches XmlDoc.Save, so nothing is written to disk.
                            throw new ArgumentException("oItem.ItemType");
                    }
                }
            }

            #endregion

            #region ADVariables

            if (this.SourceProfileProperties.ADVariables.Count > 0)
            {
                XmlNode oADVariablesNode = XmlFunctions.CreateAndAddNode(XmlDoc, oSourceProfilesNode, "ADVariables", false);

                foreach (ADVariableWrapper oVar in SourceProfileProperties.ADVariables)
                {
                    XmlNode oValuesNode = XmlFunctions.CreateAndAddNode(XmlDoc, oADVariablesNode, "EnvVariable", false);
                    XmlFunctions.CreateAndAddNode(XmlDoc, oValuesNode, "Variable", false, oVar.Variable);
                    XmlFunctions.CreateAndAddNode(XmlDoc, oValuesNode, "Value", false, oVar.Value);
                }
            }

            #endregion
        }

        public void AddTargetProfiles(XmlNode oBodyNode)
        {
            if (oBodyNode == null)
                throw new ArgumentNullException("oBodyNode");

            // The Virtualization parent is created lazily by whichever directory is first
            // non-empty, so there is at most one, and none when all three are empty.
            XmlNode oVirtualizationNode = null;
            XmlNode oTargetProfilesNode = XmlFunctions.CreateAndAddNode(XmlDoc, oBodyNode, "TargetProfiles", false);

            AddTargetProfilesTypeNode(oTargetProfilesNode, this.TargetProfileProperties.ProfileType);
            AddBitnessNode(oTargetProfilesNode, this.TargetProfileProperties.Bitness);

            if (String.IsNullOrEmpty(this.TargetProfileProperties.DefaultProfilePath) == false)
                XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "TemplateProfilePath", false, this.TargetProfileProperties.DefaultProfilePath);

            // The node carries TargetPath as its text, but the loader only tests whether the node
            // is present.
            if (this.TargetProfileProperties.UseSamePath == true)
                XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "TargetPathSameAsSource", false, this.TargetProfileProperties.TargetPath);

            if (String.IsNullOrEmpty(this.TargetProfileProperties.TargetPath) == false)
                XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "TargetPath", false, this.TargetProfileProperties.TargetPath);

            // ExistingProfileHandling is always written, with skip as the fallback for unknown
            // values.
            AddTargetProfilesConflictHandlingNode(oTargetProfilesNode, this.TargetProfileProperties.ConflictHandling);

            if (String.IsNullOrEmpty(this.TargetProfileProperties.ProgramFilesDir) == false)
            {
                if (oVirtualizationNode == null)
                    oVirtualizationNode = XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "Virtualization", false);

                XmlFunctions.CreateAndAddNode(XmlDoc, oVirtualizationNode, "ProgramFilesDir", false, this.TargetProfileProperties.ProgramFilesDir);
            }
            if (String.IsNullOrEmpty(this.TargetProfileProperties.ProfilesDir) == false)
            {
                if (oVirtualizationNode == null)
                    oVirtualizationNode = XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "Virtualization", false);

                XmlFunctions.CreateAndAddNode(XmlDoc, oVirtualizationNode, "ProfilesDir", false, this.TargetProfileProperties.ProfilesDir);
            }
            if (String.IsNullOrEmpty(this.TargetProfileProperties.WindowsDir) == false)
            {
                if (oVirtualizationNode == null)
                    oVirtualizationNode = XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "Virtualization", false);

                XmlFunctions.CreateAndAddNode(XmlDoc, oVirtualizationNode, "WindowsDir", false, this.TargetProfileProperties.WindowsDir);
            }

            // These flags are written as empty elements only when true, matching the presence
            // checks in ParseTargetProfiles.
            if (this.TargetProfileProperties.UpdateUser == true)
                XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "UpdateUser", false);

            if (this.TargetProfileProperties.TargetUPM == true)
                XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "TargetUPM", false);

            if (this.TargetProfileProperties.DoNotSetOwner == true)
                XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "DoNotSetOwner", false);

            if (String.IsNullOrEmpty(this.TargetProfileProperties.PreScript) == false)
                XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "PreScript", false, this.TargetProfileProperties.PreScript);

            if (String.IsNullOrEmpty(this.TargetProfileProperties.PostScript) == false)
                XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "PostScript", false, this.TargetProfileProperties.PostScript);
        }

        /// <summary>
        /// Unknown enum values are written as "same_as_source", the same fallback
        /// GetTargetProfilesType applies when reading.
        /// </summary>
        public void AddTargetProfilesTypeNode(XmlNode oTargetProfilesNode, ConstProfiles.ProfileType nProfileType)
        {
            if (oTargetProfilesNode == null)
                throw new ArgumentNullException("oTargetProfilesNode");

            switch (nProfileType)
            {
                case ConstProfiles.ProfileType.SameAsSource:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "Type", false, "same_as_source");
                    break;
                case ConstProfiles.ProfileType.Local:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "Type", false, "local");
                    break;
                case ConstProfiles.ProfileType.Roaming:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "Type", false, "roaming");
                    break;
                default:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "Type", false, "same_as_source");
                    break;
            }
        }

        /// <summary>
        /// Used both for each ACS config and for TargetProfiles. uninitialized is written as "Not
        /// Defined", which GetBitness maps back to uninitialized; any other unlisted enum value is
        /// written as "x86" and so reloads as x86, not as its former value.
        /// </summary>
        public void AddBitnessNode(XmlNode oNode, ConstCommons.Bitness nBitness)
        {
            if (oNode == null)
                throw new ArgumentNullException("oNode");

            switch (nBitness)
            {
                case ConstCommons.Bitness.x64:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oNode, "TargetBitness", false, "x64");
                    break;
                case ConstCommons.Bitness.x86:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oNode, "TargetBitness", false, "x86");
                    break;
                case ConstCommons.Bitness.uninitialized:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oNode, "TargetBitness", false, "Not Defined");
                    break;
                default:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oNode, "TargetBitness", false, "x86");
                    break;
            }
        }

        public void AddTargetProfilesConflictHandlingNode(XmlNode oTargetProfilesNode, ConstProfiles.ConflictHandling nConflictHandling)
        {
            if (oTargetProfilesNode == null)
                throw new ArgumentNullException("oTargetProfilesNode");

            switch (nConflictHandling)
            {
                case ConstProfiles.ConflictHandling.Skip:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "ExistingProfileHandling", false, "skip");
                    break;
                case ConstProfiles.ConflictHandling.Overwrite:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "ExistingProfileHandling", false, "overwrite");
                    break;
                case ConstProfiles.ConflictHandling.Rename:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "ExistingProfileHandling", false, "rename");
                    break;
                default:
                    XmlFunctions.CreateAndAddNode(XmlDoc, oTargetProfilesNode, "ExistingProfileHandling", false, "skip");
                    break;
            }
        }
        #endregion

        #region Properties
        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public bool Verbose
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the version read from the file header; saving writes "1.1" instead of this value.
        /// </summary>
        public string Version
        {
            get;
            set;
        }

        //Members

        #region ACS
        public List<ACSMigrationConfig> ACSConfigs
        {
            get;
            set;
        }
        #endregion

        public SourceProfileProperties SourceProfileProperties
        {
            get;
            set;
        }

        public TargetProfileProperties TargetProfileProperties
        {
            get;
            set;
        }

        //Flags
        public bool DataChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Every Add... writer uses this as its node factory. Each load and save replaces it, so
        /// the public writers only work once a document is in place.
        /// </summary>
        private XmlDocument XmlDoc;
        #endregion
    }
}
