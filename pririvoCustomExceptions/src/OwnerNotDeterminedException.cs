using System;
using System.Runtime.Serialization;

namespace pririvo.CustomExceptions
{
	/// <summary>
	/// exception indicates that the owner of an object could not be determined
	/// </summary>
	/// <remarks>
	/// inherits from Exception
	/// </remarks>
	[Serializable]
	public class OwnerNotDeterminedException : Exception
	{
		/// <summary>
		/// Set only by the two-string constructor. An exception built with the message-only
		/// constructor leaves it null unless code assigns the public field directly.
		/// </summary>
		public string m_sObjectName;

		/// <summary>
		/// constructs a new instance of <see cref="OwnerNotDeterminedException"/>
		/// </summary>
		private OwnerNotDeterminedException()
			: base()
		{
		}

		/// <summary>
		/// constructs a new instance of <see cref="OwnerNotDeterminedException"/> using the given string.
		/// </summary>
		/// <param name="sMessage">informative information</param>
		public OwnerNotDeterminedException(string sMessage)
			: base(sMessage)
		{
		}

		/// <summary>
		/// constructs a new instance of the <see cref="OwnerNotDeterminedException"/> with the specified <paramref name="sMessage"/> and <paramref name="oInnerException"/>.
		/// </summary>
		/// <param name="sMessage">informative message</param>
		/// <param name="oInnerException">inner exception</param>
		private OwnerNotDeterminedException(string sMessage, Exception oInnerException)
			: base(sMessage, oInnerException)
		{
		}

		/// <summary>
		/// constructs a new instance of the <see cref="OwnerNotDeterminedException"/> with the specified <paramref name="sObjectName"/> and/or <paramref name="sMessage"/>.
		/// </summary>
		/// <remarks>
		/// sets the <see cref="m_sObjectName"/> property if provided
		/// </remarks>
		/// <param name="sObjectName">name of the object that caused this exception</param>
		/// <param name="sMessage">informative message</param>
		public OwnerNotDeterminedException(string sObjectName, string sMessage)
			: base(sMessage)
		{
			// The name comes first and the message second. Both are strings, so swapped arguments
			// still compile and put the name into Message. A null name is stored without a check.
			m_sObjectName = sObjectName;
		}

		/// <summary>
		/// serialization constructor.
		/// </summary>
		protected OwnerNotDeterminedException(
		  SerializationInfo oInfo, StreamingContext oContext)
			: base(oInfo, oContext)
		{
		}

	}

}
