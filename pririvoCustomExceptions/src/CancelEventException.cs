using System;
using System.Runtime.Serialization;

namespace pririvo.CustomExceptions
{
    /// <summary>
    /// exception indicates that a singneld cancel event occourred
    /// </summary>
    /// <remarks>
    /// inherits from Exception
    /// </remarks>
    [Serializable]
    public class CancelEventException : Exception
    {
        /// <summary>
        /// Only the parameterless constructor is public, so code outside this class creates the
        /// exception without a message and has to assign this field directly afterwards. It stays
        /// null until then, and as a public field any code holding the exception can read or
        /// overwrite it.
        /// </summary>
        public string m_sObjectName;

        /// <summary>
        /// constructs a new instance of <see cref="CancelEventException"/>
        /// </summary>
        public CancelEventException()
            : base()
        {
        }

        /// <summary>
        /// constructs a new instance of <see cref="CancelEventException"/> using the given string.
        /// </summary>
        /// <param name="sMessage">informative information</param>
        private CancelEventException(string sMessage)
            : base(sMessage)
        {
        }

        /// <summary>
        /// constructs a new instance of the <see cref="CancelEventException"/> with the specified <paramref name="sMessage"/> and <paramref name="oInnerException"/>.
        /// </summary>
        /// <param name="sMessage">informative message</param>
        /// <param name="oInnerException">inner exception</param>
        private CancelEventException(string sMessage, Exception oInnerException)
            : base(sMessage, oInnerException)
        {
        }

        /// <summary>
        /// serialization constructor.
        /// </summary>
        protected CancelEventException(SerializationInfo oInfo, StreamingContext oContext)
            : base(oInfo, oContext)
        {
        }

    }

}
