using System;
using System.Xml.Serialization;

using static pririvo.CoreFunctions.Virtualize;
using pririvo.CoreFunctions;
using pririvo.Logging;
using System.Xml.Schema;

namespace pririvo.MainFunctions
{
	/// <summary>
	/// Contains the data that describes how an object will be logged.
	/// </summary>
	public class AppliedVersionData : ICloneable
	{
		#region Properties

		/// <summary>
		/// The application version name.
		/// </summary>
		public string m_sAppVer
		{
			get;
			set;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sAppVer">The application version name (if any).</param>
		public AppliedVersionData(string sAppVer)
		{
			m_sAppVer = sAppVer;
		}

		#endregion

		public object Clone()
		{
			// A null m_sAppVer is copied as null, since the constructor
			// accepts null.
			AppliedVersionData oAppVerData = new AppliedVersionData(
				this.m_sAppVer == null ? null : (string)this.m_sAppVer.Clone());

			return oAppVerData;
		}
	}
}
