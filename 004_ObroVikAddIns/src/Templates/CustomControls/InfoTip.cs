/*
 * Shows a small, read-only icon that opens a tooltip and can sit just to the right of another
 * control. Setting TipStyle picks the icon, sizes the control to it and, for BackupWarning, sets
 * up a fixed warning tooltip. Setting SuperTipImage builds an image tooltip. Setting BindControl
 * subscribes to that control's size, location and visibility events so the icon follows it, and
 * for BackupWarning on a check box the icon is hidden while the box is checked. A mouse press
 * records whether the hint is already showing, and the release forces it open only if it was not.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Win;
using DevExpress.Utils;
using DevExpress.XtraEditors;

using DevExpress.XtraTab;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.Templates.CustomControls
{
    public class InfoTip : PictureEdit
    {
        #region PRIVATE FIELDS
        /// <summary>
        /// Overwritten by the constructor, which sets TipStyle to HelpBigOrange through the
        /// property so that the image and size are applied too.
        /// </summary>
        private InfoTipStyle tipStyle = InfoTipStyle.HelpSmallBlue;

        /// <summary>
        /// Both tooltip objects are replaced with new instances on every init call and assigned to
        /// SuperTip, so only the latest pair is in use.
        /// </summary>
        private DevExpress.Utils.SuperToolTip superToolTip = null;
        private DevExpress.Utils.ToolTipItem toolTipItem = null;

        /// <summary>
        /// Captured on mouse down and read on mouse up; a click opens the hint only when it was
        /// closed at press time.
        /// </summary>
        private bool hintVisible = false;

        private Image superTipImage = null;

        private Control bindControl = null;
        #endregion

        public InfoTip()
            : base()
        {
            // Together with TabStop and AllowFocused, this keeps the icon out of focus and tab
            // order, so clicking it does not move focus away from the user's input control.
            base.SetStyle(ControlStyles.Selectable, false);
            this.TabStop = false;
            this.Cursor = Cursors.Default;

            this.Properties.AllowFocused = false;
            this.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Properties.Appearance.Options.UseBackColor = true;
            this.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.Properties.ReadOnly = true;
            this.Properties.ShowMenu = false;
            this.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;
            this.Properties.ShowZoomSubMenu = DefaultBoolean.False;

            this.Properties.AllowScrollOnMouseWheel = DefaultBoolean.False;
            this.Properties.AllowScrollViaMouseDrag = false;
            this.Properties.AllowZoomOnMouseWheel = DefaultBoolean.False;

            // Runs applyStyle, which sets EditValue to the icon and Size to the icon's size.
            this.TipStyle = InfoTipStyle.HelpBigOrange;

            // Both handlers are needed: the press records the hint state before the click can
            // change it, and the release acts on it.
            this.MouseUp += onMouseUpControlCaptionToolTip;
            this.MouseDown += onMouseDownControlCaptionToolTip;
        }

        #region PUBLIC PROPERTIES

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Style")]
        [Category("Custom")]
        public InfoTipStyle TipStyle
        {
            get
            {
                return tipStyle;
            }
            set
            {
                tipStyle = value;
                this.applyStyle();
            }
        }

        [Description("SuperTipImage")]
        [Category("Custom")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image SuperTipImage
        {
            set
            {
                // The field is set before initTooltipController runs because that method reads the
                // image back through this property.
                superTipImage = value;

                this.initTooltipController();
            }
            get
            {
                return superTipImage;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(null)]
        [Category("Custom")]
        [Description("BindControl")]
        public Control BindControl
        {
            set
            {
                // Detaching before reassigning stops the old control from still moving or hiding
                // this icon.
                if (bindControl != null)
                {
                    bindControl.SizeChanged -= onBindControlSizeChanged;
                    bindControl.LocationChanged -= onBindControlLocationChanged;

                    bindControl.VisibleChanged -= onBindControlVisibleChanged;
                    // The old control's handlers are removed whenever a control was bound before,
                    // and CheckedChanged only if the style is still BackupWarning then.
                    if (TipStyle == InfoTipStyle.BackupWarning)
                    {
                        if (bindControl is CheckBox)
                            (bindControl as CheckBox).CheckedChanged -= onBindCheckBoxCheckedChanged;
                        else if (bindControl is CheckEdit)
                            (bindControl as CheckEdit).CheckedChanged -= onBindCheckBoxCheckedChanged;
                    }
                }

                // Setting the same control again takes the detach-then-attach path, so handlers
                // are re-registered without being doubled.
                bindControl = value;

                if (bindControl != null)
                {
                    bindControl.SizeChanged += onBindControlSizeChanged;
                    bindControl.LocationChanged += onBindControlLocationChanged;

                    bindControl.VisibleChanged += onBindControlVisibleChanged;
                    if (TipStyle == InfoTipStyle.BackupWarning)
                    {
                        if (bindControl is CheckBox)
                            (bindControl as CheckBox).CheckedChanged += onBindCheckBoxCheckedChanged;
                        else if (bindControl is CheckEdit)
                            (bindControl as CheckEdit).CheckedChanged += onBindCheckBoxCheckedChanged;
                    }
                }

                // Positions immediately, so a newly bound control does not need to raise an event
                // first.
                changeLocationAccordingToBind();
            }
            get
            {
                return bindControl;
            }
        }

        private void onBindCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // The icon is visible only while the bound check box is unchecked; a sender that is
            // neither type also makes it visible.
            if (sender is CheckBox && (sender as CheckBox).Checked ||
                sender is CheckEdit && (sender as CheckEdit).Checked)
                this.Visible = false;
            else
                this.Visible = true;
        }

        /// <summary>
        /// Only repositions; hiding the bound control does not hide the icon.
        /// </summary>
        private void onBindControlVisibleChanged(object sender, EventArgs e)
        {
            changeLocationAccordingToBind();
        }

        private void onBindControlLocationChanged(object sender, EventArgs e)
        {
            changeLocationAccordingToBind();
        }

        private void onBindControlSizeChanged(object sender, EventArgs e)
        {
            changeLocationAccordingToBind();
        }

        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Hidden from designer serialization, so the cursor the constructor sets is not written
        /// into form designer code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Cursor Cursor
        {
            get { return base.Cursor; }
            set { base.Cursor = value; }
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// HelpSmallBlueLabel and any unlisted value both fall back to the HelpSmallBlue image; the
        /// style still matters elsewhere for label offsets.
        /// </summary>
        private Image getTipStyleImage()
        {
            if (tipStyle == InfoTipStyle.HelpBigOrange)
                return DPIImages.HelpBig;
            else if (tipStyle == InfoTipStyle.HelpSmallOrange)
                return DPIImages.HelpSmall;
            else if (tipStyle == InfoTipStyle.TipSmallGray)
                return DPIImages.TipSmallGray;
            else if (tipStyle == InfoTipStyle.HelpSmallBlue)
                return DPIImages.HelpSmallBlue;
            else if (tipStyle == InfoTipStyle.BackupWarning)
                return DPIImages.BackupWarning;

            else if (tipStyle == InfoTipStyle.HelpSmallBlueLabel)
                return DPIImages.HelpSmallBlue;

            return DPIImages.HelpSmallBlue;
        }

        private void applyStyle()
        {
            Image im = getTipStyleImage();

            // Size is set before EditValue; OnSizeChanged would force this same size anyway.
            Size = im.Size;

            this.EditValue = im;
            this.Invalidate();

            if (TipStyle == InfoTipStyle.BackupWarning)
            {
                // Rebinding to the same control adds the CheckedChanged handler now that the style
                // is BackupWarning. A handler that was never attached is removed as a no-op, so it
                // is not added twice.
                if (BindControl != null)
                    BindControl = BindControl;

                initTooltipControllerWarning();
            }
        }

        /// <summary>
        /// Pins the control to its icon's size: any resize by a layout or the designer is undone.
        /// The nested SizeChanged finds the size already equal, so it does not recurse.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            Image im = getTipStyleImage();

            Size = im.Size;
        }

        private void initTooltipController()
        {
            // DefaultController is a shared static instance. The delays and styles set here apply
            // to every control that uses it, and whichever init method ran last decides them.
            base.ToolTipController = DevExpress.Utils.ToolTipController.DefaultController;

            // Int32.MaxValue milliseconds keeps the image tooltip open until the pointer leaves.
            base.ToolTipController.AutoPopDelay = Int32.MaxValue;
            base.ToolTipController.InitialDelay = 100;
            base.ToolTipController.ReshowDelay = 1;
            base.ToolTipController.ToolTipStyle = ToolTipStyle.WindowsXP;
            base.ToolTipController.ToolTipType = ToolTipType.SuperTip;

            this.superToolTip = new DevExpress.Utils.SuperToolTip();
            this.toolTipItem = new DevExpress.Utils.ToolTipItem();

            // A null SuperTipImage yields a tooltip item with no image and no text.
            this.toolTipItem.Appearance.Image = SuperTipImage;
            this.toolTipItem.Appearance.Options.UseImage = true;
            this.toolTipItem.Image = SuperTipImage;

            this.toolTipItem.Appearance.Font = new System.Drawing.Font("Segoe UI", (float)9.0F, System.Drawing.FontStyle.Regular);

            this.superToolTip.Items.Add(this.toolTipItem);
            this.SuperTip = this.superToolTip;
        }

        private void initTooltipControllerWarning()
        {
            base.ToolTipController = DevExpress.Utils.ToolTipController.DefaultController;

            // The warning tooltip closes after 10 seconds and opens after half a second, unlike
            // the image tooltip.
            base.ToolTipController.AutoPopDelay = 10000;
            base.ToolTipController.InitialDelay = 500;
            base.ToolTipController.ReshowDelay = 200;
            base.ToolTipController.ToolTipStyle = ToolTipStyle.WindowsXP;
            base.ToolTipController.ToolTipType = ToolTipType.SuperTip;

            this.superToolTip = new DevExpress.Utils.SuperToolTip();
            this.toolTipItem = new DevExpress.Utils.ToolTipItem();

            this.toolTipItem.Text = ObroVik.AddIns.Templates.Localization.ui.BackupCheckBoxTooltip;

            this.toolTipItem.Appearance.Font = new System.Drawing.Font("Segoe UI", (float)9.0F, System.Drawing.FontStyle.Regular);

            this.superToolTip.Items.Add(this.toolTipItem);
            this.SuperTip = this.superToolTip;
        }

        /// <summary>
        /// Coordinates come from bindControl's Location and Right, so the result lines up only when
        /// this icon shares the bound control's parent.
        /// </summary>
        private void changeLocationAccordingToBind()
        {
            if (bindControl == null)
                return;

            int offsetY = 0;
            // Centers the icon vertically on the bound control. Example: bound Y=10, height 24,
            // icon height 16 gives 10 + 8/2 + 1 = 15. Bound height 12 gives 10 - 4/2 = 8. Integer
            // division truncates before Convert.ToInt32 sees the value.
            if (bindControl.Height == this.Height)
                offsetY = bindControl.Location.Y;
            else if (bindControl.Height > this.Height)
                offsetY = bindControl.Location.Y + Convert.ToInt32((bindControl.Height - this.Height) / 2) + 1;
            else
                offsetY = bindControl.Location.Y - Convert.ToInt32((this.Height - bindControl.Height) / 2);

            int offsetXOpt = 0;
            int offsetYOpt = 0;

            // Labels get a DPI-scaled 4-unit horizontal gap. They also get a 1-unit downward nudge
            // unless the style is HelpSmallBlueLabel.
            if (bindControl is LabelControl || bindControl is Label)
            {
                offsetXOpt = DPIUtils.GetSizeFromDpiInt(4);
                if (!(TipStyle == InfoTipStyle.HelpSmallBlueLabel))
                    offsetYOpt = DPIUtils.GetSizeFromDpiInt(1);                
            }

            this.Location = new Point(bindControl.Right + offsetXOpt, offsetY + offsetYOpt);
        }

        private bool isHintVisible(ToolTipController controller)
        {
            // Reporting a null controller as visible makes the mouse-up handler skip forcing a
            // hint.
            if (controller == null) return true;

            // The tool window is read from the non-public field "toolWindow" by reflection, since
            // visibility is judged from that window's state.
            FieldInfo field = typeof(ToolTipController).GetField("toolWindow", BindingFlags.NonPublic | BindingFlags.Instance);
            ToolTipControllerBaseWindow window = field.GetValue(controller) as ToolTipControllerBaseWindow;
            return window != null && !window.IsDisposed && window.Visible;
        }

        private void onMouseDownControlCaptionToolTip(object sender, MouseEventArgs e)
        {
            this.hintVisible = this.isHintVisible(this.ToolTipController);
        }

        private void onMouseUpControlCaptionToolTip(object sender, MouseEventArgs e)
        {
            if (this.ToolTipController != null && !this.hintVisible)
            {
                // The active object info is cast to ToolTipControlInfo so that ImmediateToolTip
                // can skip the initial delay. ForcedShow then makes ShowHint display it on click
                // without waiting for hover.
                ToolTipControlInfo eachRow = (ToolTipControlInfo)this.ToolTipController.ActiveObjectInfo;
                eachRow.ImmediateToolTip = true;
                this.ToolTipController.ActiveObjectInfo.ForcedShow = DefaultBoolean.True;
                this.ToolTipController.ShowHint(eachRow);
            }
        }
        #endregion
    }
}
