using System;
using System.Runtime.Serialization;

namespace pririvo.Licensing
{
	/// <summary>
	/// Thrown whenever the signature of a license key does not match the public/private key pair.
	/// </summary>
	[Serializable()]
	public class InvalidSignatureException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidSignatureException"/> class.
		/// </summary>
		public InvalidSignatureException() : base() {}

		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidSignatureException"/> class with a specified error message.
		/// </summary>
		/// <param name="sMessage">A message that describes the error.</param>
		public InvalidSignatureException(string sMessage) : base(sMessage) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidSignatureException"/> class with a specified error message and
		/// a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="sMessage">A message that describes the error.</param>
		/// <param name="oInnerException">The exception that is the cause of the current exception. If the <paramref name="oInnerException"/> 
		/// parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
		public InvalidSignatureException(string sMessage, Exception oInnerException) : base(sMessage, oInnerException) {}
			
		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidSignatureException"/> class with serialized data.
		/// </summary>
		/// <param name="oInfo">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="oContext">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
		protected InvalidSignatureException(SerializationInfo oInfo, StreamingContext oContext) : base(oInfo, oContext) { }
	}
}
