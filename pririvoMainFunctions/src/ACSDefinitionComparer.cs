/*
 * Orders ACSDefinition objects by m_sName alone, using the culture-sensitive, case-sensitive
 * default string comparison.
 */
using System.Collections.Generic;

namespace pririvo.MainFunctions
{
	public class ACSDefinitionComparer : IComparer<ACSDefinition>
	{
	#region IComparer<ACSDefinition> Members

		int IComparer<ACSDefinition>.Compare(ACSDefinition x, ACSDefinition y)
		{
			return string.Compare(x.m_sName, y.m_sName);
		}
		#endregion
	}
}
