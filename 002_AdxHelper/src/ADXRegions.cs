/*
 * Builds one ADXMonitorRegion per monitor, each holding dock regions keyed by FloatingDock, and
 * answers docking queries across them. Queries fan out over the monitors. Each per-monitor method
 * compares the requested monitor handle with its own DefaultMonitor and answers only on a match,
 * so the outer loops either stop at the first non-null result or, for the ref-based methods, let
 * only the matching monitor write. A region counts as occupied while it holds forms, which drives
 * hot-area targeting, the reserved margins taken off the maximize rectangle, and whether
 * ShowLayout recomputes a preview area. Only one region at a time keeps its preview layout,
 * tracked by the static HighLightedRegion.
 */
using System;
using System.Drawing;
using System.Collections.Generic;using ObroVik.NativeMethods;
using static ObroVik.NativeMethods.WinAPI;
using Rect = ObroVik.NativeMethods.WinAPI.RECT;
using HWND = System.IntPtr;

namespace AdxHelper
{
  /// <summary>
  /// One entry per monitor, in the order Monitors enumerates them; the list is filled only in the
  /// constructor.
  /// </summary>
  internal class ADXRegions : List<ADXMonitorRegion>
  {
    public ADXRegions()
    {
      foreach (var m in new Monitors())
        Add(new ADXMonitorRegion(m));
    }

    /// <summary>
    /// Asks each monitor in turn and stops at the first non-null region; null means the point lies
    /// over no free hot area on any monitor.
    /// </summary>
    public ADXDockRegion GetTargetRegion(Point pt)
    {
      ADXDockRegion result = null;
      foreach (var monitor in this)
      {
        result = monitor.GetTargetRegion(pt);
        if (result != null) break;
      }
      return result;
    }

    /// <summary>
    /// True when any monitor entry reports that dock side on monitorHandle as occupied, that is,
    /// holding at least one form.
    /// </summary>
    public bool CheckRegionExists(IntPtr monitorHandle, FloatingDock dock)
    {
      bool result = false;
      foreach (var region in this)
        if (region.CheckRegionExists(monitorHandle, dock))
        {
          result = true;
          break;
        }
      return result;
    }

    /// <summary>
    /// Resolves the monitor holding the window, then returns that monitor's region for the dock
    /// side; null if Monitor.GetMonitor returns null or no entry has a matching handle.
    /// </summary>
    public ADXDockRegion GetRegion(FloatingDock dock, HWND windowHandle)
    {
      ADXDockRegion result = null;
      var currentMonitor = Monitor.GetMonitor(windowHandle);
      if (currentMonitor != null)
      {
        foreach (var m in this)
        {
          result = m.GetRegion(dock, currentMonitor);
          if (result != null) break;
        }
      }
      return result;
    }

    /// <summary>
    /// Same lookup as the window-handle overload, with the monitor chosen from a screen rectangle
    /// instead.
    /// </summary>
    public ADXDockRegion GetRegion(FloatingDock dock, Rectangle position)
    {
      ADXDockRegion result = null;
      var currentMonitor = Monitor.GetMonitor(position);
      if (currentMonitor != null)
      {
        foreach (var m in this)
        {
          result = m.GetRegion(dock, currentMonitor);
          if (result != null) break;
        }
      }
      return result;
    }

    public void GetForm(System.Action<FloatingForm> action)
    {
      foreach (var monitor in this)
        monitor.GetForm(action);
    }

    /// <summary>
    /// rect is written only by the entry whose handle matches the window's monitor; if none
    /// matches, it keeps the value passed in.
    /// </summary>
    public void GetMaximizeRect(HWND windowHandle, ref RECT rect, bool primaryRect)
    {
      var currentMonitor = Monitor.GetMonitor(windowHandle);
      if (currentMonitor != null)
      {
        foreach (var monitor in this)
          monitor.GetMaximizeRect(currentMonitor, ref rect, primaryRect);
      }
    }

    public void GetMaximizeRect(Monitor monitor, ref RECT rect, bool primaryRect)
    {
      if (monitor != null)
      {
        foreach (var r in this)
          r.GetMaximizeRect(monitor, ref rect, primaryRect);
      }
    }

    /// <summary>
    /// Each monitor entry adds its contribution only when it owns monitorHandle, so area ends up
    /// holding the reserved margins of that one monitor.
    /// </summary>
    internal void GetRegionReservedArea(IntPtr monitorHandle, ref Rect area)
    {
      foreach (var region in this)
        region.GetReservedArea(monitorHandle, ref area);
    }
  }

  /// <summary>
  /// Dock regions of one monitor; the constructor adds left, top, right and bottom regions in that
  /// order, which is also the order GetTargetRegion tests their hot areas.
  /// </summary>
  internal class ADXMonitorRegion : List<ADXDockRegion>
  {
    public ADXMonitorRegion(Monitor monitor)
    {
      FullArea = monitor.MonitorRect;
      WorkArea = monitor.WorkArea;
      DefaultMonitor = monitor;
      // SM_CXFRAME and SM_CYFRAME give the sizing-border thickness used later to inflate the
      // maximize rectangle.
      FrameSize = new Size(GetSystemMetrics(SystemMetric.SM_CXFRAME), GetSystemMetrics(SystemMetric.SM_CYFRAME));
      Add(new ADXDockLeftRegion(this));
      Add(new ADXDockTopRegion(this));
      Add(new ADXDockRightRegion(this));
      Add(new ADXDockBottomRegion(this));
    }

    internal Rectangle FullArea { get; private set; }

    internal Rectangle WorkArea { get; private set; }

    internal Monitor DefaultMonitor { get; private set; }

    internal Size FrameSize { get; private set; }

    public ADXDockRegion GetRegion(FloatingDock dock, Monitor monitor)
    {
      ADXDockRegion result = null;
      if (monitor.Handle == DefaultMonitor.Handle)
      {
        foreach (var region in this)
        {
          if (region.Dock == dock)
          {
            result = region;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Only points inside this monitor's full bounds count. The first region whose hot area holds
    /// the point decides the result: if FormsManager reports that side as existing on this monitor,
    /// the search stops with null rather than trying another region.
    /// </summary>
    public ADXDockRegion GetTargetRegion(Point pt)
    {
      ADXDockRegion result = null;
      if (FullArea.Contains(pt))
      {
        foreach (var r in this)
        {
          if (r.HotArea.Contains(pt))
          {
            if (FormsManager.GetInstance().CheckRegionExists(DefaultMonitor.Handle, r.Dock))
              break;
            result = r;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// A side is reported only when one of its regions is not Enabled, meaning it already holds
    /// forms.
    /// </summary>
    public bool CheckRegionExists(IntPtr monitorHandle, FloatingDock dock)
    {
      var result = false;

      if (monitorHandle == DefaultMonitor.Handle)
      {
        foreach (var region in this)
          if (region.Dock == dock && !region.Enabled)
          {
            result = true;
            break;
          }
      }

      return result;
    }

    /// <summary>
    /// Example: WorkArea (0,0,1920,1040), frame 4x4, primaryRect false and a reserved left margin
    /// of 300 give (-4,-4,1924,1044) after inflating, then Left 296. With primaryRect the work area
    /// is first moved to the origin, so the result is relative to this monitor.
    /// </summary>
    public void GetMaximizeRect(Monitor monitor, ref RECT rect, bool primaryRect)
    {
      if (monitor.Handle == DefaultMonitor.Handle)
      {
        rect = WorkArea.ToRECT();
        if (primaryRect)
          OffsetRect(ref rect, -rect.Left, -rect.Top);
        InflateRect(ref rect, FrameSize.Width, FrameSize.Height);

        Rect reservedArea = new Rect();
        FormsManager.GetInstance().GetRegionReservedArea(monitor.Handle, ref reservedArea);
        rect.Left += reservedArea.Left;
        rect.Top += reservedArea.Top;
        rect.Right -= reservedArea.Right;
        rect.Bottom -= reservedArea.Bottom;
      }
    }

    internal void GetReservedArea(IntPtr monitorHandle, ref Rect area)
    {
      if (monitorHandle == DefaultMonitor.Handle)
      {
        foreach (var region in this)
          region.GetReservedArea(ref area);
      }
    }

    public void GetForm(System.Action<FloatingForm> action)
    {
      foreach (var region in this)
        region.GetForm(action);
    }
  }

  /// <summary>
  /// Base dock region: tracks the forms docked on one side and shows a preview layout window over
  /// DockArea while a form is dragged over it.
  /// </summary>
  public class ADXDockRegion
  {
    /// <summary>
    /// Shared by all regions, so highlighting one region hides the layout of the previously
    /// highlighted one.
    /// </summary>
    private static ADXDockRegion highLightedRegion = null;
    protected List<FloatingForm> forms;
    private ADXRegionLayout layout = null;

    public Rectangle HotArea { get; protected set; }

    public Rectangle DockArea { get; protected set; }

    internal ADXMonitorRegion Parent { get; private set; }

    public FloatingDock Dock { get; protected set; }

    public int MaxSize { get; protected set; }

    /// <summary>
    /// True while no form is docked here; the same test as IsEmpty.
    /// </summary>
    internal bool Enabled
    {
      get { return forms.Count <= 0; }
    }

    internal static ADXDockRegion HighLightedRegion
    {
      get
      {
        return highLightedRegion;
      }
      set
      {
        // Reassigning the same region does nothing; assigning null hides the current layout and
        // clears the highlight.
        if (!ReferenceEquals(highLightedRegion, value))
        {
          if (highLightedRegion != null)
            highLightedRegion.HideLayout();
          highLightedRegion = value;
        }
      }
    }

    internal ADXDockRegion(ADXMonitorRegion parent)
    {
      Parent = parent;
      // Default cap of a third of the monitor's work-area width, e.g. 1920 gives 640.
      MaxSize = Parent.WorkArea.Width / 3;
      forms = new List<FloatingForm>();
    }

    internal void AddForm(FloatingForm form)
    {
      forms.Add(form);
    }

    internal void RemoveForm(FloatingForm form)
    {
      forms.Remove(form);
    }

    internal bool IsEmpty()
    {
      return forms.Count <= 0;
    }

    internal virtual Rectangle GetArea(Size size)
    {
      return this.DockArea;
    }

    internal virtual void SetArea(Size size)
    {
      DockArea = GetArea(size);
    }

    internal virtual void SetFormUserSize(ref Rectangle rect)
    {
    }

    internal virtual bool CheckHitTest(HitTestValues hitTest)
    {
      return false;
    }

    internal virtual bool CheckAvulsion(int offsetX, int offsetY)
    {
      // True when the offset exceeds 10 pixels on either axis: (3,-12) gives true, (10,10) gives
      // false.
      return Math.Abs(offsetX) > 10 || Math.Abs(offsetY) > 10;
    }

    internal void ShowLayout(IntPtr formHandle)
    {
      WinAPI.RECT formRect;
      WinAPI.GetWindowRect(formHandle, out formRect);
      ShowLayout(formHandle, formRect);
    }

    /// <summary>
    /// The layout window is created on first use. While the region is empty, its area follows the
    /// dragged form's size; once forms are docked, the existing DockArea is kept. Setting
    /// HighLightedRegion before positioning hides any other region's layout.
    /// </summary>
    internal void ShowLayout(IntPtr formHandle, ObroVik.NativeMethods.WinAPI.RECT formRect)
    {
      if (layout == null)
        layout = new ADXRegionLayout();
      if (forms.Count <= 0)
        DockArea = GetArea(formRect.Size());
      HighLightedRegion = this;
      layout.UpdatePos(DockArea.ToWINDOWPOS());
    }

    /// <summary>
    /// Disposes the layout window; the next ShowLayout creates a new one.
    /// </summary>
    internal void HideLayout()
    {
      if (layout != null)
      {
        layout.Hide();
        layout.Dispose();
        layout = null;
      }
    }

    internal virtual bool CheckConstaraints(Point delta, Size minSize)
    {
      return true;
    }

    /// <summary>
    /// Only repositions the layout; subclasses resize DockArea first and then call this.
    /// </summary>
    internal virtual void UpdateLayout(Point delta)
    {
      if (layout != null)
        layout.UpdatePos(DockArea.ToWINDOWPOS());
    }

    internal virtual void GetReservedArea(ref ObroVik.NativeMethods.WinAPI.RECT area)
    {
    }

    public void GetForm(System.Action<FloatingForm> action)
    {
      foreach (var form in forms)
        action(form);
    }
  }

  /// <summary>
  /// Left-edge region: the docked area is the left third of the work area and is resized by its
  /// right edge.
  /// </summary>
  public class ADXDockLeftRegion : ADXDockRegion
  {
    internal ADXDockLeftRegion(ADXMonitorRegion parent) : base(parent)
    {
      Dock = FloatingDock.Left;
      MaxSize = Parent.WorkArea.Width / 3;
      var wa = parent.WorkArea;
      DockArea = new Rectangle(wa.Left, wa.Top, wa.Width / 3, wa.Height);
      var fa = parent.FullArea;
      // The hot strip runs from the monitor's full left edge to 20 pixels inside the work area, so
      // it also covers a left-side taskbar: with fa.Left 0 and wa.Left 48 it spans x 0..68.
      HotArea = new Rectangle(fa.Left, wa.Top, wa.Left - fa.Left + 20, wa.Height);
    }

    internal override Rectangle GetArea(Size size)
    {
      var result = DockArea;
      // Width is clamped to MaxSize: an 800-wide form on a 1920 work area, where MaxSize is 640,
      // gets 640.
      result.Width = size.Width < MaxSize ? size.Width : MaxSize;
      return result;
    }

    internal override bool CheckHitTest(HitTestValues hitTest)
    {
      return hitTest == HitTestValues.HTRIGHT;
    }

    internal override bool CheckConstaraints(Point delta, Size minSize)
    {
      int newWidth = DockArea.Width + delta.X;
      // Both bounds are strict: with minSize.Width 200 and MaxSize 640, new widths 201..639 pass.
      return newWidth > minSize.Width && newWidth < MaxSize;
    }

    internal override void UpdateLayout(Point delta)
    {
      this.DockArea = new Rectangle(this.DockArea.X, this.DockArea.Y,
        this.DockArea.Width + delta.X, this.DockArea.Height);
      base.UpdateLayout(delta);
    }

    internal override void GetReservedArea(ref ObroVik.NativeMethods.WinAPI.RECT area)
    {
      if (this.forms.Count > 0)
      {
        // Reserves the dock width on the left only while forms are docked, keeping the larger of
        // this width and any existing left margin.
        if (this.DockArea.Width > area.Left)
          area.Left = this.DockArea.Width;
      }
    }

    internal override void SetFormUserSize(ref Rectangle rect)
    {
      // Docked forms take the dock's current width and keep their own height.
      rect.Width = this.DockArea.Width;
    }
  }
}
