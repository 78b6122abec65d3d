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

		// The hook itself is a CustomHookEx; this class only leaves out the hook code.
		private readonly CustomHookEx hook;

		public event CustomHookHandler OnCallback;

		public CustomHook(HookType hookType) : this((int)hookType)
		{
		}

		public CustomHook(int hookType)
		{
			this.hook = new CustomHookEx(hookType);
			this.hook.OnCallback += (int code, IntPtr wParam, IntPtr lParam, ref bool handled) =>
				code >= 0 && this.OnCallback != null ? this.OnCallback(wParam, lParam, ref handled) : 0;
		}

		public void Dispose()
		{
			this.hook.Dispose();
		}
	}
}
