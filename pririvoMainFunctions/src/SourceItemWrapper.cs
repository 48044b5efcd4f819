namespace pririvo.MainFunctions {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    using pririvo.CoreFunctions;
    using static pririvo.CoreFunctions.ConstProfiles;
    using pririvo.CustomExceptions;
    using pririvo.Logging;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Existing class with license handling.")]
    public class SourceItemWrapper {
        /** Item type based on enum SourceItemType. */
        private SourceItemType _itemType;
        /** Path or AD OU. */
        private string _path = string.Empty;
        /** Wrapped AD User */
        private List<ADUserWrapper> _ADUsers;
        private List<ProfileWrapper> _profiles;
        private bool _countComplete;
        private bool _useRDSPath;

        private static Logger.GetLogMsg GetLog_CountOUProfilesFailed = delegate() {
            return Resources.Errors.CountOUProfilesFailed;
        };
        private static Logger.GetLogMsg GetLog_CountOUProfilesProfileNotFound = delegate() {
            return Resources.Errors.CountOUProfilesProfileNotFound;
        };
        private static Logger.GetLogMsg GetLog_CountFSProfilesFailed = delegate() {
            return Resources.Errors.CountFSProfilesFailed;
        };
        private static Logger.GetLogMsg GetLog_CountFSProfilesFailedPathDoesNotExist = delegate() {
            return Resources.Errors.CountFSProfilesFailedPathDoesNotExist;
        };
        private static Logger.GetLogMsg GetLog_CountFSProfilesFoundProfile = delegate() {
            return Resources.Information.CountFSProfilesFoundProfile;
        };
        
        public SourceItemType ItemType {
            get {
                return _itemType;
            }
            set {
                if (value != _itemType) {
                    _itemType = value;
                }
            }
        }
        public string Path {
            get {
                return _path;
            }
            set {
                // The comparison ignores case, so setting the same path in other casing keeps the
                // stored spelling.
                if (value.ToLower() != _path.ToLower()) {
                    _path = value;
                }
            }
        }
        public List<ADUserWrapper> ADUsers {
            get {
                return _ADUsers;
            }
            set {
                if (value != _ADUsers) {
                    _ADUsers = value;
                }
            }
        }

        public List<ProfileWrapper> Profiles {
            get {
                return _profiles;
            }
            set {
                if (value != _profiles) {
                    _profiles = value;
                }
            }
        }
        public bool UseRDSPath {
            get { return _useRDSPath; }
            set { 
                if (value != _useRDSPath) {
                    _useRDSPath = value;
                }
            }
        }

        /** Constructor for share */
        public SourceItemWrapper(SourceItemType eType, String sPath) {
            this.Path = sPath;
            this.ItemType = eType;
            this.Profiles = new List<ProfileWrapper>();
            this.ADUsers = new List<ADUserWrapper>();
        }

        public SourceItemWrapper(SourceItemType eType, String sPath, Boolean useRDSPath) {
            this.Path = sPath;
            this.ItemType = eType;
            this.Profiles = new List<ProfileWrapper>();
            this.ADUsers = new List<ADUserWrapper>();
            this.UseRDSPath = useRDSPath;
        }

        /// <summary>
        /// Counts all profiles from all subfolders of a share or from all users of a specified ou
        /// </summary>
        /// <param name="bUpdateUser">profiles will be marked for ad update</param>
        /// <param name="bUseRDSPath">profiles marked for ad update will be either the profilepath or the rdsprofilepath</param>
        public void CountProfiles(Boolean bUpdateUser, Boolean bUseRDSPath, List<ADVariableWrapper> loVars) {
            // Both source types need a path: the share root, or the directory unit to query.
            if (String.IsNullOrEmpty(this.Path)) {
                throw (new System.ArgumentNullException("Path"));
            }

            switch (ItemType) {
                case SourceItemType.Share:
                    CountFSProfilesRecursive(this.Path, bUpdateUser, bUseRDSPath);
                    break;
                case SourceItemType.OU:
                    CountOUProfiles(bUpdateUser, bUseRDSPath, loVars);
                    break;
                default:
                    throw (new System.ArgumentException("ItemType"));
            }
            // For a share, set even when the walk logged errors, so missing folders are not
            // searched again until a forced update; an OU sets it only after a successful query.
            if (ItemType == SourceItemType.Share) {
                _countComplete = true;
            }
        }

        /// <summary>
        /// Supports incremental profilesize determination by identifying new profiles and users since the last profile size determination.
        /// </summary>
        public void UpdateProfiles(Boolean bUpdateUser, Boolean bUseRDSPath, Boolean bForce, List<ADVariableWrapper> loVars) {
            // OU profiles are rebuilt from the user list on every count, while share profiles are
            // kept unless a forced update walks the share again.
            if (ItemType == SourceItemType.OU || bForce) {
                Profiles.Clear();
            }

            // Keeps the cached result only when not forced, so bForce makes the next count query
            // the directory or walk the share again.
            _countComplete = (!bForce) && _countComplete;

            CountProfiles(bUpdateUser, bUseRDSPath, loVars);
        }

        /// <summary>
        /// Returns the variable names found in every user's profile and RDS profile paths; names
        /// can repeat. Shares give an empty list.
        /// </summary>
        public List<String> GetADVars() {
            List<String> variables = new List<String>();
            if (ItemType != SourceItemType.OU) {
                return variables;
            }

            foreach (ADUserWrapper user in ADUsers) {
                variables.AddRange(HelperFunctions.GetEnvironmentVariables(user.ProfilePath));
                variables.AddRange(HelperFunctions.GetEnvironmentVariables(user.TSProfilePath));
            }

            return variables;
        }

        /// <summary>
        /// After setting the replacement variables the ad users/profiles are recalculated so the profiles are summarized by path.
        /// Only works on OU source types
        /// </summary>
        /// <param name="bUpdateUser"></param>
        /// <param name="bUseRDSPath"></param>
        public void UpdateProfileCount(Boolean bUpdateUser, Boolean bUseRDSPath, List<ADVariableWrapper> variables) {
            // Share profiles come from folders, so there are no paths to substitute.
            if (ItemType != SourceItemType.OU)
                return;

            ADUsersToProfiles(bUpdateUser, bUseRDSPath, variables);
        }

        /// <summary>
        /// For Profile_Migrator, need to display the source name in UI
        /// </summary>
        /// <returns></returns>
        public override String ToString() {
            return Path;
        }

        private void CountOUProfiles(Boolean bUpdateUser, Boolean bUseRDSPath, List<ADVariableWrapper> loVars) {
            // The user list is fetched once; later calls only rebuild Profiles from the cached
            // users, for example after the substitution variables change.
            if (!_countComplete) {
                try {
                    ADUsers = Migrator.GetProfilesFromOU(Path);
                    _countComplete = true;
                }
                catch (Exception ex) {
                    Logger.Log(LogSeverities.Error, LogCategories.General, GetLog_CountOUProfilesFailed, new string[] { Path, ex.Message });
                    // On failure the flag stays false, so the next count tries the directory
                    // again.
                    Profiles = new List<ProfileWrapper>();
                }
            }

            ADUsersToProfiles(bUpdateUser, bUseRDSPath, loVars);
        }

        /// <summary>
        /// Builds one profile entry per user whose chosen path, after substitution, holds a
        /// recognised profile; users with an empty path are skipped.
        /// </summary>
        private void ADUsersToProfiles(Boolean bUpdateUser, Boolean bUseRDSPath, List<ADVariableWrapper> loVars) {
            // if profile count was reset
            Profiles.Clear();

            String sProfilePath;
            UpdateUserMode eMode;
            foreach (ADUserWrapper userObj in ADUsers) {
                sProfilePath = bUseRDSPath ? userObj.TSProfilePath : userObj.ProfilePath;
                // bUpdateUser off gives none; on, bUseRDSPath picks RDSProfilePath or ProfilePath.
                eMode = (bUpdateUser) ? (bUseRDSPath) ? UpdateUserMode.RDSProfilePath : UpdateUserMode.ProfilePath : UpdateUserMode.none;

                // continue if profilepath is empty
                if (String.IsNullOrEmpty(sProfilePath)) {
                    continue;
                }

                // replace values for username and userdomain
                sProfilePath = sProfilePath.ToLower().Replace("%username%".ToLower(), userObj.UserName);
                sProfilePath = sProfilePath.ToLower().Replace("%userdomain%".ToLower(), userObj.UserDomain);

                // replace AD Vars, if not null
                if (loVars != null) {
                    // Variables are applied in list order, so a value that contains another
                    // variable's placeholder is replaced again by a later entry.
                    foreach (ADVariableWrapper objVar in loVars) {
                        sProfilePath = sProfilePath.ToLower().Replace(objVar.Variable.ToLower(), objVar.Value);
                    }
                }

                // add to profiles if profile found
                try {
                    // test if profile without suffix exists
                    if (ProfileFunctions.GetProfileType(sProfilePath, userObj.UserName) != ProfileType.uninitialized) {
                        Profiles.Add(new ProfileWrapper(sProfilePath, eMode));
                        Logger.Log(LogSeverities.Info, LogCategories.General, GetLog_CountFSProfilesFoundProfile, new string[] { sProfilePath });
                    }
                    else if (ProfileFunctions.GetProfileType(sProfilePath + ".v2", userObj.UserName) != ProfileType.uninitialized) {
                        Profiles.Add(new ProfileWrapper(sProfilePath + ".v2", eMode));
                        Logger.Log(LogSeverities.Info, LogCategories.General, GetLog_CountFSProfilesFoundProfile, new string[] { sProfilePath + ".v2" });
                    }
                    else {
                        // Thrown only to reach the shared handler below, which logs both tried
                        // paths.
                        throw (new ObjectNotFoundException(sProfilePath));
                    }
                }
                catch {
                    Logger.Log(LogSeverities.Error, LogCategories.General, GetLog_CountOUProfilesProfileNotFound, new string[] { sProfilePath, sProfilePath + ".v2" });
                }
            }
        }

        /// <summary>
        /// Depth-first walk from sPath that adds each folder recognised as a profile.
        /// </summary>
        private void CountFSProfilesRecursive(String sPath, Boolean bUpdateUser, Boolean bUseRDSPath) {
            // A finished count makes every later call return at once, so a share is walked only
            // once unless UpdateProfiles is forced.
            if (_countComplete) {
                return;
            }

            // list containing child folders from the start folder
            List<String> subdirs = new List<String>();
            if (FileSystemFunctions.DirExists(sPath) == false) {
                Logger.Log(LogSeverities.Error, LogCategories.General, GetLog_CountFSProfilesFailedPathDoesNotExist, new string[] { sPath });
                return;
            }

            try {
                // check if the current folder is profile
                if (ProfileFunctions.GetProfileType(sPath, String.Empty) != ProfileType.uninitialized) {
                    // Same mode mapping as in ADUsersToProfiles.
                    UpdateUserMode eUpdateUser = UpdateUserMode.none;
                    if (bUpdateUser) {
                        if (bUseRDSPath) {
                            eUpdateUser = UpdateUserMode.RDSProfilePath;
                        }
                        else {
                            eUpdateUser = UpdateUserMode.ProfilePath;
                        }
                    }
                    else {
                        eUpdateUser = UpdateUserMode.none;
                    }

                    Profiles.Add(new ProfileWrapper(sPath, eUpdateUser));
                    Logger.Log(LogSeverities.Info, LogCategories.General, GetLog_CountFSProfilesFoundProfile, new string[] { sPath });
                }
                else {
                    // no profile in the given dir -> go deeper
                    FileSystemFunctions.GetAllChildsFromDir(sPath, subdirs, null);
                    foreach (String path in subdirs) {
                        // Child names are joined to the current folder with a backslash to form
                        // the full path.
                        CountFSProfilesRecursive(HelperFunctions.CombinePathAndName(sPath, path, "\\"), bUpdateUser, bUseRDSPath);
                    }
                }
            }
            catch (Exception e) {
                Logger.Log(LogSeverities.Error, LogCategories.General, GetLog_CountFSProfilesFailed, new string[] { sPath, e.Message });
            }
        }
    }
}
