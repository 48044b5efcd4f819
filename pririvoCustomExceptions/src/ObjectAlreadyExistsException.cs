using System;
using System.Runtime.Serialization;

namespace pririvo.CustomExceptions
{
	/// <summary>
	/// exception indicates that the object tried to be created already exists
	/// </summary>
	/// <remarks>
	/// inherits from Exception
	/// </remarks>
	[Serializable]
	public class ObjectAlreadyExistsException : Exception
	{

		/// <summary>
		/// Only the message constructor is public, so code outside this class cannot pass the
		/// object name when constructing the exception. It has to assign this field directly, and
		/// the field stays null if nobody does.
		/// </summary>
		public string m_sObjectName;

		/// <summary>
		/// constructs a new instance of <see cref="ObjectAlreadyExistsException"/>
		/// </summary>
		private ObjectAlreadyExistsException() : base()
		{
		}

		/// <summary>
		/// constructs a new instance of <see cref="ObjectAlreadyExistsException"/> using the given string.
		/// </summary>
		/// <param name="sMessage">informative information</param>
		public ObjectAlreadyExistsException(string sMessage)
			: base(sMessage)
		{
		}

		/// <summary>
		/// constructs a new instance of the <see cref="ObjectAlreadyExistsException"/> with the specified <paramref name="sMessage"/> and <paramref name="oInnerException"/>.
		/// </summary>
		/// <param name="sMessage">informative message</param>
		/// <param name="oInnerException">inner exception</param>
		private ObjectAlreadyExistsException(string sMessage, Exception oInnerException)
			: base(sMessage, oInnerException)
		{
		}

		/// <summary>
		/// constructs a new instance of the <see cref="ObjectAlreadyExistsException"/> with the specified <paramref name="sObjectName"/> and/or <paramref name="sMessage"/>.
		/// </summary>
		/// <remarks>
		/// sets the <see cref="m_sObjectName"/> property if provided
		/// </remarks>
		/// <param name="sObjectName">name of the object that caused this exception</param>
		/// <param name="sMessage">informative message</param>
		private ObjectAlreadyExistsException(string sObjectName, string sMessage)
			: base(sMessage)
		{
			// Assigned without a null check, so a null name is stored as given, while the message
			// is kept separately in Exception.Message.
			m_sObjectName = sObjectName;
		}

		/// <summary>
		/// serialization constructor.
		/// </summary>
		protected ObjectAlreadyExistsException(
		  SerializationInfo oInfo, StreamingContext oContext)
			: base(oInfo, oContext)
		{
		}

	}

}
