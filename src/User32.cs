/*
 * Declares user32.dll entry points for scrolling a window's contents and playing a system beep,
 * with a RECT struct laid out sequentially to match the native rectangle.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace MMO
{
    class User32
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        [Serializable]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// Right and Bottom are derived as Left plus Width and Top plus Height, so
            /// Rectangle(10, 20, 30, 40) gives right 40 and bottom 60.
            /// </summary>
            public RECT(Rectangle rect)
            {
                left = rect.Left;
                right = rect.Right;
                top = rect.Top;
                bottom = rect.Bottom;
            }
        };

        [DllImport("user32.dll")]
        public static extern int ScrollWindow(IntPtr hWnd, int dx, int dy, IntPtr prcScroll, IntPtr prcClip);
        [DllImport("user32.dll")]
        public static extern int ScrollWindowEx(IntPtr hWnd, int dx, int dy, IntPtr prcScroll, IntPtr prcClip, IntPtr hrgnUpdate, IntPtr prcUpdate, uint flags);
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern void MessageBeep(uint uType);

    }
}
