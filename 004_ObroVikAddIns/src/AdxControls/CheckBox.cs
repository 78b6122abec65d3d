/*
 * Draws a checkbox entirely by hand. Its look comes either from the shared
 * StyleSet.Instance.CheckBox or from the control's own Style, depending on UseDefaultStyle.
 * OnPaint fills the parent's background, then draws the style background, border, a glyph cut from
 * a vertical sprite strip, the text and a dotted focus rectangle. The glyph cell depends on the
 * enabled/pressed/hover state from getState and on CheckState. Mouse, key and focus handlers set
 * the private pressed and highlited flags, and each flag repaints only when its value changes.
 * When AutoSize is on, getAutoSize measures glyph and text and SetBoundsCore imposes that size.
 * Setters that change text or style call setAutoSize to apply it at once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using ObroVik.AddIns.Styles;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.AdxControls
{
    public class CheckBox : System.Windows.Forms.CheckBox
    {
        private bool useDefaultStyle = true;
        private string text;
        private CheckBoxStyle checkBoxStyle = new CheckBoxStyle(StyleSet.Instance, null);
        private bool autoSize = true;

        /// <summary>
        /// Picks the style that every measurement and paint call uses. With UseDefaultStyle on, the
        /// control's own Style is ignored.
        /// </summary>
        private CheckBoxStyle currentStyle
        {
            get
            {
                if (this.UseDefaultStyle)
                {
                    return StyleSet.Instance.CheckBox;
                }
                else
                {
                    return this.Style;
                }
            }
        }

        [Category("Custom"), Description("Use default style")]
        public bool UseDefaultStyle
        {
            get
            {
                return this.useDefaultStyle;
            }
            set
            {
                this.useDefaultStyle = value;
				setAutoSize();
                this.Invalidate();
            }
        }

        [Category("Custom"), Description("Style"), TypeConverterAttribute(typeof(ExpandableObjectConverter)), EditorBrowsable(EditorBrowsableState.Always)]
        public CheckBoxStyle Style
        {
            get
            {
                return this.checkBoxStyle;
            }
            set
            {
                this.checkBoxStyle = value;
                setAutoSize();
                this.Invalidate();
            }
        }

        public override string Text
        {
            get
            {
                // Mono creates the window with this as its caption and refuses null.
                return this.text ?? string.Empty;
            }
            set
            {
                this.text = value;
                setAutoSize();
                this.Invalidate();
            }
        }

        public CheckBox()
        {
            // Replaces the field-initialized style with one built from nulls. UserPaint with
            // double buffering hands all drawing to OnPaint, and ResizeRedraw repaints after every
            // size change.
            this.checkBoxStyle = new CheckBoxStyle(null, null);
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            this.ResizeRedraw = true;
        }

        private void setAutoSize()
        {
            // Does nothing when AutoSize is off, so a manually set size survives changes to text
            // or style.
            if (!this.AutoSize)
                return;

            var originalMode = GetAutoSizeMode();
            SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
            SetAutoSizeMode(originalMode);
            // Passes the current bounds back in. The SetBoundsCore override then swaps in
            // getAutoSize's width and height.
            this.SetBoundsCore(this.Left, this.Top, this.Width, this.Height, BoundsSpecified.Size);
        }

        /// <summary>
        /// Adds glyph plus glyph padding, then text plus DPI-scaled text padding. Height is at
        /// least the taller of one line of text and the glyph block. Example at 100% DPI: glyph 16
        /// wide with paddings H 4 and V 2 gives 20 by 18. A line height of 15 keeps the minimum at
        /// 18. Text measuring 12 by 15 with text paddings H 6 and V 4 gives width 20+12+6=38 and
        /// height 15+4=19, so the result is 38 by 19.
        /// </summary>
        private Size getAutoSize()
        {
            var width = 0;
            var height = 0;

            var glyphImage = this.currentStyle.GlyphSprite.Image;
            if (glyphImage != null)
            {
                width += this.currentStyle.GlyphPaddings.Horizontal;
                height += this.currentStyle.GlyphPaddings.Vertical;

                width += glyphImage.Width;
                // The glyph's height is taken from the sprite's width, because each cell in the
                // strip is a square as wide as the image.
                height += glyphImage.Width;
            }

            var size = Utils.MeasureText("A", this.currentStyle.GetFont(ControlState.Normal));
            var minHeight = size.Height > height ? size.Height : height;


            if (!string.IsNullOrEmpty(this.Text))
            {
                size = Utils.MeasureText(this.Text, this.currentStyle.GetFont(ControlState.Normal));
                width += size.Width + DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Horizontal);
                // With text present, height is replaced rather than added to. The minHeight check
                // below restores the glyph height when the text line is shorter.
                height = size.Height + DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Vertical);
            }

            if (height < minHeight)
                height = minHeight;

            return new Size(width, height);
        }

        /// <summary>
        /// Priority is Disabled, then Pressed, then Hover, then Normal. A disabled control under a
        /// held mouse button still paints as disabled.
        /// </summary>
        private ControlState getState()
        {
            if (!this.Enabled)
                return ControlState.Disabled;

            if (this.pressed)
                return ControlState.Pressed;

            if (this.highlited)
                return ControlState.Hover;

            return ControlState.Normal;
        }

        private bool _highlited;
        private bool highlited
        {
            get
            {
                return this._highlited;
            }
            set
            {
                // Repainting only on a real change avoids an Invalidate for every repeated
                // mouse-enter.
                if (this._highlited == value)
                    return;

                this._highlited = value;
                this.Invalidate();
            }
        }

        private bool _pressed;
        private bool pressed
        {
            get
            {
                return this._pressed;
            }
            set
            {
                if (this._pressed == value)
                    return;

                this._pressed = value;
                this.Invalidate();
            }
        }

        private void makeUnpressed()
        {
            // The delayed call from makeUnpressedAsync runs on a worker thread, so it is sent back
            // to the UI thread through Invoke before touching the flag.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(this.makeUnpressed));
                return;
            }
            this.pressed = false;
        }

        /// <summary>
        /// Clears the pressed look 50 ms after focus is lost, on a separate thread. Any exception
        /// from the delayed call, such as one from Invoke, is discarded.
        /// </summary>
        private void makeUnpressedAsync()
        {
            if (!this.pressed)
                return;

            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(50);
                    this.makeUnpressed();
                }
                catch (Exception) { }
            });
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Stored only in this class. Turning it on does not resize the control by itself. The new
        /// size applies at the next SetBoundsCore, or when a setter calls setAutoSize.
        /// </summary>
        [Category("Custom")]
        public override bool AutoSize
        {
            get
            {
                return this.autoSize;
            }
            set
            {
                this.autoSize = value;
            }
        }

        /// <summary>
        /// The sprite is a vertical strip of square cells, each as wide as the image. Unchecked
        /// uses cells 0-2 (normal, hover, pressed) and 3 when disabled. Checked uses 4-6 and 7.
        /// Indeterminate uses 8-10 and 11. Example: a 16-pixel-wide sprite, checked and hovered,
        /// gives cell 5 and source rectangle (0, 80, 16, 16).
        /// </summary>
        private static Rectangle getSourceRect(Image sourceImage, ControlState state, CheckState checkState)
        {
            if (sourceImage == null)
                return Rectangle.Empty;

            var originW = sourceImage.Width;

            var glyphNumber = 0;
            if (state != ControlState.Disabled)
            {
                if (checkState == CheckState.Checked)
                {
                    if (state == ControlState.Pressed)
                    {
                        glyphNumber = 6;
                    }
                    else if (state == ControlState.Hover)
                    {
                        glyphNumber = 5;
                    }
                    else
                    {
                        glyphNumber = 4;
                    }
                }
                else if (checkState == CheckState.Indeterminate)
                {
                    if (state == ControlState.Pressed)
                    {
                        glyphNumber = 10;
                    }
                    else if (state == ControlState.Hover)
                    {
                        glyphNumber = 9;
                    }
                    else
                    {
                        glyphNumber = 8;
                    }
                }
                else
                {
                    if (state == ControlState.Pressed)
                    {
                        glyphNumber = 2;
                    }
                    else if (state == ControlState.Hover)
                    {
                        glyphNumber = 1;
                    }
                    else
                    {
                        glyphNumber = 0;
                    }
                }
            }
            else
            {
                if (checkState == CheckState.Checked)
                {
                    glyphNumber = 7;
                }
                else if (checkState == CheckState.Indeterminate)
                {
                    glyphNumber = 11;
                }
                else
                {
                    glyphNumber = 3;
                }
            }

            return new Rectangle(0, originW * glyphNumber, originW, originW);
        }

        public void SetTooltip(string title, string text)
        {
            Utils.SetTooltip(this, title, text);
        }

        public void SetTooltip(string text)
        {
            Utils.SetTooltip(this, text);
        }

        protected override void OnPaint(PaintEventArgs e)
        {

            //Draw control parent background
            var controlRect = this.DisplayRectangle;
            // A transparent parent color is replaced with white before filling.
            var backColor = Utils.GetParentBackColor(this);
            if (backColor == Color.Transparent)
                backColor = Color.White;

            //fill background
            var brush = new SolidBrush(backColor);
            e.Graphics.FillRectangle(brush, controlRect);
            if (brush != null)
                brush.Dispose();
            brush = null;


            // All later drawing is confined to the display area minus Padding.
            controlRect = new Rectangle(controlRect.X + this.Padding.Left, controlRect.Y + this.Padding.Top,
                controlRect.Width - this.Padding.Left - this.Padding.Right, controlRect.Height - this.Padding.Top - this.Padding.Bottom);
            var state = this.getState();


            //Draw control background
            backColor = this.currentStyle.GetBackColor(state);
            if (!Utils.IsEmptyColor(backColor))
            {
                brush = new SolidBrush(backColor);
                e.Graphics.FillRectangle(brush, controlRect);
                if (brush != null)
                {
                    brush.Dispose();
                }
                brush = null;
            }

            var borderWidth = this.currentStyle.GetBorderWidth(state);

            if (borderWidth >= 1)
            {
                var color = this.currentStyle.GetBorderColor(state);

                if (!Utils.IsEmptyColor(color))
                {
                    var pen = new Pen(color, borderWidth);
                    // Shrinks the rectangle by the pen width so the right and bottom edges of the
                    // border stay inside the control.
                    var borderRect = new Rectangle(controlRect.X, controlRect.Y, controlRect.Width - borderWidth, controlRect.Height - borderWidth);
                    e.Graphics.DrawRectangle(pen, borderRect);
                    if (pen != null)
                        pen.Dispose();
                    pen = null;
                }
            }

            var glyphRect = Rectangle.Empty;
            var sourceImage = this.currentStyle.GlyphSprite.Image;
            if (sourceImage != null)
            {
                var glyphSize = sourceImage.Size;
                // Places the glyph square after the DPI-scaled left glyph padding and centres it
                // vertically. Example: a content height of 24 with a 16-pixel glyph puts it 4
                // pixels below the top.
                glyphRect = new Rectangle(controlRect.X + DPIUtils.GetSizeFromDpiInt(this.currentStyle.GlyphPaddings.Left), controlRect.Y + Convert.ToInt32((controlRect.Height - glyphSize.Width) / 2), glyphSize.Width, glyphSize.Width);
                CheckBox.DrawCheckbox(e.Graphics, glyphRect, this.currentStyle, state, this.CheckState);
            }

            var textRect = Rectangle.Empty;

            if (!string.IsNullOrEmpty(this.Text))
            {
                var textColor = this.currentStyle.GetForeColor(state);

                var x = controlRect.X;
                var width = controlRect.Width;

                if (null != sourceImage)
                {
                    // With a glyph, text starts after the glyph and its horizontal padding, and
                    // the left text padding is not added. Without one, text is inset by the text
                    // paddings alone.
                    x += glyphRect.Width + DPIUtils.GetSizeFromDpiInt(this.currentStyle.GlyphPaddings.Horizontal);
                    width -= glyphRect.Width + DPIUtils.GetSizeFromDpiInt(this.currentStyle.GlyphPaddings.Horizontal);
                }
                else
                {
                    x += DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Left);
                    width -= DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Horizontal);
                }

                textRect = new Rectangle(x, controlRect.Y + DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Top), width, controlRect.Height - DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Vertical));

                // Long text wraps across lines and ends with an ellipsis when it still does not
                // fit the rectangle.
                var flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding;
                var font = this.currentStyle.GetFont(state);

                TextRenderer.DrawText(e.Graphics, this.Text, font, textRect, textColor, flags);
            }

            if (this.Focused)
            {
                var delta = 2;
                var focusedPen = new Pen(this.currentStyle.GetFocusColor(state), 1);
                focusedPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

                Rectangle rect = Rectangle.Empty;

                // Without text the dotted rectangle sits 2 pixels inside the glyph. With text it
                // surrounds the text area, shifted 2 pixels left.
                if (string.IsNullOrEmpty(this.Text))
                {
                    rect = new Rectangle(glyphRect.X + delta, glyphRect.Y + delta, glyphRect.Width - delta * 2 - 1, glyphRect.Height - delta * 2 - 1);
                }
                else
                {
                    rect = new Rectangle(textRect.X - delta, textRect.Y, textRect.Width, textRect.Height);
                }

                e.Graphics.DrawRectangle(focusedPen, rect);
                if (focusedPen != null)
                    focusedPen.Dispose();
                focusedPen = null;
            }

        }

        /// <summary>
        /// Returns a square as wide as the sprite, or Size.Empty when the style has no sprite
        /// image.
        /// </summary>
        public static Size GetCheckboxSize(CheckBoxStyle style)
        {
            var originImage = style.GlyphSprite.Image;

            if (originImage != null)
            {
                return new Size(originImage.Size.Width, originImage.Size.Width);
            }
            return Size.Empty;
        }

        /// <summary>
        /// Static so other controls can draw the same glyph. It copies the cell chosen by
        /// getSourceRect into rect and scales it to that size.
        /// </summary>
        public static void DrawCheckbox(Graphics g, Rectangle rect, CheckBoxStyle style, ControlState state, CheckState checkState)
        {
            var sourceImage = style.GlyphSprite.Image;
            if (sourceImage != null)
            {
                var size = sourceImage.Size;
                g.DrawImage(sourceImage, rect, getSourceRect(sourceImage, state, checkState), GraphicsUnit.Pixel);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            this.pressed = true;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            this.pressed = false;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            this.highlited = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            this.highlited = false;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Repaints so the focus rectangle appears.
            this.Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            // Clears the pressed look after focus is lost, since the matching mouse-up or key-up
            // may never reach this control.
            this.makeUnpressedAsync();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Treats Space as an input key so it reaches OnKeyDown and can set the pressed look.
            if (keyData == Keys.Space)
            {
                return true;
            }

            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            if (kevent.KeyCode == Keys.Space)
            {
                this.pressed = true;
            }
            base.OnKeyDown(kevent);
        }

        protected override void OnKeyUp(KeyEventArgs kevent)
        {
            // Releasing any key clears the pressed look, not only Space.
            this.pressed = false;
            base.OnKeyUp(kevent);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Ignores proposedSize and always returns the measured content size.
            return this.getAutoSize();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // While AutoSize is on, every bounds change keeps the caller's position but takes its
            // size from getAutoSize.
            if (this.AutoSize)
            {
                var size = this.getAutoSize();
                width = size.Width;
                height = size.Height;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Builds twelve sample checkboxes. They cover unchecked, checked and indeterminate states,
        /// each enabled and disabled, with and without text. Two use long text at a fixed 130 by 40
        /// DPI-scaled size to show wrapping and ellipsis.
        /// </summary>
        public static List<Control> GetPreviewControls()
        {
            var result = new List<Control>();

            var control = new CheckBox() { Checked = false, AutoSize = true, Enabled = true, Image = null, Text = "Enabled"};
            result.Add(control);

            control = new CheckBox() { Checked = false, AutoSize = true, Enabled = false, Image = null, Text = "Disabled" };
            result.Add(control);

            control = new CheckBox() { Checked = true, AutoSize = true, Enabled = true, Image = null, Text = "Enabled" };
            result.Add(control);

            control = new CheckBox() { Checked = true, AutoSize = true, Enabled = false, Image = null, Text = "Disabled" };
            result.Add(control);

            control = new CheckBox() { Checked = true, AutoSize = true, Enabled = true, Image = null, Text = "Though you may already be aware" };
            result.Add(control);

            control = new CheckBox() { Checked = true, AutoSize = true, Enabled = true, Image = null, Text = null };
            result.Add(control);
            
            control = new CheckBox() { Checked = true, AutoSize = true, Tag = "Horizontal", Enabled = false, Image = null, Text = null };
            result.Add(control);
            
            control = new CheckBox() { Checked = true, AutoSize = false, Enabled = true, Image = null, Size = new Size((int)ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(130), (int)ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(40)), Text = "Though you may already be aware"};
            result.Add(control);

            control = new CheckBox() { Checked = true, AutoSize = false, Enabled = false, Image = null, Size = new Size((int)ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(130), (int)ObroVik.AddIns.Common.DPIUtils.GetSizeFromDpiInt(40)), Text = "Though you may already be aware" };
            result.Add(control);
            
            control = new CheckBox() { Checked = true, AutoSize = true, Tag = null, Enabled = true, Image = null, Text = "Back up the worksheet" };
            result.Add(control);

            control = new CheckBox() { CheckState = CheckState.Indeterminate, AutoSize = true, Tag = null, Enabled = true, Image = null, Text = "Third state 1" };
            result.Add(control);

            control = new CheckBox() { CheckState = CheckState.Indeterminate, AutoSize = true, Tag = null, Enabled = false, Image = null, Text = "Third state 2" };
            result.Add(control);

            return result;
        }
    }
}
