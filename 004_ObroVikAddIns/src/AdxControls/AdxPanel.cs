/*
 * Provides two owner-drawn WinForms controls that take colors, fonts, borders and paddings from a
 * style object picked per instance, either a shared entry of StyleSet.Instance or the control's
 * own Style. Panel fills its background, centers an optional background image and, as a GroupBox,
 * draws a border that drops to the middle of a title line with the title painted over it.
 * RadioButton keeps hover and pressed flags from mouse and Space-key events, maps them with
 * Enabled and Checked to a ControlState and to one frame of a glyph sprite, then paints the glyph,
 * the text and a dotted focus box. RadioButton also sizes itself from the measured glyph and text
 * whenever AutoSize is on. Static preview methods build unparented sample controls in several
 * states.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Styles;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.AdxControls
{
    /// <summary>
    /// Panel that paints itself; PanelType chooses the style entry and whether a titled border is
    /// drawn, and every paint runs through the overridden OnPaint.
    /// </summary>
    [ComVisible(false)]
    public class Panel : System.Windows.Forms.Panel
    {
        private PanelStyle panelStyle = new PanelStyle(StyleSet.Instance, null);
        private PanelType panelType = PanelType.Default;
        private string text;

        public Panel()
        {
            // Replaces the field initializer's style with one built from null arguments;
            // currentStyle only reads Style for PanelType values other than Gray, White, GroupBox
            // and Default.
            panelStyle = new PanelStyle(null, null);
            BorderStyle = BorderStyle.None;
            
            // UserPaint with AllPaintingInWmPaint hands all drawing to OnPaint, double buffering
            // avoids flicker, and ResizeRedraw repaints the whole control on every resize, since
            // the GroupBox border depends on the size.
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint |
                System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
                System.Windows.Forms.ControlStyles.DoubleBuffer |
                System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer,
                true);
            ResizeRedraw = true;
        }

        

        /// <summary>
        /// Resolves the style used for painting: Gray, GroupBox and Default all map to the shared
        /// GrayPanel entry, White to WhitePanel, and any other value falls back to this control's
        /// own Style.
        /// </summary>
        PanelStyle currentStyle
        {
            get
            {
                if (PanelType == ObroVik.AddIns.AdxControls.PanelType.Gray)
                {
                    return StyleSet.Instance.GrayPanel;
                }
                else if (PanelType == ObroVik.AddIns.AdxControls.PanelType.White)
                {
                    return StyleSet.Instance.WhitePanel;
                }
                else if (PanelType == ObroVik.AddIns.AdxControls.PanelType.GroupBox)
                {
                    return StyleSet.Instance.GrayPanel;
                }
                else if (PanelType == ObroVik.AddIns.AdxControls.PanelType.Default)
                {
                    return StyleSet.Instance.GrayPanel;
                }

                return Style;
            }
        }

        [System.ComponentModel.Category("Custom"), System.ComponentModel.Description("Style")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public PanelStyle Style
        {
            get
            {
                return panelStyle;
            }
            set
            {
                panelStyle = value;
                // Repaints so a new style shows at once; setting the same instance again still
                // repaints.
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Custom"), System.ComponentModel.Description("Button Type")]
        public PanelType PanelType
        {
            get
            {
                return panelType;
            }
            set
            {
                panelType = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Reports the color the panel actually shows, so children that ask for the parent's color
        /// match it.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                // Default and GroupBox panels have no fill of their own and report Transparent,
                // whatever was assigned through the setter.
                if (PanelType == ObroVik.AddIns.AdxControls.PanelType.Default || PanelType == ObroVik.AddIns.AdxControls.PanelType.GroupBox)
                {
                    return Color.Transparent;
                }
                // For the other types the style's color for the current state is used; when that
                // counts as empty the parent's color is inherited instead.
                Color res = currentStyle.GetBackColor(getState());
                if (Utils.IsEmptyColor(res))
                {
                    res = Utils.GetParentBackColor(this);
                }
                return res;
            }
            set
            {
                // The value goes to the base control only; the getter above computes its result
                // from the style and never reads it back.
                base.BackColor = value;
            }
        }

        public override string Text
        {
            get
            {
                // Mono creates the window with this as its caption and refuses null.
                return text ?? string.Empty;
            }
            set
            {
                text = value;
                Invalidate();
            }
        }


        /// <summary>
        /// Panels have just two states: Disabled when Enabled is false, otherwise Normal.
        /// </summary>
        private ControlState getState()
        {
            if (!Enabled)
            {
                return ControlState.Disabled;
            }
            return ControlState.Normal;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // All geometry below is taken from DisplayRectangle, so the fill, border and title
            // share one origin.
            var rect = DisplayRectangle;
            var state = this.getState();

            Color backColor = Color.Empty;

            // Default and GroupBox panels skip the style lookup, which leaves Color.Empty and lets
            // the fallback below pick the parent's color, matching what BackColor reports for
            // them.
            if (PanelType != ObroVik.AddIns.AdxControls.PanelType.Default && PanelType != ObroVik.AddIns.AdxControls.PanelType.GroupBox)
                backColor = currentStyle.GetBackColor(state);
            if (Utils.IsEmptyColor(backColor))
            {
                backColor = Utils.GetParentBackColor(this);
            }

            // The brush is created and disposed on every paint, so no GDI object outlives this
            // call.
            Brush brush = new SolidBrush(backColor);
            e.Graphics.FillRectangle(brush, rect);
            if (brush != null)
                brush.Dispose();
            brush = null;

            if (BackgroundImage != null)
            {
                // Centers the image using the control's Width and Height: a 50x40 image in a
                // 200x100 panel lands at offset (75, 30); an image larger than the panel gets a
                // negative offset and overhangs both sides equally.
                Rectangle imgRect = new Rectangle(rect.X + Convert.ToInt32((Width - BackgroundImage.Width) / 2), rect.Y + Convert.ToInt32((Height - BackgroundImage.Height) / 2), BackgroundImage.Width, BackgroundImage.Height);
                e.Graphics.DrawImage(BackgroundImage, imgRect);
            }
            
            // textShiftY stays 0 unless a GroupBox has a title, so the border is only lowered when
            // there is text to sit across it.
            int textShiftY = 0;
            var font = currentStyle.GetFont(state);
            Size fontSize = Size.Empty;
            // The title is measured with the style's font for the current state; fontSize is only
            // filled here, and the title block below runs under the same condition, so it always
            // sees a measured height.
            if (!String.IsNullOrEmpty(Text) && PanelType == ObroVik.AddIns.AdxControls.PanelType.GroupBox)
            {
                fontSize = Utils.MeasureText(Text, font);
                // Starts the border halfway down the title line plus the top padding: a
                // 16-pixel-high title with a top padding of 4 gives 8 + 4 = 12.
                textShiftY = Convert.ToInt32(fontSize.Height / 2) + currentStyle.TextPaddings.Top.GetSizeFromDpiInt();
            }

            var borderWidth = currentStyle.GetBorderWidth(state);
            // Only GroupBox panels get a border, and only when the style gives a width of at least
            // 1 and a color that is not empty.
            if (borderWidth >= 1 && PanelType == PanelType.GroupBox)
            {
                var borderColor = currentStyle.GetBorderColor(state);
                if (!Utils.IsEmptyColor(borderColor))
                {
                    var pen = new Pen(borderColor, borderWidth);
                    // Width and height shrink by the pen width so the right and bottom edges stay
                    // inside the client area; a 200x100 rectangle with width 1 and shift 12 draws
                    // at (0, 12, 199, 87).
                    var borderRect = new Rectangle(rect.X, rect.Y + textShiftY, rect.Width - borderWidth, rect.Height - borderWidth - textShiftY);
                    e.Graphics.DrawRectangle(pen, borderRect);
                    if (pen != null)
                        pen.Dispose();
                    pen = null;
                }
            }

            if (PanelType == PanelType.GroupBox && !String.IsNullOrEmpty(Text))
            {
                // The title box starts at the left and top paddings, is narrowed by both
                // horizontal paddings and is one measured line tall, so it straddles the border
                // line drawn just before.
                var textRect = new Rectangle(rect.X + currentStyle.TextPaddings.Left.GetSizeFromDpiInt(), rect.Y + currentStyle.TextPaddings.Top.GetSizeFromDpiInt(),
                    rect.Width - currentStyle.TextPaddings.Horizontal.GetSizeFromDpiInt(), fontSize.Height);
                // Passing backColor as the text background fills the title box behind the glyphs,
                // hiding the part of the border under the title; EndEllipsis shortens a title that
                // is too wide for the box.
                TextRenderer.DrawText(e.Graphics, Text, font, textRect, currentStyle.GetForeColor(state), backColor, TextFormatFlags.NoClipping | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding);
            }


            // Called last so Paint event handlers draw over the custom background, border and
            // title.
            base.OnPaint(e);

        }

        
        /// <summary>
        /// Returns four unparented 200x100 panels: an enabled and a disabled one of the given type,
        /// each holding a label at (12, 12), then an enabled and a disabled GroupBox with a title,
        /// whatever type is passed in.
        /// </summary>
        public static List<System.Windows.Forms.Control> GetPreviewConrols(PanelType pt)
        {
            var res = new List<System.Windows.Forms.Control>();
            var panel = new Panel();
            panel.PanelType = pt;
            panel.Size = new Size(200, 100);
            res.Add(panel);
            var label = new Label();
            label.Location = new Point(12, 12);
            label.AutoSize = true;
            label.Text = "Enabled panel";
            // The label becomes a child of the panel, so only the panel itself goes into the
            // returned list.
            panel.Controls.Add(label);
            var panel2 = new Panel();
            panel2.PanelType = pt;
            panel2.Enabled = false;
            panel2.Size = new Size(200, 100);
            res.Add(panel2);
            var label2 = new Label();
            label2.Location = new Point(12, 12);
            label2.AutoSize = true;
            label2.Text = "Disabled panel";
            panel2.Controls.Add(label2);
            
            var panel3 = new Panel();
            // Both titled samples are forced to GroupBox, the only type for which Text is drawn.
            panel3.PanelType = PanelType.GroupBox;
            panel3.Text = "Group with title";
            panel3.Size = new Size(200, 100);
            res.Add(panel3);

            var panel4 = new Panel();
            panel4.PanelType = PanelType.GroupBox;
            panel4.Enabled = false;
            panel4.Text = "Group with title disalbed";
            panel4.Size = new Size(200, 100);
            res.Add(panel4);
            return res;
        }

        public static List<System.Windows.Forms.Control> GetPanelPreviewControls()
        {
            // Gray preview set: two gray panels plus the two group boxes.
            return GetPreviewConrols(PanelType.Gray);
        }

        public static List<System.Windows.Forms.Control> GetWhitePanelPreviewControls()
        {
            // White preview set: two white panels plus the two group boxes.
            return GetPreviewConrols(PanelType.White);
        }
    }

    /// <summary>
    /// Radio button that paints itself: getState folds Enabled, pressed and highlited into a
    /// ControlState for colors and fonts, getSourceRect adds Checked to choose a glyph frame, and
    /// SetBoundsCore replaces the size with the measured content size while AutoSize is on.
    /// </summary>
    [ComVisible(false)]
    public class RadioButton : System.Windows.Forms.RadioButton
    {
        /// <summary>
        /// While true, currentStyle uses the shared StyleSet.Instance.RadioButton and ignores
        /// Style.
        /// </summary>
        private bool useDefaultStyle = true;
        private RadioButtonStyle radioButtonStyle = new RadioButtonStyle(StyleSet.Instance, null);
        private string text;
        /// <summary>
        /// Set while the mouse is over the control; changing it repaints.
        /// </summary>
        private bool _highlited; 
        /// <summary>
        /// Set while a mouse button or the Space key is held; changing it repaints.
        /// </summary>
        private bool _pressed;
        /// <summary>
        /// Backs the overridden AutoSize property; the base AutoSize is never set.
        /// </summary>
        bool autoSize = true;


        public RadioButton()
        {
            AutoSize = true;
            // Style starts as a fresh RadioButtonStyle built with null arguments; it is only drawn
            // from after UseDefaultStyle is set to false.
            radioButtonStyle = new RadioButtonStyle(null, null);
            
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
                System.Windows.Forms.ControlStyles.DoubleBuffer | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            ResizeRedraw = true;
        }

        /// <summary>
        /// Re-runs sizing after anything that changes the measured size, namely Text, Style and
        /// UseDefaultStyle; it does nothing when AutoSize is off.
        /// </summary>
        private void setAutoSize()
        {
            if (!AutoSize)
                return;
            // The auto-size mode is switched to GrowAndShrink and straight back, so it ends
            // unchanged.
            var oldMode = GetAutoSizeMode();
            SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
            SetAutoSizeMode(oldMode);
            // Passes the current bounds back in so the SetBoundsCore override swaps the width and
            // height for getAutoSize's result.
            SetBoundsCore(Left, Top, Width, Height, BoundsSpecified.Size);
        }
        
        /// <summary>
        /// Computes the content size: glyph frame plus glyph paddings, then text plus text paddings
        /// beside it, with the height never below one line of "A" or the padded glyph.
        /// </summary>
        private Size getAutoSize()
        {
            var w = 0;
            var h = 0;
            var glyphImage = currentStyle.GlyphSprite.Image;
            if (glyphImage != null)
            {
                w += currentStyle.GlyphPaddings.Horizontal.GetSizeFromDpiInt();
                h += currentStyle.GlyphPaddings.Vertical.GetSizeFromDpiInt();
                w += glyphImage.Width;
                // Height also takes the image width, because each sprite frame is a square as wide
                // as the strip.
                h += glyphImage.Width;
            }
            var sizeA = Utils.MeasureText("A", currentStyle.GetFont(ControlState.Normal));
            // Worked case: a 16-pixel glyph with horizontal paddings 8 and vertical 4 gives w =
            // 24, h = 20; if "A" is 15 high the minimum is 20.
            var minHeight = sizeA.Height > h ? sizeA.Height : h;
            if (!String.IsNullOrEmpty(Text))
            {
                sizeA = Utils.MeasureText(Text, currentStyle.GetFont(ControlState.Normal));
                w += sizeA.Width + currentStyle.TextPaddings.Horizontal.GetSizeFromDpiInt();
                // With text the height is replaced, not added to: text 80x15 with paddings 6 and 4
                // gives w = 24 + 86 = 110 and h = 19, which the check below raises to 20, so the
                // result is 110x20.
                h = sizeA.Height + currentStyle.TextPaddings.Vertical.GetSizeFromDpiInt();
            }
            if (h < minHeight)
                h = minHeight;
            return new Size(w, h);
        }
        
        /// <summary>
        /// Picks the shared default style or this control's own Style, according to
        /// UseDefaultStyle.
        /// </summary>
        RadioButtonStyle currentStyle
        {
            get
            {
                if (UseDefaultStyle)
                {
                    return StyleSet.Instance.RadioButton;
                }
                return Style;
            }
        }
        [System.ComponentModel.Category("Custom"), System.ComponentModel.Description("Use default style")]
        public bool UseDefaultStyle
        {
            get
            {
                return useDefaultStyle;
            }
            set
            {
                useDefaultStyle = value;
                // Switching styles can change fonts, glyphs and paddings, so the size is
                // recomputed before repainting.
                setAutoSize();
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Custom"), System.ComponentModel.Description("Style")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public RadioButtonStyle Style
        {
            get
            {
                return radioButtonStyle;
            }
            set
            {
                radioButtonStyle = value;
                setAutoSize();
                Invalidate();
            }
        }
        public override string Text
        {
            get
            {
                // Mono creates the window with this as its caption and refuses null.
                return text ?? string.Empty;
            }
            set
            {
                text = value;
                // New text changes the measured width, so the control resizes first and then
                // repaints.
                setAutoSize();
                Invalidate();
            }
        }

        /// <summary>
        /// The setters of highlited and pressed return early on an unchanged value, so repeated
        /// mouse or key events do not trigger extra repaints.
        /// </summary>
        private bool highlited
        {
            get
            {
                return _highlited;
            }
            set
            {
                if (_highlited == value)
                    return;
                _highlited = value;
                Invalidate();
            }
        }

        private bool pressed
        {
            get
            {
                return _pressed;
            }
            set
            {
                if (_pressed == value)
                    return;
                _pressed = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Custom")]
        public override bool AutoSize
        {
            get { return  autoSize; }
            // Only the field changes; a control whose text is already set keeps its size until the
            // next Text, Style or bounds change runs SetBoundsCore.
            set { autoSize = value; }
        }


        /// <summary>
        /// Priority order is Disabled, then Pressed, then Hover, then Normal, so a disabled control
        /// ignores mouse and key state in its colors.
        /// </summary>
        private ControlState getState()
        {
            if (!Enabled)
            {
                return ControlState.Disabled;
            }
            if (pressed)
            {
                return ControlState.Pressed;
            }
            if (highlited)
            {
                return ControlState.Hover;
            }
            return ControlState.Normal;
        }

        /// <summary>
        /// Clears pressed on the thread that owns the control handle: a call from another thread
        /// re-enters through Invoke and returns.
        /// </summary>
        private void makeUnpressed()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(makeUnpressed));
                return;
            }
            pressed = false;
        }

        /// <summary>
        /// Clears pressed about 50 ms later on a separate thread, and only if it is set when
        /// called.
        /// </summary>
        private void makeUnpressedAsync()
        {
            if (!pressed)
                return;

            var thread = new System.Threading.Thread(() =>
            {
                try
                {
                    // Any exception raised while waiting or invoking, for example once the
                    // control's handle is gone, ends the thread quietly.
                    System.Threading.Thread.Sleep(50);
                    makeUnpressed();
                }
                catch (Exception)
                {
                }
            });
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Picks one square frame from a vertical sprite strip whose frame side equals the image
        /// width.
        /// </summary>
        private Rectangle getSourceRect(Image sourceImage)
        {
            if (sourceImage == null)
                return Rectangle.Empty;

            var spriteSize = sourceImage.Width;
            int spriteIndex = 0;
            // Frames 0 to 3 are unchecked (normal, hover, pressed, disabled) and 4 to 7 are the
            // same order checked; disabled frames ignore the hover and pressed flags.
            if (Enabled)
            {
                if (Checked)
                {
                    if (pressed)
                    {
                        spriteIndex = 6;
                    }
                    else if (highlited)
                    {
                        spriteIndex = 5;
                    }
                    else
                    {
                        spriteIndex = 4;
                    }
                }
                else
                {
                    if (pressed)
                    {
                        spriteIndex = 2;
                    }
                    else if (highlited)
                    {
                        spriteIndex = 1;
                    }
                    else
                    {
                        spriteIndex = 0;
                    }
                }
            }
            else
            {
                if (Checked)
                {
                    spriteIndex = 7;
                }
                else
                {
                    spriteIndex = 3;
                }
            }


            // Example: a 16-pixel-wide strip, checked and hovered, gives index 5 and the rectangle
            // (0, 80, 16, 16).
            return new Rectangle(0, spriteSize * spriteIndex, spriteSize, spriteSize);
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
            Rectangle rect = DisplayRectangle;

            // The whole client area is first filled with the parent's color, with Transparent
            // turned into White, so no old pixels remain under the style's fill.
            Color backColor = Utils.GetParentBackColor(this);
            if (backColor == Color.Transparent)
            {
                backColor = Color.White;
            }
            Brush brush = new SolidBrush(backColor);
            e.Graphics.FillRectangle(brush, rect);
            if (brush != null)
                brush.Dispose();
            brush = null;

            // Everything after this is laid out inside the control's Padding.
            rect = new Rectangle(rect.X + Padding.Left, rect.Y + Padding.Top, rect.Width - Padding.Left - Padding.Right, 
                rect.Height - Padding.Top - Padding.Bottom);
            var state = this.getState();

            backColor = currentStyle.GetBackColor(state);
            // The style's fill for the state is drawn only when it is not empty, otherwise the
            // parent color shows through.
            if (!Utils.IsEmptyColor(backColor))
            {
                brush = new SolidBrush(backColor);
                e.Graphics.FillRectangle(brush, rect);
                if (brush != null)
                    brush.Dispose();
                brush = null;
            }
            

            int borderWidth = currentStyle.GetBorderWidth(state);
            if (borderWidth >= 1)
            {
                Color borderColor = currentStyle.GetBorderColor(state);
                if (!Utils.IsEmptyColor(borderColor))
                {
                    Pen pen = new Pen(borderColor, borderWidth);
                    // As in Panel, the border is shrunk by the pen width so the right and bottom
                    // edges stay visible.
                    Rectangle borderRect = new Rectangle(rect.X, rect.Y, rect.Width - borderWidth, rect.Height - borderWidth);
                    e.Graphics.DrawRectangle(pen, borderRect);
                    if (pen != null)
                        pen.Dispose();
                    pen = null;
                }
            }


            var imgRect = Rectangle.Empty;
            var glyphImage = currentStyle.GlyphSprite.Image;
            if (glyphImage != null)
            {
                Size glyphSize = glyphImage.Size;
                // The glyph sits at the left glyph padding and is centered vertically by its
                // width: a 24-pixel-high area and a 16-pixel frame give a top offset of 4.
                imgRect = new Rectangle(rect.X + currentStyle.GlyphPaddings.Left.GetSizeFromDpiInt(),
                    rect.Y + Convert.ToInt32((rect.Height - glyphSize.Width) / 2), glyphSize.Width, glyphSize.Width  );
                // Copies just the frame chosen by getSourceRect, measured in pixels, into a
                // destination one frame in size.
                e.Graphics.DrawImage(glyphImage, imgRect, getSourceRect(glyphImage), GraphicsUnit.Pixel);
            }
            Rectangle textRect = Rectangle.Empty;

            if (!String.IsNullOrEmpty(Text))
            {
                var foreColor = currentStyle.GetForeColor(state);
                int x = rect.X;
                int w = rect.Width;
                if (glyphImage != null)
                {
                    // With a glyph the text starts after the glyph and both glyph paddings;
                    // without one it starts at the left text padding instead.
                    x += imgRect.Width + currentStyle.GlyphPaddings.Horizontal.GetSizeFromDpiInt();
                    w -= imgRect.Width + currentStyle.GlyphPaddings.Horizontal.GetSizeFromDpiInt();
                }
                else
                {
                    x += currentStyle.TextPaddings.Left.GetSizeFromDpiInt();
                    w -= currentStyle.TextPaddings.Horizontal.GetSizeFromDpiInt();
                }
                textRect = new Rectangle(x, rect.Y + currentStyle.TextPaddings.Top.GetSizeFromDpiInt(), w, rect.Height - currentStyle.TextPaddings.Vertical.GetSizeFromDpiInt());
                // WordBreak lets long text wrap when AutoSize is off and the box is fixed, and
                // EndEllipsis shortens whatever still does not fit.
                var tffs = TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter;
                var font = currentStyle.GetFont(state);
                TextRenderer.DrawText(e.Graphics, Text, font, textRect, foreColor, tffs);
            }



            // The dotted focus box goes around the glyph, inset by 2, when there is no text, and
            // around the text, shifted 2 left, when there is.
            if (Focused)
            {
                var d = 2;
                var focusPen = new Pen(currentStyle.GetFocusColor(state), 1);
                focusPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                var focusRect = Rectangle.Empty;
                if (String.IsNullOrEmpty(Text))
                {
                    focusRect = new Rectangle(imgRect.X + d, imgRect.Y + d, imgRect.Width - d - 1, imgRect.Height - d * 2 - 1);
                }
                else
                {
                    focusRect = new Rectangle(textRect.X - d, textRect.Y, textRect.Width, textRect.Height);
                }
                e.Graphics.DrawRectangle(focusPen, focusRect);
                if (focusPen != null)
                    focusPen.Dispose();
                focusPen = null;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            
                // Pressed lasts from mouse down to mouse up and shows the pressed frame and colors
                // in between.
                pressed = true;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
                pressed = false;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            
                // Hover starts on enter and ends on leave, driving the hover frame and colors.
                highlited = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            highlited = false;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Repaints so the focus box appears.
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Focus loss does not clear pressed directly; the clear is deferred to
            // makeUnpressedAsync's worker thread and only happens if pressed is set.
            makeUnpressedAsync();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Marking Space as an input key sends it to OnKeyDown here.
            if (keyData == System.Windows.Forms.Keys.Space)
            {
                return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            if (kevent.KeyCode == System.Windows.Forms.Keys.Space)
            {
                // Space shows the pressed look before the base handler runs.
                pressed = true;
            }
            base.OnKeyDown(kevent);
        }

        protected override void OnKeyUp(KeyEventArgs kevent)
        {
            // Any key release clears pressed, not only Space.
            pressed = false;
            base.OnKeyUp(kevent);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // The proposed size is ignored; the answer is always the measured content size.
            return getAutoSize();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // With AutoSize on, any requested width and height are replaced by the content size,
            // while the location passes through unchanged.
            if (AutoSize)
            {
                var size = getAutoSize();
                width = size.Width;
                height = size.Height;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Returns eleven unparented radio buttons covering enabled and disabled, checked and
        /// unchecked, glyph-only, long text and fixed-size wrapping cases.
        /// </summary>
        public static List<System.Windows.Forms.Control> GetPreviewControls()
        {
            var res = new List<System.Windows.Forms.Control>();
            var rb1 = new RadioButton();
            rb1.Checked = false;
            rb1.AutoSize = true;
            rb1.Enabled = true;
            // AutoSize is set before Text, so the Text setter's setAutoSize sizes the control to
            // its caption.
            rb1.Text = "Enabled";
            res.Add(rb1);

            var rb2 = new RadioButton();
            rb2.Checked = false;
            rb2.AutoSize = true;
            rb2.Enabled = false;
            rb2.Text = "Disabled";
            res.Add(rb2);

            var rb3 = new RadioButton();
            rb3.Checked = true;
            rb3.AutoSize = true;
            rb3.Enabled = true;
            rb3.Text = "Create backup";
            res.Add(rb3);

            var rb4 = new RadioButton();
            rb4.Checked = true;
            rb4.AutoSize = true;
            rb4.Enabled = false;
            rb4.Text = "Create backup";
            res.Add(rb4);

            var rb5 = new RadioButton();
            rb5.Checked = true;
            rb5.AutoSize = true;
            rb5.Enabled = true;
            rb5.Text = "Though you may already be aware";
            res.Add(rb5);

            var rb6 = new RadioButton();
            rb6.Checked = true;
            rb6.AutoSize = true;
            rb6.Enabled = true;
            // Null text is stored as null and read back as an empty string, so only the glyph is
            // drawn and sized.
            rb6.Text = null;
            res.Add(rb6);

            var rb7 = new RadioButton();
            rb7.Checked = true;
            rb7.AutoSize = true;
            rb7.Tag = "Horizontal";
            rb7.Enabled = false;
            rb7.Text = null;
            res.Add(rb7);
            var rb8 = new RadioButton();
            rb8.Checked = true;
            rb8.AutoSize = false;
            rb8.Enabled = true;
            // With AutoSize off, this fixed size passes through SetBoundsCore unchanged and the
            // long caption wraps inside it.
            rb8.Size = new Size(130.GetSizeFromDpiInt(), 40.GetSizeFromDpiInt());
            rb8.Text = "Though you may already be aware";
            res.Add(rb8);

            var rb9 = new RadioButton();
            rb9.Checked = false;
            rb9.AutoSize = false;
            rb9.Enabled = false;
            rb9.Size = new Size(130.GetSizeFromDpiInt(), 40.GetSizeFromDpiInt());
            rb9.Text = "Though you may already be aware";
            res.Add(rb9);
            
            var rb10 = new RadioButton();
            rb10.AutoSize = true;
            rb10.Checked = true;
            rb10.Enabled = true;
            // Long single-line captions make the auto-sized width grow with the measured text.
            rb10.Text = "Copy sheets in each workbook to one sheet";
            res.Add(rb10);

            var rb11 = new RadioButton();
            rb11.AutoSize = true;
            rb11.Checked = false;
            rb11.Enabled = true;
            rb11.Text = "Copy data from selected sheets with the same name to one sheet";
            res.Add(rb11);


            return res;
        }
    }
}
