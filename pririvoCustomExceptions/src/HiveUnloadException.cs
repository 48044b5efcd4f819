/*
 * Declares a serializable exception with no state of its own; each constructor passes its
 * arguments on to the matching Exception constructor.
 */
using System;

namespace pririvo.CustomExceptions
{
    [Serializable]
    public class HiveUnloadException : Exception
    {
        public HiveUnloadException()
        {

        }

        public HiveUnloadException(string message) : base(message)
        {

        }

        public HiveUnloadException(string message, Exception innerException) : base(message, innerException)
        {

        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which holds only base Exception state
        /// because this class adds no fields.
        /// </summary>
        protected HiveUnloadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {

        }
    }
}
