using System;
using System.Runtime.InteropServices;
using NM = ObroVik.AddIns.Windows.NativeMethods;

namespace ObroVik.AddIns.Common.Windows
{
    /// <summary>
    /// Win32 calls of the Common.Windows helpers (window messages, subclassing, screen DPI); most
    /// go through <see cref="NM"/>, the add-ins' own declarations.
    /// </summary>
    [ComVisible(false)]
    public static class WinAPI
    {
        public const int GWL_WNDPROC = (int)NM.WindowLongParam.GWL_WNDPROC;

        public delegate IntPtr WndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// A handler that sets Instead returns the result itself; otherwise the window's own
        /// procedure runs.
        /// </summary>
        public delegate int CustomWndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ref bool Instead);

        public static bool x64 { get { return NM.x64; } }

        /// <summary>
        /// Logical pixels per inch of the screen; 96 is 100 %.
        /// </summary>
        public static int GetSystemDpi { get { return ObroVik.NativeMethods.WinAPI.GetSystemDpi(); } }

        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessageW", CharSet = CharSet.Unicode)]
        public static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessageA(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool PostMessageA(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        public static extern int GetUserDefaultLCID();

        /// <summary>
        /// SendMessage in the W or A form that matches the window.
        /// </summary>
        public static IntPtr SendMessageCheckUnicode(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam)
        {
            return NM.IsWindowUnicode(hWnd) ? NM.SendMessage(hWnd, Msg, wParam, lParam) : SendMessageA(hWnd, Msg, wParam, lParam);
        }

        /// <summary>
        /// PostMessage in the W or A form that matches the window.
        /// </summary>
        public static bool PostMessageCheckUnicode(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam)
        {
            return NM.IsWindowUnicode(hWnd) ? NM.PostMessage(hWnd, Msg, wParam, lParam) : PostMessageA(hWnd, Msg, wParam, lParam);
        }

        public static bool IsWindow(IntPtr hWnd)
        {
            return NM.IsWindow(hWnd);
        }

        public static IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam)
        {
            return NM.CallWindowProc(lpPrevWndFunc, hWnd, Msg, wParam, lParam);
        }

        public static IntPtr GetWindowLongCheckUnicode(IntPtr hWnd, int nIndex)
        {
            return NM.GetWindowLongCheckUnicode(hWnd, (NM.WindowLongParam)nIndex);
        }

        public static IntPtr SetWindowLongCheckUnicode(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            return NM.SetWindowLongCheckUnicode(hWnd, nIndex, dwNewLong);
        }

        /// <summary>
        /// Installs proc as the window's procedure; the caller keeps proc alive while it is installed.
        /// </summary>
        public static IntPtr SetWindowProcCheckUnicode(IntPtr hWnd, int nIndex, WndProc proc)
        {
            return NM.SetWindowLongCheckUnicode(hWnd, nIndex, Marshal.GetFunctionPointerForDelegate(proc));
        }

        public static uint SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong)
        {
            return NM.SetWindowLong(hWnd, nIndex, dwNewLong);
        }
    }
}
