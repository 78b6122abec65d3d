/*
 * A panel that serves as one page of TabControl and also measures and paints its own header cell.
 * TabControl sizes each header cell with GetTabWidth and paints it with DrawHeader, passing the
 * header style and a state of Disabled, Pressed, Hover or Normal. Setting Text raises
 * PropertiesChanged, which the owning control uses to repaint, since text drives header width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ObroVik.AddIns.Styles;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.AdxControls
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TabPage: Panel
    {
        /// <summary>
        /// Assigned by TabControl.initTabs; while it is null, DrawHeader falls back to this panel's
        /// own BackColor.
        /// </summary>
        public TabControl ParentTabControl;

        public event EventHandler PropertiesChanged = (a, b) => { };

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                if (PropertiesChanged != null)
                    PropertiesChanged(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Returns the DPI-scaled sum of the left and right text paddings plus the text width
        /// measured in the Normal-state font. Example: scaled padding 20 and a 40 px text give 60.
        /// Empty text gives the padding alone.
        /// </summary>
        public int GetTabWidth(TabHeaderStyle style)
        {
            var result = 0;

            var textSize = DPIUtils.GetSizeFromDpiInt(style.TextPaddings.Horizontal);

            Size sz = Size.Empty;
            if (!string.IsNullOrEmpty(Text))
                sz = Utils.MeasureText(Text, style.GetFont(ControlState.Normal));

            result += textSize + sz.Width;
            return result;
        }

        /// <summary>
        /// Paints in this order: background, centred text, a dotted focus rectangle for the focused
        /// active tab, then the borders on top.
        /// </summary>
        public void DrawHeader(Graphics g, Rectangle baseRect, ControlState state, TabHeaderStyle currentStyle, bool focused)
        {
            {
                var bgColor = currentStyle.GetBackColor(state);
                if (Utils.IsEmptyColor(bgColor))
                    bgColor = ParentTabControl == null ? BackColor : ParentTabControl.BackColor;
                var bgBrush = new SolidBrush(bgColor);
                g.FillRectangle(bgBrush, baseRect);


                bgBrush.Dispose();
                bgBrush = null;
            }

            Rectangle textRect = Rectangle.Empty;
            Size textSize = Size.Empty;
            if (!string.IsNullOrEmpty(Text))
            {
                Font font = currentStyle.GetFont(state);
                textSize = Utils.MeasureText(Text, font);

                // Only the vertical paddings shrink the text area; horizontally the text is
                // centred across the whole header width.
                textRect = new Rectangle(
                    baseRect.X,
                    baseRect.Y + currentStyle.TextPaddings.Top,
                    baseRect.Width,
                    baseRect.Height - currentStyle.TextPaddings.Vertical);
                var textFlags = 
                    TextFormatFlags.HorizontalCenter |
                    TextFormatFlags.NoClipping |
                    TextFormatFlags.VerticalCenter |
                    TextFormatFlags.NoPadding;
                TextRenderer.DrawText(g, Text, font, textRect, currentStyle.GetForeColor(state), textFlags);
            }
            // Drawn only for the active tab (Pressed) while the owning control has focus. With no
            // text, rc stays the full header rectangle.
            if (state == ControlState.Pressed & focused)
            {
                var add = 2;
                var rc = baseRect;
                if (!textSize.IsEmpty)
                {
                    // Surrounds the centred text with 2 px of extra margin on each side. For 40x14
                    // text in a 60x24 header this gives (6, 1, 48, 22) before the 2 px inset
                    // below.
                    rc = new Rectangle(
                        baseRect.X + Convert.ToInt32((baseRect.Width - textSize.Width) / 2) - add * 2,
                        baseRect.Y + Convert.ToInt32((baseRect.Height - textSize.Height) / 2) - add * 2,
                        textSize.Width + add * 4,
                        textSize.Height + add * 4);
                }
                var penFocus = new Pen(currentStyle.GetFocusColor(state), 1);
                penFocus.DashStyle = DashStyle.Dot;
                // The rectangle is inset by 2 px, and its width and height are reduced by 1 more
                // because DrawRectangle covers width+1 by height+1 pixels.
                g.DrawRectangle(penFocus, new Rectangle(rc.X + add, rc.Y + add, rc.Width - add * 2 - 1, rc.Height - add * 2 - 1));
            
                penFocus.Dispose();
                penFocus = null;
                
            }
           
            Color borderColor = currentStyle.GetBorderColor(state);
            int borderWidth = currentStyle.GetBorderWidth(state);
            if (!Utils.IsEmptyColor(borderColor) && borderWidth > 0)
            {
                Pen pen = new Pen(borderColor, borderWidth);
                int yy1 = baseRect.Y;
                // Same edge rules as the control body: the bottom and right lines are shifted in
                // by the border width so they fall inside baseRect.
                int yy2 = baseRect.Y + baseRect.Height - borderWidth;
                if (currentStyle.Borders.ShowTopBorder(state))
                    g.DrawLine(pen, new Point(baseRect.X, yy1), new Point(baseRect.X + baseRect.Width, yy1));
                if (currentStyle.Borders.ShowRightBorder(state))
                    g.DrawLine(pen, new Point(baseRect.X + baseRect.Width - borderWidth, yy1), new Point(baseRect.X + baseRect.Width - borderWidth, yy2));
                if (currentStyle.Borders.ShowBottomBorder(state))
                    g.DrawLine(pen, new Point(baseRect.X, yy2), new Point(baseRect.X + baseRect.Width - borderWidth, yy2));
                if (currentStyle.Borders.ShowLeftBorder(state))
                    g.DrawLine(pen, new Point(baseRect.X, yy1), new Point(baseRect.X, yy2));
                pen.Dispose();
            }
        }

        
    }
}
