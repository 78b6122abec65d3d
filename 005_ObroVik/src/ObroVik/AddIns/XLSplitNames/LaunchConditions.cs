using System.Drawing;

using Microsoft.Office.Interop.Excel;

using ObroVik.AddIns.Common;
using ObroVik.AddIns.Common.XL;
using ObroVik.AddIns.Templates.Localization;
using ObroVik.AddIns.XL;

namespace ObroVik.AddIns.XLSplitNames {

  /// <summary>
  /// The checks made before the wizard starts. They run in the order given; the first one that
  /// fails shows its own warning with the given icon and caption and the answer is Failed.
  /// </summary>
  internal static class LaunchConditions {
    internal enum CheckResult { Passed, Failed }

    internal enum lcKind {
      /// <summary>The trial is over and the copy is not activated or registered.</summary>
      TimeOff,
      /// <summary>There is no Excel application to work in.</summary>
      HasSession,
      IsBookActive,
      IsSheetActive,
      /// <summary>The selection is a range on a worksheet (not a chart sheet).</summary>
      IsOnWorksheet,
      /// <summary>More than one cell is selected (a single cell is refused).</summary>
      SingleSelect,
      /// <summary>The selection is one block of cells.</summary>
      NoMultiAreas
    }

    internal static CheckResult Check(Icon icon, string caption, params lcKind[] kinds) {
      return Check(icon, caption, kinds, null);
    }

    internal static CheckResult Check(Icon icon, string caption, lcKind kind, Range range) {
      return Check(icon, caption, new lcKind[] { kind }, range);
    }

    internal static CheckResult Check(Icon icon, string caption, lcKind kind1, lcKind kind2, Range range) {
      return Check(icon, caption, new lcKind[] { kind1, kind2 }, range);
    }

    private static CheckResult Check(Icon icon, string caption, lcKind[] kinds, Range range) {
      foreach ( lcKind kind in kinds ) {
        string warning = getWarning(kind, range);
        if ( warning != null ) {
          Messages.ShowWarning(icon, warning, caption);
          return CheckResult.Failed;
        }
      }
      return CheckResult.Passed;
    }

    /// <summary>
    /// A ribbon click in an Excel that automation drives (no user in control) starts nothing.
    /// </summary>
    internal static bool IsUserControlWhenRibbonClick(string caption) {
      if ( adxExcelUtils.Application == null || adxExcelUtils.Application.excelApp == null
        || adxExcelUtils.Application.excelApp.UserControl )
        return true;
      Messages.ShowWarning(AddinImages.split_names_all_16_64, messages.IsRunAutomation, caption);
      return false;
    }

    /// <summary>
    /// The warning for a failed check, or null when it passes.
    /// </summary>
    private static string getWarning(lcKind kind, Range range) {
      switch ( kind ) {
        case lcKind.TimeOff:
          using ( AdxThreadInfo threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties()) ) {
            return threadInfo.WorkingVersion ? null : messages.TrialExpired;
          }
        case lcKind.HasSession:
          return (adxExcelUtils.Application != null && adxExcelUtils.Application.excelApp != null) ? null : messages.WarningWorksheetUnvailable;
        case lcKind.IsBookActive:
          return exists(adxExcelUtils.Application.ActiveWorkbook) ? null : messages.WarningWorksheetUnvailable;
        case lcKind.IsSheetActive:
          return exists(adxExcelUtils.Application.ActiveSheet) ? null : messages.WarningWorksheetUnvailable;
        case lcKind.IsOnWorksheet:
          return (range != null && isWorksheet(range.Parent) && isWorksheet(adxExcelUtils.Application.ActiveSheet)) ? null : messages.WarningSelectionIsNotRange;
        case lcKind.SingleSelect:
          return (range != null && range.Count > 1) ? null : messages.WarningSingleCell;
        case lcKind.NoMultiAreas:
          Areas areas = (range != null) ? range.Areas : null;
          try {
            return (areas != null && areas.Count == 1) ? null : messages.MoreAreasSelected;
          } finally {
            adxUtils.ReleaseComObject(areas);
          }
      }
      return null;
    }

    private static bool exists(object comObject) {
      adxUtils.ReleaseComObject(comObject);
      return comObject != null;
    }

    private static bool isWorksheet(object sheet) {
      try {
        return adxWorksheetUtils.IsWorksheet(sheet);
      } finally {
        adxUtils.ReleaseComObject(sheet);
      }
    }
  }
}
