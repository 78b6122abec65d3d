/*
 * Draws and runs a pop-up color palette: a 6-row by 10-column theme grid, one row of 10 standard
 * colors, and a "More Colors..." button, stacked under two captions. The constructor fixes the
 * control size once and caches one hit rectangle per swatch. Painting, mouse hit-testing and
 * arrow-key navigation all use the same swatch index into those rectangles and into ThemeColors or
 * StandardColors. Mouse hover and keyboard focus are kept mutually exclusive: setting either one
 * clears the other and repaints only the cells that changed. A click, Return or Space sets
 * CurrentColor, closes the popup through ParentPicker, and then raises ColorSelected or
 * MoreColorsClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.AddIns.AdxControls
{
    public class ColorPickerPopup: System.Windows.Forms.Control 
    {
        /// <summary>
        /// Raised after ParentPicker.ClosePopup, either when the button row is clicked or when
        /// Return or Space is pressed while the button has keyboard focus.
        /// </summary>
        public event EventHandler MoreColorsClicked;
        /// <summary>
        /// Raised only after CurrentColor has been set to the chosen swatch and the popup has been
        /// closed, so handlers can read the new color from CurrentColor.
        /// </summary>
        public event EventHandler ColorSelected;

        /// <summary>
        /// OnMouseClick returns at once while this is null, so mouse clicks do nothing until it is
        /// assigned.
        /// </summary>
        public ColorPicker ParentPicker { get; set; }
        /// <summary>
        /// Any swatch whose color is equal to this value is drawn with the selected border;
        /// selecting a swatch overwrites it.
        /// </summary>
        public Color CurrentColor { get; set; }
        /// <summary>
        /// Read in row-major order with the same index as rectsThemeColors (row * 10 + col);
        /// painting reads one entry per cell, so it needs at least 60 entries. When it is null, the
        /// grid is not painted.
        /// </summary>
        public Color[] ThemeColors { get; set; }
        /// <summary>
        /// Indexed like rectsStandardColors, so painting reads its first 10 entries.
        /// </summary>
        public Color[] StandardColors { get; set; }

        private static String themeColorsTitle = "Theme Colors";
        private static String standardColorsTitle = "Standard Colors";
        private static String moreColorsTitle = "More Colors...";
        /// <summary>
        /// The grid dimensions also drive the keyboard index math in moveKeyboardFocus, and the
        /// theme block height in initControlRectangles assumes 6 rows.
        /// </summary>
        private static int defaultColumnsCount = 10;
        private static int defaultRowsCount = 6;
        /// <summary>
        /// In the size and layout math, the border width, margins and first-row gap are added as
        /// raw pixels. Only the swatch, caption, button and indent sizes go through
        /// DPIUtils.GetSizeFromDpiInt; paintColorBox does scale the margin.
        /// </summary>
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
        /// Layout areas, stacked top to bottom inside rectContent: theme caption, theme grid,
        /// standard caption, standard row, button. Each one starts at the previous one's Bottom.
        /// </summary>
        private Rectangle rectContent;
        private Rectangle rectThemeColorsCaption;
        private Rectangle rectThemeColors;
        private Rectangle rectStandardColorsCaption;
        private Rectangle rectStandardColors;
        private Rectangle rectMoreColorsButton;
        /// <summary>
        /// One rectangle per swatch cell, indexed the same way as the matching color array. Cells
        /// touch each other horizontally, so the painted gaps between swatches still hit a cell.
        /// </summary>
        private List<Rectangle> rectsThemeColors;
        private List<Rectangle> rectsStandardColors;

        /// <summary>
        /// A value of -1 means the pointer is over no cell of that group.
        /// </summary>
        private int _mouseOverStandardColorIndex = -1;
        private int _mouseOverThemeColorIndex = -1;

        private bool _mouseOverMoreColorsButton;
        private bool _keyboardFocusedMoreColorsButton;

        /// <summary>
        /// A value of -1 means the group has no keyboard focus. At most one of these fields or the
        /// button flag is set at a time.
        /// </summary>
        private int _keyboardFocusedStandardColorIndex = -1;
        private int _keyboardFocusedThemeColorIndex = -1;

        public ColorPickerPopup()
        {
            // Double buffering plus painting everything in WM_PAINT keeps the many small
            // Invalidate calls made by hover and focus changes from flickering.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer
                 | ControlStyles.OptimizedDoubleBuffer, true);
            ResizeRedraw = true;

            // Must run here because painting and every hit test read the cached rectangles.
            // Nothing else calls setSize, so the layout stays fixed after construction.
            this.setSize();
        }

        #region rect methods
        /// <summary>
        /// Sizes the control to fit its content exactly. For example, if the scaled swatch, button
        /// and caption sizes come out as 17, 13, 24 and 23, the width is 4 + 10*17 = 174 and the
        /// height is 4 + 8 + 24 + 46 + 13*7 + 5 = 178.
        /// </summary>
        private void setSize()
        {
            int rCW = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsWidth);
            int rCH = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHeight);
            int cW = defaultBordersWidth * 4 + defaultColumnsCount * rCW;
            // The (defaultRowsCount + 1) term counts the six theme rows plus the single standard
            // row. The four margins are two per swatch block.
            int cH = defaultBordersWidth * 4 + defaultColorButtonsMargins * 4 + ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultButtonsHeight) + ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultCaptionsHeight) * 2 + rCH * (defaultRowsCount + 1) + defaultColorButtonsFirstRowIndent;
            this.Size = new Size(cW, cH);
            // Has to follow the Size assignment, because the layout is derived from Width and
            // Height.
            this.initControlRectangles();
        }

        private void initControlRectangles()
        {
            int rCW = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsWidth);
            int rCH = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHeight);

            // Insets by twice the border width on every side, leaving a 2-pixel frame around the
            // content.
            rectContent = new Rectangle(defaultBordersWidth * 2, defaultBordersWidth * 2, this.Width - defaultBordersWidth * 4, this.Height - defaultBordersWidth * 4);
            
            rectThemeColorsCaption = new Rectangle(rectContent.X, rectContent.Y, rectContent.Width, ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultCaptionsHeight));

            // Six swatch rows, a margin above and below, and the extra gap after the first row.
            // Together with the other blocks, this adds up exactly to rectContent's height.
            rectThemeColors = new Rectangle(rectContent.X, rectThemeColorsCaption.Bottom, rectContent.Width, rCH * 6 + defaultColorButtonsMargins * 2 + defaultColorButtonsFirstRowIndent);

            rectStandardColorsCaption = new Rectangle(rectContent.X, rectThemeColors.Bottom, rectContent.Width, ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultCaptionsHeight));

            // Unlike the other blocks, this one is narrowed by two margins. It is only a hit-test
            // area, and the ten cells still start at rectContent.X.
            rectStandardColors = new Rectangle(rectContent.X, rectStandardColorsCaption.Bottom, rectContent.Width - defaultColorButtonsMargins * 2, rCH + defaultColorButtonsMargins * 2);

            rectMoreColorsButton = new Rectangle(rectContent.X, rectStandardColors.Bottom, rectContent.Width, ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultButtonsHeight));

            // Has to run after the block rectangles above, because both helpers start from
            // rectThemeColors and rectStandardColors.
            rectsThemeColors = this.getThemeColorsRects();
            rectsStandardColors = this.getStandardColorsRects();
        }

        /// <summary>
        /// Builds 60 cells, row by row, starting one margin below the block top. With a swatch of
        /// 17x13 and a block top at y=25, row 0 sits at y=27 and row 1 at y=27+13+5=45. Cell i is
        /// at column i % 10 and row i / 10.
        /// </summary>
        private List<Rectangle> getThemeColorsRects()
        {
            Rectangle rect = rectThemeColors;
            List<Rectangle> resL = new List<Rectangle>();

            int resX = rect.X;
            int resY = rect.Y + defaultColorButtonsMargins;

            int rCW = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsWidth);
            int rCH = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHeight);

            for (int i = 0; i < defaultRowsCount; i++)
            {
                for (int j = 0; j < defaultColumnsCount; j++)
                {
                    Rectangle r = new Rectangle(resX, resY, rCW, rCH);
                    resL.Add(r);
                    resX += r.Width;                    
                }

                // Only the first row is followed by the extra gap, which separates it visually
                // from the five rows below.
                if (i == 0)
                {
                    resY += rCH + defaultColorButtonsFirstRowIndent;
                }
                else
                {
                    resY += rCH;
                }

                // Returns to the block's left edge for the next row.
                resX = rect.X;
            }

            return resL;
        }

        /// <summary>
        /// Builds a single row of 10 cells, one margin below the standard block top, using the same
        /// cell size as the theme grid.
        /// </summary>
        private List<Rectangle> getStandardColorsRects()
        {
            Rectangle rect = rectStandardColors;
            List<Rectangle> resL = new List<Rectangle>();

            int resX = rect.X;
            int resY = rect.Y + defaultColorButtonsMargins;

            int rCW = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsWidth);
            int rCH = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHeight);

            for (int j = 0; j < defaultColumnsCount; j++)
            {
                Rectangle r = new Rectangle(resX, resY, rCW, rCH);
                resL.Add(r);
                resX += r.Width;
            }

            return resL;
        }
        #endregion
    
        #region paint methods

        /// <summary>
        /// Fills the cell minus a scaled margin on the left and right, then draws either the
        /// two-tone focus frame or a thin grey outline. In the thin outline, the top and bottom
        /// edges are optional, so stacked rows can share edges.
        /// </summary>
        private void paintColorBox(Graphics g, Color color, Rectangle rect, Boolean selected, Boolean highlited, Boolean topBorder, Boolean bottomBorder)
        {
            int CBM = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsMargins);

            // Only the horizontal size shrinks; vertically the swatch fills the cell, so
            // consecutive rows touch.
            Rectangle outerRect = new Rectangle(rect.X + CBM, rect.Y, rect.Width - (CBM * 2), rect.Height);
            
            SolidBrush cBr = new SolidBrush(color);
            g.FillRectangle(cBr, outerRect);
            cBr.Dispose(); cBr = null;

            if (highlited | selected)
            {
                Rectangle innerRect = new Rectangle(outerRect.X + 1, outerRect.Y + 1, outerRect.Width - 2, outerRect.Height - 2);
                // When a cell is both highlighted and selected, the highlight color wins. The
                // inner rectangle is inset by one pixel to draw the light inner ring.
                ControlPaint.DrawBorder(g, outerRect, highlited ? styleColorBoxHighlitedColor : styleColorBoxSelectedColor, ButtonBorderStyle.Solid);
                ControlPaint.DrawBorder(g, innerRect, styleColorBoxInnerBorderColor, ButtonBorderStyle.Solid);
            }
            else
            {
                Pen pen = new Pen(styleColorBoxBordersColor, 1);

                // When topBorder or bottomBorder is off, the cell shares that edge with the
                // neighboring row, so the outline around the group is drawn once.
                if (topBorder) g.DrawLine(pen, new Point(outerRect.X, outerRect.Y), new Point(outerRect.X + outerRect.Width - 1, outerRect.Y));
                g.DrawLine(pen, new Point(outerRect.X, outerRect.Y), new Point(outerRect.X, outerRect.Y + outerRect.Height - 1));
                g.DrawLine(pen, new Point(outerRect.X + outerRect.Width - 1, outerRect.Y), new Point(outerRect.X + outerRect.Width - 1, outerRect.Y + outerRect.Height - 1));
                if (bottomBorder) g.DrawLine(pen, new Point(outerRect.X, outerRect.Y + outerRect.Height - 1), new Point(outerRect.X + outerRect.Width - 1, outerRect.Y + outerRect.Height - 1));

                pen.Dispose(); pen = null;
            }
        }        

        /// <summary>
        /// Fills the caption strip with a grey background and draws the bold title, left-aligned
        /// after a scaled indent and centered vertically.
        /// </summary>
        private void paintThemeColorsCaption(Graphics g)
        {
            Rectangle rect = rectThemeColorsCaption;

            SolidBrush br = new SolidBrush(styleColorsCaptionBackground);
            g.FillRectangle(br, rect);
            br.Dispose(); br = null;

            int indent = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHorizontalIndent);

            Rectangle textRect = new Rectangle(rect.X + indent, rect.Y, rect.Width - indent, rect.Height);
            SolidBrush textBr = new SolidBrush(styleButtonsFontColor);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;

            // A bold copy of the control font is created for each paint and disposed right after
            // DrawString.
            Font txtFont = new Font(this.Font, FontStyle.Bold);
            g.DrawString(ColorPickerPopup.themeColorsTitle, txtFont, textBr, textRect, format);
            txtFont.Dispose(); txtFont = null;
            textBr.Dispose(); textBr = null;
            format.Dispose(); format = null;
        }

        /// <summary>
        /// Loops over the cached cells, not the array, tracking row and column so it can choose
        /// which outline edges each row draws.
        /// </summary>
        private void paintThemeColors(Graphics g)
        {
            if (this.ThemeColors == null) return;
            int count = this.rectsThemeColors.Count;
            int row = 0;
            int col = 0;
            for (int i = 0; i < count; i++)
            {
                Color color = this.ThemeColors[i];
                // Color.Equals also compares whether a color is a known or named color, so the
                // selected frame appears only on an exact match of that kind too.
                Boolean isSelected = color.Equals(this.CurrentColor);
                Boolean isHighlited = (i == this.mouseOverThemeColorIndex) || (i == this.keyboardFocusedThemeColorIndex);
                // Row 0 is drawn as a closed box because of the gap beneath it. Rows 1 to 5 form
                // one strip, with a top edge only on row 1 and a bottom edge only on row 5.
                this.paintColorBox(g, color, this.rectsThemeColors[i], isSelected, isHighlited, row <= 1, row == 0 || row == ColorPickerPopup.defaultRowsCount - 1);
                col++;
                if (col == ColorPickerPopup.defaultColumnsCount)
                {
                    col = 0;
                    row++;
                }
            }
        }

        private void paintStandardColorsCaption(Graphics g)
        {
            Rectangle rect = rectStandardColorsCaption;

            SolidBrush br = new SolidBrush(styleColorsCaptionBackground);
            g.FillRectangle(br, rect);
            br.Dispose(); br = null;

            int indent = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultColorButtonsHorizontalIndent);

            Rectangle textRect = new Rectangle(rect.X + indent, rect.Y, rect.Width - indent, rect.Height);
            SolidBrush textBr = new SolidBrush(styleButtonsFontColor);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;

            Font txtFont = new Font(this.Font, FontStyle.Bold);
            g.DrawString(ColorPickerPopup.standardColorsTitle, txtFont, textBr, textRect, format);
            txtFont.Dispose(); txtFont = null;
            textBr.Dispose(); textBr = null;
            format.Dispose(); format = null;
        }

        /// <summary>
        /// Draws the 10 standard swatches, each with all four outline edges, since the row stands
        /// alone.
        /// </summary>
        private void paintStandardColors(Graphics g)
        {
            if (this.StandardColors == null) return;
            int count = this.rectsStandardColors.Count;
            for (int i = 0; i < count; i++)
            {
                Color color = this.StandardColors[i];
                Boolean isSelected = color.Equals(this.CurrentColor);
                Boolean isHighlited = (i == this.mouseOverStandardColorIndex) || (i == this.keyboardFocusedStandardColorIndex);
                this.paintColorBox(g, color, this.rectsStandardColors[i], isSelected, isHighlited, true, true);                
            }
        }

        /// <summary>
        /// Draws the button row: its background, a separator line on top, the caption text indented
        /// to leave room for the icon, and the icon if DPIImages.MoreColors supplies one.
        /// </summary>
        private void paintMoreColorsButton(Graphics g)
        {
            Rectangle rect = rectMoreColorsButton;

            Color c = styleButtonsBackground;
            // Either hover or keyboard focus gives the button the highlight background.
            if (this.mouseOverMoreColorsButton || this.keyboardFocusedMoreColorsButton)
                c = styleButtonsHighlitedColor;
            SolidBrush br = new SolidBrush(c);
            g.FillRectangle(br, rect);
            br.Dispose(); br = null;

            Pen pen = new Pen(styleColorBoxBordersColor, 1);
            g.DrawLine(pen, new Point(rect.X, rect.Y), new Point(rect.X + rect.Width, rect.Y));
            pen.Dispose(); pen = null;

            // The scaled text indent reserves space on the left for the icon drawn below.
            int indent = ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(defaultButtonTextIndent);
            Rectangle textRect = new Rectangle(rect.X + indent, rect.Y + 1, rect.Width - indent, rect.Height - 1);
            SolidBrush textBr = new SolidBrush(styleButtonsFontColor);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            g.DrawString(ColorPickerPopup.moreColorsTitle, this.Font, textBr, textRect, format);
            textBr.Dispose(); textBr = null;
            format.Dispose(); format = null;

            Image img = ObroVik.AddIns.Common.DPIImages.MoreColors;
            if (img != null)
            {
                Size imgSize = new Size(img.Width, img.Height);
                // Centers the image vertically with integer math and shifts it down one pixel. For
                // example, a row 24 high with a 16-pixel image gives (24-16)/2 + 1 = 5.
                Rectangle imageRect = new Rectangle(rect.X + defaultColorButtonsHorizontalIndent, rect.Y + Convert.ToInt32((rect.Height - imgSize.Height) / 2) + 1, imgSize.Width, imgSize.Height - 1);
                g.DrawImage(img, imageRect);
            }
        }

        /// <summary>
        /// Repaints the whole control each time. Partial Invalidate calls are limited by the clip
        /// region, so only the changed cells actually reach the screen.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle clientRect = new Rectangle(0, 0, this.Width, this.Height);

            SolidBrush br = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(br, clientRect);
            br.Dispose(); br = null;

            // Draws the one-pixel outer border over the white fill, before any section is painted.
            ControlPaint.DrawBorder(e.Graphics, clientRect, ColorPickerPopup.styleBorderColor, ButtonBorderStyle.Solid);

            // Sections are painted in layout order; none of them overlaps another.
            this.paintThemeColorsCaption(e.Graphics);
            this.paintThemeColors(e.Graphics);            
            this.paintStandardColorsCaption(e.Graphics);
            this.paintStandardColors(e.Graphics);
            this.paintMoreColorsButton(e.Graphics);
        }

        #endregion

        #region mouse control
        /// <summary>
        /// The setter does nothing when the value is unchanged, so repeated mouse moves over the
        /// button cause no repaint.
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
                // Only a true value clears keyboard focus. Because the keyboard setters likewise
                // clear mouse state only for a real focus, the two reset paths never call each
                // other in a loop.
                if (_mouseOverMoreColorsButton)
                    this.resetKeyboardFocus();
                this.Invalidate(this.rectMoreColorsButton);
            }
        }

        /// <summary>
        /// Invalidates the old cell first so its highlight is removed, then the new one. A value of
        /// -1 for either skips that step.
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
                int val = _mouseOverStandardColorIndex;
                _mouseOverStandardColorIndex = value;
                if (val != -1)
                    this.Invalidate(this.rectsStandardColors[val]);                    
                if (_mouseOverStandardColorIndex != -1)
                {
                    this.resetKeyboardFocus();
                    this.Invalidate(this.rectsStandardColors[_mouseOverStandardColorIndex]);
                }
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
                int val = _mouseOverThemeColorIndex;
                _mouseOverThemeColorIndex = value;
                if (val != -1)
                    this.Invalidate(this.rectsThemeColors[val]);
                if (_mouseOverThemeColorIndex != -1)
                {
                    this.resetKeyboardFocus();
                    this.Invalidate(this.rectsThemeColors[_mouseOverThemeColorIndex]);
                }
            }
        }

        /// <summary>
        /// Sets every hover indicator back to none through the setters, so each previously
        /// highlighted area is repainted.
        /// </summary>
        private void resetMouseFocus()
        {
            this.mouseOverStandardColorIndex = -1;
            this.mouseOverThemeColorIndex = -1;
            this.mouseOverMoreColorsButton = false;
        }

        /// <summary>
        /// Hit-tests the button first, then the theme block, then the standard block. A click on a
        /// cell sets CurrentColor, closes the popup, raises ColorSelected and stops.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Without ParentPicker the popup cannot be closed, so the click is dropped before any
            // state changes.
            if (ParentPicker == null) return;
            if (rectMoreColorsButton.Contains(e.Location))
            {
                ParentPicker.ClosePopup();
                if (MoreColorsClicked != null)
                    MoreColorsClicked.Invoke(this, EventArgs.Empty);
            }
            else
            {
                // This check also guards the standard-row branch below, so a null ThemeColors
                // makes standard swatch clicks do nothing as well.
                if (ThemeColors == null) return;
                if (rectThemeColors.Contains(e.Location))
                {
                    foreach (Rectangle r in rectsThemeColors)
                    {
                        if (r.Contains(e.Location))
                        {
                            // IndexOf compares rectangles by value. The cells are all distinct, so
                            // it returns the index of the cell that was hit.
                            int i = rectsThemeColors.IndexOf(r);
                            CurrentColor = ThemeColors[i];
                            ParentPicker.ClosePopup();
                            if (ColorSelected != null)
                                ColorSelected.Invoke(this, EventArgs.Empty);
                            return;
                        }
                    }
                }

                // Clicks in a block's top margin or in the gap after the first theme row hit no
                // cell and fall through without any effect.
                if (rectStandardColors.Contains(e.Location))
                {
                    foreach (Rectangle r in rectsStandardColors)
                    {
                        if (r.Contains(e.Location))
                        {
                            int i = rectsStandardColors.IndexOf(r);
                            CurrentColor = StandardColors[i];
                            ParentPicker.ClosePopup();
                            if (ColorSelected != null)
                                ColorSelected.Invoke(this, EventArgs.Empty);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears every hover highlight when the pointer leaves, so no cell stays highlighted after
        /// it exits.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.mouseOverMoreColorsButton = false;
            this.mouseOverStandardColorIndex = -1;
            this.mouseOverThemeColorIndex = -1;
        }

        /// <summary>
        /// Recomputes hover on each move. Each group is set to the cell under the pointer, or to -1
        /// otherwise, so moving between groups clears the old highlight.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (rectMoreColorsButton.Contains(e.Location))
            {
                this.mouseOverMoreColorsButton = true;
                this.mouseOverStandardColorIndex = -1;
                this.mouseOverThemeColorIndex = -1;
            }
            else
            {
                this.mouseOverMoreColorsButton = false;

                // This flag makes the group fall back to -1 when the pointer is inside the block
                // but not on a cell, for example in the top margin.
                Boolean processed = false;
                if (rectThemeColors.Contains(e.Location))
                {
                    foreach (Rectangle r in rectsThemeColors)
                    {
                        if (r.Contains(e.Location))
                        {
                            this.mouseOverThemeColorIndex = rectsThemeColors.IndexOf(r);
                            processed = true;
                            break;
                        }
                    }
                }
                if (!processed)
                    this.mouseOverThemeColorIndex = -1;

                processed = false;
                if (rectStandardColors.Contains(e.Location))
                {
                    foreach (Rectangle r in rectsStandardColors)
                    {
                        if (r.Contains(e.Location))
                        {
                            this.mouseOverStandardColorIndex = rectsStandardColors.IndexOf(r);
                            processed = true;
                            break;
                        }
                    }
                }
                if (!processed)
                    this.mouseOverStandardColorIndex = -1;
            }
        }
        #endregion

        #region keyboard control
        /// <summary>
        /// Mirrors the mouse setters: it repaints the old and new cells, and a real focus clears
        /// all hover state.
        /// </summary>
        private int keyboardFocusedStandardColorIndex
        {
            get
            {
                return _keyboardFocusedStandardColorIndex;
            }
            set
            {
                if (_keyboardFocusedStandardColorIndex == value)
                    return;
                int val = _keyboardFocusedStandardColorIndex;
                _keyboardFocusedStandardColorIndex = value;
                if (val != -1)
                    this.Invalidate(this.rectsStandardColors[val]);
                if (_keyboardFocusedStandardColorIndex != -1)
                {
                    this.resetMouseFocus();
                    this.Invalidate(this.rectsStandardColors[_keyboardFocusedStandardColorIndex]);
                }
            }
        }

        private int keyboardFocusedThemeColorIndex
        {
            get
            {
                return _keyboardFocusedThemeColorIndex;
            }
            set
            {
                if (_keyboardFocusedThemeColorIndex == value)
                    return;
                int val = _keyboardFocusedThemeColorIndex;
                _keyboardFocusedThemeColorIndex = value;
                if (val != -1)
                    this.Invalidate(this.rectsThemeColors[val]);
                if (_keyboardFocusedThemeColorIndex != -1)
                {
                    this.resetMouseFocus();
                    this.Invalidate(this.rectsThemeColors[_keyboardFocusedThemeColorIndex]);
                }
            }
        }

        private bool keyboardFocusedMoreColorsButton
        {
            get
            {
                return _keyboardFocusedMoreColorsButton;
            }
            set
            {
                if (_keyboardFocusedMoreColorsButton == value)
                    return;
                _keyboardFocusedMoreColorsButton = value;
                if (_keyboardFocusedMoreColorsButton)
                    this.resetMouseFocus();
                this.Invalidate(this.rectMoreColorsButton);
            }
        }

        private void resetKeyboardFocus()
        {
            this.keyboardFocusedStandardColorIndex = -1;
            this.keyboardFocusedThemeColorIndex = -1;
            this.keyboardFocusedMoreColorsButton = false;
        }
        
        /// <summary>
        /// Moves focus on a grid that wraps in every direction. Left and Right wrap within the
        /// current row or the standard row. Up and Down cycle through theme rows 0 to 5, then the
        /// standard row, then the button, and back to theme row 0.
        /// </summary>
        private void moveKeyboardFocus(Keys keyData)
        {
            // When nothing has focus yet, any arrow key first focuses the top-left theme swatch
            // instead of moving.
            if ((this.keyboardFocusedStandardColorIndex == -1) && (this.keyboardFocusedThemeColorIndex == -1) && !this.keyboardFocusedMoreColorsButton)
            {
                this.keyboardFocusedThemeColorIndex = 0;
                return;
            }

            // From the button, Up goes to the last standard swatch (index 9) and Down wraps to
            // theme index 0. The button has no horizontal neighbors.
            if (keyboardFocusedMoreColorsButton)
            {
                if ((keyData == Keys.Left) || (keyData == Keys.Right))
                    return;

                if (keyData == Keys.Up)
                {
                    keyboardFocusedMoreColorsButton = false;
                    keyboardFocusedStandardColorIndex = rectsStandardColors.Count - 1;
                    return;
                }
                else if (keyData == Keys.Down)
                {
                    keyboardFocusedMoreColorsButton = false;
                    keyboardFocusedThemeColorIndex = 0;
                    return;
                }
            }
                
            // Every branch in this block returns. Otherwise the theme block below would act again
            // on a theme index just set by the Up branch.
            if (keyboardFocusedStandardColorIndex != -1)
            {
                if ((keyData == Keys.Left) || (keyData == Keys.Right))
                {
                    // Wraps within the 10 standard swatches: Left from index 0 gives index 9, and
                    // Right from index 9 gives index 0.
                    int newIdx = keyData == Keys.Left ? keyboardFocusedStandardColorIndex - 1 : keyboardFocusedStandardColorIndex + 1;
                    if (newIdx < 0)
                        newIdx = rectsStandardColors.Count - 1;
                    else if (newIdx >= rectsStandardColors.Count)
                        newIdx = 0;
                    keyboardFocusedStandardColorIndex = newIdx;
                    return;
                }
                else if (keyData == Keys.Down)
                {
                    keyboardFocusedStandardColorIndex = -1;
                    keyboardFocusedMoreColorsButton = true;
                    return;
                }
                else if (keyData == Keys.Up)
                {
                    // Lands in the same column of the bottom theme row. Standard index 3 becomes
                    // (6-1)*10 + 3 = 53.
                    keyboardFocusedThemeColorIndex = (defaultRowsCount - 1) * defaultColumnsCount + keyboardFocusedStandardColorIndex;
                    keyboardFocusedStandardColorIndex = -1;
                    return;
                }
            }
                
            // Splits the index into row and column. Index 53 is row 5, column 3.
            if (keyboardFocusedThemeColorIndex != -1)
            {
                int row = keyboardFocusedThemeColorIndex / defaultColumnsCount;
                int col = keyboardFocusedThemeColorIndex % defaultColumnsCount;
                if ((keyData == Keys.Left) || (keyData == Keys.Right))
                {
                    int newIdx = keyData == Keys.Left ? col - 1 : col + 1;
                    if (newIdx < 0)
                        newIdx = defaultColumnsCount - 1;
                    else if (newIdx >= defaultColumnsCount)
                        newIdx = 0;
                    // Wraps within the row only. Right from index 29 (row 2, column 9) gives 2*10
                    // + 0 = 20, not 30.
                    keyboardFocusedThemeColorIndex = row * defaultColumnsCount + newIdx;
                }
                else if ((keyData == Keys.Down) && (row == defaultRowsCount - 1))
                {
                    keyboardFocusedThemeColorIndex = -1;
                    keyboardFocusedStandardColorIndex = col;
                }
                else if ((keyData == Keys.Up) && (row == 0))
                {
                    keyboardFocusedThemeColorIndex = -1;
                    keyboardFocusedMoreColorsButton = true;
                }
                else if ((keyData == Keys.Down) || (keyData == Keys.Up))
                { 
                    int newRow = keyData == Keys.Down ? row + 1 : row - 1;
                    keyboardFocusedThemeColorIndex = newRow * defaultColumnsCount + col;
                }
            }            
        }

        /// <summary>
        /// Acts on whichever item has keyboard focus, checking the button first, then the theme
        /// grid, then the standard row. When nothing is focused it does nothing.
        /// </summary>
        private void trySelectFocusedColor()
        {
            if (keyboardFocusedMoreColorsButton)
            {
                ParentPicker.ClosePopup();
                if (MoreColorsClicked != null)
                    MoreColorsClicked.Invoke(this, EventArgs.Empty);
            }
            else if (keyboardFocusedThemeColorIndex != -1)
            {
                CurrentColor = ThemeColors[keyboardFocusedThemeColorIndex];
                ParentPicker.ClosePopup();
                if (ColorSelected != null)
                    ColorSelected.Invoke(this, EventArgs.Empty);
            }
            else if (keyboardFocusedStandardColorIndex != -1)
            {
                CurrentColor = StandardColors[keyboardFocusedStandardColorIndex];
                ParentPicker.ClosePopup();
                if (ColorSelected != null)
                    ColorSelected.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the arrow keys, Return and Space here and returns true, so the base class does
        /// not also process them. Because keyData includes modifiers, combinations such as
        /// Shift+Left are not matched and go to the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (((keyData == Keys.Left) || (keyData == Keys.Right) || (keyData == Keys.Up) || (keyData == Keys.Down)))
            {
                moveKeyboardFocus(keyData);
                return true;
            }
            else if ((keyData == Keys.Return) || (keyData == Keys.Space))
            {
                trySelectFocusedColor();
                return true;
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion
    }
}
