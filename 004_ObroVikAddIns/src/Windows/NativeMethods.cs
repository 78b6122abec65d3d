using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ObroVik.AddIns.Windows
{
	/// <summary>
	/// Win32 declarations of user32 and kernel32 used by the add-ins, with the structures, enums and
	/// callbacks that go with them and a few managed helpers built on them.
	/// Inside namespace ObroVik.* a bare NativeMethods names the namespace ObroVik.NativeMethods, so
	/// callers outside ObroVik.AddIns.Windows reach this class through an alias or its full name.
	/// </summary>
	[ComVisible(false)]
	public static class NativeMethods
	{
		#region Types

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		/// <summary>
		/// What a WH_CALLWNDPROC hook gets in lParam: the message about to go to a window procedure.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct CWPSTRUCT
		{
			public IntPtr lParam;
			public IntPtr wParam;
			public int message;
			public IntPtr hWnd;
		}

		public enum HookType
		{
			WH_KEYBOARD = 2,
			WH_CALLWNDPROC = 4,
		}

		public enum HookCode
		{
			HC_ACTION = 0,
		}

		public enum WindowLongParam
		{
			GWL_WNDPROC = -4,
		}

		public delegate IntPtr WndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// A handler that sets handled returns the result itself; otherwise the window's own procedure runs.
		/// </summary>
		public delegate int CustomWndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ref bool handled);
		/// <summary>
		/// A hook handler; setting handled stops the call from going on to the next hook.
		/// </summary>
		public delegate int CustomHookProc(IntPtr wParam, IntPtr lParam, ref bool handled);
		public delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);
		public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

		public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
		public const uint SWP_NOSIZE = 0x0001;
		public const uint SWP_NOMOVE = 0x0002;
		public const uint SWP_NOACTIVATE = 0x0010;

		/// <summary>
		/// True in a 64-bit process, where the window procedure is a 64-bit pointer.
		/// </summary>
		public static readonly bool x64 = IntPtr.Size == 8;

		#endregion

		#region user32

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

		[DllImport("user32.dll")]
		public static extern IntPtr GetFocus();

		[DllImport("user32.dll")]
		public static extern IntPtr SetFocus(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

		[DllImport("user32.dll")]
		public static extern IntPtr GetActiveWindow();

		[DllImport("user32.dll")]
		public static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("user32.dll")]
		public static extern bool IsWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool IsWindowUnicode(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "FindWindowExW", CharSet = CharSet.Unicode)]
		public static extern IntPtr FindWindowEx(IntPtr hWndParent, IntPtr hWndChildAfter, string lpszClass, IntPtr lpszWindow);

		[DllImport("user32.dll", EntryPoint = "GetClassNameW", CharSet = CharSet.Unicode)]
		private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		[DllImport("user32.dll")]
		private static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

		[DllImport("user32.dll", EntryPoint = "PostMessageW")]
		public static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint = "SendMessageW")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint = "CallWindowProcW")]
		public static extern IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// The 32-bit SetWindowLong; in a 64-bit process use SetWindowLongCheckUnicode.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SetWindowLongW")]
		public static extern uint SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

		[DllImport("user32.dll")]
		private static extern IntPtr GetWindowLongW(IntPtr hWnd, int nIndex);
		[DllImport("user32.dll")]
		private static extern IntPtr GetWindowLongA(IntPtr hWnd, int nIndex);
		[DllImport("user32.dll")]
		private static extern IntPtr GetWindowLongPtrW(IntPtr hWnd, int nIndex);
		[DllImport("user32.dll")]
		private static extern IntPtr GetWindowLongPtrA(IntPtr hWnd, int nIndex);
		[DllImport("user32.dll")]
		private static extern IntPtr SetWindowLongW(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
		[DllImport("user32.dll")]
		private static extern IntPtr SetWindowLongA(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
		[DllImport("user32.dll")]
		private static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
		[DllImport("user32.dll")]
		private static extern IntPtr SetWindowLongPtrA(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowsHookEx(HookType idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

		[DllImport("user32.dll")]
		public static extern bool UnhookWindowsHookEx(IntPtr hhk);

		[DllImport("user32.dll")]
		public static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr lpdwProcessId);

		#endregion

		#region kernel32

		[DllImport("kernel32.dll")]
		public static extern uint GetCurrentThreadId();

		#endregion

		#region Helpers

		public static string GetClassName(IntPtr hWnd)
		{
			StringBuilder className = new StringBuilder(256);
			GetClassName(hWnd, className, className.Capacity);
			return className.ToString();
		}

		/// <summary>
		/// Calls callback for each window under parent (all descendants) whose class is className,
		/// until callback returns false.
		/// </summary>
		public static bool EnumlWindows(IntPtr hWndParent, string className, Func<IntPtr, bool> callback)
		{
			return EnumChildWindows(hWndParent, (hWnd, lParam) => GetClassName(hWnd) != className || callback(hWnd), IntPtr.Zero);
		}

		/// <summary>
		/// Puts every window of the class className on the desktop into the topmost band, without
		/// moving, sizing or activating it.
		/// </summary>
		public static void ChildWindowTopMost(string className)
		{
			EnumlWindows(GetDesktopWindow(), className, hWnd => {
				SetWindowPos(hWnd, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);
				return true; });
		}

		/// <summary>
		/// GetWindowLongPtr in a 64-bit process, GetWindowLong in a 32-bit one, in the W or A form
		/// that matches the window.
		/// </summary>
		public static IntPtr GetWindowLongCheckUnicode(IntPtr hWnd, WindowLongParam nIndex)
		{
			bool unicode = IsWindowUnicode(hWnd);
			if (x64)
				return unicode ? GetWindowLongPtrW(hWnd, (int)nIndex) : GetWindowLongPtrA(hWnd, (int)nIndex);
			return unicode ? GetWindowLongW(hWnd, (int)nIndex) : GetWindowLongA(hWnd, (int)nIndex);
		}

		/// <summary>
		/// SetWindowLongPtr in a 64-bit process, SetWindowLong in a 32-bit one, in the W or A form
		/// that matches the window. Returns the previous value.
		/// </summary>
		public static IntPtr SetWindowLongCheckUnicode(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
		{
			bool unicode = IsWindowUnicode(hWnd);
			if (x64)
				return unicode ? SetWindowLongPtrW(hWnd, nIndex, dwNewLong) : SetWindowLongPtrA(hWnd, nIndex, dwNewLong);
			return unicode ? SetWindowLongW(hWnd, nIndex, dwNewLong) : SetWindowLongA(hWnd, nIndex, dwNewLong);
		}

		/// <summary>
		/// Installs proc as the window's procedure; the caller keeps proc alive while it is installed.
		/// </summary>
		public static IntPtr SetWindowProcCheckUnicode(IntPtr hWnd, WindowLongParam nIndex, WndProc proc)
		{
			return SetWindowLongCheckUnicode(hWnd, (int)nIndex, Marshal.GetFunctionPointerForDelegate(proc));
		}

		#endregion
	}
}
