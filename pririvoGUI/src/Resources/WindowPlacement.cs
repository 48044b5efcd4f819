using System;
using System.Runtime.InteropServices;

namespace pririvo.GUI.Resources
{
    /// <summary>
    /// Placement of a window, laid out like the Win32 WINDOWPLACEMENT: showCmd is one of the
    /// GUIConstants.SW_* values, rcNormalPosition the bounds of the restored window.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [Serializable]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public int showCmd;
        public POINT ptMinPosition;
        public POINT ptMaxPosition;
        public RECT rcNormalPosition;
    }
}
