/*
 * Captures a window handle and its screen rectangle, read once through GetWindowRect when
 * constructed, so Position is a snapshot that does not follow later moves; ToString prints the
 * handle in hex.
 */
using System;
using ObroVik.NativeMethods;
using System.Windows.Forms;
using System.Drawing;

namespace AdxHelper
{
    public class WindowInfo
    {
        public IntPtr Handle { get; private set; }
        public Rectangle Position { get; private set; }
        
        public WindowInfo(IntPtr handle)
        {
            this.Handle = handle;
            WinAPI.RECT rect;
            WinAPI.GetWindowRect(this.Handle, out rect);
            this.Position = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        public override string ToString()
        {
            return String.Format("hwnd {0:X}, position {1}", ((IntPtr)this.Handle).ToInt64(), this.Position.ToString());
        }
    }
}
