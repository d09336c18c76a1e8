/*
 * Declares the user32 window functions as P/Invoke calls, with their BOOL results marshalled to
 * bool.
 */
using System;
using System.Runtime.InteropServices;

namespace Pritatro.Common.Utilities
{
    /// <summary>
    /// user32 calls App uses to bring the running monitor's window forward.
    /// </summary>
    internal static class NativeMethods
    {
        public enum ShowMode
        {
            /// <summary>
            /// Matches the Win32 SW_RESTORE value of ShowWindow, which restores a minimized window
            /// to its earlier size and position.
            /// </summary>
            Restore = 9
        }

        /// <summary>
        /// FindWindow returns IntPtr.Zero when no window matches.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindowAsync(IntPtr hWnd, ShowMode showMode);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
