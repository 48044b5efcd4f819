using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace pririvo.CustomExceptions
{
    /// <summary>
    /// thrown to indicate that error occured while trying to load or unload a specific registry hive file.
    /// </summary>
    [Serializable]
    public class HiveLoadException : Exception
    {
        /// <summary>
        /// Without a message, Message falls back to the runtime's default text.
        /// </summary>
        public HiveLoadException()
        {

        }

        public HiveLoadException(string message) : base(message)
        {

        }

        public HiveLoadException(string message, Exception innerException) : base(message, innerException)
        {

        }

        /// <summary>
        /// Lets the runtime rebuild the exception when it is deserialized.
        /// </summary>
        protected HiveLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {

        }

    }

}
