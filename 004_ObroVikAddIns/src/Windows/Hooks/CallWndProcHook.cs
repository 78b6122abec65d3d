/*
 * CallWndProcHook passes WH_CALLWNDPROC to its CustomHook base. For HC_ACTION calls it unpacks the
 * CWPSTRUCT from lParam and raises OnMessage with a WinForms Message, then always defers to the
 * base callback. CustomSubclass swaps a native window's window procedure for a managed delegate
 * and keeps the previous procedure. It raises OnCallWndProc for each message and forwards to the
 * saved procedure unless a handler marks the message handled. Assigning Handle restores the old
 * window first, and Dispose assigns zero.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace ObroVik.AddIns.Windows.Hooks
{
	public class CallWndProcHook : CustomHook
	{
		public CallWndProcHook()
			: base(NativeMethods.HookType.WH_CALLWNDPROC) {
		}

		public event MessageHandler OnMessage;
		/// <summary>
		/// Codes other than HC_ACTION skip the event and go straight to the base.
		/// </summary>
		protected override int CallbackFunction(int code, IntPtr wParam, IntPtr lParam) {
			if (code == (int)NativeMethods.HookCode.HC_ACTION) {
				NativeMethods.CWPSTRUCT wp = (NativeMethods.CWPSTRUCT)Marshal.PtrToStructure(
					lParam, typeof(NativeMethods.CWPSTRUCT));
				if (this.OnMessage != null) {
					this.OnMessage(Message.Create(wp.hWnd, wp.message, wp.wParam, wp.lParam));
				}
			}
			return base.CallbackFunction(code, wParam, lParam);
		}
	}

	// subclass for native windows
	[ComVisible(false)]
	internal class CustomSubclass 
	{
		private IntPtr oldWindowProc;
		/// <summary>
		/// Holding the delegate in a field keeps it reachable while native code calls it through
		/// the installed window procedure.
		/// </summary>
		private NativeMethods.WndProc CallbackDelegate;
		protected IntPtr handle = IntPtr.Zero;

		internal CustomSubclass() {
			handle = IntPtr.Zero;
			this.CallbackDelegate = new NativeMethods.WndProc(this.WndProc);
		}
		internal virtual void Dispose() {
			this.Handle = IntPtr.Zero;
		}

		public event NativeMethods.CustomWndProc OnCallWndProc;

		/// <summary>
		/// Changes only when the value differs and is either an existing window or zero. Zero
		/// restores the original procedure and leaves nothing subclassed.
		/// </summary>
		public virtual IntPtr Handle {
			get { return handle; }
			set {
				if (value != handle) {
					if (NativeMethods.IsWindow(value) || value == IntPtr.Zero) {
						this.SetProcCheckUnicode(value);
						handle = value;
					}
				}
			}
		}

		/// <summary>
		/// Lets handlers pass a message on to the saved original procedure.
		/// </summary>
		internal IntPtr DefaultWndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam) {
			return NativeMethods.CallWindowProc(oldWindowProc, hwnd, uMsg, wParam, lParam);
		}
		/// <summary>
		/// Must run before handle is reassigned, because it reads handle as the previously
		/// subclassed window when restoring its procedure. Only then does it save the new window's
		/// procedure and install the delegate.
		/// </summary>
		protected void SetProcCheckUnicode(IntPtr AHandle) {
			if (handle != IntPtr.Zero && oldWindowProc != IntPtr.Zero) {
				NativeMethods.SetWindowLongCheckUnicode(handle,
					(int)NativeMethods.WindowLongParam.GWL_WNDPROC, oldWindowProc);
			}
			if ((int)AHandle > 0) {
				oldWindowProc = NativeMethods.GetWindowLongCheckUnicode(AHandle, NativeMethods.WindowLongParam.GWL_WNDPROC);
				NativeMethods.SetWindowProcCheckUnicode(AHandle, NativeMethods.WindowLongParam.GWL_WNDPROC, this.CallbackDelegate);
			}
		}
		protected void SetProc(IntPtr AHandle) {
			if (handle != IntPtr.Zero && oldWindowProc != IntPtr.Zero) {
				// When NativeMethods.x64 is false, the saved procedure is restored through
				// SetWindowLong as a 32-bit value.
				if (!NativeMethods.x64) {
					NativeMethods.SetWindowLong(handle,
						(int)NativeMethods.WindowLongParam.GWL_WNDPROC, (uint)(int)oldWindowProc);
				}
				else {
					NativeMethods.SetWindowLongCheckUnicode(handle,
						(int)NativeMethods.WindowLongParam.GWL_WNDPROC, oldWindowProc);
				}
			}
			if ((int)AHandle > 0) {
				oldWindowProc = NativeMethods.GetWindowLongCheckUnicode(AHandle, NativeMethods.WindowLongParam.GWL_WNDPROC);
				NativeMethods.SetWindowProcCheckUnicode(AHandle, NativeMethods.WindowLongParam.GWL_WNDPROC, this.CallbackDelegate);
			}
		}

		/// <summary>
		/// With subscribers, bHandled is shared by ref; if it ends true, the last handler's int is
		/// returned, otherwise the message goes to the saved procedure.
		/// </summary>
		private IntPtr WndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam) {
			bool bHandled = false;
			if (OnCallWndProc != null) {
				int i = OnCallWndProc(hwnd, uMsg, wParam, lParam, ref bHandled);
				if (!bHandled)
					return NativeMethods.CallWindowProc(oldWindowProc, hwnd, uMsg, wParam, lParam);
				else
					return (IntPtr)i;
			}
			else {
				return NativeMethods.CallWindowProc(oldWindowProc, hwnd, uMsg, wParam, lParam);
			}
		}
	}
}
