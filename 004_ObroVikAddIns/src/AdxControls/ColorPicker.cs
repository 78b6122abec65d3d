/*
 * A WinForms control that shows a colour swatch with a drop button and lets the user pick a colour
 * from a drop-down panel of Excel theme and standard colours, or from Excel's built-in edit-colour
 * dialog. Clicking the control, clicking the button, or pressing Space or Down opens a
 * ToolStripDropDown that hosts a ColorPickerPopup, which is built on first use and reused after
 * that. A choice made in the panel goes through the Color property, which repaints the control and
 * raises ColorChanged. The popupOpened flag mirrors whether the drop-down is open into the
 * button's pressed look, and it is cleared when the drop-down closes. Layout keeps the button
 * square at the right edge, and painting and sizing read whichever style is active: the shared
 * default or Style.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Styles;
using ObroVik.AddIns.Windows;
using ObroVik.AddIns.XL;
using Microsoft.Office.Interop.Excel;
using Exception = System.Exception;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace ObroVik.AddIns.AdxControls
{
  using NativeMethods = ObroVik.AddIns.Windows.NativeMethods;
  #region
  public class ColorPicker : Control
  {
    #region Events
    [Category("Custom")]
    public event EventHandler ColorChanged;
    #endregion

    #region Properties
    private Color color = Color.Magenta;

    public Color Color
    {
      get { return color; }
      set
      {
        // Equal colours return early, so picking the colour already shown neither repaints the
        // control nor raises ColorChanged.
        if ((color == value))
        {
          return;
        }
        color = value;
        Invalidate();
        if (ColorChanged != null)
        {
          ColorChanged(this, EventArgs.Empty);
        }
      }
    }

    private bool _ownerIsTaskPane;

    /// <summary>
    /// Only showColorsDialog reads this; when it is false, that method disables the process main
    /// window with EnableWindow after the edit dialog closes.
    /// </summary>
    [Category("Custom"), DefaultValue(false)]
    public bool OwnerIsTaskPane
    {
      get { return _ownerIsTaskPane; }
      set { _ownerIsTaskPane = value; }
    }

    #endregion
    #region Design-Time Properties
    #region Palette Configuration

    /// <summary>
    /// The getter ignores any stored value and returns the active style's background for the
    /// current state, while the setter still stores into the base property.
    /// </summary>
    public override Color BackColor
    {
      get { return currentStyle.GetBackColor(getState()); }
      set { base.BackColor = value; }
    }

    [Category("Custom")]
    [Description("Style")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public TextBoxStyle Style
    {
      get { return textBoxStyle; }
      set
      {
        textBoxStyle = value;
        Invalidate();
      }
    }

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
    #endregion
    #endregion

    #region Internal Implementation

    private TextBoxStyle textBoxStyle = new TextBoxStyle(StyleSet.Instance, null);
    /// <summary>
    /// While this is true, currentStyle resolves to StyleSet.Instance.TextBox and the Style
    /// property is not used for drawing or layout.
    /// </summary>
    private bool useDefaultStyle = true;
    /// <summary>
    /// This is cleared while initControls or setControlsSizes move or resize the drop button, so
    /// the button's LocationChanged and SizeChanged events do not re-enter setControlsSizes during
    /// its own work.
    /// </summary>
    private bool raiseRectChanged = true;
    private bool _popupOpened;
    private Button dropButton;

    #region Internal Properties

    /// <summary>
    /// Every paint, layout and state lookup goes through this property, so switching
    /// UseDefaultStyle changes all of them at once.
    /// </summary>
    private TextBoxStyle currentStyle
    {
      get { return UseDefaultStyle ? StyleSet.Instance.TextBox : Style; }
    }


    /// <summary>
    /// The setter ignores repeated values and copies each real change to the drop button's Pressed
    /// state, which keeps the arrow's look in step with the drop-down.
    /// </summary>
    private bool popupOpened
    {
      get { return _popupOpened; }
      set
      {
        if (_popupOpened == value)
        {
          return;
        }
        _popupOpened = value;
        if (this.dropButton != null)
        {
          this.dropButton.Pressed = value;
        }
      }
    }
    #endregion

    #region control constructors, destructors and supporting code
    public ColorPicker()
    {
      // This replaces the style created by the field initialiser; it is the object Style returns
      // until Style is assigned.
      textBoxStyle = new TextBoxStyle(null, null);
      // The default size comes from the active style's DefaultSize, scaled for the screen DPI.
      Size = new Size(DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultSize.Width), DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultSize.Height));
      // The control draws itself entirely in OnPaint with double buffering, and ResizeRedraw makes
      // every resize repaint it.
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle(ControlStyles.Selectable, true);
      ResizeRedraw = true;
      //
      initControls();
    }

    /// <summary>
    /// Disabled takes priority; otherwise focus maps to the Hover state, so a focused picker is
    /// drawn with the style's hover colours.
    /// </summary>
    private ControlState getState()
    {
      if (!Enabled)
      {
        return ControlState.Disabled;
      }
      return Focused ? ControlState.Hover : ControlState.Normal;
    }

    /// <summary>
    /// The drop button is created and wired only on the first call; later calls, such as from
    /// OnEnabledChanged, just refresh its image and visibility and then redo the layout.
    /// </summary>
    private void initControls()
    {
      raiseRectChanged = false;
      try
      {
        SuspendLayout();
        ControlState state = getState();
        if (dropButton == null)
        {
          dropButton = new Button();
          dropButton.MakeUnselectable(); 
          dropButton.ButtonType = ButtonType.ToolbarButton;
          dropButton.AutoSize = false; 
          dropButton.Text = null;
          dropButton.LocationChanged += new EventHandler(onRectChanged);
          dropButton.SizeChanged += new EventHandler(onRectChanged);
          dropButton.Click += new EventHandler(onDropDownArrowClick);
          Controls.Add(dropButton);
        }
          // If the active style has no arrow image, the image falls back to the default style's
          // arrow.
          dropButton.Image = (currentStyle.ArrowSprite.Image != null)
            ? currentStyle.ArrowSprite.Image
            : ObroVik.AddIns.Styles.StyleSet.Instance.Default.ArrowSprite.Image;
        dropButton.Visible = true;
      }
      finally
      {
        raiseRectChanged = true;
        ResumeLayout();
      }
      // This runs after the guard is restored because setControlsSizes sets and clears the guard
      // itself.
      setControlsSizes(); 
    }

    /// <summary>
    /// The button is a square sized from the Normal-state border whatever the current state. For
    /// example, with Height 22 and a border of 1, the button is 20x20 at x = Width - 21, y = 1;
    /// offset is still 0 at the check, so the gap to the right edge equals the border width.
    /// </summary>
    private void setControlsSizes()
    {
      raiseRectChanged = false;
      try
      {
        var offset = 0;
        int borderWidth = currentStyle.GetBorderWidth(ControlState.Normal);
        Size imageSize = new Size(Height - borderWidth * 2, Height - borderWidth * 2);
        if (this.dropButton != null && this.dropButton.Visible)
        {
          dropButton.AutoSize = false;
          dropButton.Size = imageSize;
          dropButton.Location = new Point(Width - dropButton.Width - (offset == 0 ? borderWidth : offset), borderWidth);
          offset += dropButton.Width;
        }
      }
      finally
      {
        raiseRectChanged = true;
      }
    }

    private void onRectChanged(object sender, EventArgs e)
    {
      if (raiseRectChanged)
      {
        setControlsSizes();
      }
    }

    /// <summary>
    /// The drop button toggles the drop-down, unlike a click on the body of the control, which only
    /// opens it.
    /// </summary>
    private void onDropDownArrowClick(object sender, EventArgs e)
    {
      if (!popupOpened)
      {
        showPopup();
      }
      else
      {
        ClosePopup();
      }
    }

    #endregion
    #region a control's virtual methods
    /// <summary>
    /// Painting is layered: the parent's background across the whole display area (white if the
    /// parent is transparent), then the style background and border inside the padding, then the
    /// colour swatch, and last a dotted focus rectangle.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      Rectangle rect = DisplayRectangle;
      Color backgroundColor = Utils.GetParentBackColor(this); // get the background color of your control's parent
      if (backgroundColor == Color.Transparent)
      {
        backgroundColor = Color.White;
      }
      SolidBrush sb = new SolidBrush(backgroundColor);
      e.Graphics.FillRectangle(sb, rect);
      sb.Dispose();
      sb = null;
      rect = new Rectangle(rect.X + Padding.Left, rect.Y + Padding.Top, rect.Width - Padding.Left - Padding.Right, rect.Height - Padding.Top - Padding.Bottom);
      //
      ControlState state = getState();
      //
      backgroundColor = currentStyle.GetBackColor(state);
      if (!Utils.IsEmptyColor(backgroundColor))
      {
        sb = new SolidBrush(backgroundColor);
        e.Graphics.FillRectangle(sb, rect);
        sb.Dispose();
        sb = null;
      }
      //
      int borderWidth = currentStyle.GetBorderWidth(state);
      if (borderWidth > 0)
      {
        Color borderColor = currentStyle.GetBorderColor(state);
        if (!Utils.IsEmptyColor(borderColor))
        {
          Pen pen = new Pen(borderColor, borderWidth);
          // Shrinking the rectangle by the border width keeps the pen's right and bottom edges
          // inside rect.
          e.Graphics.DrawRectangle(pen, new Rectangle(rect.X, rect.Y, rect.Width - borderWidth, rect.Height - borderWidth));
          pen.Dispose();
          pen = null;
        }
      }
      // draw a color
      var innerRect = new Rectangle(
        rect.X + borderWidth * 2, 
        rect.Y + borderWidth * 2, 
        rect.Width - borderWidth * 4 - dropButton.Width,  
        rect.Height - borderWidth * 4);
      // The swatch is inset by twice the border and stops short of the drop button. For example, a
      // 100x22 rect at 0,0 with a border of 1 and a 20-wide button gives a swatch at (2,2) that is
      // 76x18.
      var brush = new SolidBrush(Color);
      e.Graphics.FillRectangle(brush, innerRect);
      // draw focus border
      if (Focused)
      {
        // With the same 100x22 rect, the focus rectangle is drawn at (4,4) with a size of 71x13,
        // which keeps it clear of the button.
        var margin = 4;
        //
        Pen focusPen = new Pen(currentStyle.GetFocusColor(state), 1);
        focusPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
        e.Graphics.DrawRectangle(focusPen, new Rectangle(
          rect.X + margin, 
          rect.Y + margin, 
          rect.Width - margin * 2 - 1 - dropButton.Width, 
          rect.Height - margin * 2 - 1));
        focusPen.Dispose();
        focusPen = null;
      }
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      // Disabling the control clears the pressed flag; initControls then refreshes the button
      // image and the layout.
      if (!Enabled)
      {
        popupOpened = false;
      }
      initControls();
    }

    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      // A click on the body of the control always calls showPopup, even when the drop-down is
      // already open.
      showPopup();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      switch (keyData)
      {
        // Left, Right and Up are swallowed only while the drop-down is open; otherwise they fall
        // through to normal handling.
        case Keys.Left:
        case Keys.Right:
        case Keys.Up:
          {
            if (popupOpened)
            {
              return true;
            }
            break;
          }
      }
      // Space and Down open the drop-down when it is closed and are always consumed, so they never
      // reach the base handling.
      if ((keyData == Keys.Space) || (keyData == Keys.Down))
      {
        if (!popupOpened)
        {
          showPopup();
        }
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnEnter(EventArgs e)
    {
      base.OnEnter(e);
      Invalidate();
    }

    protected override void OnLeave(EventArgs e)
    {
      base.OnLeave(e);
      Invalidate();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      setControlsSizes();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      setControlsSizes();
    }
    #endregion
    #region control's methods
    public void ClosePopup()
    {
      // Before the first open there is no drop-down, so this does nothing; closing an open one
      // raises Closed, which runs onPopupClosed.
      if (popup == null)
      {
        return;
      }
      popup.Close();
    }

    private ToolStripDropDown popup;
    private ColorPickerPopup popupPanel;

    /// <summary>
    /// The drop-down and panel are built once, so the theme colours read from Excel at the first
    /// open are kept for later opens. Each open refreshes CurrentColor, places the drop-down under
    /// the control's bottom-left corner and focuses the panel.
    /// </summary>
    private void showPopup()
    {
      popupOpened = true;
      if (popup == null)
      {
        popupPanel = new ColorPickerPopup();
        popupPanel.Font = Font;
        popupPanel.ParentPicker = this;
        popupPanel.ThemeColors = ExcelThemeColorHelper.GetThemeColors();
        popupPanel.StandardColors = ExcelThemeColorHelper.DefaultStandardColors;
        popupPanel.MoreColorsClicked += onPopupMoreColorsClicked;
        popupPanel.ColorSelected += onPopupColorSelected;
        //
        popup = new ToolStripDropDown();
        popup.Closed += onPopupClosed;
        popup.Margin = Padding.Empty;
        popup.Padding = Padding.Empty;
        popup.DropShadowEnabled = true;

        // AutoSize is off and the size is copied from the panel, so the host item takes exactly
        // the panel's size.
        ToolStripControlHost item = new ToolStripControlHost(popupPanel);
        item.Margin = Padding.Empty;
        item.Padding = Padding.Empty;
        item.AutoSize = false;
        item.Size = popupPanel.Size;
        popup.Items.Add(item);
      }
      popupPanel.CurrentColor = Color;
      popup.Show(this, new Point(0, Height));
      popupPanel.Focus();
    }

    private void onPopupColorSelected(object sender, EventArgs e)
    {
      if (popupPanel == null)
      {
        return;
      }
      {
        // Going through the Color setter means a selection repaints the control and raises
        // ColorChanged only when the colour differs.
        Color = popupPanel.CurrentColor;
      }
    }

    private void onPopupMoreColorsClicked(object sender, EventArgs e)
    {
      showColorsDialog();
    }

    private void onPopupClosed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      // Resetting the flag releases the button's pressed look, and focus returns to the picker
      // once the drop-down closes.
      popupOpened = false;
      Focus();
    }
    #endregion
    /// <summary>
    /// This path runs only when Excel returns a Dialogs collection and has an active workbook;
    /// otherwise it does nothing.
    /// </summary>
    private void showColorsDialog()
    {
      Dialogs Dialogs = null;
      Dialog colorDialog = null;
      int defaultColorIndex = 32;
      _Workbook wb = null;
      object tempWbColor = null;
      object colorDlgResult = null;
      //
      try
      {
        Dialogs = adxExcelUtils.Application.excelApp.Dialogs;
        if (Dialogs != null)
        {
          wb = adxExcelUtils.Application.ActiveWorkbook;
          if (wb != null)
          {
            colorDialog = Dialogs[XlBuiltInDialog.xlDialogEditColor];
            // The chosen colour is written into workbook palette slot 32 so the edit dialog opens
            // showing it; the slot's prior value is read first, so the restore below puts back the
            // workbook's original colour.
            colorDlgResult = wb.Colors[defaultColorIndex];
            wb.Colors[defaultColorIndex] = ColorTranslator.ToOle(Color);
            if (colorDialog != null)
            {
              // The window that has keyboard focus is saved before the modal dialog, so SetFocus
              // can return focus to it afterwards.
              IntPtr hWnd = NativeMethods.GetFocus();
              // Show returns true only when the dialog is confirmed; on cancel Color is left
              // unchanged. Either way the palette slot gets its original colour back.
              if (colorDialog.Show(defaultColorIndex, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value))
              {
                tempWbColor = wb.Colors[defaultColorIndex];
                // Workbook palette entries hold OLE colour integers with red in the low byte, so
                // FromOle(255) yields red.
                Color color = ColorTranslator.FromOle(Convert.ToInt32(tempWbColor));
                Color = color;
              }
              wb.Colors[defaultColorIndex] = colorDlgResult;
              NativeMethods.SetFocus(hWnd);
                if (!OwnerIsTaskPane)
              {
              NativeMethods.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
              }
            }
          }
        }
      }
      finally
      {
         // These releases run on every path, including when an exception is thrown, for whichever
         // COM objects were obtained.
         adxUtils.ReleaseComObject(Dialogs);
        adxUtils.ReleaseComObject(wb);
        adxUtils.ReleaseComObject(colorDialog);
      }
    }
    #endregion
  }
  #endregion
}
