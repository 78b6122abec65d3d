namespace ObroVik.NativeMethods
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using System.Text;

	/// <summary>
	/// Win32 declarations of user32, kernel32, gdi32, dwmapi and ole32 with the constants, enums,
	/// structures and callbacks that go with them, plus a few managed helpers built on them.
	/// It declares no nested Point, Size, Rectangle, Message or other names of System.Drawing and
	/// System.Windows.Forms, because callers import it with "using static".
	/// </summary>
	public static class WinAPI
	{
		#region Constants

		/// <summary>
		/// Plain int copies of message numbers, so they compare with an int message id such as
		/// Message.Msg without a cast.
		/// </summary>
		public const int WM_SHOWWINDOW = 0x0018;
		public const int WM_WINDOWPOSCHANGING = 0x0046;
		public const int WM_NCACTIVATE = 0x0086;
		public const int WM_NCMOUSEMOVE = 0x00A0;
		public const int WM_NCLBUTTONDOWN = 0x00A1;
		public const int WM_MOUSEMOVE = 0x0200;
		public const int WM_LBUTTONUP = 0x0202;

		/// <summary>
		/// Bit flags for SetWindowPos, combined with |; for example SWP_NOACTIVATE | SWP_SHOWWINDOW
		/// is 0x0050, which shows a window without activating it.
		/// </summary>
		public const uint SWP_NOSIZE = 0x0001;
		public const uint SWP_NOMOVE = 0x0002;
		public const uint SWP_NOZORDER = 0x0004;
		public const uint SWP_NOREDRAW = 0x0008;
		public const uint SWP_NOACTIVATE = 0x0010;
		public const uint SWP_FRAMECHANGED = 0x0020;
		public const uint SWP_SHOWWINDOW = 0x0040;
		public const uint SWP_HIDEWINDOW = 0x0080;

		/// <summary>
		/// Negative nIndex values for the window-long helpers; GWL_WNDPROC is the slot
		/// CustomSubclass swaps. GCL_HBRBACKGROUND is an index for SetClassLongPtr32/64 instead.
		/// </summary>
		public const int GWL_WNDPROC = -4;
		public const int GWL_HWNDPARENT = -8;
		public const int GCL_HBRBACKGROUND = -10;
		public const int PM_REMOVE = 1;
		/// <summary>
		/// LOGPIXELSX is the GetDeviceCaps index read by GetSystemDpi; dividing its result by
		/// USER_DEFAULT_SCREEN_DPI gives the scale, e.g. 144 / 96 = 1.5.
		/// </summary>
		public const int LOGPIXELSX = 88;
		public const int USER_DEFAULT_SCREEN_DPI = 96;

		/// <summary>
		/// Values for BLENDFUNCTION and UpdateLayeredWindow: with AC_SRC_ALPHA the bitmap's
		/// per-pixel alpha is used together with SourceConstantAlpha, and ULW_ALPHA makes the call
		/// apply the blend at all.
		/// </summary>
		public const byte AC_SRC_OVER = 0x00;
		public const byte AC_SRC_ALPHA = 0x01;
		public const int ULW_ALPHA = 0x02;

		/// <summary>
		/// With MONITOR_DEFAULTTONEAREST, MonitorFromWindow and MonitorFromRect return the closest
		/// monitor instead of zero when the window or rectangle lies off every screen;
		/// MONITORINFOF_PRIMARY is a bit to test in MONITORINFOEX.Flags.
		/// </summary>
		public const uint MONITOR_DEFAULTTONEAREST = 2;
		public const uint MONITORINFOF_PRIMARY = 1;

		#endregion

		#region Enums

		/// <summary>
		/// The type taken by Extensions.Post and Send. Several values repeat the int constants and
		/// WindowsMessages, but as distinct enum types they only compare with each other after a
		/// cast to int.
		/// </summary>
		public enum Messages
		{
			WM_DESTROY = 0x0002,
			WM_ACTIVATE = 0x0006,
			WM_GETTEXT = 0x000D,
			WM_CLOSE = 0x0010,
			WM_ACTIVATEAPP = 0x001C,
			WM_SETCURSOR = 0x0020,
			WM_MOUSEACTIVATE = 0x0021,
			WM_WINDOWPOSCHANGING = 0x0046,
			WM_NCCALCSIZE = 0x0083,
			WM_NCHITTEST = 0x0084,
			WM_NCPAINT = 0x0085,
			WM_NCACTIVATE = 0x0086,
			WM_NCMOUSEMOVE = 0x00A0,
			WM_NCLBUTTONDOWN = 0x00A1,
			WM_NCLBUTTONUP = 0x00A2,
			/// <summary>
			/// SBM_SETSCROLLINFO, sent to a scroll-bar control.
			/// </summary>
			WM_SETSCROLLINFO = 0x00E9,
			WM_KEYDOWN = 0x0100,
			WM_MOUSEMOVE = 0x0200,
			WM_LBUTTONDOWN = 0x0201,
			WM_LBUTTONUP = 0x0202,
			WM_EXITSIZEMOVE = 0x0232,
			WM_NCMOUSELEAVE = 0x02A2
		}

		/// <summary>
		/// Overlaps Messages (WM_ACTIVATE is 6 in both), so a value of one enum has to go through
		/// int before it can be compared with the other.
		/// </summary>
		public enum WindowsMessages
		{
			WM_SIZE = 0x0005,
			WM_ACTIVATE = 0x0006,
			WM_ACTIVATEAPP = 0x001C,
			WM_MOUSEACTIVATE = 0x0021,
			WM_GETMINMAXINFO = 0x0024,
			WM_WINDOWPOSCHANGING = 0x0046,
			WM_DISPLAYCHANGE = 0x007E,
			WM_NCACTIVATE = 0x0086,
			WM_LBUTTONDOWN = 0x0201,
			WM_PARENTNOTIFY = 0x0210
		}

		/// <summary>
		/// Application codes carried in wParam of the registered "WM_USERCOMMAND" message. They
		/// follow AdxHelper's UserCommand numbering and stay clear of the codes 0, 1, 6 and 7 that
		/// the forms send on the same message.
		/// </summary>
		public enum WMAPPlicationParams
		{
			WM_UPDATE_HOSTS_POSITION = 2,
			WM_UPDATE_SHADOW_BY_HOST = 3,
			WM_POST_LOCK_WINDOW_UPDATE = 4,
			WM_CHECK_SUBCLASS_REQUEST = 8,
			WM_GET_MAX_RECT = 9,
			WM_GET_REGION_RESERVED_AREA = 10,
			WM_CHECK_REGION_EXISTS = 11
		}

		/// <summary>
		/// Results of WM_NCHITTEST. HTTRANSPARENT and HTERROR are negative, so a handler returning
		/// one should convert through int to IntPtr to keep the sign.
		/// </summary>
		public enum HitTestValues
		{
			HTERROR = -2,
			HTTRANSPARENT = -1,
			HTNOWHERE = 0,
			HTCLIENT = 1,
			HTCAPTION = 2,
			HTSYSMENU = 3,
			HTGROWBOX = 4,
			HTMENU = 5,
			HTHSCROLL = 6,
			HTVSCROLL = 7,
			HTMINBUTTON = 8,
			HTMAXBUTTON = 9,
			HTLEFT = 10,
			HTRIGHT = 11,
			HTTOP = 12,
			HTTOPLEFT = 13,
			HTTOPRIGHT = 14,
			HTBOTTOM = 15,
			HTBOTTOMLEFT = 16,
			HTBOTTOMRIGHT = 17,
			HTBORDER = 18,
			HTOBJECT = 19,
			HTCLOSE = 20,
			HTHELP = 21
		}

		/// <summary>
		/// Same numbers as the matching CustomHook.HookType members; pass them as int to
		/// SetWindowsHookEx or CustomHookEx.
		/// </summary>
		public enum HookTypes
		{
			WH_KEYBOARD = 2,
			WH_GETMESSAGE = 3,
			WH_CALLWNDPROC = 4,
			WH_CALLWNDPROCRET = 12
		}

		public enum HookConst
		{
			/// <summary>
			/// A hook code below HC_ACTION has to be passed straight to CallNextHookEx, which is
			/// why CustomHookEx only lets handled win for codes of zero or more.
			/// </summary>
			HC_ACTION = 0
		}

		public enum WindowStyles
		{
			WS_MAXIMIZE = 0x01000000
		}

		public enum WindowStyleFlags
		{
			GWL_STYLE = -16
		}

		public enum GWL
		{
			GWL_WNDPROC = -4,
			GWL_HWNDPARENT = -8,
			GWL_ID = -12,
			GWL_STYLE = -16,
			GWL_EXSTYLE = -20
		}

		/// <summary>
		/// Values for GetAncestor: GA_PARENT stops at the parent, GA_ROOT walks parents to the
		/// top-level window, GA_ROOTOWNER also follows owners.
		/// </summary>
		public enum GA
		{
			GA_PARENT = 1,
			GA_ROOT = 2,
			GA_ROOTOWNER = 3
		}

		public enum SBS
		{
			SBS_HORZ = 0,
			SBS_VERT = 1,
			SBS_SIZEBOXTOPLEFTALIGN = 2
		}

		/// <summary>
		/// Indexes for GetSystemMetrics: width and height of a sizing border.
		/// </summary>
		public enum SystemMetric
		{
			SM_CXFRAME = 32,
			SM_CYFRAME = 33
		}

		/// <summary>
		/// Passed by ref to DwmSetWindowAttribute with DWMWA_NCRENDERING_POLICY; cbAttribute is the
		/// size of an int, 4.
		/// </summary>
		public enum DWMNCRenderingPolicy
		{
			DWMNCRP_USEWINDOWSTYLE = 0,
			DWMNCRP_DISABLED = 1,
			DWMNCRP_ENABLED = 2
		}

		public enum DwmWindowAttribute
		{
			DWMWA_NCRENDERING_ENABLED = 1,
			DWMWA_NCRENDERING_POLICY = 2
		}

		#endregion

		#region Structures

		/// <summary>
		/// Stores edges, not a size: Left 10 and Right 110 give Width() 100. When Right is less
		/// than Left the width comes out negative.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;

			public int Width()
			{
				return this.Right - this.Left;
			}

			public int Height()
			{
				return this.Bottom - this.Top;
			}

			public System.Drawing.Size Size()
			{
				return new System.Drawing.Size(this.Width(), this.Height());
			}

			/// <summary>
			/// FromLTRB turns the edges back into X, Y, Width and Height, the reverse of
			/// Extensions.ToRECT.
			/// </summary>
			public System.Drawing.Rectangle ToRectangle()
			{
				return System.Drawing.Rectangle.FromLTRB(this.Left, this.Top, this.Right, this.Bottom);
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int X;
			public int Y;
		}

		/// <summary>
		/// Target of lParam in WM_WINDOWPOSCHANGING; a zero hwndInsertAfter means the top of the
		/// z-order, and flags holds SWP_ bits.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct WINDOWPOS
		{
			public IntPtr hwnd;
			public IntPtr hwndInsertAfter;
			public int x;
			public int y;
			public int cx;
			public int cy;
			public uint flags;
		}

		/// <summary>
		/// Target of lParam in WM_GETMINMAXINFO; a handler changes ptMaxSize, ptMaxPosition and the
		/// track sizes, while ptReserved is left alone.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct MINMAXINFO
		{
			public POINT ptReserved;
			public POINT ptMaxSize;
			public POINT ptMaxPosition;
			public POINT ptMinTrackSize;
			public POINT ptMaxTrackSize;
		}

		/// <summary>
		/// Target of lParam in WM_NCCALCSIZE when wParam is nonzero: rect0 holds the proposed
		/// window rectangle on entry and the client rectangle on return, and lppos points to a
		/// WINDOWPOS.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct NCCalcSizePARAM
		{
			public RECT rect0;
			public RECT rect1;
			public RECT rect2;
			public IntPtr lppos;
		}

		/// <summary>
		/// cbSize must hold the struct's size before GetWindowInfoNative is called; the
		/// GetWindowInfo helper sets it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct WINDOWINFO
		{
			public uint cbSize;
			public RECT rcWindow;
			public RECT rcClient;
			public uint dwStyle;
			public uint dwExStyle;
			public uint dwWindowStatus;
			public uint cxWindowBorders;
			public uint cyWindowBorders;
			public ushort atomWindowType;
			public ushort wCreatorVersion;
		}

		/// <summary>
		/// cbSize must hold the struct's size and fMask selects which fields are read or written.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SCROLLINFO
		{
			public uint cbSize;
			public uint fMask;
			public int nMin;
			public int nMax;
			public uint nPage;
			public int nPos;
			public int nTrackPos;
		}

		/// <summary>
		/// What lParam points to in a WH_CALLWNDPROC hook; lParam comes first, matching the native
		/// field order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct CWPSTRUCT
		{
			public IntPtr lParam;
			public IntPtr wParam;
			public int message;
			public IntPtr hWnd;
		}

		/// <summary>
		/// What lParam points to in a WH_CALLWNDPROCRET hook; lResult is the window procedure's
		/// return value.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct CWPRETSTRUCT
		{
			public IntPtr lResult;
			public IntPtr lParam;
			public IntPtr wParam;
			public int message;
			public IntPtr hWnd;
		}

		/// <summary>
		/// What lParam points to in a WH_GETMESSAGE hook; ToMessage keeps only the handle, id,
		/// wParam and lParam, dropping time and pt.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct MSG
		{
			public IntPtr hwnd;
			public uint message;
			public IntPtr wParam;
			public IntPtr lParam;
			public uint time;
			public POINT pt;

			public System.Windows.Forms.Message ToMessage()
			{
				return System.Windows.Forms.Message.Create(this.hwnd, (int)this.message, this.wParam, this.lParam);
			}
		}

		/// <summary>
		/// CharSet.Auto makes DeviceName 32 characters of the same width that GetMonitorInfo (also
		/// Auto) uses. Init must run before GetMonitorInfo: the size it writes includes DeviceName,
		/// which tells Windows to fill the extended form.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct MONITORINFOEX
		{
			public int cbSize;
			public RECT Monitor;
			public RECT WorkArea;
			public uint Flags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string DeviceName;

			public void Init()
			{
				this.cbSize = Marshal.SizeOf(typeof(MONITORINFOEX));
				this.DeviceName = string.Empty;
			}
		}

		/// <summary>
		/// Pack = 1 keeps the four bytes together, so the struct marshals as exactly 4 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct BLENDFUNCTION
		{
			public byte BlendOp;
			public byte BlendFlags;
			public byte SourceConstantAlpha;
			public byte AlphaFormat;

			public BLENDFUNCTION(byte op, byte flags, byte alpha, byte format)
			{
				this.BlendOp = op;
				this.BlendFlags = flags;
				this.SourceConstantAlpha = alpha;
				this.AlphaFormat = format;
			}
		}

		#endregion

		#region Callbacks

		/// <summary>
		/// Native code calls these delegates; a delegate must stay referenced as long as it can be
		/// called, so HookProc and WndProc instances live in fields while the enumeration ones only
		/// need to live for the call. Returning false from EnumWindowsProc stops the enumeration.
		/// </summary>
		public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);
		public delegate bool EnumMonitorsDelegate(IntPtr hMonitor, IntPtr hdcMonitor, ref RECT lprcMonitor, IntPtr dwData);
		public delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);
		public delegate IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// Window procedure seen by a subclass handler; setting handled to true makes its result
		/// the message's result.
		/// </summary>
		public delegate IntPtr CustomWndProc(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam, ref bool handled);

		#endregion

		#region user32

		/// <summary>
		/// The same string yields the same id for every caller in the session; zero means failure.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint RegisterWindowMessage(string lpString);

		/// <summary>
		/// PostMessage queues the message and returns at once; SendMessage waits for the window's
		/// result. SetLastError lets Marshal.GetLastWin32Error report why PostMessage failed.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

		/// <summary>
		/// Private so callers go through GetWindowInfo, which sets cbSize first.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "GetWindowInfo", SetLastError = true)]
		private static extern bool GetWindowInfoNative(IntPtr hWnd, ref WINDOWINFO pwi);

		[DllImport("user32.dll")]
		public static extern bool IsWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool IsWindowVisible(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool IsWindowEnabled(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool IsWindowUnicode(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

		[DllImport("user32.dll")]
		public static extern IntPtr SetActiveWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetActiveWindow();

		[DllImport("user32.dll")]
		public static extern IntPtr SetCursor(IntPtr hCursor);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("user32.dll")]
		public static extern IntPtr GetParent(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetAncestor(IntPtr hWnd, GA gaFlags);

		[DllImport("user32.dll")]
		public static extern bool LockWindowUpdate(IntPtr hWndLock);

		[DllImport("user32.dll")]
		public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

		/// <summary>
		/// Returns the window's thread id; the process id comes back through lpdwProcessId.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int GetWindowTextLength(IntPtr hWnd);

		/// <summary>
		/// A zero hWnd gives a DC for the whole screen; it must be released with ReleaseDC on the
		/// same hWnd, as GetSystemDpi does.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("user32.dll")]
		public static extern bool OffsetRect(ref RECT lprc, int dx, int dy);

		[DllImport("user32.dll")]
		public static extern bool InflateRect(ref RECT lprc, int dx, int dy);

		[DllImport("user32.dll")]
		public static extern int GetSystemMetrics(SystemMetric smIndex);

		/// <summary>
		/// System.Drawing.Point and Size are two ints each, the same layout as the native POINT and
		/// SIZE, so they pass by ref directly.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref System.Drawing.Point pptDst, ref System.Drawing.Size psize,
			IntPtr hdcSrc, ref System.Drawing.Point pptSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);

		[DllImport("user32.dll")]
		public static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

		[DllImport("user32.dll")]
		public static extern IntPtr MonitorFromRect(ref RECT lprc, uint dwFlags);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFOEX lpmi);

		[DllImport("user32.dll")]
		public static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, EnumMonitorsDelegate lpfnEnum, IntPtr dwData);

		/// <summary>
		/// SetClassLongPtr is exported only by 64-bit user32 and SetClassLong is the 32-bit form,
		/// so the caller chooses by IntPtr.Size.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SetClassLongPtr", CharSet = CharSet.Auto)]
		public static extern IntPtr SetClassLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetClassLong", CharSet = CharSet.Auto)]
		public static extern uint SetClassLongPtr32(IntPtr hWnd, int nIndex, uint dwNewLong);

		/// <summary>
		/// The Ptr entry points exist only in 64-bit user32, so calling them in a 32-bit process
		/// throws EntryPointNotFoundException; the CheckUnicode helpers choose by IntPtr.Size.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "GetWindowLongW")]
		private static extern IntPtr GetWindowLongW(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "GetWindowLongA")]
		private static extern IntPtr GetWindowLongA(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "GetWindowLongPtrW")]
		private static extern IntPtr GetWindowLongPtrW(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "GetWindowLongPtrA")]
		private static extern IntPtr GetWindowLongPtrA(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "SetWindowLongW")]
		private static extern IntPtr SetWindowLongW(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLongA")]
		private static extern IntPtr SetWindowLongA(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")]
		private static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtrA")]
		private static extern IntPtr SetWindowLongPtrA(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		/// <summary>
		/// The previous procedure from GWL_WNDPROC has to be called through CallWindowProc rather
		/// than directly, because it can be a handle instead of a code address.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// With hMod zero and a thread id from GetCurrentThreadId the hook covers only that thread;
		/// a zero return means failure.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool UnhookWindowsHookEx(IntPtr hhk);

		[DllImport("user32.dll")]
		public static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

		#endregion

		#region kernel32

		[DllImport("kernel32.dll")]
		public static extern uint GetCurrentProcessId();

		/// <summary>
		/// Native thread id, which SetWindowsHookEx needs; it differs from the managed thread id.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern uint GetCurrentThreadId();

		#endregion

		#region gdi32

		/// <summary>
		/// crColor is a COLORREF in 0x00BBGGRR order; the brush must be freed with DeleteObject.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateSolidBrush(uint crColor);

		/// <summary>
		/// A memory DC, freed with DeleteDC after any objects selected into it are swapped back
		/// out, the order UpdatePos follows.
		/// </summary>
		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int cx, int cy);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr ho);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern int ExcludeClipRect(IntPtr hdc, int left, int top, int right, int bottom);

		/// <summary>
		/// A zero hrgn removes the DC's clip region.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

		[DllImport("gdi32.dll")]
		public static extern int GetDeviceCaps(IntPtr hdc, int index);

		#endregion

		#region dwmapi, ole32

		/// <summary>
		/// Returns an HRESULT; zero means success.
		/// </summary>
		[DllImport("dwmapi.dll")]
		public static extern int DwmSetWindowAttribute(IntPtr hwnd, DwmWindowAttribute dwAttribute, ref DWMNCRenderingPolicy pvAttribute, int cbAttribute);

		/// <summary>
		/// Both return an HRESULT and hand their object back through the ref argument; the moniker
		/// is the key for registering or finding an object in the running object table.
		/// </summary>
		[DllImport("ole32.dll")]
		public static extern int CreateItemMoniker([MarshalAs(UnmanagedType.LPWStr)] string lpszDelim,
			[MarshalAs(UnmanagedType.LPWStr)] string lpszItem, ref IMoniker ppmk);

		[DllImport("ole32.dll")]
		public static extern int GetRunningObjectTable(int reserved, ref IRunningObjectTable pprot);

		#endregion

		#region Helpers

		/// <summary>
		/// GetWindowInfo with cbSize set, as Win32 requires.
		/// </summary>
		public static bool GetWindowInfo(IntPtr hWnd, out WINDOWINFO pwi)
		{
			// Setting cbSize before the native call is what lets GetWindowInfo fill the struct;
			// with zero there the call can fail.
			pwi = new WINDOWINFO();
			pwi.cbSize = (uint)Marshal.SizeOf(typeof(WINDOWINFO));
			return GetWindowInfoNative(hWnd, ref pwi);
		}

		/// <summary>
		/// Form for callers that take the process id as an out argument.
		/// </summary>
		public static uint GetWindowThreadProcessId<T>(IntPtr hWnd, out T lpdwProcessId) where T : struct
		{
			// T must be uint: processId is boxed as uint, and unboxing it as any other type, such
			// as int, throws InvalidCastException.
			uint processId = 0;
			uint threadId = GetWindowThreadProcessId(hWnd, ref processId);
			lpdwProcessId = (T)(object)processId;
			return threadId;
		}

		/// <summary>
		/// GetWindowLongPtr on 64-bit, GetWindowLong on 32-bit, in the W or A form that matches the
		/// window.
		/// </summary>
		public static IntPtr GetWindowLongCheckUnicode(IntPtr hWnd, int nIndex)
		{
			// Reading GWL_WNDPROC with the other character set can return a conversion handle
			// instead of the procedure address, so the form follows the window.
			bool unicode = IsWindowUnicode(hWnd);
			// IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one.
			if (IntPtr.Size == 8)
				return unicode ? GetWindowLongPtrW(hWnd, nIndex) : GetWindowLongPtrA(hWnd, nIndex);
			return unicode ? GetWindowLongW(hWnd, nIndex) : GetWindowLongA(hWnd, nIndex);
		}

		/// <summary>
		/// SetWindowLongPtr on 64-bit, SetWindowLong on 32-bit, in the W or A form that matches the
		/// window. Returns the previous value.
		/// </summary>
		public static IntPtr SetWindowLongCheckUnicode(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
		{
			bool unicode = IsWindowUnicode(hWnd);
			if (IntPtr.Size == 8)
				return unicode ? SetWindowLongPtrW(hWnd, nIndex, dwNewLong) : SetWindowLongPtrA(hWnd, nIndex, dwNewLong);
			return unicode ? SetWindowLongW(hWnd, nIndex, dwNewLong) : SetWindowLongA(hWnd, nIndex, dwNewLong);
		}

		/// <summary>
		/// True when any bit of style is set in the window's GWL_STYLE.
		/// </summary>
		public static bool CheckStyle(IntPtr hWnd, WindowStyles style)
		{
			// A style of 0x16CF0000 and WS_MAXIMIZE 0x01000000 share a bit, so the result is true.
			long styles = GetWindowLongCheckUnicode(hWnd, (int)WindowStyleFlags.GWL_STYLE).ToInt64();
			return (styles & (long)style) != 0;
		}

		public static string GetWindowClassName(IntPtr hWnd)
		{
			// Class names longer than 255 characters come back truncated; on failure the buffer
			// stays empty and "" is returned.
			StringBuilder className = new StringBuilder(256);
			GetClassName(hWnd, className, className.Capacity);
			return className.ToString();
		}

		public static string GetWindowCaption(IntPtr hWnd)
		{
			// One extra character for the terminating null; a window without text gets capacity 1
			// and returns "".
			StringBuilder caption = new StringBuilder(GetWindowTextLength(hWnd) + 1);
			GetWindowText(hWnd, caption, caption.Capacity);
			return caption.ToString();
		}

		/// <summary>
		/// First descendant of parent with the given class and caption; an empty class or caption
		/// matches any. Without recursive only direct children count.
		/// </summary>
		public static IntPtr FindChildWindow(IntPtr hWndParent, string caption, string className, bool recursive)
		{
			// result is captured by the lambda and stays zero when nothing matches.
			IntPtr result = IntPtr.Zero;
			EnumChildWindows(hWndParent, (hWnd, lParam) =>
			{
				// EnumChildWindows already visits every descendant, so the GetParent test is what
				// limits a non-recursive search to direct children.
				if ((recursive || GetParent(hWnd) == hWndParent) &&
					(string.IsNullOrEmpty(className) || GetWindowClassName(hWnd) == className) &&
					(string.IsNullOrEmpty(caption) || GetWindowCaption(hWnd) == caption))
				{
					result = hWnd;
					// Returning false stops the enumeration at the first match.
					return false;
				}
				return true;
			}, IntPtr.Zero);
			return result;
		}

		/// <summary>
		/// Logical pixels per inch of the screen; 96 is 100 %.
		/// </summary>
		public static int GetSystemDpi()
		{
			// The screen DC reports the system setting; 120 means 125 %, since 120 / 96 = 1.25.
			IntPtr hdc = GetDC(IntPtr.Zero);
			int dpi = GetDeviceCaps(hdc, LOGPIXELSX);
			ReleaseDC(IntPtr.Zero, hdc);
			return dpi;
		}

		#endregion
	}
}
