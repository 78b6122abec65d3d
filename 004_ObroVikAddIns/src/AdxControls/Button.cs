/*
 * Draws a custom WinForms push button whose look comes from a ButtonStyle chosen by ButtonType,
 * with an optional image, a trailing arrow, a numeric badge and a dotted focus frame. Each setter
 * that affects layout calls setAutoSize, which goes back through SetBoundsCore so that, with
 * AutoSize on, getAutoSize decides the size; Invalidate then repaints through OnPaint and Draw.
 * Mouse and keyboard handlers keep a transient pressed flag and a hover flag. getState combines
 * these with Enabled and the public Pressed toggle into the ControlState passed to every style
 * lookup. Static preview methods build sets of sample buttons for one ButtonType.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Collections.Generic;
using ObroVik.AddIns.Styles;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.AdxControls
{
    #region CommandButton

    /// <summary>
    /// Button
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Button : System.Windows.Forms.Button
    {
        /// <summary>
        /// Resolves the style actually used for sizing and drawing. Only ButtonType.None uses
        /// the per-instance Style property; every other type reads the shared style from
        /// StyleSet.Instance (Default reads StyleSet.Button, as its preview shows), so edits to
        /// Style have no visible effect on those buttons.
        /// </summary>
        private ButtonStyle currentStyle
        {
            get
            {
                // The chain falls through to StyleSet.Instance.Button for Default and for any
                // value not tested here.
                if (ButtonType == ButtonType.None)
                    return this.Style;
                else
                    if (ButtonType == ButtonType.ToolbarButton)
                    return StyleSet.Instance.ToolbarButton as ButtonStyle;
                else
                    if (ButtonType == ButtonType.AcceptButton)
                    return StyleSet.Instance.AcceptButton as ButtonStyle;
                else
                    return StyleSet.Instance.Button as ButtonStyle;
            }
        }

        private ButtonStyle buttonStyle = new ButtonStyle(StyleSet.Instance, null);
        /// <summary>
        /// Button style
        /// </summary>
        [Category("Custom")]
        [Description("Style")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public ButtonStyle Style
        {
            get { return this.buttonStyle; }
            set
            {
                this.buttonStyle = value;
                // Style, ButtonType, Image, WithArrow and Text all feed getAutoSize, so their
                // setters resize before repainting. Badge and BadgePaddings below only repaint,
                // because sizing never reads them.
                this.setAutoSize();
                this.Invalidate();
            }
        }

        private ButtonType buttonType = ButtonType.Default;
        /// <summary>
        /// Button type
        /// </summary>
        [Category("Custom")]
        [Description("Button Type")]
        public ButtonType ButtonType
        {
            get { return this.buttonType; }
            set
            {
                // Changing the type swaps which style currentStyle returns, so paddings, fonts,
                // colors and the default size may all change at once.
                this.buttonType = value;
                this.setAutoSize();
                this.Invalidate();
            }
        }

        private Image image = null;
        /// <summary>
        /// Image
        /// </summary>
        [Category("Custom")]
        [Description("Image")]
        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                this.setAutoSize();
                this.Invalidate();
            }
        }

        private bool withArrow = false;
        /// <summary>
        /// Draw arrow
        /// </summary>
        [Category("Custom")]
        [Description("With Arrow")]
        public bool WithArrow
        {
            get { return withArrow; }
            set
            {
                withArrow = value;
                this.setAutoSize();
                this.Invalidate();
            }
        }

        /// <summary>
        /// -1 means no badge. Any other value, including 0 or a negative number, is drawn as its
        /// decimal text over the badge sprite.
        /// </summary>
        private int badge = -1;
        /// <summary>
        /// Badge
        /// </summary>
        [Category("Custom")]
        [Description("Badge")]
        public int Badge
        {
            get { return badge; }
            set
            {
                badge = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// A value with Right and Bottom both 0 is treated as unset, and Draw uses
        /// StyleSet.Instance.Default.BadgePaddings instead. Left and Top of this value are never
        /// read.
        /// </summary>
        private Padding badgePaddings = new Padding();
        /// <summary>
        /// Badge paddings
        /// </summary>
        [Category("Custom")]
        [Description("Badge Paddings")]
        public Padding BadgePaddings
        {
            get { return badgePaddings; }
            set
            {
                badgePaddings = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Backs Text instead of the base property. null is stored as given, but the getter reads
        /// it back as an empty string.
        /// </summary>
        private String text = null;
        /// <summary>
        /// Text
        /// </summary>
        public override String Text
        {
            get { return text ?? string.Empty; } // Mono refuses a null window caption
            set
            {
                text = value;
                this.setAutoSize();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Hover flag, set by OnMouseEnter and cleared by OnMouseLeave. getState reports Hover only
        /// when the button is enabled and neither pressed flag is set.
        /// </summary>
        private bool _highlited = false;
        private bool highlited
        {
            get { return _highlited; }
            set
            {
                // Returning early on an unchanged value avoids a repaint for every repeated mouse
                // event.
                if (_highlited == value) return;
                _highlited = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Transient press from mouse or keyboard, separate from the public Pressed toggle. It is
        /// set on mouse down and on Enter or Space key down. It is cleared on mouse up, on any key
        /// up, or 50 ms after focus is lost.
        /// </summary>
        private bool _pressed = false;
        private bool pressed
        {
            get { return _pressed; }
            set
            {
                if (_pressed == value) return;
                _pressed = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Backing field for the persistent Pressed state. No handler in this class changes it, so
        /// it stays as the caller sets it. Either it or the transient flag makes getState return
        /// Pressed.
        /// </summary>
        private bool pressed2 = false;
        /// <summary>
        /// Pressed
        /// </summary>        
        [Category("Custom")]
        [Description("Pressed")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool Pressed
        {
            get { return pressed2; }
            set
            {
                if (pressed2 == value) return;
                pressed2 = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public Button()
        {
            // Each instance gets its own style object built with no parent, replacing the value
            // from the field initializer.
            this.buttonStyle = new ButtonStyle(null, null);
            // ButtonType is still Default here, so the starting size comes from
            // StyleSet.Instance.Button's DefaultSize, scaled through DPIUtils.
            this.Size = new Size(DPIUtils.GetSizeFromDpiInt(this.currentStyle.DefaultSize.Width), DPIUtils.GetSizeFromDpiInt(this.currentStyle.DefaultSize.Height));
            // UserPaint with double buffering hands all drawing to OnPaint and avoids flicker.
            // ResizeRedraw below repaints the whole surface on every resize, because image, text,
            // arrow and badge positions all depend on the full size.
            this.SetStyle(ControlStyles.UserPaint |
                                ControlStyles.AllPaintingInWmPaint |
                                ControlStyles.DoubleBuffer |
                                ControlStyles.OptimizedDoubleBuffer, true);

            this.ResizeRedraw = true;
        }


        /// <summary>
        /// Make the button unselectable
        /// </summary>
        public void MakeUnselectable()
        {
            // Without Selectable the button does not take focus through selection, so the dotted
            // focus frame drawn in Draw does not appear from tabbing or clicking.
            this.SetStyle(ControlStyles.Selectable, false);
        }

        private void setAutoSize()
        {
            // With AutoSize off the current size stands and nothing is recomputed.
            if (this.AutoSize == false) return;
            // Writing GrowAndShrink and then the old value leaves the mode as it was. The
            // SetBoundsCore call then goes through the override below, which substitutes
            // getAutoSize's width and height.
            AutoSizeMode oldValue = AutoSizeMode;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AutoSizeMode = oldValue;
            this.SetBoundsCore(this.Left, this.Top, this.Width, this.Height, BoundsSpecified.Size);
        }

        private Size getAutoSize()
        {
            // Width is built left to right from the image, text and arrow parts plus their scaled
            // paddings. Height starts at the default height and is replaced by the image height
            // when there is an image. Example with scaled values: an image 16 wide, ImagePaddings
            // 4 and 4, text 40 wide and TextPaddings.Right 6 give 4+16+4+40+6 = 70.
            int w = 0;

            int h = DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultSize.Height);

            if (this.Image != null)
            {
                var imgSize = this.Image.Size;
                w += DPIUtils.GetSizeFromDpiInt(this.currentStyle.ImagePaddings.Left);
                w += imgSize.Width;
                w += DPIUtils.GetSizeFromDpiInt(this.currentStyle.ImagePaddings.Right);
                // Image height plus the vertical image paddings, e.g. 16 + 8 = 24. The clamp at
                // the end still raises it to DefaultSize.Height if it is smaller.
                h = imgSize.Height + DPIUtils.GetSizeFromDpiInt(this.currentStyle.ImagePaddings.Vertical);
            }

            if (!string.IsNullOrEmpty(this.Text))
            {
                // Text is measured with the Normal-state font whatever the current state is. The
                // left text padding is added only when there is no image, because the image's
                // right padding already separates the two.
                var txtSize = Utils.MeasureText(this.Text, this.currentStyle.GetFont(ControlState.Normal));
                if (this.Image == null) w += DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Left);
                w += txtSize.Width;
                w += DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Right);
            }

            if (this.WithArrow)
            {
                // The arrow sprite always comes from the shared default style, not from
                // currentStyle. When that sprite has no image, the arrow adds no width even with
                // WithArrow set.
                var img = StyleSet.Instance.Default.ArrowSprite.Image;
                if (img != null)
                {
                    // The arrow's left padding counts only when the arrow is the sole content;
                    // otherwise the preceding part's right padding spaces it.
                    if (this.Image == null && String.IsNullOrEmpty(this.Text))
                    {
                        w += DPIUtils.GetSizeFromDpiInt(this.currentStyle.ArrowPaddings.Left);
                    }
                    w += img.Size.Width;
                    w += DPIUtils.GetSizeFromDpiInt(this.currentStyle.ArrowPaddings.Right);
                }
            }

            // Both dimensions are clamped up to the scaled DefaultSize. An empty button is
            // therefore exactly the default size, and content can only make it larger.
            if (w < DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultSize.Width))
                w = DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultSize.Width);

            if (h < DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultSize.Height))
                h = DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultSize.Height);

            return new Size(w, h);
        }

        private void makeUnpressed()
        {
            // Invoke runs the call on the thread that owns the control's handle, where the
            // setter's Invalidate then executes.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(makeUnpressed));
                return;
            }
            pressed = false;
        }

        private void makeUnpressedAsync()
        {
            // When the button is not pressed there is nothing to release, so no thread is started.
            if (this.pressed == false) return;
            // A separate STA thread waits 50 ms and then clears the flag through makeUnpressed.
            // Any exception raised there is caught and discarded, so it never surfaces on that
            // thread.
            Thread th = new Thread(new ThreadStart(delegate{
                try
                {
                    Thread.Sleep(50);
                    makeUnpressed();
                }
                catch (Exception)
                {
                }
            }));
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
        }

        private ControlState getState()
        {
            // Disabled takes precedence over every other state, then either pressed flag, then
            // hover; otherwise the state is Normal.
            if (this.Enabled == false)
                return ControlState.Disabled;
            if (this.pressed || this.Pressed)
                return ControlState.Pressed;
            else
                if (this.highlited)
                return ControlState.Hover;
            else
                return ControlState.Normal;
        }

        /// <summary>
        /// Set tooltip for button
        /// </summary>
        /// <param name="title">Title</param>
        /// <param name="text">Text</param>
        public void SetTooltip(string title, string text)
        {
            Utils.SetTooltip(this, title, text);
        }

        /// <summary>
        /// Set tooltip for button
        /// </summary>
        /// <param name="text">Text</param>
        public void SetTooltip(string text)
        {
            Utils.SetTooltip(this, text);
        }

        /// <summary>
        /// OnPaint event
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle baseRect = this.DisplayRectangle;
            // The whole client area is first filled with the color Utils.GetParentBackColor
            // returns, or with white when that is Transparent. Areas the style leaves unpainted
            // therefore show that color.
            Color backColor = Utils.GetParentBackColor(this);
            if (backColor == Color.Transparent)
            {
                backColor = Color.White;
            }
            using (SolidBrush brush = new SolidBrush(backColor))
            {
                e.Graphics.FillRectangle(brush, baseRect);
            }
            this.Draw(e.Graphics, baseRect, this.getState());
        }

        /// <summary>
        /// Draw button
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="baseRect"></param>
        /// <param name="state"></param>
        public void Draw(Graphics gr, Rectangle baseRect, ControlState state)
        {
            // Draw is public and takes the state explicitly, so a caller can render any state onto
            // another Graphics. The control's Padding first shrinks the rectangle on all four
            // sides.
            baseRect = new Rectangle(baseRect.X + this.Padding.Left, baseRect.Y + this.Padding.Top, baseRect.Width - this.Padding.Left - this.Padding.Right, baseRect.Height - this.Padding.Top - this.Padding.Bottom);

            var backColor = this.currentStyle.GetBackColor(state);
            // An empty style color means no fill, so the background painted in OnPaint shows
            // through.
            if (!Utils.IsEmptyColor(backColor))
            {
                using (System.Drawing.SolidBrush brush = new SolidBrush(backColor))
                {
                    gr.FillRectangle(brush, baseRect);
                }
            }

            var borderWidth = this.currentStyle.GetBorderWidth(state);
            if (borderWidth >= 1)
            {
                var borderColor = this.currentStyle.GetBorderColor(state);
                if (!Utils.IsEmptyColor(borderColor))
                {
                    using (var br = new Pen(borderColor, borderWidth))
                    {
                        // Width and height are reduced by the border width so the right and bottom
                        // lines fall inside the area. For example, an 80x30 area with border 1
                        // draws a 79x29 rectangle.
                        var bRect = new Rectangle(baseRect.X, baseRect.Y, baseRect.Width - borderWidth, baseRect.Height - borderWidth);
                        gr.DrawRectangle(br, bRect);
                    }
                }
            }

            // arrowRect stays Empty, with width 0, when no arrow is drawn, so the image and text
            // calculations below can subtract its width unconditionally.
            Rectangle arrowRect = Rectangle.Empty;
            if (this.WithArrow)
            {
                Image img = StyleSet.Instance.Default.ArrowSprite.Image;
                if (img != null)
                {
                    // The arrow is right-aligned ArrowPaddings.Right from the edge and centered
                    // vertically with integer division. For example, a height of 30 and a sprite 9
                    // high give a Y offset of 10.
                    arrowRect = new Rectangle(baseRect.X + baseRect.Width - img.Width - DPIUtils.GetSizeFromDpiInt(this.currentStyle.ArrowPaddings.Right), baseRect.Y + Convert.ToInt32((baseRect.Height - img.Height) / 2), img.Width, img.Height);

                    if (this.Enabled)
                    {
                        gr.DrawImage(img, arrowRect);
                    }
                    else
                    {
                        // Disabled images are drawn with ControlPaint's grayed rendering at the
                        // image's own size.
                        ControlPaint.DrawImageDisabled(gr, img, arrowRect.X, arrowRect.Y, Color.Transparent);
                    }
                }
            }

            Rectangle imageRect = Rectangle.Empty;
            if (this.Image != null)
            {
                var sz = this.Image.Size;

                // With no text, the image is centered in the width left of the arrow; for example,
                // width 60, image 16 and arrow 8 give an X offset of (60-16-8)/2 = 18. With text,
                // the image sits at ImagePaddings.Left and the text follows it.
                if (string.IsNullOrEmpty(this.Text))
                    imageRect = new Rectangle(baseRect.X + Convert.ToInt32((baseRect.Width - sz.Width - arrowRect.Width) / 2), baseRect.Y + Convert.ToInt32((baseRect.Height - sz.Height) / 2), sz.Width, sz.Height);
                else
                    imageRect = new Rectangle(baseRect.X + DPIUtils.GetSizeFromDpiInt(this.currentStyle.ImagePaddings.Left), baseRect.Y + Convert.ToInt32((baseRect.Height - sz.Height) / 2), sz.Width, sz.Height);

                if (this.Enabled)
                {
                    gr.DrawImage(this.Image, imageRect);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(gr, this.Image, imageRect.X, imageRect.Y, Color.Transparent);
                }
            }

            if (!string.IsNullOrEmpty(this.Text))
            {
                var txtColor = this.currentStyle.GetForeColor(state);

                Rectangle textRect = Rectangle.Empty;

                var textX = baseRect.X;
                var textWdth = baseRect.Width;
                if (this.Image != null)
                {
                    // With an image, the text starts after the image and both horizontal image
                    // paddings. The text's own horizontal paddings are not used in that case.
                    textX += imageRect.Width + DPIUtils.GetSizeFromDpiInt(this.currentStyle.ImagePaddings.Horizontal);
                    textWdth -= imageRect.Width + DPIUtils.GetSizeFromDpiInt(this.currentStyle.ImagePaddings.Horizontal);
                }
                else
                {
                    textX += DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Left);
                    textWdth -= DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Horizontal);
                }

                // Only the arrow sprite's width is removed from the text width, not its paddings.
                if (this.WithArrow)
                    textWdth -= arrowRect.Width;

                // The text box is widened by one pixel on each side, starts at TextPaddings.Top,
                // and is shortened by the vertical text paddings plus 2 scaled pixels.
                textRect = new Rectangle(textX - 1, baseRect.Y + DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Top), textWdth + 2, baseRect.Height - DPIUtils.GetSizeFromDpiInt(this.currentStyle.TextPaddings.Vertical) - DPIUtils.GetSizeFromDpiInt(2));

                // With an image, text is left-aligned after it; without one, the flags below add
                // HorizontalCenter. WordBreak lets long text wrap, and EndEllipsis trims what
                // still does not fit.
                var tf = TextFormatFlags.EndEllipsis | TextFormatFlags.NoClipping | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding;

                if (this.Image == null)
                    tf = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding;

                var txtFnt = this.currentStyle.GetFont(state);
                TextRenderer.DrawText(gr, this.Text, txtFnt, textRect, txtColor, tf);
            }

            // Any value other than -1 draws the badge at the bottom-right corner of the padded
            // area, inset by the badge paddings.
            if (this.Badge != -1)
            {
                Image badgeImg = StyleSet.Instance.Default.BadgeSprite.Image;
                if (badgeImg != null)
                {
                    var paddings = this.BadgePaddings;
                    if (this.BadgePaddings.Right == 0 && this.BadgePaddings.Bottom == 0)
                    {
                        paddings = StyleSet.Instance.Default.BadgePaddings;
                    }

                    Rectangle badgeRect = new Rectangle(baseRect.X + baseRect.Width - badgeImg.Width - paddings.Right, baseRect.Y + baseRect.Height - badgeImg.Height - paddings.Bottom, badgeImg.Width, badgeImg.Height);

                    gr.DrawImage(badgeImg, badgeRect);

                    Padding fixPaddings = new Padding(0);

                    // At 144 DPI and above the badge number is moved up one pixel while the sprite
                    // stays in place.
                    if (DPIUtils.DPI >= 144f)
                    {
                        fixPaddings.Top = -1;
                    }

                    badgeRect = new Rectangle(badgeRect.X + fixPaddings.Left, badgeRect.Y + fixPaddings.Top, badgeRect.Width, badgeRect.Height);
                    TextRenderer.DrawText(gr, this.badge.ToString(), StyleSet.Instance.Default.BadgeFont, badgeRect, StyleSet.Instance.Default.BadgeForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);

                }
            }

            // The focus frame is a 1-pixel dotted rectangle inset 2 unscaled pixels from the
            // padded area, drawn in the style's focus color for the current state.
            if (this.Focused)
            {
                var wspace = 2;

                var p = new Pen(currentStyle.GetFocusColor(state), 1);
                p.DashStyle = DashStyle.Dot;
                gr.DrawRectangle(p, new Rectangle(baseRect.X + wspace, baseRect.Y + wspace, baseRect.Width - (wspace * 2) - 1, baseRect.Height - (wspace * 2) - 1));
                p.Dispose();
            }
        }

        /// <summary>
        /// OnMouseDown event
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The pressed look lasts until mouse up, and the setter repaints only when the flag
            // actually changes.
            this.pressed = true;
        }

        /// <summary>
        /// OnMouseUp event
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.pressed = false;
        }

        /// <summary>
        /// OnMouseClick event
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
        }

        /// <summary>
        /// OnMouseEnter event
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.highlited = true;
            // Cursors.Hand is swapped for Utils.SystemHandCursor when that is not null. Other
            // cursors are left alone.
            if (this.Cursor == Cursors.Hand)
            {
                if (Utils.SystemHandCursor != null)
                    this.Cursor = Utils.SystemHandCursor;
            }
        }

        /// <summary>
        /// OnMouseLeave event
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.highlited = false;
        }

        /// <summary>
        /// OnGotFocus event
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Repaints so Draw, which checks Focused, adds the dotted focus frame.
            this.Invalidate();
        }

        /// <summary>
        /// OnLostFocus event
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // A pressed look still set when focus leaves is cleared after a 50 ms delay through
            // makeUnpressedAsync.
            this.makeUnpressedAsync();
        }

        /// <summary>
        /// OnIsInputKey event
        /// </summary>
        /// <param name="keyData">Keys</param>
        /// <returns>Boolean</returns>
        protected override bool IsInputKey(Keys keyData)
        {
            //react on Enter and Space keys pressed
            if (keyData == Keys.Return) return true;
            // Returning true for Return and Space makes both keys reach OnKeyDown and OnKeyUp as
            // ordinary input instead of being treated as dialog keys.
            if (keyData == Keys.Space) return true;
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// OnKeyDown event
        /// </summary>
        /// <param name="kevent">KeyEventArgs</param>
        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            //react on Enter and Space keys pressed
            if (kevent.KeyCode == Keys.Return || kevent.KeyCode == Keys.Space)
                this.pressed = true;

            // Return raises Click on key down and is marked handled, so the base key-down handler
            // does not see it. Space instead clicks on key up below.
            if (kevent.KeyCode == Keys.Return)
            {
                base.OnClick(EventArgs.Empty);
                kevent.Handled = true;
            }
            else
            {
                base.OnKeyDown(kevent);
            }
        }

        /// <summary>
        /// OnKeyUp event
        /// </summary>
        /// <param name="kevent">KeyEventArgs</param>
        protected override void OnKeyUp(KeyEventArgs kevent)
        {
            //react on Enter and Space keys pressed
            this.pressed = false;
            // The pressed flag is cleared when any key is released, not only Enter or Space. Space
            // raises Click here and is marked handled; other keys go to the base handler.
            if (kevent.KeyCode == Keys.Space)
            {
                base.OnClick(EventArgs.Empty);
                kevent.Handled = true;
            }
            else
            {
                base.OnKeyUp(kevent);
            }
        }

        /// <summary>
        /// GetPreferredSize
        /// </summary>
        /// <param name="proposedSize">Size</param>
        /// <returns>Size</returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // The proposed size is ignored; the result is always the content size from
            // getAutoSize, which is at least the style's default size.
            return this.getAutoSize();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // With AutoSize on, every bounds change has its width and height replaced by the
            // computed size. Setting Size by hand therefore has no lasting effect while AutoSize
            // is on.
            if (this.AutoSize)
            {
                var autoSize = getAutoSize();
                width = autoSize.Width;
                height = autoSize.Height;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Builds sixteen sample buttons of one ButtonType covering text only, image with text,
        /// image only, arrow combinations, fixed sizes and badges, some of them disabled. AutoSize
        /// is set before Image and Text, so each of those setters resizes the button as it is
        /// filled in. The three with AutoSize false get a fixed scaled size instead. Only the first
        /// gets a tooltip, and the last uses Cursors.Hand to exercise the cursor swap in
        /// OnMouseEnter.
        /// </summary>
        public static List<Control> GetPreviewConrols(ButtonType btype)
        {
            List<Control> res = new List<Control>();
            Button buttonContrl = new Button();
            buttonContrl.ButtonType = btype;
            buttonContrl.AutoSize = true;
            buttonContrl.Enabled = true;
            buttonContrl.Image = null;
            buttonContrl.Text = "&Home";
            buttonContrl.SetTooltip("Test title", "Test text text text");
            res.Add(buttonContrl);

            Button buttonContrl2 = new Button();
            buttonContrl2.ButtonType = btype;
            buttonContrl2.AutoSize = true;
            buttonContrl2.Enabled = false;
            buttonContrl2.Image = null;
            buttonContrl2.Tag = "Horizontal";
            buttonContrl2.Text = "Disabled";
            res.Add(buttonContrl2);

            Button buttonContrl3 = new Button();
            buttonContrl3.ButtonType = btype;
            buttonContrl3.AutoSize = true;
            buttonContrl3.Enabled = true;
            buttonContrl3.Image = ObroVik.AddIns.Common.DPIImages.Options;
            buttonContrl3.Text = "&Options";
            res.Add(buttonContrl3);

            Button buttonContrl4 = new Button();
            buttonContrl4.ButtonType = btype;
            buttonContrl4.AutoSize = true;
            buttonContrl4.Enabled = false;
            buttonContrl4.Image = ObroVik.AddIns.Common.DPIImages.Options;
            buttonContrl4.Tag = "Horizontal";
            buttonContrl4.Text = "Disabled";
            res.Add(buttonContrl4);

            Button buttonContrl5 = new Button();
            buttonContrl5.ButtonType = btype;
            buttonContrl5.AutoSize = true;
            buttonContrl5.Enabled = true;
            buttonContrl5.Image = ObroVik.AddIns.Common.DPIImages.Options;
            buttonContrl5.Text = null;
            res.Add(buttonContrl5);

            Button buttonContrl6 = new Button();
            buttonContrl6.ButtonType = btype;
            buttonContrl6.AutoSize = true;
            buttonContrl6.Enabled = false;
            buttonContrl6.Image = ObroVik.AddIns.Common.DPIImages.Home;
            buttonContrl6.Tag = "Horizontal";
            buttonContrl6.Text = null;
            res.Add(buttonContrl6);

            Button buttonContrl7 = new Button();
            buttonContrl7.ButtonType = btype;
            buttonContrl7.WithArrow = true;
            buttonContrl7.AutoSize = true;
            buttonContrl7.Enabled = true;
            buttonContrl7.Image = ObroVik.AddIns.Common.DPIImages.Home;
            buttonContrl7.Text = null;
            res.Add(buttonContrl7);

            Button buttonContrl8 = new Button();
            buttonContrl8.ButtonType = btype;
            buttonContrl8.WithArrow = true;
            buttonContrl8.AutoSize = true;
            buttonContrl8.Enabled = true;
            buttonContrl8.Tag = "Horizontal";
            buttonContrl8.Image = null;
            buttonContrl8.Text = "Cancel";
            res.Add(buttonContrl8);

            Button buttonContrl9 = new Button();
            buttonContrl9.ButtonType = btype;
            buttonContrl9.WithArrow = true;
            buttonContrl9.AutoSize = true;
            buttonContrl9.Enabled = true;
            buttonContrl9.Image = ObroVik.AddIns.Common.DPIImages.Home;
            buttonContrl9.Tag = "Horizontal";
            buttonContrl9.Text = "Cancel";
            res.Add(buttonContrl9);

            Button buttonContrl10 = new Button();
            buttonContrl10.ButtonType = btype;
            buttonContrl10.WithArrow = true;
            buttonContrl10.AutoSize = true;
            buttonContrl10.Enabled = true;
            buttonContrl10.Image = null;
            buttonContrl10.Tag = "Horizontal";
            buttonContrl10.Text = null;
            res.Add(buttonContrl10);

            Button buttonContrl11 = new Button();
            buttonContrl11.ButtonType = btype;
            buttonContrl11.AutoSize = false;
            buttonContrl11.Size = new Size(DPIUtils.GetSizeFromDpiInt(30), DPIUtils.GetSizeFromDpiInt(54));
            buttonContrl11.Enabled = true;
            buttonContrl11.Image = ObroVik.AddIns.Common.DPIImages.Home;
            buttonContrl11.Text = null;
            res.Add(buttonContrl11);

            Button buttonContrl12 = new Button();
            buttonContrl12.ButtonType = btype;
            buttonContrl12.AutoSize = false;
            buttonContrl12.Size = new Size(DPIUtils.GetSizeFromDpiInt(64), DPIUtils.GetSizeFromDpiInt(54));
            buttonContrl12.Enabled = true;
            buttonContrl12.Image = null;
            buttonContrl12.Tag = "Horizontal";
            buttonContrl12.Text = "Test select";
            res.Add(buttonContrl12);

            Button buttonContrl121 = new Button();
            buttonContrl121.ButtonType = btype;
            buttonContrl121.AutoSize = false;
            buttonContrl121.Size = new Size(DPIUtils.GetSizeFromDpiInt(60), DPIUtils.GetSizeFromDpiInt(54));
            buttonContrl121.Enabled = true;
            buttonContrl121.Tag = "Horizontal";
            buttonContrl121.Image = ObroVik.AddIns.Common.DPIImages.Home;
            buttonContrl121.Text = "Test select";
            res.Add(buttonContrl121);

            Button buttonContrl13 = new Button();
            buttonContrl13.ButtonType = btype;
            buttonContrl13.AutoSize = true;
            buttonContrl13.Enabled = true;
            buttonContrl13.Image = ObroVik.AddIns.Common.DPIImages.KeyGray;
            buttonContrl13.Text = null;
            // The badge values 15, 7 and 1 show two-digit and one-digit numbers over the same
            // sprite.
            buttonContrl13.Badge = 15;
            res.Add(buttonContrl13);

            Button buttonContrl14 = new Button();
            buttonContrl14.ButtonType = btype;
            buttonContrl14.AutoSize = true;
            buttonContrl14.Enabled = true;
            buttonContrl14.Image = ObroVik.AddIns.Common.DPIImages.KeyGray;
            buttonContrl14.Text = null;
            buttonContrl14.Tag = "Horizontal";
            buttonContrl14.Badge = 7;
            res.Add(buttonContrl14);

            Button buttonContrl15 = new Button();
            buttonContrl15.ButtonType = btype;
            buttonContrl15.AutoSize = true;
            buttonContrl15.Enabled = true;
            buttonContrl15.Image = ObroVik.AddIns.Common.DPIImages.KeyGray;
            buttonContrl15.Tag = "Horizontal";
            buttonContrl15.Text = null;
            buttonContrl15.Badge = 1;
            buttonContrl15.Cursor = Cursors.Hand;
            res.Add(buttonContrl15);


            return res;
        }

        public static List<Control> GetButtonPreviewConrols()
        {
            // One of three fixed-type wrappers over GetPreviewConrols, one for each shared style;
            // ButtonType.None has no wrapper.
            return GetPreviewConrols(ButtonType.Default);
        }

        public static List<Control> GetToolbarButtonPreviewControls()
        {
            return GetPreviewConrols(ButtonType.ToolbarButton);
        }

        public static List<Control> GetAcceptButtonPreviewControls()
        {
            return GetPreviewConrols(ButtonType.AcceptButton);
        }
    }
    #endregion
}
