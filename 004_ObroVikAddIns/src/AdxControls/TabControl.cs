/*
 * Hosts a set of TabPage panels under a row of clickable headers and shows only the active page.
 * Adding, removing or replacing pages runs initTabs, which re-parents every page. setControlsSizes
 * then places each page below the header and inside the borders. ActiveTabIndex is the single path
 * for switching tabs; it is used by mouse clicks, arrow keys and the ActiveTab setter, and raises
 * TabChanging before the switch and TabChanged after it. Header rectangles are recomputed from
 * getTabRects on every paint, hover and click, so page text changes take effect without any cached
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ObroVik.AddIns.Styles;
using System.Threading;
using System.Drawing.Drawing2D;
using ObroVik.AddIns.Common;


namespace ObroVik.AddIns.AdxControls
{
    [ComVisible(false)]
    public class TabControl : Control
    {
        /// <summary>
        /// Set to true just before an arrow key changes the tab, and reset to false at the end of
        /// the ActiveTabIndex setter, so TabChanging and TabChanged handlers can tell a keyboard
        /// switch from a click or code.
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool KeyboardChange = false;




        [Category("Custom")]
        public event EventHandler TabChanged = (a, b) => { };
        /// <summary>
        /// Raised before the index changes; a handler can set Cancel to keep the current tab, or
        /// change NewIndex to redirect the switch.
        /// </summary>
        [Category("Custom")]
        public event TabChangingEventHandler TabChanging;

        private TabStyle tabStyle = new TabStyle(StyleSet.Instance);
        /// <summary>
        /// With TabType.Default the instance's own Style is used; otherwise the shared
        /// StyleSet.Instance style is used, Light for TabType.Light and Tab for any other value.
        /// </summary>
        private TabStyle currentStyle
        {
            get
            {
                if(TabType == TabType.Default)
                    return Style;
                return TabType == TabType.Light
                           ? ObroVik.AddIns.Styles.StyleSet.Instance.LightTab
                           : ObroVik.AddIns.Styles.StyleSet.Instance.Tab;
            }
        }
        private TabHeaderStyle tabHeaderStyle = new TabHeaderStyle(StyleSet.Instance);
        /// <summary>
        /// Chosen the same way as currentStyle: Default uses the instance HeaderStyle, and any
        /// other type uses the shared StyleSet.Instance header style.
        /// </summary>
        private TabHeaderStyle currentHeaderStyle
        {
            get
            {
                if(TabType == TabType.Default)
                    return HeaderStyle;
                return TabType == TabType.Light
                           ? ObroVik.AddIns.Styles.StyleSet.Instance.LightTabHeader
                           : ObroVik.AddIns.Styles.StyleSet.Instance.TabHeader;
            }
        }

        [Category("Custom")]
        [Description("Style")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public TabStyle Style
        {
            get { return tabStyle; }
            set
            {
                tabStyle = value;
                Invalidate();
            }
        }

        [Category("Custom")]
        [Description("Header Style")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public TabHeaderStyle HeaderStyle
        {
            get { return tabHeaderStyle; }
            set
            {
                tabHeaderStyle = value;
                Invalidate();
            }
        }

        [Category("Custom")]
        [Description("Button Type")]
        public TabType TabType
        {
            get { return tabType; }
            set
            {
                tabType = value;
                Invalidate();
            }
        }
        TabType tabType = TabType.Default;

        private ExtendedList<TabPage> tabPages;
        [Category("Custom")]
        [Description("Tabs")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ExtendedList<TabPage> TabPages
        {
            get { return tabPages; }
            // Replacing the whole list re-parents and re-sizes its pages through initTabs.
            set
            {
                tabPages = value;
                Invalidate();
                initTabs();
            }
        }

        /// <summary>
        /// Reads the colour from the current style for the enabled or disabled state. An empty
        /// style colour falls back to the parent's background, so the value set through the setter
        /// is not what the getter returns.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                Color result = currentStyle.GetBackColor(getState());
                if (Utils.IsEmptyColor(result))
                    result = Utils.GetParentBackColor(this);
                return result;
            }
            set { base.BackColor = value; }
        }

        #region tab index
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TabPage ActiveTab
        {
            get
            {
                // Any index outside 0..Count-1, including one set directly through ActiveTabIndex,
                // yields null rather than throwing.
                if (activeTabIndex < 0)
                    return null;
                if (activeTabIndex >= TabPages.Count)
                    return null;
                return TabPages[activeTabIndex];
            }
            set
            {
                if (value == null)
                    ActiveTabIndex = -1;
                ActiveTabIndex = TabPages.IndexOf(value);
            }
        }

        private int activeTabIndex = 0;
        [Category("Custom")]
        public int ActiveTabIndex
        {
            get { return activeTabIndex; }
            set
            {
                // The event args carry the old and requested index; handlers may change NewIndex,
                // and that value is what gets stored.
                var ea = new TabChangingEventArgs(activeTabIndex, value);
                if (TabChanging != null)
                    TabChanging(this, ea);

                if (ea.Cancel)
                    return;

                if (ea.NewIndex != value)
                    value = ea.NewIndex;

                // The index is stored without a range check. With 3 pages, setting 5 stores 5,
                // ActiveTab becomes null, showTab returns early and the previously visible page
                // stays shown.
                activeTabIndex = value;
                Invalidate();
                showTab(ActiveTab);
                if (TabChanged != null)
                    TabChanged(this, EventArgs.Empty);
                KeyboardChange = false;
            }
        }
        #endregion

        #region internal
        public TabControl()
        {
            tabPages = new ExtendedList<TabPage>();
            // These two assignments replace the StyleSet-based instances created by the field
            // initializers with parameterless-constructed styles.
            tabStyle = new TabStyle();
            tabHeaderStyle = new TabHeaderStyle();
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, true);
            ResizeRedraw = true;
            tabPages.ListChanged += onTabsChanged;
            // Returns early here, because visibleChanged is still false until the control first
            // becomes visible.
            setControlsSizes();
        }

        void onTabsChanged(object sender, EventArgs e)
        {
            initTabs();
        }

        ControlState getState()
        {
            if (!Enabled)
                return ControlState.Disabled;
            return ControlState.Normal;
        }

        /// <summary>
        /// Rebuilds the child collection from scratch each time the page list changes. Removed
        /// pages are dropped from Controls, and every remaining page is attached, hooked up and
        /// shown only if it is the active one.
        /// </summary>
        private void initTabs()
        {
            try
            {
                Controls.Clear();
                foreach (TabPage tabPage in tabPages)
                {
                    tabPage.PanelType = PanelType.Default;
                    tabPage.ParentTabControl = this;
                    // Unsubscribing before subscribing keeps exactly one handler per page, even
                    // though initTabs runs on every list change.
                    tabPage.PropertiesChanged -= onTabsPropertyChanged;
                    tabPage.PropertiesChanged += onTabsPropertyChanged;
                    tabPage.Visible = (tabPage == ActiveTab);
                    Controls.Add(tabPage);
                }
            }
            finally
            {
                // Runs in finally so pages still get laid out if attaching one of them throws.
                setControlsSizes();
            }
        }

        [Category("Custom")]
        [Description("Show Header")]
        public bool ShowHeader
        {
            get { return _showHeader; }
            set
            {
                _showHeader = value;
                setControlsSizes();
                Invalidate();
            }
        }
        bool _showHeader = true;

        private bool visibleChanged = false;
        /// <summary>
        /// Places every page in the area left after the header and the left, right and bottom
        /// borders. The guards skip layout until the control has been shown and parented. Example:
        /// 300x300, header height 24, border 1 on left, right and bottom gives location (1, 24) and
        /// size 298x275. With ShowHeader off, the top becomes the border width instead.
        /// </summary>
        private void setControlsSizes()
        {
            {
                if (!visibleChanged)
                    return;
                if (TabPages == null)
                    return;
                if (!Visible)
                    return;
                if (Parent == null)
                    return;
            }

            var state = getState();

            var hh = ShowHeader ? DPIUtils.GetSizeFromDpiInt(currentHeaderStyle.DefaultHeight) : 0;
            var bw = currentStyle.GetBorderWidth(state);
            var paneltop = hh;
            if (!ShowHeader)
                paneltop = bw;

            var panelleft = bw > 0 && currentStyle.Borders.ShowLeftBorder(state) ? bw : 0;
            var panelwidth = Width - panelleft - (bw > 0 && currentStyle.Borders.ShowRightBorder(state) ? bw : 0);
            var panelheight = Height - paneltop - (bw > 0 && currentStyle.Borders.ShowBottomBorder(state) ? bw : 0);
            foreach (var tabPage in TabPages)
            {
                tabPage.Location = new Point(panelleft, paneltop);
                tabPage.Size = new Size(panelwidth, panelheight);
            }
        }

        /// <summary>
        /// Toggles Visible on every page inside one SuspendLayout/ResumeLayout pair, so the hide of
        /// the old page and the show of the new one cause a single layout pass.
        /// </summary>
        private void showTab(TabPage tabPage)
        {
            if (tabPage == null)
                return;
            if (TabPages == null)
                return;
            SuspendLayout();
            try
            {
                foreach (var page in TabPages)
                    page.Visible = (page == tabPage);
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Lays headers out left to right from x = 0, each as wide as its page's GetTabWidth.
        /// Widths 50 and 70 give (0, 0, 50, h) and (50, 0, 70, h). With ShowHeader off, h is 0, so
        /// no point lies inside any rectangle and hover and click hit tests find nothing.
        /// </summary>
        private List<Rectangle> getTabRects()
        {
            var result = new List<Rectangle>();
            if (TabPages == null)
                return result;

            var headerHeight = ShowHeader ? DPIUtils.GetSizeFromDpiInt(currentHeaderStyle.DefaultHeight) : 0;
            var widthscumm = 0;
            foreach (var tabPage in TabPages)
            {
                var rc = new Rectangle(widthscumm, 0, tabPage.GetTabWidth(currentHeaderStyle), headerHeight);
                result.Add(rc);
                widthscumm += rc.Width;
            }
            return result;
        }

        /// <summary>
        /// Page text changes alter header widths, so the whole control is repainted rather than a
        /// single header.
        /// </summary>
        void onTabsPropertyChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        int mouseOverIndex
        {
            get { return _mouseOverIndex; }
            // Only the old and new header rectangles are repainted, not the whole control. The
            // new index comes from the same getTabRects list that OnMouseMove searched; the old
            // one is skipped when pages removed since then leave it out of range.
            set
            {
                if (_mouseOverIndex == value)
                    return;
                var oldIndex = _mouseOverIndex;
                _mouseOverIndex = value;

                var rcs = getTabRects();
                if (oldIndex != -1 && oldIndex < rcs.Count)
                    Invalidate(rcs[oldIndex]);

                if (_mouseOverIndex != -1)
                    Invalidate(rcs[_mouseOverIndex]);
            }
        }
        int _mouseOverIndex = -1;

        /// <summary>
        /// Together with ResizeRedraw, this keeps pages fitted to the new client size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            setControlsSizes();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                // Setting this flag enables setControlsSizes from now on; before the first show it
                // does nothing.
                visibleChanged = true;
                setControlsSizes();
            }
        }

        /// <summary>
        /// Takes the first header rectangle containing the cursor, or -1. The mouseOverIndex setter
        /// then repaints only the headers whose hover state changed.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            var rcs = getTabRects();
            var newMouseOverIndex = -1;
            for (var i = 0; i < rcs.Count; i++)
                if (rcs[i].Contains(e.Location))
                {
                    newMouseOverIndex = i;
                    break;
                }
            mouseOverIndex = newMouseOverIndex;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mouseOverIndex = -1;
        }

        /// <summary>
        /// Arrow keys are handled only while the header is shown and the control itself has focus.
        /// All four arrows are consumed by returning true, but only Right and Left move the tab,
        /// and only within 0..Count-1.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (!ShowHeader)
                return base.ProcessCmdKey(ref msg, keyData);
            if (Focused)
            {
                if (keyData == Keys.Right || keyData == Keys.Left || keyData == Keys.Up || keyData == Keys.Down)
                {
                    KeyboardChange = true;
                    if (keyData == Keys.Right && ActiveTabIndex + 1 < TabPages.Count)
                        ActiveTabIndex = ActiveTabIndex + 1;
                    else if (keyData == Keys.Left && ActiveTabIndex > 0)
                        ActiveTabIndex = ActiveTabIndex - 1;
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The repaint that shows the focus rectangle is deferred by 100 ms on a worker thread.
        /// Losing focus repaints at once.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            invalidateAsync();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            invalidate();
        }

        /// <summary>
        /// Clicks outside every header rectangle, including anywhere on the page area, leave the
        /// active tab unchanged.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var rcs = getTabRects();
            for (var i = 0; i < rcs.Count; i++)
                if (rcs[i].Contains(e.Location))
                {
                    ActiveTabIndex = i;
                    break;
                }
        }

        /// <summary>
        /// Starts a new thread per call. That thread sleeps, then calls invalidate, which marshals
        /// back to the UI thread.
        /// </summary>
        private void invalidateAsync()
        {
            var thread = new Thread(() =>
            {
                Thread.Sleep(100);
                invalidate();
            });
            thread.Start();
        }

        /// <summary>
        /// Re-enters itself through Invoke when called off the UI thread. Any exception, for
        /// example from a control whose handle is already gone, is swallowed.
        /// </summary>
        private void invalidate()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(invalidate));
                    return;
                }
                Invalidate();
            }
            catch (Exception)
            {
            }
        }

        // Drawing
        protected override void OnPaint(PaintEventArgs e)
        {
            // The background fill uses the same empty-colour fallback to the parent as the
            // BackColor getter.
            Rectangle rect = DisplayRectangle;
            var state = getState();

            var color = currentStyle.GetBackColor(state);
            if (Utils.IsEmptyColor(color))
                color = Utils.GetParentBackColor(this);
            var brush = new SolidBrush(color);
            e.Graphics.FillRectangle(brush, rect);
            brush.Dispose();
            brush = null;

            var borderWidth = currentStyle.GetBorderWidth(state);
            var borderColor = currentStyle.GetBorderColor(state);
            var hh = ShowHeader ? DPIUtils.GetSizeFromDpiInt(currentHeaderStyle.DefaultHeight) : 0;
            if (borderWidth > 0 && !Utils.IsEmptyColor(borderColor))
            {
                Pen pen = new Pen(borderColor, borderWidth);
                // The top border is drawn at the bottom of the header strip, not at the control's
                // top edge. The right and bottom lines are pulled in by the border width so they
                // stay inside the rectangle.
                var yy1 = rect.Y + hh - borderWidth;
                var yy2 = rect.Y + rect.Height - borderWidth; ;
                if (currentStyle.Borders.ShowTopBorder(state))
                    e.Graphics.DrawLine(pen, new Point(rect.X, yy1), new Point(rect.X + rect.Width, yy1));
                if (currentStyle.Borders.ShowRightBorder(state))
                    e.Graphics.DrawLine(pen, new Point(rect.X + rect.Width - borderWidth, yy1), new Point(rect.X + rect.Width - borderWidth, yy2));
                if (currentStyle.Borders.ShowBottomBorder(state))
                    e.Graphics.DrawLine(pen, new Point(rect.X, yy2), new Point(rect.X + rect.Width - borderWidth, yy2));
                if (currentStyle.Borders.ShowLeftBorder(state))
                    e.Graphics.DrawLine(pen, new Point(rect.X, yy1), new Point(rect.X, yy2));
            }
            drawTabs(e.Graphics);
        }

        /// <summary>
        /// Headers are painted after the body, so they draw over the body fill in the header area.
        /// </summary>
        private void drawTabs(Graphics g)
        {
            if (!ShowHeader)
                return;
            var rcs = getTabRects();
            for (var i = 0; i < rcs.Count; i++)
            {
                var tabPage = TabPages[i];
                tabPage.DrawHeader(g, rcs[i], getTabState(tabPage), currentHeaderStyle, Focused);
            }
        }

        /// <summary>
        /// Precedence is Disabled, then Pressed for the active tab, then Hover, then Normal, so the
        /// active tab never shows a hover look.
        /// </summary>
        private ControlState getTabState(TabPage tab)
        {
            if (!Enabled)
                return ControlState.Disabled;
            if (ActiveTab == tab)
                return ControlState.Pressed;
            if (TabPages.IndexOf(tab) == mouseOverIndex)
                return ControlState.Hover;
            return ControlState.Normal;
        }

        #region for designer
        /// <summary>
        /// Builds a 300x300 control of the requested type with three pages labelled All, Unread and
        /// Mentions, wrapped in a one-item list.
        /// </summary>
        public static List<Control> GetPreviewConrols(TabType ttype)
        {
            var result = new List<Control>();
            var ttrl = new TabControl();
            ttrl.Size = new Size(300, 300);
            ttrl.TabType = ttype;
            var tp = new TabPage();
            tp.Text = "All";
            var l = new Label();
            l.AutoSize = false;
            l.Text = "Active tab - ALL";
            l.TextAlign = ContentAlignment.MiddleCenter;
            l.Dock = DockStyle.Fill;
            var tbox = new TextBox();
            tbox.Location = new Point(10, 10);
            tp.Controls.Add(l);
            tp.Controls.Add(tbox);
            tbox.BringToFront();

            var tp1 = new TabPage();
            tp1.Text = "Unread";
            var l1 = new Label();
            l1.AutoSize = false;
            l1.TextAlign = ContentAlignment.MiddleCenter;
            l1.Dock = DockStyle.Fill;
            l1.Location = new Point(6, 20);
            l1.Text = "Active tab - UNREAD";
            tp1.Controls.Add(l1);

            var tp2 = new TabPage();
            tp2.Text = "Mentions";
            var l2 = new Label();
            l2.AutoSize = false;
            l2.TextAlign = ContentAlignment.MiddleCenter;
            l2.Dock = DockStyle.Fill;
            l2.Location = new Point(6, 20);
            l2.Text = "Active tab - MENTIONS";
            tp2.Controls.Add(l2);

            ttrl.TabPages.AddRange(new[] { tp, tp1, tp2 });
            result.Add(ttrl);
            return result;
        }

        public static List<Control> GetDefaultPreviewControls()
        {
            return GetPreviewConrols(TabType.Default);
        }

        public static List<Control> GetLightPreviewControls()
        {
            return GetPreviewConrols(TabType.Light);
        }
        #endregion
        #endregion
    }

}
