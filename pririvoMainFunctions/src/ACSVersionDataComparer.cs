/*
 * Sorts version data by three keys in turn: entries with the RegistryKey bit come before those
 * without, then entries with a file or directory bit come before those without, then entries are
 * ordered by their combined parent-and-name path.
 */
using System.Collections.Generic;

using pririvo.CoreFunctions;
using static pririvo.CoreFunctions.Virtualize;
using pririvo.Logging;

namespace pririvo.MainFunctions
{
	/// <summary>
	/// Comparer for applied objects
	/// </summary>
	public class ACSVersionDataComparer : IComparer<ACSVersionData>
	{
		public int Compare(ACSVersionData x, ACSVersionData y)
		{
			// ACS_RKEYs first
			if (((int)x.ObjectType & (int)FileRegTypes.RegistryKey) != ((int)y.ObjectType & (int)FileRegTypes.RegistryKey))
			{
				// Only one side has the bit at this point, so testing x alone decides the sign.
				if (((int)x.ObjectType & (int)FileRegTypes.RegistryKey) == (int)FileRegTypes.RegistryKey)
				{
					return -1;
				}

				return 1;
			}

			// Containers after ALUs and RAFs
			bool xContainer = false;
			bool yContainer = false;
			if (((int)x.ObjectType & (int)FileRegTypes.FileSystemFile) == (int)FileRegTypes.FileSystemFile ||
				((int)x.ObjectType & (int)FileRegTypes.FileSystemDirectory) == (int)FileRegTypes.FileSystemDirectory)
			{
				xContainer = true;
			}
			if (((int)y.ObjectType & (int)FileRegTypes.FileSystemFile) == (int)FileRegTypes.FileSystemFile ||
				((int)y.ObjectType & (int)FileRegTypes.FileSystemDirectory) == (int)FileRegTypes.FileSystemDirectory)
			{
				yContainer = true;
			}

			// An entry with a file or directory bit returns -1 and so sorts ahead of one with
			// neither bit.
			if (xContainer && !yContainer)
			{
				return -1;
			}
			if (!xContainer && yContainer)
			{
				return 1;
			}

			// The default string.Compare is culture-sensitive and case-sensitive, so paths that
			// differ only in case do not compare equal.
			return string.Compare(HelperFunctions.CombinePathAndName(x.m_sParent, x.m_sName, @"\"),
				HelperFunctions.CombinePathAndName(y.m_sParent, y.m_sName, @"\"));
		}
	}
}
