using System;
using System.Collections.Generic;
using pririvo.CoreFunctions;
using pririvo.GUI.Model;

namespace pririvo.GUI.Comparer
{
    /// <summary>
    /// Orders editor tree nodes as the profile is read: directories and keys before files and
    /// values, each group by name, ignoring case.
    /// </summary>
    public class GUITreeNodeComparer : IComparer<EditorTreeNode>
    {
        public int Compare(EditorTreeNode x, EditorTreeNode y)
        {
            bool bXContainer = IsContainer(x);
            if (bXContainer != IsContainer(y))
            {
                return bXContainer ? -1 : 1;
            }
            return String.Compare(x.Name, y.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        private static bool IsContainer(EditorTreeNode oNode)
        {
            return (oNode.Flags & (FileRegTypes.FileSystemDirectory | FileRegTypes.RegistryKey)) != 0;
        }
    }

    /// <summary>
    /// Orders ACS library nodes (vendors, products) by name, ignoring case.
    /// </summary>
    public class ACSTreeNodeComparer : IComparer<ACSTreeNode>
    {
        public int Compare(ACSTreeNode x, ACSTreeNode y)
        {
            return String.Compare(x.Name, y.Name, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
