/*
 * Tracks scroll bars whose parent window has class EXCEL7 by watching the scroll-info messages
 * they process, through a WH_CALLWNDPROCRET hook installed in the constructor. Each message
 * becomes a ScrollInfo snapshot merged into a per-handle list. The tracked entry reports real
 * changes back here, and the matching events are then raised later through the dispatcher. Moves
 * of XLMAIN windows raise WindowPosChanged at once, WM_DESTROY drops tracked entries, and Dispose
 * releases the hook and the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ObroVik.NativeMethods;
using WinAPI = ObroVik.NativeMethods.WinAPI;

namespace AdxHelper
{
    [ComVisible(false)]
    public class xlScrollManager 
    {
        private AsyncDispatcher asyncDispatcher;
        private CustomHook wndProcRetHook;
        private List<ScrollInfo> scrollBars;

        /// <summary>
        /// Scroll changes whose root window equals this handle are not reported.
        /// </summary>
        public IntPtr IgnoreWindow { get; set; }

        public event ScrollChangedEventHandler ScrollPositionChanged;
        public event ScrollChangedEventHandler ScrollSizeChanged;
        public event WindowPosChangedEventHandler WindowPosChanged;

        private string excel7Class = "EXCEL7";
        private string excelMainClass = "XLMAIN";

        public xlScrollManager()
        {
            this.IgnoreWindow = IntPtr.Zero;
            scrollBars = new List<ScrollInfo>();
            asyncDispatcher = new AsyncDispatcher();
            wndProcRetHook = new CustomHook((int)WinAPI.HookTypes.WH_CALLWNDPROCRET);
            wndProcRetHook.OnCallback += OnWndProcHookCallback;
        }

        public void Dispose()
        {
            if (wndProcRetHook != null)
                wndProcRetHook.Dispose();
            wndProcRetHook = null;
            if (asyncDispatcher != null)
                asyncDispatcher.Dispose();
            asyncDispatcher = null;
        }

        private void UpdateScroll(ScrollInfo scInfo)
        {
            // Looks the bar up by handle and creates a tracked entry the first time it appears,
            // then merges the snapshot so the entry's setters decide whether anything changed.
            ScrollInfo scroll = scrollBars.FirstOrDefault(s => (IntPtr)s.Handle == scInfo.Handle);
            if (scroll == null)
            {
                scroll = new ScrollInfo(this, scInfo.Handle);
                scrollBars.Add(scroll);
            }
            scroll.Update(scInfo);
        }

        private void RemoveWindow(IntPtr handle)
        {
            ScrollInfo scroll = null;
            // A window without a parent is treated as a root, and the first entry under that root
            // is removed; for a child, the entry for that exact scroll-bar handle is removed.
            if (WinAPI.GetParent(handle) == IntPtr.Zero)
            {
                scroll = scrollBars.FirstOrDefault(w => (IntPtr)w.MainWindow == handle);
            }
            else
            {
                scroll = scrollBars.FirstOrDefault(w => (IntPtr)w.Handle == handle);
            }
            if (scroll != null)
            {
                scrollBars.Remove(scroll);
            }
        }

        internal void DoScrollPositionChanged(ScrollInfo scInfo)
        {
            if (ScrollPositionChanged != null && (IntPtr)scInfo.MainWindow != IgnoreWindow)
            {
                // The event is raised later on the dispatcher, which checks again for subscribers
                // at that point. It passes the tracked object itself, so handlers read its state
                // at dispatch time, which may already include later updates.
                asyncDispatcher.PostCallback(
                delegate(Object param) { if (ScrollPositionChanged != null) ScrollPositionChanged(this, param as ScrollInfo); }, scInfo);
            }
        }

        internal void DoScrollSizeChanged(ScrollInfo scInfo)
        {
            if (ScrollSizeChanged != null && (IntPtr)scInfo.MainWindow != IgnoreWindow)
            {
                asyncDispatcher.PostCallback(
                    delegate(Object param) { if (ScrollSizeChanged != null) ScrollSizeChanged(this, param as ScrollInfo); }, scInfo);

            }
        }

        internal void DoWindowPosChanged(IntPtr h)
        {
            if (WindowPosChanged != null)
            {
                // Raised synchronously inside the hook; the WindowInfo reads the window rectangle
                // at this moment.
                WindowPosChanged(this, new WindowInfo(h));
            }
        }

        private int OnWndProcHookCallback(IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            WinAPI.CWPRETSTRUCT data = (WinAPI.CWPRETSTRUCT)Marshal.PtrToStructure(
                                    lParam, typeof(WinAPI.CWPRETSTRUCT));
            switch (data.message)
            {
                case (int)WinAPI.Messages.WM_SETSCROLLINFO:
                    // Both parameters must be non-zero and the control's parent must be an EXCEL7
                    // window; other scroll bars are ignored.
                    if (data.wParam != IntPtr.Zero &&
                        data.lParam != IntPtr.Zero &&
                        WinAPI.GetWindowClassName(WinAPI.GetParent(data.hWnd)) == this.excel7Class)                        
                    {
                        int orient = ((IntPtr)WinAPI.GetWindowLongCheckUnicode(data.hWnd, (int)WinAPI.GWL.GWL_ID)).ToInt32();
                        // Orientation comes from the control's GWL_ID value: SBS_VERT or
                        // SBS_SIZEBOXTOPLEFTALIGN map to vertical, and any other value maps to
                        // horizontal.
                        int xcOrient = ((orient == (int)WinAPI.SBS.SBS_VERT || orient == (int)WinAPI.SBS.SBS_SIZEBOXTOPLEFTALIGN) ?
                                    (int)ScrollOrientation.VerticalScroll : (int)ScrollOrientation.HorizontalScroll);
                        IntPtr hWnd = data.hWnd;
                        ScrollInfo info = new ScrollInfo(hWnd, (ScrollOrientation)xcOrient,
                                                        (WinAPI.SCROLLINFO)Marshal.PtrToStructure(data.lParam,
                                                        typeof(WinAPI.SCROLLINFO)));
                        UpdateScroll(info);
                    }
                    break;
                case (int)WinAPI.Messages.WM_EXITSIZEMOVE:
                    if (WinAPI.GetWindowClassName(data.hWnd) == excelMainClass)
                    {
                        DoWindowPosChanged(data.hWnd);
                    }
                    break;
                case (int)WinAPI.Messages.WM_DESTROY:
                    RemoveWindow(data.hWnd);
                    break;
                default:
                    break;
            }
            return 0;
        }

    }
}
