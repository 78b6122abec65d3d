using System;
using System.Runtime.InteropServices;

using ObroVik.AddIns.Windows;

namespace ObroVik.AddIns.Templates
{
	/// <summary>
	/// Holds the handle of a window that is told when the stop button of the progress dialog is clicked.
	/// </summary>
	[ComVisible(false)]
	public class WindowStopListener
	{
		public IntPtr Handle
		{
			get
			{
				return _handle;
			}
		}

		IntPtr _handle = IntPtr.Zero;
		public WindowStopListener(IntPtr handle)
		{
			_handle = handle;
		}

		/// <summary>
		/// SendMessage blocks the dialog thread until the listener window has handled the message.
		/// </summary>
		public void SendStopClickedCommand()
		{
			ProgressForm.MsgProgressCommand.SendMessage(Handle, (IntPtr)ProgressCommand.cmdStopClicked, IntPtr.Zero);
		}
	}
}
