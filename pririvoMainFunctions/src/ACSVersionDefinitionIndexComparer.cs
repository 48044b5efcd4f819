/*
 * Orders version definitions by descending m_nVersionIndex, so sorting puts the highest index
 * first, and equal indexes compare as zero.
 */
using System.Collections.Generic;

namespace pririvo.MainFunctions
{
    public class ACSVersionDefinitionIndexComparer : IComparer<ACSVersionDefinition>
    {
        int IComparer<ACSVersionDefinition>.Compare(ACSVersionDefinition x, ACSVersionDefinition y)
        {
            if (x.m_nVersionIndex < y.m_nVersionIndex)
                return 1;

            if (x.m_nVersionIndex > y.m_nVersionIndex)
                return -1;

            return 0;
        }
    }
}
