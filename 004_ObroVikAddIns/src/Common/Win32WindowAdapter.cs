/*
 * Wraps a raw window handle as an IWin32Window so it can be passed as owner to WinForms dialogs.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace ObroVik.AddIns.Common
{
    [ComVisible(false)]
    public class Win32WindowAdapter : IWin32Window
    {
        public Win32WindowAdapter(IntPtr windowHandle)
        {
            Handle = windowHandle;
        }
        public IntPtr Handle { get; private set; }
    }
}
