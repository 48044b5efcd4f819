using System.Runtime.InteropServices;
using System;

namespace pririvo.GUI.Resources {
    ////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// A rectangle defined by its edges.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [Serializable]
    public struct RECT {
        /// <summary>
        /// The left
        /// </summary>
        public int Left;
        /// <summary>
        /// The top
        /// </summary>
        public int Top;
        /// <summary>
        /// The right
        /// </summary>
        public int Right;
        /// <summary>
        /// The bottom
        /// </summary>
        public int Bottom;

        /// <summary>
        /// Initializes a new instance of the <see cref="RECT"/> class.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="right">The right.</param>
        /// <param name="bottom">The bottom.</param>
        public RECT(int left, int top, int right, int bottom) {
            // Right and Bottom are edges, not sizes: new RECT(10, 20, 110, 70) is 100 wide and 50
            // high. Sequential layout keeps the fields in Left, Top, Right, Bottom order for
            // native calls.
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// A point defined by its coordinates.
    /// </summary>
    [Serializable]
    public struct POINT {
        /// <summary>
        /// The X
        /// </summary>
        public int X;
        /// <summary>
        /// The Y
        /// </summary>
        public int Y;

        /// <summary>
        /// Initializes a new instance of the <see cref="POINT"/> class.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public POINT(int x, int y) {
            // Structs default to sequential layout, so X precedes Y here even without the
            // attribute.
            this.X = x;
            this.Y = y;
        }
    }
}
