namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Attributes of filesystem objects
    /// </summary>
    public class FileSystemAttribs
    {
        /// <summary>
        /// Private constructor: only static attribute masks are exposed.
        /// </summary>
        private FileSystemAttribs() { }

        /// <summary>
        /// Object is read-only
        /// </summary>
        public static uint FILE_ATTR_READONLY = 0x00000001;

        /// <summary>
        /// Object is hidden
        /// </summary>
        public static uint FILE_ATTR_HIDDEN = 0x00000002;

        /// <summary>
        /// Object is a part of the system
        /// </summary>
        public static uint FILE_ATTR_SYSTEM = 0x00000004;

        /// <summary>
        /// Object is a directory
        /// </summary>
        public static uint FILE_ATTR_DIRECTORY = 0x00000010;
    }
}
