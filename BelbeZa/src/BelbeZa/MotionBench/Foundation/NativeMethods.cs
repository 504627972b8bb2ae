using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// Win32 calls used by the program.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Posted by a second copy of the program to HWND_BROADCAST; the running copy comes
        /// forward. A fixed number in the WM_APP range, so no call is needed to learn it.
        /// </summary>
        public const int WM_SHOW_RUNNING_INSTANCE = 0x8000 + 0x0974;

        public const int SW_RESTORE = 9;

        /// <summary>
        /// Window class style without a close button.
        /// </summary>
        public const int CS_NOCLOSE = 0x0200;

        [Flags]
        public enum MessageBoxCheckFlags : uint
        {
            OkCancel = 0x00000001,

            IconQuestion = 0x00000020
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>
        /// A message box with a "don't show again" check box; the choice is stored under
        /// regVal, and while it is set the box is not shown and iDefault is returned.
        /// Where shlwapi is not there, a plain message box with the same buttons asks each time.
        /// </summary>
        public static int SHMessageBoxCheck(IntPtr hwnd, string pszText, string pszTitle, MessageBoxCheckFlags uType, int iDefault, string pszRegVal)
        {
            try
            {
                return SHMessageBoxCheckW(hwnd, pszText, pszTitle, uType, iDefault, pszRegVal);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }

            return (int)MessageBox.Show(
                Control.FromHandle(hwnd),
                pszText,
                pszTitle,
                (uType & MessageBoxCheckFlags.OkCancel) != 0 ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK,
                (uType & MessageBoxCheckFlags.IconQuestion) != 0 ? MessageBoxIcon.Question : MessageBoxIcon.None);
        }

        [DllImport("shlwapi.dll", EntryPoint = "SHMessageBoxCheckW", CharSet = CharSet.Unicode)]
        private static extern int SHMessageBoxCheckW(IntPtr hwnd, string pszText, string pszTitle, MessageBoxCheckFlags uType, int iDefault, string pszRegVal);

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PathCompactPathEx(StringBuilder pszOut, string pszSrc, int cchMax, int dwFlags);

        /// <summary>
        /// Shortens a path to at most length characters by putting "..." in place of folders.
        /// Where shlwapi is not there, the path is returned as it is.
        /// </summary>
        public static string PathCompact(string path, int length)
        {
            try
            {
                var result = new StringBuilder(length + 1);
                PathCompactPathEx(result, path, length + 1, 0);
                return result.ToString();
            }
            catch (DllNotFoundException)
            {
                return path;
            }
            catch (EntryPointNotFoundException)
            {
                return path;
            }
        }
    }
}
