/*
 * Declares the shared contracts for range-picking controls and custom UI controls. These are event
 * handler shapes for range changes and control events, plus small interfaces for remembering an
 * Excel range, reaching its worksheet and logging. Enums tag range events, selection options and
 * control styles. Most types are marked ComVisible(false), keeping them out of what COM clients
 * see of the assembly.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Office.Interop.Excel;

#region ObroVik.AddIns.Common
namespace ObroVik.AddIns.Common {
  #region Delegates
  [ComVisible(false)]
  public delegate void RangeChangingEventHandler(object sender, RangeChangingEventArgs e);
  [ComVisible(false)]
  public delegate void RangeChangedEventHandler(object sender, RangeChangedEventArgs e);
  #endregion

  #region Interfaces
  /// <summary>
  /// Implementers hold a range and expose it three ways: as an Excel Range object, as an action
  /// that selects it, and as full text.
  /// </summary>
  [ComVisible(false)]
  public interface IExcelRangeRemember {
    Range GetRange();
    void SelectRange();
    string FullRangeText { get; }
  }

  [ComVisible(false)]
  public interface IExcelWorksheetRelation {
    _Worksheet GetWorksheet();
  }

  /// <summary>
  /// Two logging entry points: a plain message, and an exception tagged with a method name.
  /// </summary>
  public interface ILogger {
    void AddMessage(string message);
    void AddException(string methodName, Exception ex);
  }
  #endregion

  #region enums
  /// <summary>
  /// Flags with one bit per value, so several causes can be combined: ButtonClick | EnterKeyDown is
  /// 17, and masking or HasFlag still finds each bit in such a combination.
  /// </summary>
  [Flags]
  [ComVisible(false)]
  public enum RangeEvent {
    /// <summary>
    /// None is 0 and so cannot be tested as a flag; HasFlag(None) is true for any value.
    /// </summary>
    None = 0,
    ButtonClick = 1,
    SelectionThroughHook = 2,
    EnterControl = 4,
    LeaveControl = 8,
    EnterKeyDown = 16,
    Initialization = 32,
  }

  [Flags]
  [ComVisible(false)]
  public enum RangeTextParserType {
    Unknown = 0,
    CurrentSelection = 1,
  }

  /// <summary>
  /// CutToUsedRange is the only option bit; None leaves all options off.
  /// </summary>
  [Flags]
  [ComVisible(false)]
  public enum SelectRangeOptions {
    None = 0,
    CutToUsedRange = 1,
  }
  #endregion
}
#endregion

#region ObroVik.AddIns.AdxControls
namespace ObroVik.AddIns.AdxControls {
  #region enums
  [ComVisible(false)]
  public enum ButtonType {
    None,
    Default,
    ToolbarButton,
    AcceptButton
  }

  /// <summary>
  /// None is -1, so 0 is Into, a real drop position; a default DragPosition field therefore starts
  /// as Into, not None.
  /// </summary>
  public enum DragPosition {
    None = -1,
    Into = 0,
    Before = 1,
    After = 2
  }

  /// <summary>
  /// Values follow declaration order, Dark1 = 0 through Accent6 = 9.
  /// </summary>
  [ComVisible(false)]
  public enum ExcelThemeColorSchemeIndex {
    Dark1,
    Light1,
    Dark2,
    Light2,
    Accent1,
    Accent2,
    Accent3,
    Accent4,
    Accent5,
    Accent6
  }

  [ComVisible(false)]
  public enum InfoTipType {
    Help,
    Tip,
    BackupWarning,
    Warning
  }

  [ComVisible(false)]
  public enum LabelType {
    None,
    Default,
    Bold,
    Title,
    Description,
    BoldTitle
  }

  [ComVisible(false)]
  public enum PanelType {
    None,
    Default,
    Gray,
    White,
    GroupBox
  }

  [ComVisible(false)]
  public enum TabType {
    None,
    Default,
    Light
  }

  [ComVisible(false)]
  public enum TableColumnType {
    None,
    CheckBox,
    Image,
    TextBox,
    ComboBox,
    DropDown
  }

  [ComVisible(false)]
  public enum TableEditorBehavior {
    Default,
    DoubleClick,
    Programmatically,
    /// <summary>
    /// ClickFocusedNode is an alias of Default with the same value 0, so the two cannot be told
    /// apart at run time.
    /// </summary>
    ClickFocusedNode = Default
  }

  [ComVisible(false)]
  public enum TextBoxErrorMode {
    None,
    Error,
    /// <summary>
    /// ErrorFrame is an alias of Error; both are 1.
    /// </summary>
    ErrorFrame = Error
  }
  #endregion

  #region Delegates
  [ComVisible(false)]
  public delegate void ButtonClickEventHandler(object sender, ButtonClickEventArgs e);
  [ComVisible(false)]
  public delegate void TabChangingEventHandler(object sender, TabChangingEventArgs e);
  [ComVisible(false)]
  public delegate void TableBeforeShowTooltipEventHandler(object sender, TableBeforeShowTooltipEventArgs e);
  [ComVisible(false)]
  public delegate void TableCheckedChangedEventHandler(object sender, TableCheckedChangedEventArgs e);
  [ComVisible(false)]
  public delegate void TableCheckedChangingEventHandler(object sender, TableCheckedChangingEventArgs e);
  [ComVisible(false)]
  public delegate void TableDrawNodeEventHandler(object sender, TableDrawNodeEventArgs e);
  [ComVisible(false)]
  public delegate void TableEditorEventHandler(object sender, TableEditorEventArgs e);
  [ComVisible(false)]
  public delegate void TableExpandedChangedEventHandler(object sender, TableExpandedChangedEventArgs e);
  [ComVisible(false)]
  public delegate void TableFocusedNodeChangedEventHandler(object sender, TableFocusedNodeChangedEventArgs e);
  /// <summary>
  /// Uses the same argument type as TableNodeButtonClickEventHandler below, so a header button
  /// click and a node button click carry the same event data.
  /// </summary>
  public delegate void TableHeaderButtonClickEventHandler(object sender, TableNodeButtonClickEventArgs e);
  [ComVisible(false)]
  public delegate void TableNodeButtonClickEventHandler(object sender, TableNodeButtonClickEventArgs e);
  [ComVisible(false)]
  public delegate void TableNodeClickEventHandler(object sender, TableNodeClickEventArgs e);
  [ComVisible(false)]
  public delegate void TableNodeHeightNeededEventHandler(object sender, TableNodeHeightNeededEventArgs e);
  [ComVisible(false)]
  public delegate void TableNodesDragDropEventHandler(object sender, TableNodesDragDropEventArgs e);
  [ComVisible(false)]
  public delegate void TableNodesDragIntoEventHandler(object sender, TableNodesDragIntoEventArgs e);
  [ComVisible(false)]
  public delegate void TableSelectionChangedEventHandler(object sender, TableSelectionChangedEventArgs e);
  [ComVisible(false)]
  public delegate void TableShowButtonsEventHandler(object sender, TableShowButtonsEventArgs e);
  [ComVisible(false)]
  public delegate void TableValueChangedEventHandler(object sender, TableValueChangedEventArgs e);
  [ComVisible(false)]
  public delegate void TableValueChangingEventHandler(object sender, TableValueChangingEventArgs e);
  [ComVisible(false)]
  public delegate void TextChangingEventHandler(object sender, TextChangingEventArgs e);
  [ComVisible(false)]
  public delegate void ValueChangingEventHandler(object sender, ValueChangingEventArgs e);
  #endregion
}
#endregion
