using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using pririvo.CoreFunctions;
using pririvo.Licensing.Comparer;
using System.Windows.Forms;

namespace pririvo.Licensing
{
    /// <summary>
    /// Data host for the migrated user list
    /// </summary>
    public class MigratedUsersCollection : ICloneable
    {
        /// <summary>
        /// Backing field for Instance. It is created on first access, without locking.
        /// </summary>
        static MigratedUsersCollection _migratedUsersCollection;

        /// <summary>
        /// The collection of migrated users
        /// </summary>
        List<LicenseFileEntry> _MigratedUsers;

        /// <summary>
        /// This is a temporary collection that holds users who are being migrated, for
        /// group migration this collection is used to decide if licensing condition can pe
        /// valid across several user objects when they are migrated in a single session
        /// </summary>
        [NonSerialized]
        List<LicenseFileEntry> _MigratingUsers;

        /// <summary>
        /// Singleton property for accessing the object
        /// </summary>
        public static MigratedUsersCollection Instance
        {
            get
            {
                if (_migratedUsersCollection == null)
                {
                    _migratedUsersCollection = new MigratedUsersCollection();
                }
                return _migratedUsersCollection;
            }
        }

        public MigratedUsersCollection()
        {
            _MigratedUsers = new List<LicenseFileEntry>();
            _MigratingUsers = new List<LicenseFileEntry>();
        }

        /// <summary>
        /// Helper method to get the number of users included in the "Licensed users"
        /// concept. It counts both the users who have been migrated previously and users
        /// that are in the process of migration.
        /// </summary>
        public int NumberofMigratedAndMigratingUsers
        {
            // Counts list entries. The add methods keep each username in at most one of the two
            // lists, so no user is counted twice.
            get { return _MigratingUsers.Count + _MigratedUsers.Count; }
        }

        /// <summary>
        /// Adds a user to the migrated user collection
        /// </summary>
        /// <param name="sUsername">SAM Account Name of the user</param>
        /// <param name="asLicenseKeys">Collection of license keys that are possible to use for migrating this user.</param>
        public void AddMigratedUser(string sUsername, List<PMLicenseKey> asLicenseKeys)
        {
            // The key is chosen before the user's migrating entry is removed, so that entry still
            // counts toward the key totals. GetAvailableLicense also sorts the caller's list in
            // place.
            LicenseFileEntry entry = null;
            //Check if we are migrating that user so we can register him as migrated.
            string sLicense = GetAvailableLicense(asLicenseKeys);
            // A user who was migrating keeps the key reserved when the migration started, not the
            // key chosen above.
            if (_MigratingUsers.Exists(delegate(LicenseFileEntry oMigratingUser) { return (oMigratingUser._username == sUsername); }))
            {
                // It don't matter if user has been included in several migrations.
                //So we remove it from migrating users list first.
                int index = _MigratingUsers.FindIndex(delegate(LicenseFileEntry oMigratingUser) { return (oMigratingUser._username == sUsername); });
                if (index != -1)
                {
                    entry = _MigratingUsers[index];
                    _MigratingUsers.RemoveAt(index);
                }
            }
            // A user already in the migrated list is never added twice. The migrating entry is
            // then just dropped.
            if (!_MigratedUsers.Exists(delegate(LicenseFileEntry oMigratedUser) { return (oMigratedUser._username == sUsername); }))
            {
                if (entry == null)
                {
                    entry = new LicenseFileEntry(sLicense, sUsername);
                }
                _MigratedUsers.Add(entry);
            }
        }

        /// <summary>
        /// Adds a user to the migrating users collection
        /// </summary>
        /// <param name="sUsername">SAM Account Name of the user</param>
        public void AddMigratingUser(string sUsername, List<PMLicenseKey> asLicenseKeys)
        {
            // The key is looked up even when the user ends up not being added.
            string sLicense = GetAvailableLicense(asLicenseKeys);
            //If the user is already in the migrating or migrated users we don't add him.
            if ((!_MigratingUsers.Exists(delegate(LicenseFileEntry oMigratingUser) { return (oMigratingUser._username == sUsername); })) &&
                (!_MigratedUsers.Exists(delegate(LicenseFileEntry oMigratedUser) { return (oMigratedUser._username == sUsername); })))
            {
                _MigratingUsers.Add(new LicenseFileEntry(sLicense, sUsername));
            }
        }

        /// <summary>
        /// This method is used to clear the collection of users who are currently being migrated
        /// </summary>
        public void ClearMigratingUsers()
        {
            _MigratingUsers.Clear();
        }

        public List<LicenseFileEntry> MigratedUsers
        {
            get { return _MigratedUsers; }
            set { _MigratedUsers = value; }
        }

        /// <summary>
        /// This is a temporary collection that holds users who are being migrated
        /// </summary>
        [XmlIgnore]
        public List<LicenseFileEntry> MigratingUsers
        {
            get { return _MigratingUsers; }
            set { _MigratingUsers = value; }
        }

        /// <summary>
        /// This method is used to trigger the assignment of empty Serial Numbers.
        /// We need a method to call from AdminExpressSettings to get this method triggered after import
        /// and when this object is loaded at the beginning of the migration.
        /// We can't trigger it from the Property Set accessor because it need to be public.
        /// </summary>
        /// <param name="licenseKeyList"></param>
        public void AssignEmptySerialNumbers(List<PMLicenseKey> licenseKeyList)
        {
            foreach (LicenseFileEntry user in MigratedUsers)
            {
                // Each lookup counts the entries assigned earlier in this loop, so keys fill up
                // one by one in expiry order. An entry stays empty when no key has room.
                if (user._licenseGUID == string.Empty)
                {
                    user._licenseGUID = GetAvailableLicense(licenseKeyList);
                }
            }
            // Since we assign serial numbers here we can be sure that the xml file will
            // be saved up to date.
            MigratedUsersCollectionSerializer.SerializeObjectWrapper();
        }
        
        /// <summary>
        /// This method is used to clear GUID fields for migrated users assigned to the licenseKey
        /// This will trigger an immediate reassingment of empty Serial Numbers.
        /// </summary>
        /// <param name="licenseKey"></param>
        public void EmptyGUIDFromMigratedUsers(PMLicenseKey licenseKey)
        {
            // Without this check, an empty serial number would match every entry that is already
            // unassigned.
            if (string.IsNullOrEmpty(licenseKey.SerialNumber))
            {
                return;
            }
            foreach (LicenseFileEntry user in MigratedUsers)
            {
                if (user._licenseGUID == licenseKey.SerialNumber)
                {
                    user._licenseGUID = string.Empty;
                }
            }
            // Since we assign serial numbers here we can be sure that the xml file will
            // be saved up to date.
            MigratedUsersCollectionSerializer.SerializeObjectWrapper();
        }

        /// <summary>
        /// A filling method used when importing to this object from xml.
        /// </summary>
        /// <param name="oSettings">Object to import from</param>
        /// <returns>Bool indicating if license guid was set on any object</returns>
        public bool FillValues(MigratedUsersCollection oSettings, List<PMLicenseKey> aoLicensekeys)
        {
            bool isChanged = false;
            _MigratedUsers.Clear();
            // Entries are taken over by reference from the deserialized object, not copied.
            _MigratedUsers.AddRange(oSettings._MigratedUsers);

            // Walks backwards so that removing at index i leaves the unvisited lower indices in
            // place.
            for (int i = _MigratedUsers.Count - 1; i >= 0; i--)
            {
                LicenseFileEntry migUser = _MigratedUsers[i];
                //This block checks if the license has been deleted from the licensecollection.
                //If that's the case licensing conditions should be met and the user removed
                if (migUser._licenseGUID != string.Empty)
                {
                    bool removeUser = true;

                    // An assigned entry is kept only if some key in the component's list has the
                    // same serial and is not expired. Key status is not checked here.
                    foreach (PMLicenseKey licenseKey in PMLicensingComponent.Instance.LicenseKeyList)
                    {
                        if (licenseKey.SerialNumber == migUser._licenseGUID && !licenseKey.IsExpired())
                        {
                            removeUser = false;
                            break;
                        }
                    }

                    // Removals do not set isChanged, so the file is not rewritten for them alone.
                    if (removeUser)
                    {
                        _MigratedUsers.RemoveAt(i);
                    }
                }
                else
                {
                    // isChanged becomes true even when no key has room and the GUID stays empty.
                    migUser._licenseGUID = GetAvailableLicense(aoLicensekeys);
                    isChanged = true;
                }
            }
            return isChanged;
        }

        /// <summary>
        /// This is an internal helper method for finding a suitable license.
        /// A license file entry with either an empty serial number or a license file entry with a
        /// serial number available in this configuration is returned.
        /// </summary>
        /// <returns>A license file entry suitable as a migration value.</returns>

        private string GetAvailableLicense(List<PMLicenseKey> asLicenseKeys)
        {
            // With no keys the result is an empty GUID, which callers store as unassigned.
            if (asLicenseKeys.Count == 0)
            {
                return string.Empty;
            }

            // sort license keys to use the one that will expire first.
            asLicenseKeys.Sort(new pririvo.Licensing.Comparer.LicenseKeysExpirationDateComparer());

            // Counts the entries per assigned serial across both lists. Unassigned entries are
            // counted under the empty string.
            Dictionary<string, int> kvListSN = new Dictionary<string, int>();

            // sum up all migrated users in designated sn in XML file
            foreach (LicenseFileEntry migUser in _MigratedUsers)
            {
                if (!kvListSN.ContainsKey(migUser._licenseGUID))
                {
                    kvListSN.Add(migUser._licenseGUID, 1);
                }
                else
                {
                    kvListSN[migUser._licenseGUID] = kvListSN[migUser._licenseGUID] + 1;
                }
            }

            // sum up the session migrated users in designated sn
            foreach (LicenseFileEntry migUser in _MigratingUsers)
            {
                if (!kvListSN.ContainsKey(migUser._licenseGUID))
                {
                    kvListSN.Add(migUser._licenseGUID, 1);
                }
                else
                {
                    kvListSN[migUser._licenseGUID] = kvListSN[migUser._licenseGUID] + 1;
                }
            }

            // Keys are tried in expiry order, and the first validated, unexpired key with room is
            // used. Example: key A expires first and allows 2 users, key B is unlimited, and two
            // entries hold A. The counts are {A: 2}, 2 is not below 2, so B is returned.
            foreach (PMLicenseKey licenseKey in asLicenseKeys)
            {
                //If we have a pc only license, and it is correctly validated and not yet experid
                // We give it back as a license
                if (!licenseKey.IsExpired() && (licenseKey.Status & LicenseStatus.VALID) == LicenseStatus.VALID)
                {
                    // NumOfLicensedUsers is unsigned, so this test means zero, i.e. unlimited. A
                    // key with no entries yet always has room.
                    if (licenseKey.NumOfLicensedUsers <= 0 ||
                         kvListSN.ContainsKey(licenseKey.SerialNumber) == false ||
                         kvListSN[licenseKey.SerialNumber] < (long)licenseKey.NumOfLicensedUsers)
                    {
                        return licenseKey.SerialNumber.ToString();
                    }
                }
            }

            // Reached when every key is full, expired or not validated.
            return string.Empty;
        }

        public object Clone()
        {
            // Only migrated users are deep-copied. The clone's migrating list starts empty.
            MigratedUsersCollection returnObject = new MigratedUsersCollection();
            returnObject.MigratedUsers = new List<LicenseFileEntry>();
            foreach (LicenseFileEntry entry in _MigratedUsers)
            {
                returnObject.MigratedUsers.Add(entry.Clone() as LicenseFileEntry);
            }
            return returnObject;
        }
    }
    public class MigratedUsersCollectionSerializer
    {
        public static void SerializeObject(string directory, string filename)
        {
            // The directory must exist before StreamWriter can create the file in it.
            if (!FileSystemFunctions.DirExists(directory))
            {
                FileSystemFunctions.CreateDir(directory, true);
            }
            // Write errors are swallowed, so callers get no sign of a failed save.
            try
            {
                XmlSerializer xmls = new XmlSerializer(typeof(MigratedUsersCollection));
                TextWriter _writer = new StreamWriter(filename);
                // Always writes PMLicensingComponent.MigratedUsers. The migrating list is excluded
                // by XmlIgnore, so only MigratedUsers ends up in the file.
                xmls.Serialize(_writer, PMLicensingComponent.MigratedUsers);
                _writer.Close();
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// This method is used to make it possible to write the migrated users without knowing the startuppath for the main assembly.
        /// </summary>
        public static void SerializeObjectWrapper()
        {
            // The file always lives next to the executable.
            SerializeObject(Application.StartupPath, Application.StartupPath + @"\MigratedUsers.xml");
        }

        public static bool DeSerializeObject(string sPath, string filename, List<PMLicenseKey> aoLicenseKeyList)
        {

            // Returns false only when the file is missing. Read and parse errors are swallowed and
            // still return true.
            if (!FileSystemFunctions.FileExists(filename))
            {
                return false;
            }

            try
            {
                XmlSerializer xmls = new XmlSerializer(typeof(MigratedUsersCollection));
                TextReader _reader = new StreamReader(filename);
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTDs are rejected and no resolver is set, so the file cannot pull in external
                // entities.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                XmlReader _xmlReader = XmlReader.Create(_reader, readerSettings);
                // FillValues replaces the component's migrated list and reports whether any GUID
                // was assigned.
                bool fileChanged = PMLicensingComponent.MigratedUsers.FillValues((MigratedUsersCollection)xmls.Deserialize(_xmlReader), aoLicenseKeyList);
                _xmlReader.Close();
                _reader.Close();
                // Rewrites the same file so that newly assigned GUIDs persist.
                if (fileChanged)
                {
                    //Update the file that was read from
                    SerializeObject(sPath, filename);
                }
            }
            catch
            {
            }
            return true;
        }
    }
}
