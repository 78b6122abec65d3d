/*
 * Hosts a virtual-mode DataGridView (innerView) and paints every header and cell itself to show a
 * tree of TableNode rows across TableColumn columns. getNodeAtIndex, getRowIndex and
 * getVisibleRowsCount flatten the node tree into visible row indexes, and reloadNodes resizes the
 * grid to that count whenever nodes, columns or expansion change. Mouse handlers on the grid store
 * hover and pressed cells in CellParams fields whose setters repaint the affected rows; mouse-up
 * hands off to headerClicked or rowClicked, which toggle checks, expansion, sorting, buttons and
 * editors. A group of raise* flags, set through BeginLoadNodes/EndLoadNodes, holds back reloads
 * and events during batch changes. Editors, tooltips, drag-and-drop reordering and a static
 * preview builder sit on top of this core.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Styles;

namespace ObroVik.AddIns.AdxControls
{
    [ComVisible(false)]
    public class Table : Control
    {
        #region Style
        /// <summary>
        /// These initializers bind the three styles to StyleSet.Instance, but the constructor
        /// replaces all three with instances built from null arguments, so these objects never
        /// reach drawing code.
        /// </summary>
        private TableStyle tableStyle = new TableStyle(StyleSet.Instance, null);
        private TableHeaderStyle tableHeaderStyle = new TableHeaderStyle(StyleSet.Instance, null);
        private TableRowStyle tableRowStyle = new TableRowStyle(StyleSet.Instance, null);
        /// <summary>
        /// Style
        /// </summary>
        [Category("Custom")]
        [Description("Style")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public TableStyle Style
        {
            get
            {
                return tableStyle;
            }
            set
            {
                // The assigned style is drawn only while UseDefaultStyle is false; otherwise
                // currentStyle ignores it. Invalidate() without the child flag repaints only this
                // control's own surface, which OnPaint fills with the background and border.
                this.tableStyle = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Header style
        /// </summary>
        [Category("Custom")]
        [Description("Style Header")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public TableHeaderStyle StyleHeader
        {
            get
            {
                return tableHeaderStyle;
            }
            set
            {
                // Used for header drawing and header height only while UseDefaultStyle is false;
                // initControls reads the header height from whichever header style is current.
                this.tableHeaderStyle = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Row style
        /// </summary>
        [Category("Custom")]
        [Description("Style Row")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public TableRowStyle StyleRow
        {
            get
            {
                return tableRowStyle;
            }
            set
            {
                // Used for row height, indents, paddings and colors only while UseDefaultStyle is
                // false; a row style passed to BeforeDrawNode is a copy of the current one, so
                // handlers cannot change this object through the event.
                this.tableRowStyle = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Specifies whether the default or the previously initialized style is used
        /// </summary>
        [Category("Custom")]
        [Description("Use default style")]
        public bool UseDefaultStyle
        {
            get
            {
                return this.useDefaultStyle;
            }
            set
            {
                // Toggling this swaps every style lookup at once, through currentStyle,
                // currentHeaderStyle and currentRowStyle. That includes sizes, such as the border
                // inset, header height and row height, which are read again only at the next
                // initControls, reloadNodes or row height query.
                this.useDefaultStyle = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Defaults to true, so a new Table draws with the shared StyleSet.Instance styles until a
        /// caller opts out.
        /// </summary>
        private bool useDefaultStyle = true;

        /// <summary>
        /// All painting and sizing code reads styles through this property and its two siblings,
        /// never through the fields directly. That is why UseDefaultStyle alone decides which style
        /// set is in effect.
        /// </summary>
        private TableStyle currentStyle
        {
            get
            {
                if (this.UseDefaultStyle)
                {
                    return StyleSet.Instance.Table;
                }
                return this.Style;
            }
        }

        private TableHeaderStyle currentHeaderStyle
        {
            get
            {
                if (this.UseDefaultStyle)
                {
                    return StyleSet.Instance.TableHeader;
                }
                return this.StyleHeader;
            }
        }

        private TableRowStyle currentRowStyle
        {
            get
            {
                if (this.UseDefaultStyle)
                {
                    return StyleSet.Instance.TableRow;
                }
                return this.StyleRow;
            }
        }
        #endregion Style

        #region Dra&Drop
        [Category("Custom")]
        [DefaultValue(false)]
        [Description("Enable drag drop")]
        public bool EnableDragDrop
        {
            get
            {
                return this.enableDragDrop;
            }
            // The flag is copied onto innerView.AllowDrop because drops land on the inner grid,
            // not on this control. The null check covers a grid that does not exist yet, and
            // initControls copies the flag again once the grid is created.
            set
            {
                this.enableDragDrop = value;
                if (this.innerView != null)
                {
                    this.innerView.AllowDrop = value;
                }
            }
        }

        bool enableDragDrop = false;
        #endregion Drag&Drop

        #region Border
        [Category("Custom")]
        [DefaultValue(true)]
        [Description("Show border")]
        public bool ShowBorder
        {
            get
            {
                return this.showBorder;
            }
            set
            {
                // The border is painted only in OnPaint. setControlsSizes still insets the grid by
                // the style border width whatever this flag is set to, so hiding the border leaves
                // that strip filled with the background color.
                if (this.showBorder == value)
                    return;
                this.showBorder = value;
                this.Invalidate();
            }
        }


        private bool showBorder = true;

        #endregion Border

        #region Tooltips
        [Category("Custom")]
        [DefaultValue(false)]
        [Description("Show tooltips")]
        public bool ShowTooltips
        {
            get
            {
                return this.showTooltips;
            }
            // Read only when a hover occurs, in tryShowTooltip, and when the mouse leaves, so
            // changing it needs no repaint.
            set
            {
                if (this.showTooltips == value)
                    return;

                this.showTooltips = value;
            }
        }

        bool showTooltips = false;

        /// <summary>
        /// Tooltip object that is currently shown. It is created by onTooltipTimer and set to null
        /// whenever showTooltip switches to different text, so each new text gets a new instance.
        /// </summary>
        private Tooltip cellTooltip;
        /// <summary>
        /// One shared 500 ms delay timer, created on first use in showTooltip and stopped by each
        /// of its own ticks, so it behaves as a one-shot timer.
        /// </summary>
        private System.Windows.Forms.Timer cellTooltipTimer;
        /// <summary>
        /// Text that is waiting to be shown or already shown. showTooltip compares it with new text
        /// so the tooltip is not rebuilt while the mouse stays over the same text.
        /// </summary>
        private string cellTooltipText;
        /// <summary>
        /// Node and column of the last cell that had a tooltip. They are handed to
        /// BeforeShowTooltip handlers and are not cleared when the tooltip hides.
        /// </summary>
        private TableNode cellTooltipNode;
        private TableColumn cellTooltipNodeColumn;
        /// <summary>
        /// Position in innerView client coordinates where the pending tooltip is shown, already
        /// moved away from the cursor by showTooltip.
        /// </summary>
        private Point cellTooltipPoint = Point.Empty;

        /// <summary>
        /// Runs on each hover forwarded from the grid. It converts the screen cursor position into
        /// grid coordinates, hit-tests the cell and asks the node for that column's tooltip. A
        /// miss, a header hit or empty text hides any current tooltip, and any exception is
        /// swallowed so a hover can never break the control.
        /// </summary>
        private void tryShowTooltip()
        {
            if (!ShowTooltips)
                return;
            try
            {
                // Control.MousePosition is in screen coordinates; PointToClient maps it into
                // innerView's space, which both HitTest and the later tooltip Show call expect.
                Point currentMousePoint = this.innerView.PointToClient(Control.MousePosition);
                CellParams foundParams = this.HitTest(currentMousePoint);
                if (foundParams.Node == null || foundParams.Column == null)
                {
                    showTooltip(null, currentMousePoint);
                    return;
                }
                string tooltip = foundParams.Node.GetTooltip(foundParams.Column);
                if (string.IsNullOrEmpty(tooltip))
                {
                    showTooltip(null, currentMousePoint);
                    return;
                }
                // The target is stored before showTooltip runs, so onTooltipTimer can pass this
                // node and column to BeforeShowTooltip when the delay ends.
                this.cellTooltipNode = foundParams.Node;
                this.cellTooltipNodeColumn = foundParams.Column;
                showTooltip(tooltip, currentMousePoint);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows text after a delay, or hides the tooltip when text is null or empty. A tooltip
        /// already visible with the same non-empty text is left alone. Any other change stops the
        /// timer, hides the tooltip and drops the Tooltip object. The same-text check only applies
        /// once a tooltip exists: while the timer is still pending, a repeated call with the same
        /// text starts the timer again.
        /// </summary>
        private void showTooltip(string text, Point point)
        {
            if (cellTooltip != null)
            {
                if (!string.IsNullOrEmpty(cellTooltipText) && cellTooltipText == text)
                    return;
                if (cellTooltipTimer != null && cellTooltipTimer.Enabled)
                    cellTooltipTimer.Stop();
                cellTooltip.Hide(this.innerView);
                cellTooltip = null;
            }

            cellTooltipText = text;
            // The tooltip is placed 10 px right and 20 px below the cursor so it does not sit
            // under it; for example, a hover at (100, 40) shows the tooltip at (110, 60).
            point.X += 10;
            point.Y += 20;
            cellTooltipPoint = point;
            // An empty text ends here after the hide above, so the timer never starts and nothing
            // appears.
            if (string.IsNullOrEmpty(cellTooltipText))
                return;

            if (cellTooltipTimer == null)
            {
                cellTooltipTimer = new System.Windows.Forms.Timer();
                cellTooltipTimer.Interval = 500;
                cellTooltipTimer.Tick += onTooltipTimer;
            }
            cellTooltipTimer.Start();
        }

        /// <summary>
        /// Fires once per delay: it stops the timer first, then builds the Tooltip on first use
        /// with ShowAlways set and 1 ms delays so Show displays it at once. The title is reset each
        /// time so a title set by an earlier BeforeShowTooltip handler does not carry over.
        /// </summary>
        void onTooltipTimer(object sender, EventArgs e)
        {
            cellTooltipTimer.Stop();
            if (string.IsNullOrEmpty(cellTooltipText))
                return;

            if (cellTooltip == null)
            {
                cellTooltip = new Tooltip();
                cellTooltip.ShowAlways = true;
                cellTooltip.InitialDelay = 1;
                cellTooltip.ReshowDelay = 1;
            }
            cellTooltip.ToolTipTitle = null;
            // Handlers can cancel the tooltip or supply a title. args.Text is filled in but not
            // read back, so the shown text is always cellTooltipText.
            if (BeforeShowTooltip != null)
            {
                TableBeforeShowTooltipEventArgs args = new TableBeforeShowTooltipEventArgs();
                args.Node = cellTooltipNode;
                args.Column = cellTooltipNodeColumn;
                args.Tooltip = cellTooltip;
                args.Text = cellTooltipText;
                args.Title = null;

                BeforeShowTooltip(this, args);

                if (args.Cancel)
                    return;
                if (!string.IsNullOrEmpty(args.Title))
                    cellTooltip.ToolTipTitle = args.Title;
            }
            cellTooltip.Show(cellTooltipText, this.innerView, cellTooltipPoint);
        }
        #endregion Tooltips

        #region ShowCheckboxes

        [Category("Custom")]
        [DefaultValue(false)]
        [Description("Show checkboxes")]
        public bool ShowCheckboxes
        {
            get
            {
                return this.showCheckboxes;
            }
            set
            {
                // Checkboxes live in the first visible column and change its layout, so the setter
                // rebuilds all grid columns and reloads rows through reloadColumns.
                if (this.showCheckboxes == value)
                    return;
                this.showCheckboxes = value;
                this.reloadColumns();
            }
        }

        private bool showCheckboxes = false;
        #endregion ShowCheckboxes

        #region ShowHeaderCheckBox

        [Category("Custom")]
        [DefaultValue(true)]
        [Description("Show header check box")]
        public bool ShowHeaderCheckBox
        {
            get
            {
                return this.showHeaderCheckBox;
            }
            set
            {
                // There is no equality guard here, so every assignment, even of the same value,
                // rebuilds the columns and reloads all rows.
                this.showHeaderCheckBox = value;
                this.reloadColumns();
            }
        }

        private bool showHeaderCheckBox = true;
        #endregion ShowHeaderCheckBox

        #region HeaderChecked

        [Category("Custom")]
        [DefaultValue(false)]
        [Description("Header check box checked")]
        public bool HeaderChecked
        {
            // Boolean view of the header checkbox. It is kept in step with HeaderCheckState: false
            // maps to Unchecked, and true maps to Checked or Indeterminate.
            get
            {
                return this.headerChecked;
            }
            set
            {
                if (this.headerChecked == value)
                    return;

                // The changing event is raised only for changes made directly here. It is skipped
                // when raiseAutoCheck is false (while UpdateHaderCheckBoxState copies node state
                // into the header) and when raiseReloadNodes is false (during a BeginLoadNodes
                // batch). A handler may cancel or substitute a new value.
                if (this.raiseAutoCheck && HeaderCheckedChanging != null && this.raiseReloadNodes)
                {
                    TableCheckedChangingEventArgs args = new TableCheckedChangingEventArgs(null, null, headerChecked, value);
                    args.Cancel = false;                    
                    HeaderCheckedChanging(this, args);
                    if (args.Cancel)
                        return;
                    // After a substitution the setter does not test again for equality, so the
                    // steps below run with the substituted value. For example, if a handler
                    // returns the current value, all nodes are still checked or unchecked to match
                    // it.
                    if (value != args.NewValue)
                        value = args.NewValue;
                }

                this.headerChecked = value;
                // Copies the new boolean into the tri-state property. While headerChecked stays
                // true, an Indeterminate state is left as it is.
                updateHeaderCheckStateProperty();
                // Pushes the header state down to every node, but not while raiseAutoCheck is
                // false. Without that guard, UpdateHaderCheckBoxState setting HeaderCheckState
                // would re-enter here and check or uncheck all nodes to match a header value that
                // was only derived from them.
                if (AutoUpdateHeaderCheckbox && this.raiseAutoCheck)
                {
                    if (value)
                        CheckAllNodes();
                    else
                        UncheckAllNodes();                    
                }
                this.InvalidateHeader();

                if (this.raiseAutoCheck && HeaderCheckedChanged != null && this.raiseReloadNodes)
                {
                    // The changed event reports headerChecked, which is the final stored value,
                    // including any value substituted by a changing handler.
                    HeaderCheckedChanged(this, new TableCheckedChangedEventArgs(null, null, headerChecked));
                }
            }
        }

        private bool headerChecked;

        /// <summary>
        /// Tri-state view of the header checkbox, as drawn by drawHeader. Setting it can re-enter
        /// the HeaderChecked setter. That inner call finds _headerCheckState already updated, so
        /// updateHeaderCheckStateProperty changes nothing and the recursion stops after one level.
        /// </summary>
        [Category("Custom")]
        public CheckState HeaderCheckState
        {
            get
            {
                return _headerCheckState;
            }
            set
            {
                if (_headerCheckState == value)
                    return;

                CheckState prevState = _headerCheckState;
                _headerCheckState = value;
                // Keeps the boolean in step with the new state. For example, going from Unchecked
                // to Indeterminate sets HeaderChecked to true, and with raiseAutoCheck true that
                // checks every node.
                if (headerChecked && _headerCheckState == CheckState.Unchecked)
                {
                    HeaderChecked = false;
                }
                else if (!headerChecked && _headerCheckState != CheckState.Unchecked)
                {
                    HeaderChecked = true;
                }
                // Only a move between Checked and Indeterminate needs an explicit repaint here;
                // any change to or from Unchecked passes through the HeaderChecked setter, which
                // already repaints the header.
                if (_headerCheckState == CheckState.Indeterminate && prevState == CheckState.Checked ||
                    _headerCheckState == CheckState.Checked && prevState == CheckState.Indeterminate)
                {
                    this.InvalidateHeader();
                }
            }
        }
        private CheckState _headerCheckState = CheckState.Unchecked;
        /// <summary>
        /// Makes the tri-state agree with headerChecked while keeping an existing Indeterminate
        /// state when headerChecked is true.
        /// </summary>
        private void updateHeaderCheckStateProperty()
        {
            if (headerChecked && HeaderCheckState == CheckState.Unchecked)
                HeaderCheckState = CheckState.Checked;
            else if (!headerChecked && HeaderCheckState != CheckState.Unchecked)
                HeaderCheckState = CheckState.Unchecked;
        }

        #endregion HeaderChecked

        #region AutoUpdateHeaderCheckbox

        /// <summary>
        /// Controls both directions of header syncing: header to nodes in the HeaderChecked setter,
        /// and nodes to header in UpdateHaderCheckBoxState.
        /// </summary>
        [Category("Custom")]
        [DefaultValue(true)]
        [Description("Auto update header checkbox")]
        public bool AutoUpdateHeaderCheckbox
        {
            get
            {
                return this.autoHeaderCheckbox;
            }
            set
            {
                if (this.autoHeaderCheckbox == value)
                    return;

                this.autoHeaderCheckbox = value;
                this.reloadColumns();
            }
        }

        private bool autoHeaderCheckbox = true;
        #endregion AutoUpdateHeaderCheckbox

        #region ShowButtonsForAllStates

        /// <summary>
        /// Read by drawNode each time a cell is painted; when false, column buttons appear only on
        /// rows in the Hover or Pressed state. Changing it does not repaint.
        /// </summary>
        [Category("Custom")]
        [DefaultValue(false)]
        [Description("Show buttons for all states")]
        public bool ShowButtonsForAllStates
        {
            get
            {
                return this.showButtonsForAllStates;
            }
            set
            {
                if (this.showButtonsForAllStates == value)
                    return;

                this.showButtonsForAllStates = value;
            }
        }

        private bool showButtonsForAllStates = false;
        #endregion ShowButtonsForAllStates

        #region CheckNodeOnSpaceKey

        [Category("Custom")]
        [DefaultValue(true)]
        [Description("Check node on space key")]
        public bool CheckNodeOnSpaceKey
        {
            // Checked in ProcessCmdKey, which toggles the focused node's check on Space only while
            // ShowCheckboxes is also true.
            get
            {
                return checkNodeOnSpaceKey;
            }
            set
            {
                if (checkNodeOnSpaceKey == value)
                    return;

                checkNodeOnSpaceKey = value;
            }
        }

        private bool checkNodeOnSpaceKey = true;
        #endregion CheckNodeOnSpaceKey

        #region CheckNodeOnClick
        [Category("Custom")]
        [DefaultValue(true)]
        [Description("check node on click")]
        public bool CheckNodeOnClick
        {
            // Checked in rowClicked: a click on a cell of a non-editor column toggles the node's
            // check, provided no column button was hit and ShowCheckboxes is true.
            get
            {
                return checkNodeOnClick;
            }
            set
            {
                if (checkNodeOnClick == value)
                    return;

                checkNodeOnClick = value;
            }
        }

        private bool checkNodeOnClick = true;

        #endregion CheckNodeOnClick

        #region AutoCheckChildNodes
        [Category("Custom")]
        [DefaultValue(true)]
        [Description("Auto check child nodes")]
        public bool AutoCheckChildNodes
        {
            get
            {
                return this.autoCheckChildNodes;
            }
            set
            {
                if (this.autoCheckChildNodes == value)
                    return;

                this.autoCheckChildNodes = value;
            }
        }
        private bool autoCheckChildNodes = true;

        #endregion AutoCheckChildNodes

        #region HighlightCheckedNode
        [Category("Custom")]
        [DefaultValue(true)]
        [Description("Highlight checked node")]
        public bool HighlightCheckedNode
        {
            // When true, drawNode passes each node's checked state into the row style's color,
            // border and font lookups, so checked rows use the style's selected look.
            get
            {
                return highlightCheckedNode;
            }
            set
            {
                if (highlightCheckedNode == value)
                    return;

                highlightCheckedNode = value;
                this.Invalidate();
            }
        }
        private bool highlightCheckedNode = true;


        #endregion HighlightCheckedNode

        #region ShowRowBorders
        /// <summary>
        /// Show\Hide row borders
        /// </summary>
        [Category("Custom")]
        [DefaultValue(true)]
        [Description("Show row borders")]
        public bool ShowRowBorders
        {
            get
            {
                return this.showRowBorders;
            }
            set
            {
                // Only row border lines are affected; the outer border and header borders are
                // controlled separately.
                if (this.showRowBorders == value)
                    return;
                this.showRowBorders = value;
                this.Invalidate();
            }
        }

        private bool showRowBorders = true;

        #endregion ShowRowBorders

        #region ColumnHeadersVisible

        [Category("Custom")]
        [Description("Show columns headers")]
        public bool ColumnHeadersVisible
        {
            // Passes straight through to the grid and is not stored. initControls hides the
            // headers whenever the header style height is 0, and setAutoHeight adds the header
            // height only while this reports true.
            get
            {
                return this.innerView.ColumnHeadersVisible;
            }
            set
            {
                this.innerView.ColumnHeadersVisible = value;
            }
        }

        [Category("Custom")]
        [Browsable(false)]
        public int ColumnHeadersHeight
        {
            // Header height in device pixels: initControls sets it from the DPI-scaled header
            // style height.
            get
            {
                return this.innerView.ColumnHeadersHeight;
            }
        }

        #endregion ColumnHeadersVisible

        #region AutoHeight
        /// <summary>
        /// Auto height
        /// </summary>
        [Category("Custom")]
        [DefaultValue(false)]
        [Description("Auto height")]
        public bool AutoHeight
        {
            get
            {
                return autoHeight;
            }
            // Turning this on makes reloadNodes call setAutoHeight, which resizes the control to
            // fit its rows; from then on every reload resizes it again.
            set
            {
                if (autoHeight == value)
                    return;
                autoHeight = value;
                this.reloadNodes();
            }
        }
        private bool autoHeight = false;
        #endregion AutoHeight

        #region AutoHeightMaxValue
        /// <summary>
        /// Auto height max value.
        /// </summary>
        [Category("Custom")]
        [Description("Auto height max value")]
        public int AutoHeightMaxValue
        {
            get
            {
                return autoHeightMaxValue;
            }
            // A value of 0 means no cap. Otherwise it caps, in pixels, the rows area that
            // setAutoHeight adds to the control's height.
            set
            {
                if (autoHeightMaxValue == value)
                    return;
                autoHeightMaxValue = value;
                this.reloadNodes();
            }
        }
        private int autoHeightMaxValue = 0;
        #endregion AutoHeightMaxValue

        #region HighlightedText
        [Category("Custom")]
        [Description("Filter string")]
        public string HighlightedText
        {
            get
            {
                return highlightedText;
            }
            // The text is matched without regard to case in drawNode, and a null or empty value
            // turns highlighting off. Only innerView is invalidated, because the highlight is
            // drawn inside cells.
            set
            {
                this.highlightedText = value;
                this.innerView.Invalidate();
            }
        }
        private string highlightedText = null;
        #endregion HighlightedText

        #region EditorBehavior
        [Category("Custom")]
        [Description("Editor Behavior")]
        public TableEditorBehavior EditorBehavior
        {
            get
            {
                return editorBehavior;
            }
            // ClickFocusedNode starts an editor on each row click, DoubleClick starts one on
            // double-click, and Programmatically stops F2 and Return from starting one.
            set
            {
                this.editorBehavior = value;
            }
        }
        private TableEditorBehavior editorBehavior = TableEditorBehavior.ClickFocusedNode;
        #endregion EditorBehavior

        #region Columns
        private ExtendedList<TableColumn> columns;
        [Category("Custom")]
        [Description("Columns")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ExtendedList<TableColumn> Columns
        {
            get
            {
                return columns;
            }
            // Rebuilds the grid columns from the new list, through initControls and then
            // reloadColumns, which walks the list, so the value must not be null.
            set
            {
                columns = value;
                Invalidate();
                this.initControls();
                this.reloadColumns();
            }
        }
        #endregion Columns

        #region Inner controls
        /// <summary>
        /// The grid that does the scrolling, selection and hit-testing. It is created once by
        /// initControls; this control handles all of its painting and mouse events.
        /// </summary>
        private DoubleBufferedDataGridView innerView;
        /// <summary>
        /// Inner required control
        /// </summary>
        public DoubleBufferedDataGridView InnerView
        {
            get
            {
                return this.innerView;
            }
            set
            {
                this.innerView = value;
            }
        }
        #endregion Inner controls

        #region BackColor
        /// <summary>
        /// BackColor
        /// </summary>
        public override Color BackColor
        {
            // Prefers the style's background for the current enabled state and falls back to the
            // parent's color when the style's color is empty. The getter never returns
            // base.BackColor, so a value assigned through the setter does not come back here.
            get
            {
                Color style = currentStyle.GetBackColor(getState());
                if (Utils.IsEmptyColor(style))
                    return Utils.GetParentBackColor(this);
                return style;
            }
            set
            {
                base.BackColor = value;
            }
        }
        #endregion BackColor

        #region MultiSelect
        private bool multiSelect = false;
        [Category("Custom")]
        [Description("MultiSelect")]
        public bool MultiSelect
        {
            get
            {
                return multiSelect;
            }
            // The value is also copied onto the grid. MultiSelect changes behavior elsewhere too:
            // FocusedNode does not select rows itself, rowClicked does not move focus, and
            // selection is rebuilt from all selected grid rows.
            set
            {
                multiSelect = value;
                if (this.innerView != null)
                {
                    this.innerView.MultiSelect = value;
                }
            }
        }
        #endregion MultiSelect

        #region Nodes
        private TableNodesList nodes;
        /// <summary>
        /// Nodes of the TreeList
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNodesList Nodes
        {
            get
            {
                return this.nodes;
            }
            // Moves the ListChanged subscription from the old list to the new one so edits to the
            // current list trigger onNodesChanged. Null is accepted: reloadNodes then sets the row
            // count to 0.
            set
            {
                if (this.nodes != null)
                    this.nodes.ListChanged -= onNodesChanged;
                this.nodes = value;
                if (this.nodes != null)
                    this.nodes.ListChanged += onNodesChanged;
                this.Invalidate();
                this.reloadNodes();
            }
        }
        #endregion Nodes

        #region FocusedNode
        /// <summary>
        /// The node with keyboard focus. It is drawn with the dotted focus rectangle and is the
        /// target of Space, arrow keys, F2 and the context-menu key.
        /// </summary>
        private TableNode focusedNode;
        /// <summary>
        /// TreeListNode
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNode FocusedNode
        {
            get
            {
                return focusedNode;
            }
            // Setting focus repaints the old and new rows, selects the new row in single-select
            // mode, moves the grid's current cell and raises FocusedNodeChanged. During a batch or
            // with no rows, the try block returns early, but the finally block still runs.
            set
            {
                if (focusedNode == value)
                    return;
                TableNode oldNode = focusedNode;
                focusedNode = value;
                // The index is computed up front for the new node; it is -1 for null or for a node
                // that is not a visible row, and that value disables the row selection and
                // current-cell steps.
                int focusedNodeIndex = getRowIndex(focusedNode);
                try
                {
                    if (!this.raiseReloadNodes)
                        return;
                    if (this.innerView.RowCount == 0)
                        return;

                    if (oldNode != null)
                        invalidateNode(oldNode);

                    if (this.focusedNode != null && this.raiseFocusedChanged)
                    {
                        // Only in single-select mode does focus drive selection. Setting Selected
                        // on the grid row can raise the grid's SelectionChanged, which
                        // onInnerViewSelectionChanged handles.
                        if (focusedNodeIndex >= 0 && !this.MultiSelect)
                        {
                            innerView.Rows[focusedNodeIndex].Selected = true;
                            if (this.SelectedNodes == null || !this.SelectedNodes.Contains(focusedNode))
                            {
                                // newSelectedNodes is the same list object as SelectedNodes, so
                                // Add changes it in place before it is assigned back. The
                                // SelectionChanged event that follows therefore reports this same
                                // list as both the new and the old selection.
                                List<TableNode> newSelectedNodes = SelectedNodes;
                                if (newSelectedNodes == null)
                                    newSelectedNodes = new List<TableNode>();
                                newSelectedNodes.Add(focusedNode);
                                SelectedNodes = newSelectedNodes;
                            }
                        }
                        invalidateNode(this.focusedNode);
                    }
                }
                finally
                {
                    // Moving the grid's current cell to column 0 of the focused row keeps keyboard
                    // navigation in the grid in step with FocusedNode. This step is skipped while
                    // raiseFocusedChanged is false, so a selection the grid just made is not
                    // pushed back into it.
                    if (this.raiseFocusedChanged && focusedNodeIndex >= 0 && focusedNodeIndex <= innerView.RowCount - 1)
                    {
                        this.innerView.CurrentCell = innerView.Rows[focusedNodeIndex].Cells[0];
                    }
                    // reloadNodes lowers raiseInnerViewSelectionChanged while it clears and
                    // restores focus, so those internal reassignments never raise
                    // FocusedNodeChanged.
                    if (FocusedNodeChanged != null && this.raiseReloadNodes && raiseInnerViewSelectionChanged)
                    {
                        FocusedNodeChanged(this, new TableFocusedNodeChangedEventArgs(focusedNode, oldNode));
                    }
                }
            }
        }
        #endregion FocusedNode

        #region SelectedNodes
        /// <summary>
        /// May be null. When it is not null, the setter keeps it sorted by each node's Index.
        /// </summary>
        private List<TableNode> selectedNodes;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<TableNode> SelectedNodes
        {
            get
            {
                return this.selectedNodes;
            }
            // Sorts the given list in place, so the caller's list is reordered. The grid's
            // selection is then rebuilt row by row with grid selection events muted, so they do
            // not feed back into this setter. A node that is not a visible row gives index -1, and
            // the resulting exception is caught so that node is skipped.
            set
            {
                List<TableNode> oldNodes = selectedNodes;
                selectedNodes = value;
                // A null or empty value skips this block, so the grid's current row selection is
                // left untouched. ClearSelection relies on the row reload in EndLoadNodes to clear
                // it.
                if (this.selectedNodes != null && this.selectedNodes.Count > 0)
                {
                    this.selectedNodes.Sort(delegate(TableNode node1,
                                        TableNode node2)
                                {
                                    return node1.Index.CompareTo(node2.Index);
                                });
                    raiseInnerViewSelectionChanged = false;
                    this.innerView.ClearSelection();
                    foreach (TableNode node in this.selectedNodes)
                    {
                        try
                        {
                            innerView.Rows[getRowIndex(node)].Selected = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    raiseInnerViewSelectionChanged = true;
                }

                // Old rows are repainted here to drop their selected look; newly selected rows are
                // repainted by the grid when their Selected flag changes.
                if (oldNodes != null)
                {
                    foreach (TableNode oldNode in oldNodes)
                    {
                        invalidateNode(oldNode);
                    }
                }
                if (this.SelectionChanged != null && this.raiseReloadNodes)
                {
                    this.SelectionChanged(this, new TableSelectionChangedEventArgs(this.selectedNodes, oldNodes));
                }
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNode SelectedNode
        {
            // Because the setter sorts the list, this returns the selected node with the lowest
            // Index, not the one selected first.
            get
            {
                if (this.SelectedNodes == null)
                    return null;
                if (this.SelectedNodes.Count == 0)
                    return null;
                return this.SelectedNodes[0];
            }
        }
        #endregion SelectedNodes

        #region Info members
        /// <summary>
        /// Gets the visible rows count
        /// </summary>
        [Browsable(false)]
        public int RowsCount
        {
            // Walks the whole node tree on every read. Mouse moves, hit tests and bounds checks
            // call it often, so its cost grows with the number of nodes.
            get
            {
                return this.getVisibleRowsCount();
            }
        }

        /// <summary>
        /// Gets the visible columns count
        /// </summary>
        [Browsable(false)]
        public int VisibleColumnsCount
        {
            get
            {
                return this.getVisibleColumnsCount();
            }
        }

        /// <summary>
        /// Gets the first node
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNode FirstNode
        {
            // Returns the first top-level node whether or not it is visible; the Home key uses it.
            get
            {
                if (this.Nodes == null)
                    return null;
                if (this.Nodes.Count == 0)
                    return null;
                return this.Nodes[0];
            }
        }

        /// <summary>
        /// Gets the last node
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNode LastNode
        {
            // Returns the last top-level node, not the last visible row; the End key looks up the
            // last row through getNodeAtIndex instead.
            get
            {
                if (this.Nodes == null)
                    return null;
                if (this.Nodes.Count == 0)
                    return null;
                return this.Nodes[this.Nodes.Count - 1];
            }
        }

        /// <summary>
        /// Gets the total count of checked nodes
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CheckedNodesCount
        {
            // Adds up each top-level node's own CheckedNodesCount; an empty or null list gives 0.
            get
            {
                int result = 0;
                if (this.Nodes == null)
                    return result;
                foreach (TableNode node in Nodes)
                {
                    result += node.CheckedNodesCount;
                }
                return result;
            }
        }
        #endregion Info members

        #region ActiveEditor
        /// <summary>
        /// The TextBox or ComboBox being edited. start*Editor sets it and hideEditor clears it, so
        /// it is non-null exactly while an editor is hosted in Controls.
        /// </summary>
        private Control activeEditor;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control ActiveEditor
        {
            get
            {
                return activeEditor;
            }
        }

        [Browsable(false)]
        public bool IsEditorActive
        {
            get
            {
                return ActiveEditor != null;
            }
        }

        /// <summary>
        /// Created on first read and reused, so every caller gets the same iterator bound to this
        /// table.
        /// </summary>
        private TableNodesIterator nodesIterator;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNodesIterator NodesIterator
        {
            get
            {
                if (nodesIterator == null)
                    nodesIterator = new TableNodesIterator(this);
                return nodesIterator;
            }
        }
        #endregion ActiveEditor

        #region Events

        /// <summary>
        /// Raised from the HeaderChecked setter only for direct changes outside batches; handlers
        /// may set Cancel or change NewValue.
        /// </summary>
        [Category("Custom")]
        public event TableCheckedChangingEventHandler HeaderCheckedChanging;

        [Category("Custom")]
        public event TableCheckedChangedEventHandler HeaderCheckedChanged;

        /// <summary>
        /// Raised through the public OnColumn* methods, so column objects can report their changes
        /// through the table.
        /// </summary>
        [Category("Custom")]
        public event TableCheckedChangingEventHandler ColumnCheckedChanging;

        [Category("Custom")]
        public event TableCheckedChangedEventHandler ColumnCheckedChanged;

        [Category("Custom")]
        public event TableExpandedChangedEventHandler NodeExpandedChanged;

        [Category("Custom")]
        public event TableCheckedChangingEventHandler NodeCheckedChanging;

        [Category("Custom")]
        public event TableCheckedChangedEventHandler NodeCheckedChanged;

        [Category("Custom")]
        public event TableValueChangingEventHandler NodeValueChanging;

        [Category("Custom")]
        public event TableValueChangedEventHandler NodeValueChanged;


        [Category("Custom")]
        public event TableFocusedNodeChangedEventHandler FocusedNodeChanged;

        [Category("Custom")]
        public event TableSelectionChangedEventHandler SelectionChanged;

        [Category("Custom")]
        public event TableNodeClickEventHandler NodeClick;

        [Category("Custom")]
        public event TableNodeClickEventHandler NodeRightClick;


        [Category("Custom")]
        public event TableNodeClickEventHandler NodeDoubleClick;

        /// <summary>
        /// Handlers receive a copy of the row style and may replace it to restyle one cell. Setting
        /// Handled stops drawNode from painting that cell at all.
        /// </summary>
        [Category("Custom")]
        public event TableDrawNodeEventHandler BeforeDrawNode;

        /// <summary>
        /// Raised after an editor control is created and positioned but before it is shown; Cancel
        /// discards it without adding it to Controls.
        /// </summary>
        [Category("Custom")]
        public event TableEditorEventHandler BeforeEditorShown;

        [Category("Custom")]
        public event EventHandler AfterEditorHide;

        [Category("Custom")]
        public event TableNodeButtonClickEventHandler ColumnButtonClick;

        [Category("Custom")]
        public event TableNodeButtonClickEventHandler ColumnHeaderButtonClick;

        /// <summary>
        /// Consulted both when painting and when hit-testing a click, so buttons respond only where
        /// they are drawn.
        /// </summary>
        [Category("Custom")]
        public event TableShowButtonsEventHandler NeedShowButtonsForNode;

        /// <summary>
        /// Consulted by getCheckBoxRect with a null node for the header, so handlers can hide
        /// checkboxes on the header and on any row.
        /// </summary>
        [Category("Custom")]
        public event TableShowButtonsEventHandler NeedShowCheckBoxForNode;

        /// <summary>
        /// Handlers receive and return a height in unscaled style units; onRowHeightInfoNeeded
        /// applies DPI scaling afterwards.
        /// </summary>
        [Category("Custom")]
        public event TableNodeHeightNeededEventHandler NodeHeightNeeded;

        #region Dra&Drop Nodes
        [Category("Custom")]
        public event TableNodesDragDropEventHandler NodesDragOver;

        [Category("Custom")]
        public event TableNodesDragDropEventHandler NodesDragDrop;

        /// <summary>
        /// Raised while dragging over a row; setting Allow splits the row into thirds so its middle
        /// third means dropping into that node.
        /// </summary>
        [Category("Custom")]
        public event TableNodesDragIntoEventHandler NodesDragInto;

        [Category("Custom")]
        public event TableNodesDragDropEventHandler NodesDragStart;

        [Category("Custom")]
        public event TableNodesDragDropEventHandler NodesAfterDrop;
        #endregion Dra&Drop

        [Category("Custom")]
        public event TableBeforeShowTooltipEventHandler BeforeShowTooltip;

        /// <summary>
        /// Public raisers for column and node events. Check events are held back during a batch
        /// unless raiseCheckedEventsForcibly is set, which CheckAllNodes and UncheckAllNodes do so
        /// every node still reports its check change while rows reload only once.
        /// </summary>
        public void OnColumnCheckedChanging(TableCheckedChangingEventArgs args)
        {
            if (!raiseReloadNodes && !raiseCheckedEventsForcibly)
                return;
            if (ColumnCheckedChanging == null)
                return;
            ColumnCheckedChanging(this, args);
        }

        public void OnColumnCheckedChanged(TableCheckedChangedEventArgs args)
        {
            if (!raiseReloadNodes && !raiseCheckedEventsForcibly)
                return;
            if (ColumnCheckedChanged == null)
                return;
            ColumnCheckedChanged(this, args);
        }

        public void OnNodeCheckedChanging(TableCheckedChangingEventArgs args)
        {
            if (!raiseReloadNodes && !raiseCheckedEventsForcibly)
                return;
            if (NodeCheckedChanging == null)
                return;
            NodeCheckedChanging(this, args);
        }

        public void OnNodeCheckedChanged(TableCheckedChangedEventArgs args)
        {
            if (!raiseReloadNodes && !raiseCheckedEventsForcibly)
                return;
            if (NodeCheckedChanged == null)
                return;
            NodeCheckedChanged(this, args);
        }

        /// <summary>
        /// Expansion and value events have no forcible override, so ExpandAll, CollapseAll and any
        /// other batch suppress them completely.
        /// </summary>
        public void OnNodeExpandedChanged(TableExpandedChangedEventArgs args)
        {
            if (!raiseReloadNodes)
                return;
            if (NodeExpandedChanged == null)
                return;
            NodeExpandedChanged(this, args);
        }

        public void OnNodeValueChanging(TableValueChangingEventArgs args)
        {
            if (!raiseReloadNodes)
                return;
            if (NodeValueChanging == null)
                return;
            NodeValueChanging(this, args);
        }

        public void OnNodeValueChanged(TableValueChangedEventArgs args)
        {
            if (!raiseReloadNodes)
                return;
            if (NodeValueChanged == null)
                return;
            NodeValueChanged(this, args);
        }

        #endregion Events

        #region state
        /// <summary>
        /// Cell under the mouse; RowIndex -1 means the header row. getRowState and getHeaderState
        /// read it to draw hover looks.
        /// </summary>
        private CellParams _mouseOverCell;
        private CellParams mouseOverCell
        {
            get
            {
                return _mouseOverCell;
            }
            // Skips unchanged values, using CellParams.Equals. The header is repainted when the
            // old or new cell is a header cell; otherwise the new row is repainted, and the
            // finally block always repaints the old row. Row indexes are checked against a
            // RowsCount snapshot because InvalidateRow throws for rows that do not exist.
            set
            {
                if (_mouseOverCell == null && value == null)
                    return;
                if (_mouseOverCell != null && _mouseOverCell.Equals(value))
                    return;
                CellParams prevValue = _mouseOverCell;
                int rowsCount = this.RowsCount;
                try
                {
                    _mouseOverCell = value;
                    // Example: moving from row 3 to a header cell repaints the header here, then
                    // repaints row 3 in the finally block, removing both hover looks in one
                    // change.
                    if (prevValue != null && prevValue.RowIndex == -1 || (
                        _mouseOverCell != null && _mouseOverCell.RowIndex == -1))
                    {
                        this.InvalidateHeader();
                    }
                    else if (_mouseOverCell != null && _mouseOverCell.RowIndex >= 0 && _mouseOverCell.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(_mouseOverCell.RowIndex);
                    }
                }
                finally
                {
                    if (prevValue != null && prevValue.RowIndex >= 0 && prevValue.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(prevValue.RowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Checkbox under the mouse, kept apart from mouseOverCell so a row's checkbox can show
        /// hover while the rest of the row shows its own state. It repaints the same way.
        /// </summary>
        private CellParams _mouseOverCheckBox;
        private CellParams mouseOverCheckBox
        {
            get
            {
                return _mouseOverCheckBox;
            }
            set
            {
                if (_mouseOverCheckBox == null && value == null)
                    return;
                if (_mouseOverCheckBox != null && _mouseOverCheckBox.Equals(value))
                    return;
                CellParams prevValue = _mouseOverCheckBox;
                int rowsCount = this.RowsCount;
                try
                {
                    _mouseOverCheckBox = value;
                    if (prevValue != null && prevValue.RowIndex == -1 || (
                        _mouseOverCheckBox != null && _mouseOverCheckBox.RowIndex == -1))
                    {
                        this.InvalidateHeader();
                    }
                    else if (_mouseOverCheckBox != null && _mouseOverCheckBox.RowIndex >= 0 && _mouseOverCheckBox.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(_mouseOverCheckBox.RowIndex);
                    }
                }
                finally
                {
                    if (prevValue != null && prevValue.RowIndex >= 0 && prevValue.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(prevValue.RowIndex);
                    }
                }
            }
        }
        
        /// <summary>
        /// Row button under the mouse, matched by Button instance too. Header buttons are tracked
        /// separately, so this setter has no header branch.
        /// </summary>
        private CellParams _mouseOverButton;
        private CellParams mouseOverButton
        {
            get
            {
                return _mouseOverButton;
            }
            set
            {
                if (_mouseOverButton == null && value == null)
                    return;
                if (_mouseOverButton != null && _mouseOverButton.Equals(value))
                    return;
                CellParams prevValue = _mouseOverButton;
                int rowsCount = this.RowsCount;
                try
                {
                    _mouseOverButton = value;
                    if (_mouseOverButton != null && _mouseOverButton.RowIndex >= 0 && _mouseOverButton.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(_mouseOverButton.RowIndex);
                    }
                }
                finally
                {
                    if (prevValue != null && prevValue.RowIndex >= 0 && prevValue.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(prevValue.RowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Header button under the mouse. Any change that involves a header button repaints the
        /// whole header strip instead of a single row.
        /// </summary>
        private CellParams _mouseOverHeaderButton;
        private CellParams mouseOverHeaderButton
        {
            get
            {
                return _mouseOverHeaderButton;
            }
            set
            {
                if (_mouseOverHeaderButton == null && value == null)
                    return;
                if (_mouseOverHeaderButton != null && _mouseOverHeaderButton.Equals(value))
                    return;
                CellParams prevValue = _mouseOverHeaderButton;
                int rowsCount = this.RowsCount;
                _mouseOverHeaderButton = value;
                if (_mouseOverHeaderButton != null || prevValue != null)
                {
                    this.InvalidateHeader();
                }
            }
        }

        /// <summary>
        /// Cell where the left or right button went down, cleared on mouse-up. The field is
        /// assigned before repainting so the repaint sees the new pressed state.
        /// </summary>
        private CellParams _mousePressedOnCell;
        private CellParams mousePressedOnCell
        {
            get
            {
                return _mousePressedOnCell;
            }
            set
            {
                if (_mousePressedOnCell == null && value == null)
                    return;
                if (_mousePressedOnCell != null && _mousePressedOnCell.Equals(value))
                    return;
                CellParams prevValue = _mousePressedOnCell;
                _mousePressedOnCell = value;
                int rowsCount = this.RowsCount;
                try
                {
                    if (prevValue != null && prevValue.RowIndex == -1 || (
                        _mousePressedOnCell != null && _mousePressedOnCell.RowIndex == -1))
                    {
                        this.InvalidateHeader();
                    }
                    else if (_mousePressedOnCell != null && _mousePressedOnCell.RowIndex >= 0 && _mousePressedOnCell.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(_mousePressedOnCell.RowIndex);
                    }
                }
                finally
                {
                    if (prevValue != null && prevValue.RowIndex >= 0 && prevValue.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(prevValue.RowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Checkbox under a mouse press; onInnerViewMouseDown sets it instead of
        /// mousePressedOnCell, so the two are never set together by that handler.
        /// </summary>
        private CellParams _mousePressedOnCheckBox;
        private CellParams mousePressedOnCheckBox
        {
            get
            {
                return _mousePressedOnCheckBox;
            }
            set
            {
                if (_mousePressedOnCheckBox == null && value == null)
                    return;
                if (_mousePressedOnCheckBox != null && _mousePressedOnCheckBox.Equals(value))
                    return;
                CellParams prevValue = _mousePressedOnCheckBox;
                _mousePressedOnCheckBox = value;
                int rowsCount = this.RowsCount;
                try
                {
                    if (prevValue != null && prevValue.RowIndex == -1 || (
                        _mousePressedOnCheckBox != null && _mousePressedOnCheckBox.RowIndex == -1))
                    {
                        this.InvalidateHeader();
                    }
                    else if (_mousePressedOnCheckBox != null && _mousePressedOnCheckBox.RowIndex >= 0 && _mousePressedOnCheckBox.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(_mousePressedOnCheckBox.RowIndex);
                    }
                }
                finally
                {
                    if (prevValue != null && prevValue.RowIndex >= 0 && prevValue.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(prevValue.RowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Row button under a mouse press, compared by column, row and Button instance in
        /// getButtonState.
        /// </summary>
        private CellParams _mousePressedOnButton;
        private CellParams mousePressedOnButton
        {
            get
            {
                return _mousePressedOnButton;
            }
            set
            {
                if (_mousePressedOnButton == null && value == null)
                    return;
                if (_mousePressedOnButton != null && _mousePressedOnButton.Equals(value))
                    return;
                CellParams prevValue = _mousePressedOnButton;
                _mousePressedOnButton = value;
                int rowsCount = this.RowsCount;
                try
                {
                    if (_mousePressedOnButton != null && _mousePressedOnButton.RowIndex >= 0 && _mousePressedOnButton.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(_mousePressedOnButton.RowIndex);
                    }
                }
                finally
                {
                    if (prevValue != null && prevValue.RowIndex >= 0 && prevValue.RowIndex < rowsCount)
                    {
                        this.innerView.InvalidateRow(prevValue.RowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Header button under a mouse press, with RowIndex -1; getHeaderButtonState reads it, and
        /// so does getHeaderState, which then leaves the header cell itself in its normal look.
        /// </summary>
        private CellParams _mousePressedOnHeaderButton;
        private CellParams mousePressedOnHeaderButton
        {
            get
            {
                return _mousePressedOnHeaderButton;
            }
            set
            {
                if (_mousePressedOnHeaderButton == null && value == null)
                    return;
                if (_mousePressedOnHeaderButton != null && _mousePressedOnHeaderButton.Equals(value))
                    return;
                CellParams prevValue = _mousePressedOnHeaderButton;
                _mousePressedOnHeaderButton = value;
                if (_mouseOverHeaderButton != null || prevValue != null)
                {
                    this.InvalidateHeader();
                }
            }
        }

        /// <summary>
        /// Clears every hover and pressed state when the mouse leaves; each setter repaints the row
        /// or header that showed the old state.
        /// </summary>
        private void resetStates()
        {
            mouseOverCell = null;
            mousePressedOnCell = null;
            mouseOverCheckBox = null;
            mousePressedOnCheckBox = null;
            mouseOverButton = null;
            mousePressedOnButton = null;
            mouseOverHeaderButton = null;
            mousePressedOnHeaderButton = null;
        }

        /// <summary>
        /// Current drop target and drop position. The setter repaints both the previous and the new
        /// target, using invalidateNodeForDragDrop so the drop line above or below a row is
        /// covered.
        /// </summary>
        private CellParams _dragOverNode;
        private CellParams dragOverNode
        {
            get
            {
                return _dragOverNode;
            }
            set
            {
                if (_dragOverNode == null && value == null)
                    return;
                if (_dragOverNode != null && _dragOverNode.Equals(value))
                    return;
                CellParams prevValue = _dragOverNode;
                _dragOverNode = value;

                if (prevValue != null)
                    this.invalidateNodeForDragDrop(prevValue.Node, prevValue.DragPosition);
                if (_dragOverNode != null)
                    this.invalidateNodeForDragDrop(_dragOverNode.Node, _dragOverNode.DragPosition);

            }
        }

        /// <summary>
        /// The control itself only distinguishes Disabled from Normal; hover and press looks apply
        /// to individual cells.
        /// </summary>
        private ControlState getState()
        {
            if (!this.Enabled)
                return ControlState.Disabled;
            return ControlState.Normal;
        }

        /// <summary>
        /// The order of checks sets priority. Any hovered or pressed header button forces the
        /// header cell back to Normal so only the button is highlighted. Columns with AllowHover
        /// off never highlight. Otherwise a press on this header cell wins over hover.
        /// </summary>
        private ControlState getHeaderState(int columnIndex)
        {
            if (mousePressedOnHeaderButton != null)
                return ControlState.Normal;
            if (mouseOverHeaderButton != null)
                return ControlState.Normal;
            if (!this.getColumnAtIndex(columnIndex).AllowHover)
                return ControlState.Normal;
            if (mousePressedOnCell != null &&
                columnIndex == mousePressedOnCell.ColumnIndex &&
                mousePressedOnCell.RowIndex == -1)
            {
                return ControlState.Pressed;
            }
            else if (mouseOverCell != null &&
                columnIndex == mouseOverCell.ColumnIndex &&
                mouseOverCell.RowIndex == -1)
            {
                return ControlState.Hover;
            }
            return ControlState.Normal;
        }

        private bool isNodeFocused(TableNode node)
        {
            if (this.FocusedNode == node)
                return true;
            return false;
        }

        private bool isNodeSelected(TableNode node)
        {
            if (node == null)
                return false;
            if (this.SelectedNodes == null)
                return false;
            return this.SelectedNodes.Contains(node);
        }

        /// <summary>
        /// Priority order: a selected row always looks Pressed, then the Into drop target looks
        /// Hovered, then the mouse-pressed row, then the mouse-hovered row.
        /// </summary>
        private ControlState getRowState(int rowIndex)
        {
            TableNode foundNode = getNodeAtIndex(rowIndex);
            if (isNodeSelected(foundNode))
                return ControlState.Pressed;
            if (dragOverNode != null && dragOverNode.Node == foundNode && dragOverNode.DragPosition == DragPosition.Into)
                return ControlState.Hover;
            if (mousePressedOnCell != null && rowIndex == mousePressedOnCell.RowIndex)
            {
                return ControlState.Pressed;
            }
            else if (mouseOverCell != null && rowIndex == mouseOverCell.RowIndex)
            {
                return ControlState.Hover;
            }
            return ControlState.Normal;
        }

        /// <summary>
        /// In a CheckBox-type column the whole cell acts as the checkbox, so cell hover and press
        /// drive its glyph. In other columns only the dedicated checkbox hit states count.
        /// drawHeader calls this with RowIndex -1 for the header checkbox.
        /// </summary>
        private ControlState getCheckState(int rowIndex, int columnIndex, TableColumn column)
        {
            if (column.ColumnType == TableColumnType.CheckBox)
            {
                if (mousePressedOnCell != null && mousePressedOnCell.RowIndex == rowIndex && mousePressedOnCell.ColumnIndex == columnIndex)
                    return ControlState.Pressed;
                if (mouseOverCell != null && mouseOverCell.RowIndex == rowIndex && mouseOverCell.ColumnIndex == columnIndex)
                    return ControlState.Hover;
            }
            else
            {
                if (mousePressedOnCheckBox != null && mousePressedOnCheckBox.RowIndex == rowIndex && mousePressedOnCheckBox.ColumnIndex == columnIndex)
                    return ControlState.Pressed;
                if (mouseOverCheckBox != null && mouseOverCheckBox.RowIndex == rowIndex && mouseOverCheckBox.ColumnIndex == columnIndex)
                    return ControlState.Hover;
                return ControlState.Normal;
            }
            return ControlState.Normal;
        }

        private ControlState getButtonState(int rowIndex, int columnIndex, Button button)
        {
            // Compares the Button instance as well, so in a column with several buttons only the
            // one under the cursor is highlighted.
            if (mousePressedOnButton != null && mousePressedOnButton.RowIndex == rowIndex && mousePressedOnButton.ColumnIndex == columnIndex && mousePressedOnButton.Button == button)
                return ControlState.Pressed;
            if (mouseOverButton != null && mouseOverButton.RowIndex == rowIndex && mouseOverButton.ColumnIndex == columnIndex && mouseOverButton.Button == button)
                return ControlState.Hover;
            return ControlState.Normal;
        }

        private ControlState getHeaderButtonState(int columnIndex, Button button)
        {
            if (mousePressedOnHeaderButton != null && mousePressedOnHeaderButton.ColumnIndex == columnIndex && mousePressedOnHeaderButton.Button == button)
                return ControlState.Pressed;
            if (mouseOverHeaderButton != null && mouseOverHeaderButton.ColumnIndex == columnIndex && mouseOverHeaderButton.Button == button)
                return ControlState.Hover;
            return ControlState.Normal;
        }
        #endregion state

        #region data support
        /// <summary>
        /// Lowered while reloadColumns or Sort runs. It blocks InvalidateHeader, and it makes
        /// reloadColumns return at once, which stops nested rebuilds.
        /// </summary>
        bool raiseHeaderInvalidate = true;
        /// <summary>
        /// Lowered while UpdateHaderCheckBoxState copies node state into the header, so the header
        /// setters neither raise events nor push the state back down to the nodes.
        /// </summary>
        bool raiseAutoCheck = true;

        /// <summary>
        /// Lets check events through during batches that CheckAllNodes or UncheckAllNodes opened
        /// themselves.
        /// </summary>
        bool raiseCheckedEventsForcibly = false;

        /// <summary>
        /// Lowered inside onInnerViewSelectionChanged so the FocusedNode setter does not select
        /// rows or move the current cell back into the grid that just reported the change.
        /// </summary>
        bool raiseFocusedChanged = true;
        /// <summary>
        /// The batch flag: while false, reloadNodes does nothing and most events are held back;
        /// BeginLoadNodes and EndLoadNodes switch it.
        /// </summary>
        bool raiseReloadNodes = true;
        /// <summary>
        /// Lowered while code changes the grid's selection itself, so onInnerViewSelectionChanged
        /// ignores those changes and FocusedNodeChanged is not raised for them.
        /// </summary>
        bool raiseInnerViewSelectionChanged = true;

        /// <summary>
        /// Drag auto-scroll state: one pending 100 ms step at a time, with scrollingDirection true
        /// meaning up.
        /// </summary>
        System.Windows.Forms.Timer scrollingTimer;
        Boolean scrollingInProgress;
        Boolean scrollingDirection = true;
        #endregion data support

        #region public methids
        /// <summary>
        /// Begin load nodes operation
        /// </summary>
        public void BeginLoadNodes()
        {
            // A single flag, not a counter, so batches do not nest: any EndLoadNodes ends every
            // open batch. Methods in this class that open batches first check raiseReloadNodes and
            // close only the batches they opened.
            raiseReloadNodes = false;
        }

        /// <summary>
        /// End load nodes operation
        /// </summary>
        public void EndLoadNodes()
        {
            // Rebuilds rows once for all the changes made during the batch.
            raiseReloadNodes = true;
            reloadNodes();
        }

        /// <summary>
        /// Invalidate the header
        /// </summary>
        public void InvalidateHeader()
        {
            if (!raiseHeaderInvalidate)
                return;
            // Covers the header strip from the top of the grid down to the header height, so a
            // hover or check change redraws every header cell and no data row.
            Rectangle clipRect = new Rectangle(0, 0, Width, innerView.ColumnHeadersHeight);
            this.innerView.Invalidate(clipRect);
        }

        internal void ReloadColumns()
        {
            this.reloadColumns();
        }

        /// <summary>
        /// Gets the index of the column in display order
        /// </summary>
        /// <param name="sourceColumn"></param>
        /// <returns></returns>
        public int GetColumnIndex(TableColumn sourceColumn, bool visible)
        {
            // With visible false, returns the column's position in Columns, which is also its grid
            // column index. With visible true, counts the visible columns before it, returning -1
            // for a hidden column and the visible count if the column is not found. For example,
            // with A visible, B hidden and C visible, C gives 1.
            if (!visible)
                return this.Columns.IndexOf(sourceColumn);
            if (!sourceColumn.Visible)
                return -1;
            int result = 0;
            foreach (TableColumn column in this.Columns)
            {
                if (column == sourceColumn)
                    return result;
                if (column.Visible)
                    result++;
            }
            return result;
        }

        /// <summary>
        /// Gets the column by index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TableColumn GetColumnAtIndex(int index)
        {
            // The index counts hidden columns too, matching grid column indexes.
            return getColumnAtIndex(index);
        }

        /// <summary>
        /// Gets the column by FieldName
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public TableColumn GetColumnByFieldName(string fieldName)
        {
            // Returns the first column whose FieldName equals the argument, or null if none does.
            foreach (TableColumn column in this.Columns)
            {
                if (column.FieldName == fieldName)
                    return column;
            }
            return null;
        }

        public int GetColumnWidth(TableColumn column)
        {
            // Works because reloadColumns adds one grid column per list entry in the same order.
            // For Fill columns the width is the grid's computed width, not TableColumn.Width.
            return this.innerView.Columns[GetColumnIndex(column, false)].Width;
        }

        /// <summary>
        /// Sort nodes by column
        /// </summary>
        /// <param name="column"></param>
        /// <param name="order"></param>
        public void Sort(TableColumn sourceColumn, SortOrder order)
        {
            // Sets the column's order and resets every other column to None while header
            // invalidation and column reloads are blocked. It then sorts the node list and
            // rebuilds rows once. A null column is ignored.
            if (sourceColumn == null)
                return;
            if (sourceColumn.SortOrder != order)
                sourceColumn.SortOrder = order;
            raiseHeaderInvalidate = false;
            foreach (TableColumn column in Columns)
            {
                if (column != sourceColumn)
                    column.SortOrder = SortOrder.None;
            }
            raiseHeaderInvalidate = true;
            Nodes.Sort(sourceColumn, order);
            this.reloadNodes();
        }

        /// <summary>
        /// Check all nodes
        /// </summary>
        public void CheckAllNodes()
        {
            // Outside a batch, opens one with forcible check events, so each node still raises its
            // check events but rows reload only once at the end. Inside a caller's batch, the
            // events stay suppressed and the caller's batch is left open.
            if (this.Nodes == null)
                return;
            bool raiseNodesReload = false;
            if (this.raiseReloadNodes)
            {
                raiseCheckedEventsForcibly = true;
                this.BeginLoadNodes();
                raiseNodesReload = true;
            }
            try
            {
                int nodesCount = this.Nodes.Count;
                // This return runs inside the try block, so the finally block still closes the
                // batch and resets the forcible flag for an empty list.
                if (nodesCount == 0)
                    return;
                for (int index = 0; index < nodesCount; index++)
                {
                    this.Nodes[index].CheckAll();
                }
            }
            finally
            {
                if (raiseNodesReload)
                    this.EndLoadNodes();
                raiseCheckedEventsForcibly = false;
            }
        }

        /// <summary>
        /// Uncheck all nodes
        /// </summary>
        public void UncheckAllNodes()
        {
            // Mirror of CheckAllNodes, using UncheckAll on each top-level node.
            if (this.Nodes == null)
                return;
            bool raiseNodesReload = false;
            if (this.raiseReloadNodes)
            {
                raiseCheckedEventsForcibly = true;
                this.BeginLoadNodes();
                raiseNodesReload = true;
            }
            try
            {
                int nodesCount = this.Nodes.Count;
                if (nodesCount == 0)
                    return;
                for (int index = 0; index < nodesCount; index++)
                {
                    this.Nodes[index].UncheckAll();
                }
            }
            finally
            {
                if (raiseNodesReload)
                    this.EndLoadNodes();
                raiseCheckedEventsForcibly = false;
            }
        }

        /// <summary>
        /// Expand all nodes
        /// </summary>
        public void ExpandAll()
        {
            // Expansion events are suppressed for the whole walk because OnNodeExpandedChanged has
            // no forcible override; rows reload once at the end.
            bool raiseNodesReload = false;
            if (this.raiseReloadNodes)
            {
                this.BeginLoadNodes();
                raiseNodesReload = true;
            }
            foreach (TableNode node in Nodes)
            {
                node.ExpandAll();
            }
            if (raiseNodesReload)
                this.EndLoadNodes();
        }

        /// <summary>
        /// Collapse all nodes
        /// </summary>
        public void CollapseAll()
        {
            bool raiseNodesReload = false;
            if (this.raiseReloadNodes)
            {
                this.BeginLoadNodes();
                raiseNodesReload = true;
            }
            foreach (TableNode node in Nodes)
            {
                node.CollapseAll();
            }
            if (raiseNodesReload)
                this.EndLoadNodes();
        }

        /// <summary>
        /// Select all nodes
        /// </summary>
        public void SelectAll()
        {
            this.selectAll();
        }

        /// <summary>
        /// Adds the node to the current selection list, even in single-select mode, and adds it
        /// again if it is already listed. Reassigning the list then sorts it, selects the grid rows
        /// and raises SelectionChanged. A null node is ignored.
        /// </summary>
        public void SelectNode(TableNode node)
        {
            if (node == null)
                return;
            int nodeIndex = this.getRowIndex(node);
            List<TableNode> newSelectedNodes = this.SelectedNodes;
            if (newSelectedNodes == null)
                newSelectedNodes = new List<TableNode>();
            newSelectedNodes.Add(node);
            SelectedNodes = newSelectedNodes;
        }

        /// <summary>
        /// Find node by key and value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public TableNode FindNode(object filedName, object value)
        {
            // Searches top-level nodes in order, each through its own FindNode, and returns the
            // first match or null.
            if (Nodes == null)
                return null;
            TableNode findedNode;
            foreach (TableNode node in Nodes)
            {
                findedNode = node.FindNode(filedName, value);
                if (findedNode != null)
                    return findedNode;
            }
            return null;
        }

        /// <summary>
        /// Start editor for selected node
        /// </summary>
        public void StartEditor()
        {
            // Starts editing the focused node in the first column that allows an editor; without a
            // focused node it does nothing.
            if (this.FocusedNode == null)
                return;
            this.startEditor(this.FocusedNode, null, false);
        }

        public void StartEditor(TableNode node)
        {
            this.startEditor(node, null, false);
        }

        public void StartEditor(TableNode node, bool openItems)
        {
            this.startEditor(node, null, openItems);
        }

        public void StartEditor(TableNode node, TableColumn column)
        {
            this.startEditor(node, column, false);
        }

        public void StartEditor(TableNode node, TableColumn column, bool openItems)
        {
            this.startEditor(node, column, openItems);
        }

        /// <summary>
        /// Close current editor
        /// </summary>
        public void HideEditor()
        {
            // Returns before the editor is removed: hideEditorAsync commits the value and removes
            // the control about 10 ms later on the UI thread.
            this.hideEditorAsync();
        }

        /// <summary>
        /// Clear selection
        /// </summary>
        public void ClearSelection()
        {
            // Assigns an empty list inside a batch, so SelectionChanged is held back. When this
            // call opened the batch, EndLoadNodes reloads rows, and reloadNodes clears the grid
            // rows and with them the grid's row selection.
            bool raiseNodesReload = false;
            if (this.raiseReloadNodes)
            {
                this.BeginLoadNodes();
                raiseNodesReload = true;
            }
            this.BeginLoadNodes();
            try
            {
                this.SelectedNodes = new List<TableNode>();
            }
            finally
            {
                if (raiseNodesReload)
                    this.EndLoadNodes();
            }
        }

        /// <summary>
        /// Reload Nodes
        /// </summary>
        internal void ReloadNodes()
        {
            this.reloadNodes();
        }

        /// <summary>
        /// Reload Node
        /// </summary>
        internal void ReloadNode(TableNode node)
        {
            // Outside a batch, repaints just that node's row instead of rebuilding all rows.
            if (raiseReloadNodes)
            {
                this.invalidateNode(node);
            }
        }

        /// <summary>
        /// Copies top-level visible nodes into the header state. isAllChecked stays true only if
        /// every node's CheckState is Checked; isAllUnchecked stays true only if no node reports
        /// any check. The loop stops once both are false. For example, nodes Checked then Unchecked
        /// give Indeterminate. With no visible nodes both stay true, and Checked wins because it is
        /// tested first.
        /// </summary>
        internal void UpdateHaderCheckBoxState()
        {
            if (!AutoUpdateHeaderCheckbox)
                return;
            bool isAllUnchecked = true;
            bool isAllChecked = true;
            foreach (TableNode node in Nodes)
            {
                if (!node.Visible)
                    continue;
                if (node.CheckState != CheckState.Checked)
                    isAllChecked = false;
                if (node.IsAnyChecked())
                    isAllUnchecked = false;
                if (!(isAllChecked || isAllUnchecked))
                    break;
            }
            // With raiseAutoCheck lowered, the HeaderCheckState and HeaderChecked setters neither
            // raise header events nor check or uncheck all nodes in response.
            raiseAutoCheck = false;
            if (isAllChecked)
                HeaderCheckState = CheckState.Checked;
            else if(isAllUnchecked)
                HeaderCheckState = CheckState.Unchecked;
            else
                HeaderCheckState = CheckState.Indeterminate;
            raiseAutoCheck = true;
        }   

        /// <summary>
        /// Hit test for specified point
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public CellParams HitTest(Point point)
        {
            // Always reports the column under the point, header included. RowIndex is -1, with no
            // node, for the header and for any point outside the data rows.
            CellParams result = new CellParams(null, null);
            DataGridView.HitTestInfo foundInfo = innerView.HitTest(point.X, point.Y);
            result.ColumnIndex = foundInfo.ColumnIndex;
            result.Column = this.getColumnAtIndex(foundInfo.ColumnIndex);
            if (foundInfo.RowIndex < -1 || foundInfo.RowIndex >= RowsCount)
            {
                result.RowIndex = -1;
                result.Node = null;
            }
            else
            {
                result.RowIndex = foundInfo.RowIndex;
                result.Node = getNodeAtIndex(foundInfo.RowIndex);
            }
            return result;
        }

        /// <summary>
        /// Gets the visible index of the node
        /// </summary>
        /// <param name="forNode"></param>
        /// <returns></returns>
        public int GetRowIndex(TableNode forNode)
        {
            return this.getRowIndex(forNode);
        }

        /// <summary>
        /// Gets the node at specified visible index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TableNode GetNodeAtIndex(int index)
        {
            return this.getNodeAtIndex(index);
        }

        /// <summary>
        /// Scroll into specified node
        /// </summary>
        /// <param name="node"></param>
        public void ScrollIntoNode(TableNode node)
        {
            // Scrolls so the node's row sits one row below the top, which keeps one row of context
            // above it; row 7 becomes first displayed row 6, and row 0 stays at 0. Hidden nodes
            // are ignored, and errors from the grid are swallowed.
            if (node == null)
                return;
            try
            {
                int index = this.getRowIndex(node);
                if (index < 0)
                    return;
                if (index >= RowsCount)
                    return;
                int scrollIndex = index;
                if (index - 1 >= 0)
                    scrollIndex = index - 1;
                innerView.FirstDisplayedScrollingRowIndex = scrollIndex;
            }
            catch (Exception)
            {
            }
        }
        #endregion public methids    

        #region ctor
        /// <summary>
        /// Default constructor
        /// </summary>
        public Table()
        {
            // Replaces the styles from the field initializers; they are used only after
            // UseDefaultStyle is set to false.
            this.tableStyle = new TableStyle(null, null);
            this.tableHeaderStyle = new TableHeaderStyle(null, null);
            this.tableRowStyle = new TableRowStyle(null, null);
            this.columns = new ExtendedList<TableColumn>();
            this.nodes = new TableNodesList(this);
            // Edits to either list now trigger a column rebuild or a node reload.
            this.columns.ListChanged += onColumnsChanged;
            this.nodes.ListChanged += onNodesChanged;
            // Turns on user painting with double buffering so OnPaint's background and border draw
            // without flicker.
            this.SetStyle(ControlStyles.UserPaint |
                        ControlStyles.AllPaintingInWmPaint |
                        ControlStyles.DoubleBuffer |
                        ControlStyles.OptimizedDoubleBuffer, true);
            // The control itself never takes focus; focus goes to the inner grid, and the Focused
            // override reports the grid's focus instead.
            this.SetStyle(ControlStyles.Selectable, false);
            this.ResizeRedraw = true;
            // Creates the grid before reloadColumns, which needs innerView to exist.
            this.initControls();
            this.reloadColumns();
        }

        /// <summary>
        /// Outside design mode, commits any open editor at once before disposal; errors are ignored
        /// so base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!DesignMode)
                    hideEditor();
            }
            catch (Exception)
            {
            }
            base.Dispose(disposing);
        }
        #endregion ctor

        #region controls support
        /// <summary>
        /// Called from the constructor, the Columns setter and the visibility, enabled and parent
        /// change handlers. Only the first call creates the grid and wires its events; every call
        /// copies the current settings onto it again, resizes it and reloads rows.
        /// </summary>
        private void initControls()
        {
            if (innerView == null)
            {
                this.innerView = new DoubleBufferedDataGridView();
                // In virtual mode the grid keeps no cell values: onCellValueNeeded returns null
                // and onCellPaiting draws all content from the nodes, so rows are just RowCount
                // placeholders.
                this.innerView.VirtualMode = true;
                // Tab moves focus to the next control instead of between cells.
                this.innerView.StandardTab = true;
                // subscribing events
                this.innerView.KeyDown += onInnerViewKeyDown;
                this.innerView.KeyUp += onInnerViewKeyUp;
                this.innerView.MouseUp += onInnerViewMouseUp;
                this.innerView.MouseDown += onInnerViewMouseDown;
                this.innerView.MouseMove += onInnerViewMouseMove;
                this.innerView.MouseLeave += onInnerViewMouseLeave;
                this.innerView.MouseHover += onInnerViewMouseHover;
                this.innerView.MouseClick += onInnerViewMouseClick;
                this.innerView.MouseDoubleClick += onInnerViewMouseDoubleClick;
                this.innerView.CellPainting += onCellPaiting;
                this.innerView.CellValueNeeded += onCellValueNeeded;
                this.innerView.RowHeightInfoNeeded += onRowHeightInfoNeeded;
                this.innerView.SelectionChanged += onInnerViewSelectionChanged;
                this.innerView.GotFocus += onInnerViewGotFocus;
                this.innerView.LostFocus += onInnerViewLostFocus;
                this.innerView.Scroll += onInnerViewScroll;
                innerView.DragDrop += new DragEventHandler(onInnerViewDragDrop);
                innerView.DragOver += new DragEventHandler(onInnerViewDragOver);
                innerView.DragLeave += new EventHandler(onInnerViewDragLeave);
                innerView.NeedStartDragDrop += onInnerViewNeedStartDragDrop;

                this.innerView.ColumnHeadersVisible = true;

                // The grid's own borders, row headers, add and delete rows, reordering and row
                // resizing are turned off because all visuals and editing are custom; full-row
                // selection matches one node per row.
                this.innerView.CellBorderStyle = DataGridViewCellBorderStyle.None;
                this.innerView.RowHeadersVisible = false;
                this.innerView.AllowUserToAddRows = false;
                this.innerView.AllowUserToDeleteRows = false;
                this.innerView.AllowUserToOrderColumns = false;
                this.innerView.AllowUserToResizeColumns = true;
                this.innerView.AllowUserToResizeRows = false;
                this.innerView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                this.innerView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
                this.innerView.MultiSelect = false;
                this.innerView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                // The grid's own cell tooltips would compete with the delayed custom tooltip, so
                // they are disabled.
                this.innerView.ShowCellToolTips = false;
                this.Controls.Add(this.innerView);
            }
            this.innerView.MultiSelect = MultiSelect;
            this.innerView.AllowDrop = EnableDragDrop;
            // BackColor already falls back to the parent's color; if that is empty too, the grid
            // background is white.
            if (Utils.IsEmptyColor(this.BackColor))
                this.innerView.BackgroundColor = Color.White;
            else
                this.innerView.BackgroundColor = this.BackColor;
            this.innerView.BorderStyle = BorderStyle.None;
            // A header style height of 0 hides the header row; otherwise the header height is the
            // style height scaled for DPI.
            if (currentHeaderStyle.DefaultHeight == 0)
                this.innerView.ColumnHeadersVisible = false;
            else
                this.innerView.ColumnHeadersHeight = DPIUtils.GetSizeFromDpiInt(currentHeaderStyle.DefaultHeight);
            this.setControlsSizes();
            this.reloadNodes();
        }

        /// <summary>
        /// Places the grid inside the border on every side. For example, a 200x100 control with a 1
        /// px border puts the grid at (1,1) with size 198x98.
        /// </summary>
        private void setControlsSizes()
        {
            int borderSize = currentStyle.GetBorderWidth(getState());
            if (innerView != null)
            {
                innerView.Location = new Point(borderSize, borderSize);
                innerView.Size = new Size(Width - borderSize * 2, Height - borderSize * 2);
            }
        }

        /// <summary>
        /// Rebuilds every grid column from Columns, then reloads rows. The raiseHeaderInvalidate
        /// guard makes nested calls made during the rebuild return at once and blocks header
        /// repaints until the rebuild finishes.
        /// </summary>
        private void reloadColumns()
        {
            if (!raiseHeaderInvalidate)
                return;
            raiseHeaderInvalidate = false;
            innerView.Columns.Clear();
            foreach (TableColumn column in Columns)
            {
                addInnerColumn(column);
            }
            reloadNodes();
            raiseHeaderInvalidate = true;
        }

        /// <summary>
        /// Creates one placeholder text column per TableColumn, hidden columns included, so grid
        /// and list indexes always match. The ParentTable back-reference is set on each column
        /// here.
        /// </summary>
        private void addInnerColumn(TableColumn column)
        {
            column.ParentTable = this;
            DataGridViewTextBoxColumn dataGridCol = new DataGridViewTextBoxColumn();
            dataGridCol.Visible = column.Visible;            
            // A CheckBox-type column is forced to a fixed width of the checkbox glyph plus the
            // scaled horizontal padding, and this overwrites column.Width.
            if (column.ColumnType == TableColumnType.CheckBox)
            {
                column.Fixed = true;
                column.Width = CheckBox.GetCheckboxSize(StyleSet.Instance.CheckBox).Width + DPIUtils.GetSizeFromDpiInt(this.currentHeaderStyle.CheckBoxPaddings.Horizontal);
            }
            if (column.Fixed)
            {
                dataGridCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                dataGridCol.Resizable = DataGridViewTriState.False;
                dataGridCol.Width = column.Width;
            }
            else
            {
                // Non-fixed columns share the free width in proportion to their Width values used
                // as fill weights. For example, widths 150 and 50 over 400 px give roughly 300 and
                // 100 px before minimum widths apply.
                dataGridCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dataGridCol.Resizable = DataGridViewTriState.True;
                dataGridCol.FillWeight = (float)column.Width;
            }
            dataGridCol.HeaderText = column.Caption;
            dataGridCol.Name = column.FieldName;
            // The column minimum can only raise the grid's own minimum width, never lower it.
            if (column.MinimumWidth > dataGridCol.MinimumWidth)
                dataGridCol.MinimumWidth = column.MinimumWidth;
            dataGridCol.ReadOnly = true;
            // The grid never sorts; headerClicked and Sort reorder the node list instead.
            dataGridCol.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.innerView.Columns.Add(dataGridCol);
        }

        /// <summary>
        /// Gives each top-level node this table as its parent table and no parent node.
        /// </summary>
        private void setNodesParent()
        {
            foreach (TableNode node in Nodes)
            {
                node.SetParents(this, null);
            }
        }

        /// <summary>
        /// Central refresh. It saves focus and scroll, clears focus and every row, sets RowCount to
        /// the current visible count, then restores focus and scroll and applies auto height. Grid
        /// selection events are ignored throughout. During a batch, or before the grid exists, it
        /// does nothing.
        /// </summary>
        private void reloadNodes()
        {
            if (!raiseReloadNodes)
                return;
            if (innerView == null)
                return;
            raiseInnerViewSelectionChanged = false;
            try
            {
                SuspendLayout();
                TableNode oldSelectedNode = FocusedNode;
                // The grid reports -1 when no rows are displayed; that value skips the scroll
                // restore below.
                var oldscroll = innerView.FirstDisplayedScrollingRowIndex;
                // Clearing focus first means the FocusedNode setter's repaint and row selection do
                // not run against rows that are about to be removed.
                FocusedNode = null;
                innerView.Rows.Clear();

                if (Nodes == null)
                {
                    innerView.RowCount = 0;
                    return;
                }
                innerView.RowCount = getVisibleRowsCount();
                if (innerView.RowCount != 0)
                {
                    // If the focused node now sits under a collapsed parent it is no longer a row,
                    // so focus moves up to its parent node.
                    if (oldSelectedNode != null && !oldSelectedNode.ParentExpanded)
                        FocusedNode = oldSelectedNode.ParentNode;
                    else
                        FocusedNode = oldSelectedNode;
                    // A saved index equal to or beyond the last row is not restored, so the grid
                    // keeps the scroll position it chose when RowCount was set.
                    if (FocusedNode != null && oldscroll >= 0 && oldscroll < innerView.RowCount - 1)
                        innerView.FirstDisplayedScrollingRowIndex = oldscroll;
                }
                else
                    FocusedNode = null;
                setAutoHeight();
            }
            finally
            {
                ResumeLayout();
                PerformLayout();
                raiseInnerViewSelectionChanged = true;
            }
        }

        /// <summary>
        /// In multi-select mode only: selects every grid row, then builds the node list from the
        /// grid's selected rows, with grid selection events muted, and assigns it so
        /// SelectionChanged is raised once.
        /// </summary>
        private void selectAll()
        {
            if (!this.MultiSelect)
                return;
            raiseInnerViewSelectionChanged = false;
            try
            {
                this.innerView.SelectAll();
                List<TableNode> nodes = new List<TableNode>();
                foreach (DataGridViewRow row in this.innerView.SelectedRows)
                {
                    nodes.Add(getNodeAtIndex(row.Index));
                }
                this.SelectedNodes = nodes;
            }
            finally
            {
                raiseInnerViewSelectionChanged = true;
            }
        }

        /// <summary>
        /// Sets the height to twice the border width, plus the header height if headers are
        /// visible, plus the row count times the default row height. For example, border 1, header
        /// 30, rows 24 and 5 rows give 152. A 100 px cap allows 100/24 = 4 rows and gives 128.
        /// Heights from NodeHeightNeeded are not used, and the division needs a nonzero row height
        /// whenever a cap is set.
        /// </summary>
        private void setAutoHeight()
        {
            if (!AutoHeight)
                return;
            int currentHeight = 0;
            int borderSize = currentStyle.GetBorderWidth(getState());
            currentHeight += borderSize * 2;
            if (this.ColumnHeadersVisible)
                currentHeight += DPIUtils.GetSizeFromDpiInt(this.currentHeaderStyle.DefaultHeight);
            int rowsCount = getVisibleRowsCount();

            int defaultRowHeight = DPIUtils.GetSizeFromDpiInt(currentRowStyle.DefaultHeight);
            if (AutoHeightMaxValue == 0)
                currentHeight += rowsCount * defaultRowHeight;
            else
            {
                int maxRowsCount = AutoHeightMaxValue / defaultRowHeight;
                if (rowsCount > maxRowsCount)
                    rowsCount = maxRowsCount;
                currentHeight += rowsCount * defaultRowHeight;
            }
            // Changing Height raises OnSizeChanged, which resizes the grid to the new height.
            Height = currentHeight;
        }

        /// <summary>
        /// Invalidate specified node
        /// </summary>
        /// <param name="node"></param>
        private void invalidateNode(TableNode node)
        {
            // Repaints only rows that exist; a hidden node or an index beyond RowCount is ignored.
            int foundIndex = getRowIndex(node);
            if (foundIndex < 0)
                return;
            if (foundIndex >= this.innerView.RowCount)
                return;
            this.innerView.InvalidateRow(foundIndex);
        }

        /// <summary>
        /// An Into target only needs its own row repainted. A Before or After line is drawn 2 px
        /// wide across the row's top or bottom edge, so the repaint area extends 2 px above and
        /// below the row, which also covers the neighboring row's edge.
        /// </summary>
        private void invalidateNodeForDragDrop(TableNode node, DragPosition position)
        {
            int foundIndex = getRowIndex(node);
            if (position == DragPosition.Into)
            {
                this.invalidateNode(node);
                return;
            }
            Rectangle clipRect = this.innerView.GetRowDisplayRectangle(getRowIndex(node), true);
            clipRect = new Rectangle(clipRect.X, clipRect.Y - 2, clipRect.Width, clipRect.Height + 4);
            this.innerView.Invalidate(clipRect);
        }


        /// <summary>
        /// Gets the node at specified index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private TableNode getNodeAtIndex(int index)
        {
            // Walks the visible top-level nodes, each covering a block of GetVisibleNodesCount
            // rows. For example, with A covering 3 rows and B covering 1, index 0 gives A, index 2
            // falls inside A and is resolved by A.GetNodeAtIndex(2), and index 3 gives B. Negative
            // or too-large indexes give null.
            int lastIndex = 0;
            if (Nodes == null)
                return null;
            foreach (TableNode node in Nodes)
            {
                if (!node.Visible)
                    continue;
                if (lastIndex == index)
                    return node;
                int nodeVisibleCount = node.GetVisibleNodesCount();
                if (nodeVisibleCount + lastIndex > index)
                    return node.GetNodeAtIndex(index - lastIndex);
                lastIndex += nodeVisibleCount;
            }
            return null;
        }

        /// <summary>
        /// Gets the index for specified node
        /// </summary>
        /// <param name="forNode"></param>
        /// <returns></returns>
        private int getRowIndex(TableNode forNode)
        {
            // The inverse of getNodeAtIndex: each top-level node reports the target's offset
            // within its own block, and the blocks of the nodes before it are added in front.
            if (forNode == null)
                return -1;
            int lastIndex = 0;
            foreach (TableNode node in Nodes)
            {
                int index = node.GetRowIndex(forNode);
                if (index != -1)
                    return lastIndex + index;
                lastIndex += node.GetVisibleNodesCount();
            }
            return -1;
        }

        /// <summary>
        /// Gets the visible rows count
        /// </summary>
        /// <returns></returns>
        private int getVisibleRowsCount()
        {
            if (Nodes == null)
                return 0;
            int result = 0;
            foreach (TableNode node in Nodes)
            {
                result += node.GetVisibleNodesCount();
            }
            return result;
        }

        /// <summary>
        /// Gets the visible columns count
        /// </summary>
        /// <returns></returns>
        private int getVisibleColumnsCount()
        {
            int result = 0;
            foreach (TableColumn column in Columns)
            {
                if (column.Visible)
                    result++;
            }
            return result;
        }

        /// <summary>
        /// Gets the column at specifies index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private TableColumn getColumnAtIndex(int index)
        {
            // Grid column indexes equal positions in Columns because addInnerColumn adds every
            // column in order, hidden ones included; out-of-range indexes, including -1 for row
            // headers, give null.
            if (index < 0)
                return null;
            if (index >= Columns.Count)
                return null;
            return Columns[index];
        }

        /// <summary>
        /// Tree decorations (indent, arrow and checkbox) are drawn only in the first visible
        /// column, so every layout method asks this before reserving space for them.
        /// </summary>
        private bool isFirstColumn(TableColumn column)
        {
            return column.VisibleIndex == 0;
        }

        /// <summary>
        /// Searches in list order, hidden columns included, for the default editor column used by
        /// StartEditor, F2 and Return.
        /// </summary>
        private TableColumn getFirstColumnWithEditor()
        {
            foreach (TableColumn column in Columns)
            {
                if (column.AllowEditor)
                    return column;
            }
            return null;
        }

        /// <summary>
        /// Gets the rectangle for editor
        /// </summary>
        /// <param name="node"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        private Rectangle getEditorRect(TableNode node, TableColumn column)
        {
            // Starts from the cell's display rectangle and removes the same decorations drawn by
            // drawNode, so the editor covers only the text area. Child nodes lose their indent,
            // top-level nodes their arrow area, and then the checkbox and image widths are
            // removed. A node that is not a visible row gives an empty rectangle.
            int rowIndex = getRowIndex(node);
            if (rowIndex < 0)
                return Rectangle.Empty;
            Rectangle cellRect = this.innerView.GetCellDisplayRectangle(column.ColumnIndex, rowIndex, true);
            Rectangle editorRect = new Rectangle(cellRect.X,
                    cellRect.Y,
                    cellRect.Width,
                    cellRect.Height);
            int indent = 0;
            if (node.Level > 0 && isFirstColumn(column))
            {
                indent = getNodeIndent(node);
                editorRect = new Rectangle(cellRect.X + indent,
                        cellRect.Y,
                        cellRect.Width - indent,
                        cellRect.Height);
            }
            // A child node's arrow sits inside its indent, which getArrowRect places just left of
            // the indent's end, so only a top-level arrow pushes the editor further right.
            Rectangle arrowRect = getArrowRect(column, node, cellRect);
            if (!arrowRect.IsEmpty && node.Level == 0)
            {
                editorRect = new Rectangle(editorRect.X + arrowRect.Width,
                        editorRect.Y,
                        editorRect.Width - arrowRect.Width,
                        editorRect.Height);
            }
            Rectangle checkRect = getCheckBoxRect(column, node, cellRect);
            if (!checkRect.IsEmpty)
            {
                editorRect = new Rectangle(editorRect.X + checkRect.Width,
                        editorRect.Y,
                        editorRect.Width - checkRect.Width,
                        editorRect.Height);
            }
            Image nodeImage = node.GetImage(column);
            Rectangle imageRect = Rectangle.Empty;
            // Image columns show only the image with no text area, so the image width is removed
            // only for other column types; an indented child with no image still loses the left
            // image padding.
            if (nodeImage != null && (column.ColumnType != TableColumnType.Image))
            {
                int spacing = checkRect.IsEmpty && node.Level != 0 ? DPIUtils.GetSizeFromDpiInt(this.currentRowStyle.ImagePaddings.Left) : 0;
                int rectangleWidth = nodeImage.Width + spacing + DPIUtils.GetSizeFromDpiInt(this.currentRowStyle.ImagePaddings.Right);
                editorRect = new Rectangle(editorRect.X + rectangleWidth,
                    editorRect.Y,
                    editorRect.Width - rectangleWidth,
                    editorRect.Height);
            }
            else if(isFirstColumn(column) && indent > 0)
            {
                int spacing = checkRect.IsEmpty && node.Level != 0 ? DPIUtils.GetSizeFromDpiInt(this.currentRowStyle.ImagePaddings.Left) : 0;
                editorRect = new Rectangle(editorRect.X + spacing,
                    editorRect.Y,
                    editorRect.Width - spacing,
                    editorRect.Height);
            }

            // Matches where drawNode starts text. Cells with no decorations move the editor down 1
            // px; first-column cells with decorations extend it left by the text padding.
            if (column.VisibleIndex != 0 || (node.Level == 0 && imageRect.IsEmpty && arrowRect.IsEmpty && checkRect.IsEmpty))
                editorRect = new Rectangle(editorRect.X,
                    editorRect.Y + 1,
                    editorRect.Width,
                    editorRect.Height);
            else
                editorRect = new Rectangle(editorRect.X - DPIUtils.GetSizeFromDpiInt(this.currentRowStyle.TextPaddings.Left),
                    editorRect.Y,
                    editorRect.Width + DPIUtils.GetSizeFromDpiInt(this.currentRowStyle.TextPaddings.Left),
                    editorRect.Height);
            return editorRect;
        }

        /// <summary>
        /// Node and column that the open editor will write back to; hideEditor clears it after
        /// committing or cancelling.
        /// </summary>
        private CellParams activeEditorCell = null;
        /// <summary>
        /// Start editor
        /// </summary>
        /// <param name="node"></param>
        /// <param name="column"></param>
        private bool startEditor(TableNode node, TableColumn column, bool openItems)
        {
            if (node == null)
                return false;
            if (column == null)
                column = getFirstColumnWithEditor();
            if (column == null)
                return false;
            if (!column.AllowEditor)
                return false;
            if (column.ColumnType == TableColumnType.TextBox)
                startTextBoxEditor(node, column);
            else if (column.ColumnType == TableColumnType.ComboBox)
                startComboBoxEditor(node, column, false, openItems);
            else if (column.ColumnType == TableColumnType.DropDown)
                startComboBoxEditor(node, column, true, true);
            else if (column.HasButtons)
                this.clickFirstButton(node, column);
            return true;
        }

        private void clickFirstButton(TableNode node, TableColumn column)
        {
            if (ColumnButtonClick != null)
            {
                ColumnButtonClick(this, new TableNodeButtonClickEventArgs(node, column, column.Buttons[0]));
            }
        }

        /// <summary>
        /// Hosts a TextBox over the cell text area with the node's current value, null shown as
        /// empty. Leaving it commits the value through hideEditorAsync.
        /// </summary>
        private void startTextBoxEditor(TableNode node, TableColumn column)
        {
            Rectangle editorRect = getEditorRect(node, column);
            if (editorRect.IsEmpty)
                return;
            TextBox textBox = new TextBox();
            textBox.Size = editorRect.Size;
            textBox.Location = editorRect.Location;
            object value = node[column];
            textBox.Text = value == null ? string.Empty : value.ToString();
            textBox.Leave += onEditorLeave;
            // A handler may adjust or cancel the editor before it is shown; a cancelled TextBox is
            // never added to Controls and activeEditor stays unchanged.
            if (BeforeEditorShown != null)
            {
                TableEditorEventArgs args = new TableEditorEventArgs(node, column, textBox);
                BeforeEditorShown(this, args);
                if (args.Cancel)
                    return;
            }
            this.activeEditor = textBox;
            this.activeEditorCell = new CellParams(column, node);
            // The editor is a child of this control rather than the grid, is brought to the front
            // over the grid, and is focused so typing goes straight to it.
            this.Controls.Add(textBox);
            textBox.BringToFront();
            textBox.Focus();
        }

        /// <summary>
        /// Same flow as the text editor, with the column's items, popup size and NullValue as
        /// placeholder. ValueChanged also commits, so picking an item closes the editor right away.
        /// </summary>
        private void startComboBoxEditor(TableNode node, TableColumn column, bool isDropDown, bool openItems)
        {
            Rectangle editorRect = getEditorRect(node, column);
            if (editorRect.IsEmpty)
                return;
            ComboBox comboBox = new ComboBox();
            comboBox.Items = column.Items;
            comboBox.IsDropDown = isDropDown;
            comboBox.MaxPopupItemsCount = column.MaxPopupItemsCount;
            comboBox.Size = editorRect.Size;
            comboBox.Location = editorRect.Location;
            object value = node[column];
            comboBox.Text = value == null ? string.Empty : value.ToString();
            comboBox.Leave += onEditorLeave;
            comboBox.ValueChanged += onEditorValueChanged;
            comboBox.Placeholder = column.NullValue != null ? column.NullValue.ToString() : null;
            if (BeforeEditorShown != null)
            {
                TableEditorEventArgs args = new TableEditorEventArgs(node, column, comboBox);
                BeforeEditorShown(this, args);
                if (args.Cancel)
                    return;
            }
            this.activeEditor = comboBox;
            this.activeEditorCell = new CellParams(column, node);
            this.Controls.Add(comboBox);
            comboBox.BringToFront();
            comboBox.Focus();
            if (openItems)
                comboBox.OpenPopup();
        }

        private void onEditorValueChanged(object sender, EventArgs e)
        {
            this.hideEditorAsync();
        }

        private void onEditorLeave(object sender, EventArgs e)
        {
            if (sender == null)
                return;
            this.hideEditorAsync();
        }

        /// <summary>
        /// Waits about 10 ms on a separate STA thread and then calls hideEditor, which uses Invoke
        /// to run the work on the UI thread. This lets the Leave or ValueChanged event that
        /// triggered it finish before the editor is removed; errors such as Invoke after the handle
        /// is gone are swallowed.
        /// </summary>
        private void hideEditorAsync()
        {
            Thread hideEditorThread = new Thread(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(10);
                    this.hideEditor();
                }
                catch (Exception)
                {
                }
                return;
            });
            hideEditorThread.SetApartmentState(ApartmentState.STA);
            hideEditorThread.Start();
        }

        /// <summary>
        /// Calls made off the UI thread, from hideEditorAsync, are sent to the UI thread with
        /// Invoke and wait there; calls on the UI thread commit at once.
        /// </summary>
        private void hideEditor()
        {
            if (InvokeRequired)
            {
                this.Invoke(new System.Action(hideEditor));
                return;
            }
            this.hideEditor(false);
        }

        /// <summary>
        /// Unless cancelled, writes the editor's text (TextBox) or Value (ComboBox) into the node's
        /// column. In every case the finally block removes the editor, returns focus to the grid
        /// and raises AfterEditorHide. With no editor open, it returns before the try block and
        /// raises nothing.
        /// </summary>
        private void hideEditor(bool cancel)
        {
            if (activeEditorCell == null)
                return;
            if (ActiveEditor == null)
                return;
            try
            {
                if (activeEditorCell == null)
                    return;
                if (cancel)
                    return;

                // save value
                if (activeEditor is TextBox)
                {
                    activeEditorCell.Node[activeEditorCell.Column] = ActiveEditor.Text;
                }
                else if (activeEditor is ComboBox)
                {
                    activeEditorCell.Node[activeEditorCell.Column] = (ActiveEditor as ComboBox).Value;
                }
            }
            finally
            {
                this.activeEditorCell = null;
                if (this.activeEditor != null)
                {
                    // Leave is unsubscribed before the control is removed, so focus changes during
                    // removal no longer reach onEditorLeave.
                    this.activeEditor.Leave -= onEditorLeave;
                    this.Controls.Remove(this.activeEditor);
                }
                this.activeEditor = null;
                innerView.Focus();
                if (AfterEditorHide != null)
                {
                    AfterEditorHide(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Header clicks are tested in priority order: the header checkbox toggles HeaderChecked, a
        /// header button starts an editor or raises ColumnHeaderButtonClick, a CheckBox column's
        /// header toggles column.Checked, and a sortable column cycles its SortOrder. The first
        /// match returns.
        /// </summary>
        private void headerClicked(DataGridView.HitTestInfo hitTest, MouseEventArgs args)
        {
            TableColumn column = this.getColumnAtIndex(hitTest.ColumnIndex);
            // Row index -1 resolves to a null node, so this yields the header checkbox area, which
            // exists only while ShowCheckboxes, ShowHeaderCheckBox and any NeedShowCheckBoxForNode
            // veto allow it.
            Rectangle checkRect = getCheckBoxRect(hitTest.ColumnIndex, hitTest.RowIndex);
            if (!checkRect.IsEmpty && checkRect.Contains(args.Location))
            {
                this.HeaderChecked = !this.HeaderChecked;
                return;
            }
            if (column.HasHeaderButtons)
            {
                foreach (Button button in column.HeaderButtons)
                {
                    // Button.Location is written by drawHeader during painting, so hit-testing
                    // uses positions from the last paint in grid coordinates.
                    Rectangle buttonRect = new Rectangle(button.Location,
                                                            button.Size);
                    if (buttonRect.Contains(args.Location))
                    {
                        if (button.Tag is TableColumn)
                        {
                            // A button whose Tag is a TableColumn opens that column's editor on
                            // the focused node with its popup open, instead of raising the click
                            // event.
                            this.startEditor(this.FocusedNode, button.Tag as TableColumn, true);
                        }
                        else if (ColumnHeaderButtonClick != null)
                        {
                            ColumnHeaderButtonClick(this, new TableNodeButtonClickEventArgs(null, column, button));
                        }
                        return;
                    }
                }
            }
            if (column.ColumnType == TableColumnType.CheckBox && column.ShowHeaderCheckBox)
            {
                column.Checked = !column.Checked;
                return;
            }
            if (column.AllowSort)
            {
                // None and Descending both go to Ascending, and Ascending goes to Descending, so a
                // sortable column never returns to unsorted by clicking.
                if (column.SortOrder == SortOrder.None || column.SortOrder == SortOrder.Descending)
                {
                    column.SortOrder = SortOrder.Ascending;
                }
                else if (column.SortOrder == SortOrder.Ascending)
                {
                    column.SortOrder = SortOrder.Descending;
                }
            }
        }

        /// <summary>
        /// Row clicks are tested in priority order: a CheckBox column flips its bool field, the
        /// node checkbox toggles Checked, and the arrow toggles Expanded; each returns. After that,
        /// focus, column buttons, click-to-check, click events and the ClickFocusedNode editor run
        /// in turn.
        /// </summary>
        private void rowClicked(DataGridView.HitTestInfo hitTest, MouseEventArgs args)
        {
            TableColumn hittedColumn = this.getColumnAtIndex(hitTest.ColumnIndex);
            if (hittedColumn == null)
                return;
            TableNode hittedNode = this.getNodeAtIndex(hitTest.RowIndex);
            if (hittedNode == null)
                return;

            if (hittedColumn.ColumnType == TableColumnType.CheckBox)
            {
                if (!string.IsNullOrEmpty(hittedColumn.FieldName))
                {
                    bool newValue = false;
                    // The field must hold null or a bool: null becomes true, a bool is inverted,
                    // and any other type makes the cast throw.
                    object oldValue = hittedNode[hittedColumn.FieldName];
                    if (oldValue == null)
                        newValue = true;
                    else
                        newValue = !(bool)oldValue;
                    hittedNode[hittedColumn.FieldName] = newValue;
                }
                return;
            }
            Rectangle hittedCheckBoxRect = getCheckBoxRect(hitTest.ColumnIndex, hitTest.RowIndex);
            if (hittedCheckBoxRect.Contains(args.Location))
            {
                hittedNode.Checked = !hittedNode.Checked;
                return;
            }
            Rectangle hittedArrowRect = getArrowRect(hitTest.ColumnIndex, hitTest.RowIndex);
            if (hittedArrowRect.Contains(args.Location))
            {
                hittedNode.Expanded = !hittedNode.Expanded;
                return;
            }
            // In multi-select mode focus is not set here; it follows the grid's selection through
            // onInnerViewSelectionChanged.
            if (!this.MultiSelect && hittedNode != this.FocusedNode)
                this.FocusedNode = hittedNode;

            bool buttonsClicked = false;
            if (hittedColumn.HasButtons)
            {
                TableShowButtonsEventArgs e = new TableShowButtonsEventArgs(hittedNode, hittedColumn, true);
                if (NeedShowButtonsForNode != null)
                {
                    NeedShowButtonsForNode(this, e);
                }
                if (e.Show)
                {
                    // drawNode lays buttons out from textRect's right edge, which equals the
                    // cell's right edge because only left-side decorations narrow it, so these
                    // rectangles match the painted ones. For example, with the cell's right edge
                    // at 300 and buttons 20 and 24 wide, the first covers 280–300 and the second
                    // 256–280.
                    Rectangle cellRect = this.innerView.GetCellDisplayRectangle(hitTest.ColumnIndex, hitTest.RowIndex, true);
                    int buttonRight = cellRect.X + cellRect.Width;
                    int calculatedButtonsWidth = 0;
                    foreach (Button button in hittedColumn.Buttons)
                    {
                        buttonRight = buttonRight - button.Width;
                        calculatedButtonsWidth += button.Width;
                        Rectangle buttonRect = new Rectangle(buttonRight,
                                                                cellRect.Y + Convert.ToInt32((cellRect.Height - button.Height) / 2),
                                                                button.Width,
                                                                button.Height);
                        if (buttonRect.Contains(args.Location))
                        {                            
                            if (button.Tag is TableColumn)
                            {
                                this.startEditor(this.FocusedNode, button.Tag as TableColumn, true);
                            }
                            else if (ColumnButtonClick != null)
                            {
                                ColumnButtonClick(this, new TableNodeButtonClickEventArgs(hittedNode, hittedColumn, button));
                            }
                            buttonsClicked = true;
                            return;
                        }
                    }
                }
            }

            // Clicking elsewhere in a row toggles its check, except in editor columns where the
            // click starts editing; checkbox hits already returned above.
            if (ShowCheckboxes && CheckNodeOnClick && !hittedColumn.AllowEditor && !buttonsClicked)
            {
                hittedNode.Checked = !hittedNode.Checked;
            }
            // The click events carry the screen cursor position, which is convenient for showing
            // context menus.
            if (args.Button == MouseButtons.Left && NodeClick != null)
                NodeClick(this, new TableNodeClickEventArgs(hittedNode, hittedColumn, Control.MousePosition));
            else if (args.Button == MouseButtons.Right && NodeRightClick != null)
                NodeRightClick(this, new TableNodeClickEventArgs(hittedNode, hittedColumn, Control.MousePosition));

            // Called for every click; columns without AllowEditor simply get no editor because
            // startEditor returns false.
            if (EditorBehavior == TableEditorBehavior.ClickFocusedNode)
                this.startEditor(hittedNode, hittedColumn, false);
        }

        /// <summary>
        /// A double-click on the arrow toggles expansion, and one on the checkbox is ignored.
        /// Elsewhere it toggles expansion of a parent node unless double-click is reserved for
        /// editing, then raises NodeDoubleClick and, in DoubleClick mode, starts the editor.
        /// </summary>
        private void rowDoubleClicked(DataGridView.HitTestInfo hitTest, MouseEventArgs args)
        {
            TableNode hittedNode = this.getNodeAtIndex(hitTest.RowIndex);
            if (hittedNode == null)
                return;
            Rectangle hittedArrowRect = getArrowRect(hitTest.ColumnIndex, hitTest.RowIndex);
            if (hittedArrowRect.Contains(args.Location))
            {
                hittedNode.Expanded = !hittedNode.Expanded;
                return;
            }
            Rectangle hittedCheckBoxRect = getCheckBoxRect(hitTest.ColumnIndex, hitTest.RowIndex);
            if (hittedCheckBoxRect.Contains(args.Location))
            {
                return;
            }
            if (hittedNode.HasChilds && this.EditorBehavior != TableEditorBehavior.DoubleClick)
                hittedNode.Expanded = !hittedNode.Expanded;
            if (args.Button == MouseButtons.Left && NodeDoubleClick != null)
                NodeDoubleClick(this, new TableNodeClickEventArgs(hittedNode, getColumnAtIndex(hitTest.ColumnIndex), Control.MousePosition));
            if (EditorBehavior == TableEditorBehavior.DoubleClick)
                this.startEditor(hittedNode, getColumnAtIndex(hitTest.ColumnIndex), false);
        }

        /// <summary>
        /// Level 1 indents by ChildNodeIndent and each deeper level adds SecondChildNodeIndent, all
        /// DPI-scaled. For example, 16 and 12 at 100% give level 3 an indent of 16 + 2×12 = 40 px.
        /// </summary>
        private int getNodeIndent(TableNode node)
        {
            if (node.Level > 0)
            {
                if (node.Level == 1)
                    return DPIUtils.GetSizeFromDpiInt(this.currentRowStyle.ChildNodeIndent);
                else
                    return DPIUtils.GetSizeFromDpiInt(this.currentRowStyle.ChildNodeIndent) + (node.Level - 1) * DPIUtils.GetSizeFromDpiInt(this.currentRowStyle.SecondChildNodeIndent);
            }
            return 0;
        }

        /// <summary>
        /// Cached width of the expand glyph. While the sprite has no image the value stays -1 and
        /// is returned as -1.
        /// </summary>
        private int _arrowWidth = -1;
        private int getArrowWidth()
        {
            if (_arrowWidth == -1)
            {
                Image arrowImage = this.currentRowStyle.ExpandGlyphSprite.Image;
                if (arrowImage != null)
                    _arrowWidth = arrowImage.Width;
            }
            return _arrowWidth;
        }

        /// <summary>
        /// Glyph size of the shared checkbox style, measured once and cached for the life of the
        /// control.
        /// </summary>
        private Size checkBoxSize = Size.Empty;
        /// <summary>
        /// Gets the size of check box
        /// </summary>
        /// <returns></returns>
        private Size getCheckBoxSize()
        {
            if (this.checkBoxSize.IsEmpty)
                checkBoxSize = CheckBox.GetCheckboxSize(StyleSet.Instance.CheckBox);
            return this.checkBoxSize;
        }

        /// <summary>
        /// Gets the rectangle of check box
        /// </summary>
        /// <returns></returns>
        private Rectangle getCheckBoxRect(int columnIndex, int rowIndex)
        {
            if (columnIndex < 0)
                return Rectangle.Empty;
            Rectangle baseRect = innerView.GetCellDisplayRectangle(columnIndex, rowIndex, true);
            return getCheckBoxRect(this.getColumnAtIndex(columnIndex), this.getNodeAtIndex(rowIndex), baseRect);
        }

        /// <summary>
        /// Gets the rectangle of check box
        /// </summary>
        /// <returns></returns>
        private Rectangle getCheckBoxRect(TableColumn column, TableNode node, Rectangle baseRect)
        {
            if (column == null)
                return Rectangle.Empty;
            if (!ShowCheckboxes)
                return Rectangle.Empty;
            if (!isFirstColumn(column))
                return Rectangle.Empty;
            if (NeedShowCheckBoxForNode != null)
            {
                TableShowButtonsEventArgs e = new TableShowButtonsEventArgs(node, column, true);
                NeedShowCheckBoxForNode(this, e);
                if (!e.Show)
                    return Rectangle.Empty;
            }
            Size checkBoxSize = this.getCheckBoxSize();
            if (node == null && !this.ShowHeaderCheckBox)
                return Rectangle.Empty;
            int indentWidth = 0;
            if (node != null && node.Level > 0)
                indentWidth = getNodeIndent(node);
            int rightSpacing = 0;
            if (node != null && node.Level == 0)
            {
                Rectangle arrowRect = getArrowRect(column, node, baseRect);
                if (!arrowRect.IsEmpty)
                    indentWidth = arrowRect.Width;
                // A top-level node with arrow space already gets a gap from the arrow, so only the
                // left padding is added; without arrow space both paddings are added.
                rightSpacing = DPIUtils.GetSizeFromDpiInt(this.currentHeaderStyle.CheckBoxPaddings.Left);
                if (!node.HasArrowIndent)
                    rightSpacing = DPIUtils.GetSizeFromDpiInt(this.currentHeaderStyle.CheckBoxPaddings.Horizontal);
            }
            else
                rightSpacing = DPIUtils.GetSizeFromDpiInt(this.currentHeaderStyle.CheckBoxPaddings.Horizontal);
            return new Rectangle(baseRect.X + indentWidth,
                                       baseRect.Y,
                                       checkBoxSize.Width + rightSpacing,
                                       baseRect.Height);
        }

        /// <summary>
        /// Gets the rectangle of tree node arrow
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private Rectangle getArrowRect(int columnIndex, int rowIndex)
        {
            if (columnIndex < 0)
                return Rectangle.Empty;
            Rectangle baseRect = innerView.GetCellDisplayRectangle(columnIndex, rowIndex, true);

            return getArrowRect(this.getColumnAtIndex(columnIndex), this.getNodeAtIndex(rowIndex), baseRect);
        }

        /// <summary>
        /// Gets the rectangle of tree node arrow
        /// </summary>
        /// <param name="column"></param>
        /// <param name="node"></param>
        /// <param name="baseRect"></param>
        /// <returns></returns>
        private Rectangle getArrowRect(TableColumn column, TableNode node, Rectangle baseRect)
        {
            if (column == null)
                return Rectangle.Empty;
            if (node == null)
                return Rectangle.Empty;
            if (!isFirstColumn(column))
                return Rectangle.Empty;
            if (!node.HasArrowIndent)
                return Rectangle.Empty;
            int arrowWidth = this.getArrowWidth();
            int indentWidth = 0;
            if (node != null && node.Level > 0)
            {
                indentWidth += getNodeIndent(node);
            }
            int rightSpacing = DPIUtils.GetSizeFromDpiInt(this.currentRowStyle.ArrowPaddings.Horizontal);
            if (node.Level == 0)
            {
                return new Rectangle(baseRect.X + indentWidth,
                                       baseRect.Y,
                                       arrowWidth + rightSpacing,
                                       baseRect.Height);
            }
            else if (node.Level != 0)
            {
                rightSpacing = DPIUtils.GetSizeFromDpiInt(this.currentRowStyle.ArrowPaddings.Right);
            }
            return new Rectangle(baseRect.X + indentWidth - arrowWidth - rightSpacing,
                                       baseRect.Y,
                                       arrowWidth + rightSpacing,
                                       baseRect.Height);
        }
        #endregion controls suport

        #region event handlers
        /// <summary>
        /// Keeps the grid inset by the border whenever the control resizes, including resizes made
        /// by setAutoHeight.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.setControlsSizes();
        }

        /// <summary>
        /// Visibility, enabled state and parent all affect what initControls copies: the parent's
        /// back color, and a border width that depends on the enabled state.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            this.initControls();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            this.initControls();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            this.initControls();
        }

        /// <summary>
        /// Reports focus held by the inner grid, since this control is not selectable itself;
        /// drawNode relies on this for focused styles and the focus rectangle.
        /// </summary>
        public override bool Focused
        {
            get
            {
                if (innerView.Focused)
                    return true;
                return base.Focused;
            }
        }

        /// <summary>
        /// Row colors depend on focus, so both this control and the grid are repainted; the grid's
        /// own focus changes reach here through onInnerViewLostFocus.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            this.Invalidate();
            this.innerView.Invalidate();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Focus given to this control is passed on to the grid, where keyboard handling happens.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            this.Invalidate();
            this.innerView.Focus();
            this.innerView.Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            this.tryShowTooltip();
        }

        /// <summary>
        /// Clears every hover and pressed look and hides any tooltip, which also stops a pending
        /// tooltip timer.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.resetStates();
            if (ShowTooltips)
                showTooltip(null, Point.Empty);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (ShowTooltips)
                innerView.DoResetMouseEventArgs();
        }

        #region innerView methods
        /// <summary>
        /// Each row's height is the DPI-scaled style default unless NodeHeightNeeded returns a
        /// different unscaled value, which is then scaled.
        /// </summary>
        private void onRowHeightInfoNeeded(object sender, DataGridViewRowHeightInfoNeededEventArgs e)
        {
            e.Height = DPIUtils.GetSizeFromDpiInt(currentRowStyle.DefaultHeight);
            if (NodeHeightNeeded != null)
            {
                TableNodeHeightNeededEventArgs args = new TableNodeHeightNeededEventArgs(this.getNodeAtIndex(e.RowIndex), currentRowStyle.DefaultHeight);
                NodeHeightNeeded(this, args);
                e.Height = DPIUtils.GetSizeFromDpiInt(args.Height);
            }
        }

        /// <summary>
        /// Cells never hold values; all text comes from node.GetText when drawNode paints.
        /// </summary>
        private void onCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            e.Value = null;
        }
        #endregion innerView methods

        #region data handlers
        /// <summary>
        /// After any change to the node list: re-parents top-level nodes and drops selected nodes
        /// the list no longer contains, then reloads rows and syncs the header checkbox. Contains
        /// checks only the top-level list, so a selected child node is dropped from the selection
        /// too.
        /// </summary>
        void onNodesChanged(object sender, EventArgs e)
        {
            this.setNodesParent();
            if (SelectedNodes != null && SelectedNodes.Count > 0)
            {
                List<TableNode> newNodes = new List<TableNode>();
                foreach (TableNode node in SelectedNodes)
                {
                    if (Nodes != null && Nodes.Contains(node))
                        newNodes.Add(node);
                }
                SelectedNodes = newNodes;
            }
            reloadNodes();
            UpdateHaderCheckBoxState();
        }

        void onColumnsChanged(object sender, EventArgs e)
        {
            this.reloadColumns();
        }
        #endregion data handlers

        #region innerView event handlers

        /// <summary>
        /// Key events from the grid are raised again on this control so subscribers to the Table
        /// see typing inside the grid.
        /// </summary>
        void onInnerViewKeyDown(object sender, KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        void onInnerViewKeyUp(object sender, KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }

        void onInnerViewMouseLeave(object sender, EventArgs e)
        {
            this.resetStates();
            this.OnMouseLeave(e);
        }

        /// <summary>
        /// Updates hover states from a grid hit-test. A point outside rows and header clears them
        /// all. Otherwise the checkbox, cell, header-button and row-button hover states are set,
        /// then the move is raised on this control with grid coordinates.
        /// </summary>
        void onInnerViewMouseMove(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo foundInfo = innerView.HitTest(e.X, e.Y);
            if (foundInfo.RowIndex < -1 || foundInfo.RowIndex >= RowsCount)
            {
                mouseOverCell = null;
                mouseOverCheckBox = null;
                mouseOverButton = null;
                mouseOverHeaderButton = null;
            }
            else
            {
                Rectangle checkRect = getCheckBoxRect(foundInfo.ColumnIndex, foundInfo.RowIndex);
                if (checkRect.Contains(e.Location))
                    mouseOverCheckBox = new CellParams(foundInfo.ColumnIndex, foundInfo.RowIndex);
                else
                    mouseOverCheckBox = null;
                mouseOverCell = new CellParams(foundInfo.ColumnIndex, foundInfo.RowIndex);                
                checkMouseOnHeaderButtons(foundInfo, e.Location, ControlState.Hover);
                checkMouseOnButtons(foundInfo, e.Location, ControlState.Hover);
            }
            this.OnMouseMove(e);
        }

        void onInnerViewMouseHover(object sender, EventArgs e)
        {
            this.OnMouseHover(e);
        }

        void onInnerViewMouseClick(object sender, MouseEventArgs e)
        {
            base.OnMouseClick(e);
        }

        /// <summary>
        /// Header buttons are matched against the Location drawHeader stored at the last paint. A
        /// column without header buttons, or an index of -1, clears the state for the requested
        /// kind.
        /// </summary>
        private void checkMouseOnHeaderButtons(DataGridView.HitTestInfo hitTest, Point mousePoint, ControlState forState)
        {
            if (hitTest.ColumnIndex < 0)
            {
                if (forState == ControlState.Hover)
                    mouseOverHeaderButton = null;
                else if(forState == ControlState.Pressed)
                    mousePressedOnHeaderButton = null;
                return;
            }
            TableColumn hittedColumn = this.getColumnAtIndex(hitTest.ColumnIndex);
            if (!hittedColumn.HasHeaderButtons)
            {
                if (forState == ControlState.Hover)
                    mouseOverHeaderButton = null;
                else if (forState == ControlState.Pressed)
                    mousePressedOnHeaderButton = null;
                return;
            }
            foreach (Button button in hittedColumn.HeaderButtons)
            {
                Rectangle buttonRect = new Rectangle(button.Location,
                                                        button.Size);
                if (buttonRect.Contains(mousePoint))
                {
                    if (forState == ControlState.Hover)
                        mouseOverHeaderButton = new CellParams(hitTest.ColumnIndex, -1, button);
                    else if (forState == ControlState.Pressed)
                        mousePressedOnHeaderButton = new CellParams(hitTest.ColumnIndex, -1, button);
                    return;
                }
            }
            mouseOverHeaderButton = null;
        }

        /// <summary>
        /// One Button instance is drawn in every row of its column, so its Location holds the
        /// position from the row painted most recently.
        /// </summary>
        private void checkMouseOnButtons(DataGridView.HitTestInfo hitTest, Point mousePoint, ControlState forState)
        {
            if (hitTest.ColumnIndex < 0)
            {
                if (forState == ControlState.Hover)
                    mouseOverButton = null;
                else if (forState == ControlState.Pressed)
                    mousePressedOnButton = null;
                return;
            }
            TableColumn hittedColumn = this.getColumnAtIndex(hitTest.ColumnIndex);
            if (!hittedColumn.HasButtons)
            {
                if (forState == ControlState.Hover)
                    mouseOverButton = null;
                else if (forState == ControlState.Pressed)
                    mousePressedOnButton = null;
                return;
            }
            foreach (Button button in hittedColumn.Buttons)
            {
                Rectangle buttonRect = new Rectangle(button.Location,
                                                        button.Size);
                if (buttonRect.Contains(mousePoint))
                {
                    if (forState == ControlState.Hover)
                        mouseOverButton = new CellParams(hitTest.ColumnIndex, hitTest.RowIndex, button);
                    else if (forState == ControlState.Pressed)
                        mousePressedOnButton = new CellParams(hitTest.ColumnIndex, hitTest.RowIndex, button);
                    return;
                }
            }
            mouseOverButton = null;
        }

        /// <summary>
        /// A press on a checkbox records only the checkbox press and clears the other pressed
        /// states; any other press records the cell and checks for header and row buttons.
        /// </summary>
        void onInnerViewMouseDown(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo foundInfo = innerView.HitTest(e.X, e.Y);
            if (foundInfo.RowIndex < -1 || foundInfo.RowIndex >= RowsCount)
            {
                mousePressedOnCell = null;
                mousePressedOnCheckBox = null;
                mousePressedOnButton = null;
                mousePressedOnHeaderButton = null;
            }
            else
            {
                Rectangle checkRect = getCheckBoxRect(foundInfo.ColumnIndex, foundInfo.RowIndex);
                if (checkRect.Contains(e.Location))
                {
                    mousePressedOnCell = null;
                    mousePressedOnButton = null;
                    mousePressedOnHeaderButton = null;
                    mousePressedOnCheckBox = new CellParams(foundInfo.ColumnIndex, foundInfo.RowIndex);
                }
                else
                {
                    mousePressedOnCheckBox = null;
                    mousePressedOnCell = new CellParams(foundInfo.ColumnIndex, foundInfo.RowIndex);                                
                    checkMouseOnHeaderButtons(foundInfo, e.Location, ControlState.Pressed);
                    checkMouseOnButtons(foundInfo, e.Location, ControlState.Pressed);
                }                
            }
            this.OnMouseDown(e);
        }

        /// <summary>
        /// Clears the drop target and all pressed states before dispatching. Header clicks within 3
        /// px of a column edge are ignored for non-checkbox columns, since that zone resizes
        /// columns; for example, for a header at x 100 and width 150, clicks at x ≤ 103 or x ≥ 247
        /// do nothing.
        /// </summary>
        void onInnerViewMouseUp(object sender, MouseEventArgs e)
        {
            dragOverNode = null;
            mousePressedOnCell = null;
            mousePressedOnCheckBox = null;
            mousePressedOnButton = null;
            mousePressedOnHeaderButton = null;
            DataGridView.HitTestInfo foundInfo = innerView.HitTest(e.X, e.Y);
            if (foundInfo.RowIndex == -1 && foundInfo.ColumnIndex >= 0)
            {
                if (getColumnAtIndex(foundInfo.ColumnIndex).ColumnType != TableColumnType.CheckBox)
                {
                    Rectangle columnHeaderRect = innerView.GetCellDisplayRectangle(foundInfo.ColumnIndex, -1, false);
                    if (e.X <= columnHeaderRect.X + 3)
                        return;
                    if (e.X >= columnHeaderRect.X + columnHeaderRect.Width - 3)
                        return;
                }
                this.headerClicked(foundInfo, e);
            }
            else if (foundInfo.RowIndex >= 0 && foundInfo.RowIndex < RowsCount)
            {
                this.rowClicked(foundInfo, e);
            }
            this.OnMouseUp(e);
        }

        void onInnerViewMouseDoubleClick(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo foundInfo = innerView.HitTest(e.X, e.Y);
            // Header double-clicks are filtered out; only double-clicks on real data rows reach
            // rowDoubleClicked.
            if (foundInfo.RowIndex != -1 || foundInfo.ColumnIndex < 0)
            {
                if (foundInfo.RowIndex >= 0 && foundInfo.RowIndex < RowsCount)
                {
                    this.rowDoubleClicked(foundInfo, e);
                }
            }
        }

        /// <summary>
        /// Copies the grid's selection into FocusedNode and SelectedNodes when the user changes it.
        /// The first selected grid row becomes the focused node. With raiseFocusedChanged lowered,
        /// the FocusedNode setter does not push the selection back into the grid.
        /// </summary>
        void onInnerViewSelectionChanged(object sender, EventArgs e)
        {
            if (!this.raiseInnerViewSelectionChanged)
                return;
            raiseFocusedChanged = false;
            if (innerView.SelectedRows == null || innerView.SelectedRows.Count == 0)
            {
                FocusedNode = null;
            }
            else
            {
                FocusedNode = getNodeAtIndex(innerView.SelectedRows[0].Index);
            }
            if (FocusedNode == null)
                SelectedNodes = null;
            else
            {
                List<TableNode> selectedNodesTemp = new List<TableNode>();
                // In single-select mode the selection is exactly the focused node; in multi-select
                // mode it is every selected grid row.
                if (!this.MultiSelect)
                    selectedNodesTemp.Add(FocusedNode);
                else if (innerView.SelectedRows == null)
                    selectedNodesTemp = null;
                else if (innerView.SelectedRows.Count == 0)
                    selectedNodesTemp = null;
                else
                {
                    foreach (DataGridViewRow row in innerView.SelectedRows)
                    {
                        selectedNodesTemp.Add(getNodeAtIndex(row.Index));
                    }
                }
                SelectedNodes = selectedNodesTemp;
            }
            raiseFocusedChanged = true;
        }

        void onInnerViewLostFocus(object sender, EventArgs e)
        {
            this.OnLostFocus(EventArgs.Empty);
        }

        /// <summary>
        /// When the grid gains focus with nothing focused, focus goes to the first top-level node
        /// so keyboard commands have a target.
        /// </summary>
        void onInnerViewGotFocus(object sender, EventArgs e)
        {
            this.OnGotFocus(EventArgs.Empty);
            if (FocusedNode == null)
                FocusedNode = this.FirstNode;
        }

        /// <summary>
        /// Scrolling moves the cell under an open editor, so the editor is committed and removed at
        /// once, synchronously.
        /// </summary>
        void onInnerViewScroll(object sender, ScrollEventArgs e)
        {
            this.hideEditor();
        }

        #region Drag&Drop

        /// <summary>
        /// Schedules one scroll step 100 ms ahead; further calls before the tick are ignored, apart
        /// from nothing changing, so dragging scrolls at a steady rate.
        /// </summary>
        private void scrollAsync(Boolean top)
        {
            if (scrollingInProgress)
                return;
            scrollingInProgress = true;
            if (scrollingTimer == null)
            {
                scrollingTimer = new System.Windows.Forms.Timer();
                scrollingTimer.Interval = 100;
                scrollingTimer.Tick += onScrollingTimerTick;
            }
            scrollingDirection = top;
            scrollingTimer.Start();
        }

        /// <summary>
        /// Converts the target node and position into an insert index among its siblings; After
        /// adds one, and the result is clamped to 0..count. For example, a target at index 2 with
        /// After gives 3.
        /// </summary>
        private int getOverIndex(TableNode overNode, DragPosition position)
        {
            int index = 0;
            int count = 0;
            if (overNode.ParentNode != null)
            {
                count = overNode.ParentNode.Nodes.Count;
                index = overNode.ParentNode.Nodes.IndexOf(overNode);
            }
            else
            {
                count = Nodes.Count;
                index = Nodes.IndexOf(overNode);
            }
            if (position == DragPosition.After)
                index++;
            if (index < 0)
                index = 0;
            if (index > count)
                index = count;
            return index;
        }

        /// <summary>
        /// True when two or more nodes, already sorted, have consecutive Index values: 2,3,4 gives
        /// true and 2,4 gives false. A single node gives false.
        /// </summary>
        private Boolean isThroughIndexes(List<TableNode> nodes)
        {
            if (nodes.Count == 1)
                return false;
            int prevIndex = -1;
            foreach (TableNode node in nodes)
            {
                if (prevIndex != -1)
                {
                    if (node.Index - prevIndex > 1)
                        return false;
                }
                prevIndex = node.Index;
            }
            return true;
        }

        /// <summary>
        /// Finds dragged nodes that would land where they already are. For Before, the index is
        /// lowered so it names the sibling just above the target. A contiguous block that covers
        /// the insert point is dropped entirely; otherwise a same-parent node at that index is
        /// dropped. For example, dropping node 4 before node 5 does nothing.
        /// </summary>
        private List<TableNode> getNodesToRemove(List<TableNode> dragNodes, CellParams overNode, int insertIndex)
        {
            List<TableNode> nodesToRemove = new List<TableNode>();
            if (overNode.DragPosition == DragPosition.Before)
                insertIndex--;

            if (isThroughIndexes(dragNodes) && insertIndex >= dragNodes[0].Index && insertIndex <= dragNodes[dragNodes.Count - 1].Index)
                return new List<TableNode>(dragNodes);

            for (int i = dragNodes.Count - 1; i >= 0; i--)
            {
                TableNode dragNode = dragNodes[i];
                if ((dragNode.ParentNode == null && overNode.Node.ParentNode == null) || dragNode.ParentNode == overNode.Node.ParentNode)
                {
                    if (dragNode.Index == insertIndex)
                        nodesToRemove.Add(dragNode);
                }
            }
            return nodesToRemove;
        }

        /// <summary>
        /// Moves each dragged node inside one batch, going from last to first, and skips nodes
        /// already in place. Going in reverse while inserting at a fixed index, at position 0 for
        /// Into, or just after the target for After keeps the dragged nodes in their original
        /// order.
        /// </summary>
        private void sortDragNodes(List<TableNode> dragNodes, CellParams overNode, int insertIndex)
        {
            Boolean raiseReload = false;
            if (raiseReloadNodes)
            {
                this.BeginLoadNodes();
                raiseReload = true;
            }
            try
            {
                for (int i = dragNodes.Count - 1; i >= 0; i--)
                {
                    TableNode dragNode = dragNodes[i];

                    if ((dragNode.ParentNode == null && overNode.Node.ParentNode == null)
                        || dragNode.ParentNode == overNode.Node.ParentNode)
                    {
                        if (overNode.DragPosition == DragPosition.After
                            && dragNode.Index == insertIndex)
                        {
                            continue;
                        }
                        if (overNode.DragPosition == DragPosition.Before
                            && dragNode.Index == insertIndex - 1)
                        {
                            continue;
                        }
                        // Removing an earlier sibling shifts the target down by one.
                        if (overNode.DragPosition == DragPosition.Before
                            && dragNode.Index < insertIndex)
                        {
                            insertIndex--;
                        }
                    }

                    // Each node is removed from whichever list owns it, its parent's children or
                    // the top-level list, before it is reinserted.
                    if (dragNode.ParentNode != null)
                        dragNode.ParentNode.Nodes.Remove(dragNode);
                    else
                        this.Nodes.Remove(dragNode);
                    if (overNode.DragPosition == DragPosition.Into)
                    {
                        overNode.Node.Nodes.Insert(0, dragNode);
                    }
                    else if (overNode.Node.ParentNode == null)
                    {
                        if (overNode.DragPosition == DragPosition.After)
                        {
                            insertIndex = Nodes.IndexOf(overNode.Node);
                            if (overNode.DragPosition == DragPosition.After)
                                insertIndex++;
                        }
                        this.Nodes.Insert(insertIndex, dragNode);
                    }
                    else
                    {
                        if (overNode.DragPosition == DragPosition.After)
                        {
                            insertIndex = overNode.Node.ParentNode.Nodes.IndexOf(overNode.Node);
                            if (overNode.DragPosition == DragPosition.After)
                                insertIndex++;
                        }
                        overNode.Node.ParentNode.Nodes.Insert(insertIndex, dragNode);
                    }
                }
            }
            finally
            {
                if (raiseReload)
                    this.EndLoadNodes();
            }
        }

        /// <summary>
        /// Starts a drag of the current selection only when drag-drop is enabled and every selected
        /// node is on the same level. NodesDragStart can cancel, with Ctrl reported as Copy.
        /// NodeClick is raised for the row under the last left press before the drag starts, and
        /// the selection list itself is the drag data.
        /// </summary>
        private void onInnerViewNeedStartDragDrop(object sender, EventArgs e)
        {
            if (!this.EnableDragDrop)
                return;
            if (SelectedNodes == null)
                return;
            if (SelectedNodes.Count == 0)
                return;

            int level = -1;
            Boolean onSameLevel = true;
            foreach (TableNode node in SelectedNodes)
            {
                if (level == -1)
                    level = node.Level;
                else if (node.Level != level)
                    onSameLevel = false;
            }
            if (!onSameLevel)
                return;
            TableNodesDragDropEventArgs dragArgs = new TableNodesDragDropEventArgs(SelectedNodes, null, DragPosition.None);
            dragArgs.Copy = Control.ModifierKeys.HasFlag(Keys.Control);
            if (NodesDragStart != null)
                NodesDragStart(this, dragArgs);
            if (dragArgs.Cancel)
                return;
            if (NodeClick != null && innerView.LastLeftMouseDownArgs != null)
            {
                DataGridView.HitTestInfo foundInfo = innerView.HitTest(innerView.LastLeftMouseDownArgs.X, innerView.LastLeftMouseDownArgs.Y);
                if (foundInfo.RowIndex >= 0 && foundInfo.RowIndex < RowsCount)
                {
                    TableColumn column = this.getColumnAtIndex(foundInfo.ColumnIndex);
                    if (column == null)
                        return;
                    TableNode node = this.getNodeAtIndex(foundInfo.RowIndex);
                    if (column != null && node != null)
                
                        NodeClick(this, new TableNodeClickEventArgs(node, column, innerView.LastLeftMouseDownArgs.Location));
                }
            }
            DoDragDrop(this.SelectedNodes, DragDropEffects.Move);
        }

        /// <summary>
        /// Chooses the drop target and position under a grid point. The header area maps to before
        /// the first node in column 0 and after the last node elsewhere, and space below the rows
        /// maps to after the last node.
        /// </summary>
        private void getDragOverParams(DragEventArgs e, Point point, List<TableNode> dragNodes,
               ref TableNode overNode, ref DragPosition overPosition)
        {
            DataGridView.HitTestInfo foundInfo = this.innerView.HitTest(point.X, point.Y);
            overNode = null;
            overPosition = DragPosition.None;
            if (foundInfo.RowIndex < 0)
            {
                overNode = foundInfo.ColumnIndex == 0 ? FirstNode : LastNode;
                overPosition = foundInfo.ColumnIndex == 0 ? DragPosition.Before : DragPosition.After;
                return;
            }
            else if (foundInfo.RowIndex >= this.innerView.RowCount)
            {
                overNode = LastNode;
                overPosition = DragPosition.After;
                return;
            }
            overNode = this.getNodeAtIndex(foundInfo.RowIndex);

            Rectangle cellRect = this.innerView.GetCellDisplayRectangle(foundInfo.ColumnIndex,
                                                                foundInfo.RowIndex, true);
            TableNodesDragIntoEventArgs dragIntoArgs = new TableNodesDragIntoEventArgs(dragNodes, overNode, DragPosition.Into);
            // Bit 8 of DragEventArgs.KeyState is the Ctrl key, reported to handlers as a copy
            // request.
            dragIntoArgs.Copy = (e.KeyState & 8) == 8;
            if (NodesDragInto != null)
                NodesDragInto(this, dragIntoArgs);
            // With Into allowed the row is split into thirds, otherwise into halves. For example,
            // a 24 px row at y 48 gives Before under 56, Into under 64 and After beyond; without
            // Into, Before is under 60.
            if (dragIntoArgs.Allow)
            {
                int heightPart = Convert.ToInt32(cellRect.Height / 3);
                if (point.Y < cellRect.Y + heightPart)
                    overPosition = DragPosition.Before;
                else if (point.Y < cellRect.Y + heightPart * 2)
                    overPosition = DragPosition.Into;
                else
                    overPosition = DragPosition.After;
            }
            else
            {
                int heightPart = Convert.ToInt32(cellRect.Height / 2);
                if (point.Y < cellRect.Y + heightPart)
                    overPosition = DragPosition.Before;
                else
                    overPosition = DragPosition.After;
            }
        }

        /// <summary>
        /// Validates each drag-over step. It accepts only a List&lt;TableNode&gt; payload, copies
        /// it and sorts it by Index, finds the target, auto-scrolls near the edges, and rejects
        /// targets in another table, the dragged nodes themselves or their descendants. It then
        /// removes nodes that would not move and lets NodesDragOver veto before it records the
        /// target and allows Move.
        /// </summary>
        void onInnerViewDragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(typeof(List<TableNode>)))
            {
                dragOverNode = null;
                e.Effect = DragDropEffects.None;
                return;
            }

            List<TableNode> dragNodes = new List<TableNode>(
                                    (e.Data.GetData(typeof(List<TableNode>))) as List<TableNode>);
            dragNodes.Sort(delegate(TableNode node1,
                                    TableNode node2)
                                {
                                    return node1.Index.CompareTo(node2.Index);
                                });
            // DragEventArgs coordinates are screen-based, so they are mapped into grid coordinates
            // before any hit-testing.
            Point currentMousePoint = this.innerView.PointToClient(new Point(e.X, e.Y));
            DataGridView.HitTestInfo foundInfo = this.innerView.HitTest(currentMousePoint.X, currentMousePoint.Y);
            TableNode overNode = null;
            DragPosition overPosition = DragPosition.None;
            this.getDragOverParams(e, currentMousePoint, dragNodes,
                        ref overNode, ref overPosition);
            int rowHeight = DPIUtils.GetSizeFromDpiInt(this.currentRowStyle.DefaultHeight);
            // The top zone is two row heights when headers are visible, to include the header row,
            // or one row otherwise; the bottom zone is the last row height of the grid.
            if (currentMousePoint.Y <= (ColumnHeadersVisible ? rowHeight * 2 : rowHeight))
            {
                scrollAsync(true);
                this.getDragOverParams(e, currentMousePoint, dragNodes,
                        ref overNode, ref overPosition);
            }
            else if (currentMousePoint.Y >= this.innerView.Height - rowHeight)
            {
                scrollAsync(false);
                this.getDragOverParams(e, currentMousePoint, dragNodes,
                        ref overNode, ref overPosition);
            }

            if (overNode != null)
            {
                foreach (TableNode node in dragNodes)
                {
                    // Dropping onto a dragged node or into its own subtree would detach it from
                    // the tree, and nodes from another table cannot be reordered here, so such
                    // targets are refused.
                    if (node.ParentTable != overNode.ParentTable
                        || node == overNode || overNode.HasParent(node))
                    {
                        overNode = null;
                        break;
                    }
                }
            }

            if (overNode == null)
            {
                dragOverNode = null;
                e.Effect = DragDropEffects.None;
                return;
            }

            int insertIndex = getOverIndex(overNode, overPosition);
            List<TableNode> nodesToRemove = getNodesToRemove(dragNodes, new CellParams(overNode, overPosition), insertIndex);
            if (nodesToRemove.Count > 0)
            {
                foreach (TableNode node in nodesToRemove)
                {
                    dragNodes.Remove(node);
                }
                // If every dragged node would stay where it is, the drop is refused so no
                // indicator is shown.
                if (dragNodes.Count == 0)
                {
                    dragOverNode = null;
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }
            if (NodesDragOver != null)
            {
                TableNodesDragDropEventArgs dragArgs = new TableNodesDragDropEventArgs(dragNodes, overNode, overPosition);
                dragArgs.Copy = (e.KeyState & 8) == 8;
                NodesDragOver(this, dragArgs);
                if (dragArgs.Cancel)
                {
                    dragOverNode = null;
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }

            dragOverNode = new CellParams(overNode, overPosition);
            // The effect is always Move; the Copy flag is only reported to handlers.
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Disables itself so each scheduled step runs once, moves the first displayed row one step
        /// (never above row 0), and allows the next step to be scheduled.
        /// </summary>
        void onScrollingTimerTick(object sender, EventArgs e)
        {
            if (scrollingTimer != null)
                scrollingTimer.Enabled = false;
            if (scrollingDirection && innerView.FirstDisplayedScrollingRowIndex >= 1)
                innerView.FirstDisplayedScrollingRowIndex += -1;
            if (!scrollingDirection)
                innerView.FirstDisplayedScrollingRowIndex += 1;
            scrollingInProgress = false;
        }

        void onInnerViewDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Uses the target recorded by the last accepted DragOver, copied before dragOverNode
            // is cleared, because clearing it repaints and forgets the indicator.
            CellParams overNode = new CellParams(dragOverNode.Node, dragOverNode.DragPosition);
            dragOverNode = null;

            List<TableNode> dragNodes = new List<TableNode>(
                                    (e.Data.GetData(typeof(List<TableNode>))) as List<TableNode>);
            dragNodes.Sort(delegate(TableNode node1,
                                    TableNode node2)
                                {
                                    return node1.Index.CompareTo(node2.Index);
                                });
            // No-op nodes are computed again so the dropped set matches what DragOver showed; if
            // nothing would move, the drop ends silently.
            int insertIndex = getOverIndex(overNode.Node, overNode.DragPosition);
            List<TableNode> nodesToRemove = getNodesToRemove(dragNodes, overNode, insertIndex);
            if (nodesToRemove.Count > 0)
            {
                foreach (TableNode node in nodesToRemove)
                {
                    dragNodes.Remove(node);
                }
                if (dragNodes.Count == 0)
                    return;
            }
            if (NodesDragDrop != null)
            {
                TableNodesDragDropEventArgs dragArgs = new TableNodesDragDropEventArgs(dragNodes, overNode.Node, overNode.DragPosition);
                dragArgs.Copy = (e.KeyState & 8) == 8;
                NodesDragDrop(this, dragArgs);
                if (dragArgs.Cancel)
                {
                    dragOverNode = null;
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }
            // The move runs only if NodesDragDrop did not cancel; NodesAfterDrop then receives the
            // nodes in their new places.
            sortDragNodes(dragNodes, overNode, insertIndex);
            if (NodesAfterDrop != null)
            {
                TableNodesDragDropEventArgs dragArgs = new TableNodesDragDropEventArgs(dragNodes, overNode.Node, overNode.DragPosition);
                dragArgs.Copy = (e.KeyState & 8) == 8;
                NodesAfterDrop(this, dragArgs);
            }
        }

        void onInnerViewDragLeave(object sender, EventArgs e)
        {
            dragOverNode = null;
        }
        
        #endregion Drag&Drop
        #endregion innerView event handlers

        #region keyboard events
        /// <summary>
        /// Space toggles the focused node's check without consuming the key. Left, Right, Add,
        /// Subtract and Multiply expand or collapse the focused parent while no editor is open. F2
        /// and Return open or commit editors, Escape cancels one, and Ctrl+A, Home, End and the
        /// context-menu key handle selection, focus and right-click.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            if (ShowCheckboxes && CheckNodeOnSpaceKey && keyData == Keys.Space && this.FocusedNode != null)
            {
                this.FocusedNode.Checked = !this.FocusedNode.Checked;
            }

            if (!this.IsEditorActive)
            {
                if (keyData == Keys.Left || keyData == Keys.Right 
                    || keyData == Keys.Add || keyData == Keys.Subtract
                    || keyData == Keys.Multiply)
                {
                    if (this.FocusedNode != null && this.FocusedNode.HasChilds)
                    {
                        if (keyData == Keys.Multiply)
                            this.FocusedNode.ExpandAll();
                        else
                            this.FocusedNode.Expanded = keyData == Keys.Right || keyData == Keys.Add;
                    }
                }
            }

            if ((keyData == Keys.F2 || keyData == Keys.Return) && EditorBehavior != TableEditorBehavior.Programmatically)
            {
                if (ActiveEditor == null && EditorBehavior != TableEditorBehavior.Programmatically)
                {
                    // Return is consumed only when an editor was started, so the grid does not
                    // also move to the next row; F2 still passes through.
                    if(this.startEditor(this.FocusedNode, null, false) && keyData == Keys.Return)
                        return true;
                }
                else if (ActiveEditor != null)
                {
                    hideEditor();
                }
            }
            else if (keyData == Keys.Return)
            {
                if (ActiveEditor != null)
                    hideEditor();
            }
            else if (keyData == Keys.Escape)
            {
                // Escape closes the editor without writing its text back to the node.
                if (ActiveEditor != null)
                    hideEditor(true);
            }
            else if (!this.IsEditorActive && MultiSelect && keyData == (Keys.A | Keys.Control))
            {
                this.selectAll();
                return true;
            }
            else if (!this.IsEditorActive && keyData == Keys.Home)
            {
                if (Nodes != null)
                    FocusedNode = this.FirstNode;
            }
            else if (!this.IsEditorActive && keyData == Keys.End)
            {
                if (Nodes != null)
                {
                    int endIndex = RowsCount - 1;
                    TableNode endNode = getNodeAtIndex(endIndex);
                    if (endNode != null)
                        FocusedNode = endNode;
                }
            }
            else if (!this.IsEditorActive && keyData == Keys.Apps)
            {
                if (FocusedNode != null && Columns != null && Columns.Count > 0 && NodeRightClick != null)
                {
                    // The context-menu key opens the right-click menu at the bottom-left of the
                    // focused node's first-column text area, converted to screen coordinates.
                    Rectangle r = this.getEditorRect(FocusedNode, Columns[0]);
                    NodeRightClick(this, new TableNodeClickEventArgs(FocusedNode,
                                                                     Columns[0],
                                                                     this.PointToScreen(new Point(r.Left, r.Bottom))));
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion keyboard events

        #region own event handlers
        /// <summary>
        /// Paints only what the grid leaves uncovered: the background, with the parent's color as
        /// fallback, and the outer border. Brushes and pens are disposed right after use.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect = DisplayRectangle;
            ControlState state = this.getState();
            Color backColor = currentStyle.GetBackColor(state);
            if (Utils.IsEmptyColor(backColor))
                backColor = Utils.GetParentBackColor(this);
            SolidBrush backBrush = new SolidBrush(backColor);
            e.Graphics.FillRectangle(backBrush, rect);
            backBrush.Dispose();
            backBrush = null;
            int borderWidth = currentStyle.GetBorderWidth(state);
            if (borderWidth >= 1)
            {
                if (ShowBorder)
                {
                    Color borderColor = currentStyle.GetBorderColor(state);
                    if (!Utils.IsEmptyColor(borderColor))
                    {
                        Pen borderPen = new Pen(borderColor, borderWidth);
                        // The rectangle is shrunk by the pen width so the right and bottom lines
                        // fall inside the control; for example, a 200 px wide control with a 1 px
                        // border draws from x 0 to 199.
                        Rectangle newRect = new Rectangle(rect.X, rect.Y, rect.Width - borderWidth, rect.Height - borderWidth);
                        e.Graphics.DrawRectangle(borderPen, newRect);
                        borderPen.Dispose();
                        borderPen = null;
                    }
                }
            }
        }

        /// <summary>
        /// Marks every cell as handled so the grid draws nothing itself; header cells (row -1) and
        /// data cells go to separate painters.
        /// </summary>
        void onCellPaiting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            e.Handled = true;
            if (e.RowIndex == -1)
            {
                this.drawHeader(e);
                return;
            }
            this.drawNode(e);
        }

        /// <summary>
        /// Paints one header cell: background, then either a CheckBox column's header glyph or the
        /// first-column checkbox, right-aligned buttons, sort arrow and caption. Finally it draws
        /// borders, skipping the left border on the first visible column and the right border on
        /// the last one.
        /// </summary>
        private void drawHeader(DataGridViewCellPaintingEventArgs e)
        {
            Rectangle cellRect = new Rectangle(e.CellBounds.X, e.CellBounds.Y,
                                        e.CellBounds.Width, e.CellBounds.Height);
            TableColumn column = getColumnAtIndex(e.ColumnIndex);
            if (column == null)
                return;
            ControlState state = getHeaderState(e.ColumnIndex);
            Boolean firstColumn = column.VisibleIndex == 0;
            Boolean lastColumn = column.VisibleIndex == VisibleColumnsCount - 1;
            Color cellBackColor = currentHeaderStyle.GetBackColor(state);
            if (column.ColumnType == TableColumnType.CheckBox)
            {
                // CheckBox-type column headers always use the Normal background, so hovering over
                // them does not recolor the cell.
                cellBackColor = currentHeaderStyle.GetBackColor(ControlState.Normal);
            }
            if (cellBackColor == Color.Transparent)
                cellBackColor = Color.White;
            SolidBrush cellBrush = new SolidBrush(cellBackColor);
            e.Graphics.FillRectangle(cellBrush, cellRect);
            cellBrush.Dispose();
            cellBrush = null;

            if (column.ColumnType == TableColumnType.CheckBox && column.ShowHeaderCheckBox)
            {
                Size cbSize = getCheckBoxSize();
                if (!cbSize.IsEmpty)
                {                    
                    Rectangle checkRect = new Rectangle(cellRect.X + DPIUtils.GetSizeFromDpiInt(this.currentHeaderStyle.CheckBoxPaddings.Left),
                                       cellRect.Y + Convert.ToInt32((cellRect.Height - cbSize.Height) / 2),
                                       cbSize.Width,
                                       cbSize.Height);
                    CheckBox.DrawCheckbox(e.Graphics, checkRect, StyleSet.Instance.CheckBox, state, column.CheckState);
                }
            }
            else
            {
                Rectangle textRect = new Rectangle(cellRect.X, cellRect.Y,
                                        cellRect.Width, cellRect.Height);

                Rectangle checkRect = getCheckBoxRect(column, null, cellRect);
                if (!checkRect.IsEmpty)
                {
                    Size cbSize = getCheckBoxSize();
                    Rectangle rect = new Rectangle(checkRect.X + DPIUtils.GetSizeFromDpiInt(this.currentHeaderStyle.CheckBoxPaddings.Left),
                                       checkRect.Y + Convert.ToInt32((checkRect.Height - cbSize.Height) / 2),
                                       cbSize.Width,
                                       cbSize.Height);
                    // The glyph's look comes from the checkbox hit states for row -1, and its
                    // checked state from HeaderCheckState, so it can show Indeterminate.
                    CheckBox.DrawCheckbox(e.Graphics, rect, StyleSet.Instance.CheckBox, getCheckState(e.RowIndex, e.ColumnIndex, column), HeaderCheckState);
                    textRect = new Rectangle(textRect.X + checkRect.Width, textRect.Y,
                                            textRect.Width - checkRect.Width, textRect.Height);
                }
                
                if (column.HasHeaderButtons)
                {
                    int buttonRight = textRect.X + textRect.Width;
                    int calculatedButtonsWidth = 0;
                    for (int index = 0; index < column.HeaderButtons.Count; index++)
                    {
                        Button button = column.HeaderButtons[index];
                        // Button type and AutoSize are set on every paint before Width is read, so
                        // the layout uses the autosized width; Location is stored for hit tests.
                        button.ButtonType = ButtonType.ToolbarButton;
                        button.AutoSize = true;
                        buttonRight = buttonRight - button.Width;
                        calculatedButtonsWidth += button.Width;
                        Rectangle buttonRect = new Rectangle(buttonRight,
                                                                textRect.Y + Convert.ToInt32((textRect.Height - button.Height) / 2),
                                                                button.Width,
                                                                button.Height);
                        button.Location = buttonRect.Location;
                        button.Draw(e.Graphics, buttonRect, getHeaderButtonState(e.ColumnIndex, button));
                    }
                    textRect = new Rectangle(textRect.X, textRect.Y,
                                            textRect.Width - calculatedButtonsWidth, textRect.Height);
                }

                Rectangle arrowRect = Rectangle.Empty;
                if (column.AllowSort && column.SortOrder != SortOrder.None)
                {
                    Image arrowImage =
                            column.SortOrder == SortOrder.Ascending ?
                                                currentHeaderStyle.SortZAArrowSprite.Image : currentHeaderStyle.SortAZArrowSprite.Image;
                    if (arrowImage != null)
                    {
                        arrowRect = new Rectangle(textRect.X + textRect.Width - arrowImage.Width - DPIUtils.GetSizeFromDpiInt(this.currentHeaderStyle.SortArrowPaddings.Horizontal),
                            textRect.Y + Convert.ToInt32((textRect.Height - arrowImage.Height) / 2),
                            arrowImage.Width,
                            arrowImage.Height);
                        e.Graphics.DrawImage(arrowImage, arrowRect);
                    }
                }

                if (!string.IsNullOrEmpty(column.Caption))
                {
                    // The checkbox rectangle already includes its spacing, so the caption's left
                    // padding applies only when there is no checkbox.
                    int leftSpacing = checkRect.IsEmpty ? DPIUtils.GetSizeFromDpiInt(this.currentHeaderStyle.TextPaddings.Left) : 0;

                    Rectangle captionRect = new Rectangle(textRect.X + leftSpacing,
                        textRect.Y + DPIUtils.GetSizeFromDpiInt(currentHeaderStyle.TextPaddings.Top),
                        textRect.Width - leftSpacing - DPIUtils.GetSizeFromDpiInt(currentHeaderStyle.TextPaddings.Right) - arrowRect.Width,
                        textRect.Height - DPIUtils.GetSizeFromDpiInt(currentHeaderStyle.TextPaddings.Vertical));
                    TextRenderer.DrawText(e.Graphics,
                                            column.Caption,
                                            currentHeaderStyle.GetFont(state),
                                            captionRect,
                                            currentHeaderStyle.GetForeColor(state),
                                            Utils.DefaultTextFormatFlags);
                }
            }
            Color borderColor = currentHeaderStyle.GetBorderColor(state);
            int borderWidth = currentHeaderStyle.GetBorderWidth(state);
            if (!Utils.IsEmptyColor(borderColor) && borderWidth > 0)
            {
                Pen borderPen = new Pen(borderColor, borderWidth);
                int y = cellRect.Y;
                // Despite its name, height is the bottom y coordinate, pulled inside the cell by
                // the border width; for example, y 0, height 30 and border 1 put the bottom line
                // at 29.
                int height = cellRect.Y + cellRect.Height - borderWidth;
                if (currentHeaderStyle.Borders.ShowTopBorder(state))
                    e.Graphics.DrawLine(borderPen, new Point(cellRect.X, y), new Point(cellRect.X + cellRect.Width, y));
                if (currentHeaderStyle.Borders.ShowRightBorder(state))
                {
                    if (!lastColumn)
                        e.Graphics.DrawLine(borderPen, new Point(cellRect.X + cellRect.Width - borderWidth, y), new Point(cellRect.X + cellRect.Width - borderWidth, height));
                }
                if (currentHeaderStyle.Borders.ShowBottomBorder(state))
                    e.Graphics.DrawLine(borderPen, new Point(cellRect.X, height), new Point(cellRect.X + cellRect.Width - borderWidth, height));
                if (currentHeaderStyle.Borders.ShowLeftBorder(state))
                {
                    if (!firstColumn)
                        e.Graphics.DrawLine(borderPen, new Point(cellRect.X, y), new Point(cellRect.X, height));
                }
            }
        }

        /// <summary>
        /// Paints one data cell in layers: background, borders, tree arrow, then a CheckBox
        /// column's glyph, or the row checkbox, buttons, image and highlighted text. The focus
        /// rectangle and drop line go on top. Each step narrows textRect from the left or right so
        /// later content starts after earlier content.
        /// </summary>
        private void drawNode(DataGridViewCellPaintingEventArgs e)
        {
            Rectangle cellRect = new Rectangle(e.CellBounds.X, e.CellBounds.Y,
                                        e.CellBounds.Width, e.CellBounds.Height);
            TableNode node = this.getNodeAtIndex(e.RowIndex);
            if (node == null)
                return;
            TableColumn column = getColumnAtIndex(e.ColumnIndex);
            if (column == null)
                return;
           
            ControlState state = getRowState(e.RowIndex);
            // Here selected means checked: while HighlightCheckedNode is on, checked rows use the
            // style's selected colors, borders and fonts.
            bool selected = node.Checked;
            if (!HighlightCheckedNode)
                selected = false;
            // Two notions of first column are used: grid column 0 decides borders and the focus
            // rectangle, while the first visible column decides tree decorations. They differ when
            // column 0 is hidden.
            var firstColumn = e.ColumnIndex == 0;
            var firstVisibleAndFilteredColumn = isFirstColumn(column);
            var lastColumn = e.ColumnIndex == innerView.Columns.Count - 1;
            var lastRow = e.RowIndex == innerView.Rows.Count - 1;
            var isWindowFocused = Focused;
            Rectangle textRect = new Rectangle(cellRect.X, cellRect.Y,
                                        cellRect.Width, cellRect.Height);                        
            if (node.Level > 0 && firstVisibleAndFilteredColumn)
            {
                int indentWidth = getNodeIndent(node);
                textRect = new Rectangle(cellRect.X + indentWidth,
                                        cellRect.Y,
                                        cellRect.Width - indentWidth,
                                        cellRect.Height);
            }  
            TableRowStyle rowStyle = currentRowStyle;
            // The handler receives a copy of the row style, so changes it makes affect only this
            // cell. Handled skips all painting of the cell by this method.
            TableDrawNodeEventArgs nodeDrawArgs = new TableDrawNodeEventArgs(node, column, rowStyle.Copy(), state, e);
            if (BeforeDrawNode != null)
            {
                BeforeDrawNode(this, nodeDrawArgs);                
                if (nodeDrawArgs.Handled)
                    return;
                rowStyle = nodeDrawArgs.Style;
            }
            Color cellBackColor = rowStyle.GetBackColor(state, isWindowFocused, selected);
            if (cellBackColor == Color.Transparent)
                cellBackColor = Color.White;
            SolidBrush cellBrush = new SolidBrush(cellBackColor);
            e.Graphics.FillRectangle(cellBrush, cellRect);
            cellBrush.Dispose();
            cellBrush = null;
            Color borderColor = rowStyle.GetBorderColor(state, isWindowFocused, selected);
            int borderWidth = rowStyle.GetBorderWidth(state, isWindowFocused, selected);
            if (!Utils.IsEmptyColor(borderColor) && borderWidth > 0 && ShowRowBorders)
            {
                Pen borderPen = new Pen(borderColor, borderWidth);
                int y = cellRect.Y;
                int height = cellRect.Y + cellRect.Height - borderWidth;
                if (rowStyle.Borders.ShowTopBorder(state))
                    e.Graphics.DrawLine(borderPen, new Point(cellRect.X, y), new Point(cellRect.X + cellRect.Width, y));
                if (rowStyle.Borders.ShowRightBorder(state))
                {
                    if (!lastColumn)
                        e.Graphics.DrawLine(borderPen, new Point(cellRect.X + cellRect.Width - borderWidth, y), new Point(cellRect.X + cellRect.Width - borderWidth, height));
                }
                if (rowStyle.Borders.ShowBottomBorder(state))
                {
                    // With AutoHeight on, the last row's bottom border is omitted because the
                    // control ends right below that row.
                    if (!this.AutoHeight || (!lastRow && this.AutoHeight))
                        e.Graphics.DrawLine(borderPen, new Point(cellRect.X, height), new Point(cellRect.X + cellRect.Width - borderWidth, height));
                }
                if (rowStyle.Borders.ShowLeftBorder(state))
                {
                    if (!firstColumn)
                        e.Graphics.DrawLine(borderPen, new Point(cellRect.X, y), new Point(cellRect.X, height));
                }
            }
            Rectangle arrowRect = getArrowRect(column, node, cellRect);
            if (!arrowRect.IsEmpty)
            {
                // Arrow space is kept for every node with HasArrowIndent so siblings line up, but
                // a glyph is drawn only for nodes with children: the expand image when expanded,
                // the collapse image otherwise.
                if (node.HasChilds)
                {
                    Image arrowImage =
                        node.Expanded ? rowStyle.ExpandGlyphSprite.Image : rowStyle.CollapseGlyphSprite.Image;
                    if (arrowImage != null)
                    {
                        Rectangle drawRect =
                            new Rectangle(arrowRect.X + DPIUtils.GetSizeFromDpiInt(rowStyle.ArrowPaddings.Left),
                            arrowRect.Y + Convert.ToInt32((arrowRect.Height - arrowImage.Height) / 2),
                            arrowImage.Width,
                            arrowImage.Height);
                        e.Graphics.DrawImage(arrowImage, drawRect);
                    }
                }
                // Only a top-level arrow pushes text right; a child's arrow sits inside the indent
                // that textRect already skips.
                if (node.Level == 0)
                {
                    textRect = new Rectangle(textRect.X + arrowRect.Width,
                                        textRect.Y,
                                        textRect.Width - arrowRect.Width,
                                        textRect.Height);
                }
            }
            if (column.ColumnType == TableColumnType.CheckBox)
            {
                Size cbSize = getCheckBoxSize();
                if (!cbSize.IsEmpty)
                {
                    Rectangle checkRect = new Rectangle(textRect.X + DPIUtils.GetSizeFromDpiInt(this.currentHeaderStyle.CheckBoxPaddings.Left),
                                       textRect.Y + Convert.ToInt32((textRect.Height - cbSize.Height) / 2),
                                       cbSize.Width,
                                       cbSize.Height);
                    bool checkValue = false;
                    // The field value must be null or a bool: null draws unchecked, and any other
                    // type makes the cast throw.
                    object currValue = node[column.FieldName];
                    if (currValue != null)
                        checkValue = (bool)currValue;
                    ControlState checkState = getCheckState(e.RowIndex, e.ColumnIndex, column);
                    CheckBox.DrawCheckbox(e.Graphics, checkRect, StyleSet.Instance.CheckBox, checkState, checkValue ? CheckState.Checked : CheckState.Unchecked);
                }                
            }
            else
            {
                Rectangle checkRect = getCheckBoxRect(column, node, cellRect);
                if (!checkRect.IsEmpty)
                {
                    Size cbSize = getCheckBoxSize();
                    int leftSpacing = 0;
                    // A top-level node with arrow space gets its gap from the arrow area, so no
                    // extra left padding is added before its checkbox.
                    if (node.Level == 0 && (node.HasChilds || node.HasArrowIndent))
                        leftSpacing = 0;
                    else
                        leftSpacing = DPIUtils.GetSizeFromDpiInt(this.currentHeaderStyle.CheckBoxPaddings.Left);
                    Rectangle rect = new Rectangle(checkRect.X + leftSpacing,
                                       checkRect.Y + Convert.ToInt32((checkRect.Height - cbSize.Height) / 2),
                                       cbSize.Width,
                                       cbSize.Height);
                    CheckBox.DrawCheckbox(e.Graphics, rect, StyleSet.Instance.CheckBox, getCheckState(e.RowIndex, e.ColumnIndex, column), node.CheckState);
                    textRect = new Rectangle(textRect.X + checkRect.Width, textRect.Y,
                                            textRect.Width - checkRect.Width, textRect.Height);
                }
                if (column.HasButtons)
                {
                    // Buttons appear on hovered or pressed rows unless ShowButtonsForAllStates is
                    // set, and NeedShowButtonsForNode can still hide them per node, the same check
                    // rowClicked uses.
                    if (ShowButtonsForAllStates || state == ControlState.Hover || state == ControlState.Pressed)
                    {
                        TableShowButtonsEventArgs e1 = new TableShowButtonsEventArgs(node, column, true);
                        if (NeedShowButtonsForNode != null)
                        {
                            NeedShowButtonsForNode(this, e1);
                        }
                        if (e1.Show)
                        {
                            int buttonRight = textRect.X + textRect.Width;
                            int calculatedButtonsWidth = 0;
                            for (int index = 0; index < column.Buttons.Count; index++)
                            {
                                Button button = column.Buttons[index];
                                button.ButtonType = ButtonType.ToolbarButton;
                                button.AutoSize = true;
                                buttonRight = buttonRight - button.Width;
                                calculatedButtonsWidth += button.Width;
                                Rectangle buttonRect = new Rectangle(buttonRight,
                                                                        textRect.Y + Convert.ToInt32((textRect.Height - button.Height) / 2),
                                                                        button.Width,
                                                                        button.Height);
                                button.Location = buttonRect.Location;
                                button.Draw(e.Graphics, buttonRect, getButtonState(e.RowIndex, e.ColumnIndex, button));
                            }
                            textRect = new Rectangle(textRect.X, textRect.Y,
                                                    textRect.Width - calculatedButtonsWidth, textRect.Height);
                        }
                    }
                }

                Image image = node.GetImage(column);
                Rectangle imageRect = Rectangle.Empty;
                if (image != null && nodeDrawArgs.DrawImage)
                {
                    // Image columns center the image and show no text; other columns place it on
                    // the left, with left padding only for child nodes that have no checkbox, and
                    // move the text past it.
                    if (column.ColumnType == TableColumnType.Image)
                    {
                        imageRect = new Rectangle(textRect.X + Convert.ToInt32((textRect.Width - image.Width) / 2),
                        textRect.Y + Convert.ToInt32((textRect.Height - image.Height) / 2),
                        image.Width,
                        image.Height);
                    }
                    else
                    {
                        int leftSpacing = checkRect.IsEmpty && node.Level != 0 ? DPIUtils.GetSizeFromDpiInt(rowStyle.ImagePaddings.Left) : 0;
                        imageRect = new Rectangle(textRect.X + leftSpacing,
                                        textRect.Y + Convert.ToInt32((textRect.Height - image.Height) / 2),
                                        image.Width,
                                        image.Height);
                        int rectangleWidth = imageRect.Width + leftSpacing + DPIUtils.GetSizeFromDpiInt(rowStyle.ImagePaddings.Right);
                        textRect = new Rectangle(textRect.X + rectangleWidth,
                                      textRect.Y,
                                      textRect.Width - rectangleWidth,
                                      textRect.Height);
                    }
                    e.Graphics.DrawImage(image, imageRect);
                }
                // draw node text
                if (column.ColumnType != TableColumnType.Image)
                {
                    string nodeText = node.GetText(column);
                    if (!string.IsNullOrEmpty(nodeText))
                    {
                        // Line breaks are replaced with spaces so each row shows a single line of
                        // text.
                        nodeText = nodeText.Replace(System.Environment.NewLine, " ");
                        int leftSpacing = 0;
                        string highlightedText = string.IsNullOrEmpty(HighlightedText) ? null : HighlightedText.ToLower();
                        // Child nodes with no checkbox or image get the text padding; so do cells
                        // with no checkbox, image or arrow at all; top-level nodes with arrow
                        // space get none.
                        if (checkRect.IsEmpty && imageRect.IsEmpty && node.Level != 0 )
                            leftSpacing = leftSpacing + DPIUtils.GetSizeFromDpiInt(rowStyle.TextPaddings.Left);
                        if (checkRect.IsEmpty && imageRect.IsEmpty && arrowRect.IsEmpty)
                            leftSpacing = DPIUtils.GetSizeFromDpiInt(rowStyle.TextPaddings.Left);
                        Rectangle nodeTextRect = new Rectangle(textRect.X + leftSpacing,
                                textRect.Y + DPIUtils.GetSizeFromDpiInt(rowStyle.TextPaddings.Top),
                                textRect.Width - leftSpacing - DPIUtils.GetSizeFromDpiInt(rowStyle.TextPaddings.Right),
                                textRect.Height - DPIUtils.GetSizeFromDpiInt(rowStyle.TextPaddings.Vertical));
                        Font drawFont = rowStyle.GetFont(state, isWindowFocused, selected);
                        var lowerNodeText = nodeText.ToLower();
                        // Finds each case-insensitive match in the lowercase text and fills a
                        // rectangle behind it, placed by measuring the text before the match. For
                        // example, "eet" in "Sheet1" is found at index 2, so the fill starts after
                        // the width of "Sh". The search resumes one character later, so
                        // overlapping matches are all shaded.
                        if (!string.IsNullOrEmpty(highlightedText) && column.AllowHighlightText && lowerNodeText.Contains(highlightedText) && !Utils.IsEmptyColor(rowStyle.HighlightedTextBackColor))
                        {
                            var hLen = HighlightedText.Length;
                            int hIndex = lowerNodeText.IndexOf(highlightedText, 0);
                            SolidBrush hBrush = new SolidBrush(rowStyle.HighlightedTextBackColor);
                            while(hIndex >= 0)
                            {
                                var part1 = nodeText.Substring(0, hIndex);
                                var highligtedPart = nodeText.Substring(hIndex, hLen);
                                var partSize = Utils.MeasureText(part1, drawFont);
                                var highligtedPartSize = Utils.MeasureText(highligtedPart, drawFont);
                                var hlRect = new Rectangle(nodeTextRect.X + partSize.Width, nodeTextRect.Y + Convert.ToInt32((nodeTextRect.Height - highligtedPartSize.Height) / 2), highligtedPartSize.Width, highligtedPartSize.Height);
                                e.Graphics.FillRectangle(hBrush, hlRect);
                                hIndex = lowerNodeText.IndexOf(highlightedText, hIndex + 1);
                            }
                            hBrush.Dispose();
                            hBrush = null;
                        }
                        // Text is drawn after the highlight fills so it stays readable on top of
                        // them.
                        TextRenderer.DrawText(e.Graphics,
                                            nodeText,
                                            drawFont,
                                            nodeTextRect,
                                            rowStyle.GetForeColor(state, isWindowFocused, selected),
                                            Utils.DefaultTextFormatFlags);
                    }
                }
            }

            // Dotted top and bottom lines are drawn in every cell of the focused row, with the
            // left line only in grid column 0 and the right line only in the last column, so
            // together they form one rectangle around the row.
            if (Focused && isNodeFocused(node))
            {
                Color pen = rowStyle.GetFocusColor(state, isWindowFocused, selected);
                if (!Utils.IsEmptyColor(pen))
                {
                    Pen borderPen = new Pen(pen, 1.0f);
                    borderPen.DashStyle = DashStyle.Dot;
                    e.Graphics.DrawLine(borderPen, new Point(cellRect.X, cellRect.Y),
                        new Point(cellRect.X + cellRect.Width - 1, cellRect.Y));
                    e.Graphics.DrawLine(borderPen, new Point(cellRect.X + cellRect.Width - 1, cellRect.Y + cellRect.Height - 1),
                        new Point(cellRect.X, cellRect.Y + cellRect.Height - 1));
                    if (firstColumn)
                        e.Graphics.DrawLine(borderPen, new Point(cellRect.X, cellRect.Y + cellRect.Height - 1),
                        new Point(cellRect.X, cellRect.Y));
                    if (lastColumn)
                        e.Graphics.DrawLine(borderPen, new Point(cellRect.X + cellRect.Width - 1, cellRect.Y),
                        new Point(cellRect.X + cellRect.Width - 1, cellRect.Y + cellRect.Height - 1));
                }
            }

            // Before and After targets get a 2 px line at the row's top or bottom edge, starting
            // at the child indent in the first visible column; Into targets are shown through the
            // Hover row state instead.
            if (EnableDragDrop && dragOverNode != null && dragOverNode.Node == node && !Utils.IsEmptyColor(currentRowStyle.DragDropLineColor))
            {                
                Pen borderPen = new Pen(currentRowStyle.DragDropLineColor, 2.0f);
                int indent = 0;
                if (firstVisibleAndFilteredColumn && node.Level != 0)
                {
                    indent = getNodeIndent(node);                    
                }
                Rectangle newRect = new Rectangle(cellRect.X + indent, cellRect.Y, cellRect.Width, cellRect.Height);
                if (dragOverNode.DragPosition == DragPosition.Before)
                {
                    e.Graphics.DrawLine(borderPen, new Point(newRect.X, newRect.Y - 1), new Point(newRect.Width, newRect.Y - 1));
                }
                else if (dragOverNode.DragPosition == DragPosition.After)
                {
                    e.Graphics.DrawLine(borderPen, new Point(newRect.X, newRect.Bottom - 1), new Point(newRect.Width, newRect.Bottom - 1));
                }
                borderPen.Dispose();
                borderPen = null;
            }
        }
        #endregion own event handlers

        #endregion event handlers

        #region preview
        /// <summary>
        /// Builds a list of sample controls: a TextBox that drives HighlightedText on every sibling
        /// Table, several Tables that each show a feature set, and two buttons that act on them.
        /// Each table fills its nodes between BeginLoadNodes and EndLoadNodes so rows are built
        /// once.
        /// </summary>
        public static List<Control> GetPreviewControls()
        {
            List<Control> list = new List<Control>();

            TextBox textBox = new TextBox();
            textBox.Size = new Size(500, 24);
            textBox.TextChanging += onPreviewTextBoxTextChanging;
            list.Add(textBox);

            // Shows tooltips with a handler-set title, auto height, checkboxes, a sortable column
            // with a header button, an image column and a drop-down editor column with a
            // placeholder.
            Table table1 = new Table();
            table1.ShowTooltips = true;
            table1.AutoHeight = true;
            table1.Size = new Size(500, 200);
            table1.ShowCheckboxes = true;
            table1.ColumnHeaderButtonClick += onPreviewColumnHeaderButtonClick;
            table1.BeforeShowTooltip += onPreviewBefireShowTooltip;
            TableColumn column = new TableColumn();
            column.Caption = "Main table columns";
            column.FieldName = "Main table columns";
            column.Width = 150;
            column.AllowSort = true;
            Button headerButton = new Button();            
            headerButton.Image = DPIImages.Options;
            column.HeaderButtons.Add(headerButton);
            table1.Columns.Add(column);
            TableColumn column2 = new TableColumn();
            column2.Caption = "1st row content";
            column2.FieldName = "1st row content";
            column2.Width = 150;
            table1.Columns.Add(column2);
            TableColumn column3 = new TableColumn();
            column3.ColumnType = TableColumnType.Image;
            column3.Caption = "Action";
            column3.FieldName = "Action";
            column3.Width = 50;
            table1.Columns.Add(column3);
            TableColumn column4 = new TableColumn();
            column4.Caption = "Lookup table columns";
            column4.FieldName = "Lookup table columns";
            column4.Width = 150;
            column4.NullValue = "<Select column>";
            column4.ColumnType = TableColumnType.DropDown;
            column4.Items.Add("Column 1");
            column4.Items.Add("Column 2");
            column4.Items.Add("Column 3");
            column4.Items.Add("Column 4");
            table1.Columns.Add(column4);
            list.Add(table1);
            table1.BeginLoadNodes();
            TableNode tableNode = new TableNode();
            // The embedded line break shows the newline replacement in drawNode.
            tableNode[column] = "Full Name" + Environment.NewLine + "2" + "Test test";
            tableNode[column2] = "Test";
            tableNode.SetTooltip(column, "Test 123455666777");
            table1.Nodes.Add(new object[] { tableNode });
            table1.Nodes.Add("State", "PA");
            table1.Nodes.Add("City", "Hatfield");
            table1.Nodes.Add("Toledo", "bala cynwyd");
            table1.Nodes.Add("48135", "85447");
            table1.EndLoadNodes();
            // Subscribed after loading, so the handler sees only checks made by the user.
            table1.NodeCheckedChanged += onPreviewTableNodeChecked;

            // A tree with workbook and worksheet images, no header row and double-click text
            // editing.
            Table tableDragDrop = new Table();            
            tableDragDrop.Size = new Size(300, 200);
            tableDragDrop.ColumnHeadersVisible = false;            
            tableDragDrop.ShowCheckboxes = false;
            tableDragDrop.EditorBehavior = TableEditorBehavior.DoubleClick;
  
            TableColumn ddColumn = new TableColumn();
            ddColumn.Caption = "Books";
            ddColumn.ColumnType = TableColumnType.TextBox;
            ddColumn.FieldName = "Books";
            ddColumn.AllowSort = false;
            tableDragDrop.Columns.Add(ddColumn);            

            tableDragDrop.BeginLoadNodes();
            TableNode ddNode1 = tableDragDrop.Nodes.Add(DPIImages.workbook, new object[] { "Cell Cleaner.xlsx"});
            ddNode1.Nodes.Add(DPIImages.worksheet, new object[] { "2012"});
            ddNode1.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet1"});
            ddNode1.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet2"});

            TableNode ddNode2 = tableDragDrop.Nodes.Add(DPIImages.workbook, new object[] { "SplitTest.xlsx"});
            ddNode2.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet1"});
            ddNode2.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet2"});
            ddNode2.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet3"});
            ddNode2.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet4"});

            tableDragDrop.Nodes.Add(DPIImages.workbook, new object[] { "Test1.xlsx"});
            tableDragDrop.Nodes.Add(DPIImages.workbook, new object[] { "Test2.xlsx" });
            tableDragDrop.EndLoadNodes();
            list.Add(tableDragDrop);

            // Per-node buttons shown only on child rows, and checkboxes hidden on top-level rows
            // through the veto event.
            Table tableCustomNodes = new Table();
            tableCustomNodes.ShowRowBorders = false;
            tableCustomNodes.Size = new Size(300, 200);
            tableCustomNodes.Tag = "Horizontal";
            tableCustomNodes.ColumnHeadersVisible = true;
            tableCustomNodes.ShowCheckboxes = true;
            tableCustomNodes.NeedShowButtonsForNode += onPreviewNeedShowButtonsForNode;
            tableCustomNodes.ColumnButtonClick += onPreviewColumnButtonClick;
            tableCustomNodes.NodeCheckedChanged += onPreviewNodeCheckedChanged;
            tableCustomNodes.NodeCheckedChanging += onPreviewNodeCheckedChanging;
            tableCustomNodes.NeedShowCheckBoxForNode += onPreviewNeedShowCheckBoxForNode;
            TableColumn tableCnCol1 = new TableColumn();
            tableCnCol1.Caption = "Books";
            tableCnCol1.FieldName = "Books";
            tableCnCol1.AllowSort = false;            
            Button button1 = new Button();
            button1.Text = null;
            button1.Image = DPIImages.SelectRange;
            tableCnCol1.Buttons.Add(button1);
            Button button2 = new Button();
            button2.Text = null;
            button2.Image = DPIImages.Close;
            tableCnCol1.Buttons.Add(button2);
            tableCustomNodes.Columns.Add(tableCnCol1);
            tableCustomNodes.BeginLoadNodes();
            TableNode tableCnNode1 = tableCustomNodes.Nodes.Add(new object[] { "Cell Cleaner.xlsx"});
            tableCnNode1.Nodes.Add(new object[] { "2012"});
            tableCnNode1.Nodes.Add(new object[] { "Sheet1"});
            tableCnNode1.Nodes.Add(new object[] { "Sheet2"});

            TableNode tableCnNode2 = tableCustomNodes.Nodes.Add(new object[] { "SplitTest.xlsx"});
            tableCnNode2.Nodes.Add(new object[] { "Sheet1"});
            tableCnNode2.Nodes.Add(new object[] { "Sheet2"});
            tableCnNode2.Nodes.Add(new object[] { "Sheet3"});
            tableCnNode2.Nodes.Add(new object[] { "Sheet4"});


            TableNode tableCnNode3 = tableCustomNodes.Nodes.Add(new object[] { "SplitTest2.xlsx" });
            tableCnNode3.Nodes.Add(new object[] { "Sheet1"});
            tableCnNode3.Nodes.Add(new object[] { "Sheet2"});
            tableCnNode3.Nodes.Add(new object[] { "Sheet3"});
            tableCnNode3.Nodes.Add(new object[] { "Sheet4"});

            tableCustomNodes.Nodes.Add(new object[] { "Test1.xlsx"});
            tableCustomNodes.Nodes.Add(new object[] { "Test2.xlsx"});

            tableCustomNodes.EndLoadNodes();
            list.Add(tableCustomNodes);

            Button buton1 = new Button();
            buton1.Size = new Size(100, 24);
            buton1.Text = "Test";
            buton1.Tag = tableCustomNodes;
            buton1.Click += onPreviewButton_Click;
            list.Add(buton1);

            // Nesting down to level 3, which shows the SecondChildNodeIndent step.
            Table table3 = new Table();
            table3.HighlightCheckedNode = false;
            table3.Size = new Size(300, 200);
            table3.ColumnHeadersVisible = true;
            table3.ShowCheckboxes = false;
            TableColumn columnC4 = new TableColumn();
            columnC4.Caption = "Books";
            columnC4.FieldName = "Books";
            columnC4.ColumnType = TableColumnType.TextBox;
            columnC4.AllowSort = false;
            table3.Columns.Add(columnC4);
            table3.BeginLoadNodes();
            TableNode rootC4 = table3.Nodes.Add(DPIImages.worksheet, new object[] { "Cell Cleaner.xlsx"});
            TableNode c4W1 = rootC4.Nodes.Add(DPIImages.worksheet, new object[] { "2012"});
            TableNode c4W2 = c4W1.Nodes.Add(new object[] { "2012-1"});

            c4W2.Nodes.Add(new object[] { "2012-2-1"});
            c4W2.Nodes.Add(new object[] { "2012-2-2"});

            c4W1.Nodes.Add(DPIImages.worksheet, new object[] { "2012-2"});
            c4W1.Nodes.Add(DPIImages.worksheet, new object[] { "2012-3"});

            rootC4.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet1"});
            rootC4.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet2"});

            TableNode rootC42 = table3.Nodes.Add(DPIImages.worksheet, new object[] { "SplitTest.xlsx"});
            rootC42.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet1"});
            rootC42.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet2"});
            rootC42.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet3"});
            rootC42.Nodes.Add(DPIImages.worksheet, new object[] { "Sheet4"});

            table3.EndLoadNodes();
            list.Add(table3);

            Table table4 = new Table();
            table4.HighlightCheckedNode = false;
            table4.Size = new Size(300, 200);
            table4.EditorBehavior = TableEditorBehavior.DoubleClick;
            table4.Tag = "Horizontal";
            TableColumn columnC5 = new TableColumn();
            columnC5.ColumnType = TableColumnType.TextBox;
            columnC5.Caption = "Books EDITABLE rows";
            columnC5.FieldName = "Books";
            columnC5.AllowSort = false;
            table4.Columns.Add(columnC5);
            table4.BeginLoadNodes();
            table4.Nodes.Add(new object[] { "Test 1"});
            table4.Nodes.Add(new object[] { "Test 2"});
            table4.Nodes.Add(new object[] { "Test 3"});
            table4.Nodes.Add(new object[] { "Test 4"});
            table4.EndLoadNodes();

            list.Add(table4);

            // Multi-select with drag reordering across 15 rows; the button added later scrolls
            // this table to "Test 8".
            Table table5 = new Table();
            table5.HighlightCheckedNode = false;
            table5.Size = new Size(300, 200);
            table5.MultiSelect = true;
            table5.EnableDragDrop = true;
            table5.NodesDragDrop += onPreviewNodeDragDrop;
            table5.NodesAfterDrop += onPreviewNodeAfterDrop;
            table5.NodeClick += onPreviewNodeClick;
            TableColumn columnC6 = new TableColumn();
            columnC6.Caption = "MultiSelect enabled";
            columnC6.FieldName = "Books";
            columnC6.AllowSort = false;
            table5.Columns.Add(columnC6);
            table5.BeginLoadNodes();
            table5.Nodes.Add(new object[] { "Test 1"});
            table5.Nodes.Add(new object[] { "Test 2"});
            table5.Nodes.Add(new object[] { "Test 3"});
            table5.Nodes.Add(new object[] { "Test 4"});
            table5.Nodes.Add(new object[] { "Test 5"});
            table5.Nodes.Add(new object[] { "Test 6"});
            table5.Nodes.Add(new object[] { "Test 7"});
            table5.Nodes.Add(new object[] { "Test 8"});
            table5.Nodes.Add(new object[] { "Test 9"});
            table5.Nodes.Add(new object[] { "Test 10"});
            table5.Nodes.Add(new object[] { "Test 11"});
            table5.Nodes.Add(new object[] { "Test 12"});
            table5.Nodes.Add(new object[] { "Test 13"});
            table5.Nodes.Add(new object[] { "Test 14"});
            table5.Nodes.Add(new object[] { "Test 15"});
            table5.EndLoadNodes();

            list.Add(table5);

            // Multi-select drag with Into allowed, so nodes can be dropped into other nodes.
            Table table6 = new Table();
            table6.HighlightCheckedNode = false;
            table6.Size = new Size(300, 200);
            table6.Tag = "Horizontal";
            table6.MultiSelect = true;
            table6.EnableDragDrop = true;
            table6.NodesDragInto += onPreviewNodesDragInto;
            TableColumn columnC7 = new TableColumn();
            columnC7.Caption = "MultiSelect enabled";
            columnC7.FieldName = "Books";
            columnC7.AllowSort = false;
            table6.Columns.Add(columnC7);
            table6.BeginLoadNodes();
            TableNode objectC8 = table6.Nodes.Add(new object[] { "Test 1"});
            objectC8.Nodes.Add(new object[] { "Test 1.1"});
            objectC8.Nodes.Add(new object[] { "Test 1.2"});
            TableNode objectC9 = table6.Nodes.Add(new object[] { "Test 2"});
            objectC9.Nodes.Add(new object[] { "Test 2.1"});
            objectC9.Nodes.Add(new object[] { "Test 2.2"});
            objectC9.Nodes.Add(new object[] { "Test 2.3"});
            objectC9.Selected = true;
            table6.Nodes.Add(new object[] { "Test 3"});
            table6.Nodes.Add(new object[] { "Test 4"});
            table6.EndLoadNodes();
            list.Add(table6);

            Button button3 = new Button();
            button3.Size = new Size(100, 24);
            button3.Text = "Test";
            button3.Tag = table5;
            button3.Click += onPreviewButton2_Click;
            list.Add(button3);

            return list;
        }

        private static void onPreviewNodeClick(object sender, TableNodeClickEventArgs e)
        {
        }

        /// <summary>
        /// Gives every tooltip in the first sample table the same title.
        /// </summary>
        private static void onPreviewBefireShowTooltip(object sender, TableBeforeShowTooltipEventArgs e)
        {
            e.Title = "Test";
        }

        /// <summary>
        /// Hides checkboxes on top-level rows so only child rows can be checked; the header (null
        /// node) keeps its checkbox.
        /// </summary>
        private static void onPreviewNeedShowCheckBoxForNode(object sender, TableShowButtonsEventArgs e)
        {
            if (e.Node != null && e.Node.Level == 0)
                e.Show = false;
        }

        private static void onPreviewNodeDragDrop(object sender, TableNodesDragDropEventArgs e)
        {
        }

        /// <summary>
        /// Selects the moved nodes after a drop.
        /// </summary>
        private static void onPreviewNodeAfterDrop(object sender, TableNodesDragDropEventArgs e)
        {
            foreach (TableNode node in e.Nodes)
            {
                node.Selected = true;
            }
        }

        private static void onPreviewButton_Click(object sender, EventArgs e)
        {
            ((sender as Button).Tag as Table).Focus();
        }

        /// <summary>
        /// Searches by field 0 for "Test 8" and scrolls the tagged table to it; ScrollIntoNode
        /// ignores a null result.
        /// </summary>
        private static void onPreviewButton2_Click(object sender, EventArgs e)
        {
            ((sender as Button).Tag as Table).ScrollIntoNode(((sender as Button).Tag as Table).FindNode(0, "Test 8"));
        }

        private static void onPreviewNodeCheckedChanging(object sender, TableCheckedChangingEventArgs e)
        {
        }

        private static void onPreviewNodeCheckedChanged(object sender, TableCheckedChangedEventArgs e)
        {
        }

        private static void onPreviewColumnHeaderButtonClick(object sender, TableNodeButtonClickEventArgs e)
        {
            MessageBox.Show("Test");
        }

        private static void onPreviewNodesDragInto(object sender, TableNodesDragIntoEventArgs e)
        {
            e.Allow = true;
        }

        /// <summary>
        /// Shows column buttons only on level-1 rows.
        /// </summary>
        private static void onPreviewNeedShowButtonsForNode(object sender, TableShowButtonsEventArgs e)
        {
            if (e.Node.Level == 1)
                e.Show = true;
            else
                e.Show = false;
        }

        private static void onPreviewColumnButtonClick(object sender, TableNodeButtonClickEventArgs e)
        {
            MessageBox.Show("Test");
        }

        /// <summary>
        /// Copies the typed text into HighlightedText on every Table that shares the text box's
        /// parent.
        /// </summary>
        private static void onPreviewTextBoxTextChanging(object sender, TextChangingEventArgs e)
        {
            if ((sender as Control).Parent == null)
                return;
            foreach (Control c in (sender as Control).Parent.Controls)
            {
                if (c is Table)
                    (c as Table).HighlightedText = e.NewText;
            }
        }

        /// <summary>
        /// Shows an image in the "Action" column while a node is checked and removes it when the
        /// node is unchecked.
        /// </summary>
        private static void onPreviewTableNodeChecked(object sender, TableCheckedChangedEventArgs e)
        {
            if (e.Checked)
                e.Node.SetImage("Action", DPIImages.Match);
            else
                e.Node.SetImage("Action", null);
        }
        #endregion preview
    }
}
