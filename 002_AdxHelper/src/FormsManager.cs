/*
 * Manages floating forms that sit beside top-level host windows of class XLMAIN: it keeps them
 * owned by the active host, shows or hides their shadow, and fits maximized hosts to the docking
 * regions. One lazily created instance installs a WH_GETMESSAGE hook, a WH_CALLWNDPROC hook and a
 * temporary subclass, and the hook callbacks drive all window tracking. Region queries go out as
 * msgUserCommand messages to a hidden receiver window, carrying a parameter block in unmanaged
 * memory; the WH_CALLWNDPROC callback catches each one and runs a private overload that fills the
 * block in place. Work marked async is posted and later picked up by the WH_GETMESSAGE callback.
 * The class also acts as a remoting lease sponsor, can be registered in the Running Object Table
 * and can be created in a separate AppDomain.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using ObroVik.NativeMethods;
using System.IO.Pipes;

namespace AdxHelper
{
    // FormsManager - your component's servicing class
    [ComVisible(false)]
    [ToolboxItem(false)]
    public class FormsManager : Component, ISponsor
    {
        /// <summary>
        /// Set once Dispose has run; later Dispose calls skip the cleanup, and Renewal stops
        /// extending the lease.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Zero until the first successful ROT registration, so Register registers at most once.
        /// </summary>
        private int objectId = 0;       // Stores ROT identifier.
        /// <summary>
        /// Counts Register calls that have not yet been matched by Unregister; when it drops back
        /// to zero the manager is disposed.
        /// </summary>
        private int counter = 0;        // Number of instance.
        /// <summary>
        /// Lease renewal time, in seconds, that Renewal hands back while the manager is not
        /// disposed.
        /// </summary>
        private int LifeTimeSecound = 300;

        /// <summary>
        /// Forms added by RegisterForm; SetOwner, UpdateShadow and the hide handling walk this list
        /// to reassign owners and shadows.
        /// </summary>
        private List<FloatingForm> floatingForms = null;
        private CustomHook messageHook = null;
        private CustomHook wndProcHook = null;
        private CustomSubclass subclass = null;
        private ADXRegions _regions = null;
        private OfficePainter painter = null;
        /// <summary>
        /// Handles of visible XLMAIN windows in this process, kept up to date as they are shown and
        /// hidden.
        /// </summary>
        private HostCollection hostCollection = null;
        /// <summary>
        /// Hidden window that the region query methods send to, so that the WH_CALLWNDPROC hook can
        /// answer on the manager's side.
        /// </summary>
        private NativeWindow receiver = null;
        private OfficeHostVersion hostVersion = OfficeHostVersion.v2013;
        private OfficeTheme themeIndex = OfficeTheme.White;
        /// <summary>
        /// Last host window accepted by the ActiveWindow setter; it is never set to zero by that
        /// setter.
        /// </summary>
        private IntPtr activeWindow = IntPtr.Zero;
        private List<IntPtr> visibleFormsWithDock = null;
        public event Action<bool, Message> GetMessageHookHandler;
        /// <summary>
        /// Created on first read, so callers get an empty list rather than null; Dispose sets it
        /// back to null.
        /// </summary>
        public List<IntPtr> VisibleFormsWithDock
        {
            get
            {
                if (visibleFormsWithDock == null)
                {
                    visibleFormsWithDock = new List<IntPtr>();
                }
                return visibleFormsWithDock;
            }
        }

        internal ADXRegions Regions
        {
            get
            {
                return _regions;
            }
        }

        /// <summary>
        /// Replaces the regions with a fresh ADXRegions instance, which the WM_DISPLAYCHANGE
        /// handling relies on; anything still holding the old instance keeps stale data.
        /// </summary>
        internal void RecreateRegions()
        {
            _regions = new ADXRegions();
        }

        /// <summary>
        /// Only stores the value; the painter is not set up again here, which is why the static
        /// Initialize calls Painter.Initialize itself.
        /// </summary>
        public OfficeTheme ThemeIndex
        {
            get
            {
                return themeIndex;
            }
            set
            {
                if (themeIndex != value)
                {
                    themeIndex = value;
                }
            }
        }

        public OfficeHostVersion HostVersion
        {
            get
            {
                return hostVersion;
            }
            set
            {
                if (hostVersion != value)
                {
                    hostVersion = value;
                }
            }
        }

        /// <summary>
        /// Created on first use and set up with whatever HostVersion and ThemeIndex hold at that
        /// moment.
        /// </summary>
        internal OfficePainter Painter
        {
            get
            {
                if (painter == null)
                {
                    painter = new OfficePainter();
                    painter.Initialize(HostVersion, ThemeIndex);
                }
                return painter;
            }
        }

        internal IntPtr ActiveWindow
        {
            get
            {
                return activeWindow;
            }
            set
            {
                // Accepts any handle, but only an XLMAIN window is stored; anything else, zero
                // included, is replaced by the first visible host in the process. For example, on
                // WM_ACTIVATE deactivation lParam may name a window of another class, and the
                // first visible host is used instead. If no host is found, or the result equals
                // the current window, nothing changes. Otherwise the non-topmost forms move under
                // the new owner and their shadows are updated at once.
                if ((activeWindow != value))
                {
                    IntPtr newActiveWindow = value;
                    if ((newActiveWindow == IntPtr.Zero) || (WinAPI.GetWindowClassName(newActiveWindow) != "XLMAIN"))
                    {
                        newActiveWindow = hostCollection.FindFirstHostWindow();
                    }
                    if (newActiveWindow != IntPtr.Zero && newActiveWindow != activeWindow)
                    {
                        SetOwner(newActiveWindow);
                        activeWindow = newActiveWindow;
                        UpdateShadow(activeWindow, false);
                    }
                }
            }
        }

        // Object Instance.
        private static string monikerName = "ipc://FormsManagerRemoteClass";
        private static FormsManager instance = null;
        /// <summary>
        /// Creates and initializes the shared instance on first call; after Dispose the field is
        /// null again, so the next call builds a new one.
        /// </summary>
        public static FormsManager GetInstance()
        {
            if (instance == null)
            {
                instance = new FormsManager();
                instance.Initialize();
            }
            return instance;
        }

        public static void DisposeStatic()
        {
            if (instance == null) return;
            instance.Dispose();
        }

        /// <summary>
        /// Undoes Initialize: it detaches the hook and subclass callbacks, disposes them, destroys
        /// the receiver window and the painter, and clears the static instance. floatingForms and
        /// hostCollection are kept.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (visibleFormsWithDock != null)
                {
                    visibleFormsWithDock.Clear();
                    visibleFormsWithDock = null;
                }
                if (messageHook != null)
                {
                    messageHook.OnCallback -= new CustomHookHandler(OnMessageHookCallback);
                    messageHook.Dispose();
                    messageHook = null;
                }
                if (wndProcHook != null)
                {
                    wndProcHook.OnCallback -= new CustomHookHandler(OnWndProcHookCallback);
                    wndProcHook.Dispose();
                    wndProcHook = null;
                }
                if (subclass != null)
                {
                    subclass.OnCallWndProc -= new WinAPI.CustomWndProc(OnSubclassCallWndProc);
                    subclass.Dispose();
                    subclass = null;
                }
                if (receiver != null)
                {
                    receiver.DestroyHandle();
                    receiver = null;
                }
                if (painter != null)
                {
                    painter.Dispose();
                    painter = null;
                }
                instance = null;
                this.disposed = true;
            }
            base.Dispose(disposing);

        }

        ~FormsManager()
        {
            Dispose(true);
        }

        /// <summary>
        /// Every part is created only when missing, so running this again on a live instance adds
        /// no second hook or receiver window.
        /// </summary>
        private void Initialize()
        {
            if (floatingForms == null)
            {
                floatingForms = new List<FloatingForm>();
            }

            if (hostCollection == null)
            {
                hostCollection = new HostCollection();
            }

            if (messageHook == null)
            {
                messageHook = new CustomHook(ObroVik.NativeMethods.CustomHook.HookType.WH_GETMESSAGE);
                messageHook.OnCallback += new CustomHookHandler(OnMessageHookCallback);
            }

            if (wndProcHook == null)
            {
                wndProcHook = new CustomHook(ObroVik.NativeMethods.CustomHook.HookType.WH_CALLWNDPROC);
                wndProcHook.OnCallback += new CustomHookHandler(OnWndProcHookCallback);
            }

            if (subclass == null)
            {
                subclass = new CustomSubclass();
                subclass.OnCallWndProc += new WinAPI.CustomWndProc(OnSubclassCallWndProc);
                subclass.OnCallRetWndProc += new WinAPI.CustomWndProc(OnSubclassRetWndProc);
            }

            if (_regions == null)
            {
                _regions = new ADXRegions();
            }

            if (receiver == null)
            {
                receiver = new NativeWindow();
                // The receiver is a child of the desktop with no style bits, so it is never shown;
                // it exists only as a target for SendMessage.
                CreateParams prms = new CreateParams();
                prms.Parent = WinAPI.GetDesktopWindow();
                prms.Style = 0;
                prms.Caption = "AdxHelper";
                receiver.CreateHandle(prms);
            }

            Painter.Initialize(HostVersion, ThemeIndex);
        }

        /// <summary>
        /// Sets version and theme on the shared instance and explicitly sets the painter up again,
        /// because the property setters do not.
        /// </summary>
        public static void Initialize(OfficeHostVersion officeVersion, OfficeTheme officeTheme)
        {
            FormsManager manager = FormsManager.GetInstance();
            manager.HostVersion = officeVersion;
            manager.ThemeIndex = officeTheme;
            manager.Painter.Initialize(officeVersion, officeTheme);
        }

        internal ADXDockRegion GetTargetRegion(Point pt)
        {
            return Regions.GetTargetRegion(pt);
        }

        internal ADXDockRegion GetRegion(FloatingDock dock, IntPtr hwnd)
        {
            return Regions.GetRegion(dock, hwnd);
        }

        internal ADXDockRegion GetRegion(FloatingDock dock, Rectangle position)
        {
            return Regions.GetRegion(dock, position);
        }

        /// <summary>
        /// Copies the request into unmanaged memory with Exists set to false and sends
        /// WM_CHECK_REGION_EXISTS to the receiver. The hook-side overload sets Exists to true only
        /// when the region is found, so the value read back stays false both when no region exists
        /// and when nothing handled the message. The block is freed in every case.
        /// </summary>
        internal bool CheckRegionExists(IntPtr monitorHandle, FloatingDock dock)
        {
            bool result = false;
            CheckRegionExistsParam prm = new CheckRegionExistsParam();
            prm.MonitorHandle = monitorHandle;
            prm.Dock = dock;
            prm.Exists = false;
            IntPtr prmPointer = Marshal.AllocHGlobal(Marshal.SizeOf(prm));
            try
            {
                Marshal.StructureToPtr(prm, prmPointer, false);
                int msgExists = ServiceMessages.msgUserCommand.SendMessage(receiver.Handle, (IntPtr)WinAPI.WMAPPlicationParams.WM_CHECK_REGION_EXISTS, prmPointer);
                prm = (CheckRegionExistsParam)Marshal.PtrToStructure(prmPointer, typeof(CheckRegionExistsParam));
                result = prm.Exists;
            }
            finally
            {
                Marshal.FreeHGlobal(prmPointer);
            }
            return result;
        }

        /// <summary>
        /// Hook side of the region check: it writes the block back only on a match and leaves it as
        /// it was otherwise.
        /// </summary>
        internal void CheckRegionExists(IntPtr lParam)
        {
            if (lParam != IntPtr.Zero)
            {
                CheckRegionExistsParam prm = (CheckRegionExistsParam)Marshal.PtrToStructure(lParam, typeof(CheckRegionExistsParam));
                bool exists = Regions.CheckRegionExists(prm.MonitorHandle, prm.Dock);
                if (exists)
                {
                    prm.Exists = true;
                    Marshal.StructureToPtr(prm, lParam, false);
                }
            }
        }

        /// <summary>
        /// Needs two allocations: one holds the RECT and its pointer sits in the parameter block,
        /// the other holds the block itself. Once the send returns, the block is read again to
        /// reach the RECT pointer, and the updated rectangle is copied into area. Both allocations
        /// are freed in finally.
        /// </summary>
        internal void GetRegionReservedArea(IntPtr monitorHandle, ref WinAPI.RECT area)
        {
            GetReservedAreaParam prm = new GetReservedAreaParam();
            prm.Rect = Marshal.AllocHGlobal(Marshal.SizeOf(area));
            Marshal.StructureToPtr(area, prm.Rect, false);
            prm.monitorHandle = monitorHandle;
            IntPtr prmPointer = Marshal.AllocHGlobal(Marshal.SizeOf(prm));
            try
            {
                Marshal.StructureToPtr(prm, prmPointer, false);
                int msgExists = ServiceMessages.msgUserCommand.SendMessage(receiver.Handle, (IntPtr)WinAPI.WMAPPlicationParams.WM_GET_REGION_RESERVED_AREA, prmPointer);
                prm = (GetReservedAreaParam)Marshal.PtrToStructure(prmPointer, typeof(GetReservedAreaParam));
                area = (WinAPI.RECT)Marshal.PtrToStructure(prm.Rect, typeof(WinAPI.RECT));
            }
            finally
            {
                Marshal.FreeHGlobal(prm.Rect);
                Marshal.FreeHGlobal(prmPointer);
            }
        }

        /// <summary>
        /// Hook side: it reads the caller's rectangle, lets Regions adjust it for the monitor and
        /// writes it back through the same pointer.
        /// </summary>
        private void GetRegionReservedArea(IntPtr lParam)
        {
            if (lParam != IntPtr.Zero)
            {
                GetReservedAreaParam prm = (GetReservedAreaParam)Marshal.PtrToStructure(lParam, typeof(GetReservedAreaParam));
                WinAPI.RECT area = (WinAPI.RECT)Marshal.PtrToStructure(prm.Rect, typeof(WinAPI.RECT));
                Regions.GetRegionReservedArea(prm.monitorHandle, ref area);
                Marshal.StructureToPtr(area, prm.Rect, false);
                Marshal.StructureToPtr(prm, lParam, false);
            }
        }

        /// <summary>
        /// Works the same way as GetRegionReservedArea, and also sends a processed flag that starts
        /// false, so the hook side fills the rectangle only once.
        /// </summary>
        internal void GetHostMaximizeRect(IntPtr windowHandle, ref WinAPI.RECT rect, bool primaryRect)
        {
            GetMaximizeRectParam prm = new GetMaximizeRectParam();
            prm.Rect = Marshal.AllocHGlobal(Marshal.SizeOf(rect));
            Marshal.StructureToPtr(rect, prm.Rect, false);
            prm.processed = false;
            prm.reserved = IntPtr.Zero;
            prm.windowHandle = windowHandle;
            prm.primaryRect = primaryRect;
            IntPtr prmPointer = Marshal.AllocHGlobal(Marshal.SizeOf(prm));
            try
            {
                Marshal.StructureToPtr(prm, prmPointer, false);
                int msgExists = ServiceMessages.msgUserCommand.SendMessage(receiver.Handle, (IntPtr)WinAPI.WMAPPlicationParams.WM_GET_MAX_RECT, prmPointer);
                prm = (GetMaximizeRectParam)Marshal.PtrToStructure(prmPointer, typeof(GetMaximizeRectParam));
                rect = (WinAPI.RECT)Marshal.PtrToStructure(prm.Rect, typeof(WinAPI.RECT));
            }
            finally
            {
                Marshal.FreeHGlobal(prm.Rect);
                Marshal.FreeHGlobal(prmPointer);
            }
        }

        /// <summary>
        /// Fills the rectangle only while processed is false and then sets it, so if the same block
        /// is seen again it is left as it is.
        /// </summary>
        private void GetHostMaximizeRect(IntPtr lParam)
        {
            if (lParam != IntPtr.Zero)
            {
                GetMaximizeRectParam prm = (GetMaximizeRectParam)Marshal.PtrToStructure(lParam, typeof(GetMaximizeRectParam));
                if (!prm.processed)
                {
                    // Begins from an empty rectangle: here Regions works out the maximize area
                    // itself rather than adjusting the caller's value.
                    WinAPI.RECT rect = new WinAPI.RECT();
                    Regions.GetMaximizeRect(prm.windowHandle, ref rect, prm.primaryRect);
                    Marshal.StructureToPtr(rect, prm.Rect, false);
                    prm.processed = true;
                    Marshal.StructureToPtr(prm, lParam, false);
                }
            }
        }

        /// <summary>
        /// The async path posts WM_UPDATE_SHADOW_BY_HOST, which OnMessageHookCallback later turns
        /// into the sync path. The sync path turns the shadow off for forms owned by a maximized
        /// host and on for forms owned by any other host.
        /// </summary>
        internal void UpdateShadow(IntPtr hostHandle, bool async)
        {
            if (async)
            {
                ServiceMessages.msgUserCommand.PostMessage(IntPtr.Zero, (IntPtr)WinAPI.WMAPPlicationParams.WM_UPDATE_SHADOW_BY_HOST, hostHandle);
            }
            else
            {
                foreach (FloatingForm floatingForm in floatingForms)
                {
                    if (floatingForm.OwnerHandle == hostHandle)
                    {
                        floatingForm.HasShadow = !WinAPI.CheckStyle(hostHandle, WinAPI.WindowStyles.WS_MAXIMIZE);
                    }
                }
            }
        }

        /// <summary>
        /// When dockRegion or its Parent is null, no monitor is found and nothing is updated.
        /// </summary>
        internal void UpdateHostPosition(ADXDockRegion dockRegion, bool async)
        {
            Monitor monitor = null;
            if (dockRegion != null && dockRegion.Parent != null)
            {
                monitor = dockRegion.Parent.DefaultMonitor;
            }
            if (monitor == null)
            {
                return;
            }
            if (async)
            {
                ServiceMessages.msgUserCommand.PostMessage(IntPtr.Zero, (IntPtr)WinAPI.WMAPPlicationParams.WM_UPDATE_HOSTS_POSITION, monitor.Handle);
            }
            else
            {
                hostCollection.UpdateHostPosition(monitor.Handle, Regions);
            }
        }

        /// <summary>
        /// Finds the monitor that the host is on and repositions every maximized host on that
        /// monitor; if no monitor is found, nothing happens.
        /// </summary>
        internal void UpdateHostPosition(IntPtr hostHandle, bool async)
        {
            Monitor monitor = Monitor.GetMonitor(hostHandle);
            if (monitor != null)
            {
                if (async)
                {
                    ServiceMessages.msgUserCommand.PostMessage(IntPtr.Zero, (IntPtr)WinAPI.WMAPPlicationParams.WM_UPDATE_HOSTS_POSITION, monitor.Handle);
                }
                else
                {
                    hostCollection.UpdateHostPosition(monitor.Handle, Regions);
                }
            }
        }

        /// <summary>
        /// Leaves topmost forms with their current owner and always reports true.
        /// </summary>
        internal bool SetOwner(IntPtr hwndOwner)
        {
            bool result = true;
            foreach (FloatingForm floatingForm in floatingForms)
            {
                if (!floatingForm.TopMost)
                {
                    floatingForm.OwnerHandle = hwndOwner;
                }
            }
            return result;
        }

        /// <summary>
        /// Gives the form the first visible host as its owner and posts a shadow update for it;
        /// returns false, leaving the form as it was, when there is no visible host.
        /// </summary>
        internal bool ResetOwner(FloatingForm form)
        {
            IntPtr hwndOwner = hostCollection.FindFirstHostWindow();
            if (hwndOwner != IntPtr.Zero)
            {
                form.OwnerHandle = hwndOwner;
                UpdateShadow(hwndOwner, true);
            }
            return hwndOwner != IntPtr.Zero;
        }


        /// <summary>
        /// Only registered forms are reassigned by SetOwner and reached by shadow and hide
        /// handling; every UnRegisterForm call has to match a RegisterForm call.
        /// </summary>
        internal void RegisterForm(FloatingForm form)
        {
            floatingForms.Add(form);
        }

        internal void UnRegisterForm(FloatingForm form)
        {
            floatingForms.Remove(form);
        }

        

        /// <summary>
        /// Runs for each message taken from the queue. It carries out the posted commands and
        /// follows mouse activation of host windows, then hands the message on to
        /// GetMessageHookHandler. It never sets handled and always returns 0.
        /// </summary>
        private int OnMessageHookCallback(IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            WinAPI.MSG msg = (WinAPI.MSG)Marshal.PtrToStructure(lParam, typeof(WinAPI.MSG));
            if (msg.message == (uint)ServiceMessages.msgUserCommand)
            {
                if (msg.wParam == (IntPtr)WinAPI.WMAPPlicationParams.WM_UPDATE_HOSTS_POSITION)
                {
                    hostCollection.UpdateHostPosition(msg.lParam, Regions);
                }
                else if (msg.wParam == (IntPtr)WinAPI.WMAPPlicationParams.WM_POST_LOCK_WINDOW_UPDATE)
                {
                    WinAPI.LockWindowUpdate(IntPtr.Zero);
                }
                else if (msg.wParam == (IntPtr)WinAPI.WMAPPlicationParams.WM_UPDATE_SHADOW_BY_HOST)
                {
                    UpdateShadow(msg.lParam, false);
                }
            }
            else if (msg.message == (uint)WinAPI.WindowsMessages.WM_MOUSEACTIVATE)
            {
                // For this message wParam holds the top-level window being activated, so only a
                // click that activates a host changes ActiveWindow.
                if (WinAPI.GetWindowClassName(msg.wParam) == "XLMAIN")
                {
                    ActiveWindow = msg.wParam;
                }
            }

            if (GetMessageHookHandler != null)
            {
                // The first argument is true when the message is being removed from the queue
                // (PM_REMOVE).
                GetMessageHookHandler(wParam == (IntPtr)WinAPI.PM_REMOVE, msg.ToMessage());
            }
            return 0;
        }

        /// <summary>
        /// Runs before a window procedure handles a sent message. The switch follows display
        /// changes, host visibility and host activation. The check after it answers the region
        /// queries sent to the receiver window.
        /// </summary>
        private int OnWndProcHookCallback(IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            WinAPI.CWPSTRUCT msg = (WinAPI.CWPSTRUCT)Marshal.PtrToStructure(lParam, typeof(WinAPI.CWPSTRUCT));
            switch (msg.message)
            {
                case (int)WinAPI.WindowsMessages.WM_DISPLAYCHANGE:
                    {
                        RecreateRegions();
                    }
                    break;
                case (int)WinAPI.WindowsMessages.WM_GETMINMAXINFO:
                    {
                        // Subclasses the host only when it does not already answer
                        // WM_CHECK_SUBCLASS_REQUEST with ResultOK, which is the answer
                        // OnSubclassRetWndProc gives once the subclass is attached. This avoids
                        // attaching it twice.
                        if (WinAPI.GetWindowClassName(msg.hWnd) == "XLMAIN" &&
                            subclass != null &&
                            (IntPtr)ServiceMessages.msgUserCommand.SendMessage(msg.hWnd, (IntPtr)WinAPI.WMAPPlicationParams.WM_CHECK_SUBCLASS_REQUEST, IntPtr.Zero) != ServiceMessages.ResultOK)
                        {
                            subclass.Handle = msg.hWnd;
                        }
                    }
                    break;
                case (int)WinAPI.WindowsMessages.WM_WINDOWPOSCHANGING:
                    {
                        WinAPI.WINDOWPOS lpWinDow = (WinAPI.WINDOWPOS)Marshal.PtrToStructure(msg.lParam, typeof(WinAPI.WINDOWPOS));
                        bool visibleNow = ((lpWinDow.flags & WinAPI.SWP_SHOWWINDOW) > 0);
                        bool hiddenNow = ((lpWinDow.flags & WinAPI.SWP_HIDEWINDOW) > 0);
                        bool visibilityChnaged = visibleNow || hiddenNow;
                        if (visibilityChnaged && (WinAPI.GetWindowClassName(msg.hWnd) == "XLMAIN"))
                        {
                            // Host visibility changes are tracked only while the dock list has not
                            // been created yet or holds at least one entry.
                            if ((visibleFormsWithDock == null) || (visibleFormsWithDock.Count > 0))
                            {
                                // A show that also changes the frame is ignored; a plain show
                                // records the host and queues a reposition of maximized hosts on
                                // its monitor.
                                if (visibleNow && (lpWinDow.flags & WinAPI.SWP_FRAMECHANGED) == 0)
                                {
                                    hostCollection.AddHost(msg.hWnd, true);
                                    UpdateHostPosition(msg.hWnd, true);
                                }
                                if (hiddenNow)
                                {
                                    // Forms owned by a host that is being hidden are left with no
                                    // owner before the host is dropped from the collection.
                                    foreach (FloatingForm floatingForm in floatingForms)
                                    {
                                        if (floatingForm.OwnerHandle == msg.hWnd)
                                        {
                                            floatingForm.OwnerHandle = IntPtr.Zero;
                                        }
                                    }

                                    hostCollection.AddHost(msg.hWnd, false);
                                }
                            }
                        }
                    }
                    break;
                case (int)WinAPI.WindowsMessages.WM_NCACTIVATE:
                    {
                        // The low word of wParam is nonzero when the non-client area becomes
                        // active.
                        if ((msg.wParam.ToInt32() & 0xFFFF) > 0)
                        {
                            if (WinAPI.GetWindowClassName(msg.hWnd) == "XLMAIN")
                            {
                                ActiveWindow = msg.hWnd;
                            }
                        }
                    }
                    break;
                case (int)WinAPI.WindowsMessages.WM_ACTIVATE:
                    {
                        // A nonzero low word means this window is being activated; otherwise
                        // lParam holds the window that takes over activation, and the setter
                        // replaces it with a host if it is not one.
                        if ((msg.wParam.ToInt32() & 0xFFFF) > 0)
                        {
                            ActiveWindow = msg.hWnd;
                        }
                        else
                        {
                            ActiveWindow = msg.lParam;
                        }
                    }
                    break;
                case (int)WinAPI.WindowsMessages.WM_ACTIVATEAPP:
                    {
                        // A nonzero wParam means this application is being activated, so the
                        // window currently active in the thread is used.
                        if (msg.wParam != IntPtr.Zero)
                        {
                            IntPtr activeWindow = WinAPI.GetActiveWindow();
                            ActiveWindow = activeWindow;
                        }
                    }
                    break;
                case (int)WinAPI.WindowsMessages.WM_PARENTNOTIFY:
                    {
                        // The whole wParam is compared, so this applies only when the full value
                        // equals WM_LBUTTONDOWN.
                        if (msg.wParam.ToInt32() == (int)WinAPI.WindowsMessages.WM_LBUTTONDOWN)
                        {
                            ActiveWindow = msg.hWnd;
                        }
                    }
                    break;
                case (int)WinAPI.WindowsMessages.WM_SIZE:
                    {
                        // wParam 0, 1 and 2 are restored, minimized and maximized; other size
                        // kinds are ignored, as are hidden hosts.
                        if (msg.wParam.ToInt32() <= 2 && WinAPI.GetWindowClassName(msg.hWnd) == "XLMAIN" && WinAPI.IsWindowVisible(msg.hWnd))
                        {
                            this.UpdateShadow(msg.hWnd, true);
                        }
                    }
                    break;

            }
            
            if (msg.message == (int)ServiceMessages.msgUserCommand)
            {
                if (msg.wParam == (IntPtr)WinAPI.WMAPPlicationParams.WM_GET_MAX_RECT)
                {
                    GetHostMaximizeRect(msg.lParam);
                }
                else if (msg.wParam == (IntPtr)WinAPI.WMAPPlicationParams.WM_GET_REGION_RESERVED_AREA)
                {
                    GetRegionReservedArea(msg.lParam);
                }
                else if (msg.wParam == (IntPtr)WinAPI.WMAPPlicationParams.WM_CHECK_REGION_EXISTS)
                {
                    CheckRegionExists(msg.lParam);
                }
            }
            return 0;
        }


        private IntPtr OnSubclassCallWndProc(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// After the host's own procedure has filled MINMAXINFO, the maximize position and size are
        /// replaced with the region-based rectangle obtained through the receiver round trip, and
        /// the subclass is then removed. For example, a rectangle of (0, 0, 1920, 1040) gives
        /// position 0,0 and size 1920×1040. Because of the removal, the subclass lasts for a single
        /// WM_GETMINMAXINFO.
        /// </summary>
        private IntPtr OnSubclassRetWndProc(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (uMsg == (uint)WinAPI.WindowsMessages.WM_GETMINMAXINFO)
            {
                WinAPI.MINMAXINFO info = (WinAPI.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(WinAPI.MINMAXINFO));
                WinAPI.RECT rect = new WinAPI.RECT();
                GetHostMaximizeRect(hwnd, ref rect, true);
                info.ptMaxPosition.X = rect.Left;
                info.ptMaxPosition.Y = rect.Top;
                info.ptMaxSize.X = rect.Width();
                info.ptMaxSize.Y = rect.Height();
                Marshal.StructureToPtr(info, lParam, false);
                if (subclass != null) { subclass.Handle = IntPtr.Zero; }
            }
            else if (uMsg == (uint)ServiceMessages.msgUserCommand)
            {
                if (wParam == (IntPtr)WinAPI.WMAPPlicationParams.WM_CHECK_SUBCLASS_REQUEST)
                {
                    // Marks the request handled and returns ResultOK, so the WM_GETMINMAXINFO
                    // check sees that a subclass is already attached.
                    handled = true;
                    return ServiceMessages.ResultOK;
                }
            }
            return IntPtr.Zero;
        }

        #region ISponsor Members

        // Registers this instance in the ROT.
        public System.Exception Register()
        {
            // Every call is counted, but only the first successful one enters this object in the
            // ROT, under an item moniker built from "!" and monikerName. Register flag 1 is
            // ROTFLAGS_REGISTRATIONKEEPSALIVE. The method always returns null.
            counter++;
            if (objectId == 0)
            {
                // Register the instance of the class in the ROT table.   
                System.Runtime.InteropServices.ComTypes.IMoniker monik = null;
                System.Runtime.InteropServices.ComTypes.IRunningObjectTable table = null;
                if (WinAPI.CreateItemMoniker("!", FormsManager.monikerName, ref monik) == 0)
                {
                    if (WinAPI.GetRunningObjectTable(0, ref table) == 0)
                    {
                        objectId = table.Register(1, this, monik);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Disposes the manager when the count reaches zero.
        /// </summary>
        public void Unregister()
        {
            counter--;
            if (counter == 0)
                Dispose();
        }

        /// <summary>
        /// Extends a remoting lease by LifeTimeSecound seconds; after disposal it returns zero, so
        /// the lease is not extended.
        /// </summary>
        public TimeSpan Renewal(ILease lease)
        {
            if (!disposed)
            {
                return TimeSpan.FromSeconds((int)LifeTimeSecound);
            }
            return TimeSpan.Zero;
        }
        #endregion
        /// <summary>
        /// Creates a full-trust AppDomain whose base directory is the folder of this assembly,
        /// creates a FormsManager inside it and returns the proxy; this works because Component
        /// derives from MarshalByRefObject. The new instance comes from the default constructor, so
        /// Initialize has not run on it. Either creation step failing throws ApplicationException.
        /// </summary>
        public static FormsManager LoadAssembly(out AppDomain newDomain)
        {
            FormsManager newObject = null;
            AppDomain currentDomain = null;
            string friendlyName = "ADXExtentions";
            try
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(FormsManager));
                AppDomainSetup setup = new AppDomainSetup();
                setup.ApplicationBase = System.IO.Path.GetDirectoryName(assembly.Location);

                currentDomain = AppDomain.CurrentDomain;
                // Attached only for the creation and detached in finally, so that loading this
                // type's assembly during unwrapping resolves to the already loaded assembly.
                currentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveEventHandler);
                var permSet = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.Unrestricted);
                newDomain = AppDomain.CreateDomain(
                                    friendlyName,
                                    null,
                                    setup,
                                    permSet);
                if (newDomain == null)
                    throw new ApplicationException("Unable to create AppDomain for the RemoteClass Output.");

                newObject = newDomain.CreateInstanceFromAndUnwrap(
                                    assembly.Location,
                                    typeof(FormsManager).FullName) as FormsManager;
                if (newObject == null) { 
                    throw new ApplicationException("Unable to create proxy for the RemoteClass class.");
                }
            }
            finally
            {
                if (currentDomain != null) {
                    currentDomain.AssemblyResolve -= new ResolveEventHandler(AssemblyResolveEventHandler);
                }
            }
            return newObject;
        }

        /// <summary>
        /// Returns this assembly whatever assembly is asked for.
        /// </summary>
        public static System.Reflection.Assembly AssemblyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            return typeof(FormsManager).Assembly;
        }
    }
}
