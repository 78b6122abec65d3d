/*
 * Lays out an add-in task pane as a scrollable main area, with a header on top and a content panel
 * below, above a fixed bottom bar. It keeps the scroll range and an optional action button in step
 * with the content. The content height comes from walking innerPanel for its lowest visible child,
 * descending into nested panels and user controls, and is then offered to ContentHeightNeeded
 * handlers, which may replace it. UpdateAutoScrollSize turns that height into
 * mainPanel.AutoScrollMinSize and then repositions the action button. The button stays in its
 * default parent while the content fits and moves into the bottom panel once it would not.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.AddIns.AdxControls;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Templates.Localization;
using Button = ObroVik.AddIns.AdxControls.Button;
using Panel = ObroVik.AddIns.AdxControls.Panel;

namespace ObroVik.AddIns.Templates
{
    /// <summary>
    /// TaskPane Template Control
    /// </summary>
    [ComVisible(false)]
    public partial class TaskPaneTemplate : UserControl
    {
        #region Events

        /// <summary>
        /// Occurs when height is needed for the action button location update
        /// </summary>
        [Category(@"Custom")]
        public event HeightNeededEventHandler ContentHeightNeeded;

        #endregion

        #region Properties

        /// <summary>
        /// Kept here as well as in bottomPanel so the getter can answer without asking the bottom
        /// panel.
        /// </summary>
        private AdxThreadInfoProperties threadInfoProperties;

        /// <summary>
        /// Properties of the Add-in Windows Thread associated with the Ribbon
        /// </summary>
        public AdxThreadInfoProperties ThreadInfoProperties
        {
            get
            {
                return threadInfoProperties;
            }
            set
            {
                threadInfoProperties = value;
                // Forwarded so the bottom panel gets the same object that this control holds.
                bottomPanel.ThreadInfoProperties = value;
            }
        }

        /// <summary>
        /// Indicates whether the template control engine will control visibility of the AutoScrollBars
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [Category("Custom")]
        public bool UseAutoScroll
        {
            get => useAutoScroll;

            set
            {
                // The flag is what UpdateAutoScrollSize checks. Setting it to false also stops
                // scrolling at once and clears any minimum size already applied. Setting it to
                // true only sets the flag and leaves mainPanel.AutoScroll as it is.
                useAutoScroll = value;
                if (!useAutoScroll)
                {
                    mainPanel.AutoScroll = false;
                    mainPanel.AutoScrollMinSize = Size.Empty;
                }
            }
        }

        private bool useAutoScroll = true;

        /// <summary>
        /// Specifies the panel to host controls
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel InnerPanel
        {
            get
            {
                return innerPanel;
            }
            set
            {
                // Only the field is replaced; the new panel is not added to mainPanel here. The
                // height calculations read innerPanel, so they will measure whatever object is
                // assigned.
                innerPanel = value;
            }
        }

        /// <summary>
        /// Indicates the panel to add the header controls
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel HeaderPanel
        {
            get
            {
                return headerPanel;
            }
            set
            {
                headerPanel = value;
            }
        }

        /// <summary>
        /// Specifies the bottom panel to add the controls
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BottomPanel BottomPanel
        {
            get
            {
                return bottomPanel;
            }
            set
            {
                bottomPanel = value;
            }
        }

        /// <summary>
        /// Sets the height of the header panel
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int HeaderPanelHeight
        {
            // Reads and writes go through HeaderPanel, so they follow any panel assigned to that
            // property.
            get { return HeaderPanel.Height; }
            set
            {
                HeaderPanel.Height = value;
                // Runs the header resize handler directly, so lineBorder is laid out again even
                // when the height is unchanged and no SizeChanged event fires.
                onHeaderPanel_SizeChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Indicates whether or not to show the Header panel in the task pane
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowHeaderPanel
        {
            // Control.Visible reports effective visibility, so this reads false while the whole
            // pane is hidden, even if the header itself is set visible.
            get => headerPanel.Visible;

            set => headerPanel.Visible = value;
        }

        /// <summary>
        /// Indicates wheter or not to show the Bar menu
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowBarMenu
        {
            // This and the following Show* properties hold no state of their own; they read and
            // write the matching bottomPanel property.
            get => bottomPanel.ShowBarMenu;

            set => bottomPanel.ShowBarMenu = value;
        }

        /// <summary>
        /// Indicates wheter or not to show the Logo button
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowLogoButton
        {
            get => bottomPanel.ShowLogoButton;

            set => bottomPanel.ShowLogoButton = value;
        }

        /// <summary>
        /// Indicates wheter or not to show the Options button
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowOptionsButton
        {
            get => bottomPanel.ShowOptionsButton;

            set => bottomPanel.ShowOptionsButton = value;
        }

        /// <summary>
        /// Indicates wheter or not to show the Support button
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowSupportButton
        {
            get => bottomPanel.ShowSupportButton;

            set => bottomPanel.ShowSupportButton = value;
        }

        /// <summary>
        /// Indicates wheter or not to show the About button
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowAboutButton
        {
            get => bottomPanel.ShowAboutButton;

            set => bottomPanel.ShowAboutButton = value;
        }

        /// <summary>
        /// Indicates wheter or not to show the Help button
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowHelpButton
        {
            get => bottomPanel.ShowHelpButton;

            set => bottomPanel.ShowHelpButton = value;
        }

        /// <summary>
        /// Indicates wheter or not to show the Activate button
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowActivateButton
        {
            get => bottomPanel.ShowActivateButton;

            set => bottomPanel.ShowActivateButton = value;
        }

        /// <summary>
        /// Indicates wheter or not to show the Notice button
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowNoticeButton
        {
            get => bottomPanel.ShowNoticeButton;

            set => bottomPanel.ShowNoticeButton = value;
        }

        private static int _minContentWidth = 300;
        private static bool _minContentWidthInitialized = false;
        /// <summary>
        /// Scaled once, on first read, from 300 through DPIUtils.GetSizeFromDpiInt, and cached.
        /// Because the fields are static, every instance shares the first scaled value.
        /// </summary>
        private static int minContentWidth
        {
            get {
                if (_minContentWidthInitialized)
                    return _minContentWidth;
                _minContentWidth = DPIUtils.GetSizeFromDpiInt(_minContentWidth);
                _minContentWidthInitialized = true;
                return _minContentWidth;
            }
        }

        /// <summary>
        /// Get actual width of the content area
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ContentWidth
        {
            get
            {
                // Returns the larger of mainPanel's client width and the scaled minimum: with a
                // minimum of 300, a 250-wide client gives 300 and a 340-wide one gives 340.
                if (mainPanel.ClientRectangle.Width < minContentWidth)
                {
                    return minContentWidth;
                }

                return mainPanel.ClientRectangle.Width;
            }
        }

        /// <summary>
        /// Action button
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Button ActionButton
        {
            get
            {
                return actionButton;
            }
            set
            {
                // The outgoing button is only hidden, not removed from whichever parent it sits
                // in.
                if (actionButton != null) 
                {
                    actionButton.Visible = false;
                }

                actionButton = value;

                if (actionButton != null) 
                {
                    actionButton.Visible = true;
                    // The new button's current parent becomes its default home and overwrites any
                    // ActionButtonParent set earlier, so ActionButtonParent must be assigned after
                    // ActionButton.
                    actionButtonParent = actionButton.Parent;
                }

                // With a null button this returns at once; the previous button stays hidden.
                updateActionButtonLocation();
            }
        }

        private Button actionButton;

        /// <summary>
        /// Parent for the action button by default
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control ActionButtonParent
        {
            get => actionButtonParent;
            set
            {
                actionButtonParent = value;

                // Repositions at once, so the button moves into the new parent if the content
                // still fits.
                updateActionButtonLocation();
            }
        }

        private Control actionButtonParent;

        /// <summary>
        /// Control before the action button
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control ControlBeforeActionButton
        {
            get => controlBeforeActionButton;
            set
            {
                controlBeforeActionButton = value;

                // The button is placed relative to this control and adds its own height to the
                // space needed.
                updateActionButtonLocation();
            }
        }

        private Control controlBeforeActionButton;

        #endregion

        public bool showLogoSeparationLine = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public TaskPaneTemplate() =>
            InitializeComponent();

        /// <summary>
        /// Returns the bottom of the lowest visible descendant, expressed in the coordinates of
        /// panel's parent, by adding each level's Top. For example, a panel at Top 10 holding a
        /// panel at Top 20 whose last label ends at 30 gives 10 + (20 + 30) = 60.
        /// </summary>
        private int getContentSizeFromPanel(Control panel, bool forActionButton)
        {
            var result = panel.Top;
            var controlToCheck = getLastControl(panel, forActionButton);
            if (controlToCheck != null)
            {
                if (controlToCheck is System.Windows.Forms.Panel || controlToCheck is UserControl)
                {
                    return result + getContentSizeFromPanel(controlToCheck, forActionButton);
                }
                else
                {
                    // A plain control ends the descent; its Bottom is relative to panel, so adding
                    // panel.Top converts it.
                    return result + controlToCheck.Bottom;
                }
            }
            else
            {
                // No controls visible on the panel
                return panel.Bottom;
            }
        }

        /// <summary>
        /// The result is measured from innerPanel's top and excludes the header. It returns 0,
        /// without raising the event, when innerPanel has no qualifying child.
        /// </summary>
        private int getContentHeight(bool forActionButton)
        {
            var result = 0;
            var controlToCheck = getLastControl(innerPanel, forActionButton);
            if (controlToCheck != null)
            {
                // Calculate size
                int dialogControlsHeight = 0;
                if (controlToCheck is System.Windows.Forms.Panel || controlToCheck is UserControl)
                {
                    // The container's own Top is included by getContentSizeFromPanel, so the value
                    // stays relative to innerPanel.
                    dialogControlsHeight = getContentSizeFromPanel(controlToCheck, forActionButton);
                }
                else
                {
                    dialogControlsHeight = controlToCheck.Bottom;
                }

                var eventArgs = new HeightNeededEventArgs(dialogControlsHeight);
                // Raised on every measurement, including once from UpdateAutoScrollSize
                // (forActionButton false) and once more from updateActionButtonLocation (true).
                // Handlers may therefore see two different starting heights per update.
                if (ContentHeightNeeded != null)
                {
                    ContentHeightNeeded(this, eventArgs);
                }

                // Whatever Height a handler leaves behind is used unchanged, so it may raise or
                // lower the measured value.
                result += eventArgs.Height;
            }

            return result;
        }

        /// <summary>
        /// Update auto scroll size before showing it
        /// </summary>
        public void UpdateAutoScrollSize()
        {
            if (!UseAutoScroll)
            {
                return;
            }

            // Passing false leaves out empty containers and containers that hold only the action
            // button, so the button itself does not stretch the scroll range.
            var visibleControlsHeight = getContentHeight(false);

            if (HeaderPanel.Visible)
            {
                visibleControlsHeight += headerPanel.Height;
            }

            // The literal must match the AutoScrollMargin set in the designer. For example,
            // content ending at 500 under a visible 71-pixel header gives 500 + 71 - 12 = 559.
            visibleControlsHeight -= 12; // AutoScrollMargin.Height


            // Only the height changes; any minimum width already set is kept.
            mainPanel.AutoScrollMinSize = new Size(mainPanel.AutoScrollMinSize.Width, visibleControlsHeight);

            // Runs after the scroll size is updated, because a change in content height can decide
            // where the button belongs.
            updateActionButtonLocation();
        }


        private void updateActionButtonLocation()
        {
            if (ActionButton == null)
            {
                return;
            }

            // Layout is skipped while the pane is hidden; OnVisibleChanged runs the update again
            // once it is shown.
            if (!Visible)
            {
                return;
            }

            // The button height is added only when it will sit below ControlBeforeActionButton.
            // For example, with a 636-pixel pane, a 44-pixel bottom bar and a 71-pixel header, the
            // visible height is 521. Content of 480 plus a 30-pixel button then moves the button
            // once 510 + ActionButtonMoveHeight reaches 521.
            bool moveInParent = false;
            // Calculate height by all controls
            var heightNeeded = getContentHeight(true) + DPIUtils.ActionButtonMoveHeight + (ControlBeforeActionButton == null ? 0 : ActionButton.Height);
            // Calculate visible height without the bottom panel
            var visibleHeight = Height - BottomPanel.Height - (HeaderPanel.Visible ? HeaderPanel.Height : 0);

            // Read before any re-parenting, so focus can be given back after the button changes
            // parent.
            var needFocus = ActionButton.Focused;

            // Move action button to the bottom
            if (heightNeeded >= visibleHeight)
            {
                moveInParent = true;
            }

            if (moveInParent)
            {
                if (ActionButton.Parent != bottomPanel)
                {
                    // Adding the button to bottomPanel's Controls takes it out of its previous
                    // parent.
                    bottomPanel.Controls.Add(ActionButton);
                }

                // Align top to the center
                ActionButton.Location = new Point(
                    bottomPanel.Width - ActionButton.Width - DPIUtils.DefaultPanelRightIndent,
                    Convert.ToInt32((bottomPanel.Height - ActionButton.Height) / 2) +
                    (bottomPanel.Padding.Top - bottomPanel.Padding.Bottom));
            }
            else
            {
                if (ActionButton.Parent != actionButtonParent)
                {
                    actionButtonParent.Controls.Add(ActionButton);
                }

                var topLocation = 0;
                if (ControlBeforeActionButton != null)
                {
                    // Next to a checkbox whose text matches the localized backup label (ignoring
                    // case), the button is centred on the checkbox's row. Any other control has
                    // the button placed below it, after PanelActionButtonIndent.
                    if ((ControlBeforeActionButton is System.Windows.Forms.CheckBox) &&
                        !String.IsNullOrEmpty(ControlBeforeActionButton.Text) &&
                        (ControlBeforeActionButton.Text.ToLower() == ui.CheckBoxBackup.ToLower()))
                    {
                        topLocation = ControlBeforeActionButton.Top + Convert.ToInt32(ControlBeforeActionButton.Height / 2) -
                                      Convert.ToInt32(ActionButton.Height / 2);
                    }
                    else
                    {
                        topLocation = ControlBeforeActionButton.Bottom + DPIUtils.PanelActionButtonIndent;
                    }

                }
                else
                {
                    topLocation += DPIUtils.PanelActionButtonIndent;
                }

                // The X position uses ContentWidth, so on a narrow pane it is still computed from
                // the scaled minimum width.
                ActionButton.Location = new Point(ContentWidth - DPIUtils.DefaultPanelRightIndent - ActionButton.Width,
                                                  topLocation);
                // Raised in z-order so sibling controls that overlap it do not draw over it.
                ActionButton.BringToFront();
            }

            if (needFocus)
            {
                ActionButton.Focus();
            }
        }

        #region Handlers

        private void onHeaderPanel_SizeChanged(object sender, EventArgs e)
        {
            // Pins the separator inside the bottom panel at (0, 1); its width is taken from the
            // Left it had before the move.
            lineBorder.Width = bottomPanel.Width - lineBorder.Left;
            lineBorder.Location = new Point(0, 1);
        }

        private void on_SizeChanged(object sender, EventArgs e)
        {
            // The separator spans the full pane, then the scroll range and button position are
            // recomputed because the visible height has changed.
            lineBorder.Width = Width;
            UpdateAutoScrollSize();
        }

        private void onControl_SizeChanged(object sender, EventArgs e)
        {
            // These three handlers recompute the scroll range and button position when a control
            // they are attached to changes size, visibility or position.
            UpdateAutoScrollSize();
        }

        private void onControl_VisibleChanged(object sender, EventArgs e)
        {
            UpdateAutoScrollSize();
        }

        private void onControl_LocationChanged(object sender, EventArgs e)
        {
            UpdateAutoScrollSize();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // The base call comes first so VisibleChanged subscribers are notified before the
            // layout work.
            base.OnVisibleChanged(e);

            if (Visible)
                UpdateAutoScrollSize();
        }

        #endregion

        /// <summary>
        /// returns last inner child control
        /// </summary>
        /// <param name="baseControl"></param>
        private Control getLastControl(Control baseControl, bool forActionButton)
        {
            // Picks the visible child with the greatest Bottom, skipping the action button. On a
            // tie the later child in Controls order wins, because the comparison uses >=.
            Control lastControl = null;
            foreach (Control control in baseControl.Controls)
            {
                // With forActionButton true, every visible child counts. Otherwise a Panel or
                // UserControl counts only if it has children and is not a container whose single
                // child is the action button.
                if (control.Visible && control != ActionButton &&
                    (forActionButton || !(control is System.Windows.Forms.Panel || control is UserControl) || (control.Controls != null && control.Controls.Count != 0 && (control.Controls.Count != 1 || control.Controls[0] != actionButton))))
                {
                    if (lastControl == null)
                    {
                        lastControl = control;
                    }
                    else
                    {
                        if (control.Bottom >= lastControl.Bottom)
                        {
                            lastControl = control;
                        }
                    }
                }
            }

            return lastControl;
        }

        #region Custom EventArgs and EventHandlers

        /// <summary>
        /// EventArgs with the ability to set Dialog height
        /// </summary>
        [ComVisible(false)]
        public class HeightNeededEventArgs : EventArgs
        {
            /// <summary>
            /// Height of the controls in the panel in pixels
            /// </summary>
            public int Height { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="height">Height by default</param>
            public HeightNeededEventArgs(int height)
            {
                // The initial value is the measured bottom of the content; ContentHeightNeeded
                // handlers may overwrite it before getContentHeight reads it back.
                Height = height;
            }
        }

        /// <summary>
        /// EventHandler with the ability to set Dialog height
        /// </summary>
        [ComVisible(false)]
        public delegate void HeightNeededEventHandler(object sender, HeightNeededEventArgs e);

        #endregion
    }
}
