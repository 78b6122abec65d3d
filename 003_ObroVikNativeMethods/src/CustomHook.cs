namespace ObroVik.NativeMethods
{
	using System;

	/// <summary>
	/// A Windows hook on the calling thread. OnCallback sees each call with a code of zero or
	/// more; unless a handler sets handled, the call goes on to the next hook.
	/// </summary>
	public class CustomHook : IDisposable
	{
		public enum HookType
		{
			WH_MSGFILTER = -1,
			WH_JOURNALRECORD = 0,
			WH_JOURNALPLAYBACK = 1,
			WH_KEYBOARD = 2,
			WH_GETMESSAGE = 3,
			WH_CALLWNDPROC = 4,
			WH_CBT = 5,
			WH_SYSMSGFILTER = 6,
			WH_MOUSE = 7,
			WH_DEBUG = 9,
			WH_SHELL = 10,
			WH_FOREGROUNDIDLE = 11,
			WH_CALLWNDPROCRET = 12,
			WH_KEYBOARD_LL = 13,
			WH_MOUSE_LL = 14
		}

		private IntPtr hook = IntPtr.Zero;
		// Kept in a field so the delegate lives as long as the hook.
		private WinAPI.HookProc hookProc;

		public event CustomHookHandler OnCallback;

		public CustomHook(HookType hookType) : this((int)hookType)
		{
		}

		public CustomHook(int hookType)
		{
			this.hookProc = new WinAPI.HookProc(this.CallbackFunction);
			this.hook = WinAPI.SetWindowsHookEx(hookType, this.hookProc, IntPtr.Zero, WinAPI.GetCurrentThreadId());
		}

		private IntPtr CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
		{
			if (code >= 0 && this.OnCallback != null)
			{
				bool handled = false;
				int result = this.OnCallback(wParam, lParam, ref handled);
				if (handled)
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
