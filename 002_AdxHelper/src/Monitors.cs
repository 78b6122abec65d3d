/*
 * Lists display monitors and reads each one's geometry. Building a Monitors list enumerates every
 * monitor through EnumDisplayMonitors and wraps each non-zero handle in a Monitor. A Monitor's
 * constructor queries GetMonitorInfo once and keeps the results as read-only properties. The
 * static GetMonitor helpers find the monitor for a window handle or a rectangle.
 */
namespace AdxHelper
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	using ObroVik.NativeMethods;
 
	using WINAPIEx = ObroVik.NativeMethods.WinAPI;
 
	[ComVisibleAttribute(false)]
	public class Monitors : List<Monitor>
	{
		public Monitors()
		{
			WINAPIEx.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero,
				new WINAPIEx.EnumMonitorsDelegate(MonitorEnumProc), IntPtr.Zero);
		}

		private bool MonitorEnumProc(IntPtr hMonitor,
			IntPtr hdcMonitor, ref WINAPIEx.RECT lprcMonitor, IntPtr dwData)
		{
			if (hMonitor != IntPtr.Zero)
				this.Add(new Monitor(hMonitor));
			// Returning true keeps the enumeration going on to the next monitor.
			return true;
		}
	}
 
	[ComVisibleAttribute(false)]
	public class Monitor
	{
		public Rectangle MonitorRect { get; private set; }
		public Rectangle WorkArea { get; private set; }
		public IntPtr Handle { get; private set; }
		public bool IsPrimary { get; private set; }
		public string Name { get; private set; }
 
		public Monitor(IntPtr hMonitor)
		{
			this.Handle = hMonitor;
			WINAPIEx.MONITORINFOEX monitorInfo = new WINAPIEx.MONITORINFOEX();
			monitorInfo.Init();
			WINAPIEx.GetMonitorInfo(hMonitor, ref monitorInfo);
			this.MonitorRect = monitorInfo.Monitor.ToRectangle();
			this.WorkArea = monitorInfo.WorkArea.ToRectangle();
			this.IsPrimary = (monitorInfo.Flags & WINAPIEx.MONITORINFOF_PRIMARY) != 0;
			// Keeps only the text after the last backslash of the device name, so \\.\DISPLAY1
			// becomes DISPLAY1.
			this.Name = Path.GetFileName(monitorInfo.DeviceName);
		}
 
		public static Monitor GetMonitor(IntPtr windowHandle)
		{
			// MONITOR_DEFAULTTONEAREST maps a window that lies off every screen to the closest
			// monitor, so null comes only from a zero handle.
			IntPtr hMonitor = WINAPIEx.MonitorFromWindow(windowHandle, WINAPIEx.MONITOR_DEFAULTTONEAREST);
			return hMonitor != IntPtr.Zero ? new Monitor(hMonitor) : null;
		}
 
		public static Monitor GetMonitor(Rectangle windowRect)
		{
			WINAPIEx.RECT r = windowRect.ToRECT();
			IntPtr hMonitor = WINAPIEx.MonitorFromRect(ref r, WINAPIEx.MONITOR_DEFAULTTONEAREST);
			return hMonitor != IntPtr.Zero ? new Monitor(hMonitor) : null;
		}
	}
}
