using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Xml;
using pririvo.CoreFunctions;
using pririvo.CustomExceptions;
using pririvo.Logging;
using pririvo.Resources;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// Helper class encapsulating all actions done to ACS collections.
    /// </summary>
    public class ACSCollection : ICloneable
    {
        /// <summary>
        /// Order matters: index 0 is the definition saved by SaveACSFile(string) and returned as
        /// the first one.
        /// </summary>
        private List<ACSDefinition> m_loACSDefinitions
        {
            get;
            set;
        }

        // list of the currently supported ACS formats
        private List<string> m_lsSupportedACSFormats
        {
            get;
            set;
        }

        // member to track data changes
        public bool m_bDataChanged
        {
            get;
            set;
        }

        private XmlDocument _xmlDocument;
        private XmlDocument xmlDocument
        {
            get
            {
                return this._xmlDocument;
            }
            set
            {
                this._xmlDocument = value;
            }
        }

        /// <summary>
        /// This method parses an ACS profile version passed as string and returns the respective
        /// enumeration value.
        /// </summary>
        /// <param name="sProfileVer">The string representing the ACS profile version.</param>
        /// <exception cref="ArgumentNullException">Thrown if the string representing the profile version is null.</exception>
        /// <returns>Returns the ACS profile version as enumeration value.</returns>
        public static ConstProfiles.ProfileVersion ConvertProfileVerString(string sProfileVer)
        {
            if (sProfileVer == null)
            {
                throw new ArgumentNullException("sProfileVer");
            }

            // The comparison ignores case, so "v2" gives V2. Any other text gives uninitialized
            // rather than an exception.
            if (sProfileVer.Equals("V1", StringComparison.CurrentCultureIgnoreCase))
            {
                return ConstProfiles.ProfileVersion.V1;
            }

            else if (sProfileVer.Equals("V2", StringComparison.CurrentCultureIgnoreCase))
            {
                return ConstProfiles.ProfileVersion.V2;
            }

            else
            {
                return ConstProfiles.ProfileVersion.uninitialized;
            }
        }

        /// <summary>
        /// This method converts an ACS profile version, modelled as enumeration vlaue, into
        /// its equivalent string value. If an invalid enumeration value is passed, ArgumentException
        /// is thrown in case of bConvertUninitialized being false, which defaults to the string value
        /// 'uninitialized'.
        /// </summary>
        /// <param name="eProfileVer">Represents the profile version as enumeration value.</param>
        /// <param name="bConvertUnitialized">If set to true, an invalid enumeration vlaue is converted
        /// into the string 'uninitialized'. Otherwise ArgumentException is thrown.</param>
        /// <returns>Returns the profile version as string.</returns>
        public static string GetProfileVerString(ConstProfiles.ProfileVersion eProfileVer, bool bConvertUnitialized)
        {
            switch (eProfileVer)
            {
                case ConstProfiles.ProfileVersion.V1: return "V1";
                case ConstProfiles.ProfileVersion.V2: return "V2";
                default:
                {
                    // Otherwise only V1 and V2 convert; every other value, uninitialized included,
                    // throws.
                    if (bConvertUnitialized)
                    {
                        return "uninitialized";
                    }

                    else
                    {
                        throw new ArgumentException("eProfileVer");
                    }
                }
            }
        }

        /// <summary>
        /// This method returns the number of the contained ACS definitions.
        /// </summary>
        /// <returns>Returns the number of the contained ACS definitions.</returns>
        public int Count()
        {
            return this.m_loACSDefinitions.Count;
        }

        /// <summary>
        /// This object implements the lock used to protect the critical members.
        /// </summary>
        private object _criticalLock = new object();

        #region constructor

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public ACSCollection()
        {
            // Clear creates the document, the definition list and the format list, so the instance
            // is usable only after it has run.
            this.Clear();
        }

        #endregion

        #region methods

        /// <summary>
        /// This method clears all data, which may have been previously stored in the ACS
        /// collection instance.
        /// </summary>
        public void Clear()
        {
            // m_bDataChanged is not reset here.
            lock (this._criticalLock)
            {
                this.xmlDocument = new XmlDocument();
                this.m_loACSDefinitions = new List<ACSDefinition>();
                this.m_lsSupportedACSFormats = new List<string>();

                // at this time, we know about two versions
                this.m_lsSupportedACSFormats.Add("1.0.0");
                // ParseHeader accepts only these exact strings. List.Contains compares ordinally,
                // so "1.0" or "1.0.0 " is refused.
                this.m_lsSupportedACSFormats.Add("1.0.1");
            }
        }

        /// <summary>
        /// This method adds an ACS defintion to the object.
        /// </summary>
        /// <param name="oACSDefinition">The ACS definition.</param>
        public void AddACSDefinition(ACSDefinition oACSDefinition)
        {
            if (oACSDefinition == null)
            {
                throw new ArgumentNullException("oACSDefinition");
            }

            // note the reference to the collection. With this, the defintion objects are able to retrieve
            // version-related information
            oACSDefinition.m_oParentRef = this;

            // check for already existing ACS defs
            if (this.m_loACSDefinitions.Contains(oACSDefinition))
            {
                // Duplicates are found by List.Contains, that is by ACSDefinition's equality. They
                // are logged and dropped, but the parent reference has already been set to this
                // collection by then.
                Logger.Log(LogSeverities.Warning, LogCategories.Migration, () => Warnings.DuplicateACSFileFound, new string[] 
                { 
                    oACSDefinition.m_sName, 
                    oACSDefinition.m_sProductVendor, 
                    oACSDefinition.m_sGUID 
                });
                return;
            }

            this.m_loACSDefinitions.Add(oACSDefinition);
        }

        /// <summary>
        /// Removes all information contained within an ACS.
        /// </summary>
        /// <param name="sGUID">The GUID that identifies the application the ACS is created for.</param>
        public void RemoveAllACSObjects(string sGUID)
        {
            // The lookup ignores case. An unknown GUID throws ObjectNotFoundException instead of
            // returning null.
            ACSDefinition oACSDefinition = this.GetACSDefinition(sGUID);

            // check for null
            if (oACSDefinition == null)
            {
                throw new ObjectNotFoundException("oACSDefinition");
            }

            oACSDefinition.RemoveAllACSObjects();
        }

        /// <summary>
        /// This method returns the requested ACS definition, which is referenced by its GUID.
        /// </summary>
        /// <param name="sGUID">The GUID, pointing to the requested ACS definition.</param>
        /// <returns>The ACS definition as object.</returns>
        public ACSDefinition GetACSDefinition(string sGUID)
        {
            // return the conern
            return this.m_loACSDefinitions.Find(delegate(ACSDefinition oACSDefinition)
            { 
                // The comparison is case-insensitive, and sGUID must not be null. Returns null
                // when no GUID matches.
                return (oACSDefinition.m_sGUID.ToUpperInvariant() == sGUID.ToUpperInvariant()); 
            });
        }

        /// <summary>
        /// This method returns the first ACS defintion in the list. If no ACS definition is available, a null
        /// reference is returned.
        /// </summary>
        public ACSDefinition FirstACSDefinition
        {
            get
            {
                if (this.m_loACSDefinitions == null || this.m_loACSDefinitions.Count == 0)
                {
                    return null;
                }

                else
                {
                    return this.m_loACSDefinitions[0];
                }
            }
        }

        /// <summary>
        /// This method returns the GUID of the first ACS defintion in the list. If no ACS definition is available, a null
        /// reference is returned.
        /// </summary>
        public string FirstACSDefinitionGUID
        {
            get
            {
                if (this.m_loACSDefinitions == null || this.m_loACSDefinitions.Count == 0)
                {
                    return null;
                }

                else
                {
                    return this.m_loACSDefinitions[0].m_sGUID;
                }
            }
        }

        /// <summary>
        /// This method loads all ACSs, which are contained in the ACS directory, which is passed
        /// as parameter.
        /// </summary>
        /// <param name="sPath">The path to the directory, containing the ACSs.</param>
        public void LoadACSFromDir(string sPath)
        {
            Logger.Log(LogSeverities.Info, LogCategories.Migration, () => Information.LoadACSFromDirStart, new string[] 
            {
                    sPath
            });

            // get all entries of the requested directory
            List<string> lsFileList = new List<string>();
            FileSystemFunctions.GetAllChildsFromDir(sPath, null, lsFileList);

            // Only names ending in ".acsx" in exactly that case are loaded, so "A.ACSX" is
            // skipped. Each entry is joined to sPath with a backslash.
            foreach (string sACSFile in lsFileList)
            {
                // process only ACS files
                if (sACSFile.EndsWith(".acsx", StringComparison.CurrentCulture))
                {
                    // Errors are logged per file and the loop continues, so one bad file does not
                    // stop the others.
                    try
                    {
                        // load the file
                        this.LoadACSFile(sPath + "\\" + sACSFile);
                    }
                    catch (Exception oException)
                    {
                        Logger.Log(LogSeverities.Error, LogCategories.FileSystem, () => Errors.ACSFileLoadError, new string[]
                        {
                            sPath + "\\" + sACSFile,
                            oException.TargetSite.ToString(),
                            oException.Message
                        });
                    }
                }
            }

            Logger.Log(LogSeverities.Info, LogCategories.Migration, () => Information.LoadACSFromDirStop, new string[] 
            {
                    sPath
            });
        }

        /// <summary>
        /// This property provides a read-only accessor.
        /// </summary>
        public ReadOnlyCollection<ACSDefinition> ACSDefinitionList
        {
            // A live read-only view: later additions show through it, and the definitions in it
            // can still be changed.
            get { return new ReadOnlyCollection<ACSDefinition>(this.m_loACSDefinitions); }
        }

        /// <summary>
        /// This method loads the ACS defintion file, which is passed as parameter.
        /// </summary>
        /// <param name="sPath">The path to the ACS defintion file.</param>
        /// <returns>An ACS definition object holding the content of the ACS file.</returns>
        public ACSDefinition LoadACSFile(string sPath)
        {
            // An empty path also raises ArgumentNullException.
            if (string.IsNullOrEmpty(sPath))
            {
                throw new ArgumentNullException("sPath");
            }

            Logger.Log(LogSeverities.Info, LogCategories.FileSystem, () => Information.ACSLoadStart, new string[] { sPath });

            ACSDefinition oACSDefinition;

            // protect the document
            lock (this._criticalLock)
            {
                // xmlDocument is one shared field that every load and save replaces, and all the
                // Add* helpers create nodes through it. XmlDocument refuses to append nodes
                // created by another document. So replacing the document, building it and saving
                // it must all happen inside one lock.
                this.xmlDocument = new XmlDocument();
                this.xmlDocument.Load(sPath);

                // the XML document should contain only one app set
                XmlNode oAppSetNode = XmlFunctions.GetChildNode(this.xmlDocument, "/ApplicationConfigurationSetDefinitions/ApplicationConfigurationSet", false);
                oACSDefinition = new ACSDefinition();
                // The stamp uses GeneralConstants.TimeStampFormat. SaveACSFile with a TimeStamp
                // string parses that same format to set the file time, so a save followed by a
                // load yields the same stamp.
                oACSDefinition.m_sTimeStamp = File.GetLastWriteTime(sPath).ToString(GeneralConstants.TimeStampFormat);

                // parse the app set
                this.ParseAppSet(oAppSetNode, oACSDefinition);

                // add the ACS defintion to our object
                this.AddACSDefinition(oACSDefinition);
            }

            Logger.Log(LogSeverities.Info, LogCategories.FileSystem, () => Information.ACSLoadSuccess, new string[] 
            { 
                        oACSDefinition.m_sName, 
                        oACSDefinition.m_sProductVendor, 
                        oACSDefinition.m_sGUID, 
                        sPath 
            });

            // The returned definition is the newly parsed object even when AddACSDefinition
            // dropped it as a duplicate. In that case it is not in this collection.
            return oACSDefinition;
        }

        /// <summary>
        /// This method adds an ACS definition as XML document to the collection.
        /// </summary>
        /// <param name="oObject">The document as generic.</param>
        public void AddACSFile(object oObject)
        {
            // cast the object into an XML document
            XmlDocument oXmlDoc = oObject as XmlDocument;

            // not an XML document -> no further action
            if (oXmlDoc == null)
            {
                // Anything that is not an XmlDocument is ignored without an exception or a log
                // entry.
                return;
            }

            // protect the document
            lock (this._criticalLock)
            {
                // Keeps a reference to the caller's document rather than a copy. Unlike
                // LoadACSFile, no timestamp is set.
                this.xmlDocument = oXmlDoc;

                // the XML document should contain only one app set
                XmlNode oAppSetNode = XmlFunctions.GetChildNode(this.xmlDocument, "/ApplicationConfigurationSetDefinitions/ApplicationConfigurationSet", false);
                ACSDefinition oACSDefinition = new ACSDefinition();

                // parse the app set
                this.ParseAppSet(oAppSetNode, oACSDefinition);

                // add the ACS defintion to our object
                this.AddACSDefinition(oACSDefinition);
            }
        }

        /// <summary>
        /// This method checks if the underlying data are consistent. In detail, we check
        /// for the following:
        /// 1. At least one condition must belong to an ACS definition.
        /// 2. All requested objects are contained within an ACS definition.
        /// </summary>
        public List<ACSErrorRecord> ValidateDefinition()
        {
            // check if we have exactly one definition set
            if (this.m_loACSDefinitions.Count == 1)
            {
                // Exactly one definition is required. Zero or several definitions yield the same
                // single no-definition record.
                return this.m_loACSDefinitions[0].CheckConsistency();
            }

            // ok, no app-set in the ACS - inject an error record
            else
            {
                return new List<ACSErrorRecord>
                {
                    new ACSErrorRecord(this, string.Empty, "ApplicationConfigurationSet", Errors.ACSGuiNoDefinition)
                };
            }
        }

        /// <summary>
        /// This method stores all loaded app set definitions in the file, which is passed as 
        /// parameter.
        /// </summary>
        /// <param name="sPath">The path to the ACS file.</param>
        public void SaveACSFile(string sPath)
        {
            if (string.IsNullOrEmpty(sPath))
            {
                throw new ArgumentNullException("sPath");
            }

            // An empty collection creates no file and logs nothing.
            if (this.m_loACSDefinitions.Count <= 0)
            {
                // nothing to do -> exit the method 
                return;
            }
            Logger.Log(LogSeverities.Info, LogCategories.FileSystem, () => Information.ACSSaveStartEx, new string[]
                {
                        this.m_loACSDefinitions[0].m_sName,
                        this.m_loACSDefinitions[0].m_sProductVendor,
                        this.m_loACSDefinitions[0].m_sGUID,
                        sPath
                });

            // protect the document
            lock (this._criticalLock)
            {
                // create document
                this.xmlDocument = new XmlDocument();

                // Create the XML declaration.
                XmlDeclaration oXmlDeclaration = this.xmlDocument.CreateXmlDeclaration("1.0", null, null);

                // Add the new node to the document.
                oXmlDeclaration.Encoding = "UTF-8";
                // Only m_loACSDefinitions[0] is written below. That gives one
                // ApplicationConfigurationSet per file, which is the form LoadACSFile reads.
                this.xmlDocument.AppendChild(oXmlDeclaration);

                // create root node
                XmlNode oRootNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, this.xmlDocument, "ApplicationConfigurationSetDefinitions", false);

                // add app sets to the root node
                this.AddAppSetsToRootNode(oRootNode, this.m_loACSDefinitions[0]);

                // save the document to the disk
                XmlWriter oWriter = null;
                // The whole document is built before XmlWriter.Create opens the target. An
                // exception while building, such as missing conditions, therefore leaves an
                // existing file untouched.
                try
                {
                    // create XML writer instance
                    XmlWriterSettings oWriterSettings = new XmlWriterSettings();
                    oWriterSettings.Indent = true;
                    oWriterSettings.IndentChars = "\t";
                    // XmlWriter.Create overwrites an existing file. The writer is closed in
                    // finally, so the file handle is released even when saving throws.
                    oWriter = XmlWriter.Create(sPath, oWriterSettings);
                    this.xmlDocument.Save(oWriter);
                }

                finally
                {
                    if (oWriter != null)
                    {
                        oWriter.Close();
                    }
                }
            }

            Logger.Log(LogSeverities.Info, LogCategories.FileSystem, () => Information.ACSSaveSuccessEx, new string[]
                {
                        this.m_loACSDefinitions[0].m_sName,
                        this.m_loACSDefinitions[0].m_sProductVendor,
                        this.m_loACSDefinitions[0].m_sGUID,
                        sPath
                });
        }

        /// <summary>
        /// This method stores the ACS defintion, belonging to the requested GUID, on the disk. A time-stamp is also
        /// set.
        /// </summary>
        /// <param name="sGUID">The GUID of the app set.</param>
        /// <param name="sPath">The path indicating where to store the ACS file.</param>
        public void SaveACSFile(string sGUID, string sPath)
        {
            // sPath is the directory here; the file name comes from the definition's GUID. The
            // lookup is case-insensitive.
            if (string.IsNullOrEmpty(sGUID))
            {
                throw new ArgumentNullException("sGUID");
            }

            if (string.IsNullOrEmpty(sPath))
            {
                throw new ArgumentNullException("sPath");
            }

            // get ACS definition
            ACSDefinition oACSDefinition = this.GetACSDefinition(sGUID);

            // set time stamp
            oACSDefinition.m_sTimeStamp = DateTime.Now.ToString();

            // invoke save
            this.SaveACSFile(oACSDefinition, sPath);
        }

        /// <summary>
        /// This method stores the provided ACS information at the requested location. Existing items are deleted
        /// before the new information is stored.
        /// </summary>
        /// <param name="GUID">The GUID of the ACS.</param>
        /// <param name="TimeStamp">The time stamp that shall be applied to the stored file.</param>
        /// <param name="Data">The ACS data, which are represented as XML document.</param>
        /// <param name="ACSPath">The path to the directory, containing the ACSs.</param>
        public void SaveACSFile(string GUID, string TimeStamp, object Data, string ACSPath)
        {
            // The file is named GUID plus ".acsx" inside ACSPath. This matches the other overload
            // and the filter in LoadACSFromDir.
            if (string.IsNullOrEmpty(ACSPath))
            {
                throw new ArgumentNullException("ACSPath");
            }
            if (string.IsNullOrEmpty(GUID))
            {
                throw new ArgumentNullException("GUID");
            }
            if (string.IsNullOrEmpty(TimeStamp))
            {
                throw new ArgumentNullException("TimeStamp");
            }
            if (Data == null)
            {
                throw new ArgumentNullException("Data");
            }

            // create the ACS path and name
            string sACSPathAndName = HelperFunctions.CombinePathAndName(ACSPath, GUID + ".acsx", "\\");

            Logger.Log(LogSeverities.Info, LogCategories.FileSystem, () => Information.ACSSaveStart, new string[] 
            {
                    GUID, sACSPathAndName
            });

            // check if the directory containing the ACSs is not present. This may happen, e.g. after an ACS directory is removed at the
            // remote location. In this case, we create the directory again.
            if (!FileSystemFunctions.DirExists(ACSPath))
            {
                // no error handling here, method will probaly fail if an error occurs and status is reported correctly
                FileSystemFunctions.CreateDir(ACSPath, true);
            }

            // if the file is present, remove the read-only attribute
            uint uiAttribs = 0;
            // The read-only attribute is cleared first, so the delete and write below do not meet
            // a read-only file. The other attributes are kept.
            if (FileSystemFunctions.FileExists(sACSPathAndName))
            {
                if (((uiAttribs = FileSystemFunctions.GetFSAttribs(sACSPathAndName)) & FileSystemAttribs.FILE_ATTR_READONLY)
                    == FileSystemAttribs.FILE_ATTR_READONLY)
                {
                    // remove the read-only attribute
                    uiAttribs &= ~FileSystemAttribs.FILE_ATTR_READONLY;
                    FileSystemFunctions.SetFSAttribs(sACSPathAndName, uiAttribs);
                }
            }

            // try to create the xml doc from the downloaded data
            // this will verify that the downloaded data is valid, and not for example a
            // proxy authentication request from the web
            ACSCollection oNewACS;
            // The data is parsed into a throwaway collection before anything is deleted, so
            // invalid data leaves the existing file and the in-memory definition as they were. The
            // throwaway collection has its own document, so this instance's document is not
            // replaced. AddACSFile returns without parsing when Data is not an XmlDocument, so
            // only XmlDocument data is checked here. On success the definition is removed from
            // this collection, then the file is deleted and rewritten. The new data is not added
            // back, so the GUID stays absent here until the file is loaded again. If the write
            // fails, the definition is already gone from memory.
            lock (this._criticalLock)
            {
                try
                {
                    oNewACS = new ACSCollection();
                    oNewACS.AddACSFile(Data);
                } 
                catch (Exception e)
                {
                    Logger.Log(LogSeverities.Warning, LogCategories.FileSystem, () => Warnings.NetACSDownloadInvalid, new string[] 
                    {
                            GUID, e.Message
                    });

                    // downloaded data is apparently invalid
                    return;
                }
            }

            // now delete the corresponding definition in the existing ACS collection list
            // (container with all ACS definitions).
            this.DeleteACSDefinition(GUID);

            // delete the file
            FileSystemFunctions.DeleteFileWrapper(sACSPathAndName, true);

            // store the file to the requested location
            FileSystemFunctions.WriteObjectToFile(sACSPathAndName, Data);

            // now try to set the timestamp of the downloaded file to the specified timestamp.
            // This does not always have to work, as some ACS files were distributed without a timestamp
            // set in the Policy file
            DateTime oTimeStamp = DateTime.Now;
            try
            {
                // The stamp must follow GeneralConstants.TimeStampFormat exactly and is read with
                // the invariant culture. An unparsable stamp leaves the file time at the current
                // time.
                oTimeStamp = DateTime.ParseExact(TimeStamp, GeneralConstants.TimeStampFormat, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            File.SetLastWriteTime(sACSPathAndName, oTimeStamp);

            Logger.Log(LogSeverities.Info, LogCategories.FileSystem, () => Information.ACSSaveSuccess, new string[] 
            {
                    GUID, sACSPathAndName
            });
        }

        /// <summary>
        /// This method stores the provided ACS-definition at the requested location.
        /// </summary>
        /// <param name="acsDefinition">The ACS defintion that shall be stored at the requested location.</param>
        /// <param name="ACSPath">The path to the directory, containing the ACSs.</param>
        public void SaveACSFile(ACSDefinition acsDefinition, string ACSPath)
        {
            if (acsDefinition == null)
            {
                throw new ArgumentNullException("acsDefinition");
            }
            if (string.IsNullOrEmpty(ACSPath))
            {
                throw new ArgumentNullException("ACSPath");
            }

            // create the ACS path and name
            string sACSPathAndName = HelperFunctions.CombinePathAndName(ACSPath, acsDefinition.m_sGUID + ".acsx", "\\");

            Logger.Log(LogSeverities.Info, LogCategories.FileSystem, () => Information.ACSSaveStartEx, new string[] 
            {
                    acsDefinition.m_sName, acsDefinition.m_sProductVendor, acsDefinition.m_sGUID, sACSPathAndName
            });

            // check if the directory containing the ACSs is not present. This may happen, e.g. after an ACS directory is removed at the
            // remote location. In this case, we create the directory again.
            if (!FileSystemFunctions.DirExists(ACSPath))
            {
                // no error handling here, method will probaly fail if an error occurs and status is reported correctly
                FileSystemFunctions.CreateDir(ACSPath, true);
            }

            // protect the document
            lock (this._criticalLock)
            {
                // create document
                this.xmlDocument = new XmlDocument();

                // Create the XML declaration.
                XmlDeclaration oXmlDeclaration = this.xmlDocument.CreateXmlDeclaration("1.0", null, null);

                // Add the new node to the document.
                oXmlDeclaration.Encoding = "UTF-8";
                this.xmlDocument.AppendChild(oXmlDeclaration);

                // create root node
                XmlNode oRootNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, this.xmlDocument, "ApplicationConfigurationSetDefinitions", false);

                // add app sets to the root node
                this.AddAppSetsToRootNode(oRootNode, acsDefinition);

                // save the document to the disk
                XmlWriter oWriter = null;
                // As in the other overload, the document is complete before the target file is
                // opened, so a build failure leaves an existing file as it was.
                try
                {
                    // create XML writer instance
                    XmlWriterSettings oWriterSettings = new XmlWriterSettings();
                    oWriterSettings.Indent = true;
                    oWriterSettings.IndentChars = "\t";
                    oWriter = XmlWriter.Create(sACSPathAndName, oWriterSettings);
                    this.xmlDocument.Save(oWriter);
                }

                finally
                {
                    if (oWriter != null)
                    {
                        oWriter.Close();
                    }
                }
            }

            Logger.Log(LogSeverities.Info, LogCategories.FileSystem, () => Information.ACSSaveSuccessEx, new string[] 
            {
                acsDefinition.m_sName, acsDefinition.m_sProductVendor, acsDefinition.m_sGUID, sACSPathAndName
            });
        }

        /// <summary>
        /// This method implements the plus operator for app set collection objects.
        /// </summary>
        /// <param name="left">The left member.</param>
        /// <param name="right">The right member.</param>
        /// <exception cref="ArgumentNullException">Thrown if any of the parameters is null.</exception>
        /// <returns>Returns an app set collection comprising all items in the master and the child collection.</returns>
        public static ACSCollection Add(ACSCollection left, ACSCollection right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            // Call the wrapper + operator
            return left + right;
        }

        /// <summary>
        /// This operator compares two ACS collections. In detail the collections are
        /// said to be equal if the graph of ACS collection definitions is identical.
        /// </summary>
        /// <param name="left">The left member.</param>
        /// <param name="right">The right member.</param>
        /// <returns>Returns true if collection graphs of both objects are identical; otherwise false.
        /// </returns>
        public static bool operator ==(ACSCollection left, ACSCollection right)
        {
            // Check if both objects are null or identical
            if (System.Object.ReferenceEquals(left, right))
            {
                // we are finish -> left and right are identical
                return true;
            }

            // Casting to object keeps these null tests from calling this operator again.
            if (((object)left == null) || ((object)right == null))
            {
                // exactly one of both objects is null, equality can be true only if both are null
                // which has been handled above
                return false;
            }

            // Two collections are equal only when they share the same list instance. A Clone or a
            // sum never equals its source, even with identical content.
            if (object.ReferenceEquals(left.m_loACSDefinitions, right.m_loACSDefinitions))
            {
                // ok, both lists are identical
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method overrides the Inquality operator.
        /// </summary>
        /// <param name="left">The left member.</param>
        /// <param name="right">The right member.</param>
        /// <returns>Returns true if objects don't share the same graph of definitions; otherwise false.</returns>
        public static bool operator !=(ACSCollection left, ACSCollection right)
        {
            return (!(left == right));
        }

        /// <summary>
        /// We have to override this method, because we overloaded the equals operator.
        /// </summary>
        /// <returns>Returns the underlying hashcode.</returns>
        public override int GetHashCode()
        {
            // Hashes the list reference, which keeps the hash consistent with the list-identity
            // equality above.
            return this.m_loACSDefinitions.GetHashCode();
        }

        /// <summary>
        /// This function compares equality of two objects, regardless of the type they
        /// are passed as. If the right side object cannot - respectively is not intended
        /// to be cast as ACS collection - returns false.
        /// </summary>
        /// <param name="obj">The right side operand cast as generic.</param>
        /// <returns>True if both objects are identical.</returns>
        public override bool Equals(object obj)
        {
            // check the obj for null
            if (obj == null)
            {
                return false;
            }

            // see if we can cast the argument as an ACS collection
            ACSCollection oACSCollection = obj as ACSCollection;

            // if not, check both references again; maybe they are nevertheless
            // equal and we'd return false, although both are null
            if (oACSCollection == null)
            {
                // no cast possible, check if 
                // both refs are null
                if (oACSCollection == this)
                {
                    return true;
                }

                // no success - objects are nevertheless not equal
                return false;
            }

            // both refs haven't the same value, which
            // computes to true (when this expr is evaluated)
            if (object.ReferenceEquals(this.m_loACSDefinitions, oACSCollection.m_loACSDefinitions))
            {
                return true;
            }

            // no success - objects are nevertheless not equal
            return false;
        }

        /// <summary>
        /// This method implements the plus operator for app set collection objects.
        /// </summary>
        /// <param name="left">The left member.</param>
        /// <param name="right">The right member.</param>
        /// <exception cref="ArgumentNullException">Thrown if any of the parameters is null.</exception>
        /// <returns>Returns an app set collection comprising all items in the master and the child collection.</returns>
        public static ACSCollection operator +(ACSCollection left, ACSCollection right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            // clone the left collection
            ACSCollection oReturnValue = (ACSCollection)left.Clone();

            // add ACS definitions from right to new collection
            foreach (ACSDefinition oACSDefinition in right.ACSDefinitionList)
            {
                // The right side's definitions are shared with the result and get the result as
                // parent. Definitions the result already contains are logged and skipped.
                oReturnValue.AddACSDefinition(oACSDefinition);
            }

            // return the result
            return oReturnValue;
        }

        /// <summary>
        /// This method deletes an App Set Definiton.
        /// </summary>
        /// <param name="sGUID">The GUID of the definition that shall be deleted.</param>
        public void DeleteACSDefinition(string sGUID)
        {
            // Removes every entry with exactly this GUID, compared ordinally. A missing GUID is
            // not an error.
            this.m_loACSDefinitions.RemoveAll(delegate(ACSDefinition o) { return (o.m_sGUID == sGUID); });
        }

        /// <summary>
        /// This method checks whether the Policy Profiles contain a definition with the requested GUID.
        /// </summary>
        /// <param name="sGUID">The GUID of the definition that shall be tested for existance.</param>
        public bool ContainsACSDefinition(string sGUID)
        {
            // Ordinal comparison; pass the lowercase GUID as stored by ParseAppSet.
            if (this.m_loACSDefinitions.Find(delegate(ACSDefinition o) { return (o.m_sGUID == sGUID); }) == null)
            {
                return false;
            }

            else
            {
                return true;
            }
        }

        /// <summary>
        /// This method parses the app set XML node and populates the ACS
        /// definition, which is passed as parameter.
        /// </summary>
        /// <param name="oAppSetNode">This node represents the app set.</param>
        /// <param name="oACSDefinition">The definition object that shall be populated by the method.</param>
        private void ParseAppSet(XmlNode oAppSetNode, ACSDefinition oACSDefinition)
        {
            if (oAppSetNode == null)
            {
                throw new ArgumentNullException("oAppSetNode");
            }

            if (oACSDefinition == null)
            {
                throw new ArgumentNullException("oACSDefinition");
            }

            // Get the name and GUID of the app set
            oACSDefinition.m_sName = XmlFunctions.GetAttributeValue(oAppSetNode, "Name", false, false);
            // GUIDs are stored lowercase. GetACSDefinition compares case-insensitively, but
            // DeleteACSDefinition and ContainsACSDefinition use ordinal ==, so their callers must
            // pass the lowercase form. Name and GUID are set before the header is parsed, so
            // header errors can name the set.
            oACSDefinition.m_sGUID = XmlFunctions.GetAttributeValue(oAppSetNode, "GUID", false, false).ToLowerInvariant();

            // parse header and body
            this.ParseHeader(XmlFunctions.GetChildNode(oAppSetNode, "Header", false), oACSDefinition);
            ParseBody(XmlFunctions.GetChildNode(oAppSetNode, "Body", false), oACSDefinition);
        }

        /// <summary>
        /// This method parses the header-node and populated the ACS definition object
        /// respectively.
        /// </summary>
        /// <param name="oHeaderNode">The header node within the given XML document.</param>
        /// <param name="oACSDefinition">The ACS definition object that shall be populated with the data in
        /// the Header node.</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        /// <exception cref="InvalidDataException">Thrown if an invalid ACS version is parsed.</exception>
        private void ParseHeader(XmlNode oHeaderNode, ACSDefinition oACSDefinition)
        {
            if (oHeaderNode == null)
            {
                throw new ArgumentNullException("oHeaderNode");
            }
            if (oACSDefinition == null)
            {
                throw new ArgumentNullException("oACSDefinition");
            }

            string verstring = XmlFunctions.GetChildNodeText(oHeaderNode, "ACSFormatVersion", false, false);
            // The format version is checked before any other header field is read. The message
            // lists the accepted formats joined by ", ", for example "1.0.0, 1.0.1".
            if (!m_lsSupportedACSFormats.Contains(verstring))
            {
                string versupport = String.Empty;

                foreach (string ver in m_lsSupportedACSFormats)
                {
                    if (String.IsNullOrEmpty(versupport))
                    {
                        versupport = ver;
                    }
                    else
                    {
                        versupport = versupport + ", " + ver;
                    }
                } //for

                throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSUnsupportedFileFormat, verstring, versupport));

            }   //verstring not supported

            oACSDefinition.m_sDescription = XmlFunctions.GetChildNodeText(oHeaderNode, "Description", true, true);
            oACSDefinition.m_sDate = XmlFunctions.GetChildNodeText(oHeaderNode, "CreationDate", false, false);
            oACSDefinition.m_sACSFormatVersion = XmlFunctions.GetChildNodeText(oHeaderNode, "ACSFormatVersion", false, false);
            oACSDefinition.m_sProductVendor = XmlFunctions.GetChildNodeText(oHeaderNode, "ProductVendor", false, false);

            // get all the version nodes
            XmlNodeList oVersionList = XmlFunctions.GetChildNodes(oHeaderNode, "SupportedApplicationVersions/Version", false);

            foreach (XmlNode oVersionNode in oVersionList)
            {
                ParseVersionData(oVersionNode, oACSDefinition);
            }

            // multiple versions are defined in the ACS. if more than one version
            // is defined, we need also at least one condition that applies to that version 
            foreach (KeyValuePair<string, ACSVersionDefinition> oVerDefPair in oACSDefinition.m_dVerDefs)
            {
                // The count does not change inside the loop. With a single version definition, no
                // condition is required at all.
                if (oACSDefinition.m_dVerDefs.Count > 1)
                {
                    // note, this test is not perfect - if one ver def out of three features
                    // a condition, the other two versions with an empty condition (all imply 
                    // version n is selected) are not identifed as faults
                    if (oVerDefPair.Value.m_lConditions.Count == 0)
                    {
                        throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSConditionsMissing, oACSDefinition.m_sName));
                    }
                }
            }

            // check if the version indices are unique within the ACS
            if (!oACSDefinition.AreVerDefIndicesUnique())
            {
                // Uniqueness is tested before ResetVersionIndices, so it sees the indices as they
                // were read from the file.
                throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSVersionIndicesNotUnique, oACSDefinition.m_sName));
            }

            // reset the version indices to a defined value
            oACSDefinition.ResetVersionIndices();

            // validate the conditions, converting them if necessary
            oACSDefinition.ValidateConditions();
        }

        /// <summary>
        /// This method parses the version data of an ACS item.
        /// </summary>
        /// <param name="oVersionNode">The version node of the ACS.</param>
        /// <param name="oACSDefinition">The ACS definition item that receives the version defintions.</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        /// <exception cref="InvalidDataException">Thrown if a version index is invalid.</exception>
        private static void ParseVersionData(XmlNode oVersionNode, ACSDefinition oACSDefinition)
        {
            if (oVersionNode == null)
            {
                throw new ArgumentNullException("oVersionNode");
            }
            if (oACSDefinition == null)
            {
                throw new ArgumentNullException("oACSDefinition");
            }

            List<string> loConditions = new List<string>();

            ACSVersionDefinition oVersionDefinition = new ACSVersionDefinition();
            oVersionDefinition.m_sName = XmlFunctions.GetAttributeValue(oVersionNode, "Name", false, false);
            // VersionIndex is parsed with en-US rules, matching how AddSupportedAppVersions writes
            // it. Non-numeric text throws FormatException, and text beyond the int range throws
            // OverflowException. Negative values are refused below.
            oVersionDefinition.m_nVersionIndex = int.Parse(XmlFunctions.GetChildNodeText(oVersionNode, "VersionIndex", false, false), CultureInfo.GetCultureInfo("en-US"));

            if (oVersionDefinition.m_nVersionIndex < 0)
            {
                throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSVersionIndexInvalid, oVersionDefinition.m_nVersionIndex, oVersionDefinition.m_sName, oACSDefinition.m_sName));
            }

            oVersionDefinition.m_sDescription = XmlFunctions.GetChildNodeText(oVersionNode, "Description", true, true);

            // get all the condition nodes
            XmlNodeList oConditionList = XmlFunctions.GetChildNodes(oVersionNode, "Condition", true);
            string COND;
            foreach (XmlNode oConditionNode in oConditionList)
            {
                COND = XmlFunctions.GetNodeText(oConditionNode, false);

                if (!CommonFunctions.IsValidCondition(COND))
                {
                    throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSConditionInvalid, COND, oVersionDefinition.m_sName, oACSDefinition.m_sName));
                }

                // Conditions are collected locally and attached only after all of them are valid.
                // A failing condition therefore leaves no version definition added.
                loConditions.Add(COND);
            }

            oVersionDefinition.m_lConditions = loConditions;
            oACSDefinition.AddVersionDefinition(oVersionDefinition, true);
        }

        /// <summary>
        /// This method parses the body node of the given ACS XML doc.
        /// </summary>
        /// <param name="oBodyNode">The body node.</param>
        /// <param name="oACSDefinition">The ACS definiton that shall be populated.</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        private static void ParseBody(XmlNode oBodyNode, ACSDefinition oACSDefinition)
        {
            if (oBodyNode == null)
            {
                throw new ArgumentNullException("oBodyNode");
            }
            if (oACSDefinition == null)
            {
                throw new ArgumentNullException("oACSDefinition");
            }

            XmlNodeList oObjectList = XmlFunctions.GetChildNodes(oBodyNode, "Object", true);

            foreach (XmlNode oObjectNode in oObjectList)
            {
                ParseObject(oObjectNode, oACSDefinition);
            }
        }

        /// <summary>
        /// This method parses an object node and integrates the content into the ACS definition.
        /// </summary>
        /// <param name="oObjectNode">The object XML element.</param>
        /// <param name="oACSDefinition">The ACS defintion that shall be populated.</param>
        private static void ParseObject(XmlNode oObjectNode, ACSDefinition oACSDefinition)
        {
            if (oObjectNode == null)
            {
                throw new ArgumentNullException("oObjectNode");
            }
            if (oACSDefinition == null)
            {
                throw new ArgumentNullException("oACSDefinition");
            }

            string sACSElementType = string.Empty;
            ACSObject oACSElement = null;

            // process XML file until iteration fails. Note, that the re-usage of sACSElementType imposes
            // specifies some rules
            // 1) the item must not be of type Wallpaper as we cannot handle them
            // 2) only one type is allowed per loop (just aggregate many of the same types that refer either to 
            //    different name spaces (registry versus file system) or different platforms (32 versus 64 bit).
            // further: Virtualization rules are identified by their GUID, which is unambigous for a specific rule 
            // and independent from the version - this gives the possibilty to combine the version data of both 
            // represenation in one rule and thus, for example address 32 and 64 bit rules in one rule - they share the
            // same GUID in this case
            foreach (XmlNode oVersionNode in XmlFunctions.GetChildNodes(oObjectNode, "Version", true))
            {
                // The first Version node fixes the object type. Every later Version node must
                // carry the same Type string, compared ordinally and so case-sensitively.
                if (oACSElement == null)
                {
                    switch (XmlFunctions.GetAttributeValue(oVersionNode, "Type", false, false))
                    {
                        // process directories
                        case "Directory":
                            {
                                oACSElement = new ACSDirectoryObject();
                                break;
                            }

                        // process files
                        case "File":
                            {
                                oACSElement = new ACSFileObject();
                                break;
                            }

                        // process registry keys
                        case "RegistryKey":
                            {
                                oACSElement = new ACSRegistryKeyObject();
                                break;
                            }

                        // process registry values
                        case "RegistryValue":
                            {
                                oACSElement = new ACSRegistryValueObject();
                                break;
                            }

                        // process wallpapers
                        case "Wallpaper":
                            {
                                // wallpaper items are not supported; log a message
                                Logger.Log(LogSeverities.Warning, LogCategories.FileSystem, () => Errors.ACSWallpaperNotImplemented, new string[] 
                                {
                                        XmlFunctions.GetDocumentLocationFromNode(oObjectNode)
                                });

                                return;
                            }

                        // An element we don't know. Better stop here, than continuing, as a corrupt
                        // structure might have been created in the memory.
                        default:
                            {
                                // Any unknown Type aborts parsing of the whole file.
                                // LoadACSFromDir logs such a file and moves on to the next one.
                                throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSUnknownObjType));
                            }
                    }   // switch

                    // Name, GUID and NoVirtualization come from the Object element and are set
                    // once, on the first Version node. Later Version nodes only add version data.
                    // The GUID is stored lowercase, as for app sets.
                    oACSElement.m_bNoVirtualization = XmlFunctions.ChildNodeExists(oObjectNode, "NoVirtualization");
                    sACSElementType = XmlFunctions.GetAttributeValue(oVersionNode, "Type", false, false);
                    oACSElement.m_sName = XmlFunctions.GetAttributeValue(oObjectNode, "Name", false, false);
                    oACSElement.m_sGUID = XmlFunctions.GetAttributeValue(oObjectNode, "GUID", false, false).ToLowerInvariant();
                }

                // the name spaces (registry folder or file system) as well as the platform (32 resp 64 bit) may not be mixed
                else if (string.Compare(sACSElementType, XmlFunctions.GetAttributeValue(oVersionNode, "Type", false, false), StringComparison.Ordinal) != 0)
                {
                    throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSConflictingObjectTypes));
                }

                // process Virtualization rule
                // 1) check ACS-entry type
                if (oACSElement.GetType() == typeof(ACSDirectoryObject))
                {
                    // process collected information
                    ParseDirectoryVersionData(oVersionNode, (ACSDirectoryObject)oACSElement);
                }

                else if (oACSElement.GetType() == typeof(ACSFileObject))
                {
                    // process collected information
                    ParseFileVersionData(oVersionNode, (ACSFileObject)oACSElement);
                }

                else if (oACSElement.GetType() == typeof(ACSRegistryKeyObject))
                {
                    // process collected information
                    ParseRegKeyVersionData(oVersionNode, (ACSRegistryKeyObject)oACSElement);
                }

                else if (oACSElement.GetType() == typeof(ACSRegistryValueObject))
                {
                    // process collected information
                    ParseRegValueVersionData(oVersionNode, (ACSRegistryValueObject)oACSElement);
                }

                else
                {
                    // An element we don't know. Better stop here, than continuing, as a corrupt
                    // structure might have been created in the memory.
                    throw new InvalidDataException(Errors.ACSUnknownObjType);
                }
            }   // version data for a specific rule

            // invoke add to ACS definition
            oACSDefinition.AddACSObject(oACSElement);
        }

        /// <summary>
        /// This method parses the directory version data.
        /// </summary>
        /// <param name="oDirectoryVersionNode">The version node, holding the information.</param>
        /// <param name="oDirectory">The ACS element that is populated with the parsed information.</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        private static void ParseDirectoryVersionData(XmlNode oDirectoryVersionNode, ACSDirectoryObject oDirectory)
        {
            if (oDirectoryVersionNode == null)
            {
                throw new ArgumentNullException("oDirectoryVersionNode");
            }
            if ((object)oDirectory == null)
            {
                throw new ArgumentNullException("oDirectory");
            }

            // local variables
            string sParent, sName;
            bool bRecurse = false;
            InclExclWrapper oInclExcl = new InclExclWrapper();
            ACSContainerVersionData oAppliedVersion;

            // get "AppliesTo"-Nodes
            XmlNodeList oAppliedToList = XmlFunctions.GetChildNodes(oDirectoryVersionNode, "AppliesTo", false);

            sParent = XmlFunctions.GetChildNodeText(oDirectoryVersionNode, "Parent", false, true);
            sName = XmlFunctions.GetChildNodeText(oDirectoryVersionNode, "Name", false, false);
            bRecurse = XmlFunctions.ChildNodeExists(oDirectoryVersionNode, "Recurse");

            // gather information from the Include/Exclude nodes
            XmlNode oIn_ExNode = XmlFunctions.GetChildNode(oDirectoryVersionNode, "Exclude", true);
            // Only an Exclude list is read at this level, so the container version data never
            // holds a top-level Include list.
            if (oIn_ExNode != null)
            {
                // The exclusions get this entry's parent and name as their display path.
                string sParentDisplayName = HelperFunctions.CombinePathAndName(sParent, sName, "\\");
                GetInclusionsOrExclusions(oIn_ExNode, oInclExcl, sParentDisplayName, FileRegTypes.FileSystemDirectory);
            }

            // create the version
            oAppliedVersion = new ACSContainerVersionData();
            oAppliedVersion.m_sName = sName;
            oAppliedVersion.m_sParent = sParent;
            oAppliedVersion.m_bRecurse = bRecurse;
            oAppliedVersion.SetExcludes(oInclExcl);

            // iterate through the nodes and add the version of the application
            foreach (XmlNode oAppliedToNode in oAppliedToList)
            {
                // Each AppliesTo contributes one AppVersion. AddAppliesToNodes writes them back in
                // the same shape.
                oAppliedVersion.m_lAppliedVersion.Add(new AppliedVersionData(XmlFunctions.GetChildNodeText(oAppliedToNode, "AppVersion", false, false)));
            }   // applies to nodes

            // add the version data to the Virtualization rule
            oDirectory.AddVersionData(oAppliedVersion);
        }

        /// <summary>
        /// This method parses a file-version node of the ACS XML document.
        /// </summary>
        /// <param name="oFileVersionNode">The version node, holding the information.</param>
        /// <param name="oFile">The ACS element that is populated with the parsed information.</param>
        private static void ParseFileVersionData(XmlNode oFileVersionNode, ACSFileObject oFile)
        {
            if (oFileVersionNode == null)
            {
                throw new ArgumentNullException("oFileVersionNode");
            }
            if ((object)oFile == null)
            {
                throw new ArgumentNullException("oFile");
            }

            // local variables
            string sParent;
            string sName;
            ACSFileVersionData oAppliedVersion;

            // get "AppliesTo"-Nodes
            XmlNodeList oAppliedToList = XmlFunctions.GetChildNodes(oFileVersionNode, "AppliesTo", false);

            sParent = XmlFunctions.GetChildNodeText(oFileVersionNode, "Parent", false, true);
            sName = XmlFunctions.GetChildNodeText(oFileVersionNode, "Name", false, false);

            // create the version
            oAppliedVersion = new ACSFileVersionData();
            oAppliedVersion.m_sName = sName;
            oAppliedVersion.m_sParent = sParent;

            // iterate through the nodes and add the version of the application
            foreach (XmlNode oAppliedToNode in oAppliedToList)
            {
                oAppliedVersion.m_lAppliedVersion.Add(new AppliedVersionData(XmlFunctions.GetChildNodeText(oAppliedToNode, "AppVersion", false, false)));
            }   // applies to nodes

            // add the version data to the Virtualization rule
            oFile.AddVersionData(oAppliedVersion);
        }

        /// <summary>
        /// This method parses the registry-key version data.
        /// </summary>
        /// <param name="oRegKeyVersionNode">The version node, holding the information.</param>
        /// <param name="oRegKey">The ACS element - registry key - that is populated with the parsed information.</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        private static void ParseRegKeyVersionData(XmlNode oRegKeyVersionNode, ACSRegistryKeyObject oRegKey)
        {
            if (oRegKeyVersionNode == null)
            {
                throw new ArgumentNullException("oRegKeyVersionNode");
            }
            if ((object)oRegKey == null)
            {
                throw new ArgumentNullException("oRegKey");
            }

            // local variables
            string sParent;
            string sName;
            bool bRecurse = false;
            CreationFlags nCreationFlag = CreationFlags.CopyWhenPresentInSource;
            InclExclWrapper oInclExcl = new InclExclWrapper();
            ACSContainerVersionData oAppliedVersion;

            // get "AppliesTo"-Nodes
            XmlNodeList oAppliedToList = XmlFunctions.GetChildNodes(oRegKeyVersionNode, "AppliesTo", false);

            sParent = XmlFunctions.GetChildNodeText(oRegKeyVersionNode, "Parent", false, true);
            sName = XmlFunctions.GetChildNodeText(oRegKeyVersionNode, "Name", false, false);
            bRecurse = XmlFunctions.ChildNodeExists(oRegKeyVersionNode, "Recurse");

            if (XmlFunctions.ChildNodeExists(oRegKeyVersionNode, "CreateAlways"))
            {
                // When both flags are present, CreateAlways wins. The writer emits only the
                // non-default flag.
                nCreationFlag = CreationFlags.CreateAlways;
            }

            else if (XmlFunctions.ChildNodeExists(oRegKeyVersionNode, "CreateWhenNotInSource"))
            {
                nCreationFlag = CreationFlags.CreateWhenNotInSource;
            }

            // gather information from the Include/Exclude nodes
            XmlNode oIn_ExNode = XmlFunctions.GetChildNode(oRegKeyVersionNode, "Exclude", true);
            if (oIn_ExNode != null)
            {
                string sParentDisplayName = HelperFunctions.CombinePathAndName(sParent, sName, "\\");
                GetInclusionsOrExclusions(oIn_ExNode, oInclExcl, sParentDisplayName, FileRegTypes.RegistryKey);
            }

            // create the version
            oAppliedVersion = new ACSContainerVersionData();
            oAppliedVersion.m_sName = sName;
            oAppliedVersion.m_sParent = sParent;
            oAppliedVersion.m_bRecurse = bRecurse;
            oAppliedVersion.m_nCreationFlag = nCreationFlag;
            oAppliedVersion.SetExcludes(oInclExcl);

            // iterate through the nodes and add the version of the application
            foreach (XmlNode oAppliedToNode in oAppliedToList)
            {
                oAppliedVersion.m_lAppliedVersion.Add(new AppliedVersionData(XmlFunctions.GetChildNodeText(oAppliedToNode, "AppVersion", false, false)));
            }   // applies to nodes

            // add the version data to the Virtualization rule
            oRegKey.AddVersionData(oAppliedVersion);
        }

        /// <summary>
        /// This method parses the registry-value version data.
        /// </summary>
        /// <param name="oRegValueVersionNode">The version node, holding the information.</param>
        /// <param name="oRegValue">The ACS element - registry value - that is populated with the parsed information.</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        private static void ParseRegValueVersionData(XmlNode oRegValueVersionNode, ACSRegistryValueObject oRegValue)
        {
            if (oRegValueVersionNode == null)
            {
                throw new ArgumentNullException("oRegValueVersionNode");
            }
            if ((object)oRegValue == null)
            {
                throw new ArgumentNullException("oRegValue");
            }

            // local variables   
            string sParent;
            string sName;
            string sData;
            string sValType;
            string sVerString;
            CreationFlags nCreationFlag = CreationFlags.CopyWhenPresentInSource;
            int nPos = 0;
            int nLength = 0;
            int nValMappedToZero = 0;
            // These defaults mirror what AddRegValueVersionData leaves out: position 0, length 0,
            // mapped-to-zero 0, mapped-to-one 1, bytes-to-copy 0. A value equal to its default is
            // not written back. For example, an explicit <Length>0</Length> disappears on save but
            // reads back as the same 0.
            int nValMappedToOne = 1;
            int nNumOfBytesToCopy = 0;
            bool bSingleBit = false;
            RegValueType nValType = RegValueType.ACSUnspecified;
            ACSRegistryValueVersionData oAppliedVersion;

            //---------------------------
            // first, parse the node
            //---------------------------

            // get "AppliesTo"-Nodes
            XmlNodeList oAppliedToList = XmlFunctions.GetChildNodes(oRegValueVersionNode, "AppliesTo", false);

            sParent = XmlFunctions.GetChildNodeText(oRegValueVersionNode, "Parent", false, true);
            sName = XmlFunctions.GetChildNodeText(oRegValueVersionNode, "Name", false, true);
            sValType = XmlFunctions.GetChildNodeText(oRegValueVersionNode, "Type", true, false);

            switch (sValType)
            {
                case "REG_SZ":
                    {
                        nValType = RegValueType.ACSRegSZ;
                        break;
                    }

                case "REG_BINARY":
                    {
                        nValType = RegValueType.ACSRegBinary;
                        break;
                    }

                case "REG_EXPAND_SZ":
                    {
                        nValType = RegValueType.ACSRegExpandSZ;
                        break;
                    }

                case "REG_DWORD":
                    {
                        nValType = RegValueType.ACSRegDword;
                        break;
                    }

                case "REG_QWORD":
                    {
                        nValType = RegValueType.ACSRegQword;
                        break;
                    }

                case "REG_MULTI_SZ":
                    {
                        nValType = RegValueType.ACSRegMultiSZ;
                        break;
                    }

                // An empty Type gives ACSUnspecified. The writer has no case for that value, so no
                // Type element is written back.
                case "":
                    {
                        break;
                    }

                // an invalid type
                default:
                    {
                        // Type names are matched case-sensitively. They must equal the strings
                        // written by AddRegValueVersionData.
                        throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.AcsInvalidRegValueType, XmlFunctions.GetNodePath(oRegValueVersionNode) + "/Type"));
                    }
            }   // switch

            // check creation flag
            if (XmlFunctions.ChildNodeExists(oRegValueVersionNode, "CreateAlways"))
            {
                // When both flags are present, CreateAlways wins. With neither, the flag stays
                // CopyWhenPresentInSource.
                nCreationFlag = CreationFlags.CreateAlways;
            }

            else if (XmlFunctions.ChildNodeExists(oRegValueVersionNode, "CreateWhenNotInSource"))
            {
                nCreationFlag = CreationFlags.CreateWhenNotInSource;
            }

            // further (optional) parameters
            if (XmlFunctions.ChildNodeExists(oRegValueVersionNode, "Position"))
            {
                // Position is read as hexadecimal without a "0x" prefix, because
                // NumberStyles.HexNumber does not accept one. "1F" parses to 31, and
                // AddRegValueVersionData writes 31 back as "1F" with "{0:X}". Eight hex digits
                // with the top bit set wrap to a negative int: "FFFFFFFF" parses to -1 and is
                // refused by the check below.
                nPos = int.Parse(XmlFunctions.GetChildNodeText(oRegValueVersionNode, "Position", true, false), System.Globalization.NumberStyles.HexNumber);
                if (nPos < 0)
                {
                    throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSPositionInvalid, oRegValue.m_sName, sParent));
                }

                sVerString = XmlFunctions.GetAttributeValue(XmlFunctions.GetChildNode(oRegValueVersionNode, "Position", false), "SingleBit", true, false);
                // Any casing of "true" sets the flag. Any other value, or a missing attribute,
                // leaves it false.
                if (String.Compare(sVerString, "true", true) == 0)
                {
                    // set the 'SingleBit' flag
                    bSingleBit = true;
                }
            }

            if (XmlFunctions.ChildNodeExists(oRegValueVersionNode, "Length"))
            {
                nLength = int.Parse(XmlFunctions.GetChildNodeText(oRegValueVersionNode, "Length", true, false), CultureInfo.GetCultureInfo("en-US"));
                if (nLength < 0)
                {
                    throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSLengthInvalid, oRegValue.m_sName, sParent));
                }
            }

            if (XmlFunctions.ChildNodeExists(oRegValueVersionNode, "ValueMappedToZero"))
            {
                nValMappedToZero = int.Parse(XmlFunctions.GetChildNodeText(oRegValueVersionNode, "ValueMappedToZero", true, false), CultureInfo.GetCultureInfo("en-US"));
                if (nValMappedToZero < 0)
                {
                    throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSValueMappedToZeroInvalid, oRegValue.m_sName, sParent));
                }
            }

            if (XmlFunctions.ChildNodeExists(oRegValueVersionNode, "ValueMappedToOne"))
            {
                nValMappedToOne = int.Parse(XmlFunctions.GetChildNodeText(oRegValueVersionNode, "ValueMappedToOne", true, false), CultureInfo.GetCultureInfo("en-US"));
                if (nValMappedToOne < 0)
                {
                    throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSValueMappedToOneInvalid, oRegValue.m_sName, sParent));
                }
            }

            if (XmlFunctions.ChildNodeExists(oRegValueVersionNode, "NumOfBytesToCopy"))
            {
                nNumOfBytesToCopy = int.Parse(XmlFunctions.GetChildNodeText(oRegValueVersionNode, "NumOfBytesToCopy", true, false), CultureInfo.GetCultureInfo("en-US"));
                // NumOfBytesToCopy must be at least 1 when present. When absent it stays 0, which
                // the writer also treats as absent.
                if (nNumOfBytesToCopy <= 0)
                {
                    throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSNumOfBytesToCopyInvalid, oRegValue.m_sName, sParent));
                }
            }

            // get and set data
            sData = XmlFunctions.GetChildNodeText(oRegValueVersionNode, "Data", true, false);

            // create the version
            oAppliedVersion = new ACSRegistryValueVersionData();
            oAppliedVersion.m_sName = sName;
            oAppliedVersion.m_sParent = sParent;
            oAppliedVersion.m_nValueType = nValType;
            oAppliedVersion.m_nCreationFlag = nCreationFlag;
            oAppliedVersion.m_nPosition = nPos;
            oAppliedVersion.m_bSingleBit = bSingleBit;
            oAppliedVersion.m_nLength = nLength;
            oAppliedVersion.m_nValueMappedToZero = nValMappedToZero;
            oAppliedVersion.m_nValueMappedToOne = nValMappedToOne;
            oAppliedVersion.m_nNumOfBytesToCopy = nNumOfBytesToCopy;
            oAppliedVersion.m_sData = sData;

            // iterate through the nodes and add the version of the application
            foreach (XmlNode oAppliedToNode in oAppliedToList)
            {
                oAppliedVersion.m_lAppliedVersion.Add(new AppliedVersionData(XmlFunctions.GetChildNodeText(oAppliedToNode, "AppVersion", false, false)));
            }   // applies to nodes

            // add the version data to the Virtualization rule
            oRegValue.AddVersionData(oAppliedVersion);
        }

        /// <summary>
        /// This method returns a container comprising the inclusion and exclusion objects belonging to the
        /// provided Include/Exclude node. The use of the template-container types is slightly awkward 
        /// and also error prone, because the caller has to specify correct types when defining an inst.
        /// of this container.
        /// </summary>
        /// <param name="oInExNode">The Include/Exclude node.</param>
        /// <param name="oInExEntries">The wrapper receiving the inclusions/exclusions.</param>
        /// <param name="sParentDisplayName">The full path name of the parent item - containers and subsequent
        /// inclusions/exclusions are separated by backslashes.</param>
        /// <param name="eObjType">The type of the parent object.</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        /// <exception cref="InvalidDataException">Thrown if an invalid ACS structure is found.</exception>
        private static void GetInclusionsOrExclusions(XmlNode oInExNode, InclExclWrapper oInExEntries, string sParentDisplayName, FileRegTypes eObjType)
        {
            if (oInExNode == null)
            {
                throw new ArgumentNullException("oInExNode");
            }
            if (oInExEntries == null)
            {
                throw new ArgumentNullException("oInExEntries");
            }

            // first, check if we really get an 'Exclude' node
            if (oInExNode.Name == "Include")
            {
                // Callers pass the node they looked up as "Exclude", and a top-level Include list
                // is refused here.
                throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSInvalidInExStart));
            }

            // second, define the container. As this lists the container itself as
            // to-be-excluded item, the status is also set to false (exclude)
            oInExEntries.m_bInclude = false;

            // Third, process contained container nodes
            foreach (XmlNode oChildContainer in XmlFunctions.GetChildNodes(oInExNode, "Container", true))
            {
                // Top-level entries are always exclusions. Both the wrapper flag and each entry's
                // flag are forced to false, whatever GetInExData built from bInclude.
                InclExclEntry oInExChild = GetInExData(oChildContainer, false, sParentDisplayName, eObjType, true);

                // inclusions/exclusions are added in a recursive manner, as we would run otherwise
                // into the situation that an element shall be both a container as well as an object,
                // which is definetely not what we want to support.
                oInExChild.m_bInclude = false;
                oInExEntries.AddInclExclEntry(oInExChild);
            }

            // finally, process contained object nodes
            foreach (XmlNode oChildObject in XmlFunctions.GetChildNodes(oInExNode, "Object", true))
            {
                // Objects under a directory become files, and objects under a registry key become
                // registry values.
                InclExclEntry oInExChild = GetInExData(oChildObject, false, sParentDisplayName, ((eObjType == FileRegTypes.FileSystemDirectory) ? FileRegTypes.FileSystemFile : FileRegTypes.RegistryValue), false);

                // inclusions/exclusions are added in a recursive manner, as we would run otherwise
                // into the situation that an element shall be both a container as well as an object,
                // which is definetely not what we want to support.
                oInExChild.m_bInclude = false;
                oInExEntries.AddInclExclEntry(oInExChild);
            }
        }

        /// <summary>
        /// This method retrieves the inclusion or exclusion object information, creates it and passes it back to caller.
        /// </summary>
        /// <param name="oInExDataNode">A node representing an application floor or an application entities.</param>
        /// <param name="bInclude">Flag indicating whether the object shall be included or excluded.</param>
        /// <param name="sParentDisplayName">The full path name of the parent item - containers and subsequent
        /// inclusions/exclusions are separated by backslashes.</param>
        /// <param name="eObjType">The type of the object.</param>
        /// <param name="bContainer">If true, we have a container (subdirectory or registry key), else
        /// an object (file or registry value).</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        /// <exception cref="InvalidDataException">Thrown if an invalid ACS structure is found.</exception>
        private static InclExclEntry GetInExData(XmlNode oInExDataNode, bool bInclude, string sParentDisplayName, FileRegTypes eObjType, bool bContainer)
        {
            if (oInExDataNode == null)
            {
                throw new ArgumentNullException("oInExDataNode");
            }

            if (sParentDisplayName == null)
            {
                throw new ArgumentNullException("sParentDisplayName");
            }

            // local variables
            string sParent, sName;
            bool bRecurse = false;
            FileRegTypes eEntryType = FileRegTypes.None;

            // Maps the caller's type onto the entry flags. Directory is tested first, then file,
            // then registry key, so a value with several bits set is classed by the first match in
            // that order. Anything else becomes a registry value.
            if ((eObjType & FileRegTypes.FileSystemDirectory) == FileRegTypes.FileSystemDirectory)
            {
                eEntryType = FileRegTypes.Recursive | FileRegTypes.FileSystemDirectory | FileRegTypes.FileSystem;
            }

            else if ((eObjType & FileRegTypes.FileSystemFile) == FileRegTypes.FileSystemFile)
            {
                eEntryType = FileRegTypes.FileSystemFile | FileRegTypes.FileSystem;
            }

            else if ((eObjType & FileRegTypes.RegistryKey) == FileRegTypes.RegistryKey)
            {
                eEntryType = FileRegTypes.Recursive | FileRegTypes.RegistryKey | FileRegTypes.Registry;
            }

            else
            {
                eEntryType = FileRegTypes.RegistryValue | FileRegTypes.Registry;
            }

            sParent = XmlFunctions.GetChildNodeText(oInExDataNode, "Parent", false, true);
            sName = XmlFunctions.GetChildNodeText(oInExDataNode, "Name", false, true);
            bRecurse = XmlFunctions.ChildNodeExists(oInExDataNode, "Recurse");

            // create the Incl/Excl object
            InclExclEntry oInExData = new InclExclEntry(sParent, sName, sParentDisplayName, eEntryType, bRecurse, bInclude, bContainer);

            // if we have a directory or a registry key, recurse into its childs and add them
            if ((eObjType == FileRegTypes.FileSystemDirectory) || (eObjType == FileRegTypes.RegistryKey))
            {
                // Include/Exclude might not be present - absence can't be checked beforehand
                // as no schema is referenced which could help. The next best would be to export
                // the ACS interface in some ways.
                string sIncl_or_Excl = string.Empty;
                // Nested lists must alternate. Below an excluded entry only Include is allowed,
                // and below an included one only Exclude. An entry that holds both tags always
                // throws at one of the two checks. Example: top-level Exclude, Container A,
                // Include, Container B, Exclude is valid, but Exclude placed directly under A is
                // not. Only entries whose eObjType is exactly directory or registry_key reach this
                // point. Objects are created with file or registry_value and never carry nested
                // lists.
                if (XmlFunctions.ChildNodeExists(oInExDataNode, "Exclude"))
                {
                    // if we are on the 'exclude' flag already, we don't want to repeat the sub-item
                    // declaration again.
                    if (!bInclude)
                    {
                        throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSInvalidInExTag, "Exclude", "Exclude"));
                    }
                    sIncl_or_Excl = "Exclude";

                }   // exclude node

                if (XmlFunctions.ChildNodeExists(oInExDataNode, "Include"))
                {
                    // if we are on the 'include' flag already, we don't want to repeat the sub-item 
                    // declaration again. Cf. above for details.
                    if (bInclude)
                    {
                        throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSInvalidInExTag, "Include", "Include"));
                    }

                    sIncl_or_Excl = "Include";

                }   // include node

                // recurse into the nodes if we have an Include/Exclude node
                if (!String.IsNullOrEmpty(sIncl_or_Excl))
                {
                    // assign
                    oInExData.m_oInclExclEntries.m_bInclude = (sIncl_or_Excl == "Include");

                    XmlNode oInExNode = XmlFunctions.GetChildNode(oInExDataNode, sIncl_or_Excl, true);

                    // parse containers
                    XmlNodeList oChildContainerList = XmlFunctions.GetChildNodes(oInExNode, "Container", true);

                    foreach (XmlNode oChildContainer in oChildContainerList)
                    {
                        // Children take their include flag from the tag they sit under, and use
                        // this entry's full display path as their parent path.
                        InclExclEntry oInExChild = GetInExData(oChildContainer, (sIncl_or_Excl == "Include"), oInExData.m_sDisplayFullPath, eObjType, true);
                        oInExData.m_oInclExclEntries.AddInclExclEntry(oInExChild);
                    }

                    // parse object
                    XmlNodeList oChildObjectList = XmlFunctions.GetChildNodes(oInExNode, "Object", true);

                    foreach (XmlNode oChildObject in oChildObjectList)
                    {
                        InclExclEntry oInExChild = GetInExData(oChildObject, (sIncl_or_Excl == "Include"), oInExData.m_sDisplayFullPath, ((eObjType == FileRegTypes.FileSystemDirectory) ? FileRegTypes.FileSystemFile : FileRegTypes.RegistryValue), false);
                        oInExData.m_oInclExclEntries.AddInclExclEntry(oInExChild);
                    }
                }   // there are actually incl or excl items
            }   // check

            return oInExData;
        }

        /// <summary>
        /// This method adds application sets to the root node. This is a private version used internally - in this case
        /// we already know how many app sets we have to add and can thus reuse a method signature.
        /// </summary>
        /// <param name="oRootNode">The XML document root node.</param>
        /// <param name="oACSDef">The ACS defintion that shall be added to the root node.</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        private void AddAppSetsToRootNode(XmlNode oRootNode, ACSDefinition oACSDef)
        {
            if (oRootNode == null)
            {
                throw new ArgumentNullException("oRootNode");
            }

            if (oACSDef == null)
            {
                throw new ArgumentNullException("oACSDef");
            }

            this.AddAppSetToRootNode(oRootNode, oACSDef);
        }

        /// <summary>
        /// This method adds an ACS defintion to the specified root node.
        /// </summary>
        /// <param name="oRootNode">The XML document root node.</param>
        /// <param name="oACSDefinition">The ACS defintion that shall be added.</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        private void AddAppSetToRootNode(XmlNode oRootNode, ACSDefinition oACSDefinition)
        {
            if (oRootNode == null)
            {
                throw new ArgumentNullException("oRootNode");
            }
            if (oACSDefinition == null)
            {
                throw new ArgumentNullException("oACSDefinition");
            }

            // create and add all required child nodes which represents one ACS definition
            XmlNode oAppSetNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oRootNode, "ApplicationConfigurationSet", false);

            // attributes
            XmlFunctions.AddAttribute(this.xmlDocument, oAppSetNode, "Name", oACSDefinition.m_sName);
            XmlFunctions.AddAttribute(this.xmlDocument, oAppSetNode, "GUID", oACSDefinition.m_sGUID);

            this.AddHeader(oAppSetNode, oACSDefinition);

            this.AddBody(oAppSetNode, oACSDefinition);
        }

        /// <summary>
        /// This method creates the header node of the ACS XML document-
        /// </summary>
        /// <param name="oAppSetNode">The node where the header node shall be appended.</param>
        /// <param name="oACSDefinition">The ACS defintion shall be used to populate the header node.</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        private void AddHeader(XmlNode oAppSetNode, ACSDefinition oACSDefinition)
        {
            if (oAppSetNode == null)
            {
                throw new ArgumentNullException("oAppSetNode");
            }
            if (oACSDefinition == null)
            {
                throw new ArgumentNullException("oACSDefinition");
            }

            XmlNode oHeaderNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oAppSetNode, "Header", false);

            if (!string.IsNullOrEmpty(oACSDefinition.m_sDescription))
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oHeaderNode, "Description", false, oACSDefinition.m_sDescription);
            }
            // CreationDate, ACSFormatVersion and ProductVendor are always written, and Description
            // only when it is non-empty. The format version is written as stored, so the file
            // keeps the version it was loaded with.
            XmlFunctions.CreateAndAddNode(this.xmlDocument, oHeaderNode, "CreationDate", false, oACSDefinition.m_sDate);
            XmlFunctions.CreateAndAddNode(this.xmlDocument, oHeaderNode, "ACSFormatVersion", false, oACSDefinition.m_sACSFormatVersion);
            XmlFunctions.CreateAndAddNode(this.xmlDocument, oHeaderNode, "ProductVendor", false, oACSDefinition.m_sProductVendor);

            this.AddSupportedAppVersions(oHeaderNode, oACSDefinition);
        }

        /// <summary>
        /// This method adds the supported application versions node in the ACS XML document.
        /// </summary>
        /// <param name="oHeaderNode">The header node, which servers as parent.</param>
        /// <param name="oACSDefinition">The ACS definition object.</param>
        private void AddSupportedAppVersions(XmlNode oHeaderNode, ACSDefinition oACSDefinition)
        {
            if (oHeaderNode == null)
            {
                throw new ArgumentNullException("oHeaderNode");
            }
            if (oACSDefinition == null)
            {
                throw new ArgumentNullException("oACSDefinition");
            }

            // last check for validity of conditions - will be converted, if necessary, at this point
            oACSDefinition.ValidateConditions();

            // create node
            XmlNode oSuppAppVersNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oHeaderNode, "SupportedApplicationVersions", false);

            // iterate through all version defs and write to XML doc
            Dictionary<string, ACSVersionDefinition> oVerDefs = oACSDefinition.m_dVerDefs;

            foreach (KeyValuePair<string, ACSVersionDefinition> oVerDef in oVerDefs)
            {
                XmlNode oVersionNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oSuppAppVersNode, "Version", false);

                // set attribute
                XmlFunctions.AddAttribute(this.xmlDocument, oVersionNode, "Name", oVerDef.Value.m_sName);

                if (!string.IsNullOrEmpty(oVerDef.Value.m_sDescription))
                {
                    XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Description", false, oVerDef.Value.m_sDescription);
                }
                // Written with en-US, the same culture ParseVersionData uses to parse it.
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "VersionIndex", false, oVerDef.Value.m_nVersionIndex.ToString(CultureInfo.GetCultureInfo("en-US")));

                // we need at least one condition, if there are multiple versions defined
                if (oVerDefs.Count > 1)
                {
                    // Same rule as in ParseHeader: with more than one version definition, each one
                    // needs a condition. The exception is raised while the document is being
                    // built, before any file is opened.
                    if (oVerDef.Value.m_lConditions.Count == 0)
                    {
                        throw new InvalidDataException(HelperFunctions.FormatHelper(Errors.ACSConditionsMissing, oACSDefinition.m_sName));
                    }
                }

                // in this case, iterate over all conditions
                foreach (string sValue in oVerDef.Value.m_lConditions)
                {
                    XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Condition", false, sValue);
                }
            }
        }

        /// <summary>
        /// This method creates the body node of the ACS XML document.
        /// </summary>
        /// <param name="oAppSetNode">The app set node, which will receive the body.</param>
        /// <param name="oACSDefinition">The ACS definition that will be used to fill the XML document.</param>
        private void AddBody(XmlNode oAppSetNode, ACSDefinition oACSDefinition)
        {
            if (oAppSetNode == null)
            {
                throw new ArgumentNullException("oAppSetNode");
            }
            if (oACSDefinition == null)
            {
                throw new ArgumentNullException("oACSDefinition");
            }

            XmlNode oBodyNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oAppSetNode, "Body", false);

            // Objects are written in list order, which is the order they were parsed or added.
            foreach (ACSObject oACSObject in oACSDefinition.m_lACSObjects)
            {
                this.AddObject(oBodyNode, oACSDefinition, oACSObject);
            }
        }

        /// <summary>
        /// This method creates an ACS object representation within the XML file.
        /// </summary>
        /// <param name="oBodyNode">The body node, serving as parent of the object.</param>
        /// <param name="oACSDefinition">The ACS definition, containing the object.</param>
        /// <param name="oACSObject">The actual ACS object, which shall be rendered as XML snipplet.</param>
        private void AddObject(XmlNode oBodyNode, ACSDefinition oACSDefinition, ACSObject oACSObject)
        {
            if (oBodyNode == null)
            {
                throw new ArgumentNullException("oBodyNode");
            }
            if (oACSDefinition == null)
            {
                throw new ArgumentNullException("oACSDefinition");
            }
            if (oACSObject == null)
            {
                throw new ArgumentNullException("oACSObject");
            }

            XmlNode oObject = XmlFunctions.CreateAndAddNode(this.xmlDocument, oBodyNode, "Object", false);

            XmlFunctions.AddAttribute(this.xmlDocument, oObject, "Name", oACSObject.m_sName);
            XmlFunctions.AddAttribute(this.xmlDocument, oObject, "GUID", oACSObject.m_sGUID);
            if (oACSObject.m_bNoVirtualization)
            {
                // Written as an empty marker element, because ParseObject only tests whether it
                // exists.
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oObject, "NoVirtualization", true);
            }

            // which derived object do we have?
            if (oACSObject.GetType() == typeof(ACSDirectoryObject))
            {
                // differentiate name-space, then add file or registry info
                foreach (ACSContainerVersionData oDirectoryVersionData in oACSObject.m_lVersionData)
                {
                    this.AddDirectoryVersionData(oObject, (ACSDirectoryObject)oACSObject, oDirectoryVersionData);
                }
            }

            else if (oACSObject.GetType() == typeof(ACSFileObject))
            {
                // differentiate name-space, then add file or registry info
                foreach (ACSFileVersionData oFileVersionData in oACSObject.m_lVersionData)
                {
                    this.AddFileVersionData(oObject, (ACSFileObject)oACSObject, oFileVersionData);
                }
            }

            else if (oACSObject.GetType() == typeof(ACSRegistryKeyObject))
            {
                // differentiate name-space, then add file or registry info
                foreach (ACSContainerVersionData oRegKeyVersionData in oACSObject.m_lVersionData)
                {
                    this.AddRegKeyVersionData(oObject, (ACSRegistryKeyObject)oACSObject, oRegKeyVersionData);
                }
            }

            else if (oACSObject.GetType() == typeof(ACSRegistryValueObject))
            {
                // differentiate name-space, then add file or registry info
                foreach (ACSRegistryValueVersionData oRegValueVersionData in oACSObject.m_lVersionData)
                {
                    this.AddRegValueVersionData(oObject, (ACSRegistryValueObject)oACSObject, oRegValueVersionData);
                }
            }

            else
            {
                throw new InvalidDataException(Errors.ACSUnknownObjType);
            }
        }

        /// <summary>
        /// This method adds the directory version data to the XML document.
        /// </summary>
        /// <param name="oDirectoryVersionNode">The version node, being the parent of the directory info.</param>
        /// <param name="oDirectoryObject">The appropriate ACS object.</param>
        /// <param name="oDirectoryVersionData">The version info of the ACS directory object.</param>
        private void AddDirectoryVersionData(XmlNode oDirectoryVersionNode, ACSDirectoryObject oDirectoryObject, ACSContainerVersionData oDirectoryVersionData)
        {
            if (oDirectoryVersionNode == null)
            {
                throw new ArgumentNullException("oDirectoryVersionNode");
            }
            if ((object)oDirectoryObject == null)
            {
                throw new ArgumentNullException("oDirectoryObject");
            }
            if ((object)oDirectoryVersionData == null)
            {
                throw new ArgumentNullException("oDirectoryVersionData");
            }

            XmlNode oVersionNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oDirectoryVersionNode, "Version", false);
            // The Type strings written in these helpers must match the switch in ParseObject, or
            // the file cannot be loaded again.
            XmlFunctions.AddAttribute(this.xmlDocument, oVersionNode, "Type", "Directory");

            // Add "AppliesTo" nodes
            AddAppliesToNodes(oVersionNode, oDirectoryVersionData);

            // Creatre further sub nodes
            XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Parent", false, oDirectoryVersionData.m_sParent);
            XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Name", false, oDirectoryVersionData.m_sName);

            if (oDirectoryVersionData.m_bRecurse)
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Recurse", false);
            }

            AddInExObjects(oVersionNode, oDirectoryVersionData.m_oInclExcl);
        }

        /// <summary>
        /// This method adds the file version data to the XML document.
        /// </summary>
        /// <param name="oFileVersionNode">The version node, being the parent of the file info.</param>
        /// <param name="oFileObject">The appropriate ACS object.</param>
        /// <param name="oFileVersionData">The version info of the ACS file object.</param>
        private XmlNode AddFileVersionData(XmlNode oFileVersionNode, ACSFileObject oFileObject, ACSFileVersionData oFileVersionData)
        {
            if (oFileVersionNode == null)
            {
                throw new ArgumentNullException("oFileVersionNode");
            }
            if ((object)oFileObject == null)
            {
                throw new ArgumentNullException("oFileObject");
            }
            if ((object)oFileVersionData == null)
            {
                throw new ArgumentNullException("oFileVersionData");
            }

            XmlNode oVersionNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oFileVersionNode, "Version", false);
            XmlFunctions.AddAttribute(this.xmlDocument, oVersionNode, "Type", "File");

            // Add <AppliesTo> nodes
            AddAppliesToNodes(oVersionNode, oFileVersionData);

            // Add further sub nodes to <Version>
            XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Parent", false, oFileVersionData.m_sParent);
            XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Name", false, oFileVersionData.m_sName);

            return oVersionNode;
        }

        /// <summary>
        /// This method adds the registry key version data to the XML document.
        /// </summary>
        /// <param name="oRegKeyVersionNode">The version node, being the parent of the registry key.</param>
        /// <param name="oRegKeyObject">The appropriate ACS object.</param>
        /// <param name="oRegKeyVersionData">The version info of the ACS registry key object.</param>
        private XmlNode AddRegKeyVersionData(XmlNode oRegKeyVersionNode, ACSRegistryKeyObject oRegKeyObject, ACSContainerVersionData oRegKeyVersionData)
        {
            if (oRegKeyVersionNode == null)
            {
                throw new ArgumentNullException("oRegKeyVersionNode");
            }
            if ((object)oRegKeyObject == null)
            {
                throw new ArgumentNullException("oRegKeyObject");
            }
            if ((object)oRegKeyVersionData == null)
            {
                throw new ArgumentNullException("oRegKeyVersionData");
            }

            XmlNode versionNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oRegKeyVersionNode, "Version", false);
            XmlFunctions.AddAttribute(this.xmlDocument, versionNode, "Type", "RegistryKey");

            // Add <AppliesTo> nodes
            AddAppliesToNodes(versionNode, oRegKeyVersionData);

            // Add further sub nodes to <Version>
            XmlFunctions.CreateAndAddNode(this.xmlDocument, versionNode, "Parent", false, oRegKeyVersionData.m_sParent);
            XmlFunctions.CreateAndAddNode(this.xmlDocument, versionNode, "Name", false, oRegKeyVersionData.m_sName);

            if (oRegKeyVersionData.m_bRecurse)
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, versionNode, "Recurse", false);
            }

            // Only a non-default creation flag is written. Without one, the reader falls back to
            // CopyWhenPresentInSource.
            if (oRegKeyVersionData.m_nCreationFlag == CreationFlags.CreateAlways)
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, versionNode, "CreateAlways", false);
            }

            else if (oRegKeyVersionData.m_nCreationFlag == CreationFlags.CreateWhenNotInSource)
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, versionNode, "CreateWhenNotInSource", false);
            }

            AddInExObjects(versionNode, oRegKeyVersionData.m_oInclExcl);

            return versionNode;
        }

        /// <summary>
        /// This defintion adds the registry value version data.
        /// </summary>
        /// <param name="oRegValueVersionNode">The version node, being the parent of the registry value.</param>
        /// <param name="oRegValueObject">The appropriate ACS object.</param>
        /// <param name="oRegValueVersionData">The version info of the ACS registry value object.</param>
        private XmlNode AddRegValueVersionData(XmlNode oRegValueVersionNode, ACSRegistryValueObject oRegValueObject, ACSRegistryValueVersionData oRegValueVersionData)
        {
            if (oRegValueVersionNode == null)
            {
                throw new ArgumentNullException("oRegValueVersionNode");
            }
            if ((object)oRegValueObject == null)
            {
                throw new ArgumentNullException("oRegValueObject");
            }
            if ((object)oRegValueVersionData == null)
            {
                throw new ArgumentNullException("oRegValueVersionData");
            }

            XmlNode oVersionNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oRegValueVersionNode, "Version", false);
            XmlFunctions.AddAttribute(this.xmlDocument, oVersionNode, "Type", "RegistryValue");

            // add <AppliesTo> nodes
            AddAppliesToNodes(oVersionNode, oRegValueVersionData);

            // Add further sub nodes to <Version>
            XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Parent", false, oRegValueVersionData.m_sParent);
            XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Name", false, oRegValueVersionData.m_sName);

            // as there is no common notation of the registry type, we need to differentiate between the custom type
            // names. The custom type names are assgined as we have parsed the ACS - the caller hasn't to care
            // about the actual sytax
            switch (oRegValueVersionData.m_nValueType)
            {
                case RegValueType.ACSRegSZ:
                    {
                        XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Type", false, "REG_SZ");
                        break;
                    }

                case RegValueType.ACSRegBinary:
                    {
                        XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Type", false, "REG_BINARY");
                        break;
                    }

                case RegValueType.ACSRegExpandSZ:
                    {
                        XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Type", false, "REG_EXPAND_SZ");
                        break;
                    }

                case RegValueType.ACSRegDword:
                    {
                        XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Type", false, "REG_DWORD");
                        break;
                    }

                case RegValueType.ACSRegQword:
                    {
                        XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Type", false, "REG_QWORD");
                        break;
                    }

                case RegValueType.ACSRegMultiSZ:
                    {
                        XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Type", false, "REG_MULTI_SZ");
                        break;
                    }
            }
            // write the creation flag; the default "CopyWhenPresentInSource" is not written, which means
            // that the value - if present - is copied to the target, if not present, the value is simply ignored
            if (oRegValueVersionData.m_nCreationFlag == CreationFlags.CreateAlways)
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "CreateAlways", false);
            }

            else if (oRegValueVersionData.m_nCreationFlag == CreationFlags.CreateWhenNotInSource)
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "CreateWhenNotInSource", false);
            }

            // add further specifications. Below procedures follow a rule, which applies to the the type of representation
            // that a parameter with no default value in XML has to be explicitly specified, i.e. the preceeding flag 
            // needs to be set. If this is not mandatory, but another default value is in place, we simply
            // apply the default value (i.e. we do not declare it, as this is automatically assumed by default)
            if ((oRegValueVersionData.m_nPosition > 0) || (oRegValueVersionData.m_bSingleBit))
            {
                // Written as uppercase hex without a prefix, which the HexNumber parse reads back.
                // When SingleBit is set and the position is 0, "0" is still written so the
                // attribute has an element to sit on.
                XmlNode oPositionNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Position", false, string.Format("{0:X}", oRegValueVersionData.m_nPosition));
                if (oRegValueVersionData.m_bSingleBit)
                {
                    XmlFunctions.AddAttribute(this.xmlDocument, oPositionNode, "SingleBit", "true");
                }
            }

            if (oRegValueVersionData.m_nLength > 0)
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Length", false, oRegValueVersionData.m_nLength.ToString());
            }

            if (oRegValueVersionData.m_nValueMappedToZero != 0)
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "ValueMappedToZero", false, oRegValueVersionData.m_nValueMappedToZero.ToString());
            }

            // The default here is 1, not 0, so only other values are written.
            if (oRegValueVersionData.m_nValueMappedToOne != 1)
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "ValueMappedToOne", false, oRegValueVersionData.m_nValueMappedToOne.ToString());
            }

            if (oRegValueVersionData.m_nNumOfBytesToCopy > 0)
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "NumOfBytesToCopy", false, oRegValueVersionData.m_nNumOfBytesToCopy.ToString());
            }

            if (!string.IsNullOrEmpty(oRegValueVersionData.m_sData))
            {
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oVersionNode, "Data", false, oRegValueVersionData.m_sData);
            }

            return oVersionNode;
        }

        /// <summary>
        /// This method adds the applies to nodes to the version item passed as parameter.
        /// </summary>
        /// <param name="oNode">The parent, where the "appliesto appversion" nodes are added.</param>
        /// <param name="oVerData">The ACS version data object.</param>
        private void AddAppliesToNodes(XmlNode oNode, ACSVersionData oVerData)
        {
            if (oNode == null)
            {
                throw new ArgumentNullException("oNode");
            }
            if ((object)oVerData == null)
            {
                throw new ArgumentNullException("oVerData");
            }

            // iterate through all version objects
            foreach (AppliedVersionData oAppliedVersion in oVerData.m_lAppliedVersion)
            {
                // iterate through all version nodes within
                XmlNode oAppliesToNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oNode, "AppliesTo", false);

                // add version info, create all nodes
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oAppliesToNode, "AppVersion", false, oAppliedVersion.m_sAppVer);
            }
        }

        /// <summary>
        /// This method adds the include/exclude objects.
        /// </summary>
        /// <param name="oNode">The version parent node under which the children will be added.</param>
        /// <param name="loInExEntries">A collection of inclusions/exclusions.</param>
        private void AddInExObjects(XmlNode oNode, InclExclWrapper loInExEntries)
        {
            if (oNode == null)
            {
                throw new ArgumentNullException("oNode");
            }

            XmlNode oInclNode = null;
            XmlNode oExclNode = null;
            XmlNode oInExObjNode = null;

            // A null or empty sub-item list writes nothing, not even an empty Include or Exclude
            // element.
            if (loInExEntries.m_loSubItems != null)
            {
                if (loInExEntries.m_loSubItems.Count > 0)
                {
                    // iterate through all containers - these sub nodes are
                    // appended as child nodes of the Include/Exclude node
                    foreach (InclExclEntry oInExEntry in loInExEntries.m_loSubItems)
                    {
                        // first, determine what is the status
                        if (oInExEntry.m_bInclude)
                        {
                            // add empty container
                            if (oInclNode == null)
                            {
                                // Include and Exclude elements are created on the first entry of
                                // each kind. Each parent therefore gets at most one of each, in
                                // the order their first entries appear.
                                oInclNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oNode, "Include", false);
                            }
                            oInExObjNode = oInclNode;
                        }

                        else
                        {
                            // add empty container
                            if (oExclNode == null)
                            {
                                oExclNode = XmlFunctions.CreateAndAddNode(this.xmlDocument, oNode, "Exclude", false);
                            }
                            oInExObjNode = oExclNode;
                        }

                        // add nested inclusions/exclusions
                        if (oInExEntry.m_oInclExclEntries != null)
                        {
                            // if it's a container, we have to create a container node, otherwise pass over
                            // the current one
                            if (oInExEntry.m_bContainer)
                            {
                                this.AddInExEntry(oInExObjNode, oInExEntry, true);
                            }

                            else
                            {
                                this.AddInExEntry(oInExObjNode, oInExEntry, false);
                            }
                        }
                    }   // iterate through all containers
                }
            }   // iterate through inclusions or exclusions
        }

        /// <summary>
        /// This method adds the inclusion or exclusion data to the current tree node.
        /// </summary>
        /// <param name="oInExNode">The Include/Exclude node, either initial or in recursion.</param>
        /// <param name="oInExData">The inclusions or exclusions, belonging to this node.</param>
        /// <param name="bContainer">True if we have a container, otherwise a object.</param>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null.</exception>
        private void AddInExEntry(XmlNode oInExNode, InclExclEntry oInExData, bool bContainer)
        {
            if (oInExNode == null)
            {
                throw new ArgumentNullException("oInExNode");
            }
            if (oInExData == null)
            {
                throw new ArgumentNullException("oInExData");
            }

            // local variables
            XmlNode oInExEntry;

            // there are containers to be rendered
            if (bContainer)
            {
                // first, emit the folder info
                oInExEntry = XmlFunctions.CreateAndAddNode(this.xmlDocument, oInExNode, "Container", false);

                // append the node's children
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oInExEntry, "Parent", false, oInExData.m_sParent);
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oInExEntry, "Name", false, oInExData.m_sName);
                if (oInExData.m_bRecurse)
                {
                    XmlFunctions.CreateAndAddNode(this.xmlDocument, oInExEntry, "Recurse", false);
                }

                // now, look if we need to recurse further into the tree
                if (oInExData.m_oInclExclEntries != null)
                {
                    // Recursion follows the same nesting that GetInExData reads.
                    this.AddInExObjects(oInExEntry, oInExData.m_oInclExclEntries);
                }
            }

            // emit information about objects
            else
            {
                oInExEntry = XmlFunctions.CreateAndAddNode(this.xmlDocument, oInExNode, "Object", false);

                XmlFunctions.CreateAndAddNode(this.xmlDocument, oInExEntry, "Parent", false, oInExData.m_sParent);
                XmlFunctions.CreateAndAddNode(this.xmlDocument, oInExEntry, "Name", false, oInExData.m_sName);
            }
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// This method returns a clone of the current ACS collection instance.
        /// </summary>
        /// <returns>The clone as object.</returns>
        public object Clone()
        {
            ACSCollection oClone = new ACSCollection();
            oClone.m_bDataChanged = this.m_bDataChanged;
            // Both instances share one formats list until either one calls Clear, which replaces
            // it.
            oClone.m_lsSupportedACSFormats = this.m_lsSupportedACSFormats;

            foreach (ACSDefinition oACSDefinition in this.m_loACSDefinitions)
            {
                // Definitions are shared, not copied. AddACSDefinition reassigns each m_oParentRef
                // to the clone, so the source's definitions point to the clone afterwards.
                oClone.AddACSDefinition(oACSDefinition);
            }

            return oClone;
        }

        /// <summary>
        /// This method is an explicit alias for Clone().
        /// </summary>
        /// <returns>The clone as object.</returns>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
    }
}
