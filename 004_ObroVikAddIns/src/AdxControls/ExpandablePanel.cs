/*
 * A collapsible WinForms section made of a header panel (caption, optional description, toggle
 * button, optional top line) docked above a content panel that fills the rest. Expanded, Enabled,
 * ShowDescription and DefaultHeight all funnel into setExpanded, which sets the control height,
 * the toggle glyph, and the colors and fonts taken from the active style for the current state.
 * setExpanded then calls onHeaderSizeChanged to redo the width-dependent layout. The bottom line
 * is moved between the two panels so it always sits under whichever part is visible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;

using ObroVik.AddIns.Styles;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.AdxControls
{
    [ComVisible(false)]
    public class ExpandablePanel : UserControl
    {
        #region Style
        /// <summary>
        /// Replaced in the constructor by a style built with no parents, and only read when
        /// UseDefaultStyle is false.
        /// </summary>
        Styles.ExpandablePanelStyle expandablePanelStyle = new ExpandablePanelStyle(StyleSet.Instance, null);

        /// <summary>
        /// Chooses between the shared style set's panel style and this instance's own Style,
        /// depending on UseDefaultStyle.
        /// </summary>
        private Styles.ExpandablePanelStyle currentStyle
        {
            get
            {
                return this.UseDefaultStyle ? StyleSet.Instance.ExpandablePanel : this.Style;
            }
        }

        [System.ComponentModel.Category("Custom")]
        [Description("Style")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Styles.ExpandablePanelStyle Style
        {
            get { return this.expandablePanelStyle; }
            // This only repaints; child colors and fonts copied by setExpanded keep their old
            // values until setExpanded next runs.
            set
            {
                this.expandablePanelStyle = value;
                Invalidate();
            }
        }

        private bool useDefaultStyle = true;

        [Category("Custom")]
        [Description("Use default style")]
        public bool UseDefaultStyle
        {
            get { return useDefaultStyle; }
            set
            {
                useDefaultStyle = value;
                Invalidate();
            }
        }
        #endregion Style

        #region Properties
        /// <summary>
        /// The getter reports the style color for the current state and falls back to the parent's
        /// back color when the style gives an empty color, so what OnPaint draws and what callers
        /// read stay the same.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                Color c = currentStyle.GetBackColor(getState());
                if (Utils.IsEmptyColor(c))
                    c = Utils.GetParentBackColor(this);

                return c;
            }
            set
            {
                base.BackColor = value;
            }
        }

        [Category("Custom")]
        [Description("Caption")]
        public string Caption
        {
            get
            {
                return this.labelCaption.Text;
            }
            set
            {
                this.labelCaption.Text = value;
            }
        }

        [Category("Custom")]
        [Description("Description")]
        public string Description
        {
            get
            {
                return this.labelDescription.Text;
            }
            set
            {
                this.labelDescription.Text = value;
            }
        }

        private bool showDescription;
        [Category("Custom")]
        [Description("Show description")]
        public bool ShowDescription
        {
            get
            {
                return this.showDescription;
            }
            // Hiding the label is not enough on its own; setHeaderSize switches the header between
            // the full and the default collapsed height.
            set
            {
                showDescription = value;
                this.labelDescription.Visible = value;
                setHeaderSize();
            }
        }

        private bool expanded = true;
        [Category("Custom")]
        [Description("Expanded")]
        public bool Expanded
        {
            get
            {
                return this.expanded;
            }
            // Setting this in code does not raise ExpandedChanged; only the click and key handlers
            // raise it.
            set
            {
                this.expanded = value;
                setExpanded();
            }
        }

        private bool _headerLineVisible = false;
        [Category("Custom")]
        [Description("HeaderLineVisible")]
        public bool HeaderLineVisible
        {
            get
            {
                return _headerLineVisible;
            }
            set
            {
                _headerLineVisible = value;
                this.headerLineBorder.Visible = _headerLineVisible;
            }
        }

        private bool _bottomLineVisible = true;
        [Category("Custom")]
        [Description("BottomLineVisible")]
        public bool BottomLineVisible
        {
            get
            {
                return _bottomLineVisible;
            }
            set
            {
                _bottomLineVisible = value;
                this.lineBorder.Visible = _bottomLineVisible;
            }
        }

        private int defaultHeight = 0;
        [Category("Custom")]
        [Description("Default height")]
        public int DefaultHeight
        {
            get
            {
                return defaultHeight;
            }
            // The value is stored unscaled and converted for DPI when applied; while collapsed it
            // only takes effect on the next expand.
            set
            {
                defaultHeight = value;

                if (this.Expanded)
                    this.Height = DPIUtils.GetSizeFromDpiInt(defaultHeight);
            }
        }

        /// <summary>
        /// Content serialization lets the designer persist the child controls placed in the content
        /// panel.
        /// </summary>
        [Category("Custom")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel PanelControls
        {
            get
            {
                return this.panelControls;
            }
            set
            {
                this.panelControls = value;
            }
        }

        [Category("Custom")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Panel PanelHeader
        {
            get
            {
                return this.panelHeader;
            }
        }
        #endregion Properties
        #region Constructors
        public ExpandablePanel()
        {
            this.InitializeComponent();
            // Moves the top line flush to the corner, overriding the designer position.
            headerLineBorder.Location = new Point(0, 0);

            this.expandablePanelStyle = new ExpandablePanelStyle(null, null);

            // User painting with double buffering lets OnPaint draw the state-dependent background
            // without flicker, and ResizeRedraw repaints it on every resize.
            this.SetStyle(ControlStyles.UserPaint |
              ControlStyles.AllPaintingInWmPaint |
              ControlStyles.DoubleBuffer |
              ControlStyles.OptimizedDoubleBuffer, true);
            this.ResizeRedraw = true;

            headerLineBorder.Visible = _headerLineVisible;
            lineBorder.Visible = _bottomLineVisible;

            // Applies the style-driven header height and label positions, which also runs
            // setExpanded for the initial height and glyph.
            setHeaderSize();
        }
        #endregion Constructors
        #region Custom
        private void setHeaderSize()
        {
            // Setting the header height can raise SizeChanged, which runs onHeaderSizeChanged
            // before the labels are moved.
            this.panelHeader.Height = this.showDescription ? DPIUtils.GetSizeFromDpiInt(currentStyle.FullCollapsedHeight) : DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultCollapsedHeight);

            this.labelCaption.Location = new Point(DPIUtils.GetSizeFromDpiInt(currentStyle.CaptionPadding.Left), DPIUtils.GetSizeFromDpiInt(currentStyle.CaptionPadding.Top));
            // The caption must be placed first because the description's Y is derived from the
            // caption's Bottom plus the description's top padding.
            this.labelDescription.Location = new Point(DPIUtils.GetSizeFromDpiInt(currentStyle.DescriptionPadding.Left), this.labelCaption.Bottom + DPIUtils.GetSizeFromDpiInt(currentStyle.DescriptionPadding.Top));

            setExpanded();
        }

        private void setExpanded()
        {
            // If the style has no expand glyph, the default arrow sprite is used.
            Image collapsedImage = currentStyle.GlyphExpand.Image;
            if (collapsedImage == null)
                collapsedImage = StyleSet.Instance.Default.ArrowSprite.Image;

            Image expandedImage = currentStyle.GlyphCollapse.Image;
            if (expandedImage == null)
            {
                // With no collapse glyph, a clone of the expand image is rotated 180 degrees, so
                // the RotateFlip does not alter the shared source image.
                expandedImage = (Image)collapsedImage.Clone();
                expandedImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
            }

            this.buttonExpand.Image = this.expanded ? expandedImage : collapsedImage;
            // Centers the button vertically and moves it up one pixel; with a 78-pixel header and
            // a 24-pixel button, Y is (78 - 24) / 2 - 1 = 26.
            this.buttonExpand.Location = new Point(this.buttonExpand.Left, (this.panelHeader.Height - this.buttonExpand.Height) / 2 - 1);

            this.Height = this.expanded ? DPIUtils.GetSizeFromDpiInt(defaultHeight) : this.panelHeader.Height;
            this.panelControls.Visible = this.expanded;

            // PanelType and LabelType None are set before the style values are written, and the
            // back color and fonts come from the same state used by OnPaint.
            this.panelControls.PanelType = PanelType.None;
            this.panelControls.Style.Normal.BackColor = currentStyle.GetBackColor(getState());
            this.panelHeader.PanelType = PanelType.None;
            this.panelHeader.Style.Normal.BackColor = currentStyle.GetBackColor(getState());

            this.labelCaption.LabelType = LabelType.None;
            this.labelCaption.Style.Normal.Font = currentStyle.GetFont(getState());
            this.labelCaption.Style.Normal.ForeColor = currentStyle.GetForeColor(getState());
            this.labelCaption.Style.Disabled.Font = currentStyle.GetFont(getState());
            this.labelCaption.Style.Disabled.ForeColor = currentStyle.GetForeColor(getState());

            // The bottom line is reparented so it sits under the content when expanded and under
            // the header when collapsed; BringToFront keeps it above its siblings.
            this.lineBorder.Parent = this.expanded ? this.panelControls : this.panelHeader;

            this.lineBorder.Location = new Point(0, this.lineBorder.Parent.Height - 1);
            this.lineBorder.BringToFront();

            this.Invalidate();
            this.labelDescription.Invalidate();

            // Called directly because the header height may not have changed, so no SizeChanged
            // fires, yet the button and label widths still need to follow the current width.
            onHeaderSizeChanged(this, EventArgs.Empty);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Enabled feeds getState, so the disabled colors and fonts must be copied again.
            setExpanded();
        }

        #endregion Custom
        #region Events
        [Category("Custom")]
        public event EventHandler ExpandedChanged = delegate { };

        /// <summary>
        /// Shared by the button, header and label clicks: toggles Expanded and then raises
        /// ExpandedChanged.
        /// </summary>
        private void onExpandClicked(object sender, EventArgs e)
        {
            this.Expanded = !this.Expanded;
            if (ExpandedChanged != null)
            {
                this.ExpandedChanged(this, new EventArgs());
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        private void onHeaderSizeChanged(object sender, EventArgs e)
        {
            headerLineBorder.Width = this.Width;
            this.lineBorder.Width = this.Width;
            if (!this.Expanded)
                this.lineBorder.Location = new Point(0, this.panelHeader.Height - 1);

            // Right-aligns the button: with Width 350, a scaled padding of 8 and a 24-pixel
            // button, X is 318.
            this.buttonExpand.Location = new Point(this.Width - DPIUtils.GetSizeFromDpiInt(currentStyle.ButtonRightPadding) - this.buttonExpand.Width, this.buttonExpand.Location.Y);

            Size szCaption = this.labelCaption.GetPreferredSize(Size.Empty);
            // The caption keeps its preferred height, and its width ends its own left margin
            // before the button; with the button at 318 and the caption at 13, the width is 318 -
            // 26 = 292.
            this.labelCaption.Size = new Size(this.buttonExpand.Left - this.labelCaption.Left * 2, szCaption.Height);
            // GrowOnly auto-size lets the description gain height for wrapped text while its width
            // is pinned to the caption's width.
            this.labelDescription.AutoSizeMode = AutoSizeMode.GrowOnly;
            this.labelDescription.AutoSize = true;
            this.labelDescription.Width = this.labelCaption.Width;
        }

        private void onControlsPanelSizeChanged(object sender, EventArgs e)
        {
            // Keeps the bottom line on the last pixel row of the content panel while it is the
            // line's parent.
            this.lineBorder.Width = this.Width;
            if (this.Expanded)
                this.lineBorder.Location = new Point(0, this.panelControls.Height - 1);
        }

        private void onHeaderClick(object sender, EventArgs e)
        {
            this.onExpandClicked(sender, e);
        }

        /// <summary>
        /// Focus arriving at the header or the control is handed to the toggle button, even though
        /// its TabStop is false.
        /// </summary>
        private void onHeaderFocusEnter(object sender, EventArgs e)
        {
            this.buttonExpand.Focus();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.buttonExpand.Focus();
        }

        /// <summary>
        /// Space or Return on the header behaves like a click on the toggle.
        /// </summary>
        private void onHeaderKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return)
            {
                this.Expanded = !this.Expanded;
                if (ExpandedChanged != null)
                {
                    this.ExpandedChanged(this, new EventArgs());
                }
            }
        }
        #endregion Events
        #region Overrides
        /// <summary>
        /// Disabled takes priority; an expanded panel uses the style's Pressed colors, and a
        /// collapsed one uses Normal.
        /// </summary>
        private ControlState getState()
        {
            if (!this.Enabled)
                return ControlState.Disabled;

            if (this.Expanded)
                return ControlState.Pressed;

            return ControlState.Normal;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills the whole display area with the same state color the BackColor getter reports,
            // and disposes the brush right after drawing.
            Rectangle rect = this.DisplayRectangle;

            ControlState state = getState();
            Color color = Color.Empty;
            color = currentStyle.GetBackColor(state);
            if (Utils.IsEmptyColor(color))
                color = Utils.GetParentBackColor(this);

            var brush = new SolidBrush(color);

            e.Graphics.FillRectangle(brush, rect);
            if (brush != null)
                brush.Dispose();

            brush = null;
        }

        /// <summary>
        /// Builds two collapsed samples, one showing the designer's description text and one with
        /// an empty hidden description. Expanded is set before DefaultHeight, so each sample keeps
        /// its header height and 150 is applied only on expand.
        /// </summary>
        public static List<Control> GetPreviewControls()
        {
            var result = new List<Control>();

            var c1 = new ExpandablePanel();
            c1.ShowDescription = true;
            c1.Caption = "Collapsed";

            c1.Expanded = false;
            c1.DefaultHeight = 150;

            result.Add(c1);

            var c2 = new ExpandablePanel();
            c2.Caption = "Collapsed";
            c2.ShowDescription = false;
            c2.Description = string.Empty;
            c2.Expanded = false;
            c2.DefaultHeight = 150;

            result.Add(c2);

            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panelControls is added before panelHeader, so the header docks to the top first and the
        /// fill panel takes the remaining area. The caption and description clicks are wired to the
        /// same toggle as the header.
        /// </summary>
        private void InitializeComponent()
        {
            this.lineBorder = new ObroVik.AddIns.AdxControls.LineSeparator();
            this.panelHeader = new ObroVik.AddIns.AdxControls.Panel();
            this.headerLineBorder = new ObroVik.AddIns.AdxControls.LineSeparator();
            this.buttonExpand = new ObroVik.AddIns.AdxControls.Button();
            this.labelCaption = new ObroVik.AddIns.AdxControls.Label();
            this.labelDescription = new ObroVik.AddIns.AdxControls.Label();
            this.panelControls = new ObroVik.AddIns.AdxControls.Panel();
            this.panelHeader.SuspendLayout();
            this.panelControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lineBorder
            // 
            this.lineBorder.Location = new System.Drawing.Point(0, 44);
            this.lineBorder.Name = "lineBorder";
            this.lineBorder.Size = new System.Drawing.Size(350, 1);
            this.lineBorder.TabIndex = 0;
            this.lineBorder.TabStop = false;
            this.lineBorder.UseDefaultStyle = true;
            // 
            // panelHeader
            // 
            this.panelHeader.Controls.Add(this.headerLineBorder);
            this.panelHeader.Controls.Add(this.buttonExpand);
            this.panelHeader.Controls.Add(this.labelCaption);
            this.panelHeader.Controls.Add(this.labelDescription);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.PanelType = ObroVik.AddIns.AdxControls.PanelType.Default;
            this.panelHeader.Size = new System.Drawing.Size(350, 78);
            this.panelHeader.TabIndex = 0;
            this.panelHeader.TabStop = true;
            this.panelHeader.Text = null;
            this.panelHeader.SizeChanged += new System.EventHandler(this.onHeaderSizeChanged);
            this.panelHeader.Click += new System.EventHandler(this.onHeaderClick);
            this.panelHeader.Enter += new System.EventHandler(this.onHeaderFocusEnter);
            this.panelHeader.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.onHeaderKeyDown);
            // 
            // headerLineBorder
            // 
            this.headerLineBorder.Location = new System.Drawing.Point(3, 2);
            this.headerLineBorder.Name = "headerLineBorder";
            this.headerLineBorder.Size = new System.Drawing.Size(350, 1);
            this.headerLineBorder.TabIndex = 1;
            this.headerLineBorder.TabStop = false;
            this.headerLineBorder.UseDefaultStyle = true;
            // 
            // buttonExpand
            // 
            this.buttonExpand.AutoSize = true;
            this.buttonExpand.Badge = -1;
            this.buttonExpand.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.ToolbarButton;
            this.buttonExpand.Image = null;
            this.buttonExpand.Location = new System.Drawing.Point(318, 11);
            this.buttonExpand.Name = "buttonExpand";
            this.buttonExpand.Size = new System.Drawing.Size(24, 24);
            this.buttonExpand.TabIndex = 1;
            this.buttonExpand.TabStop = false;
            this.buttonExpand.Text = null;
            this.buttonExpand.WithArrow = false;
            this.buttonExpand.Click += new System.EventHandler(this.onExpandClicked);
            // 
            // labelCaption
            // 
            this.labelCaption.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.labelCaption.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.labelCaption.Location = new System.Drawing.Point(13, 10);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new System.Drawing.Size(329, 18);
            this.labelCaption.TabIndex = 3;
            this.labelCaption.Text = "Caption";
            this.labelCaption.Click += new System.EventHandler(this.onHeaderClick);
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.labelDescription.LabelType = ObroVik.AddIns.AdxControls.LabelType.Description;
            this.labelDescription.Location = new System.Drawing.Point(13, 29);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(294, 33);
            this.labelDescription.TabIndex = 2;
            this.labelDescription.Text = "Specify the percentage or number of columns to be selected below.";
            this.labelDescription.Click += new System.EventHandler(this.onHeaderClick);
            // 
            // panelControls
            // 
            this.panelControls.BackColor = System.Drawing.Color.Transparent;
            this.panelControls.Controls.Add(this.lineBorder);
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControls.Location = new System.Drawing.Point(0, 78);
            this.panelControls.Name = "panelControls";
            this.panelControls.PanelType = ObroVik.AddIns.AdxControls.PanelType.Default;
            this.panelControls.Size = new System.Drawing.Size(350, 55);
            this.panelControls.TabIndex = 2;
            this.panelControls.Text = null;
            this.panelControls.SizeChanged += new System.EventHandler(this.onControlsPanelSizeChanged);
            // 
            // ExpandablePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelControls);
            this.Controls.Add(this.panelHeader);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "ExpandablePanel";
            this.Size = new System.Drawing.Size(350, 133);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Overrides

        private IContainer components;
        private LineSeparator lineBorder;
        private Panel panelHeader;
        private Button buttonExpand;
        private Label labelCaption;
        private Label labelDescription;
        /// <summary>
        /// Public, unlike the other parts, and also exposed through PanelControls.
        /// </summary>
        public Panel panelControls;
        private LineSeparator headerLineBorder;
    }
}
