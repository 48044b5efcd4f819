/*
 * Pairs a source and a target UserProfile with the UpdateUserMode to apply; all three properties
 * can be set freely.
 */
namespace pririvo.MainFunctions
{
    public class ProfileMigrationItem
    {
        public UserProfile oSourceProfile
        {
            get;
            set;
        }

        public UserProfile oTargetProfile
        {
            get;
            set;
        }

        public UpdateUserMode eUpdateUser
        {
            get;
            set;
        }

        public ProfileMigrationItem()
        {
            this.oSourceProfile = null;
            this.oTargetProfile = null;
            // Defaults to none, so no update is requested unless a caller sets one.
            this.eUpdateUser = UpdateUserMode.none;
        }
    }
}
