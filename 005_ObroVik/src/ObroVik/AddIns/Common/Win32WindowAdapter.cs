/*
 * Wraps a raw window handle for WinForms APIs that take an IWin32Window.
 */
using System;
using System.Windows.Forms;

namespace ObroVik.Addins.Common
{
	public class Win32WindowAdapter : IWin32Window
	{
		public Win32WindowAdapter(IntPtr windowHandle)
		{
			Handle = windowHandle;
		}

		public IntPtr Handle { get; private set; }
	}
}
