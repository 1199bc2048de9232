/*
 * Declares three user32 functions and the show-state codes for ShowWindowAsync. Together they can
 * test whether a window is minimized, change its show state without waiting, and bring it to the
 * foreground.
 */
using System;
using System.Runtime.InteropServices;

namespace PCApp
{
    /// <summary>
    /// Windows API (user32)
    /// </summary>
    internal static class WindowsAPI
    {
        public enum ShowWindowEnum
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            /// <summary>
            /// Restores a minimized window to its previous size and position.
            /// </summary>
            SW_RESTORE = 9,
        }

        [DllImport("user32.dll")]
        public static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, ShowWindowEnum nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
