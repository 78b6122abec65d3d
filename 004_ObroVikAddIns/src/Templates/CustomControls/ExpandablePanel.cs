/*
 * A collapsible section with a header strip on top (caption, optional description, expand button)
 * and a content panel filling the rest. Clicking the header, either label or the button, or
 * pressing Space or Enter while the header has focus, flips Expanded and raises ExpandedChanged.
 * Setting Expanded in code runs setExpanded but does not raise the event. setExpanded swaps the
 * button image, resizes the control to either the header height or the DPI-scaled DefaultHeight,
 * recolours it and moves the bottom line into whichever panel is visible. The size handlers keep
 * both lines full width and the button right-aligned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AddinExpress.MSO;
using System.Diagnostics;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.Templates.CustomControls
{
    public partial class ExpandablePanel : UserControl
    {
        /// <summary>
        /// Gap between the expand button and the right edge, in unscaled units. onHeaderSizeChanged
        /// scales it with DPIUtils.GetSizeFromDpiInt.
        /// </summary>
        int defaultRightIndent = 12;

        /// <summary>
        /// Starts with an empty handler, so raising the event works even with no subscribers.
        /// </summary>
        public event EventHandler ExpandedChanged = (a, b) => { };

        Color backExpanded = Color.FromArgb(250, 250, 250);
        Color backCollapsed = Color.FromArgb(255, 255, 255);

        Color fontColorExpanded = Color.FromArgb(69, 130, 191);
        Color fontColorCollapsed = Color.FromArgb(0, 0, 0);

        /// <summary>
        /// Header heights: 42 without the description, 78 with it (the designer's header height).
        /// setHeaderSize picks one of them.
        /// </summary>
        int defaultCollapsedHeight = 42;
        int fullCollapsedHeight = 78;

        bool showDescription = false;
        /// <summary>
        /// The constructor does not apply this initial true. The designer layout stays until
        /// Expanded or ShowDescription is assigned.
        /// </summary>
        bool expanded = true;
        bool _headerLineVisible = false;
        bool _bottomLineVisible = true;
        /// <summary>
        /// Height of the expanded control in unscaled units. It is scaled through
        /// DPIUtils.GetSizeFromDpiInt whenever it is applied.
        /// </summary>
        int defaultHeight = 0;

        public ExpandablePanel()
        {
            InitializeComponent();
            // Moves the header line from the designer's (3, 2) to the exact top-left corner.
            headerLineBorder.Location = new Point(0, 0);
            headerLineBorder.Visible = HeaderLineVisible;
            lineBorder.Visible = BottomLineVisible;
            // On screens 768 pixels tall or less, the header with a description shrinks to 66. The
            // check is skipped when there is no current add-in module or its window handle is
            // still zero.
            if (ADXAddinModule.CurrentInstance != null && ADXAddinModule.CurrentInstance.NativeWindowHandle != IntPtr.Zero)
                if (DPIUtils.GetScreenHeight(ADXAddinModule.CurrentInstance.NativeWindowHandle) <= 768)
                {
                    fullCollapsedHeight = 66;
                }
        }

        [Category("Custom"), Description("BackExpanded")]
        [DefaultValue(typeof(Color), "250, 250, 250")]
        public Color BackExpanded { get { return backExpanded; } set { backExpanded = value; } }

        [Category("Custom"), Description("FontColorExpanded")]
        [DefaultValue(typeof(Color), "69, 130, 191")]
        public Color FontColorExpanded { get { return fontColorExpanded; } set { fontColorExpanded = value; } }

        [Category("Custom"), Description("BackCollapsed")]
        [DefaultValue(typeof(Color), "255, 255, 255")]
        public Color BackCollapsed { get { return backCollapsed; } set { backCollapsed = value; } }

        [Category("Custom"), Description("FontColorCollapsed")]
        [DefaultValue(typeof(Color), "0, 0, 0")]
        public Color FontColorCollapsed { get { return fontColorCollapsed; } set { fontColorCollapsed = value; } }

        [Category("Custom"), Description("Caption")]
        public string Caption { get { return labelCaption.Text; } set { labelCaption.Text = value; } }

        [Category("Custom"), Description("Description")]
        public string Description { get { return labelDescription.Text; } set { labelDescription.Text = value; } }

        /// <summary>
        /// Besides showing or hiding the label, this recomputes the header height, which also
        /// reapplies the expanded or collapsed layout.
        /// </summary>
        [Category("Custom"), Description("Show description")]
        public bool ShowDescription { get { return showDescription; } set { showDescription = value; labelDescription.Visible = value; setHeaderSize(); } }

        [Category("Custom"), Description("Expanded")]
        public bool Expanded { get { return expanded; } set { expanded = value; setExpanded(); } }

        [Category("Custom"), Description("HeaderLineVisible")]
        [DefaultValue(false)]
        public bool HeaderLineVisible { get { return _headerLineVisible; } set { Trace.WriteLine("@@@ SET HeaderLineVisible " + value.ToString()); _headerLineVisible = value; headerLineBorder.Visible = _headerLineVisible; } }

        [Category("Custom"), Description("BottomLineVisible")]
        [DefaultValue(true)]
        public bool BottomLineVisible { get { return _bottomLineVisible; } set { _bottomLineVisible = value; lineBorder.Visible = _bottomLineVisible; } }

        /// <summary>
        /// The new height is applied at once only while expanded. When collapsed, it takes effect
        /// on the next expand.
        /// </summary>
        [Category("Custom"), Description("Default height")]
        public int DefaultHeight { get { return defaultHeight; } set { defaultHeight = value; if (Expanded) this.Height = DPIUtils.GetSizeFromDpiInt(defaultHeight); } }

        /// <summary>
        /// Content serialization makes the designer save the controls placed inside the content
        /// panel.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public System.Windows.Forms.Panel PanelControls { get { return panelControls; } set { panelControls = value; } }

        void setHeaderSize()
        {
            // Example: with a description on a 768-pixel screen, the header becomes 66 pixels
            // tall; without one it stays 42.
            panelHeader.Height = showDescription ? fullCollapsedHeight : defaultCollapsedHeight;
            setExpanded();
        }

        void setExpanded()
        {
            // Suspending layout batches the size, visibility and parent changes below into one
            // layout pass.
            SuspendLayout();
            if (expanded)
            {
                buttonExpand.Image = DPIImages.GroupCloseButton;
                buttonExpand.Height = buttonExpand.Image.Height; buttonExpand.Width = buttonExpand.Image.Width;
                // Centres the button vertically. For example, a 42-pixel header and a 20-pixel
                // button give a Y of (42 - 20) / 2 = 11.
                buttonExpand.Location = new Point(buttonExpand.Left, (panelHeader.Height - buttonExpand.Height) / 2);
                // The header is docked to the top, so the content panel fills whatever height
                // remains below it.
                this.Height = DPIUtils.GetSizeFromDpiInt(defaultHeight);
                panelControls.Visible = true;
                this.BackColor = backExpanded;
                panelControls.BackColor = backExpanded;
                panelHeader.BackColor = backExpanded;
                labelCaption.ForeColor = fontColorExpanded;
                // The bottom line moves into the content panel because, when collapsed, that panel
                // is hidden and the line has to live in the header instead.
                lineBorder.Parent = panelControls;
                lineBorder.Location = new Point(0, panelControls.Height - 1);
            }
            else
            {
                buttonExpand.Image = DPIImages.GroupOpenButton;
                buttonExpand.Height = buttonExpand.Image.Height; buttonExpand.Width = buttonExpand.Image.Width;
                buttonExpand.Location = new Point(buttonExpand.Left, (panelHeader.Height - buttonExpand.Height) / 2);
                // Collapsed, the control is exactly as tall as its header.
                this.Height = panelHeader.Height;
                panelControls.Visible = false;
                this.BackColor = backCollapsed;
                panelControls.BackColor = backCollapsed;
                panelHeader.BackColor = backCollapsed;
                labelCaption.ForeColor = fontColorCollapsed;
                lineBorder.Parent = panelHeader;
                lineBorder.Location = new Point(0, panelHeader.Height - 1);
            };
            // Keeps the line drawn above any sibling in its new parent.
            lineBorder.BringToFront();
            ResumeLayout();
        }

        void onExpandClicked(object sender, EventArgs e)
        {
            // Goes through the property so setExpanded runs before subscribers are notified.
            Expanded = !Expanded;
            if (ExpandedChanged != null) ExpandedChanged(this, new EventArgs());
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

        }

        private void onHeaderSizeChanged(object sender, EventArgs e)
        {
            headerLineBorder.Width = this.Width;
            lineBorder.Width = this.Width;
            // Only a collapsed panel keeps the bottom line in the header, so only then does it
            // follow the header's height.
            if (!Expanded) lineBorder.Location = new Point(0, panelHeader.Height - 1);
            // Right-aligns the button. At 96 DPI, a width of 350, an indent of 12 and a 20-pixel
            // button give an X of 318.
            buttonExpand.Location = new Point(this.Width - DPIUtils.GetSizeFromDpiInt(defaultRightIndent) - buttonExpand.Width, buttonExpand.Location.Y);
        }

        private void onControlsPanelSizeChanged(object sender, EventArgs e)
        {
            lineBorder.Width = this.Width;
            // An expanded panel keeps the bottom line on the last row of the content panel.
            if (Expanded) lineBorder.Location = new Point(0, panelControls.Height - 1);
        }

        /// <summary>
        /// The caption and description labels also use this handler, so a click anywhere on the
        /// header toggles the panel.
        /// </summary>
        private void onHeaderClick(object sender, EventArgs e)
        {
            onExpandClicked(sender, e);
        }

        private void onHeaderFocusEnter(object sender, EventArgs e)
        {
            // Repaints the button so onButtonExpandPaint adds or removes the focus rectangle.
            buttonExpand.Invalidate();
        }

        private void onHeaderFocusLeave(object sender, EventArgs e)
        {
            buttonExpand.Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Passes focus to the header, which is the tab stop that handles keys and drives the
            // focus rectangle.
            panelHeader.Focus();
        }

        private void onButtonExpandPaint(object sender, PaintEventArgs e)
        {
            if (panelHeader.Focused)
            {
                // Draws the focus cue over the button's clip area while the header owns focus.
                ControlPaint.DrawFocusRectangle(e.Graphics, e.ClipRectangle);
            }
        }

        private void onHeaderKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Catching the key in PreviewKeyDown lets Space and Enter toggle the panel the same
            // way a click does.
            if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return)
            {
                Expanded = !Expanded;
                if (ExpandedChanged != null) ExpandedChanged(this, new EventArgs());
            };
        }
    }
}
