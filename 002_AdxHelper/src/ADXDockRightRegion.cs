/*
 * Describes the right dock zone of one monitor: up to a third of the work-area width along the
 * right edge, with a hot strip at that edge. It is resized by dragging its left edge, and the
 * right edge stays put throughout.
 */
namespace AdxHelper
{
    public class ADXDockRightRegion : ADXDockRegion
    {
        internal ADXDockRightRegion(ADXMonitorRegion parent) : base(parent)
        {
            this.Dock = FloatingDock.Right;
            this.MaxSize = this.Parent.WorkArea.Width / 3;
            // reserved area
            var area = parent.WorkArea;
            this.DockArea = new System.Drawing.Rectangle(area.Right - area.Width / 3, area.Top,
                                                area.Width / 3, area.Height);
            // hot area
            var monitor = parent.FullArea;
            // Hot strip from 10 pixels inside the work area's right edge out to the monitor's
            // right edge.
            this.HotArea = new System.Drawing.Rectangle(area.Right - 10, area.Top, 
                                                monitor.Right - area.Right + 10, area.Height);
        }
        internal override System.Drawing.Rectangle GetArea(System.Drawing.Size size)
        {
            // Example: a 1920-wide work area gives MaxSize 640, so a 900-wide request yields a
            // 640-wide rectangle ending at DockArea.Right.
            var w = size.Width < MaxSize ? size.Width : MaxSize;
            return new System.Drawing.Rectangle(DockArea.Right - w, DockArea.Top, 
                                                w, DockArea.Height);
        }
        /// <summary>
        /// Only HTLEFT counts; the left corners do not start a resize of this zone.
        /// </summary>
        internal override bool CheckHitTest(ObroVik.NativeMethods.WinAPI.HitTestValues hitTest)
        {
            return hitTest == ObroVik.NativeMethods.WinAPI.HitTestValues.HTLEFT;
        }
        internal override bool CheckConstaraints(System.Drawing.Point delta, System.Drawing.Size minSize)
        {
            // Dragging left yields a negative delta.X and a wider zone; both bounds are strict, so
            // exactly MaxSize is refused.
            int w = DockArea.Width - delta.X;
            return w > minSize.Width && w < MaxSize;
        }
        internal override void UpdateLayout(System.Drawing.Point delta)
        {
            // X moves by delta.X and the width shrinks by the same amount, keeping the right edge
            // fixed.
            DockArea = new System.Drawing.Rectangle(DockArea.X + delta.X, DockArea.Y,
                                            DockArea.Width - delta.X, DockArea.Height);
            base.UpdateLayout(delta);
        }
        internal override void GetReservedArea(ref ObroVik.NativeMethods.WinAPI.RECT area)
        {
            // area.Right is treated as a width and only raised, never lowered, and only while
            // forms are docked.
            if (forms.Count > 0)
            {
                if (DockArea.Width > area.Right)
                {
                    area.Right = DockArea.Width;
                }                
            }
        }
        internal override void SetFormUserSize(ref System.Drawing.Rectangle rect)
        {
            rect.Width = DockArea.Width;
        }
    }
}
