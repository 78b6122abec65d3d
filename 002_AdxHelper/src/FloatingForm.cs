/*
 * Runs a tool window that can float freely, snap into a docking region chosen by a shared manager,
 * and be pulled back out by dragging. OnFormLoad registers the window with the FormsManager
 * singleton, subscribes to its message hook and may restore saved bounds and a dock type. While
 * the form moves, OnFormMove picks and highlights a target region. On button-up the hook posts
 * user commands that WndProc turns into SetDock calls. The fields isDocked, isMovingFromDock,
 * isMouseResize, ptStartDrag, userRect and dockRect carry the drag and resize state between the
 * hook, WndProc and the WM_WINDOWPOSCHANGING rewrite.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.NativeMethods;
using System.ComponentModel;

namespace AdxHelper
{
    public class FloatingForm : Form
    {
        /// <summary>
        /// Lower bound applied by the MinimumSize getter; it is static, so changing it affects
        /// every instance.
        /// </summary>
        public static Size MinSize = new Size(70, 70);

        #region Private_Members

        private bool hasShadow = true;
        private bool flat = true;
        /// <summary>
        /// When true, WndProc rewrites WM_NCACTIVATE so the frame is always handled as active.
        /// </summary>
        private bool alwaysActive = true; 
        /// <summary>
        /// Region the form is currently attached to; assigned by SetDock(true) and cleared on
        /// detach or close.
        /// </summary>
        private ADXDockRegion dockRegion;
        /// <summary>
        /// Candidate region: the region under the cursor while moving, or one restored in
        /// OnFormLoad; SetDock(true) attaches to it.
        /// </summary>
        private ADXDockRegion expectedRegion;
        private bool isDocked = false;
        /// <summary>
        /// True from the moment a docked form becomes undocked until user command 1 clears it after
        /// the mouse button is released.
        /// </summary>
        private bool isMovingFromDock = false;
        private bool isMouseResize = false;
        /// <summary>
        /// Screen point where a caption drag on the docked form began; Empty means no such drag is
        /// in progress.
        /// </summary>
        private Point ptStartDrag = Point.Empty;
        private Point ptStartResize = Point.Empty;
        /// <summary>
        /// Floating bounds saved just before docking; the pull-out rewrite uses its size to restore
        /// the form.
        /// </summary>
        private Rectangle userRect = Rectangle.Empty;
        /// <summary>
        /// Dock area inflated by one pixel on each side, as last applied by SetDock.
        /// </summary>
        private Rectangle dockRect = Rectangle.Empty;
        private NonClientArea ncArea;
        private GlowFrame glowWindow;
        private FormsManager manager;
        private SelectionManager selectionManager;
        private IntPtr thisHandle = IntPtr.Zero;
        private Image iconImage;

        private bool enableDock = true;
        
        #endregion

        [Browsable(false)]
        public event ParamStoreHandler ParamStore;
        [Browsable(false)]
        public event ParamStoreHandler ParamRestore;
        [Browsable(false)]
        public event MoveToDockHandler MoveToDock;

        #region Properties

        [Browsable(false)]
        internal bool IsDocked
        {
            get
            {
                return isDocked;
            }
            set
            {
                if (isDocked != value)
                {
                    // Compares against the old isDocked value, so only a docked-to-floating change
                    // sets the flag; undocked-to-docked clears it.
                    isMovingFromDock = isDocked && !value;
                    isDocked = value;
                    // manager is assigned only in OnFormLoad, so changing IsDocked before the form
                    // has loaded dereferences null.
                    manager.UpdateShadow(OwnerHandle, true);
                }
            }
        }
        
        [Browsable(false)]
        public virtual IntPtr OwnerHandle
        {
            get
            {
                // For a top-level window, GWL_HWNDPARENT holds the owner window, not a child
                // parent.
                return WinAPI.GetWindowLongCheckUnicode(ThisHandle, WinAPI.GWL_HWNDPARENT);
            }
            set
            {
                WinAPI.SetWindowLongCheckUnicode(ThisHandle, WinAPI.GWL_HWNDPARENT, value);

                // Zero position and size with NOMOVE/NOSIZE only makes Windows re-evaluate the
                // frame after the owner change, without moving or activating.
                WinAPI.SetWindowPos(ThisHandle, IntPtr.Zero, 0, 0, 0, 0, WinAPI.SWP_NOACTIVATE | WinAPI.SWP_NOMOVE | WinAPI.SWP_NOSIZE | WinAPI.SWP_FRAMECHANGED);

                if (glowWindow != null)
                {
                    WinAPI.SetWindowLongCheckUnicode(glowWindow.Handle, WinAPI.GWL_HWNDPARENT, value);
                    // The glow window gets the same owner and is placed directly after this window
                    // in z-order, so it stays behind the form.
                    WinAPI.SetWindowPos(glowWindow.Handle, ThisHandle, 0, 0, 0, 0, WinAPI.SWP_NOACTIVATE | WinAPI.SWP_NOMOVE | WinAPI.SWP_NOSIZE | WinAPI.SWP_FRAMECHANGED);
                }
            }
        }
        
        [Browsable(false)]
        internal IntPtr ThisHandle
        {
            get
            {
                // Caches the handle on first use; reading Handle creates the window if it does not
                // exist yet.
                if (thisHandle == IntPtr.Zero)
                {
                    thisHandle = Handle;
                }

                return thisHandle;
            }
        }

        [Browsable(false)]
        public bool Flat
        {
            get
            {
                return flat;
            }
            set
            {
                flat = value;
            }
        }
        
        [Browsable(false)]
        public bool EnableDock
        {
            get
            {
                return enableDock;
            }
            set
            {
                enableDock = value;
            }
        }

        [Browsable(false)]
        public virtual bool HasShadow
        {
            get
            {
                return hasShadow;
            }
            set
            {
                // Docked forms apply the requested value only when it changes; undocked forms
                // always have the shadow forced on, whatever value is assigned.
                if (IsDocked)
                {
                    if (value != hasShadow)
                    {
                        hasShadow = value;
                        if (glowWindow != null)
                        {
                            glowWindow.UpdatePos(true);
                        }
                    }
                }
                else
                {
                    hasShadow = true;
                    if (glowWindow != null)
                    {
                        glowWindow.UpdatePos(true);
                    }
                }
            }
        }
        
        [Browsable(false)]
        public SelectionManager SelectionManager
        {
            get
            {
                return selectionManager;
            }
        }
        
        [Browsable(false)]
        public new FormBorderStyle FormBorderStyle
        {
            get
            {
                // The designer sees the real border style, while at run time a Flat form always
                // reports None.
                if (DesignMode)
                {
                    return base.FormBorderStyle;
                }

                return Flat ? FormBorderStyle.None : base.FormBorderStyle;
            }
            set
            {
                base.FormBorderStyle = value;
            }
        }

        [Browsable(false)]
        public Image IconImage
        {
            get
            {
                // Built once from Icon and cached, so a later change of Icon is not reflected
                // here.
                if (iconImage == null)
                {
                    iconImage = Utils.GetIconImage(Icon);
                }
                return iconImage;
            }
        }
        
        #endregion

        #region Public_Methods

        /// <summary>
        /// Most setup happens in OnFormLoad; Manual start position lets restored bounds set the
        /// location.
        /// </summary>
        public FloatingForm()
        {
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;

            TopMost = false;

            Load += OnFormLoad;

            StartPosition = FormStartPosition.Manual;

            AutoScaleMode = AutoScaleMode.Dpi; 

            selectionManager = new SelectionManager(this);
        }

        /// <summary>
        /// Unlike reading Handle, this never creates a window, so closing and disposal paths can
        /// run on forms without a handle.
        /// </summary>
        private IntPtr getHandle()
        {
            try
            {
                if (!IsHandleCreated)
                {
                    return IntPtr.Zero;
                }
                return Handle;
            }
            catch (Exception )
            {
            }

            return IntPtr.Zero;
        }
        
        protected override void Dispose(bool disposing)
        {
            IntPtr hWnd = getHandle();
            // Drops the form from the manager's list of visible dockable windows before the base
            // disposal runs.
            if (hWnd != IntPtr.Zero && FormsManager.GetInstance().VisibleFormsWithDock.Contains(hWnd))
            {
                FormsManager.GetInstance().VisibleFormsWithDock.Remove(hWnd);
            }

            if (selectionManager != null)
            {
                selectionManager.Dispose();
                selectionManager = null;
            }
            base.Dispose(disposing);
        }

        protected override void DestroyHandle()
        {
            // Detaches from the region and from the manager's hook and registry before the native
            // window goes away.
            if (dockRegion != null)
            {
                dockRegion.RemoveForm(this);
            }
            
            FormsManager.GetInstance().GetMessageHookHandler -= OnGetMessageHookHandler;
            FormsManager.GetInstance().UnRegisterForm(this);

            if (glowWindow != null)
            {
                glowWindow.Dispose();
            }

            ncArea = null;

            base.DestroyHandle();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Applies the flat border before base handling, so the window is set up without a
            // standard frame.
            if (Flat)
            {
                FormBorderStyle = FormBorderStyle.None;
            }
            base.OnHandleCreated(e);
        }
        
        /// <summary>
        /// Attaches to expectedRegion or detaches from dockRegion; both directions do nothing while
        /// docking is disabled.
        /// </summary>
        private void SetDock(bool attach)
        {
            if (!enableDock)
            {
                return;
            }

            if (attach)
            {
                // Attaching is skipped if already docked or if there is no enabled candidate
                // region.
                if (!isDocked && (expectedRegion != null) && expectedRegion.Enabled)
                {
                    dockRegion = expectedRegion;
                    dockRegion.AddForm(this);
                    dockRect = dockRegion.DockArea;
                    // Grows the area by one pixel on every side, so an area of (100, 50, 300, 200)
                    // becomes (99, 49, 302, 202).
                    dockRect.Inflate(1, 1);
                    // The floating bounds are saved before SetBounds overwrites them, so pulling
                    // out later can restore the size.
                    userRect = new Rectangle(Location.X, Location.Y, Width, Height);
                    SetBounds(dockRect.X, dockRect.Y, dockRect.Width, dockRect.Height);
                    FormsManager.GetInstance().UpdateHostPosition(dockRegion, true);
                    // Set last, after the bounds and host position are updated, so the shadow
                    // refresh in the IsDocked setter works on the final geometry.
                    IsDocked = true;
                }
            }
            else
            {
                // Through the IsDocked setter this also sets isMovingFromDock when the form was
                // docked.
                IsDocked = false;
                if (dockRegion != null)
                {
                    dockRegion.RemoveForm(this);
                    FormsManager.GetInstance().UpdateHostPosition(dockRegion, true);
                }
                dockRegion = null;
            }
        }

        /// <summary>
        /// Raises each dimension to at least MinSize; for example, a base of (50, 100) yields (70,
        /// 100).
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                Size minSize = base.MinimumSize;
                if (minSize.Width < MinSize.Width)
                {
                    minSize.Width = MinSize.Width;
                }
                if (minSize.Height < MinSize.Height)
                {
                    minSize.Height = MinSize.Height;
                }

                return minSize;
            }

            set
            {
                base.MinimumSize = value;
            }
        }

        public DialogResult ShowDialog(IWin32Window owner, bool xlRangeSupport)
        {
            if (xlRangeSupport)
            {
                // Selection tracking starts before the modal loop, and the finally block stops it
                // even if ShowDialog throws.
                selectionManager.StartTracking();
            }

            DialogResult dr = DialogResult.None;
            try
            {
                dr = base.ShowDialog(owner);
            }
            finally
            {
                if (selectionManager != null & xlRangeSupport)
                {
                    selectionManager.StopTracking();
                }
            }

            return dr;
        }

        internal bool CheckHitTest(WinAPI.HitTestValues hitTest)
        {
            // Always false when the form is not docked.
            return (dockRegion != null) && dockRegion.CheckHitTest(hitTest);
        }

        /// <summary>
        /// The async path posts user command 7, and WndProc answers it by running the synchronous
        /// path later.
        /// </summary>
        private void UpdateUserArea(bool async)
        {
            if (async)
            {
                ServiceMessages.msgUserCommand.PostMessage(ThisHandle, (IntPtr)7, IntPtr.Zero);
            }
            else
            {
                if (IsDocked && dockRegion != null)
                {
                    Rectangle hostRect = dockRegion.DockArea;
                    // The region updates the saved floating rectangle through ref, and the form is
                    // then snapped back onto the inflated dock area.
                    dockRegion.SetFormUserSize(ref userRect);

                    hostRect.Inflate(1, 1);

                    SetBounds(hostRect.X, hostRect.Y, hostRect.Width, hostRect.Height);
                    FormsManager.GetInstance().UpdateHostPosition(dockRegion, false);
                }
            }
        }
        
        /// <summary>
        /// Called by the manager's message hook; only messages being removed from the queue for
        /// this window are handled.
        /// </summary>
        private void OnGetMessageHookHandler(bool pmRemove, Message msg)
        {
            if (pmRemove && msg.HWnd == ThisHandle)
            {
                // Button release ends any highlight and resize, then posts command 1 to finish a
                // pull-out and command 0 with LParam 1 to try docking. Both are posted in that
                // order, so they run after the current message.
                if (msg.Msg == WinAPI.WM_LBUTTONUP)
                {
                    ADXDockRegion.HighLightedRegion = null;
                    if (isMouseResize)
                    {
                        UpdateUserArea(false);
                    }
                    isMouseResize = false;

                    if (isMovingFromDock)
                    {
                        ServiceMessages.msgUserCommand.PostMessage(msg.HWnd, (IntPtr)1, IntPtr.Zero);
                    }

                    if (expectedRegion != null)
                        ServiceMessages.msgUserCommand.PostMessage(msg.HWnd, (IntPtr)0, (IntPtr)1);

                    if (ncArea != null)
                    {
                        ncArea.ProcessMessage(Message.Create(msg.HWnd, msg.Msg, msg.WParam, msg.LParam));
                    }

                    return;
                }

                if (msg.Msg == WinAPI.WM_NCLBUTTONDOWN)
                {
                    if (IsDocked)
                    {
                        WinAPI.HitTestValues hitTest = (WinAPI.HitTestValues)0;
                        try
                        {
                            // The hit-test code arrives in WParam; if the conversion fails, the
                            // value stays 0 and matches no region.
                            hitTest = (WinAPI.HitTestValues)(int)msg.WParam;
                        }
                        catch
                        {
                        }
                        // Only the low 32 bits of LParam carry the packed point.
                        int lp = unchecked((int)msg.LParam.ToInt64());
                        if (hitTest == WinAPI.HitTestValues.HTCAPTION)
                        {
                            // Screen coordinates are packed in LParam as low word X and high word
                            // Y. Each word is read as a signed 16-bit value, so positions left of
                            // or above the primary monitor stay negative.
                            ptStartDrag = new Point((short)(lp & 0xFFFF), (short)((lp >> 16) & 0xFFFF));
                        }
                        else if ((dockRegion != null) && dockRegion.CheckHitTest(hitTest))
                        {
                            // A press on a region-owned resize border records the start point,
                            // hands the current size to the region, shows its layout and enters
                            // hook-driven resizing.
                            ptStartResize = new Point((short)(lp & 0xFFFF), (short)((lp >> 16) & 0xFFFF));
                            dockRegion.SetArea(Size);
                            dockRegion.ShowLayout(ThisHandle);
                            isMouseResize = true;
                        }
                    }
                    
                    if (ncArea != null)
                    {
                        ncArea.ProcessMessage(Message.Create(msg.HWnd, msg.Msg, msg.WParam, msg.LParam));
                    }
                    return;
                }

                if (msg.Msg == WinAPI.WM_MOUSEMOVE)
                {
                    if (enableDock)
                    {
                        // Only acts when WParam equals exactly 1 (left button alone); holding a
                        // modifier key changes WParam, and the move is then ignored.
                        if (IsDocked && msg.WParam == (IntPtr)1 && dockRegion != null)
                        {
                            Point pt = Control.MousePosition;
                            if (!ptStartDrag.IsEmpty)
                            {
                                // The offset from the drag start goes to the region, and if it
                                // reports a tear-off, command 0 with LParam 0 undocks the form.
                                if (dockRegion.CheckAvulsion(pt.X - ptStartDrag.X, pt.Y - ptStartDrag.Y))
                                {
                                    ServiceMessages.msgUserCommand.PostMessage(ThisHandle, (IntPtr)0, IntPtr.Zero);
                                }
                            }
                            else if (isMouseResize)
                            {
                                // The delta is measured from the last accepted point, and
                                // ptStartResize advances only when the region accepts it. Starting
                                // at X 100 and moving to 110 applies +10 and makes 110 the new
                                // start; a rejected move keeps 100, so the offset keeps growing.
                                Point delta = new Point(pt.X - ptStartResize.X, pt.Y - ptStartResize.Y);
                                if (dockRegion.CheckConstaraints(delta, MinimumSize))
                                {
                                    dockRegion.UpdateLayout(delta);
                                    ptStartResize = pt;
                                }
                            }
                        }
                    }

                    return;
                }

                if (msg.Msg == WinAPI.WM_NCMOUSEMOVE)
                {
                    if (ncArea != null)
                    {
                        ncArea.ProcessMessage(Message.Create(msg.HWnd, msg.Msg, msg.WParam, msg.LParam));
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts only the vertical position: a top above the working area is clamped to its top.
        /// Otherwise bottom overflow shifts the form up; for example, with a bottom of 1040, Y 900
        /// and height 200, the new Y is 840.
        /// </summary>
        private void fitToScreeen()
        {
            Screen scr = Screen.FromHandle(Handle);
            if (scr == null)
            {
                return;
            }

            Rectangle scrRect = new Rectangle(Location, Size);

            if (scr.WorkingArea.Contains(scrRect))
            {
                return;
            }

            if (scrRect.Y < scr.WorkingArea.Y)
            {
                Location = new Point(Location.X, scr.WorkingArea.Y);
                return;
            }

            if (scrRect.Bottom > scr.WorkingArea.Bottom)
            {
                Location = new Point(Location.X, scr.WorkingArea.Bottom - scrRect.Height);
            }
        }

        private void OnFormShown(object sender, System.EventArgs e)
        {
            // Runs after the first show: the owner is re-evaluated and the form is pulled back
            // onto the screen.
            FormsManager.GetInstance().ResetOwner(this);
            fitToScreeen();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            IntPtr hWnd = getHandle();
            // Only visible, dockable forms with a handle are added; removal happens in
            // OnFormClosed and Dispose.
            if (EnableDock && hWnd != IntPtr.Zero && Visible && !FormsManager.GetInstance().VisibleFormsWithDock.Contains(Handle))
            {
                FormsManager.GetInstance().VisibleFormsWithDock.Add(Handle);
            }
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            // Records the last setup stage reached so the error box can name it; the exception is
            // still rethrown.
            string step = "0";
            if (!DesignMode)
            {
                try
                {
                    step = "1";
                    manager = FormsManager.GetInstance();
                    step = "2";

                    if (Flat)
                    {
                        step = "2.1";
                        ncArea = new NonClientArea(this);
                        step = "2.2";
                    }

                    step = "3";
                    manager.RegisterForm(this);
                    step = "4";
                    manager.GetMessageHookHandler += OnGetMessageHookHandler;
                    step = "5";

                    if (manager.HostVersion == OfficeHostVersion.v2013)
                    {
                        // For host version v2013 the form uses a near-white background of 250 on
                        // each channel.
                        BackColor = Color.FromArgb(250, 250, 250);
                    }

                    step = "6";
                    Move += OnFormMove;

                    FormClosed += OnFormClosed;
                    Shown += OnFormShown;
                    
                    step = "7";
                    // Creates a solid brush with all three channels at 250 and installs it as the
                    // window class background; a class setting applies to every window of that
                    // class.
                    IntPtr hBrOld = WinAPI.CreateSolidBrush((uint) (250 << 16 | 250 << 8 | 250));

                    step = "8";
                    // IntPtr.Size picks the 64-bit or 32-bit form of the class-long call.
                    if (IntPtr.Size == 8)
                    {
                        step = "8.1";
                        WinAPI.SetClassLongPtr64(ThisHandle, WinAPI.GCL_HBRBACKGROUND, hBrOld);
                    }
                    else
                    {
                        step = "8.2";
                        WinAPI.SetClassLongPtr32(ThisHandle, WinAPI.GCL_HBRBACKGROUND, (uint)hBrOld.ToInt32());
                    }

                    step = "9";
                    // Handlers fill bounds and dock type by ref. The size is applied first so the
                    // region can use it, and the location last.
                    if (ParamRestore != null)
                    {
                        step = "9.1";
                        FloatingDock dockType = FloatingDock.None;
                        Rectangle bounds = new Rectangle(Location, Size);
                        step = "9.2";
                        ParamRestore.Invoke(ref bounds, ref dockType);
                        step = "9.3";
                        Size = bounds.Size;

                        if (dockType != FloatingDock.None)
                        {
                            step = "9.3.1";
                            expectedRegion = FormsManager.GetInstance().GetRegion(dockType, bounds);
                            if (expectedRegion != null && expectedRegion.Enabled)
                            {
                                step = "9.3.1.1";
                                // Docks only if the manager reports no existing region of this
                                // dock type on the monitor; otherwise the candidate is dropped.
                                if (!FormsManager.GetInstance().CheckRegionExists(expectedRegion.Parent.DefaultMonitor.Handle, dockType))
                                {
                                    step = "9.3.1.1.1";
                                    expectedRegion.SetArea(Size);
                                    SetDock(true);
                                }
                                else
                                {
                                    expectedRegion = null;
                                }
                            }
                        }
                        // If docking succeeded, the WM_WINDOWPOSCHANGING handler adds SWP_NOMOVE,
                        // so this assignment does not move a docked form.
                        Location = bounds.Location;
                    }

                    step = "10";
                    // Major version 6 or higher with a flat frame turns off desktop-composition
                    // rendering of the non-client area; 4 is the byte size of the policy value.
                    if (Environment.OSVersion.Version.Major >= 6 && Flat)
                    {
                        step = "10.1";
                        WinAPI.DWMNCRenderingPolicy ncrp = WinAPI.DWMNCRenderingPolicy.DWMNCRP_DISABLED;

                        step = "10.2";
                        WinAPI.DwmSetWindowAttribute(ThisHandle, WinAPI.DwmWindowAttribute.DWMWA_NCRENDERING_POLICY, ref ncrp, 4);
                    }
                    
                }
                catch (Exception ex)
                {
                    MessageBox.Show("FloatingForm.OnFormLoad exception on the step: #" + step + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + "Please send this message to support@toolvendor.example", "ToolVendor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    throw;
                }
            }
        }

        void OnActivated(object sender, EventArgs e)
        {
            FormsManager.GetInstance().ResetOwner(this);
        }
        
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            IntPtr hWnd = getHandle();
            if (hWnd != IntPtr.Zero && FormsManager.GetInstance().VisibleFormsWithDock.Contains(hWnd))
            {
                FormsManager.GetInstance().VisibleFormsWithDock.Remove(hWnd);
            }

            FloatingDock dockType = FloatingDock.None;
            // Clears the owner, then undocks, keeping the region's dock type so ParamStore saves
            // it; a floating form stores None.
            OwnerHandle = IntPtr.Zero;
            if (IsDocked)
            {
                IsDocked = false;
                if (dockRegion != null)
                {
                    dockType = dockRegion.Dock;
                    dockRegion.RemoveForm(this);
                    FormsManager.GetInstance().UpdateHostPosition(dockRegion, true);
                    dockRegion = null;
                }
            }

            if (ParamStore != null)
            {
                Rectangle bounds = new Rectangle(Location, Size);
                ParamStore.Invoke(ref bounds, ref dockType);
            }
        }

        private void OnFormMove(object sender, EventArgs e)
        {
            // Runs on every move: the candidate comes from the cursor position, and MoveToDock
            // handlers can veto it through the ref flag.
            expectedRegion = FormsManager.GetInstance().GetTargetRegion(Control.MousePosition);

            MouseButtons mouseButton = Control.MouseButtons;

            bool bCancel = false;
            if (MoveToDock != null && expectedRegion != null)
            {
                MoveToDock.Invoke(expectedRegion.Dock, ref bCancel);
            }
            if (bCancel)
            {
                expectedRegion = null;
            }

            // A layout preview appears only while the left button is held over an empty region
            // with docking enabled; otherwise any highlight is cleared.
            if (mouseButton == MouseButtons.Left && expectedRegion != null && expectedRegion.IsEmpty())
            {
                WinAPI.RECT rectWindow;
                WinAPI.GetWindowRect(ThisHandle, out rectWindow);
                if (enableDock)
                {
                    expectedRegion.ShowLayout(ThisHandle, rectWindow);
                }
            }
            else
            {
                ADXDockRegion.HighLightedRegion = null;
            }
        }
        
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        protected override void WndProc(ref Message m)
        {
            bool handled = false;
            if (this.DesignMode)
            {
                base.WndProc(ref m);
                return;
            }
            
            // Private command message: WParam 0 docks or undocks by LParam, 1 ends a pull-out, and
            // 7 re-syncs the user area. It is always consumed here.
            if (m.Msg == (int)ServiceMessages.msgUserCommand)
            {
                if (m.WParam.ToInt32() == 0)
                {
                    SetDock(m.LParam == (IntPtr)1);
                }
                else if (m.WParam.ToInt32() == 1)
                {
                    isMovingFromDock = false;
                    ptStartDrag = Point.Empty;
                }
                else if (m.WParam.ToInt32() == 7)
                {
                    UpdateUserArea(false);
                }
                m.Result = IntPtr.Zero;
                return;
            }

            if (m.Msg == WinAPI.WM_WINDOWPOSCHANGING)
            {
                // Rewrites the proposed position in place. Docked forms cannot move unless a
                // border resize is in progress.
                if (isDocked || isMovingFromDock)
                {
                    WinAPI.WINDOWPOS wndPos = (WinAPI.WINDOWPOS)Marshal.PtrToStructure(m.LParam, typeof(WinAPI.WINDOWPOS));
                    if (isDocked && !isMouseResize)
                    {
                        wndPos.flags |= WinAPI.SWP_NOMOVE;
                    }

                    if (isMovingFromDock)
                    {
                        // Keeps the cursor at the same relative horizontal spot while restoring
                        // the floating size. With a dock X of 0, width 400 and a drag start at X
                        // 100, the fraction is 0.25; a user width of 200 gives crop 50, so a
                        // cursor at 300 yields x 250.
                        double crop = ((double)ptStartDrag.X - dockRect.X) / dockRect.Width * userRect.Width;
                        wndPos.x = Control.MousePosition.X - (int)Math.Round(crop);
                        wndPos.cx = userRect.Width;
                        wndPos.cy = userRect.Height;
                    }

                    // The edited structure is written back to LParam so Windows uses the changed
                    // values.
                    Marshal.StructureToPtr(wndPos, m.LParam, false);
                }
            }
            else if (m.Msg == WinAPI.WM_SHOWWINDOW)
            {
                // If lParam is 1 and the manager's ResetOwner returns true, the message is
                // swallowed without base handling.
                if (m.LParam.ToInt32() == 1 && FormsManager.GetInstance().ResetOwner(this))
                {
                    m.Result = IntPtr.Zero;
                    return;
                }
            }
            else if (m.Msg == WinAPI.WM_NCLBUTTONDOWN)
            {
                if (IsDocked && dockRegion != null)
                {
                    WinAPI.HitTestValues hitTest = (WinAPI.HitTestValues)0;
                    try
                    {
                        hitTest = (WinAPI.HitTestValues)(int)m.WParam;
                    }
                    catch
                    {
                    }
                    // For region-owned resize borders the default sizing loop is suppressed:
                    // WParam is cleared, the mouse is captured, and the hook drives the resize
                    // through WM_MOUSEMOVE instead.
                    if (dockRegion.CheckHitTest(hitTest))
                    {
                        m.WParam = IntPtr.Zero;
                        Capture = true;
                        return;
                    }
                }
            }
            else if (m.Msg == WinAPI.WM_NCACTIVATE && alwaysActive)
            {
                // WParam 1 makes the frame be handled as active even when the window loses
                // activation.
                m.WParam = (IntPtr)1;
                base.WndProc(ref m);
            }

            // The custom non-client area sees each message that reaches this point and can set
            // handled to skip base processing.
            if (ncArea != null)
            {
                ncArea.ProcessMessage(ref m, ref handled);
            }
            
            if (!handled)
            {
                base.WndProc(ref m);
            }
        }
        #endregion
    }
}
