// Stand-in for the Win32 helpers of the maker's C1.Util.Win, which no package registry serves:
// the three user32 calls that the designer glyphs make.
using System;
using System.Runtime.InteropServices;

namespace C1.Util.Win
{
    /// <summary>
    /// user32 functions used by the design-time glyphs.
    /// </summary>
    internal static class Win32
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, uint cmd);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int index);
    }
}
