using System;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Windows.Hooks
{
	/// <summary>
	/// A Windows hook on one thread: the calling thread, or the thread that owns the given window.
	/// OnCallHook sees each call with a code of zero or more; unless a handler sets handled, the call
	/// goes on to the next hook. Dispose removes the hook.
	/// </summary>
	[ComVisible(false)]
	public class CustomHook : IDisposable
	{
		private IntPtr hook = IntPtr.Zero;
		/// <summary>
		/// Held in a field so the delegate lives as long as the hook.
		/// </summary>
		private NativeMethods.HookProc hookProc;

		public event NativeMethods.CustomHookProc OnCallHook;

		public CustomHook(NativeMethods.HookType hookType)
			: this(hookType, NativeMethods.GetCurrentThreadId()) {
		}

		public CustomHook(NativeMethods.HookType hookType, IntPtr hwnd)
			: this(hookType, NativeMethods.GetWindowThreadProcessId(hwnd, IntPtr.Zero)) {
		}

		private CustomHook(NativeMethods.HookType hookType, uint threadId) {
			this.hookProc = (code, wParam, lParam) => (IntPtr)this.CallbackFunction(code, wParam, lParam);
			this.hook = NativeMethods.SetWindowsHookEx(hookType, this.hookProc, IntPtr.Zero, threadId);
		}

		/// <summary>
		/// Runs the handlers for codes of zero or more, then passes the call on to the next hook
		/// unless a handler set handled.
		/// </summary>
		protected virtual int CallbackFunction(int code, IntPtr wParam, IntPtr lParam) {
			if (code >= 0 && this.OnCallHook != null) {
				bool handled = false;
				int result = this.OnCallHook(wParam, lParam, ref handled);
				if (handled)
					return result;
			}
			return (int)NativeMethods.CallNextHookEx(this.hook, code, wParam, lParam).ToInt64();
		}

		public void Dispose() {
			if (this.hook != IntPtr.Zero) {
				NativeMethods.UnhookWindowsHookEx(this.hook);
				this.hook = IntPtr.Zero;
			}
		}
	}
}
