namespace ObroVik.NativeMethods
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Sending and posting a message by its WinAPI.Messages value, and conversions between
	/// System.Drawing rectangles and the Win32 structures.
	/// </summary>
	public static class Extensions
	{
		/// <summary>
		/// Posts msg to the window; a zero handle names no window, so nothing is posted then.
		/// </summary>
		public static void Post(this WinAPI.Messages msg, IntPtr hWnd, IntPtr wParam, IntPtr lParam)
		{
			if (hWnd != IntPtr.Zero)
				WinAPI.PostMessage(hWnd, (int)msg, wParam, lParam);
		}

		public static IntPtr Send(this WinAPI.Messages msg, IntPtr hWnd, IntPtr wParam, IntPtr lParam)
		{
			return WinAPI.SendMessage(hWnd, (int)msg, wParam, lParam);
		}

		public static WinAPI.RECT ToRECT(this Rectangle rect)
		{
			return new WinAPI.RECT() { Left = rect.Left, Top = rect.Top, Right = rect.Right, Bottom = rect.Bottom };
		}

		/// <summary>
		/// Position and size of rect, inserted at the top of the z-order, with no flags.
		/// </summary>
		public static WinAPI.WINDOWPOS ToWINDOWPOS(this Rectangle rect)
		{
			return new WinAPI.WINDOWPOS() { x = rect.X, y = rect.Y, cx = rect.Width, cy = rect.Height };
		}
	}
}
