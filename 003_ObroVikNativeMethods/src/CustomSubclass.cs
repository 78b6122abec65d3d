namespace ObroVik.NativeMethods
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Subclasses one window at a time: setting Handle replaces that window's procedure, a zero
	/// Handle (or Dispose) gives the previous window its own procedure back.
	/// OnCallWndProc runs before the window's procedure and, when it sets handled, replaces it;
	/// OnCallRetWndProc runs after it and, when it sets handled, replaces its result.
	/// </summary>
	public class CustomSubclass : IDisposable
	{
		private IntPtr handle = IntPtr.Zero;
		private IntPtr oldWndProc = IntPtr.Zero;
		// Kept in a field so the delegate lives as long as the subclass.
		private WinAPI.WndProc wndProc;

		public event WinAPI.CustomWndProc OnCallWndProc;
		public event WinAPI.CustomWndProc OnCallRetWndProc;

		public CustomSubclass()
		{
			this.wndProc = new WinAPI.WndProc(this.WndProc);
		}

		public IntPtr Handle
		{
			get { return this.handle; }
			set
			{
				if (this.handle == value)
					return;
				if (this.handle != IntPtr.Zero)
				{
					if (WinAPI.IsWindow(this.handle))
						WinAPI.SetWindowLongCheckUnicode(this.handle, WinAPI.GWL_WNDPROC, this.oldWndProc);
					this.handle = IntPtr.Zero;
					this.oldWndProc = IntPtr.Zero;
				}
				if (value != IntPtr.Zero && WinAPI.IsWindow(value))
				{
					this.oldWndProc = WinAPI.SetWindowLongCheckUnicode(value, WinAPI.GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(this.wndProc));
					this.handle = value;
				}
			}
		}

		private IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
		{
			// Handlers may release the subclass while they run, so the original procedure is
			// taken first.
			IntPtr original = this.oldWndProc;
			bool handled = false;
			if (this.OnCallWndProc != null)
			{
				IntPtr before = this.OnCallWndProc(hWnd, msg, wParam, lParam, ref handled);
				if (handled)
					return before;
			}
			IntPtr result = WinAPI.CallWindowProc(original, hWnd, msg, wParam, lParam);
			if (this.OnCallRetWndProc != null)
			{
				IntPtr after = this.OnCallRetWndProc(hWnd, msg, wParam, lParam, ref handled);
				if (handled)
					result = after;
			}
			return result;
		}

		public void Dispose()
		{
			this.Handle = IntPtr.Zero;
		}
	}
}
