/*
 * Pairs a directory path with an UpdateUserMode. The constructor sets both, and both stay writable
 * afterwards.
 */
namespace pririvo.MainFunctions
{
    public class ProfileWrapper
    {
        /// <summary>
        /// These defaults, an empty path and UpdateUserMode.none, last only until the constructor
        /// assigns both fields.
        /// </summary>
        private string _path = string.Empty;
        private UpdateUserMode _updateMode = UpdateUserMode.none;

        public string Path
        {
            get { return _path; }
            set
            {
                if (value != _path)
                {
                    _path = value;
                }
            }
        }

        public UpdateUserMode UpdateMode
        {
            get { return _updateMode; }
            set
            {
                if (value != _updateMode)
                {
                    _updateMode = value;
                }
            }
        }

        public ProfileWrapper(string dir, UpdateUserMode updateMode)
        {
            Path = dir;
            UpdateMode = updateMode;
        }
    }
}
