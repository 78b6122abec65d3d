/*
 * Keeps the list of visible top-level XLMAIN windows that belong to the current process, and moves
 * maximized ones so they fit the docking regions. The list is filled from a window enumeration at
 * creation and changed afterwards only through AddHost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroVik.NativeMethods;

namespace AdxHelper
{
    internal class HostApplication
    {
        internal IntPtr Handle { get; private set; }
        public HostApplication(IntPtr handle)
        {
            this.Handle = handle;
        }
    }

    internal class HostCollection : List<HostApplication>
    {
        public HostCollection()
        {
            uint pID = WinAPI.GetCurrentProcessId();
            uint pwID = 0u;
            WinAPI.EnumWindows((hwnd, lParam) =>
            {
                // pwID is shared by all callback calls and is overwritten with each window's
                // process id before the comparison.
                WinAPI.GetWindowThreadProcessId(hwnd, ref pwID);
                if (pID == pwID)
                {
                    if (WinAPI.GetWindowClassName(hwnd) == "XLMAIN" && WinAPI.IsWindowVisible(hwnd))
                    {
                        this.AddHost(hwnd, true);
                    }
                }
                return true;
            }, IntPtr.Zero);
        }

        internal IntPtr FindFirstHostWindow()
        {
            IntPtr result = IntPtr.Zero;
            uint pID = WinAPI.GetCurrentProcessId();
            uint pwID = 0u;
            WinAPI.EnumWindows((hwnd, lParam) =>
            {
                WinAPI.GetWindowThreadProcessId(hwnd, ref pwID);
                if (pID == pwID)
                {
                    if (WinAPI.GetWindowClassName(hwnd) == "XLMAIN" && WinAPI.IsWindowVisible(hwnd))
                    {
                        result = hwnd;
                        // Returning false stops the enumeration at the first match; zero is
                        // returned when there is no match.
                        return false;
                    }
                }
                return true;
            }, IntPtr.Zero);
            return result;
        }

        /// <summary>
        /// A true value adds the handle only if it is missing, so the list never holds duplicates;
        /// a false value removes the handle if it is present.
        /// </summary>
        internal void AddHost(IntPtr hwnd, bool visible)
        {
            HostApplication existHost = this.FirstOrDefault(h => h.Handle == hwnd);
            if (visible)
            {
                if (existHost == null)
                {
                    this.Add(new HostApplication(hwnd));
                }
            }
            else
            {
                if (existHost != null)
                {
                    this.Remove(existHost);
                }
            }
        }

        internal void UpdateHostPosition(IntPtr monitorHandle, ADXRegions regions)
        {
            foreach (HostApplication host in this)
            {
                if ((uint)((int)(IntPtr)WinAPI.GetWindowLongCheckUnicode(host.Handle, (int)WinAPI.WindowStyleFlags.GWL_STYLE) & (int)WinAPI.WindowStyles.WS_MAXIMIZE) > 0u)
                {
                    Monitor monitor = Monitor.GetMonitor(host.Handle);
                    if (monitor.Handle == monitorHandle)
                    {
                        WinAPI.RECT rect = new WinAPI.RECT();
                        regions.GetMaximizeRect(monitor, ref rect, false);
                        // Only maximized hosts on the given monitor are changed. The first call
                        // moves the window and keeps its size, and the second sizes it and keeps
                        // the position; neither call redraws, activates or changes z-order.
                        WinAPI.SetWindowPos(host.Handle, IntPtr.Zero, rect.Left, rect.Top, rect.Width(), rect.Height(), WinAPI.SWP_NOSIZE | WinAPI.SWP_NOZORDER | WinAPI.SWP_NOREDRAW | WinAPI.SWP_NOACTIVATE);
                        WinAPI.SetWindowPos(host.Handle, IntPtr.Zero, rect.Left, rect.Top, rect.Width(), rect.Height(), WinAPI.SWP_NOMOVE | WinAPI.SWP_NOZORDER | WinAPI.SWP_NOREDRAW | WinAPI.SWP_NOACTIVATE);
                    }
                }
            }
        }
    }
}
