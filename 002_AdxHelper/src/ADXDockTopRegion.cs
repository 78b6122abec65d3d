/*
 * Describes the top dock zone of one monitor: the upper third of the work area and a hot strip
 * along the top edge. It is resized by dragging the bottom edge. The top edge never moves, and
 * every size change goes to the height.
 */
namespace AdxHelper
{
    public class ADXDockTopRegion : ADXDockRegion
    {
        internal ADXDockTopRegion(ADXMonitorRegion parent) : base(parent)
        {
            this.Dock = FloatingDock.Top;
            this.MaxSize = this.Parent.WorkArea.Height / 3;
            // reserved area
            var area = parent.WorkArea;
            this.DockArea = new System.Drawing.Rectangle(area.Left, area.Top,
                                                area.Width, area.Height / 3);
            // hot area
            var monitor = parent.FullArea;
            // The hot strip runs from the monitor's top down to 5 pixels inside the work area;
            // when both tops coincide it is just 5 pixels high.
            this.HotArea = new System.Drawing.Rectangle(area.Left, monitor.Top,
                                                area.Width, area.Top - monitor.Top + 5);
        }
        internal override System.Drawing.Rectangle GetArea(System.Drawing.Size size)
        {                        
            // Copies DockArea and clamps only its height, so the result keeps the zone's top, left
            // and width.
            var area = DockArea;
            area.Height = size.Height < MaxSize ? size.Height : MaxSize;
            return area;
        }
        /// <summary>
        /// The bottom edge and bottom corners resize a top-docked zone.
        /// </summary>
        internal override bool CheckHitTest(ObroVik.NativeMethods.WinAPI.HitTestValues hitTest)
        {
            return hitTest == ObroVik.NativeMethods.WinAPI.HitTestValues.HTBOTTOM ||
                   hitTest == ObroVik.NativeMethods.WinAPI.HitTestValues.HTBOTTOMLEFT ||
                   hitTest == ObroVik.NativeMethods.WinAPI.HitTestValues.HTBOTTOMRIGHT;
        }
        internal override bool CheckConstaraints(System.Drawing.Point delta, System.Drawing.Size minSize)
        {
            // Here a downward drag (positive delta.Y) grows the zone: 300 with +20 becomes 320,
            // accepted only if strictly between the minimum form height and MaxSize.
            int h = DockArea.Height + delta.Y;
            return h > minSize.Height && h < MaxSize;
        }
        internal override void UpdateLayout(System.Drawing.Point delta)
        {
            // Y stays fixed; the height absorbs the whole delta.
            DockArea = new System.Drawing.Rectangle(DockArea.X, DockArea.Y,
                                            DockArea.Width, DockArea.Height + delta.Y);
            base.UpdateLayout(delta);
        }
        internal override void GetReservedArea(ref ObroVik.NativeMethods.WinAPI.RECT area)
        {
            // area.Top acts as a thickness, raised to this zone's height only while forms are
            // docked and only when this zone is larger.
            if (forms.Count > 0)
            {
                if (DockArea.Height > area.Top)
                {
                    area.Top = DockArea.Height;
                }                
            }
        }
        internal override void SetFormUserSize(ref System.Drawing.Rectangle rect)
        {
            rect.Height = DockArea.Height;
        }
    }
}
