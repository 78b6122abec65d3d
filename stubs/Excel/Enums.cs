// Stand-in for Excel's interop API (Microsoft.Office.Interop.Excel): the enums the code uses, with Excel's own values.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Each enum holds only the few members the code uses, not Excel's full list; the values given
    /// are Excel's own.
    /// </summary>
    public enum XlApplicationInternational { xlListSeparator = 5 }

    public enum XlBuiltInDialog { xlDialogEditColor = 223 }

    public enum XlCalculation { xlCalculationAutomatic = -4105, xlCalculationManual = -4135, xlCalculationSemiautomatic = 2 }

    public enum XlCellType
    {
        xlCellTypeBlanks = 4, xlCellTypeComments = -4144, xlCellTypeConstants = 2,
        xlCellTypeFormulas = -4123, xlCellTypeVisible = 12
    }

    public enum XlCutCopyMode { xlCopy = 1, xlCut = 2 }

    public enum XlFindLookIn { xlFormulas = -4123, xlValues = -4163 }

    public enum XlInsertFormatOrigin { xlFormatFromLeftOrAbove = 0, xlFormatFromRightOrBelow = 1 }

    public enum XlInsertShiftDirection { xlShiftDown = -4121, xlShiftToRight = -4161 }

    public enum XlLineStyle { xlLineStyleNone = -4142 }

    public enum XlLookAt { xlPart = 2, xlWhole = 1 }

    public enum XlMousePointer { xlDefault = -4143, xlNorthwestArrow = 1, xlWait = 2 }

    public enum XlPasteSpecialOperation { xlPasteSpecialOperationNone = -4142 }

    public enum XlPasteType { xlPasteAll = -4104, xlPasteValues = -4163 }

    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }

    public enum XlReferenceType { xlAbsolute = 1, xlAbsRowRelColumn = 2, xlRelRowAbsColumn = 3, xlRelative = 4 }

    public enum XlSearchDirection { xlNext = 1, xlPrevious = 2 }

    public enum XlSearchOrder { xlByRows = 1, xlByColumns = 2 }

    public enum XlSpecialCellsValue { xlNumbers = 1, xlTextValues = 2, xlLogical = 4, xlErrors = 16 }

    public enum XlWindowState { xlMaximized = -4137, xlMinimized = -4140, xlNormal = -4143 }
}
