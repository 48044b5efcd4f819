using System;
using System.Runtime.Serialization;

namespace pririvo.CustomExceptions
{
	/// <summary>
	/// exception indicates that a software is expired
	/// </summary>
	/// <remarks>
	/// inherits from Exception
	/// </remarks>
	[Serializable]
	public class ExpiredException : Exception
	{

		/// <summary>
		/// constructs a new instance of <see cref="ExpiredException"/>
		/// </summary>
		public ExpiredException() : base()
		{
		}

		/// <summary>
		/// constructs a new instance of <see cref="ExpiredException"/> using the given string.
		/// </summary>
		/// <param name="sMessage">informative information</param>
		public ExpiredException(string sMessage)
			: base(sMessage)
		{
		}

		/// <summary>
		/// constructs a new instance of the <see cref="ExpiredException"/> with the specified <paramref name="sMessage"/> and <paramref name="oInnerException"/>.
		/// </summary>
		/// <param name="sMessage">informative message</param>
		/// <param name="oInnerException">inner exception</param>
		private ExpiredException(string sMessage, Exception oInnerException)
			: base(sMessage, oInnerException)
		{
		}

		/// <summary>
		/// serialization constructor.
		/// </summary>
		protected ExpiredException(
		  SerializationInfo oInfo, StreamingContext oContext)
			: base(oInfo, oContext)
		{
		}

	}

}
