/*
 * Draws and handles a fixed-size color drop-down with a 10×6 grid of theme colors, one row of 10
 * standard colors and a "More Colors..." button, each section under its own caption band. The
 * constructor sizes the control and then lays out every section rectangle and every color cell
 * once. Painting, hover tracking and click hit-testing all read those same cached rectangles.
 * Mouse moves update three hover fields whose setters invalidate only the cells that changed, and
 * OnPaint redraws from those fields plus CurrentColor. A click on a cell stores its color in
 * CurrentColor, closes the popup through ParentPicker and raises ColorSelected; a click on the
 * button closes the popup and raises MoreColorsClicked.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.PopupControl;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using AddinExpress.MSO;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Controls;
using ObroVik.AddIns.CustomEditors;

namespace ObroVik.AddIns.CustomEditors
{
    public class AdxExcelColorPickerPopup : Control
    {
        /// <summary>
        /// Raises after "More Colors...".
        /// </summary>
        public event EventHandler MoreColorsClicked;

        /// <summary>
        /// Raises after a color has been selected.
        /// </summary>
        public event EventHandler ColorSelected;

        /// <summary>
        /// Clicks only act while this is set, because closing the popup goes through ClosePopup on
        /// it; with null, clicks are ignored, though hovering still highlights.
        /// </summary>
        public AdxExcelColorPicker ParentPicker { get; set; }
        /// <summary>
        /// Compared with each swatch on every paint to choose the selected border, and overwritten
        /// by a click on a swatch before ColorSelected is raised.
        /// </summary>
        public Color CurrentColor { get; set; }
        /// <summary>
        /// Indexed row by row in step with rectsThemeColors, so it must hold at least 60 entries (6
        /// rows × 10 columns); entry i is drawn at row i / 10, column i % 10.
        /// </summary>
        public Color[] ThemeColors { get; set; }
        /// <summary>
        /// Indexed in step with rectsStandardColors, so it must hold at least 10 entries.
        /// </summary>
        public Color[] StandardColors { get; set; }

        /// <summary>
        /// The client area inset by twice the border width on every side; each section spans its
        /// width and the sections stack downward from its top.
        /// </summary>
        private Rectangle rectContent;

        private Rectangle rectThemeColorsCaption;
        private Rectangle rectThemeColors;
        private Rectangle rectStandardColorsCaption;
        private Rectangle rectStandardColors;
        private Rectangle rectMoreColorsButton;

        /// <summary>
        /// Hit and paint cells for the swatches, built once in initControlRectangles; a list index
        /// is the index into the matching color array.
        /// </summary>
        private List<Rectangle> rectsThemeColors;
        private List<Rectangle> rectsStandardColors;

        private static string themeColorsTitle = "Theme Colors";
        private static string standardColorsTitle = "Standard Colors";
        private static string moreColorsTitle = "More Colors...";

        /// <summary>
        /// The layout is fixed at 10 columns and 6 theme rows; rectThemeColors hardcodes 6 rows and
        /// the standard row always uses the column count.
        /// </summary>
        private static int defaultColumnsCount = 10;
        private static int defaultRowsCount = 6;
        private static int defaultBordersWidth = 1;
        private static int defaultButtonsHeight = 24;
        private static int defaultCaptionsHeight = 23;
        private static int defaultColorButtonsMargins = 2;
        private static int defaultColorButtonsFirstRowIndent = 5;
        private static int defaultColorButtonsWidth = 17;
        private static int defaultColorButtonsHeight = 13;
        private static int defaultColorButtonsHorizontalIndent = 4;
        private static int defaultButtonTextIndent = 29;

        private static Color styleBorderColor = Color.FromArgb(198, 198, 198);
        private static Color styleButtonsBackground = Color.White;
        private static Color styleButtonsHighlitedColor = Color.FromArgb(211, 240, 224);
        private static Color styleButtonsFontColor = Color.FromArgb(94, 94, 94);
        private static Color styleColorBoxBordersColor = Color.FromArgb(231, 230, 230);
        private static Color styleColorBoxHighlitedColor = Color.FromArgb(242, 148, 54);
        private static Color styleColorBoxSelectedColor = Color.FromArgb(229, 72, 16);
        private static Color styleColorBoxInnerBorderColor = Color.FromArgb(255, 226, 148);
        private static Color styleColorsCaptionBackground = Color.FromArgb(238, 238, 238);

        /// <summary>
        /// Double buffering with all painting in WM_PAINT keeps hover repaints from flickering, and
        /// ResizeRedraw repaints the whole control whenever its size changes.
        /// </summary>
        public AdxExcelColorPickerPopup()
        {
            SetStyle(ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer |
                ControlStyles.OptimizedDoubleBuffer, true);
            this.ResizeRedraw = true;
            // Must stay last, because the layout it builds reads the control's final Width and
            // Height.
            setSize();
        }

        /// <summary>
        /// Sums the heights of every section so that the layout in initControlRectangles fills the
        /// client area exactly, then builds that layout.
        /// </summary>
        private void setSize()
        {
            int itemWidth = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsWidth);
            int itemHeight = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHeight);
            // Example, if GetSizeFromDpiInt returned its input: width = 1*4 + 10*17 = 174 and
            // height = 4 + 8 + 24 + 23*2 + 13*7 + 5 = 178, which leaves a content height of 174 =
            // 23 + 87 + 23 + 17 + 24 for the five stacked sections.
            int widthAll = defaultBordersWidth * 4 + defaultColumnsCount * itemWidth;
            int heightAll = defaultBordersWidth * 4 +
                defaultColorButtonsMargins * 4 +
                ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultButtonsHeight) +
                ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultCaptionsHeight) * 2 +
                itemHeight * (defaultRowsCount + 1) +
                defaultColorButtonsFirstRowIndent;
            this.Size = new Size(widthAll, heightAll);
            initControlRectangles();
        }

        private void initControlRectangles()
        {
            int itemWidth = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsWidth);
            int itemHeight = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHeight);
            // The one-pixel outer border is drawn at the control's edge, so starting at twice the
            // border width leaves a one-pixel white gap inside it.
            rectContent = new Rectangle(defaultBordersWidth * 2, defaultBordersWidth * 2,
                this.Width - defaultBordersWidth * 4, this.Height - defaultBordersWidth * 4);
            rectThemeColorsCaption = new Rectangle(rectContent.X, rectContent.Y,
                rectContent.Width, ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultCaptionsHeight));
            // Six cell rows plus a margin above and below plus the extra gap after the first row;
            // with 13-pixel cells that is 78 + 4 + 5 = 87.
            rectThemeColors = new Rectangle(rectContent.X, rectThemeColorsCaption.Bottom,
                rectContent.Width, itemHeight * 6 + defaultColorButtonsMargins * 2 + defaultColorButtonsFirstRowIndent);
            rectStandardColorsCaption = new Rectangle(rectContent.X, rectThemeColors.Bottom,
                rectContent.Width, ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultCaptionsHeight));
            rectStandardColors = new Rectangle(rectContent.X, rectStandardColorsCaption.Bottom,
                rectContent.Width - defaultColorButtonsMargins * 2, itemHeight + defaultColorButtonsMargins * 2);
            rectMoreColorsButton = new Rectangle(rectContent.X, rectStandardColors.Bottom,
                rectContent.Width, ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultButtonsHeight));
            // The cell lists depend on the section rectangles computed above, so they are rebuilt
            // here after them.
            rectsThemeColors = getThemeColorsRects();
            rectsStandardColors = getStandardColorsRects();
        }

        /// <summary>
        /// Lays out 60 touching cells, 10 per row, starting one margin below the top of the theme
        /// section; cell width and height go through the same DPI conversion as setSize.
        /// </summary>
        private List<Rectangle> getThemeColorsRects()
        {
            Rectangle rectParent = rectThemeColors;
            List<Rectangle> rects = new List<Rectangle>();
            int nextX = rectParent.X;
            int nextY = rectParent.Y + defaultColorButtonsMargins;
            int colorWidth = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsWidth);
            int colorHeight = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHeight);
            for (int i = 0; i < defaultRowsCount; i++)
            {
                for (int j = 0; j < defaultColumnsCount; j++)
                {
                    Rectangle r = new Rectangle(nextX, nextY, colorWidth, colorHeight);
                    rects.Add(r);
                    nextX += r.Width;
                }
                // Only the first row is followed by the extra indent, which separates it from the
                // five rows below, which touch one another.
                if (i == 0)
                    nextY += colorHeight + defaultColorButtonsFirstRowIndent;
                else
                    nextY += colorHeight;
                nextX = rectParent.X;
            }
            return rects;
        }

        /// <summary>
        /// Same placement as one theme row: 10 touching cells one margin below the top of the
        /// standard section.
        /// </summary>
        private List<Rectangle> getStandardColorsRects()
        {
            Rectangle rectParent = rectStandardColors;
            List<Rectangle> rects = new List<Rectangle>();
            int nextX = rectParent.X;
            int nextY = rectParent.Y + defaultColorButtonsMargins;
            int colorWidth = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsWidth);
            int colorHeight = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHeight);
            for (int j = 0; j < defaultColumnsCount; j++)
            {
                Rectangle r = new Rectangle(nextX, nextY, colorWidth, colorHeight);
                rects.Add(r);
                nextX += r.Width;
            }
            return rects;
        }

        /// <summary>
        /// The cell is inset horizontally by the converted margin on each side, so neighbouring
        /// swatches show a gap even though their hit cells touch. The topBorder and bottomBorder
        /// flags let stacked rows share a single grey line instead of drawing a doubled one.
        /// </summary>
        private void paintColorBox(Graphics g, Color color, Rectangle rect, bool selected, bool highlited,
            bool topBorder, bool bottomBorder)
        {
            int horIndent = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsMargins);
            Rectangle r = new Rectangle(rect.X + horIndent, rect.Y, rect.Width - horIndent * 2, rect.Height);
            SolidBrush b = new SolidBrush(color);
            g.FillRectangle(b, r);
            b.Dispose();
            b = null;
            // A hovered or selected swatch gets a two-line frame, with hover taking the outer
            // color when both apply; a plain swatch gets a thin grey outline.
            if (highlited || selected)
            {
                Rectangle rInner = new Rectangle(r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
                ControlPaint.DrawBorder(g, r, highlited ? styleColorBoxHighlitedColor : styleColorBoxSelectedColor,
                    ButtonBorderStyle.Solid);
                ControlPaint.DrawBorder(g, rInner, styleColorBoxInnerBorderColor, ButtonBorderStyle.Solid);
            }
            else
            {
                Pen p = new Pen(styleColorBoxBordersColor, 1);
                // Side lines are drawn on every swatch, while the top and bottom lines depend on
                // the caller's flags.
                if (topBorder)
                    g.DrawLine(p, new Point(r.X, r.Y), new Point(r.X + r.Width - 1, r.Y));
                g.DrawLine(p, new Point(r.X, r.Y), new Point(r.X, r.Y + r.Height - 1));
                g.DrawLine(p, new Point(r.X + r.Width - 1, r.Y), new Point(r.X + r.Width - 1, r.Y + r.Height - 1));
                if (bottomBorder)
                    g.DrawLine(p, new Point(r.X, r.Y + r.Height - 1), new Point(r.X + r.Width - 1, r.Y + r.Height - 1));
                p.Dispose();
                p = null;
            }
        }

        private void paintThemeColorsCaption(Graphics g)
        {
            Rectangle r = rectThemeColorsCaption;
            SolidBrush b = new SolidBrush(styleColorsCaptionBackground);
            g.FillRectangle(b, r);
            b.Dispose();
            b = null;
            // The caption text starts a converted horizontal indent in from the left and is
            // vertically centered in the band.
            int horIndent = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHorizontalIndent);
            Rectangle textRect = new Rectangle(r.X + horIndent, r.Y, r.Width - horIndent, r.Height);
            SolidBrush fontBrush = new SolidBrush(styleButtonsFontColor);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            Font f = new Font(this.Font, FontStyle.Bold);
            g.DrawString(themeColorsTitle, f, fontBrush, textRect, sf);
            f.Dispose();
            f = null;
            fontBrush.Dispose();
            fontBrush = null;
            sf.Dispose();
            sf = null;
        }

        /// <summary>
        /// j counts rows and curnum counts columns, so j advances after every 10 swatches; this
        /// loop reads ThemeColors[i] for all 60 cells.
        /// </summary>
        private void paintThemeColors(Graphics g)
        {
            int count = rectsThemeColors.Count;
            int j = 0, curnum = 0;
            for (int i = 0; i < count; i++)
            {
                Color c = this.ThemeColors[i];
                bool selected = c == this.CurrentColor;
                bool highlited = i == mouseOverThemeColorIndex;
                // Row 0 (j = 0) gets both edges since it stands alone; rows 1–5 form one block
                // with a top line only on row 1 and a bottom line only on row 5.
                paintColorBox(g, c, rectsThemeColors[i], selected, highlited, j <= 1, j == 0 || j == defaultRowsCount - 1);
                curnum++;
                if (curnum == defaultColumnsCount)
                {
                    curnum = 0;
                    j++;
                }
            }
        }

        private void paintStandardColorsCaption(Graphics g)
        {
            Rectangle r = rectStandardColorsCaption;
            SolidBrush b = new SolidBrush(styleColorsCaptionBackground);
            g.FillRectangle(b, r);
            b.Dispose();
            b = null;
            int horIndent = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHorizontalIndent);
            Rectangle textRect = new Rectangle(r.X + horIndent, r.Y, r.Width - horIndent, r.Height);
            SolidBrush fontBrush = new SolidBrush(styleButtonsFontColor);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            Font f = new Font(this.Font, FontStyle.Bold);
            g.DrawString(standardColorsTitle, f, fontBrush, textRect, sf);
            f.Dispose();
            f = null;
            fontBrush.Dispose();
            fontBrush = null;
            sf.Dispose();
            sf = null;
        }

        /// <summary>
        /// Every standard swatch is drawn with both edges because it is a single row; selection
        /// uses the same Color equality as the theme grid.
        /// </summary>
        private void paintStandardColors(Graphics g)
        {
            int count = rectsStandardColors.Count;
            for (int i = 0; i < count; i++)
            {
                Color c = this.StandardColors[i];
                bool selected = c == this.CurrentColor;
                bool highlited = i == mouseOverStandardColorIndex;
                paintColorBox(g, c, rectsStandardColors[i], selected, highlited, true, true);
            }
        }

        /// <summary>
        /// Asks Excel's CommandBars, through late-bound reflection, for the built-in image named
        /// FontShadingColorMoreColorsDialog at the small icon size and converts it to a GDI+ image.
        /// Any exception makes it return null, and the COM reference is released in finally even on
        /// the early null return.
        /// </summary>
        private Image getDpiRelatedMoreColorsImage()
        {
            Microsoft.Office.Core.CommandBars comBars = null;
            object ret = null;
            Image _img = null;
            try
            {
                comBars = ObroVik.AddIns.Common.XL.adxExcelUtils.Application.excelApp.CommandBars;
                ret = comBars.GetType().InvokeMember("GetImageMSO",
                    System.Reflection.BindingFlags.InvokeMethod, null, comBars,
                    new object[] { "FontShadingColorMoreColorsDialog", DPIUtils.SmallIconSize, DPIUtils.SmallIconSize });
                if (ret == null)
                    return null;
                _img = IPictureDispConverter.ConvertPixelByPixel((AddinExpress.MSO.IPictureDisp)ret);
            }
            catch (System.Exception)
            { }
            finally
            {
                if (comBars != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(comBars);
                comBars = null;
            }
            return _img;
        }

        /// <summary>
        /// The top grey line separates the button from the standard row; the caption starts at a
        /// converted indent that leaves room for the icon drawn at the left.
        /// </summary>
        private void paintMoreColorsButton(Graphics g)
        {
            Rectangle r = rectMoreColorsButton;
            Color c = styleButtonsBackground;
            if (mouseOverMoreColorsButton)
                c = styleButtonsHighlitedColor;
            SolidBrush b = new SolidBrush(c);
            g.FillRectangle(b, r);
            b.Dispose();
            b = null;
            Pen p = new Pen(styleColorBoxBordersColor, 1);
            g.DrawLine(p, new Point(r.X, r.Y), new Point(r.X + r.Width, r.Y));
            p.Dispose();
            p = null;
            int horIndent = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultButtonTextIndent);
            Rectangle textRect = new Rectangle(r.X + horIndent, r.Y + 1, r.Width - horIndent, r.Height - 1);
            SolidBrush fontBrush = new SolidBrush(styleButtonsFontColor);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            g.DrawString(moreColorsTitle, this.Font, fontBrush, textRect, sf);
            fontBrush.Dispose();
            fontBrush = null;
            sf.Dispose();
            sf = null;
            // The icon is optional; without it, the button shows only its text.
            Image moreColorsImage = DPIImages.MoreColors;
            if (moreColorsImage != null)
            {
                Size imageSize = new Size(moreColorsImage.Width, moreColorsImage.Height);
                // Centered vertically with one extra pixel down; for example, a 24-pixel button
                // and a 16-pixel image give an offset of (24 - 16) / 2 + 1 = 5, with integer
                // division done before Convert.ToInt32.
                Rectangle rectImage = new Rectangle(r.X + defaultColorButtonsHorizontalIndent,
                    r.Y + Convert.ToInt32((r.Height - imageSize.Height) / 2) + 1, imageSize.Width, imageSize.Height - 1);
                g.DrawImage(moreColorsImage, rectImage);
            }
        }

        /// <summary>
        /// Fills the whole control white, draws its one-pixel border, then paints the sections top
        /// to bottom in the same order as the stacked layout.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = new Rectangle(0, 0, this.Width, this.Height);
            SolidBrush b1 = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(b1, r);
            b1.Dispose();
            b1 = null;
            ControlPaint.DrawBorder(e.Graphics, r, styleBorderColor, ButtonBorderStyle.Solid);
            paintThemeColorsCaption(e.Graphics);
            paintThemeColors(e.Graphics);
            paintStandardColorsCaption(e.Graphics);
            paintStandardColors(e.Graphics);
            paintMoreColorsButton(e.Graphics);
        }

        /// <summary>
        /// -1 means no swatch is under the mouse; the setters below compare old and new values so
        /// that only changed cells are repainted.
        /// </summary>
        private bool _mouseOverMoreColorsButton = false;
        private int _mouseOverStandardColorIndex = -1;
        private int _mouseOverThemeColorIndex = -1;
        /// <summary>
        /// Repaints only the button area, and only when the hover state actually changes.
        /// </summary>
        private bool mouseOverMoreColorsButton
        {
            get
            {
                return _mouseOverMoreColorsButton;
            }
            set
            {
                if (_mouseOverMoreColorsButton == value)
                    return;
                _mouseOverMoreColorsButton = value;
                this.Invalidate(rectMoreColorsButton);
            }
        }

        /// <summary>
        /// Invalidates both the cell losing the highlight and the cell gaining it, skipping -1 on
        /// either side, so a move between swatches repaints exactly two cells.
        /// </summary>
        private int mouseOverStandardColorIndex
        {
            get
            {
                return _mouseOverStandardColorIndex;
            }
            set
            {
                if (_mouseOverStandardColorIndex == value)
                    return;
                int oldValue = _mouseOverStandardColorIndex;
                _mouseOverStandardColorIndex = value;
                if (oldValue != -1)
                    this.Invalidate(rectsStandardColors[oldValue]);
                if (_mouseOverStandardColorIndex != -1)
                    this.Invalidate(rectsStandardColors[_mouseOverStandardColorIndex]);
            }
        }

        private int mouseOverThemeColorIndex
        {
            get
            {
                return _mouseOverThemeColorIndex;
            }
            set
            {
                if (_mouseOverThemeColorIndex == value)
                    return;
                int oldValue = _mouseOverThemeColorIndex;
                _mouseOverThemeColorIndex = value;
                if (oldValue != -1)
                    this.Invalidate(rectsThemeColors[oldValue]);
                if (_mouseOverThemeColorIndex != -1)
                    this.Invalidate(rectsThemeColors[_mouseOverThemeColorIndex]);
            }
        }

        /// <summary>
        /// Tests the button first and then the two swatch sections; each hit closes the popup
        /// before raising its event, so handlers run after ClosePopup has been called.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (ParentPicker == null)
                return;
            if (rectMoreColorsButton.Contains(e.Location))
            {
                ParentPicker.ClosePopup();
                if (MoreColorsClicked != null)
                    MoreColorsClicked(this, EventArgs.Empty);
                return;
            }
            // Hit cells cover the full cell rectangle, including the inset gap around the drawn
            // swatch, but a click in the margins or in the gap after the first row does nothing.
            if (rectThemeColors.Contains(e.Location))
            {
                foreach (var item in rectsThemeColors)
                    if (item.Contains(e.Location))
                    {
                        // Each cell is a distinct rectangle, so IndexOf finds this cell's own
                        // index, which selects the color from the parallel array.
                        int index = rectsThemeColors.IndexOf(item);
                        CurrentColor = ThemeColors[index];
                        ParentPicker.ClosePopup();
                        if (ColorSelected != null)
                            ColorSelected(this, EventArgs.Empty);
                        return;
                    }
            }
            if (rectStandardColors.Contains(e.Location))
            {
                foreach (var item in rectsStandardColors)
                    if (item.Contains(e.Location))
                    {
                        int index = rectsStandardColors.IndexOf(item);
                        CurrentColor = StandardColors[index];
                        ParentPicker.ClosePopup();
                        if (ColorSelected != null)
                            ColorSelected(this, EventArgs.Empty);
                        return;
                    }
            }
        }

        /// <summary>
        /// Clears all three hover states so that no swatch or button stays highlighted after the
        /// pointer leaves the control.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mouseOverMoreColorsButton = false;
            mouseOverStandardColorIndex = -1;
            mouseOverThemeColorIndex = -1;
        }

        /// <summary>
        /// The button area excludes the swatch hover states; otherwise the theme and standard
        /// indexes are computed separately, and because their sections do not overlap, at most one
        /// of them ends up other than -1.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (rectMoreColorsButton.Contains(e.Location))
            {
                mouseOverMoreColorsButton = true;
                mouseOverStandardColorIndex = -1;
                mouseOverThemeColorIndex = -1;
                return;
            }
            mouseOverMoreColorsButton = false;
            bool b = false;
            if (rectThemeColors.Contains(e.Location))
            {
                foreach (var item in rectsThemeColors)
                    if (item.Contains(e.Location))
                    {
                        mouseOverThemeColorIndex = rectsThemeColors.IndexOf(item);
                        b = true;
                        break;
                    }
            }
            // Resets the theme hover when the pointer is outside that section or in a gap that no
            // cell covers.
            if (!b)
                mouseOverThemeColorIndex = -1;
            bool b2 = false;
            if (rectStandardColors.Contains(e.Location))
            {
                foreach (var item in rectsStandardColors)
                    if (item.Contains(e.Location))
                    {
                        mouseOverStandardColorIndex = rectsStandardColors.IndexOf(item);
                        b2 = true;
                        break;
                    }
            }
            if (!b2)
                mouseOverStandardColorIndex = -1;
        }
    }
}
