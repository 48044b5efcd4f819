using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace pririvo.CustomExceptions
{
    /// <summary>
    /// Serializable exception to throw when invalid parameters are passed or a parameter combination is invalid.
    /// </summary>
    [Serializable]
    public class InvalidParameterException : Exception
    {
        /// <summary>
        /// gets the parameter value causing the exception 
        /// </summary>
        public string ParameterValue { get; set; }

        /// <summary>
        /// constructs a new instance of the <see cref="InvalidParameterException"/> with the specified message and the invalid value.
        /// </summary>
        /// <param name="parameterValue">invalid parameter value</param>
        /// <param name="message">informative message</param>
        public InvalidParameterException(string parameterValue, string message) : base(message)
        {
            // Stored as given, null included. There is no parameterless constructor, so every
            // direct creation supplies both the value and the message, with the value first.
            ParameterValue = parameterValue;
        }
        
        /// <summary>
        /// serialization constructor.
        /// </summary>
        protected InvalidParameterException(
            SerializationInfo oInfo, StreamingContext oContext)
            : base(oInfo, oContext)
        {
        }
    }
}
