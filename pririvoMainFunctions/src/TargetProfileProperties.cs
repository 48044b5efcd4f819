/*
 * Holds the target-side settings of a migration project as settable values with fixed defaults.
 * MigrationProjectSettings fills them from the TargetProfiles element of a project file and writes
 * them back, mapping the three enums to and from text.
 */
using pririvo.CoreFunctions;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// Target side of the project. Its strings start empty rather than null, and saving writes only
    /// the ones that are non-empty.
    /// </summary>
    public class TargetProfileProperties
    {
        public TargetProfileProperties()
        {
            // Loading replaces each of these strings with null when its element is missing, so
            // readers must handle null as well as empty.
            this.TargetPath = string.Empty;
            this.WindowsDir = string.Empty;
            this.ProfilesDir = string.Empty;
            this.ProgramFilesDir = string.Empty;
            this.DefaultProfilePath = string.Empty;
            // Loading only ever sets flags to true, so these false defaults remain when a file
            // lacks the flag element.
            this.UpdateUser = false;
            this.UseSamePath = false;
            // These defaults match what the loading mappers return for missing or unknown text, so
            // a new object and a loaded one agree.
            this.Bitness = ConstCommons.Bitness.uninitialized;
            this.ProfileType = ConstProfiles.ProfileType.SameAsSource;
            this.ConflictHandling = ConstProfiles.ConflictHandling.Skip;
            this.TargetUPM = false;
            this.DoNotSetOwner = false;
            this.PreScript = string.Empty;
            this.PostScript = string.Empty;
        }

        public string DefaultProfilePath
        {
            get;
            set;
        }

        public string TargetPath
        {
            get;
            set;
        }

        public string ProgramFilesDir
        {
            get;
            set;
        }

        public string ProfilesDir
        {
            get;
            set;
        }

        public string WindowsDir
        {
            get;
            set;
        }

        /// <summary>
        /// When true, saving writes a TargetPathSameAsSource element with TargetPath as its text,
        /// but loading looks only at whether it exists.
        /// </summary>
        public bool UseSamePath
        {
            get;
            set;
        }

        public bool UpdateUser
        {
            get;
            set;
        }

        public ConstCommons.Bitness Bitness
        {
            get;
            set;
        }

        public ConstProfiles.ProfileType ProfileType
        {
            get;
            set;
        }

        public ConstProfiles.ConflictHandling ConflictHandling
        {
            get;
            set;
        }

        public bool TargetUPM
        {
            get;
            set;
        }

        public bool DoNotSetOwner
        {
            get;
            set;
        }

        public string PreScript
        {
            get;
            set;
        }

        public string PostScript
        {
            get;
            set;
        }
    }
}
