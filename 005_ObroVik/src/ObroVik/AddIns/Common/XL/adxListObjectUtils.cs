using System;
using System.Reflection;
using Excel = Microsoft.Office.Interop.Excel;
using ObroVik.Addins.Common.XL;

namespace ObroVik.Addins.Common.XL
{
    /// <summary>
    /// A set of helper methods to work with ListObjects
    /// </summary>
    public static class adxListObjectUtils
    {
        /// <summary>
        /// Adds a range of empty rows sequentially, below the specified ListObject 
        /// </summary>
        /// <param name="AListObject">ListObject to add rows to</param>
        /// <param name="ARowsCount">Amount of rows to add</param>
        /// <returns>The range of added rows</returns>
        public static Excel.Range ListObjectAddRows(object AListObject, int ARowsCount)
        {
            object lrListRows = null;
            object lcListRows = null;
            Excel.Range excELRangeTemp = null;
            Excel.Range objExcELRange = null;
            Excel.Range excelNewRowsRange = null;
            try
            {
                {
                    // evaluate ListRows property
                    lrListRows = AListObject.GetType().InvokeMember
                        (
                            "ListRows",
                            BindingFlags.GetProperty,
                            null,
                            AListObject,
                            null
                        );

                    // evaluate ListRows.Add method
                    lcListRows = lrListRows.GetType().InvokeMember
                        (
                            "Add",
                            BindingFlags.InvokeMethod,
                            null,
                            lrListRows,
                            new Object[] { Type.Missing }
                        );
                }
                // get Range of the added ListRow
                {
                    // get ListRow.Range property
                    excELRangeTemp = (Excel.Range)lcListRows.GetType().InvokeMember
                        (
                            "Range",
                            BindingFlags.GetProperty,
                            null,
                            lcListRows,
                            null
                        );
                }
                // ListRows.Add creates one row; the remaining ARowsCount - 1 rows are inserted
                // below it. For example, 5 rows means 1 added plus 4 inserted.
                if (ARowsCount > 1)
                {
                    // get range to add more rows
                    objExcELRange = excELRangeTemp.Resize[ARowsCount - 1];
                    // insert more rows
                    objExcELRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
                    // the added row moved down with the insert; the new rows now start above it
                    Excel.Range excelShiftedRange = excELRangeTemp;
                    excELRangeTemp = excelShiftedRange.Offset[1 - ARowsCount, 0];
                    adxUtils.ReleaseComObject(excelShiftedRange);
                }
                // The returned range starts at the first added row and spans ARowsCount rows; the
                // caller must release it.
                excelNewRowsRange = excELRangeTemp.Resize[ARowsCount];
                return excelNewRowsRange;
            }
            catch (System.Exception )
            {
                throw;
            }
            finally
            {
                adxUtils.ReleaseComObject(objExcELRange);
                adxUtils.ReleaseComObject(excELRangeTemp);
                adxUtils.ReleaseComObject(lcListRows);
                adxUtils.ReleaseComObject(lrListRows);
            }
        }

        /// <summary>
        /// Gets the data body range of the list object. 
        /// </summary>
        /// <param name="AListObject">ListObject to check</param>
        /// <returns>The data body range of the list object</returns>
        public static Excel.Range Get_DataBodyRange(object AListObject)
        {
            return AListObject.GetType().InvokeMember("DataBodyRange", BindingFlags.GetProperty, null, AListObject, null) as Excel.Range;
        }

        /// <summary>
        /// Gets the header row range of the list object. 
        /// </summary>
        /// <param name="AListObject">ListObject to check</param>
        /// <returns>The header row range of the list object</returns>
        public static Excel.Range Get_HeaderRowRange(object AListObject)
        {
            return AListObject.GetType().InvokeMember("HeaderRowRange", BindingFlags.GetProperty, null, AListObject, null) as Excel.Range;
        }

        /// <summary>
        /// Gets the totals row range of the list object. 
        /// </summary>
        /// <param name="AListObject">ListObject to check</param>
        /// <returns>The totals row range of the list object</returns>
        public static Excel.Range Get_TotalsRowRange(object AListObject)
        {
            return AListObject.GetType().InvokeMember("TotalsRowRange", BindingFlags.GetProperty, null, AListObject, null) as Excel.Range;
        }

        /// <summary>
        /// Gets the insert row range of the list object. 
        /// </summary>
        /// <param name="AListObject">ListObject to check</param>
        /// <returns>The insert row range of the list object</returns>
        public static Excel.Range Get_InsertRowRange(object AListObject)
        {
            return AListObject.GetType().InvokeMember("InsertRowRange", BindingFlags.GetProperty, null, AListObject, null) as Excel.Range;
        }

        /// <summary>
        ///  Returns a Range object that represents the range of cells in the full list.
        /// </summary>
        /// <param name="AListObject">ListObject to check</param>
        /// <returns>The range of the full list</returns>
        public static Excel.Range Get_Range(object AListObject)
        {
            return AListObject.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, AListObject, null) as Excel.Range;
        }

        /// <summary>
        /// Use this method to resize a list object by changing the range of cells it occupies.
        /// </summary>
        /// <param name="AListObject">ListObject to resize</param>
        /// <param name="NewListObjectRange">New range to resize to</param>
        public static void Resize(object AListObject, Excel.Range NewListObjectRange)
        {
            AListObject.GetType().InvokeMember
                    (
                        "Resize",
                        BindingFlags.InvokeMethod | BindingFlags.OptionalParamBinding,
                        null,
                        AListObject,
                        new Object[] { NewListObjectRange }
                    );
        }
        /// <summary>
        /// Use this method to resize a list object by changing the range of cells it occupies.
        /// </summary>
        /// <param name="AListObject">ListObject to resize</param>
        /// <param name="ADataBodyRangeRowSize">New data body range row count. Can be zero if the list in empty</param>
        /// <param name="ADataBodyRangeColumnSize">New data body range column count</param>
        public static void Resize(object AListObject, int ADataBodyRangeRowSize, int ADataBodyRangeColumnSize)
        {
            Excel.Range excelRange = null;
            Excel.Range objExcELRange = null;
            Excel.Range excelRows = null;
            try
            {
                // A row or column count of zero or less is raised to 1, so the table always keeps
                // at least one data row and one column.
                if (ADataBodyRangeRowSize <= 0) 
                    ADataBodyRangeRowSize = 1;
                if (ADataBodyRangeColumnSize <= 0) 
                    ADataBodyRangeColumnSize = 1;

                // The new range starts at the table's first row; if there is a header row, one row
                // is added for it. For example, 10 data rows with a header gives an 11-row range.
                int headerRowAdded = HasHeaderRow(AListObject) ? 1 : 0;

                excelRange = Get_Range(AListObject);
                excelRows = (Excel.Range)excelRange.Rows[1, Type.Missing];
                objExcELRange = excelRows.Resize[ADataBodyRangeRowSize + headerRowAdded, ADataBodyRangeColumnSize];

                Resize(AListObject, objExcELRange);
            }
            finally
            {
                adxUtils.ReleaseComObject(excelRange);
                adxUtils.ReleaseComObject(objExcELRange);
                adxUtils.ReleaseComObject(excelRows);
            }
        }

        /// <summary>
        /// Checks whether the list object is linked to a SharePoint list
        /// </summary>
        /// <param name="AListObject">ListObject to check</param>
        /// <returns>True if the list object is linked to a SharePoint list</returns>
        public static bool IsLinked(object AListObject)
        {
            try
            {
                // A table not linked to SharePoint gives an empty URL, and any failure to read the
                // property also counts as not linked.
                string sharePointUrl = AListObject.GetType().InvokeMember
                    (
                        "SharePointURL",
                        BindingFlags.GetProperty,
                        null,
                        AListObject,
                        null
                    ) as string;

                return !String.IsNullOrEmpty(sharePointUrl);
            }
            catch { return false; }
        }

        /// <summary>
        /// Determines whether the list is filtered
        /// </summary>
        /// <param name="AListObject">ListObject to check</param>
        /// <returns>True if the list is filtered</returns>
        public static bool IsFiltered(object AListObject)
        {
            bool result = false;
            if ((bool)AListObject.GetType().InvokeMember
                (
                    "ShowAutoFilter",
                    BindingFlags.GetProperty,
                    null,
                    AListObject,
                    null
                ))
            {
                // Excel 2007 and later report the filter state through the table's own AutoFilter
                // object.
                if ((int)adxExcelUtils.Application.appVersion >= (int)ExcelVersion.EXCEL_2007)
                {
                    object autoFilter = null;
                    autoFilter = AListObject.GetType().InvokeMember
                        (
                            "AutoFilter",
                            BindingFlags.GetProperty,
                            null,
                            AListObject,
                            null
                        ); 
                    result = (bool)autoFilter.GetType().InvokeMember(
                        "FilterMode",
                        BindingFlags.GetProperty,
                        null,
                        autoFilter,
                        null
                    );
                    adxUtils.ReleaseComObject(autoFilter);
                }
                else
                { //IAutoFilter Interface doesn’t exist on 2002 and 2003
                    // Older versions read FilterMode from the sheet, so the table's sheet is
                    // activated and the table selected, then the sheet that was active before is
                    // restored.
                    object activeSheet = adxExcelUtils.Application.excelApp.ActiveSheet;
                    Excel.Range excelRange = Get_Range(AListObject);
                    Excel.Worksheet excelWorksheet = excelRange.Worksheet;
                    adxWorksheetUtils.Activate(excelWorksheet);

                    bool isActive = (bool)AListObject.GetType().InvokeMember
                    (
                        "Active",
                        BindingFlags.GetProperty,
                        null,
                        AListObject,
                        null
                    );
                    if (!isActive)
                        excelRange.Select();
                    result = ((Excel._Worksheet)excelWorksheet).FilterMode;
                    adxWorksheetUtils.Activate(activeSheet);

                    adxUtils.ReleaseComObject(activeSheet);
                    adxUtils.ReleaseComObject(excelWorksheet);
                    adxUtils.ReleaseComObject(excelRange);
                }
            }
            return result;
        }

        /// <summary>
        /// Determines whether the list has a header row
        /// </summary>
        /// <param name="AListObject">ListObject to check</param>
        /// <returns>True if the list has a header row</returns>
        public static bool HasHeaderRow(object AListObject)
        {
            object excelRange = null;
            try
            {
                excelRange = AListObject.GetType().InvokeMember
                    (
                        "HeaderRowRange",
                        BindingFlags.GetProperty,
                        null,
                        AListObject,
                        null
                    );
                // HeaderRowRange is null when the table's header row is hidden.
                return (excelRange != null);
            }
            finally
            {
                adxUtils.ReleaseComObject(excelRange);
            }
        }

        /// <summary>
        /// Gets the count of data rows of the list object (header and total rows are ignored)
        /// </summary>
        /// <param name="AListObject"></param>
        /// <returns>The count of data rows of the list object</returns>
        public static int GetListRowsCount(object AListObject)
        {
            object lrListRows = null;
            int rowsCount = 0;
            try
            {
                // evaluate ListRows property
                lrListRows = AListObject.GetType().InvokeMember
                    (
                        "ListRows",
                        BindingFlags.GetProperty,
                        null,
                        AListObject,
                        null
                    );

                rowsCount = (int)lrListRows.GetType().InvokeMember
                    (
                        "Count",
                        BindingFlags.GetProperty,
                        null,
                        lrListRows,
                        null
                    );
                return rowsCount;
            }
            finally
            {
                adxUtils.ReleaseComObject(lrListRows);
            }
        }

        /// <summary>
        /// Gets the count of columns of the list object
        /// </summary>
        /// <param name="AListObject">ListObject to check</param>
        /// <returns>The count of columns of the list object</returns>
        public static int GetListColumnsCount(object AListObject)
        {
            object lcListColumns = null;
            int listColumnsCount = 0;
            try
            {
                // evaluate ListColumns property
                lcListColumns = AListObject.GetType().InvokeMember
                    (
                        "ListColumns",
                        BindingFlags.GetProperty,
                        null,
                        AListObject,
                        null
                    );

                listColumnsCount = (int)lcListColumns.GetType().InvokeMember
                    (
                        "Count",
                        BindingFlags.GetProperty,
                        null,
                        lcListColumns,
                        null
                    );
                return listColumnsCount;
            }
            finally
            {
                adxUtils.ReleaseComObject(lcListColumns);
            }
        }

    }
}
