namespace ObroVik.NativeMethods
{
	using System;

	/// <summary>
	/// A Windows hook on the calling thread whose OnCallback also gets the hook code. Unless a
	/// handler sets handled for a code of zero or more, the call goes on to the next hook.
	/// </summary>
	public class CustomHookEx : IDisposable
	{
		private IntPtr hook = IntPtr.Zero;
		// Kept in a field so the delegate lives as long as the hook.
		private WinAPI.HookProc hookProc;

		public event CustomHookExHandler OnCallback;

		public CustomHookEx(int hookType)
		{
			this.hookProc = new WinAPI.HookProc(this.CallbackFunction);
			this.hook = WinAPI.SetWindowsHookEx(hookType, this.hookProc, IntPtr.Zero, WinAPI.GetCurrentThreadId());
		}

		private IntPtr CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
		{
			if (this.OnCallback != null)
			{
				bool handled = false;
				int result = this.OnCallback(code, wParam, lParam, ref handled);
				if (handled && code >= 0)
					return (IntPtr)result;
			}
			return WinAPI.CallNextHookEx(this.hook, code, wParam, lParam);
		}

		public void Dispose()
		{
			if (this.hook != IntPtr.Zero)
			{
				WinAPI.UnhookWindowsHookEx(this.hook);
				this.hook = IntPtr.Zero;
			}
		}
	}
}
