using System;
using System.Runtime.Serialization;

namespace pririvo.CustomExceptions
{

	/// <summary>
	/// exception indicates that a win32 api call failed
	/// </summary>
	/// <remarks>
	/// inherits from Exception
	/// </remarks>
	[Serializable]
	public class Win32APICallFailedException : Exception
	{
		/// <summary>
		/// Only the message constructor is public, so the error code has to be assigned to this
		/// field after construction. An int defaults to 0, so a reader cannot tell a code that was
		/// never set from an actual 0.
		/// </summary>
		public int m_nErrorCode;

		/// <summary>
		/// constructs a new instance of <see cref="Win32APICallFailedException"/>
		/// </summary>
		private Win32APICallFailedException()
			: base()
		{
		}

		/// <summary>
		/// constructs a new instance of <see cref="Win32APICallFailedException"/> using the given string.
		/// </summary>
		/// <param name="sMessage">informative information</param>
		public Win32APICallFailedException(string sMessage)
			: base(sMessage)
		{
		}

		/// <summary>
		/// constructs a new instance of the <see cref="Win32APICallFailedException"/> with the specified <paramref name="sMessage"/> and <paramref name="oInnerException"/>.
		/// </summary>
		/// <param name="sMessage">informative message</param>
		/// <param name="oInnerException">inner exception</param>
		private Win32APICallFailedException(string sMessage, Exception oInnerException)
			: base(sMessage, oInnerException)
		{
		}

		/// <summary>
		/// serialization constructor.
		/// </summary>
		protected Win32APICallFailedException(
		  SerializationInfo oInfo, StreamingContext oContext)
			: base(oInfo, oContext)
		{
		}

	}

}
