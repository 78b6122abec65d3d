using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.AddIns.Styles;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.AdxControls
{
    /// <summary>
    /// Represents info control.
    /// </summary>
    [ComVisible(false)]
    public class InfoTip : UserControl
    {
        private InfoTipType infoTipType;
        private Image superTipImage;
        private Control bindControl;

        /// <summary>
        /// Gets or sets the info tip type.
        /// </summary>
        /// <value>The info tip type.</value>
        [System.ComponentModel.Category("Custom")]
        [System.ComponentModel.Description("Button Type")]
        public InfoTipType InfoTipType
        {
            get
            {
                return this.infoTipType;
            }
            set
            {
                // The type is stored before setAutoSize and rebind are called, because both read
                // it. The size then follows the new sprite, and the checkbox subscription depends
                // on the new type.
                this.infoTipType = value;
                this.setAutoSize();
                // Only the backup-warning type gets this fixed tooltip text. Other types keep
                // whatever tooltip was set earlier.
                if (value == InfoTipType.BackupWarning)
                {
                    Utils.SetTooltip(this, "Please note that you will not be able to undo the changes.");
                }
                // The handlers are re-attached because the CheckedChanged subscription depends on
                // the type. A bound checkbox becomes linked once the type changes to
                // BackupWarning.
                this.rebind();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the super tip image.
        /// </summary>
        /// <value>The super tip image.</value>
        [System.ComponentModel.Category("Custom")]
        [System.ComponentModel.Description("SuperTipImage")]
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public Image SuperTipImage
        {
            get
            {
                return this.superTipImage;
            }
            set
            {
                this.superTipImage = value;
                // A non-null image is attached as the tooltip. Setting null removes the tooltip
                // entirely, including any text set earlier through InfoTipType.
                if (this.superTipImage != null)
                {
                    Utils.SetTooltip(this, this.superTipImage, 60000);
                }
                else
                {
                    Utils.RemoveTooltip(this);
                }
            }
        }

        /// <summary>
        /// Gets or sets the bind control.
        /// </summary>
        /// <value>The bind control.</value>
        [System.ComponentModel.Category("Custom")]
        [System.ComponentModel.Description("BindControl")]
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public Control BindControl
        {
            get
            {
                return this.bindControl;
            }
            set
            {
                // The old control's handlers are detached whenever a control was bound before.
                if (this.bindControl != null)
                {
                    this.bindControl.SizeChanged -= new System.EventHandler(this.onBindControlSizeChanged);
                    this.bindControl.LocationChanged -= new System.EventHandler(this.onBindControlLocationChanged);
                    this.bindControl.VisibleChanged -= new System.EventHandler(this.onBindControlVisibleChanged);
                    // CheckedChanged is detached only under the same condition under which it was
                    // attached: the BackupWarning type and a CheckBox.
                    if (this.InfoTipType == InfoTipType.BackupWarning && this.bindControl is CheckBox)
                    {
                        (this.bindControl as CheckBox).CheckedChanged -= new System.EventHandler(onBindCheckBoxCheckedChanged);
                    }
                }
                this.bindControl = value;
                if (this.bindControl != null)
                {
                    this.bindControl.SizeChanged += new System.EventHandler(this.onBindControlSizeChanged);
                    this.bindControl.LocationChanged += new System.EventHandler(this.onBindControlLocationChanged);
                    this.bindControl.VisibleChanged += new System.EventHandler(this.onBindControlVisibleChanged);
                    // A CheckBox bound under the BackupWarning type hides this icon while it is
                    // checked. See onBindCheckBoxCheckedChanged.
                    if (this.InfoTipType == InfoTipType.BackupWarning && this.bindControl is CheckBox)
                    {
                        (this.bindControl as CheckBox).CheckedChanged += new System.EventHandler(onBindCheckBoxCheckedChanged);
                    }
                }
                // The icon is positioned right away so it does not wait for the bound control's
                // next move or resize. With null, nothing moves.
                this.changeLocationAccordingToBind();
            }
        }

        /// <summary>
        /// When this is false, OnLocationChanged does not re-anchor the icon. It is false only
        /// while changeLocationAccordingToBind is running.
        /// </summary>
        private bool fireLocationChanged = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoTip"/> class.
        /// </summary>
        public InfoTip()
        {
            this.AutoSize = true;
            // The icon cannot take focus and is skipped when tabbing, so it never steals focus
            // from the control it annotates.
            SetStyle(ControlStyles.Selectable, false);
            // All painting is done in OnPaint with double buffering, to avoid flicker when the
            // icon is redrawn over its parent's background.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer |
                ControlStyles.OptimizedDoubleBuffer, true);
            // The icon is repainted on every resize, so the image is redrawn to fit the new
            // bounds.
            this.ResizeRedraw = true;
            this.TabStop = false;
        }

        /// <summary>
        /// Tip and Warning have their own sprites. Every other type, including BackupWarning, uses
        /// the help sprite.
        /// </summary>
        private Image getImage()
        {
            if (this.InfoTipType == InfoTipType.Tip)
            {
                return StyleSet.Instance.Tooltip.InfoTipSprite.Image;
            }
            else if (this.InfoTipType == InfoTipType.Warning)
            {
                return StyleSet.Instance.Tooltip.InfoWarningSprite.Image;
            }
            else
            {
                return StyleSet.Instance.Tooltip.InfoHelpSprite.Image;
            }
        }

        /// <summary>
        /// This recomputes the control's size after the icon type changes, because a different
        /// sprite can have different dimensions. It does nothing when AutoSize is off.
        /// </summary>
        private void setAutoSize()
        {
            if (!this.AutoSize)
            {
                return;
            }
            AutoSizeMode newMode = this.AutoSizeMode;
            // Assigning GrowAndShrink and then restoring the previous mode leaves AutoSizeMode
            // unchanged overall, while the control still goes through a mode change.
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.AutoSizeMode = newMode;
            // The size passed here is ignored when AutoSize is on. The SetBoundsCore override
            // replaces it with the image size, so this call only applies the new image dimensions.
            SetBoundsCore(Left, Top, Width, Height, BoundsSpecified.Size);
        }

        /// <summary>
        /// This returns the pixel size of the image for the current type, or Size.Empty when the
        /// style set supplies no image.
        /// </summary>
        private Size getAutoSize()
        {
            Image image = this.getImage();
            if (image == null)
            {
                return Size.Empty;
            }
            else
            {
                return new Size(image.Width, image.Height);
            }
        }

        /// <summary>
        /// Each handler is removed before it is added again, so repeated calls leave exactly one
        /// subscription per event instead of stacking duplicates. Removing a handler that was never
        /// attached has no effect.
        /// </summary>
        private void rebind()
        {
            if (this.BindControl != null)
            {
                this.BindControl.SizeChanged -= new System.EventHandler(this.onBindControlSizeChanged);
                this.BindControl.LocationChanged -= new System.EventHandler(this.onBindControlLocationChanged);
                this.BindControl.VisibleChanged -= new System.EventHandler(this.onBindControlVisibleChanged);
                // The checkbox link exists only for the BackupWarning type and only when the bound
                // control is a CheckBox.
                if (this.InfoTipType == InfoTipType.BackupWarning && this.bindControl is CheckBox)
                {
                    (this.bindControl as CheckBox).CheckedChanged -= new System.EventHandler(onBindCheckBoxCheckedChanged);
                }               
                this.BindControl.SizeChanged += new System.EventHandler(this.onBindControlSizeChanged);
                this.BindControl.LocationChanged += new System.EventHandler(this.onBindControlLocationChanged);
                this.BindControl.VisibleChanged += new System.EventHandler(this.onBindControlVisibleChanged);
                if (this.InfoTipType == InfoTipType.BackupWarning && this.bindControl is CheckBox)
                {
                    (this.bindControl as CheckBox).CheckedChanged += new System.EventHandler(onBindCheckBoxCheckedChanged);
                }           
            }
        }

        /// <summary>
        /// This places the icon just to the right of the bound control and centres it vertically on
        /// that control. It is re-run whenever the bound control moves, resizes or changes
        /// visibility.
        /// </summary>
        private void changeLocationAccordingToBind()
        {
            if (this.bindControl == null)
            {
                return;
            }
            int y = 0;
            // If the heights are equal, the tops are aligned.
            if (this.bindControl.Height == this.Height)
            {
                y = this.bindControl.Location.Y;
            }
            else if (this.bindControl.Height > this.Height)
            {
                // This handles a bound control taller than the icon. The integer half-difference
                // plus one moves the icon down. For example, a 23-pixel control and a 16-pixel
                // icon give (23 - 16) / 2 = 3, plus 1, so the icon sits 4 pixels below the
                // control's top.
                y = this.bindControl.Location.Y + Convert.ToInt32((this.bindControl.Height - this.Height) / 2) + 1;
            }
            else
            {
                // This handles a bound control shorter than the icon, where the icon is raised by
                // half the difference. For example, a 12-pixel control and a 16-pixel icon give
                // (16 - 12) / 2 = 2, so the icon sits 2 pixels above the control's top.
                y = this.bindControl.Location.Y - Convert.ToInt32((this.Height - this.bindControl.Height) / 2);
            }
            // Setting Location below raises OnLocationChanged, which would call this method again.
            // The flag suppresses that re-entry while this method moves the icon itself.
            this.fireLocationChanged = false;
            int offsetRight = 0;
            int offsetY = 0;
            // A label gets a small gap on its right, scaled with the screen DPI so the spacing
            // stays the same at higher scaling. Other controls are placed flush against their
            // right edge.
            if (this.bindControl is Label)
            {
                offsetRight = DPIUtils.GetSizeFromDpiInt(4);
            }
            this.Location = new Point(this.bindControl.Right + offsetRight, y + offsetY);
            // The flag is restored so that later moves from outside are caught again and snapped
            // back.
            this.fireLocationChanged = true;
        }

        #region Overrided methods

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle newRect = this.DisplayRectangle;
            Color background = Utils.GetParentBackColor(this);
            // A transparent parent colour is replaced with white, so the sprite is always drawn
            // over an opaque fill.
            if (background == Color.Transparent)
            {
                background = Color.White;
            }
            SolidBrush back = new SolidBrush(background);
            // The background is filled first because the sprite may have transparent pixels. The
            // brush is disposed right after the fill.
            e.Graphics.FillRectangle(back, newRect);
            if (back != null)
            {
                back.Dispose();
            }
            back = null;
            Image backImage = this.getImage();
            if (backImage != null)
            {
                // The image is stretched to the display rectangle. With AutoSize on, that
                // rectangle equals the image size, so no scaling happens.
                e.Graphics.DrawImage(backImage, newRect);
            }
        }

        /// <summary>
        /// Retrieves the size of a rectangular area into which a control can be fitted.
        /// </summary>
        /// <param name="proposedSize">The custom-sized area for a control.</param>
        /// <returns>
        /// An ordered pair of type <see cref="T:System.Drawing.Size"/> representing the width and height of a
        /// rectangle.
        /// </returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // The proposed size is ignored. The preferred size is always the sprite size, or
            // Size.Empty when there is no image.
            return this.getAutoSize();
        }

        /// <summary>
        /// This member overrides <see cref="M:System.Windows.Forms.Control.SetBoundsCore(System.Int32,System.Int32,System.Int32,System.Int32,System.Windows.Forms.BoundsSpecified)"/>.
        /// </summary>
        /// <param name="x">The new left property value of the control.</param>
        /// <param name="y">The new top property value of the control.</param>
        /// <param name="width">The new width property value of the control.</param>
        /// <param name="height">The new height property value of the control.</param>
        /// <param name="specified">A bitwise combination of the <see cref="T:System.Windows.Forms.BoundsSpecified"/> values.</param>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // While AutoSize is on, the requested width and height are always overridden by the
            // current sprite size. Callers cannot resize the icon by hand, and a missing image
            // gives 0x0.
            if (this.AutoSize)
            {
                Size size = this.getAutoSize();
                width = size.Width;
                height = size.Height;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.LocationChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            // When the flag is false, the move came from changeLocationAccordingToBind itself, and
            // the method returns here to avoid recursion.
            if (!this.fireLocationChanged)
            {
                return;
            }
            // Any other move of a bound icon, for example by the designer or by layout, is undone
            // by recomputing the position from the bound control.
            if (this.BindControl != null)
            {
                this.changeLocationAccordingToBind();
            }
        }

        /// <summary>
        /// Raises the Click event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Clicking shows the tooltip text at once instead of waiting for the hover delay.
            // Nothing happens when no tooltip is registered for this control.
            Tooltip tooltip = Utils.GetTooltip(this);
            if (tooltip != null)
            {
                string text = tooltip.GetToolTip(this);
                tooltip.Show(text, this);
            }
        }

        #endregion

        #region Binded control event handlers

        /// <summary>
        /// The icon is hidden while the bound checkbox is checked and shown again when it is
        /// unchecked. A sender that is not a CheckBox always makes the icon visible.
        /// </summary>
        private void onBindCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (sender is CheckBox && (sender as CheckBox).Checked)
            {
                this.Visible = false;
            }
            else
            {
                this.Visible = true;
            }
            
        }

        /// <summary>
        /// The position is recomputed on visibility, move and resize changes of the bound control,
        /// so the icon stays next to it.
        /// </summary>
        private void onBindControlVisibleChanged(object sender, System.EventArgs e)
        {
            this.changeLocationAccordingToBind();
        }

        private void onBindControlLocationChanged(object sender, System.EventArgs e)
        {
            this.changeLocationAccordingToBind();
        }

        private void onBindControlSizeChanged(object sender, System.EventArgs e)
        {
            this.changeLocationAccordingToBind();
        }

        #endregion
    }

    #region EventArgs

    /// <summary>
    /// Provides data for the ButtonClick event.
    /// </summary>
    [ComVisible(false)]
    public class ButtonClickEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Gets or sets the index of the TableButton that was clicked.
        /// </summary>
        /// <value>The index of the TableButton that was clicked.</value>
        public int ButtonIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonClickEventArgs"/> class.
        /// </summary>
        public ButtonClickEventArgs()
            : base()
        {
            // Cancel starts false, so the click goes ahead unless a handler cancels it.
            this.Cancel = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonClickEventArgs"/> class.
        /// </summary>
        /// <param name="buttonIndex">Index of the button.</param>
        public ButtonClickEventArgs(int buttonIndex)
            : this()
        {
            ButtonIndex = buttonIndex;
        }
    }

    /// <summary>
    /// Provides data for the TextChanging event.
    /// </summary>
    [ComVisible(false)]
    public class TextChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Gets or sets the old text.
        /// </summary>
        /// <value>The old text.</value>
        public string OldText
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the new text.
        /// </summary>
        /// <value>The new text.</value>
        public string NewText
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextChangingEventArgs"/> class.
        /// </summary>
        public TextChangingEventArgs()
            : base()
        {
            // Cancel starts false, so the text change is applied unless a handler cancels it.
            this.Cancel = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextChangingEventArgs"/> class.
        /// </summary>
        /// <param name="oldText">The old text.</param>
        /// <param name="newText">The new text.</param>
        public TextChangingEventArgs(string oldText, string newText)
            : this()
        {
            OldText = oldText;
            NewText = newText;
        }
    }

    /// <summary>
    /// Provides data for the ValueChanging event.
    /// </summary>
    [ComVisible(false)]
    public class ValueChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        /// <value>The name of the field.</value>
        public string FieldName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the old value.
        /// </summary>
        /// <value>The old value.</value>
        public object OldValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public object NewValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueChangingEventArgs"/> class.
        /// </summary>
        public ValueChangingEventArgs()
            : base()
        {
            this.Cancel = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueChangingEventArgs"/> class.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public ValueChangingEventArgs(object oldValue, object newValue)
            : this()
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueChangingEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public ValueChangingEventArgs(TableNode node, object oldValue, object newValue)
            : this()
        {
            OldValue = oldValue;
            NewValue = newValue;
            Node = node;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueChangingEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="fieldName">Name of the field.</param>
        public ValueChangingEventArgs(TableNode node, object oldValue, object newValue, string fieldName)
            : this()
        {
            OldValue = oldValue;
            NewValue = newValue;
            FieldName = fieldName;
            Node = node;
        }
    }

    /// <summary>
    /// Provides data for the TabChanging event.
    /// </summary>
    [ComVisible(false)]
    public class TabChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Gets or sets the index of the old.
        /// </summary>
        /// <value>The index of the old.</value>
        public int OldIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the index of the new.
        /// </summary>
        /// <value>The index of the new.</value>
        public int NewIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TabChangingEventArgs"/> class.
        /// </summary>
        public TabChangingEventArgs()
            : base()
        {
            this.Cancel = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TabChangingEventArgs"/> class.
        /// </summary>
        /// <param name="oldIndex">Index of the old.</param>
        /// <param name="newIndex">Index of the new.</param>
        public TabChangingEventArgs(int oldIndex, int newIndex)
            : this()
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }
    }

    /// <summary>
    /// Provides data for the TableDrawNode event.
    /// </summary>
    [ComVisible(false)]
    public class TableDrawNodeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public TableColumn Column
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        /// <value>The style.</value>
        public TableRowStyle Style
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public ControlState State
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TableDrawNodeEventArgs"/> is handled.
        /// </summary>
        /// <value><c>true</c> if handled; otherwise, <c>false</c>.</value>
        public bool Handled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the paint args.
        /// </summary>
        /// <value>The paint args.</value>
        public DataGridViewCellPaintingEventArgs PaintArgs
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [draw image].
        /// </summary>
        /// <value><c>true</c> if [draw image]; otherwise, <c>false</c>.</value>
        public bool DrawImage
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableDrawNodeEventArgs"/> class.
        /// </summary>
        public TableDrawNodeEventArgs()
            : base()
        {
            // By default the handler has not drawn the cell, and the image should still be drawn.
            // A handler sets Handled to take over painting.
            this.Handled = false;
            this.DrawImage = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableDrawNodeEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="column">The column.</param>
        /// <param name="style">The style.</param>
        /// <param name="state">The state.</param>
        /// <param name="args">The args.</param>
        public TableDrawNodeEventArgs(TableNode node, TableColumn column, TableRowStyle style, ControlState state,
            DataGridViewCellPaintingEventArgs args)
            : this()
        {
            this.Node = node;
            this.Column = column;
            this.Style = style;
            this.State = state;
            this.PaintArgs = args;
        }
    }

    /// <summary>
    /// Provides data for the TableBeforeEdit, TableAfterEdit and TableClickEdit events.
    /// </summary>
    [ComVisible(false)]
    public class TableEditorEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public TableColumn Column
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the edit control.
        /// </summary>
        /// <value>The edit control.</value>
        public Control EditControl
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableEditorEventArgs"/> class.
        /// </summary>
        public TableEditorEventArgs()
            : base()
        {
            this.Cancel = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableEditorEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="column">The column.</param>
        /// <param name="editControl">The edit control.</param>
        public TableEditorEventArgs(TableNode node, TableColumn column, Control editControl)
            : this()
        {
            this.Node = node;
            this.Column = column;
            this.EditControl = editControl;
        }
    }

    /// <summary>
    /// Provides data for the NodeHeightNeeded event.
    /// </summary>
    [ComVisible(false)]
    public class TableNodeHeightNeededEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableNodeHeightNeededEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="height">The height.</param>
        public TableNodeHeightNeededEventArgs(TableNode node, int height)
            : base()
        {
            // This class has no parameterless constructor. The height passed here is the starting
            // value a handler may replace.
            this.Node = node;
            this.Height = height;
        }
    }

    /// <summary>
    /// Provides data for the TableShowButtons event.
    /// </summary>
    [ComVisible(false)]
    public class TableShowButtonsEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public TableColumn Column
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show buttons.
        /// </summary>
        /// <value><c>true</c> if show; otherwise, <c>false</c>.</value>
        public bool Show
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableShowButtonsEventArgs"/> class.
        /// </summary>
        public TableShowButtonsEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableShowButtonsEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="column">The column.</param>
        /// <param name="show">if set to <c>true</c> [show].</param>
        public TableShowButtonsEventArgs(TableNode node, TableColumn column, bool show)
            : this()
        {
            this.Node = node;
            this.Column = column;
            this.Show = show;
        }
    }

    /// <summary>
    /// Provides data for the TableFocusedNodeChanged event.
    /// </summary>
    [ComVisible(false)]
    public class TableFocusedNodeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the old node.
        /// </summary>
        /// <value>The old node.</value>
        public TableNode OldNode
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes the <see cref="TableFocusedNodeChangedEventArgs"/> class.
        /// </summary>
        public TableFocusedNodeChangedEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableFocusedNodeChangedEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="oldNode">The old node.</param>
        public TableFocusedNodeChangedEventArgs(TableNode node, TableNode oldNode)
            : this()
        {
            this.Node = node;
            this.OldNode = oldNode;
        }
    }

    /// <summary>
    /// Provides data for the TableSelectionChanged event.
    /// </summary>
    [ComVisible(false)]
    public class TableSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the nodes.
        /// </summary>
        /// <value>The nodes.</value>
        public List<TableNode> Nodes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the old nodes.
        /// </summary>
        /// <value>The old nodes.</value>
        public List<TableNode> OldNodes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get
            {
                // Node returns null for a null or empty selection, and otherwise the first node in
                // the list order.
                if (this.Nodes == null)
                {
                    return null;
                }
                if (this.Nodes.Count == 0)
                {
                    return null;
                }
                return Nodes[0];
            }
        }

        /// <summary>
        /// Gets the old node.
        /// </summary>
        /// <value>The old node.</value>
        public TableNode OldNode
        {
            get
            {
                // OldNode follows the same rule for the previous selection: null when the list is
                // null or empty.
                if (this.OldNodes == null)
                {
                    return null;
                }
                if (this.OldNodes.Count == 0)
                {
                    return null;
                }
                return OldNodes[0];
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableSelectionChangedEventArgs"/> class.
        /// </summary>
        public TableSelectionChangedEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableSelectionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <param name="oldNodes">The old nodes.</param>
        public TableSelectionChangedEventArgs(List<TableNode> nodes, List<TableNode> oldNodes)
            : this()
        {
            this.Nodes = nodes;
            this.OldNodes = oldNodes;
        }
    }

    /// <summary>
    /// Provides data for the TableCheckedChanging event.
    /// </summary>
    [ComVisible(false)]
    public class TableCheckedChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Gets or sets the old value.
        /// </summary>
        /// <value>The old value.</value>
        public bool OldValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public bool NewValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public TableColumn Column
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCheckedChangingEventArgs"/> class.
        /// </summary>
        public TableCheckedChangingEventArgs()
            : base()
        {
            // Cancel starts false, so the checked state changes unless a handler cancels it.
            this.Cancel = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCheckedChangingEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="column">The column.</param>
        /// <param name="oldValue">if set to <c>true</c> [old value].</param>
        /// <param name="newValue">if set to <c>true</c> [new value].</param>
        public TableCheckedChangingEventArgs(TableNode node, TableColumn column, bool oldValue, bool newValue)
            : this()
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
            this.Node = node;
            this.Column = column;
        }
    }

    /// <summary>
    /// Provides data for the TableCheckedChanged event.
    /// </summary>
    [ComVisible(false)]
    public class TableCheckedChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public TableColumn Column
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TableCheckedChangedEventArgs"/> is checked.
        /// </summary>
        /// <value><c>true</c> if checked; otherwise, <c>false</c>.</value>
        public bool Checked
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCheckedChangedEventArgs"/> class.
        /// </summary>
        public TableCheckedChangedEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCheckedChangedEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="column">The column.</param>
        /// <param name="checkedValue">if set to <c>true</c> [checked value].</param>
        public TableCheckedChangedEventArgs(TableNode node, TableColumn column, bool checkedValue)
            : this()
        {
            this.Node = node;
            this.Column = column;
            this.Checked = checkedValue;
        }
    }

    /// <summary>
    /// Provides data for the TableExpandedChanged event.
    /// </summary>
    [ComVisible(false)]
    public class TableExpandedChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TableExpandedChangedEventArgs"/> is expanded.
        /// </summary>
        /// <value><c>true</c> if expanded; otherwise, <c>false</c>.</value>
        public bool Expanded
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableExpandedChangedEventArgs"/> class.
        /// </summary>
        public TableExpandedChangedEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableExpandedChangedEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="expandedValue">if set to <c>true</c> [expanded value].</param>
        public TableExpandedChangedEventArgs(TableNode node, bool expandedValue)
            : this()
        {
            this.Node = node;
            this.Expanded = expandedValue;
        }
    }

    /// <summary>
    /// Provides data for the TableValueChanging event.
    /// </summary>
    [ComVisible(false)]
    public class TableValueChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        /// <value>The name of the field.</value>
        public string FieldName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the old value.
        /// </summary>
        /// <value>The old value.</value>
        public object OldValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public object NewValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public TableColumn Column
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableValueChangingEventArgs"/> class.
        /// </summary>
        public TableValueChangingEventArgs()
            : base()
        {
            this.Cancel = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableValueChangingEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="column">The column.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public TableValueChangingEventArgs(TableNode node, TableColumn column, string fieldName, object oldValue,
            object newValue)
            : this()
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
            this.FieldName = fieldName;
            this.Node = node;
            this.Column = column;
        }
    }

    /// <summary>
    /// Provides data for the TableValueChanged event.
    /// </summary>
    [ComVisible(false)]
    public class TableValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        /// <value>The name of the field.</value>
        public string FieldName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the old value.
        /// </summary>
        /// <value>The old value.</value>
        public object OldValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public object NewValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public TableColumn Column
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableValueChangedEventArgs"/> class.
        /// </summary>
        public TableValueChangedEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableValueChangedEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="column">The column.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public TableValueChangedEventArgs(TableNode node, TableColumn column, string fieldName, object oldValue,
            object newValue)
            : this()
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
            this.FieldName = fieldName;
            this.Node = node;
            this.Column = column;
        }
    }

    /// <summary>
    /// Provides data for the TableNodeClick event.
    /// </summary>
    [ComVisible(false)]
    public class TableNodeClickEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public TableColumn Column
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public Point Location
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableNodeClickEventArgs"/> class.
        /// </summary>
        public TableNodeClickEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableNodeClickEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="column">The column.</param>
        /// <param name="location">The location.</param>
        public TableNodeClickEventArgs(TableNode node, TableColumn column, Point location)
            : this()
        {
            this.Node = node;
            this.Column = column;
            this.Location = location;
        }
    }

    /// <summary>
    /// Provides data for the TableNodeButtonClick event.
    /// </summary>
    [ComVisible(false)]
    public class TableNodeButtonClickEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public TableColumn Column
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the button.
        /// </summary>
        /// <value>The button.</value>
        public Button Button
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableNodeButtonClickEventArgs"/> class.
        /// </summary>
        public TableNodeButtonClickEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableNodeButtonClickEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="column">The column.</param>
        /// <param name="button">The button.</param>
        public TableNodeButtonClickEventArgs(TableNode node, TableColumn column, Button button)
            : this()
        {
            this.Node = node;
            this.Column = column;
            this.Button = button;
        }
    }

    /// <summary>
    /// Provides data for the TableNodesDragDrop event.
    /// </summary>
    [ComVisible(false)]
    public class TableNodesDragDropEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Gets or sets the nodes.
        /// </summary>
        /// <value>The nodes.</value>
        public List<TableNode> Nodes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the target node.
        /// </summary>
        /// <value>The target node.</value>
        public TableNode TargetNode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>The position.</value>
        public DragPosition Position
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TableNodesDragDropEventArgs"/> is copy.
        /// </summary>
        /// <value><c>true</c> if copy; otherwise, <c>false</c>.</value>
        public bool Copy
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the first node.
        /// </summary>
        /// <value>The first node.</value>
        public TableNode FirstNode
        {
            get
            {
                // FirstNode returns null for a null or empty list instead of throwing. After the
                // sorting constructor, it is the node with the lowest Index.
                if (this.Nodes == null)
                {
                    return null;
                }
                if (this.Nodes.Count == 0)
                {
                    return null;
                }
                return this.Nodes[0];
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableNodesDragDropEventArgs"/> class.
        /// </summary>
        public TableNodesDragDropEventArgs()
            : base()
        {
            // Copy defaults to false, so a drop is treated as a move unless a handler changes it.
            this.Cancel = false;
            this.Copy = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableNodesDragDropEventArgs"/> class.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <param name="targetNode">The target node.</param>
        /// <param name="position">The position.</param>
        public TableNodesDragDropEventArgs(List<TableNode> nodes, TableNode targetNode, DragPosition position)
            : this()
        {
            // The nodes are copied into a new list and sorted by their Index, so handlers see them
            // in ascending order and the caller's list is not reordered. A null list throws from
            // the List constructor.
            this.Nodes = new List<TableNode>(nodes);
            this.Nodes.Sort(delegate(TableNode node1, TableNode node2)
            {
                // Each node must be non-null. Equal indexes keep no guaranteed order, because
                // List.Sort is not stable.
                return node1.Index.CompareTo(node2.Index);
            });
            this.TargetNode = targetNode;
            this.Position = position;
        }
    }

    /// <summary>
    /// Provides data for the TableNodesDragInto event.
    /// </summary>
    [ComVisible(false)]
    public class TableNodesDragIntoEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets or sets the nodes.
        /// </summary>
        /// <value>The nodes.</value>
        public List<TableNode> Nodes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the target node.
        /// </summary>
        /// <value>The target node.</value>
        public TableNode TargetNode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>The position.</value>
        public DragPosition Position
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether drag & drop operation will be performed using the nodes.
        /// </summary>
        /// <value><c>true</c> if allow; otherwise, <c>false</c>.</value>
        public bool Allow
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TableNodesDragIntoEventArgs"/> is copy.
        /// </summary>
        /// <value><c>true</c> if copy; otherwise, <c>false</c>.</value>
        public bool Copy
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the first node.
        /// </summary>
        /// <value>The first node.</value>
        public TableNode FirstNode
        {
            get
            {
                if (this.Nodes == null)
                {
                    return null;
                }
                if (this.Nodes.Count == 0)
                {
                    return null;
                }
                return this.Nodes[0];
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableNodesDragIntoEventArgs"/> class.
        /// </summary>
        public TableNodesDragIntoEventArgs()
            : base()
        {
            // A drop is refused unless a handler sets Allow to true.
            this.Allow = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableNodesDragIntoEventArgs"/> class.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <param name="targetNode">The target node.</param>
        /// <param name="position">The position.</param>
        public TableNodesDragIntoEventArgs(List<TableNode> nodes, TableNode targetNode, DragPosition position)
            : this()
        {
            // Unlike the drag-drop args, this keeps the caller's list itself, unsorted. Changes
            // made through Nodes are visible to the caller.
            this.Nodes = nodes;
            this.TargetNode = targetNode;
            this.Position = position;
        }
    }

    /// <summary>
    /// Provides data for the TableBeforeShowTooltip event.
    /// </summary>
    [ComVisible(false)]
    public class TableBeforeShowTooltipEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public TableColumn Column
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        /// <value>The tooltip.</value>
        public Tooltip Tooltip
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes the <see cref="TableBeforeShowTooltipEventArgs"/> class.
        /// </summary>
        public TableBeforeShowTooltipEventArgs()
            : base()
        {
            // Cancel starts false. A handler can change Text and Title, or cancel to suppress the
            // tooltip.
            this.Cancel = false;
        }
    }

    #endregion

    #region Auxiliary classes

    /// <summary>
    /// Represents a double-buffered data grid view.
    /// </summary>
    [ComVisible(false)]
    public class DoubleBufferedDataGridView : DataGridView
    {
        /// <summary>
        /// This holds the most recent left press on a data row, or null. OnMouseUp uses it to
        /// replay the press and OnMouseMove uses it to decide on a drag.
        /// </summary>
        internal MouseEventArgs LastLeftMouseDownArgs;
        /// <summary>
        /// This is raised from OnMouseMove when the pointer leaves the drag box with the left
        /// button held and drop is allowed.
        /// </summary>
        internal event System.EventHandler NeedStartDragDrop;

        private Rectangle dragBoxFromMouseDown = Rectangle.Empty;
        /// <summary>
        /// This is the row under the last left press. It stays -1 until a press lands on a row.
        /// </summary>
        private int rowIndexFromMouseDown = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleBufferedDataGridView"/> class.
        /// </summary>
        public DoubleBufferedDataGridView()
            : base()
        {
            // DoubleBuffered is a protected property of Control, so it is set through reflection
            // with NonPublic and Instance flags. This turns on buffered painting for the grid
            // without another subclass layer.
            this.GetType().InvokeMember("DoubleBuffered",
                System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic, null, this, new object[] { true });
        }

        /// <summary>
        /// Raises the <see cref="MouseDown"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"></see> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // HitTest returns a negative row index for headers and empty space. Only a press
                // on a data row can begin a drag.
                rowIndexFromMouseDown = this.HitTest(e.X, e.Y).RowIndex;
                if (rowIndexFromMouseDown >= 0)
                {
                    // Remember the point where the mouse down occurred.
                    // The DragSize indicates the size that the mouse can move
                    // before a drag event should be started.                
                    Size dragSize = SystemInformation.DragSize;

                    // Create a rectangle using the DragSize, with the mouse position being
                    // at the center of the rectangle.
                    dragBoxFromMouseDown = new
                        Rectangle(e.X - Convert.ToInt32(dragSize.Width / 2),
                        e.Y - Convert.ToInt32(dragSize.Height / 2),
                        dragSize.Width, dragSize.Height);

                    // Store events args
                    LastLeftMouseDownArgs = e;
                    // When both drag-and-drop and multi-select are on, the base mouse-down is held
                    // back here and replayed in OnMouseUp. Pressing on a row that is already part
                    // of a multi-row selection therefore does not collapse the selection before a
                    // drag can start.
                    if (this.AllowDrop && this.MultiSelect)
                    {
                        return;
                    }
                }
                else
                {
                    // Reset the rectangle if the mouse is not over a row.
                    dragBoxFromMouseDown = Rectangle.Empty;
                    // The args are cleared so that OnMouseUp and OnMouseMove skip their drag
                    // handling after a press outside the rows.
                    LastLeftMouseDownArgs = null;
                }
            }
            // This runs for right and middle buttons, and for left presses outside a row. It also
            // runs for left presses on a row unless drag and multi-select are both on.
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if ((LastLeftMouseDownArgs != null) && (e.Button == MouseButtons.Left) && 
                (this.AllowDrop && this.MultiSelect))
            {
                // This replays the stored left mouse-down to the base grid, so a plain click
                // without a drag still selects as usual. It runs only when the press happened over
                // a row, because LastLeftMouseDownArgs is null otherwise.
                base.OnMouseDown(LastLeftMouseDownArgs);
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Raises the <see cref="MouseMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"></see> that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // A drag starts only with the left button held, after a press on a row, and once the
            // pointer leaves the drag box. Small jitter during a click stays inside the box and
            // does not start a drag.
            if ((LastLeftMouseDownArgs != null) && (e.Button == MouseButtons.Left) && (!dragBoxFromMouseDown.IsEmpty) &&
                (!this.dragBoxFromMouseDown.Contains(e.X, e.Y)))
            {
                // With no selection or a single selected row, the pressed row becomes the only
                // selection, so the drag carries that row. A multi-row selection is kept as it is
                // and dragged whole.
                if ((this.SelectedRows == null) || ((this.SelectedRows != null) && (this.SelectedRows.Count == 1)))
                {
                    this.ClearSelection();
                    this.Rows[rowIndexFromMouseDown].Selected = true;
                }
                if (this.AllowDrop)
                {
                    // Starting the drag is left to the subscriber of NeedStartDragDrop. This event
                    // fires on every qualifying mouse move, not only once per press.
                    if (NeedStartDragDrop != null)
                    {
                        NeedStartDragDrop(this, System.EventArgs.Empty);
                    }
                }
            }
            base.OnMouseMove(e);
        }

        internal void DoResetMouseEventArgs()
        {
            // This exposes the protected ResetMouseEventArgs to other code in the assembly. That
            // code can use it to restart mouse-enter and hover tracking, for example after a drag
            // ends.
            this.ResetMouseEventArgs();
        }

    }

    /// <summary>
    /// Represents cell with buttons.
    /// </summary>
    [ComVisible(false)]
    public class CellParams
    {
        /// <summary>
        /// Gets or sets the index of the column.
        /// </summary>
        /// <value>The index of the column.</value>
        public int ColumnIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the index of the row.
        /// </summary>
        /// <value>The index of the row.</value>
        public int RowIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public TableColumn Column
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public TableNode Node
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the button.
        /// </summary>
        /// <value>The button.</value>
        public Button Button
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the drag position.
        /// </summary>
        /// <value>The drag position.</value>
        public DragPosition DragPosition
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellParams"/> class.
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        /// <param name="rowIndex">Index of the row.</param>
        public CellParams(int columnIndex, int rowIndex)
            : base()
        {
            this.ColumnIndex = columnIndex;
            this.RowIndex = rowIndex;
            // The button is set to null explicitly, matching cells without a button. DragPosition
            // stays at its default value.
            this.Button = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellParams"/> class.
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="button">The button.</param>
        public CellParams(int columnIndex, int rowIndex, Button button)
            : base()
        {
            this.ColumnIndex = columnIndex;
            this.RowIndex = rowIndex;
            this.Button = button;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellParams"/> class.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="node">The node.</param>
        public CellParams(TableColumn column, TableNode node)
        {
            // This constructor and the next leave ColumnIndex and RowIndex at zero. Instances
            // built from nodes compare on those zeros together with their other fields.
            this.Column = column;
            this.Node = node;
            this.Button = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellParams"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="position">The position.</param>
        public CellParams(TableNode node, DragPosition position)
        {
            // Button and the indexes keep their defaults here.
            this.Node = node;
            this.DragPosition = position;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Two CellParams are equal when the column index, row index, button reference and drag
            // position all match and the nodes are equal. Column is not compared.
            if (obj == null)
            {
                return false;
            }
            if (!(obj is CellParams))
            {
                return false;
            }
            if ((obj as CellParams).ColumnIndex != this.ColumnIndex)
            {
                return false;
            }
            if ((obj as CellParams).RowIndex != this.RowIndex)
            {
                return false;
            }
            // Buttons are compared by reference.
            if ((obj as CellParams).Button != this.Button)
            {
                return false;
            }
            if ((obj as CellParams).DragPosition != this.DragPosition)
            {
                return false;
            }
            // Nodes are checked in both directions, so a null node equals only a null node, and a
            // non-null node must equal the other under both objects' Equals.
            if (this.Node != null && !this.Node.Equals((obj as CellParams).Node))
            {
                return false;
            }
            if ((obj as CellParams).Node != null && !(obj as CellParams).Node.Equals(this.Node))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="Object"/>.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = this.ColumnIndex;
                hash = (hash * 31) + this.RowIndex;
                hash = (hash * 31) + this.DragPosition.GetHashCode();
                return hash;
            }
        }
    }

    #endregion
}
