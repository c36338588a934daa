/*
 * Declares managed copies of the native header flags and HDITEM layout, plus two SendMessage
 * overloads: one for plain integer arguments, one that passes a HeaderItem by reference so the
 * header control can read or fill it.
 */
using System;
using System.Runtime.InteropServices;

namespace media_transporter2.GUI
{
    /// <summary>
    /// Window messages and the list view header structures used to show the sort marks.
    /// </summary>
    public static class Win32ApiHelper
    {
        [Flags]
        public enum HeaderItemMask : uint
        {
            /// <summary>
            /// Tells the header control to use only the Format field of a HeaderItem.
            /// </summary>
            Format = 0x0004,
        }

        [Flags]
        public enum ListViewColumnFormat : int
        {
            SortDown = 0x0200,
            SortUp = 0x0400,
        }

        /// <summary>
        /// HDITEM: one column of a header control.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HeaderItem
        {
            /// <summary>
            /// Sequential layout keeps the native field order, so fields must not be reordered or
            /// removed.
            /// </summary>
            public HeaderItemMask Mask;
            public int Width;
            public IntPtr Text;
            public IntPtr Bitmap;
            public int TextMax;
            public ListViewColumnFormat Format;
            public IntPtr Param;
            public int Image;
            public int Order;
            public uint Type;
            public IntPtr Filter;
            public uint State;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref HeaderItem lParam);
    }
}
