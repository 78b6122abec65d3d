/*
 * Builds a combo-style input control from child controls: an inner text box, overlay labels for
 * placeholder, selected text and description, a drop button, extra buttons, and a
 * ToolStripDropDown that hosts a TextBoxPopupPanel list. In edit mode the text box is shown and
 * each text change filters Items by case-insensitive substring, sorts matches by where they match,
 * and shows them in a popup. In drop-down mode the text box is hidden, labels show the value, and
 * clicks, Space or Alt+Down open the full list. Closing the popup runs popupClosed, which raises
 * ValueChanging and then sets Value, and that writes Text. initControls builds or restyles the
 * children and then calls setControlsSizes, and raiseRectChanged stops child move or resize events
 * from starting another layout pass in the middle of one. A message filter closes popups that do
 * not auto-close, and a symbols mode shows the text as a quoted, comma-separated list whose
 * keystrokes edit that list.
 */
using ObroVik.AddIns.AdxControls;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Styles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.AddIns.AdxControls
{
  /// <summary>
  /// Implements IMessageFilter so it can see mouse-down messages across the application while a
  /// popup that does not auto-close is shown; the filter is added in the constructor and removed in
  /// Dispose.
  /// </summary>
  [ComVisible(false)]
  public class ComboBox : Control, IMessageFilter
  {
    /// <summary>
    /// Win32 call that converts points from one window's client coordinates to another's;
    /// PreFilterMessage passes one point by reference and reads the converted value back.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
    public extern static int MapWindowPoints(IntPtr hWndFrom, IntPtr hWndTo,
      [In, Out] ref Point pt, int cPoints);

    /// <summary>
    /// Standard Win32 message ids for left, right and middle mouse-button presses in a window's
    /// client area.
    /// </summary>
    private const int WM_LBUTTONDOWN = 0x201;
    private const int WM_RBUTTONDOWN = 0x204;
    private const int WM_MBUTTONDOWN = 0x207;
    /// <summary>
    /// Matching ids for button presses on a window's non-client area, such as its title bar or
    /// frame.
    /// </summary>
    private const int WM_NCLBUTTONDOWN = 0xA1;
    private const int WM_NCRBUTTONDOWN = 0xA4;
    private const int WM_NCMBUTTONDOWN = 0xA7;

    #region Events

    /// <summary>
    /// Raised only from popupClosed, after the new value is stored and just after
    /// SelectedIndexChanged; setting Value or stepping with arrow keys does not raise it.
    /// </summary>
    [Category("Custom")]
    public event EventHandler ValueChanged;

    [Category("Custom")]
    public event EventHandler SelectedIndexChanged;

    /// <summary>
    /// Raised for each accepted edit of the inner text box with the previous and new text; a
    /// handler can cancel the edit or replace NewText.
    /// </summary>
    [Category("Custom")]
    public event TextChangingEventHandler TextChanging;

    /// <summary>
    /// Raised before a popup choice is stored; a handler can cancel it or substitute NewValue.
    /// </summary>
    [Category("Custom")]
    public event ValueChangingEventHandler ValueChanging;

    /// <summary>
    /// Raised when the popup closes, including when the panel was cancelled or a ValueChanging
    /// handler cancelled the change.
    /// </summary>
    [Category("Custom")]
    public event EventHandler PopupClosed;
    #endregion

    #region Private fields
    /// <summary>
    /// The editing surface; hidden in drop-down mode, where selectedTextLabel takes its place.
    /// </summary>
    private System.Windows.Forms.TextBox innerTextBox;
    private Label selectedTextLabel;
    /// <summary>
    /// Created only once ShowDescription is first turned on; afterwards it is only shown or hidden.
    /// </summary>
    private Label selectedTextDescriptionLabel;
    private Button dropButton;
    /// <summary>
    /// A new drop-down and panel are built on each opening; popupHost wraps the panel so the
    /// drop-down can hold it.
    /// </summary>
    private ToolStripDropDown dropPopup;
    private TextBoxPopupPanel popupPanel;
    private ToolStripControlHost popupHost;

    private Label placeholderLabel;
    /// <summary>
    /// Last accepted text, used to restore the text box when a TextChanging handler cancels.
    /// </summary>
    private string oldText;
    /// <summary>
    /// Old value passed to ValueChanging; it is updated whenever Value is assigned.
    /// </summary>
    private object oldValue;
    /// <summary>
    /// raiseRectChanged and raiseTextChanged block re-entry during layout and text rewrites;
    /// parseSymbolsWhenTextChanged is cleared while Symbols writes its own formatted text back.
    /// </summary>
    private bool
      heightFixed,
      isDropDown,
      showDescription,
      raiseRectChanged = true,
      raiseTextChanged = true,
      parseSymbolsWhenTextChanged = true;
    /// <summary>
    /// Time the popup last closed; clicks within 100 ms of it are ignored so a click that just
    /// closed the popup does not reopen it.
    /// </summary>
    private DateTime popupClosedTime = DateTime.MinValue;
    /// <summary>
    /// Measured once, the first time fixHeight runs, and reused after that.
    /// </summary>
    private Size minTextSize = Size.Empty;

    private TextBoxStyle textBoxStyle = new TextBoxStyle(StyleSet.Instance, null);
    private bool useDefaultStyle = true;
    /// <summary>
    /// Share of the text area, from 0 to 100, that goes to the description label.
    /// </summary>
    private int descriptionWidthPercent = 65;
    private TextBoxErrorMode errorMode = TextBoxErrorMode.None;
    private bool autoResetErrorMode = true;
    private string placeholder;
    private bool allowOnlyNumbers;
    private ExtendedList<Button> buttons = new ExtendedList<Button>();
    private bool showDropButton = true;
    private List<Object> items = new List<Object>();
    /// <summary>
    /// Null means no item is selected; Value then falls back to the typed text.
    /// </summary>
    private object _value;
    private int maxPopupItemsCount = 10;
    private bool popupOpened;
    /// <summary>
    /// Cleared by the Text setter so that text written by code does not start the filtering popup.
    /// </summary>
    private bool allowPopupWhenTextChanged = true;
    private bool isSymbolsTyping;
    private List<string> symbols;
    #endregion

    /// <summary>
    /// Error mode comes first, then the shared default style, and only then the control's own
    /// Style.
    /// </summary>
    private TextBoxStyle currentStyle
    {
      get
      {
        if (ErrorMode == TextBoxErrorMode.Error)
          return StyleSet.Instance.TextBoxError;
        if (UseDefaultStyle)
          return StyleSet.Instance.TextBox;
        return Style;
      }
    }

    public ComboBox()
      : base()
    {
      buttons.ListChanged += onButtonsListChanged;
      // Replaces the field initializer's style with one built from null arguments; currentStyle
      // only reads it when UseDefaultStyle is false.
      textBoxStyle = new TextBoxStyle(null, null);
      // The starting size is the style's default size scaled for the screen DPI.
      Size = new Size(DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultSize.Width), DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultSize.Height));
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
      // The control takes focus itself only in drop-down mode; in edit mode focus belongs to the
      // inner text box.
      SetStyle(ControlStyles.Selectable, false);
      ResizeRedraw = true;
      Application.AddMessageFilter(this);
      // Creates the children and lays them out once, so every later path can rely on innerTextBox
      // and dropButton existing.
      initControls();
    }

    protected override void Dispose(bool disposing)
    {
      // Removes the filter added in the constructor so the application's filter list no longer
      // holds this control.
      Application.RemoveMessageFilter(this);
      base.Dispose(disposing);
    }
    #region Public properties

    [Category("Custom")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.Windows.Forms.TextBox InnerTextBox
    {
      get { return innerTextBox; }
    }

    [Category("Custom")]
    [Description("Style")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public TextBoxStyle Style
    {
      get { return textBoxStyle; }
      set { textBoxStyle = value; Invalidate(); }
    }

    [Category("Custom")]
    [Description("Use default style")]
    public bool UseDefaultStyle
    {
      get { return useDefaultStyle; }
      set { useDefaultStyle = value; Invalidate(); }
    }

    [Category("Custom")]
    [Description("DropDown")]
    public bool IsDropDown
    {
      get { return isDropDown; }
      // Drop-down mode makes the control selectable because its text box is hidden then;
      // initControls switches which child is visible.
      set
      {
        isDropDown = value;
        if (value)
          SetStyle(ControlStyles.Selectable, true);
        else
          SetStyle(ControlStyles.Selectable, false);
        initControls();
      }
    }

    [Category("Custom")]
    [Description("ShowDescription")]
    public bool ShowDescription
    {
      get { return showDescription; }
      set
      {
        showDescription = value;
        initControls();
      }
    }

    [Category("Custom")]
    [Description("DescriptionWidthPercent")]
    public int DescriptionWidthPercent
    {
      get { return descriptionWidthPercent; }
      set
      {
        // Clamps out-of-range input, e.g. 150 becomes 100 and -5 becomes 0.
        if (value > 100) value = 100;
        else if (value < 0) value = 0;
        descriptionWidthPercent = value;
        initControls();
      }
    }

    [Category("Custom")]
    [Description("Error mode")]
    public TextBoxErrorMode ErrorMode
    {
      get { return errorMode; }
      // initControls runs again so fonts and colors follow the error style; Invalidate(true) also
      // repaints the children.
      set { errorMode = value; initControls(); Invalidate(true); }
    }

    [Category("Custom")]
    [Description("Automatically reset error mode when text changed")]
    public bool AutoResetErrorMode
    {
      get { return autoResetErrorMode; }
      set { autoResetErrorMode = value; }
    }

    [Category("Custom")]
    [Description("Password Char")]
    public char PasswordChar
    {
      get { return innerTextBox.PasswordChar; }
      set { innerTextBox.PasswordChar = value; }
    }

    [Category("Custom")]
    [Description("Placeholder")]
    public string Placeholder
    {
      get { return placeholder; }
      set
      {
        placeholder = value;
        if (placeholderLabel != null)
          placeholderLabel.Text = (placeholder == null ? string.Empty : placeholder);
        updatePlaceholder();
      }
    }

    [Category("Custom")]
    [Description("Allow Only Numbers")]
    public bool AllowOnlyNumbers
    {
      get { return allowOnlyNumbers; }
      set { allowOnlyNumbers = value; }
    }

    [Category("Custom")]
    [Description("Max Length")]
    public int MaxLength
    {
      get { return innerTextBox.MaxLength; }
      set { innerTextBox.MaxLength = value; }
    }

    [Category("Custom")]
    [Description("Buttons")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ExtendedList<Button> Buttons
    {
      get { return buttons; }
      // Replacing the list rebuilds the button children, but only the initial list has
      // onButtonsListChanged attached.
      set
      {
        buttons = value;
        initButtons();
      }
    }

    [Category("Custom")]
    [Description("Show drop button")]
    public bool ShowDropButton
    {
      get { return showDropButton; }
      set { showDropButton = value; initControls(); }
    }

    [Category("Custom")]
    [Description("Items")]
    public List<Object> Items
    {
      get { return items; }
      // Setting new items resets Value to null, which also clears the text.
      set
      {
        items = value;
        setControlsSizes();
        this.Value = null;
      }
    }

    [Category("Custom")]
    [Description("Max popup items count")]
    public int MaxPopupItemsCount
    {
      get { return maxPopupItemsCount; }
      set { maxPopupItemsCount = value; }
    }

    [Category("Custom")]
    [Description("Selected item")]
    public object Value
    {
      // With no selected item the typed text is returned, so free text also acts as the value.
      get
      {
        if (_value == null && this.InnerTextBox != null)
          return this.InnerTextBox.Text;
        return _value;
      }
      // Also sets oldValue and writes the item's ToString into Text, without raising ValueChanging
      // or ValueChanged.
      set
      {
        _value = value;
        oldValue = value;
        Text = getSelectedItemStr();
      }
    }

    [Category("Custom")]
    [Description("Selected index")]
    public int SelectedIndex
    {
      // Returns -1 with no items or when Value, which may be the typed text, is not in Items.
      get
      {
        if (!HasItems)
          return -1;
        return Items.IndexOf(this.Value);
      }
      // Negative indexes are ignored and too-large ones go to the last item, e.g. 7 with 5 items
      // selects index 4.
      set
      {
        if (!HasItems)
          return;
        if (value < 0)
          return;
        if (value >= Items.Count)
          value = Items.Count - 1;
        Value = Items[value];
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("Custom")]
    public bool HasItems
    {
      get
      {
        if (Items == null)
          return false;
        if (Items.Count() == 0)
          return false;
        return true;
      }
    }

    private bool allowDropDown
    {
      get
      {
        if (Items == null)
          return false;
        if (Items.Count() == 0)
          return false;
        return true;
      }
    }

    public override string Text
    {
      get
      {
        if (innerTextBox == null)
          return string.Empty;
        if (innerTextBox.Text != null)
          return innerTextBox.Text;
        return string.Empty;
      }
      // In symbols mode the string is parsed into Symbols, whose setter formats it again and comes
      // back here with parsing off, so the text always ends up in the quoted list format.
      set
      {
        allowPopupWhenTextChanged = false;
        if (IsSymbolsTyping && parseSymbolsWhenTextChanged)
          Symbols = getSymbolsFromStr(value);
        else
        {
          if (innerTextBox != null)
            innerTextBox.Text = value;
          if (selectedTextLabel != null)
            selectedTextLabel.Text = value;
          if (selectedTextDescriptionLabel != null)
            selectedTextDescriptionLabel.Text = TryGetDescription(this.Value);
        }
        allowPopupWhenTextChanged = true;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("Custom")]
    public bool PopupOpened
    {
      get { return popupOpened; }
      // Keeps the drop button's pressed look in step with the popup and repaints, because getState
      // treats an open popup as Hover.
      set
      {
        popupOpened = value;
        if (dropButton != null)
          dropButton.Pressed = popupOpened;
        Invalidate();
      }
    }

    public override Color BackColor
    {
      // Always reports the style's color for the current state; a value that is set is only stored
      // on the base control.
      get
      {
        return currentStyle.GetBackColor(getState());
      }
      set
      {
        base.BackColor = value;
      }
    }

    [Category("Custom")]
    [Description("Allow popup when text changed")]
    public bool AllowPopupWhenTextChanged
    {
      get { return allowPopupWhenTextChanged; }
      set { allowPopupWhenTextChanged = value; }
    }

    [Category("Custom")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int SelectionStart
    {
      get { return innerTextBox == null ? 0 : innerTextBox.SelectionStart; }
      set { if (innerTextBox != null) innerTextBox.SelectionStart = value; }
    }

    [Category("Custom")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int SelectionLength
    {
      get { return innerTextBox == null ? 0 : innerTextBox.SelectionLength; }
      set { if (innerTextBox != null) innerTextBox.SelectionLength = value; }
    }

    [Category("Custom")]
    public bool IsSymbolsTyping
    {
      get
      {
        return isSymbolsTyping;
      }
      set
      {
        // Shortcuts are turned off because every keystroke in this mode becomes an edit of the
        // symbol list.
        isSymbolsTyping = value;
        if (innerTextBox != null)
          innerTextBox.ShortcutsEnabled = !isSymbolsTyping;
      }
    }

    [Category("Custom")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public List<string> Symbols
    {
      get
      {
        if (symbols == null)
          symbols = new List<string>();
        return symbols;
      }
      // Writing the list rewrites the text; e.g. ["a","b"] shows as "a","b" with quotes and no
      // space after the comma.
      set
      {
        symbols = value;
        parseSymbolsWhenTextChanged = false;
        Text = getSymbolsStr();
        parseSymbolsWhenTextChanged = true;
      }
    }

    public Button DropButton
    {
      get { return dropButton; }
    }
    #endregion

    public void SelectAll()
    {
      if (innerTextBox != null)
        innerTextBox.SelectAll();
    }

    public void Select(int start, int length)
    {
      if (innerTextBox == null)
        return;
      innerTextBox.Select(start, length);
    }

    #region Private methods
    /// <summary>
    /// Can run many times: children are created on the first call, and styling, visibility and
    /// layout are refreshed on each call from the current state.
    /// </summary>
    private void initControls()
    {
      // Children fire LocationChanged and SizeChanged while being set up; this flag keeps
      // onRectChanged from laying out half-built controls.
      raiseRectChanged = false;
      try
      {
        SuspendLayout();
        ControlState currentControlState = this.getState();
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
          innerTextBox.LocationChanged += onRectChanged;
          innerTextBox.SizeChanged += onRectChanged;
          Controls.Add(innerTextBox);
        }
        innerTextBox.Visible = !IsDropDown;
        innerTextBox.BorderStyle = BorderStyle.None;
        innerTextBox.Font = currentStyle.GetFont(currentControlState);
        innerTextBox.ForeColor = currentStyle.GetForeColor(currentControlState);
        Color backColor = currentStyle.GetBackColor(currentControlState);
        // An empty style color falls back to the parent's background so the text box blends in.
        if (Utils.IsEmptyColor(backColor))
          backColor = Utils.GetParentBackColor(innerTextBox);
        innerTextBox.BackColor = backColor;

        if (placeholderLabel == null)
        {
          placeholderLabel = new Label();
          placeholderLabel.Click += onClick;
          placeholderLabel.LabelType = LabelType.None;
          Controls.Add(placeholderLabel);
        }
        // The I-beam cursor is shown only while the text box is visible, i.e. in edit mode.
        placeholderLabel.Cursor = (innerTextBox.Visible ? Cursors.IBeam : Cursors.Default);
        placeholderLabel.Style.Normal.Font = innerTextBox.Font;
        placeholderLabel.Style.Normal.BackColor = backColor;
        placeholderLabel.Style.Normal.ForeColor = currentStyle.PlaceholderForeColor;

        if (selectedTextLabel == null)
        {
          selectedTextLabel = new Label();
          selectedTextLabel.Click += onClick;
          selectedTextLabel.LabelType = LabelType.None;
          selectedTextLabel.IsTextBoxLayout = true;
          Controls.Add(selectedTextLabel);
        }
        selectedTextLabel.Visible = IsDropDown;
        selectedTextLabel.Style.Normal.Font = innerTextBox.Font;
        selectedTextLabel.Style.Normal.BackColor = backColor;
        selectedTextLabel.Style.Normal.ForeColor = innerTextBox.ForeColor;
        selectedTextLabel.Style.Disabled.Font = innerTextBox.Font;
        selectedTextLabel.Style.Disabled.BackColor = backColor;
        selectedTextLabel.Style.Disabled.ForeColor = innerTextBox.ForeColor;
        selectedTextLabel.Invalidate();
        // The description label is created only when first needed; after that it is only shown or
        // hidden below.
        if (ShowDescription)
        {
          if (selectedTextDescriptionLabel == null)
          {
            selectedTextDescriptionLabel = new Label();
            selectedTextDescriptionLabel.Click += onClick;
            selectedTextDescriptionLabel.LabelType = LabelType.None;
            selectedTextDescriptionLabel.IsTextBoxLayout = true;
            Controls.Add(selectedTextDescriptionLabel);
          }
          selectedTextDescriptionLabel.Style.Normal.Font = innerTextBox.Font;
          selectedTextDescriptionLabel.Style.Normal.BackColor = backColor;
          selectedTextDescriptionLabel.Style.Normal.ForeColor = currentStyle.PlaceholderForeColor;
        }
        if (selectedTextDescriptionLabel != null)
          selectedTextDescriptionLabel.Visible = ShowDescription;

        if (dropButton == null)
        {
          dropButton = new Button();
          dropButton.MakeUnselectable();
          dropButton.ButtonType = ButtonType.ToolbarButton;
          dropButton.AutoSize = false;
          dropButton.Text = null;
          dropButton.LocationChanged += onRectChanged;
          dropButton.SizeChanged += onRectChanged;
          dropButton.Click += onDropDownArrowClick;
          Controls.Add(dropButton);
        }
        // Uses the default style's arrow image when the current style has none.
        dropButton.Image = (currentStyle.ArrowSprite.Image != null ? currentStyle.ArrowSprite.Image : StyleSet.Instance.Default.ArrowSprite.Image);
        dropButton.Visible = ShowDropButton;
        updatePlaceholder();
      }
      finally
      {
        raiseRectChanged = true;
        ResumeLayout();
      }
      // Layout runs after ResumeLayout and outside the guarded block, so raiseRectChanged is
      // already back on.
      setControlsSizes();
    }

    /// <summary>
    /// Removes every Button child, the drop button included, then re-adds the drop button followed
    /// by the buttons in list order.
    /// </summary>
    private void initButtons()
    {
      try
      {
        SuspendLayout();

        List<Control> cnts = new List<Control>();
        foreach (Control ctrl in Controls)
        {
          if (ctrl is Button)
            cnts.Add(ctrl);
        }
        foreach (Control btn in cnts)
        {
          Controls.Remove(btn);
        }
        if (Buttons == null)
          return;
        if (dropButton != null)
          Controls.Add(dropButton);
        foreach (Button btn in Buttons)
        {
          Controls.Add(btn);
        }
        setControlsSizes();
      }
      finally
      {
        ResumeLayout();
      }
    }

    /// <summary>
    /// Runs once, when the control is visible and parented; a failure leaves heightFixed false so
    /// it is tried again on the next visibility change.
    /// </summary>
    private void fixHeight()
    {
      if (heightFixed)
        return;
      if (innerTextBox.Multiline)
        return;
      if (!Visible)
        return;
      if (Parent == null)
        return;
      try
      {
        // The minimum height is set while Multiline is true, then single-line mode is restored.
        innerTextBox.Multiline = true;
        if (minTextSize.IsEmpty)
          minTextSize = Utils.MeasureText("Ajgi", innerTextBox.Font);
        innerTextBox.MinimumSize = new Size(0, minTextSize.Height + 2);
        innerTextBox.Multiline = false;
        heightFixed = true;
      }
      catch (Exception) { }
    }

    /// <summary>
    /// Lays buttons out from right to left, then fits the text box, the labels and the placeholder
    /// into the space left.
    /// </summary>
    private void setControlsSizes()
    {
      raiseRectChanged = false;
      try
      {
        if (innerTextBox == null)
          return;

        int buttonWidth = 0;
        int borderWidth = currentStyle.GetBorderWidth(ControlState.Normal);
        // Buttons are square and fill the height inside the border, e.g. Height 24 and border 1
        // give 22x22.
        Size dropButtonSize = new Size(Height - (borderWidth * 2), Height - (borderWidth * 2));
        if (dropButton.Visible)
        {
          dropButton.AutoSize = false;
          dropButton.Size = dropButtonSize;
          // The first button placed is inset by the border width; with Width 200 and a 22-wide
          // button that is x = 177.
          dropButton.Location = new Point(Width - dropButton.Width - ((buttonWidth == 0) ? borderWidth : buttonWidth), borderWidth);
          buttonWidth += dropButton.Width;
        }

        if (Buttons != null)
        {
          // Runs from the last button to the first, so the list order reads left to right on
          // screen.
          for (int i = Buttons.Count - 1; i >= 0; i--)
          {
            Button btn = Buttons[i];
            btn.ButtonType = ButtonType.ToolbarButton;
            btn.AutoSize = false;
            Size btnSize = btn.GetPreferredSize(Size.Empty);
            btn.Size = new Size(btnSize.Width, dropButtonSize.Height);
            btn.Location = new Point(Width - btn.Width - ((buttonWidth == 0) ? borderWidth : buttonWidth), borderWidth);
            buttonWidth += btn.Width;
            btn.BringToFront();
          }
        }
        // Below 120 DPI the text box is moved one pixel lower than the centered position.
        int yOffset = -1;
        if (DPIUtils.DPI >= 120f)
          yOffset = 0;
        innerTextBox.Location = new Point(Padding.Left + currentStyle.TextPaddings.Left, Convert.ToInt32((Height - innerTextBox.Height) / 2) - yOffset);
        innerTextBox.Width = Width - innerTextBox.Left - currentStyle.TextPaddings.Right - buttonWidth;
        if (ShowDescription)
        {
          // Takes a share of the text width, e.g. 150 px at 65% gives 97.5, which Convert.ToInt32
          // rounds to 98; the label sits at the right end.
          int descWidth = Convert.ToInt32((innerTextBox.Width / 100.0f) * DescriptionWidthPercent);
          selectedTextDescriptionLabel.Location = new Point(innerTextBox.Location.X + (innerTextBox.Width - descWidth), innerTextBox.Location.Y);
          selectedTextDescriptionLabel.Size = new Size(descWidth, innerTextBox.Height);
          selectedTextDescriptionLabel.BringToFront();
        }
        selectedTextLabel.Location = new Point(innerTextBox.Location.X, innerTextBox.Location.Y);
        if (ShowDescription)
          selectedTextLabel.Size = new Size(innerTextBox.Width - selectedTextDescriptionLabel.Width, innerTextBox.Height);
        else
          selectedTextLabel.Size = innerTextBox.Size;
        selectedTextLabel.BringToFront();
        // The placeholder covers the whole text area and is brought to the front last, above both
        // labels.
        placeholderLabel.Location = new Point(innerTextBox.Location.X, innerTextBox.Location.Y);
        placeholderLabel.Size = innerTextBox.Size;
        placeholderLabel.BringToFront();
      }
      finally
      {
        raiseRectChanged = true;
      }
    }

    private void updatePlaceholder()
    {
      Invalidate();
      // Visible only when a placeholder exists, the text is empty, the text box is not focused and
      // the control is enabled.
      if (placeholderLabel != null)
        placeholderLabel.Visible = !string.IsNullOrEmpty(placeholder) &&
          string.IsNullOrEmpty(innerTextBox.Text) && !innerTextBox.Focused && Enabled;
    }

    /// <summary>
    /// Focus on the control or text box, or an open popup, all give Hover, which is also the state
    /// used for styling.
    /// </summary>
    private ControlState getState()
    {
      if (!Enabled)
        return ControlState.Disabled;
      if (Focused)
        return ControlState.Hover;
      if (innerTextBox != null && innerTextBox.Focused)
        return ControlState.Hover;
      if (PopupOpened)
        return ControlState.Hover;
      return ControlState.Normal;
    }

    /// <summary>
    /// Returns true only when no part of the control has focus: not the control, the text box, the
    /// drop-down, nor the panel or its grid.
    /// </summary>
    private bool isFocusLeave()
    {
      if (Focused)
        return false;
      if (innerTextBox != null && innerTextBox.Focused)
        return false;
      if (dropPopup != null && dropPopup.Focused)
        return false;
      if (popupPanel != null)
      {
        if (popupPanel.Focused || popupPanel.IsGridFocused)
          return false;
      }
      return true;
    }

    private string getSelectedItemStr()
    {
      if (_value == null)
        return string.Empty;
      return _value.ToString();
    }

    private string getSymbolsStr()
    {
      string tmp = string.Empty;
      if (Symbols == null)
        Symbols = new List<string>();
      foreach (string txt in Symbols)
      {
        string txt2 = string.Format("\"{0}\"", txt);
        tmp += string.IsNullOrEmpty(tmp) ? txt2 : "," + txt2;
      }
      return tmp;
    }

    /// <summary>
    /// Splits on a comma before a quote, with or without a space, and uses whichever split gives
    /// more pieces.
    /// </summary>
    private List<string> getSymbolsFromStr(string text)
    {
      List<string> tmp = new List<string>();
      if (string.IsNullOrEmpty(text))
        return tmp;
      string[] symbols = text.Split(new string[] { ",\"" }, StringSplitOptions.RemoveEmptyEntries);
      string[] symbols2 = text.Split(new string[] { ", \"" }, StringSplitOptions.RemoveEmptyEntries);
      if (symbols2.Count() > symbols.Count())
        symbols = symbols2;
      foreach (string symb in symbols)
      {
        string tmpStr = symb;
        // Worked through for "a","b": the pieces are "a" with both quotes, which loses both to
        // give a, and b with a closing quote, which loses that quote to give b.
        if (tmpStr.StartsWith("\"") && symb.Length > 1)
          tmpStr = tmpStr.Substring(0, symb.Length - 1).Substring(1);
        else
          tmpStr = tmpStr.Substring(0, symb.Length - 1);
        tmp.Add(tmpStr);
      }
      return tmp;
    }

    /// <summary>
    /// Moves one item up or down and stops at both ends; in edit mode the new text is selected.
    /// </summary>
    private void changeValue(bool next)
    {
      if (!HasItems)
        return;
      int index = this.SelectedIndex;
      if (index <= 0 && !next)
        return;
      if (index == Items.Count - 1 & next)
        return;
      if (next)
        index++;
      else
        index--;
      SelectedIndex = index;
      if (!IsDropDown)
        innerTextBox.SelectAll();
    }

    /// <summary>
    /// Maps a caret position to the index of a symbol. It finds the next quote-comma, reads the
    /// character three places on, which starts the next single-character symbol, and returns the
    /// index before it.
    /// </summary>
    private int getSymbolIndex(int after)
    {
      try
      {
        if (Symbols == null)
          return 0;
        if (after == 0)
          return 0;
        string tmpText = innerTextBox.Text;
        if (after >= tmpText.Length)
          return Symbols.Count - 1;
        // Example: in "a","b","c" a caret at 2 finds the quote-comma at 2, reads b at 5, which is
        // index 1, and returns 0.
        int pos = tmpText.IndexOf("\",", after);
        if (pos == -1)
          return Symbols.Count - 1;
        if (pos + 3 >= tmpText.Length)
          return Symbols.Count - 1;
        string tmpChar = tmpText.Substring(pos + 3, 1);
        int indx = Symbols.IndexOf(tmpChar);
        if (indx == -1)
          return Symbols.Count - 1;
        indx--;
        if (indx < 0)
          return 0;
        return indx;
      }
      catch
      {
        // Any failure while scanning falls back to the last symbol's index.
        return Symbols.Count - 1;
      }
    }
    #endregion

    #region Internal methods
    /// <summary>
    /// Reads a property named Description by reflection; strings, null and objects without that
    /// property give an empty string.
    /// </summary>
    internal string TryGetDescription(object val)
    {
      string tmp = string.Empty;
      if (val == null)
        return tmp;
      if (val is string)
        return tmp;
      try
      {
        object tmpDesc = null;
        tmpDesc = val.GetType().InvokeMember("Description", BindingFlags.GetProperty, null, val, null);
        if (tmpDesc != null)
          tmp = tmpDesc.ToString();
      }
      catch (Exception) { }
      return tmp;
    }

    internal Color GetPlaceholderForeColor()
    {
      return currentStyle.PlaceholderForeColor;
    }
    #endregion

    #region Public methods
    public void SetTooltip(string title, string text)
    {
      // Set on both the control and the text box so hovering over either shows the same tip.
      Utils.SetTooltip(this, title, text);
      if (innerTextBox != null)
        Utils.SetTooltip(innerTextBox, title, text);
    }

    public void SetTooltip(string text)
    {
      Utils.SetTooltip(this, text);
      if (innerTextBox != null)
        Utils.SetTooltip(innerTextBox, text);
    }
    #endregion

    #region Event handlers
    /// <summary>
    /// A child moving or resizing triggers a new layout, except while a layout is already running.
    /// </summary>
    private void onRectChanged(object sender, EventArgs e)
    {
      if (raiseRectChanged)
        setControlsSizes();
    }

    private void onButtonsListChanged(object sender, EventArgs e)
    {
      initButtons();
    }

    /// <summary>
    /// Handles clicks on the control and on its labels. In drop-down mode with items it toggles the
    /// popup; otherwise it only focuses the text box.
    /// </summary>
    private void onClick(object sender, EventArgs e)
    {
      if (allowDropDown && IsDropDown)
      {
        if ((DateTime.Now - popupClosedTime).TotalMilliseconds <= 100d)
          return;
        if (PopupOpened)
        {
          closePopup();
          return;
        }
        Focus();
        OpenPopup();
        return;
      }
      if (innerTextBox == null)
        return;
      innerTextBox.Focus();
    }

    private void onDropDownArrowClick(object sender, EventArgs e)
    {
      // Takes focus before the debounce check, so a click inside the 100 ms window still focuses
      // the control.
      if (IsDropDown)
        Focus();
      if ((DateTime.Now - popupClosedTime).TotalMilliseconds <= 100d)
        return;
      if (!PopupOpened)
      {
        OpenPopup();
        return;
      }
      closePopup();
    }

    private void onInnerTextBoxPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      OnPreviewKeyDown(e);
    }

    private void onInnerTextBoxKeyPress(object sender, KeyPressEventArgs e)
    {
      // Lets through control characters, digits and the culture's decimal separator, and blocks a
      // second separator once the text has one.
      if (AllowOnlyNumbers)
      {
        char decimalSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != decimalSeparator)
          e.Handled = true;
        if (e.KeyChar == decimalSeparator && (sender as System.Windows.Forms.TextBox).Text != null && (sender as System.Windows.Forms.TextBox).Text.IndexOf(decimalSeparator) > -1)
          e.Handled = true;
      }
      // In symbols mode every key is handled here and the text box never inserts it itself.
      if (IsSymbolsTyping)
      {
        int after1 = getSymbolIndex(innerTextBox.SelectionStart);
        int after2 = getSymbolIndex(innerTextBox.SelectionStart + innerTextBox.SelectionLength);
        int cursPos = innerTextBox.SelectionStart;
        List<string> tmp = Symbols;
        if (tmp == null)
          tmp = new List<string>();
        if (char.IsSymbol(e.KeyChar) || char.IsLetterOrDigit(e.KeyChar) || char.IsPunctuation(e.KeyChar) || char.IsSeparator(e.KeyChar))
        {
          if (innerTextBox.SelectionLength >= 1)
          {
            // Replaces the selected symbols with the typed one; a selection inside a single symbol
            // removes one entry.
            if (after1 == after2)
              tmp.RemoveAt(after1 == 0 ? 0 : after1 - 1);
            else
              tmp.RemoveRange(after1, (after2 - after1) + 1);
          }
          string symbol = e.KeyChar.ToString();
          // A symbol already in the list is not added again and the caret stays; a new one goes at
          // the end and the caret moves to the end of the text.
          if (!tmp.Contains(symbol))
          {
            tmp.Add(symbol);
            cursPos = int.MaxValue;
          }
        }
        Symbols = tmp;
        e.Handled = true;
        if (cursPos > innerTextBox.Text.Length)
          cursPos = innerTextBox.Text.Length;
        SelectionStart = cursPos;
      }
      // The outer KeyPress is raised after this handling, with Handled already set.
      OnKeyPress(e);
    }

    /// <summary>
    /// Runs on every text box change: TextChanging, then placeholder update, then filtering the
    /// popup, then the outer TextChanged.
    /// </summary>
    private void onInnerTextBoxTextChanged(object sender, EventArgs e)
    {
      if (!raiseTextChanged)
        return;
      if (AutoResetErrorMode && ErrorMode != TextBoxErrorMode.None)
        ErrorMode = TextBoxErrorMode.None;
      TextChangingEventArgs textChangingArgs = new TextChangingEventArgs(oldText, Text);
      if (TextChanging != null)
        TextChanging(this, textChangingArgs);
      try
      {
        // The writes to Text below would raise this handler again; the flag turns that second call
        // away.
        raiseTextChanged = false;
        if (textChangingArgs.Cancel)
        {
          int prevStart = innerTextBox.SelectionStart;
          int prevLength = innerTextBox.SelectionLength;
          // On cancel the old text and caret are restored and the method returns, so neither
          // filtering nor the outer TextChanged happens.
          Text = oldText;
          innerTextBox.SelectionStart = prevStart;
          innerTextBox.SelectionLength = prevLength;
          return;
        }
        if (textChangingArgs.NewText != Text)
          Text = textChangingArgs.NewText;
        oldText = Text;
      }
      finally
      {
        raiseTextChanged = true;
      }
      updatePlaceholder();
      try
      {
        if (allowPopupWhenTextChanged && allowDropDown)
        {
          string Txt = Text;
          if (string.IsNullOrEmpty(Txt))
          {
            closePopup();
            return;
          }
          Txt = Txt.ToLower();
          // Groups matches by where the typed text first appears in each item's ToString.
          Dictionary<int, List<Object>> filteredObj = new Dictionary<int, List<Object>>();
          foreach (Object obj in Items)
          {
            int index = -1;
            try
            {
              if (obj == null)
                continue;
              index = obj.ToString().ToLower().IndexOf(Txt);
            }
            catch (Exception) { }
            if (index != -1)
            {
              if (filteredObj.ContainsKey(index))
                filteredObj[index].Add(obj);
              else
                filteredObj.Add(index, new List<object>() { obj });
            }
          }
          if (filteredObj.Count() == 0)
          {
            closePopup();
            return;
          }
          List<int> keys = filteredObj.Keys.ToList();
          // Sorting the match positions puts items that start with the text first; e.g. "an"
          // orders Angle (0) before Banana and Mango (both 1), which keep their Items order.
          keys.Sort();
          List<Object> sortedItms = new List<Object>();
          foreach (int indx in keys)
          {
            sortedItms.AddRange(filteredObj[indx]);
          }
          // Opening while the popup is already open only swaps in the new items and resizes.
          OpenPopup(sortedItms);
        }
      }
      finally
      {
        OnTextChanged(e);
      }
    }

    private void onInnerTextBoxLostFocus(object sender, EventArgs e)
    {
      updatePlaceholder();
      // Only popups that do not auto-close need this; they close when focus has left every part of
      // the control.
      if (dropPopup != null && dropPopup.Visible && !dropPopup.AutoClose && isFocusLeave())
      {
        closePopup();
      }
    }

    private void onInnerTextBoxGotFocus(object sender, EventArgs e)
    {
      updatePlaceholder();
    }

    private void onInnerTextBoxKeyUp(object sender, KeyEventArgs e)
    {
      OnKeyUp(e);
    }

    private void onInnerTextBoxKeyDown(object sender, KeyEventArgs e)
    {
      OnKeyDown(e);
      if (IsSymbolsTyping)
      {
        // Delete and Backspace remove whole symbols, either those selected or the one at the
        // caret, then clamp the caret to the new text length.
        if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
        {
          int after1 = getSymbolIndex(innerTextBox.SelectionStart);
          int after2 = getSymbolIndex(innerTextBox.SelectionStart + innerTextBox.SelectionLength);
          List<string> tmp = Symbols;
          if (tmp.Count > 0)
          {
            int SelStart = innerTextBox.SelectionStart;
            if (tmp == null)
              tmp = new List<string>();
            if (innerTextBox.SelectionLength >= 1)
            {
              if (after1 == after2)
                tmp.RemoveAt(after1 == 0 ? 0 : after1 - 1);
              else
                tmp.RemoveRange(after1, (after2 - after1) + 1);
            }
            else
              tmp.RemoveAt(after1);
            Symbols = tmp;
            innerTextBox.SelectionStart = SelStart < 0 ? 0 : (SelStart > innerTextBox.Text.Length ? innerTextBox.Text.Length : SelStart);
          }
          e.Handled = true;
        }
      }
    }
    #endregion

    #region Rendering
    /// <summary>
    /// Fills with the parent color first (white if transparent) so the padding area matches the
    /// surroundings, then paints the styled background and border inside the padding.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      Rectangle rect = this.DisplayRectangle;
      Color parentBackColor = Utils.GetParentBackColor(this);
      if (parentBackColor == Color.Transparent)
        parentBackColor = Color.White;
      SolidBrush brush = new SolidBrush(parentBackColor);
      e.Graphics.FillRectangle(brush, rect);
      brush.Dispose();
      brush = null;
      rect = new Rectangle(rect.X + Padding.Left, rect.Y + Padding.Top,
        rect.Width - Padding.Left - Padding.Right,
        rect.Height - Padding.Top - Padding.Bottom);
      ControlState currentControlState = this.getState();

      Color backColor = currentStyle.GetBackColor(currentControlState);
      if (!Utils.IsEmptyColor(backColor))
      {
        brush = new SolidBrush(backColor);
        e.Graphics.FillRectangle(brush, rect);
        brush.Dispose();
        brush = null;
      }
      int borderWidth = currentStyle.GetBorderWidth(currentControlState);
      if (borderWidth > 0)
      {
        Color borderColor = currentStyle.GetBorderColor(currentControlState);
        if (!Utils.IsEmptyColor(borderColor))
        {
          Pen borderPen = new Pen(borderColor, borderWidth);
          // The border rectangle is shrunk by the pen width so the pen stays inside the control.
          e.Graphics.DrawRectangle(borderPen, new Rectangle(rect.X, rect.Y, rect.Width - borderWidth, rect.Height - borderWidth));
          borderPen.Dispose();
          borderPen = null;
        }
      }
      // In drop-down mode the focus is shown as a dotted rectangle inset by 2 px, ending before
      // the drop button.
      if (IsDropDown && Focused)
      {
        int focusOffset = 2;
        Pen pn = new Pen(currentStyle.GetFocusColor(currentControlState), 1);
        pn.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
        e.Graphics.DrawRectangle(pn, new Rectangle(rect.X + focusOffset, rect.Y + focusOffset,
          rect.Width - (focusOffset * 2) - 1 - dropButton.Width, rect.Height - (focusOffset * 2) - 1));
        pn.Dispose();
        pn = null;
      }
    }

    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      // A click on the control's own surface goes through the same path as a click on its labels.
      onClick(this, EventArgs.Empty);
    }
    #endregion

    #region Resize/VisibleChanged/GotFocus/LostFocus
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      setControlsSizes();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      // fixHeight needs a visible, parented control, so it is tried each time the control becomes
      // visible.
      if (Visible)
        fixHeight();
      setControlsSizes();
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      if (innerTextBox == null)
        return;
      // Focus is passed to the text box, and initControls re-applies the Hover styling.
      innerTextBox.Focus();
      Invalidate();
      initControls();
    }

    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      Invalidate();
      initControls();
      // Same rule as losing text box focus: a popup that does not auto-close is closed once focus
      // has left the whole control.
      if (dropPopup != null && dropPopup.Visible && !dropPopup.AutoClose && isFocusLeave())
      {
        closePopup();
      }
    }
    #endregion

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      initControls();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      if (allowDropDown)
      {
        // Back (8) | Space (32) equals Down (40), so the second test matches Alt+Down in either
        // mode, while Space counts only in drop-down mode.
        if (IsDropDown && keyData == Keys.Space || keyData == (Keys.Back | Keys.Space | Keys.Alt))
        {
          if (!PopupOpened)
          {
            OpenPopup();
            popupPanel.Focus();
          }
          else
          {
            popupPanel.Focus();
            popupPanel.MoveSelection();
          }
          return true;
        }
      }
      if (PopupOpened && keyData == Keys.Escape)
      {
        closePopup();
      }
      // Up and Down step through Items and are always consumed, even with no items.
      if (keyData == Keys.Up || keyData == Keys.Down)
      {
        changeValue(keyData == Keys.Down);
        return true;
      }
      if (IsDropDown)
      {
        if (keyData == Keys.Left || keyData == Keys.Right)
        {
          changeValue(keyData == Keys.Right);
          return true;
        }
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Returns false every time, so messages are only watched and still reach their targets.
    /// </summary>
    public bool PreFilterMessage(ref Message m)
    {
      if (dropPopup != null && dropPopup.Visible && !dropPopup.AutoClose)
      {
        switch (m.Msg)
        {
          case WM_LBUTTONDOWN:
          case WM_RBUTTONDOWN:
          case WM_MBUTTONDOWN:
          case WM_NCLBUTTONDOWN:
          case WM_NCRBUTTONDOWN:
          case WM_NCMBUTTONDOWN:
            {
              // lParam holds the x and y coordinates in its low and high 16 bits; the casts to
              // short keep negative values.
              int lParam = (int)(long)m.LParam;
              short lo = (short)(lParam & 0xFFFF);
              short hi = (short)((lParam >> 16) & 0xFFFF);
              Point pt = new Point(lo, hi);
              MapWindowPoints(m.HWnd, dropPopup.Handle, ref pt, 1);
              // The click is checked against the popup first and then against this control; the
              // popup closes only if it is outside both.
              if (!dropPopup.ClientRectangle.Contains(pt))
              {
                pt = new Point(lo, hi);
                MapWindowPoints(m.HWnd, this.Handle, ref pt, 1);
                if (!this.ClientRectangle.Contains(pt))
                {
                  closePopup();
                }
              }
            }
            break;
        }
      }
      return false;
    }

    #region Popup
    public void OpenPopup()
    {
      OpenPopup(null);
    }

    public void OpenPopup(List<Object> filteredItems)
    {
      // Opening the popup clears an error state when auto-reset is on.
      if (AutoResetErrorMode && ErrorMode != TextBoxErrorMode.None)
        ErrorMode = TextBoxErrorMode.None;
      openDropDown(filteredItems);
    }

    /// <summary>
    /// A null list means all Items; an empty list opens nothing.
    /// </summary>
    private void openDropDown(List<Object> filteredItems)
    {
      if (filteredItems == null)
        filteredItems = Items;
      if (filteredItems == null || filteredItems.Count == 0)
        return;
      if (!PopupOpened)
      {
        PopupOpened = true;
        popupPanel = new TextBoxPopupPanel(this);
        popupPanel.Items = filteredItems;
        // Height shows at most MaxPopupItemsCount rows plus 2 px, e.g. 25 rows of 20 px with a
        // limit of 10 gives 202; width is the larger of the control's and the widest row's.
        int imgH = popupPanel.GetRowsCount() > MaxPopupItemsCount ?
          MaxPopupItemsCount * popupPanel.ItemSize : popupPanel.GetRowsCount() * popupPanel.ItemSize;
        int imgW = popupPanel.GetMaxRowWidth();
        int wdt = (this.Width > imgW ? this.Width : imgW);
        popupPanel.Size = new Size(wdt, imgH + 2);
        popupPanel.OnNeedToClose += new EventHandler(onPopupPanelNeedToClose);
        if (dropPopup != null)
        {
          dropPopup.Close();
          dropPopup = null;
        }
        dropPopup = new ToolStripDropDown();
        dropPopup.Closed += new ToolStripDropDownClosedEventHandler(onPopupClosed);
        dropPopup.Margin = Padding.Empty;
        dropPopup.Padding = Padding.Empty;
        dropPopup.DropShadowEnabled = true;
        popupHost = new ToolStripControlHost(popupPanel);
        popupHost.Margin = Padding.Empty;
        popupHost.Padding = Padding.Empty;
        popupHost.AutoSize = false;
        popupHost.Size = popupPanel.Size;
        dropPopup.Items.Add(popupHost);
        // Filtered lists in edit mode do not auto-close, so the text box keeps focus while typing;
        // the message filter and focus-loss handlers close them instead.
        dropPopup.AutoClose = true;
        if (!IsDropDown && filteredItems != Items)
          dropPopup.AutoClose = false;

        // The popup opens just below the control's bottom edge, lined up with its left side.
        dropPopup.Show(this, new Point(0, this.Height));
        popupPanel.SelectedValue = _value;
        if (IsDropDown)
          popupPanel.Focus();
      }
      else
      {
        popupPanel.Items = filteredItems;
        int imgH = popupPanel.GetRowsCount() > MaxPopupItemsCount ?
          MaxPopupItemsCount * popupPanel.ItemSize : popupPanel.GetRowsCount() * popupPanel.ItemSize;
        int imgW = popupPanel.GetMaxRowWidth();
        int wdt = (this.Width > imgW ? this.Width : imgW);
        popupPanel.Size = new Size(wdt, imgH + 2);
        popupHost.Size = popupPanel.Size;
      }
    }

    private void onPopupPanelNeedToClose(object sender, EventArgs e)
    {
      if (dropPopup != null)
        dropPopup.Close();
    }

    private void onPopupClosed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      popupClosed();
    }

    /// <summary>
    /// Runs when the drop-down closes. A cancelled panel keeps the old value, but the finally block
    /// still restores focus, raises PopupClosed and clears the open state.
    /// </summary>
    private void popupClosed()
    {
      try
      {
        if (popupPanel.Cancelled)
          return;
        object tmpValue = popupPanel.SelectedValue;
        ValueChangingEventArgs valueChangingArgs = new ValueChangingEventArgs(null, oldValue, tmpValue);
        if (ValueChanging != null)
          ValueChanging(this, valueChangingArgs);
        if (valueChangingArgs.Cancel)
          return;
        if (valueChangingArgs.NewValue != tmpValue)
          tmpValue = valueChangingArgs.NewValue;
        // Setting Value writes Text with popups turned off, so the text change does not reopen the
        // list.
        Value = tmpValue;

        if (SelectedIndexChanged != null)
          SelectedIndexChanged(this, EventArgs.Empty);
        if (ValueChanged != null)
          ValueChanged(this, EventArgs.Empty);
        if (!IsDropDown && innerTextBox != null)
          innerTextBox.SelectionStart = innerTextBox.Text.Length;
      }
      finally
      {
        Focus();
        if (PopupClosed != null)
          PopupClosed(this, EventArgs.Empty);
        PopupOpened = false;
        // The close time is recorded for the 100 ms click check in onClick and
        // onDropDownArrowClick.
        popupClosedTime = DateTime.Now;
      }
    }

    /// <summary>
    /// Only asks the drop-down to close; the value commit and cleanup happen in its Closed handler.
    /// </summary>
    private void closePopup()
    {
      if (!PopupOpened)
        return;
      if (dropPopup != null)
      {
        dropPopup.Close();
      }
    }
    #endregion
  }
}
