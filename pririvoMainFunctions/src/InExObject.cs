/*
 * Bundles a parent string, a name string and a recurse flag; the constructor takes the parent
 * first, then the name.
 */
using System;

namespace pririvo.MainFunctions
{
    public class InExObject
    {
        public string m_sName { get; set; }
        public string m_sParent { get; set; }
        public Boolean m_bRecurse { get; set; }
        public InExObject(string sParent, string sName, Boolean bRecurse)
        {
            m_sParent = sParent;
            m_sName = sName;
            m_bRecurse = bRecurse;
        }
    }
}
