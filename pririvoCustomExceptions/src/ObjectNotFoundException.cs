using System;
using System.Runtime.Serialization;

namespace pririvo.CustomExceptions
{

	/// <summary>
	/// exception indicates that the object was not found
	/// </summary>
	/// <remarks>
	/// inherits from Exception
	/// </remarks>
	[Serializable]
	public class ObjectNotFoundException : Exception
	{

		/// <summary>
		/// Only the message constructor is public, so code outside this class cannot pass the
		/// object name when constructing the exception. It has to assign this field directly, and
		/// the field stays null if nobody does.
		/// </summary>
		public string m_sObjectName;

		/// <summary>
		/// constructs a new instance of <see cref="ObjectNotFoundException"/>
		/// </summary>
		private ObjectNotFoundException() : base()
		{
		}

		/// <summary>
		/// constructs a new instance of <see cref="ObjectNotFoundException"/> using the given string.
		/// </summary>
		/// <param name="sMessage">informative information</param>
		public ObjectNotFoundException(string sMessage)
			: base(sMessage)
		{
		}

		/// <summary>
		/// constructs a new instance of the <see cref="ObjectNotFoundException"/> with the specified <paramref name="sMessage"/> and <paramref name="oInnerException"/>.
		/// </summary>
		/// <param name="sMessage">informative message</param>
		/// <param name="oInnerException">inner exception</param>
		private ObjectNotFoundException(string sMessage, Exception oInnerException)
			: base(sMessage, oInnerException)
		{
		}

		/// <summary>
		/// constructs a new instance of the <see cref="ObjectNotFoundException"/> with the specified <paramref name="sObjectName"/> and/or <paramref name="sMessage"/>.
		/// </summary>
		/// <remarks>
		/// sets the <see cref="m_sObjectName"/> property if provided
		/// </remarks>
		/// <param name="sObjectName">name of the object that caused this exception</param>
		/// <param name="sMessage">informative message</param>
		private ObjectNotFoundException(string sObjectName, string sMessage)
			: base(sMessage)
		{
			// Assigned without a null check, so a null name is stored as given. The message goes
			// to Exception.Message separately.
			m_sObjectName = sObjectName;
		}

		/// <summary>
		/// serialization constructor.
		/// </summary>
		protected ObjectNotFoundException(
		  SerializationInfo oInfo, StreamingContext oContext)
			: base(oInfo, oContext)
		{
		}

	}

}
