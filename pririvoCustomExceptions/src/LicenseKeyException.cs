using System;
using System.Runtime.Serialization;

namespace pririvo.CustomExceptions
{

	/// <summary>
	/// exception indicates that the provided <see cref="string"/> is not a valid license key
	/// </summary>
	/// <remarks>
	/// inherits from Exception
	/// </remarks>
	[Serializable]
	public class LicenseKeyException : Exception
	{

		/// <summary>
		/// Holds the key exactly as passed, and as a public field any code holding the exception
		/// can read or overwrite it. It is null when the message-only constructor is used.
		/// </summary>
		public string m_sLicenceKey;

		/// <summary>
		/// constructs a new instance of <see cref="LicenseKeyException"/>
		/// </summary>
		private LicenseKeyException() : base()
		{
		}

		/// <summary>
		/// constructs a new instance of <see cref="LicenseKeyException"/> using the given string.
		/// </summary>
		/// <param name="sMessage">informative information</param>
		public LicenseKeyException(string sMessage)
			: base(sMessage)
		{
		}

		/// <summary>
		/// constructs a new instance of the <see cref="LicenseKeyException"/> with the specified <paramref name="sMessage"/> and <paramref name="oInnerException"/>.
		/// </summary>
		/// <param name="sMessage">informative message</param>
		/// <param name="oInnerException">inner exception</param>
		private LicenseKeyException(string sMessage, Exception oInnerException)
			: base(sMessage, oInnerException)
		{
		}

		/// <summary>
		/// constructs a new instance of the <see cref="LicenseKeyException"/> with the specified <paramref name="sLicenceKey"/> and/or <paramref name="sMessage"/>.
		/// </summary>
		/// <remarks>
		/// sets the <see cref="m_sLicenceKey"/> property if provided
		/// </remarks>
		/// <param name="sLicenceKey">license key that caused this exception</param>
		/// <param name="sMessage">informative message</param>
		public LicenseKeyException(string sLicenceKey, string sMessage)
			: base(sMessage)
		{
			// The key comes first and the message second. Both are strings, so swapped arguments
			// still compile and put the key into Message. A null key is stored without a check.
			m_sLicenceKey = sLicenceKey;
		}

		/// <summary>
		/// serialization constructor.
		/// </summary>
		protected LicenseKeyException(
		  SerializationInfo oInfo, StreamingContext oContext)
			: base(oInfo, oContext)
		{
		}

	}

}
