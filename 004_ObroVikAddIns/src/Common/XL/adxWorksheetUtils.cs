using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace ObroVik.AddIns.Common.XL {

    /// <summary>
    /// Static helpers for Excel sheets: sheet type, activation, identity, used range, Find options,
    /// and the protected and final checks, which can warn the user.
    /// </summary>
    [ComVisible(false)]
    public static class adxWorksheetUtils {

        /// <summary>
        /// True for a worksheet; false for a chart sheet or null.
        /// </summary>
        public static bool IsWorksheet(object sheet) {
            return sheet is Excel.Worksheet;
        }

        /// <summary>
        /// Activates a worksheet, a workbook, or any other sheet (a chart sheet) by late binding.
        /// </summary>
        public static void Activate(object sheet) {
            if (sheet is Excel._Worksheet)
                ((Excel._Worksheet)sheet).Activate();
            else if (sheet is Excel._Workbook)
                ((Excel._Workbook)sheet).Activate();
            else if (sheet != null)
                sheet.GetType().InvokeMember("Activate", BindingFlags.InvokeMethod, null, sheet, null);
        }

        /// <summary>
        /// True when both are the sheet of the same name in the same workbook.
        /// </summary>
        public static bool SameWorksheet(Excel.Worksheet worksheet1, Excel.Worksheet worksheet2) {
            Excel.Workbook workbook1 = worksheet1.Parent as Excel.Workbook;
            Excel.Workbook workbook2 = worksheet2.Parent as Excel.Workbook;
            try {
                return worksheet1.Name == worksheet2.Name
                    && ObroVik.AddIns.XL.obdelixWorkbookUtils.SameWorkbook(workbook1, workbook2);
            }
            finally {
                adxUtils.ReleaseComObject(workbook1);
                adxUtils.ReleaseComObject(workbook2);
            }
        }

        public static Excel.Range UsedRange(Excel.Worksheet worksheet) {
            return worksheet.UsedRange;
        }

        public static bool IsProtected(Excel.Worksheet worksheet) {
            return IsProtected(worksheet, false, null, null);
        }

        /// <summary>
        /// True when the cells of the sheet are protected; with showMessage the user is told so.
        /// </summary>
        public static bool IsProtected(Excel.Worksheet worksheet, bool showMessage, string windowCaption, Icon messageIcon) {
            if (!worksheet.ProtectContents)
                return false;
            if (showMessage)
                ObroVik.AddIns.XL.adxExcelWarnings.ShowProtectedWarning(messageIcon, windowCaption);
            return true;
        }

        public static bool IsFinal(Excel.Worksheet worksheet) {
            return IsFinal(worksheet, false, null, null);
        }

        /// <summary>
        /// True when the sheet's workbook is marked as final; with showMessage the user is told so.
        /// </summary>
        public static bool IsFinal(Excel.Worksheet worksheet, bool showMessage, string windowCaption, Icon messageIcon) {
            Excel.Workbook workbook = worksheet.Parent as Excel.Workbook;
            try {
                return ObroVik.AddIns.XL.obdelixWorkbookUtils.IsFinal(workbook, showMessage, windowCaption, messageIcon);
            }
            finally {
                adxUtils.ReleaseComObject(workbook);
            }
        }

        /// <summary>
        /// Excel's Find dialog keeps the options of the last Find call. A Find with Excel's own
        /// defaults (formulas, part of the cell, by rows, forwards, no case, byte or format match)
        /// puts them back after a run that searched with other options. A null sheet is skipped.
        /// </summary>
        public static void ResetFindOptions(Excel.Worksheet worksheet) {
            if (worksheet == null)
                return;
            Excel.Range cells = worksheet.Cells;
            adxUtils.ReleaseComObject(cells.Find("", Type.Missing, Excel.XlFindLookIn.xlFormulas, Excel.XlLookAt.xlPart,
                Excel.XlSearchOrder.xlByRows, Excel.XlSearchDirection.xlNext, false, false, false));
            adxUtils.ReleaseComObject(cells);
        }
    }
}
