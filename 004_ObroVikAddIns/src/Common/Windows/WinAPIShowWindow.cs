/*
 * Shows a form without taking focus and pins it above non-topmost windows. ShowInactiveTopmost
 * first shows the window with SW_SHOWNOACTIVATE. SetWindowPos then moves it into the topmost band,
 * passing the form's current bounds so its position and size stay the same.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common.Windows
{
    public static class WinAPIShowWindow
    {
        public const int SW_SHOWNOACTIVATE = 4;
        public const int HWND_TOPMOST = -1;
        public const uint SWP_NOACTIVATE = 0x0010;

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(
             int hWnd,
             int hWndInsertAfter,
             int X,
             int Y,
             int cx,
             int cy,
             uint uFlags);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);

        public static void ShowInactiveTopmost(Form frm)
        {
            ShowWindow(frm.Handle, SW_SHOWNOACTIVATE);

            SetWindowPos(frm.Handle.ToInt32(), HWND_TOPMOST,
            frm.Left, frm.Top, frm.Width, frm.Height,
            SWP_NOACTIVATE);
        }
    }
}
