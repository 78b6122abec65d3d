/*
 * Wraps a borderless WinForms text box inside a self-painted control. The control draws its own
 * background and border from a style, lays a placeholder label over the inner box, and places
 * optional toolbar buttons along the right edge. Focus, key and text events from the inner box are
 * forwarded to this control's own events, and a cancellable TextChanging step runs before
 * TextChanged is raised. Most property setters and the focus and enable handlers go through
 * initControls, which re-applies font and colors for the current state and then calls
 * setControlsSizes and setButtonsVisibility. The raiseRectChanged and raiseTextChanged flags stop
 * the control's own writes from re-entering their handlers. Static methods build sets of sample
 * controls for previews.
 */
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Styles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.AddIns.AdxControls
{
    /// <summary>
    /// Class that represents TextBox control
    /// </summary>
    [ComVisible(false)]
    public class TextBox : Control
    {
        /// <summary>
        /// When false, onRectChanged ignores location and size changes of the inner box.
        /// initControls and setControlsSizes clear it while they move the inner box, so their own
        /// writes do not start another layout pass.
        /// </summary>
        bool raiseRectChanged = true;
        /// <summary>
        /// Cleared while onInnerTextBoxTextChanged writes Text back, after a cancel or a
        /// substituted value, so that write does not run the handler a second time.
        /// </summary>
        bool raiseTextChanged = true;
        /// <summary>
        /// Cached text measurement used by fixHeight; Size.Empty means it has not been measured
        /// yet.
        /// </summary>
        Size minTextSize = Size.Empty;
        /// <summary>
        /// Read only when UseDefaultStyle is false and the control is not in error mode (see
        /// currentStyle). The constructor replaces this initial value.
        /// </summary>
        private TextBoxStyle textBoxStyle = new TextBoxStyle(StyleSet.Instance, null);
        private bool useDefaultStyle = true;
        /// <summary>
        /// Defaults to true, so the first text change after an error is shown clears the error.
        /// </summary>
        private bool autoResetErrorMode = true;
        /// <summary>
        /// The constructor subscribes to ListChanged on this instance, so adding or removing items
        /// rebuilds the child buttons through initButtons.
        /// </summary>
        private ExtendedList<Button> buttons = new ExtendedList<Button>();
        /// <summary>
        /// Custom text changing event
        /// </summary>
        [Category("Custom")]
        public event TextChangingEventHandler TextChanging;

        private TextBox innerTextBoxPlaceholderGuard;
        private System.Windows.Forms.TextBox innerTextBox;
        private Label placeholderLabel;
        /// <summary>
        /// Last accepted text. It is passed as the old value to TextChanging and restored when a
        /// change is cancelled. It is null until the first change is accepted.
        /// </summary>
        private string oldText;
        /// <summary>
        /// Set once fixHeight succeeds, so that the height adjustment runs at most once per
        /// control.
        /// </summary>
        private bool heightFixed;
        /// <summary>
        /// When set to Error, currentStyle returns the error style whatever UseDefaultStyle and
        /// Style say.
        /// </summary>
        private TextBoxErrorMode errorMode;
        private bool showButtonsOnlyFocused;
        private string placeholder;
        private bool allowOnlyNumbers;

        /// <summary>
        /// Style selection in order of precedence: error style first, then the shared default
        /// style, then the custom Style. For example, with UseDefaultStyle true and ErrorMode
        /// Error, the result is TextBoxError.
        /// </summary>
        private TextBoxStyle currentStyle
        {
            get
            {
                if (ErrorMode == TextBoxErrorMode.Error)
                {
                    return StyleSet.Instance.TextBoxError;
                }

                if (UseDefaultStyle)
                {
                    return StyleSet.Instance.TextBox;
                }

                return Style;
            }
        }

        /// <summary>
        /// Inner TextBox
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.TextBox InnerTextBox
        {
            // The inner box is created by initControls in the constructor, so this is non-null on
            // any constructed instance.
            get { return innerTextBox; }
        }

        /// <summary>
        /// Style
        /// </summary>
        [Category("Custom")]
        [Description("Style")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public TextBoxStyle Style
        {
            get { return textBoxStyle; }
            set
            {
                // Only repaints the outer control. The inner box's font and colors pick up the new
                // style the next time initControls runs, for example on a focus or enabled change.
                textBoxStyle = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Use default style
        /// </summary>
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
        /// <summary>
        /// Possible error states of control
        /// </summary>
        [Category("Custom")]
        [Description("Error mode")]
        public TextBoxErrorMode ErrorMode
        {
            get { return errorMode; }
            set
            {
                // initControls re-applies the inner box colors from the newly selected style, and
                // Invalidate(true) repaints the child controls as well.
                errorMode = value;
                initControls();
                Invalidate(true);
            }
        }
        /// <summary>
        /// If set error will be removed after first text changed
        /// </summary>
        [Category("Custom")]
        [Description("Automatically reset error mode when text changed")]
        public bool AutoResetErrorMode
        {
            get { return autoResetErrorMode; }
            set
            {
                // Read only in onInnerTextBoxTextChanged.
                autoResetErrorMode = value;
            }
        }

        /// <summary>
        /// If true shows buttons only when text box is focused
        /// </summary>
        [Category("Custom")]
        [Description("Show buttons only when control is focused")]
        public bool ShowButtonsOnlyFocused
        {
            get
            {
                return showButtonsOnlyFocused;
            }
            set
            {
                // An unchanged value skips the visibility and layout pass.
                if (showButtonsOnlyFocused == value)
                {
                    return;
                }
                showButtonsOnlyFocused = value;
                setButtonsVisibility();
            }
        }

        /// <summary>
        /// Char using for password masking
        /// </summary>
        [Category("Custom")]
        [Description("Password Char")]
        public char PasswordChar
        {
            // Passes straight through to the inner box. This is valid once the constructor has
            // run, because initControls created the box.
            get { return innerTextBox.PasswordChar; }
            set { innerTextBox.PasswordChar = value; }
        }
        /// <summary>
        /// Enables inner Text Box to multiline mode
        /// </summary>
        public bool Multiline
        {
            get { return innerTextBox.Multiline; }
            // Read by setControlsSizes to choose the vertical layout and by fixHeight to skip the
            // height adjustment. The setter itself does not re-run layout.
            set { innerTextBox.Multiline = value; }
        }
        /// <summary>
        /// Placehlder text. Displaying only for empty inner Text box and inner Text box is not focused
        /// </summary>
        [Category("Custom")]
        [Description("Placeholder")]
        public string Placeholder
        {
            get { return placeholder; }
            set
            {
                placeholder = value;
                if (placeholderLabel != null)
                {
                    // A null placeholder is shown as an empty label.
                    placeholderLabel.Text = placeholder == null ? string.Empty : placeholder;
                }
                // Recomputes label visibility, since an empty placeholder keeps the label hidden.
                updatePlaceholder();
            }
        }

        /// <summary>
        /// Restricts typing into control only digits and the decimal separator
        /// </summary>
        [Category("Custom")]
        [Description("Allow Only Numbers")]
        public bool AllowOnlyNumbers
        {
            get { return allowOnlyNumbers; }
            // Checked only in onInnerTextBoxKeyPress, so it filters typed characters but not text
            // assigned through Text.
            set { allowOnlyNumbers = value; }
        }

        /// <summary>
        /// Maximum possible length of text
        /// </summary>
        [Category("Custom")]
        [Description("Max Length")]
        public int MaxLength
        {
            get { return innerTextBox.MaxLength; }
            set { innerTextBox.MaxLength = value; }
        }
        /// <summary>
        /// list of buttons
        /// </summary>
        [Category("Custom")]
        [Description("Buttons")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ExtendedList<Button> Buttons
        {
            get { return buttons; }
            set
            {
                // Replacing the list removes the old button children and adds the new ones.
                buttons = value;
                initButtons();
            }
        }

        /// <summary>
        /// Gets or sets whether text box is readOnly
        /// </summary>
        [Category("Custom")]
        [Description("ReadOnly")]
        public bool ReadOnly
        {
            get
            {
                // Reports false before the inner box exists.
                return innerTextBox != null &&
                        innerTextBox.ReadOnly;
            }
            set
            {
                if (innerTextBox != null)
                {
                    innerTextBox.ReadOnly = value;
                }
                // getState treats read-only as Disabled, so the style colors and font are
                // re-applied for that state.
                initControls();
                Invalidate(true);
            }
        }
        /// <summary>
        /// Text box text
        /// </summary>
        public override string Text
        {
            get
            {
                // Never returns null: a missing inner box or null inner text both give an empty
                // string.
                if (innerTextBox == null)
                {
                    return string.Empty;
                }
                if (innerTextBox.Text != null)
                {
                    return innerTextBox.Text;
                }
                return string.Empty;
            }
            set
            {
                if (innerTextBox != null)
                {
                    // Writing the inner box's Text raises its TextChanged event, so programmatic
                    // assignments also go through TextChanging and may be cancelled or replaced.
                    innerTextBox.Text = value;
                }
            }
        }
        /// <summary>
        /// Text box back color
        /// </summary>
        public override Color BackColor
        {
            get
            {
                // Reports the style's background for the current state. A value given to the
                // setter is stored on the base control and is not what this getter returns.
                return currentStyle.GetBackColor(getState());
            }
            set
            {
                base.BackColor = value;
            }
        }
        /// <summary>
        /// Starting point of text selected in the text box.
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStart
        {
            get
            {
                // Before the inner box exists, selection reads as 0 and writes are ignored.
                if (innerTextBox == null)
                {
                    return 0;
                }
                return innerTextBox.SelectionStart;
            }
            set
            {
                if (innerTextBox == null)
                {
                    return;
                }
                innerTextBox.SelectionStart = value;
            }
        }

        /// <summary>
        /// Number of characters selected in the text box.
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLength
        {
            get
            {
                // Same guard as SelectionStart: 0 and ignored writes until the inner box exists.
                if (innerTextBox == null)
                {
                    return 0;
                }
                return innerTextBox.SelectionLength;
            }
            set
            {
                if (innerTextBox == null)
                {
                    return;
                }
                innerTextBox.SelectionLength = value;
            }
        }

        /// <summary>
        /// Create TextBox instance
        /// </summary>
        public TextBox()
        {
			// Subscribed first, so later changes to this buttons list rebuild the child button
			// controls.
			buttons.ListChanged += onButtonsListChanged;
            // Replaces the field-initialized style with one built from null arguments.
            textBoxStyle = new TextBoxStyle(null, null);
			// At this point UseDefaultStyle is true and ErrorMode is None, so currentStyle is the
			// shared default style; its default size is scaled for the screen DPI.
			Size = new Size(
                DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultSize.Width),
                DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultSize.Height));

            // The control paints its own background and border in OnPaint, with double buffering.
            SetStyle(ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer |
                ControlStyles.OptimizedDoubleBuffer, true);
            // The outer control is not selectable; focus that reaches it is passed on to the inner
            // box in OnGotFocus.
            SetStyle(ControlStyles.Selectable, false);
			// The border is drawn relative to the full client size, so any resize repaints the
			// whole control.
			ResizeRedraw = true;
			// Creates the inner box and the placeholder label and lays them out.
			initControls();
        }

        /// <summary>
        /// release control resource
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only base disposal runs; child controls in Controls are disposed by the base
            // Control.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Select All text
        /// </summary>
        public void SelectAll()
        {
            // No-op until the inner box exists.
            if (innerTextBox != null)
            {
                innerTextBox.SelectAll();
            }
        }
        /// <summary>
        /// Select text 
        /// </summary>
        /// <param name="start">first element</param>
        /// <param name="length">length</param>
        public void Select(int start, int length)
        {
            // Ignored until the inner box exists; otherwise delegated to the inner box.
            if (innerTextBox == null)
            {
                return;
            }
            innerTextBox.Select(start, length);
        }

        /// <summary>
        /// Creates the child controls on the first call, then on every call re-applies font and
        /// colors for the current state and re-runs layout. The setters for ErrorMode and ReadOnly
        /// and the focus and enabled handlers call it.
        /// </summary>
        private void initControls()
        {
            // Suppresses onRectChanged while the inner box is created and restyled, because font
            // changes can resize it. The finally block restores the flag even if styling throws.
            raiseRectChanged = false;
            try
            {
                SuspendLayout();
                // State is computed once for this pass. On the first call innerTextBox is still
                // null, so getState skips its inner-focus check.
                ControlState state = getState();
                // Created once; the event handlers are wired only here, so they are never attached
                // twice.
                if (innerTextBox == null)
                {
                    innerTextBox = new System.Windows.Forms.TextBox();
                    innerTextBox.ContextMenuStrip = new TextBoxContextMenu(innerTextBox);
                    innerTextBox.GotFocus += onInnerTextBoxGotFocus;
                    innerTextBox.LostFocus += onInnerTextBoxLostFocus;
                    innerTextBox.TextChanged += onInnerTextBoxTextChanged;
                    innerTextBox.KeyPress += onInnerTextBoxKeyPress;
                    innerTextBox.KeyDown += onInnerTextBoxKeyDown;
                    innerTextBox.KeyUp += onInnerTextBoxKeyUp;
                    innerTextBox.PreviewKeyDown += onInnerTextBoxPreviewKeyDown;
                    // Moves or resizes of the inner box made by anything other than this control
                    // re-run layout through onRectChanged.
                    innerTextBox.LocationChanged += onRectChanged;
                    innerTextBox.SizeChanged += onRectChanged;
                    Controls.Add(innerTextBox);
                }
                innerTextBox.Visible = true;
                innerTextBox.BorderStyle = BorderStyle.None;
                innerTextBox.Font = currentStyle.GetFont(state);
                innerTextBox.ForeColor = currentStyle.GetForeColor(state);
                Color backColor = currentStyle.GetBackColor(state);
                // An empty style color falls back to the parent's background, so the inner box
                // blends into its surroundings.
                if (Utils.IsEmptyColor(backColor))
                {
                    backColor = Utils.GetParentBackColor(innerTextBox);
                }
                innerTextBox.BackColor = backColor;

                // Created once. Clicking it focuses the inner box through onClick, so the label
                // does not block typing.
                if (placeholderLabel == null)
                {
                    placeholderLabel = new Label();
                    placeholderLabel.Click += onClick;
                    placeholderLabel.LabelType = LabelType.None;
                    Controls.Add(placeholderLabel);
                }
                // Control.Visible reports effective visibility, so the I-beam cursor is used only
                // when the inner box is actually shown.
                placeholderLabel.Cursor = innerTextBox.Visible ? Cursors.IBeam : Cursors.Default;
                // The label copies the inner box's font and background so that it looks like text
                // inside the box.
                placeholderLabel.Style.Normal.Font = innerTextBox.Font;
                placeholderLabel.Style.Normal.BackColor = backColor;
                placeholderLabel.Style.Normal.ForeColor = currentStyle.PlaceholderForeColor;
                // Re-evaluates label visibility, which depends on Enabled and focus, both of which
                // may have changed.
                updatePlaceholder();
            }
            finally
            {
                // Restored before layout resumes. setControlsSizes below manages the flag on its
                // own.
                raiseRectChanged = true;
                ResumeLayout();
            }
            // Layout runs after ResumeLayout so it sees the final font and size of the inner box.
            setControlsSizes();
            setButtonsVisibility();
        }

        /// <summary>
        /// Raises the single-line inner box's minimum height once, from a measurement of its font.
        /// OnVisibleChanged calls it only when the control becomes visible.
        /// </summary>
        private void fixHeight()
        {
            if (heightFixed)
            {
                return;
            }
            if (innerTextBox.Multiline)
            {
                return;
            }
            // Hidden controls are skipped and retried on the next visibility change, because
            // heightFixed stays false.
            if (!Visible)
            {
                return;
            }
            try
            {
                // The minimum size is set while the box is temporarily multiline, and single-line
                // mode is restored right after.
                innerTextBox.Multiline = true;
                if (minTextSize.IsEmpty)
                {
                    // Measures a fixed sample string in the inner font once and caches the result
                    // in minTextSize.
                    minTextSize = Utils.MeasureText("Ajgi", innerTextBox.Font);
                }
                // Minimum height is the measured height plus 2 pixels. For example, a measured
                // height of 15 gives 17.
                innerTextBox.MinimumSize = new Size(0, minTextSize.Height + 2);
                innerTextBox.Multiline = false;
                // Reached only on success; an exception leaves heightFixed false, so a later
                // visible change tries again.
                heightFixed = true;
            }
            catch (Exception)
            {
                // Never mind if we can't do it
            }
        }

        /// <summary>
        /// Makes the child Button controls match the Buttons list, then positions them and applies
        /// focus-based visibility.
        /// </summary>
        private void initButtons()
        {
            try
            {
                SuspendLayout();
                // Buttons are collected first and removed afterwards, because removing controls
                // while enumerating Controls would change the collection during the loop.
                List<Control> buttonControls = new List<Control>();
                foreach (Control item in Controls)
                {
                    // Every Button child is removed, not only the ones from the previous list.
                    if (item is Button)
                    {
                        buttonControls.Add(item);
                    }
                }
                foreach (Control item in buttonControls)
                {
                    Controls.Remove(item);
                }
                // A null list leaves no buttons. The return still runs the finally block, so
                // layout is resumed.
                if (Buttons == null)
                {
                    return;
                }
                foreach (Button item in Buttons)
                {
                    Controls.Add(item);
                }
                setControlsSizes();
                setButtonsVisibility();
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Hides the buttons while focus is outside the control and shows them while it is inside,
        /// but only when ShowButtonsOnlyFocused is set. Any change in visibility triggers a new
        /// layout.
        /// </summary>
        private void setButtonsVisibility()
        {
            // Focus events and property setters can arrive here from another thread, so the call
            // is marshalled to the control's thread first.
            if (InvokeRequired)
            {
                Invoke(new Action(setButtonsVisibility));
                return;
            }
            // When the flag is off, this method leaves button visibility as it is.
            if (!ShowButtonsOnlyFocused)
            {
                return;
            }
            bool changed = false;
            foreach (Control item in Controls)
            {
                if (item is Button)
                {
                    // Removing the handler before adding it keeps exactly one subscription per
                    // button, however often this runs.
                    item.LostFocus -= onButtonLostFocus;
                    item.LostFocus += onButtonLostFocus;
                    bool oldVisible = item.Visible;
                    // Buttons are visible while this control, the inner box or any button has
                    // focus.
                    item.Visible = !isFocusLeave();
                    if (oldVisible != item.Visible)
                    {
                        changed = true;
                    }
                }
            }
            // Layout is redone only when some visibility changed, because hidden buttons take up
            // no width.
            if (changed)
            {
                setControlsSizes();
            }
        }

        /// <summary>
        /// Positions the buttons right to left against the right edge, then places and sizes the
        /// inner box in the remaining width and lays the placeholder label exactly over it.
        /// </summary>
        private void setControlsSizes()
        {
            raiseRectChanged = false;
            try
            {
                // Nothing to lay out before the inner box exists; the finally block still restores
                // the flag.
                if (innerTextBox == null)
                {
                    return;
                }
                int buttonsWidth = 0;
                // Border width for the Normal state is used whatever the current state is.
                int borderWidth = currentStyle.GetBorderWidth(ControlState.Normal);
                // Buttons are square, with the control height minus both borders. For example,
                // Height 24 and border 1 give 22×22 buttons.
                Size buttonSize = new Size(Height - borderWidth * 2, Height - borderWidth * 2);
                if (Buttons != null)
                {
                    // Walks from the last button to the first, so the last button in the list sits
                    // at the right edge. For example, with Width 150, border 1 and two 22-pixel
                    // buttons, the last one goes to x = 150-22-1 = 127 and buttonsWidth becomes
                    // 22. The first one then goes to x = 150-22-22 = 106.
                    for (int i = Buttons.Count - 1; i >= 0; i--)
                    {
                        Button button = Buttons[i];
                        button.ButtonType = ButtonType.ToolbarButton;
                        button.AutoSize = false;
                        button.Size = buttonSize;
                        button.Location = new Point(Width - button.Width - (buttonsWidth == 0 ? borderWidth : buttonsWidth), borderWidth);
                        button.BringToFront();
                        // Hidden buttons are still positioned but add no width, so the next
                        // visible button takes their slot.
                        if (button.Visible)
                        {
                            buttonsWidth += button.Width;
                        }
                    }
                }
                // Vertical nudge subtracted from the centered top. Below 120 DPI a single-line box
                // gets -1, which moves it down one pixel, and a multiline box gets 0. At 120 DPI
                // or above, multiline gets one DPI-scaled pixel and single-line gets 0.
                int smallHeightMinus = Multiline ? 0 : -1;
                if (Multiline && DPIUtils.DPI >= 120)
                {
                    smallHeightMinus = DPIUtils.GetSizeFromDpiInt(1);
                }
                else if (!Multiline && DPIUtils.DPI >= 120)
                {
                    smallHeightMinus = 0;
                }
                if (Multiline)
                {
                    // Only a multiline box is stretched vertically, to the control height minus
                    // the DPI-scaled vertical text paddings. A single-line box keeps its own
                    // height.
                    innerTextBox.Height = Height - DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Vertical);
                }
                // Centers the box vertically using integer division. For example, Height 24, inner
                // height 17 and 96 DPI single-line give (24-17)/2 = 3, and 3 - (-1) = 4.
                innerTextBox.Location = new Point(Padding.Left + currentStyle.TextPaddings.Left, Convert.ToInt32((Height - innerTextBox.Height) / 2) - smallHeightMinus);
                // The width runs from the left edge of the box to the right text padding, less the
                // width of the visible buttons.
                innerTextBox.Width = Width - innerTextBox.Left - currentStyle.TextPaddings.Right - buttonsWidth;
                placeholderLabel.Location = new Point(innerTextBox.Location.X, innerTextBox.Location.Y);
                placeholderLabel.Size = innerTextBox.Size;
                // Brought in front of the inner box so the placeholder covers it whenever the
                // label is visible.
                placeholderLabel.BringToFront();
            }
            finally
            {
                raiseRectChanged = true;
            }
        }

        /// <summary>
        /// Repaints and shows the placeholder label only when a placeholder is set, the inner text
        /// is empty, the inner box is not focused and the control is enabled.
        /// </summary>
        private void updatePlaceholder()
        {
            Invalidate();
            if (placeholderLabel != null)
            {
                placeholderLabel.Visible = !string.IsNullOrEmpty(Placeholder) && string.IsNullOrEmpty(innerTextBox.Text) && !innerTextBox.Focused && Enabled;
            }
        }

        /// <summary>
        /// Maps control conditions to a style state in order of precedence. Disabled and read-only
        /// both give Disabled, focus on this control or the inner box gives Hover, and anything
        /// else gives Normal.
        /// </summary>
        private ControlState getState()
        {
            if (!Enabled)
            {
                return ControlState.Disabled;
            }
            if (ReadOnly)
            {
                return ControlState.Disabled;
            }
            if (Focused)
            {
                return ControlState.Hover;
            }
            if (innerTextBox != null && innerTextBox.Focused)
            {
                return ControlState.Hover;
            }
            return ControlState.Normal;
        }

        /// <summary>
        /// Returns true only when neither this control, the inner box nor any listed button has
        /// focus.
        /// </summary>
        private bool isFocusLeave()
        {
            if (Focused)
            {
                return false;
            }
            if (innerTextBox != null &&
                innerTextBox.Focused)
            {
                return false;
            }
            if (Buttons != null)
            {
                foreach (Button button in Buttons)
                {
                    if (button.Focused)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Set Tooltip 
        /// </summary>
        /// <param name="title">Title</param>
        /// <param name="text">Body</param>
        public void SetTooltip(string title, string text)
        {
            // The tooltip is set on both the outer control and the inner box, because the inner
            // box covers most of the area the user hovers over.
            Utils.SetTooltip(this, title, text);
            if (innerTextBox != null)
            {
                Utils.SetTooltip(innerTextBox, title, text);
            }
        }
        /// <summary>
        /// Set Tooltip body text
        /// </summary>
        /// <param name="text">Body</param>
        public void SetTooltip(string text)
        {
            // Same as the two-argument overload, with body text only.
            Utils.SetTooltip(this, text);
            if (innerTextBox != null)
            {
                Utils.SetTooltip(innerTextBox, text);
            }
        }



        /// <summary>
        /// When focus leaves a button, visibility is re-checked so the buttons hide if focus moved
        /// outside the control.
        /// </summary>
        private void onButtonLostFocus(object sender, EventArgs e)
        {
            setButtonsVisibility();
        }

        private void onRectChanged(object sender, EventArgs e)
        {
            // Skipped while this control is moving the inner box itself, which prevents recursive
            // layout.
            if (raiseRectChanged)
            {
                setControlsSizes();
            }
        }

        /// <summary>
        /// Any change to the subscribed buttons list rebuilds the child buttons.
        /// </summary>
        private void onButtonsListChanged(object sender, EventArgs e)
        {
            initButtons();
        }

        /// <summary>
        /// Shared by clicks on the placeholder label and on the outer control; both move focus into
        /// the inner box.
        /// </summary>
        private void onClick(object sender, EventArgs e)
        {
            if (innerTextBox == null)
            {
                return;
            }
            innerTextBox.Focus();
        }

        /// <summary>
        /// With AllowOnlyNumbers set, rejects any typed character that is not a control character,
        /// a digit or the culture's decimal separator, and rejects a second separator. The key is
        /// then forwarded to this control's KeyPress.
        /// </summary>
        private void onInnerTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (AllowOnlyNumbers)
            {
                // Convert.ToChar needs the current culture's separator string to be exactly one
                // character long.
                char decimalSeparator =
                    Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                // Control characters such as Backspace pass through, so editing keys keep working.
                if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && e.KeyChar != decimalSeparator)
                {
                    e.Handled = true;
                }
                // Blocks a second separator. For example, with "3.5" and a "." separator, typing
                // "." again is rejected.
                if (e.KeyChar == decimalSeparator && (sender as System.Windows.Forms.TextBox).Text != null && (sender as System.Windows.Forms.TextBox).Text.IndexOf(decimalSeparator) > -1)
                {
                    e.Handled = true;
                }
            }
            // Forwarded after filtering, so KeyPress subscribers on this control see the Handled
            // value that was set here.
            OnKeyPress(e);
        }

        private void onInnerTextBoxPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Runs the cancellable TextChanging step for every inner text change. It then either
        /// restores the old text or accepts a possibly substituted new text, and only for accepted
        /// changes updates the placeholder and raises TextChanged.
        /// </summary>
        private void onInnerTextBoxTextChanged(object sender, EventArgs e)
        {
            // Returns at once for the writes this handler makes itself below.
            if (!raiseTextChanged)
            {
                return;
            }
            // Setting ErrorMode re-runs initControls, so the error colors disappear on the first
            // edit.
            if (AutoResetErrorMode && ErrorMode != TextBoxErrorMode.None)
            {
                ErrorMode = TextBoxErrorMode.None;
            }
            // On the first change oldText is still null, so subscribers receive null as the old
            // text.
            TextChangingEventArgs args = new TextChangingEventArgs(oldText, Text);
            if (TextChanging != null)
            {
                // Subscribers may set Cancel or replace NewText before the change is accepted.
                TextChanging(this, args);
            }
            try
            {
                // The Text writes below raise the inner TextChanged again; this flag makes those
                // nested calls return immediately.
                raiseTextChanged = false;
                if (args.Cancel)
                {
                    // The selection is saved and restored around the revert so the caret does not
                    // jump to the start. A cancelled change returns here, and TextChanged is not
                    // raised for it.
                    int start = innerTextBox.SelectionStart;
                    int length = innerTextBox.SelectionLength;
                    Text = oldText;
                    innerTextBox.SelectionStart = start;
                    innerTextBox.SelectionLength = length;
                    return;
                }
                // A subscriber's replacement text is written into the box before it is recorded.
                if (args.NewText != Text)
                {
                    Text = args.NewText;
                }
                // The accepted text becomes the old value for the next change.
                oldText = Text;
            }
            finally
            {
                raiseTextChanged = true;
            }
            // Reached only for accepted changes, after the flag has been restored.
            updatePlaceholder();
            OnTextChanged(e);
        }

        private void onInnerTextBoxLostFocus(object sender, EventArgs e)
        {
            // Shows the placeholder again if the box is empty and re-checks button visibility. It
            // then raises the outer LostFocus, and the override of that method re-runs
            // initControls for the unfocused state.
            updatePlaceholder();
            setButtonsVisibility();
            OnLostFocus(e);
        }

        private void onInnerTextBoxGotFocus(object sender, EventArgs e)
        {
            // Hides the placeholder and shows focus-only buttons. It then raises the outer
            // GotFocus, and the override of that method re-focuses the inner box and re-styles it
            // for the Hover state.
            updatePlaceholder();
            setButtonsVisibility();
            OnGotFocus(e);
        }

        private void onInnerTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void onInnerTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        /// <summary>
        /// Custom paint function
        /// </summary>
        /// <param name="e">The event data </param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills the whole client area with the parent's background, using white in place of
            // Transparent. It then fills the padded area with the style color for the current
            // state and draws the border inside it.
            Rectangle rect = DisplayRectangle;
            Color parentBackColor = Utils.GetParentBackColor(this);
            if (parentBackColor == Color.Transparent)
            {
                parentBackColor = Color.White;
            }
            // Background color by parent color
            SolidBrush bkg = new SolidBrush(parentBackColor);

            e.Graphics.FillRectangle(bkg, rect);
            bkg.Dispose();

            bkg = null;

            // Shrinks the area by Padding; the style background and border are drawn only inside
            // it.
            rect = new Rectangle(
                rect.X + Padding.Left,
                rect.Y + Padding.Top,
                rect.Width - Padding.Left - Padding.Right,
                rect.Height - Padding.Top - Padding.Bottom);

            ControlState state = getState();
            Color color = currentStyle.GetBackColor(state);
            // An empty style color leaves the parent background showing through.
            if (!Utils.IsEmptyColor(color))
            {
                bkg = new SolidBrush(color);
                e.Graphics.FillRectangle(bkg, rect);
                bkg.Dispose();
                bkg = null;
            }

            int borderWidth = currentStyle.GetBorderWidth(state);
            if (borderWidth > 0)
            {
                color = currentStyle.GetBorderColor(state);
                if (!Utils.IsEmptyColor(color))
                {
                    Pen border = new Pen(color, borderWidth);
                    // The rectangle is reduced by the pen width so the border stays inside the
                    // area. For example, a 150×24 area with border 1 is drawn as 149×23, which
                    // covers pixels 0 to 149.
                    e.Graphics.DrawRectangle(border, new Rectangle(rect.X, rect.Y, rect.Width - borderWidth, rect.Height - borderWidth));
                    border.Dispose();
                    border = null;
                }
            }
        }

        /// <summary>
        /// OnClick event processing.
        /// </summary>
        /// <param name="e">The event data </param>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // A click on the outer area, such as the padding or border, moves focus into the inner
            // box.
            onClick(this, EventArgs.Empty);
        }
        /// <summary>
        /// OnSizeChanged event processing.
        /// </summary>
        /// <param name="e">The event data </param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Buttons are sized from Height, so every resize repositions the children.
            setControlsSizes();
        }

        /// <summary>
        /// OnVisibleChanged event processing.
        /// </summary>
        /// <param name="e">The event data </param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The height adjustment runs only when the control becomes visible; fixHeight skips
            // hidden controls.
            if (Visible)
            {
                fixHeight();
            }
            setControlsSizes();
        }
        /// <summary>
        /// OnGotFocus event processing.
        /// </summary>
        /// <param name="e">The event data </param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (innerTextBox == null)
            {
                return;
            }
            // Outer focus is passed to the inner box, and the control is re-styled for the focused
            // state.
            innerTextBox.Focus();
            Invalidate();
            initControls();
        }
        /// <summary>
        /// OnLostFocus event processing.
        /// </summary>
        /// <param name="e">The event data </param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
            // Re-applies the unfocused colors.
            initControls();
        }

        /// <summary>
        /// OnEnabledChanged event processing.
        /// </summary>
        /// <param name="e">The event data </param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // getState returns Disabled when Enabled is false, so colors change, and
            // updatePlaceholder inside initControls hides the placeholder.
            initControls();
        }
        /// <summary>
        /// Returns collections of preview controls
        /// </summary>
        /// <returns>Collection of preview controls</returns>
        public static List<Control> GetPreviewConrols(bool comboBox, bool error)
        {
            // Builds sample controls in three groups. The regular text box samples are added only
            // when both flags are set, the error samples whenever error is set, and the combo box,
            // date and color samples whenever comboBox is set. So (false, true) gives only the
            // error samples.
            List<Control> ret = new List<Control>();
            if (comboBox && error)
            {
                // Assigning null goes to the inner box; the Text getter still reports an empty
                // string.
                TextBox textBox1 = new TextBox() { Text = null, Enabled = true, MaxLength = 100, Width = 150, AllowOnlyNumbers = false };
                ret.Add(textBox1);

                TextBox textBox2 = new TextBox() { Text = null, Enabled = false, MaxLength = 100, Width = 150, AllowOnlyNumbers = false };
                ret.Add(textBox2);

                TextBox textBox3 = new TextBox() { Text = "Hello World!", Enabled = true, MaxLength = 100, Width = 150, AllowOnlyNumbers = false };
                ret.Add(textBox3);

                TextBox textBox4 = new TextBox() { Text = "Though you may already be aware, we wanted to take a moment and let you know", Enabled = false, MaxLength = 150, Width = 200, AllowOnlyNumbers = false };
                ret.Add(textBox4);

                TextBox textBox5 = new TextBox() { Text = "Though you may already be aware, we wanted to take a moment and let you know", Enabled = true, MaxLength = 150, Width = 200, AllowOnlyNumbers = false };
                ret.Add(textBox5);

                TextBox textBox6 = new TextBox() { Text = null, Placeholder = "Type your range here", Enabled = true, MaxLength = 150, Width = 200, AllowOnlyNumbers = false };
                ret.Add(textBox6);

                TextBox textBox7 = new TextBox() { Text = "55", Placeholder = "Type your number here", Enabled = true, MaxLength = 10, Width = 50, AllowOnlyNumbers = true };
                ret.Add(textBox7);

                TextBox textBox8 = new TextBox() { Text = "55", Placeholder = "Type your number here", Enabled = true, MaxLength = 150, Width = 150 };
                Button textBox8button = new Button() { Image = DPIImages.SelectRange, ButtonType = ButtonType.ToolbarButton };
                // Assigning a new list adds the button as a child and lays it out.
                textBox8.Buttons = new ExtendedList<Button>() { textBox8button };
                ret.Add(textBox8);

                TextBox textBox9 = new TextBox() { Text = "55", Placeholder = "Type your number here", Enabled = false, MaxLength = 150, Tag = "Horizontal", Width = 150 };
                Button textBox9button = new Button() { Image = DPIImages.SelectRange, ButtonType = ButtonType.ToolbarButton };
                textBox9.Buttons = new ExtendedList<Button>() { textBox9button };
                ret.Add(textBox9);

                // ShowButtonsOnlyFocused is set before Buttons is assigned, so initButtons hides
                // the button until the control has focus.
                TextBox textBox10 = new TextBox() { Text = "Button on focus 1234567891011", Enabled = true, MaxLength = 150, Width = 150, ShowButtonsOnlyFocused = true };
                Button textBox10button = new Button() { Image = DPIImages.Help, ButtonType = ButtonType.ToolbarButton };
                textBox10button.Click += previewTextBoxButtonClik;
                textBox10.Buttons = new ExtendedList<Button>() { textBox10button };
                ret.Add(textBox10);

                TextBox textBox11 = new TextBox() { Text = "Test", Enabled = true, MaxLength = 150, Tag="Horizontal", Width = 150 };
                Button textBox11button1 = new Button() { Image = DPIImages.Eyedropper, ButtonType = ButtonType.ToolbarButton };
                Button textBox11button2 = new Button() { Image = DPIImages.fbl_network, ButtonType = ButtonType.ToolbarButton };
                textBox11button2.Click += previewTextBoxButtonClik;
                textBox11.Buttons = new ExtendedList<Button>() { textBox11button1, textBox11button2 };
                ret.Add(textBox11);

                // Multiline comes before Text in the initializer, so the two-line text is assigned
                // to a multiline box.
                TextBox textBox12 = new TextBox() { Multiline = true, Text = "Multiline text box" + Environment.NewLine + "test", Enabled = true, MaxLength = 500, Size = new Size(150, 100) };
                ret.Add(textBox12);
            }

            if (error)
            {
                // ErrorMode is assigned after Text. If the order were reversed, the text change
                // would clear the error through AutoResetErrorMode.
                TextBox textBox = new TextBox() { Text = "Test", ErrorMode = TextBoxErrorMode.Error, Enabled = true, MaxLength = 150, Width = 150 };
                ret.Add(textBox);

                TextBox textBox2 = new TextBox() { Text = "Test", ErrorMode = TextBoxErrorMode.Error, Enabled = true, MaxLength = 150, Tag = "Horizontal", Width = 150 };
                Button textBox2button = new Button() { Image = DPIImages.SelectRange, ButtonType = ButtonType.ToolbarButton };
                textBox2button.Click += previewTextBoxButtonClik;
                textBox2.Buttons = new ExtendedList<Button>() { textBox2button };
                ret.Add(textBox2);
            }

            if (comboBox)
            {
                ComboBox cmb1 = new ComboBox() { Text = "ComboBox test", Placeholder = "<Type text here>", Enabled = true, MaxLength = 150, Width = 150 };
                cmb1.Items = new List<object>() { "Test 1", "Test 2", "Test 3", "Test 4", "Test 5", "Test 6", "Test 7", "Test 8", "Test 9", "Test 10", "Test 10101010101010101010101010", "Test 20202010101010101010101010" };
                ret.Add(cmb1);

                ComboBox cmb2 = new ComboBox() { Text = "ComboBox test", Tag = "Horizontal", Enabled = false, MaxLength = 150, Width = 150 };
                ret.Add(cmb2);

                ComboBox cmb3 = new ComboBox() { IsDropDown = true, Text = "", Placeholder = "<Select value>", Enabled = true, MaxLength = 150, MaxPopupItemsCount = 24 };
                cmb3.Items = new List<object>() { "Test 1", "Test 2", "Test 3", "Test 4", "Test 5", "Test 6", "Test 7", "Test 8", "Test 9", "Test 10", "Test 11", "Test 12", "Test 13", "Test 14", "Test 15", "Test 16", "Test 17", "Test 18", "Test 19", "Test 20", "Test 21" };
                // Only the width changes; the combo box keeps its current height.
                cmb3.Size = new Size(150, cmb3.Height);
                ret.Add(cmb3);

                ComboBox cmb4 = new ComboBox() { IsDropDown = true, Text = "ComboBox test", Tag = "Horizontal", Enabled = false, MaxLength = 150, Width = 150 };
                ret.Add(cmb4);

                ComboBox cmb5 = new ComboBox() { IsDropDown = true, Placeholder = "<Select value>", Enabled = true, MaxLength = 150, MaxPopupItemsCount = 24 };
                cmb5.Items = new List<object>() { "Test 1", "Test 2", "Test 3", "Test 4", "Test 5", "Test 6", "Test 7", "Test 8", "Test 9", "Test 10", "Test 11", "Test 12", "Test 13", "Test 14", "Test 15", "Test 16", "Test 17", "Test 18", "Test 19", "Test 20", "Test 21" };
                // Text is assigned after Items has been filled.
                cmb5.Text = "Test 1";
                cmb5.Size = new Size(150, cmb5.Height);
                ret.Add(cmb5);

                DateTimePicker dp1 = new DateTimePicker() { Enabled = true, Width = 150 };
                ret.Add(dp1);
                
                DateTimePicker dp2 = new DateTimePicker() { Tag="Horizontal", Enabled = false, Width = 150 };
                ret.Add(dp2);

                ComboBox ggg = new ComboBox() { IsSymbolsTyping = true,Text="", Enabled = true, MaxLength = 300, Width = 300 };
                ret.Add(ggg);

                ComboBox ggg2 = new ComboBox()
                {
                    IsSymbolsTyping = false,
                    IsDropDown = true,
                    ShowDescription = true,
                    Items = new List<object>() {
                        new ValueWithDescription("Y+M","= 5 years 11 months"),
                        new ValueWithDescription("Y+W","= 5 years 46 weeks"),
                        new ValueWithDescription("Y+M+W","= 5 yeards 11 months 19 days"),
                        new ValueWithDescription("Y+W+D","= 5 years 46 weeks 5 days" )
                    },
                    Value = new ValueWithDescription("Y+M+W+D", "= 5 years 11 months 2 weeks 5 days"),
                    Enabled = true, 
                    Width = 337 
                };
                ret.Add(ggg2);

                ColorPicker cp1 = new ColorPicker() { Enabled = true, Color = Color.Yellow, Width = 50 };
                ret.Add(cp1);
            }

            return ret;
        }

        /// <summary>
        /// Returns collection of text box preview controls
        /// </summary>
        /// <returns>Collection of text box preview controls</returns>
        public static List<Control> GetTextBoxPreviewControls()
        {
            // Returns all three sample groups.
            return GetPreviewConrols(true, true);
        }

        /// <summary>
        /// Returns collection of error text box preview controls
        /// </summary>
        /// <returns>Collection of error text box preview controls</returns>
        public static List<Control> GetTextBoxErrorPreviewControls()
        {
            // Returns only the error samples.
            return GetPreviewConrols(false, true);
        }

        /// <summary>
        /// Returns collection of combobox preview controls
        /// </summary>
        /// <returns>Collection of combobox preview controls</returns>
        public static List<Control> GetComboBoxItemPreviewControls()
        {
            // Returns only the combo box, date and color samples.
            return GetPreviewConrols(true, false);
        }

        /// <summary>
        /// Click handler for the sample buttons. initButtons adds each button as a child of its
        /// TextBox, so the sender's parent is that box, which is cleared and focused after the
        /// message.
        /// </summary>
        private static void previewTextBoxButtonClik(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Test");
            (((sender as Control).Parent as TextBox).Text) = string.Empty;
            ((sender as Control).Parent as TextBox).Focus();
        }

        /// <summary>
        /// Represents an item of combobox e.g. Text+Description. 
        /// </summary>
        public class ValueWithDescription
        {
            /// <summary>
            /// Gets or sets chosen text value
            /// </summary>
            public string Text { get; set; }
            /// <summary>
            /// Gets or sets text value description
            /// </summary>
            public string Description { get; set; }
            /// <summary>
            /// Initializes a new instance of the ValueWithDescription class
            /// </summary>
            /// <param name="text">Text value</param>
            /// <param name="description">Text value description</param>
            public ValueWithDescription(string text, string description)
            {
                // Stores the two values as given; null is accepted for either.
                Text = text;
                Description = description;
            }
            /// <summary>
            /// Return text value string representation
            /// </summary>
            /// <returns>Text value string representation</returns>
            public override string ToString()
            {
                // A null or empty Text gives an empty string, so ToString never returns null.
                if (string.IsNullOrEmpty(Text))
                {
                    return string.Empty;
                }
                return Text;
            }
        }
    }
}
