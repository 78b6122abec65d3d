using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using ObroVik.AddIns.XL;


namespace ObroVik.AddIns.Common.XL {

    /// <summary>
    /// An wrapper around Excel <c>ListObjects</c> object for a set of static utilities for working with Excel <c>ListObjects.</c>
    /// </summary>
    [ComVisible(false)]
    public static class adxListObjectUtils {
        // http://msdn2.microsoft.com/en-us/library/ms173107.aspx

        /// <summary>
        /// Adds one or more rows to the end of a specified ListObjects.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <param name="ARowsCount">The count of rows to add.</param>
        /// <returns>A <c>Range</c> object that represents the new rows that were added.</returns>
        public static Excel.Range ListObjectAddRows(object AListObject, int ARowsCount) {
            // The table is reached by late binding, so AListObject only needs to expose the
            // ListObject members by name.
            object ListRows = null;
            object ListRow = null;
            Excel.Range ResultRange = null;
            Excel.Range ResizedRange = null;
            Excel.Range InsertedRange = null;
            try {
                ListRows = AListObject.GetType().InvokeMember("ListRows", BindingFlags.GetProperty, null, AListObject, null);
                // Passing Type.Missing as the position appends one row at the end of the table, so
                // at least one row is added even when ARowsCount is 1 or less.
                ListRow = ListRows.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, ListRows, new object[] { Type.Missing });
                ResultRange = (Excel.Range)ListRow.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, ListRow, null);
                // Any further rows are inserted by shifting cells down at the new row. For
                // example, ARowsCount 3 gives one row from ListRows.Add plus two inserted rows,
                // three new rows in all.
                if (ARowsCount > 1) {
                    ResizedRange = ResultRange.Resize[ARowsCount - 1, Type.Missing];
                    ResizedRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
                    // The added row moved down with the insert, so the new rows now start above it.
                    Excel.Range ShiftedRange = ResultRange;
                    ResultRange = ShiftedRange.Offset[1 - ARowsCount, Type.Missing];
                    adxUtils.ReleaseComObject(ShiftedRange);
                }
                // The returned range is ARowsCount rows tall and starts at ResultRange.
                InsertedRange = ResultRange.Resize[ARowsCount, Type.Missing];
                return InsertedRange;
            }
            catch (Exception) {
                throw;
            }
            finally {
                // InsertedRange is not released because it is returned. The caller owns it.
                adxUtils.ReleaseComObject(ResizedRange);
                adxUtils.ReleaseComObject(ResultRange);
                adxUtils.ReleaseComObject(ListRow);
                adxUtils.ReleaseComObject(ListRows);
            }
        }

        /// <summary>
        /// Gets the data-body returns all data cells.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <returns>An <c>Range</c> that represents the cells in the body data cells of the table.</returns>
        // http://msdn.microsoft.com/en-us/library/bb225581(v=office.12).aspx    
        public static Excel.Range Get_DataBodyRange(object AListObject) {
            // if ListObject is empty then DataBodyRange throws an exception
            //Error HRESULT: 0x800A03EC Description: DataBodyRange is not defined. This method cannot be  performed on an empty table.
            if ((int)adxExcelUtils.Application.appVersion <= 11 && adxListObjectUtils.GetListRowsCount(AListObject) == 0)
                return null;
            else
                return AListObject.GetType().InvokeMember("DataBodyRange", BindingFlags.GetProperty, null, AListObject, null) as Excel.Range;
        }

        /// <summary>
        /// Gets the header row returns header all data cells.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <returns>An <c>Range</c> that represents the cells in the header row of the table.</returns>
        public static Excel.Range Get_HeaderRowRange(object AListObject) {
            // The 'as' cast yields null when the property returns nothing. HasHeaderRow reads the
            // same property and treats null as a hidden header row.
            return AListObject.GetType().InvokeMember("HeaderRowRange", BindingFlags.GetProperty, null, AListObject, null) as Excel.Range;
        }

        /// <summary>
        /// Gets the total row returns total all data cells.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <returns>An <c>Range</c> that represents the cells in the total row of the table.</returns>
        public static Excel.Range Get_TotalsRowRange(object AListObject) {
            // The 'as' cast yields null when the table returns no totals row range.
            return AListObject.GetType().InvokeMember("TotalsRowRange", BindingFlags.GetProperty, null, AListObject, null) as Excel.Range;
        }

        /// <summary>
        /// Gets the insertion row of a table. The insertion row is a placeholder for the next additional row you will type in a table, that is, the row below the last row in the table.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <returns>An <c>Range</c> that represents the insertion row of the table.</returns>
        public static Excel.Range Get_InsertRowRange(object AListObject) {
            return AListObject.GetType().InvokeMember("InsertRowRange", BindingFlags.GetProperty, null, AListObject, null) as Excel.Range;
        }

        /// <summary>
        /// Gets the <c>ListObject</c> of a range.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <returns>An <c>Range</c> that represents the <c>ListObject</c> of a range.</returns>
        public static Excel.Range Get_Range(object AListObject) {
            // This is the whole table range, including the header and totals rows when they are
            // shown.
            return AListObject.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, AListObject, null) as Excel.Range;
        }

        /// <summary>
        /// Resizes a <c>ListObject</c> to the specified range.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <param name="NewListObjectRange"><c>Range</c> object that represents the new range for the <c> ListObject</c>.</param>
        public static void Resize(object AListObject, Excel.Range NewListObjectRange) {
            // NewListObjectRange is not released here. It stays owned by the caller.
            AListObject.GetType().InvokeMember("Resize", BindingFlags.InvokeMethod, null, AListObject, new object[] { NewListObjectRange });
        }

        /// <summary>
        /// Resizes a <c>ListObject</c> with the specified <c>DataBodyRange</c> size.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <param name="ADataBodyRangeRowSize">The row size of the data</param>
        /// <param name="ADataBodyRangeColumnSize">The column size of the data</param>
        public static void Resize(object AListObject, int ADataBodyRangeRowSize, int ADataBodyRangeColumnSize) {
            Excel.Range range = null;
            Excel.Range newRange = null;

            Excel.Range headerRange = null;
            int hasHeaderRow = 0;
            try {
                // The sizes are raised to at least 1, so the new range always has at least one
                // body row and one column.
                if (ADataBodyRangeRowSize <= 0)
                    ADataBodyRangeRowSize = 1;
                if (ADataBodyRangeColumnSize <= 0)
                    ADataBodyRangeColumnSize = 1;
                // Only the header row is added to the height. A totals row is not counted.
                if (HasHeaderRow(AListObject))
                    hasHeaderRow = 1;
                range = Get_Range(AListObject);
                // The new range is anchored at the table's first row, so the top-left cell stays
                // put. That row is the header when one is shown.
                headerRange = range.Rows[1];
                // For example, with a header, 5 body rows and 3 columns, this gives a range of 6
                // rows by 3 columns.
                newRange = headerRange.Resize[ADataBodyRangeRowSize + hasHeaderRow, ADataBodyRangeColumnSize];
                Resize(AListObject, newRange);
            }
            finally {
                adxUtils.ReleaseComObject(range);
                adxUtils.ReleaseComObject(newRange);
                adxUtils.ReleaseComObject(headerRange);
            }
        }

        /// <summary>
        /// Checks whether a <c>ListObject</c> is linked or not.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <returns>True if ListObject is linked, False otherwise.</returns>
        public static bool IsLinked(object AListObject) {
            try {
                // A non-empty SharePointURL means the table is linked. A null result passes the
                // string cast and counts as not linked.
                return !String.IsNullOrEmpty((string)AListObject.GetType().InvokeMember("SharePointURL", BindingFlags.GetProperty, null, AListObject, null));
            }
            catch {
                // Any failure reading the property is reported as not linked rather than thrown.
                return false;
            }
        }

        /// <summary>
        /// Checks whether a <c>ListObject</c> is filtered or not.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <returns>True if ListObject is filtered, False otherwise.</returns>
        public static bool IsFiltered(object AListObject) {
            // Getting the filter status of a ListObject is different depending on the Excel version.
            // For Excel 2007 and above this is resolved using the ListObject.AutoFilter.FilterMode property.
            //233156  - XL2002: Filter Dropdown Arrows Are Shown Always with ListObjects
            //
            // In Excel 2003 and Excel 2002 the FilterMode of the list's worksheet is checked.


            // This is not totally exact because the AutoFilter of a worksheet is also 
            // activated by default for tables but no filter is really applied to the
            // data. In this case FilterMode returns true event when there are no filters
            // applied.
            bool res = false;
            // When the filter dropdowns are hidden, the result is false without any further check.
            if ((bool)AListObject.GetType().InvokeMember("ShowAutoFilter", BindingFlags.GetProperty, null, AListObject, null)) {
                // From version 12 the table's own AutoFilter reports FilterMode directly. Earlier
                // versions fall back to the worksheet.
                if ((int)adxExcelUtils.Application.appVersion >= 12) {
                    object afilter = null;
                    afilter = AListObject.GetType().InvokeMember("AutoFilter", BindingFlags.GetProperty, null, AListObject, null);
                    res = (bool)afilter.GetType().InvokeMember("FilterMode", BindingFlags.GetProperty, null, afilter, null);
                    adxUtils.ReleaseComObject(afilter);
                }
                else {
                    // The active sheet is remembered so it can be reactivated after the list's
                    // sheet has been read.
                    object oSheet = adxExcelUtils.Application.excelApp.ActiveSheet;
                    Excel.Range listRange = Get_Range(AListObject);
                    Excel.Worksheet listSheet = listRange.Worksheet;
                    // FilterMode is read only after the list's sheet is activated and, if the list
                    // is inactive, its range selected. The selection on that sheet is left
                    // changed.
                    adxWorksheetUtils.Activate(listSheet);
                    // The range is selected when the list is not active
                    if ((bool)AListObject.GetType().InvokeMember("Active", BindingFlags.GetProperty, null, AListObject, null) == false)
                        listRange.Select();
                    res = listSheet.FilterMode;
                    // This restores the sheet that was active before the call.
                    adxWorksheetUtils.Activate(oSheet);
                    adxUtils.ReleaseComObject(oSheet);
                    adxUtils.ReleaseComObject(listSheet);
                    adxUtils.ReleaseComObject(listRange);
                }
            }
            return res;
        }

        #region List methods
        /// <summary>
        /// Checks whether a ListObject has header row or not. Note that the 
        /// list could be still linked. This can be determined using the method
        /// <see cref="adxListObjectUtils.IsLinked"/>
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <returns>True if ListObject has header row, False otherwise.</returns>
        public static bool HasHeaderRow(object AListObject) {
            object range = null;
            try {
                // Only the boolean escapes. The header range itself is released in the finally
                // block.
                range = AListObject.GetType().InvokeMember("HeaderRowRange", BindingFlags.GetProperty, null, AListObject, null);
                return (range != null);
            }
            finally {
                adxUtils.ReleaseComObject(range);
            }
        }

        /// <summary>
        /// Returns the number of rows of the ListObject.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <returns>Number of ListObject rows.</returns>
        // http://msdn.microsoft.com/en-us/library/bb146175(v=office.12).aspx
        public static int GetListRowsCount(object AListObject) {
            object list = null;
            int res = 0;
            try {
                // ListRows counts data rows only, so the header and totals rows are excluded. An
                // empty table gives 0, which Get_DataBodyRange relies on for old versions.
                list = AListObject.GetType().InvokeMember("ListRows", BindingFlags.GetProperty, null, AListObject, null);
                res = (int)list.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, list, null);
                return res;
            }
            finally {
                adxUtils.ReleaseComObject(list);
            }
        }

        /// <summary>
        /// Returns the number of columns of the ListObject.
        /// </summary>
        /// <param name="AListObject">A ListObjects.</param>
        /// <returns>Number of ListObject columns.</returns>
        public static int GetListColumnsCount(object AListObject) {
            object list = null;
            int res = 0;
            try {
                // ListColumns has one entry per table column.
                list = AListObject.GetType().InvokeMember("ListColumns", BindingFlags.GetProperty, null, AListObject, null);
                res = (int)list.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, list, null);
                return res;
            }
            finally {
                adxUtils.ReleaseComObject(list);
            }
        }
        #endregion
    }
}
