/*
 * Describes the bottom dock zone of one monitor: it reserves up to the lower third of the work
 * area and offers a hot strip along the bottom edge. It is resized by dragging its top edge. Every
 * size change moves the top and leaves the bottom edge fixed.
 */
namespace AdxHelper
{
    public class ADXDockBottomRegion : ADXDockRegion
    {
        internal ADXDockBottomRegion(ADXMonitorRegion parent) : base(parent)
        {
            this.Dock = FloatingDock.Bottom;
            this.MaxSize = this.Parent.WorkArea.Height / 3;
            // reserved area
            var area = parent.WorkArea;
            // With a 1040-pixel-high work area, MaxSize and the zone height are both 346 (integer
            // division drops the remainder), and the zone starts 346 pixels above the work-area
            // bottom.
            this.DockArea = new System.Drawing.Rectangle(area.Left, area.Bottom - area.Height / 3,
                                                area.Width, area.Height / 3);
            // hot area
            var monitor = parent.FullArea;
            // The hot strip begins 10 pixels above the work-area bottom and runs down to the
            // monitor bottom, so it also covers any band between them; with bottoms at 1040 and
            // 1080 it is 50 pixels high.
            this.HotArea = new System.Drawing.Rectangle(area.Left, area.Bottom - 10,
                                                area.Width, monitor.Bottom - area.Bottom + 10);
        }
        internal override System.Drawing.Rectangle GetArea(System.Drawing.Size size)
        {
            // Clamps the requested height to MaxSize and anchors it to the zone's bottom edge: a
            // 500-high request with a 346 limit yields 346 pixels ending at DockArea.Bottom.
            var h = size.Height < MaxSize ? size.Height : MaxSize;
            return new System.Drawing.Rectangle(DockArea.Left, DockArea.Bottom - h,
                                                DockArea.Width, h);
        }
        /// <summary>
        /// Only the top edge and the top corners resize a bottom-docked zone.
        /// </summary>
        internal override bool CheckHitTest(ObroVik.NativeMethods.WinAPI.HitTestValues hitTest)
        {
            return hitTest == ObroVik.NativeMethods.WinAPI.HitTestValues.HTTOP ||
                   hitTest == ObroVik.NativeMethods.WinAPI.HitTestValues.HTTOPLEFT ||
                   hitTest == ObroVik.NativeMethods.WinAPI.HitTestValues.HTTOPRIGHT;
        }
        internal override bool CheckConstaraints(System.Drawing.Point delta, System.Drawing.Size minSize)
        {
            // Dragging the top edge upward gives a negative delta.Y and a taller zone, so 300 with
            // delta -20 becomes 320; both bounds are strict, so a height equal to MaxSize is
            // refused.
            int h = DockArea.Height - delta.Y;
            return h > minSize.Height && h < MaxSize;
        }
        internal override void UpdateLayout(System.Drawing.Point delta)
        {
            // Moving the top by delta.Y and shrinking the height by the same amount keeps the
            // bottom edge where it was.
            DockArea = new System.Drawing.Rectangle(DockArea.X, DockArea.Y + delta.Y,
                                            DockArea.Width, DockArea.Height - delta.Y);
            base.UpdateLayout(delta);
        }
        internal override void GetReservedArea(ref ObroVik.NativeMethods.WinAPI.RECT area)
        {
            // Reports nothing while no form is docked; otherwise area.Bottom, used here as a
            // thickness, is raised only if this zone is taller, so the largest value wins.
            if (forms.Count > 0)
            {
                if (DockArea.Height > area.Bottom)
                {
                    area.Bottom = DockArea.Height;
                }                
            }
        }
        internal override void SetFormUserSize(ref System.Drawing.Rectangle rect)
        {
            // Only the height follows the zone; width and position stay as given.
            rect.Height = DockArea.Height;
        }
    }
}
