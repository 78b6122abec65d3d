using System;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.XL
{
    /// <summary>
    /// A set of useful methods working with the ListObject basic components
    /// Basic components are ListObject, ListColumn, ListRows, etc.
    /// </summary>
    [ComVisible(false)]
    public static class adxListObjectUtils
    {
        #region add rows
        /// <summary>
        /// Adds 1 or more rows to the specified existing ListObject 
        /// </summary>
        /// <param name="listObject">A ListObject object returned by the Worksheet.ListObjects method that represents the table to which you want to add the rows. </param>
        /// <param name="rowsCount">The number of rows to add</param>
        public static Microsoft.Office.Interop.Excel.Range ListObjectAddRows(object listObject, int rowsCount)
        {
            // COM objects taken along the way are held here so the finally block can release each
            // one, whether the call returns or throws.
            object objListRows0 = null;
            object xlListRow = null;
            Microsoft.Office.Interop.Excel.Range rngNewRow = null;
            Microsoft.Office.Interop.Excel.Range rngResize = null;

            try
            {
                objListRows0 = listObject.GetType().InvokeMember("ListRows", System.Reflection.BindingFlags.GetProperty, null, listObject, null);
                // ListRows.Add with a missing position appends one row at the end of the table;
                // further rows are then inserted above it.
                xlListRow = objListRows0.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, objListRows0, new object[] { System.Type.Missing });

                rngNewRow = (Microsoft.Office.Interop.Excel.Range)xlListRow.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, xlListRow, null);

                // For 1 or fewer rows only the one added row is used; rowsCount of 0 or less makes
                // the Resize below fail.
                if (rowsCount > 1)
                {
                    // The added row is widened to rowsCount - 1 rows and inserted with a downward
                    // shift, so the table grows by that many more. For rowsCount = 5: one row from
                    // Add plus 4 inserted gives 5.
                    rngResize = rngNewRow.Resize[rowsCount - 1];
                    rngResize.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
                    // The insert pushes the added row down to the last new row, so the range is
                    // moved back up to the first new row.
                    Microsoft.Office.Interop.Excel.Range rngFirst = rngNewRow.Offset[-(rowsCount - 1)];
                    Marshal.ReleaseComObject(rngNewRow);
                    rngNewRow = rngFirst;
                }

                // The returned range is a new COM object that the caller owns and must release;
                // the intermediate ranges are released in the finally block.
                return rngNewRow.Resize[rowsCount];
            }
            catch (Exception)
            {
                // Rethrowing keeps the original stack trace; the catch adds nothing beyond letting
                // finally run.
                throw;
            }
            finally
            {
                // Released in reverse order of creation, each one guarded because a failure may
                // leave later ones null.
                if (rngResize != null)
                    Marshal.ReleaseComObject(rngResize);
                rngResize = null;

                if (rngNewRow != null)
                    Marshal.ReleaseComObject(rngNewRow);
                rngNewRow = null;

                if (xlListRow != null)
                    Marshal.ReleaseComObject(xlListRow);
                xlListRow = null;

                if (objListRows0 != null)
                    Marshal.ReleaseComObject(objListRows0);
                objListRows0 = null;
            }

        }
        #endregion add rows

        #region get*Range
        /// <summary>
        /// Gets the table body without the header and total rows
        /// </summary>
        /// <param name="listObject">The passed ListObject object</param>
        public static Microsoft.Office.Interop.Excel.Range Get_DataBodyRange(object listObject)
        {
            // On Excel 2003 and older, an empty table returns null here without reading
            // DataBodyRange; on newer versions the property is read directly.
            if ((int)adxExcelUtils.Application.appVersion <= (int)adxOfficeExcelVersion.adxExcelVersion2003)
            {
                if (GetListRowsCount(listObject) == 0)
                    return null;
            }

            // The "as" cast gives null when the property returns something other than a Range.
            return listObject.GetType().InvokeMember("DataBodyRange", System.Reflection.BindingFlags.GetProperty, null, listObject, null) as Microsoft.Office.Interop.Excel.Range;
        }

        /// <summary>
        /// Gets the header row range of the ListObject object
        /// </summary>
        /// <param name="listObject">The passed ListObject object</param>
        public static Microsoft.Office.Interop.Excel.Range Get_HeaderRowRange(object listObject)
        {
            return listObject.GetType().InvokeMember("HeaderRowRange", System.Reflection.BindingFlags.GetProperty, null, listObject, null) as Microsoft.Office.Interop.Excel.Range;
        }

        /// <summary>
        /// Gets the total row range of the ListObject object
        /// </summary>
        /// <param name="listObject">The passed ListObject object</param>
        public static Microsoft.Office.Interop.Excel.Range Get_TotalsRowRange(object listObject)
        {
            return listObject.GetType().InvokeMember("TotalsRowRange", System.Reflection.BindingFlags.GetProperty, null, listObject, null) as Microsoft.Office.Interop.Excel.Range;
        }

        /// <summary>Gets the row used for adding new rows</summary>
        /// <param name="listObject">The passed ListObject object</param>
        public static Microsoft.Office.Interop.Excel.Range Get_InsertRowRange(object listObject)
        {
            return listObject.GetType().InvokeMember("InsertRowRange", System.Reflection.BindingFlags.GetProperty, null, listObject, null) as Microsoft.Office.Interop.Excel.Range;
        }

        /// <summary>
        /// Gets the range containing the ListObject
        /// </summary>
        /// <param name="listObject">The passed ListObject object</param>
        public static Microsoft.Office.Interop.Excel.Range Get_Range(object listObject)
        {
            return listObject.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, listObject, null) as Microsoft.Office.Interop.Excel.Range;
        }
        #endregion get*Range

        #region resize
        /// <summary>
        /// Resizes the specified ListObject to the specified range
        /// </summary>
        /// <param name="listObject">The passed ListObject object</param>
        /// <param name="newListObjectRange">The new size for the table, as a Range object</param>
        public static void Resize(object listObject, Microsoft.Office.Interop.Excel.Range newListObjectRange)
        {
            listObject.GetType().InvokeMember("Resize", System.Reflection.BindingFlags.InvokeMethod, null, listObject, new object[]{ 
            newListObjectRange});
        }

        /// <summary>
        /// Resizes the specified ListObject to the specified range
        /// </summary>
        /// <param name="listObject">The passed ListObject object</param>
        /// <param name="dataBodyRangeRowSize">The new size in rows</param>
        /// <param name="dataBodyRangeColumnSize">The new size in columns</param>
        public static void Resize(object listObject, int dataBodyRangeRowSize, int dataBodyRangeColumnSize)
        {
            Microsoft.Office.Interop.Excel.Range rng = null;
            Microsoft.Office.Interop.Excel.Range rngNew = null;
            Microsoft.Office.Interop.Excel.Range rngRows = null;
            Microsoft.Office.Interop.Excel.Range rngNewRows = null;

            int headerSize = 0;
            try
            {
                // Row and column sizes below 1 are raised to 1, so the table always keeps at least
                // one data row and one column.
                if (dataBodyRangeRowSize <= 0)
                    dataBodyRangeRowSize = 1;
                if (dataBodyRangeColumnSize <= 0)
                    dataBodyRangeColumnSize = 1;

                // The header row, when present, is added to the requested row count, because
                // Resize takes the whole table range including the header.
                headerSize = HasHeaderRow(listObject) ? 1 : 0;

                rng = Get_Range(listObject);

                rngRows = rng.Rows;
                // The first row of the table is used as the anchor, so the table keeps its
                // top-left corner and only grows or shrinks from there. For 10 data rows, 3
                // columns and a header, the new range is 11 rows by 3 columns.
                rngNewRows = (Microsoft.Office.Interop.Excel.Range)rngRows[1, System.Type.Missing];

                rngNew = rngNewRows.Resize[dataBodyRangeRowSize + headerSize, dataBodyRangeColumnSize];
                Resize(listObject, rngNew);
            }
            finally
            {
                if (rng != null)
                    Marshal.ReleaseComObject(rng);
                rng = null;

                if (rngNew != null)
                    Marshal.ReleaseComObject(rngNew);
                rngNew = null;

                if (rngNewRows != null)
                    Marshal.ReleaseComObject(rngNewRows);
                rngNewRows = null;

                if (rngRows != null)
                    Marshal.ReleaseComObject(rngRows);
                rngRows = null;
            }
        }
        #endregion resize

        #region status/Unlink
        /// <summary>
        /// Determines whether the ListObject is linked
        /// </summary>
        /// <param name="listObject">The passed ListObject object</param>
        public static bool IsLinked(object listObject)
        {
            try
            {
                // Any failure reading SharePointURL, or an empty URL, counts as not linked.
                return !string.IsNullOrEmpty((string)listObject.GetType().InvokeMember("SharePointURL", System.Reflection.BindingFlags.GetProperty, null, listObject, null));
            }
            catch { return false; }
        }

        /// <summary>
        /// Determines whether the ListObject is filtered
        /// </summary>
        /// <param name="listObject">The passed ListObject object</param>
        public static bool IsFiltered(object listObject)
        {
            bool fm = false;
            // FilterMode is read only when the AutoFilter buttons are shown; otherwise the table
            // counts as not filtered.
            if ((bool)listObject.GetType().InvokeMember("ShowAutoFilter", System.Reflection.BindingFlags.GetProperty, null, listObject, null))
            {
                object objAutoFilter = null;

                try
                {
                    objAutoFilter = listObject.GetType().InvokeMember("AutoFilter", System.Reflection.BindingFlags.GetProperty, null, listObject, null);
                    fm = (bool)objAutoFilter.GetType().InvokeMember("FilterMode", System.Reflection.BindingFlags.GetProperty, null, objAutoFilter, null);
                }
                finally
                {
                    if (objAutoFilter != null)
                        Marshal.ReleaseComObject(objAutoFilter);
                    objAutoFilter = null;
                }
            }
            return fm;
        }
        #endregion status/Unlink

        #region common properties
        /// <summary>
        /// Determines whether the ListObject object has a header row
        /// </summary>
        /// <param name="listObject">The passed ListObject object</param>
        public static bool HasHeaderRow(object listObject)
        {
            object hRange = null;
            try
            {
                hRange = listObject.GetType().InvokeMember("HeaderRowRange", System.Reflection.BindingFlags.GetProperty, null, listObject, null);
                // A table without a header row returns null for HeaderRowRange, so a non-null
                // range means the header is present.
                return (hRange != null);
            }
            finally
            {
                if (hRange != null)
                    Marshal.ReleaseComObject(hRange);
                hRange = null;
            }
        }

        /// <summary>
        /// Gets the number of rows in the specified ListObject object
        /// </summary>
        /// <param name="listObject">The passed ListObject object</param>
        public static int GetListRowsCount(object listObject)
        {
            object objListRows = null;
            try
            {
                objListRows = listObject.GetType().InvokeMember("ListRows", System.Reflection.BindingFlags.GetProperty, null, listObject, null);
                return (int)objListRows.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, objListRows, null);
            }
            finally
            {
                if (objListRows != null)
                    Marshal.ReleaseComObject(objListRows);
                objListRows = null;
            }
        }

        /// <summary>
        /// Gets the number of columns in the specified ListObject object
        /// </summary>
        /// <param name="listObject">The passed ListObject object</param>
        public static int GetListColumnsCount(object listObject)
        {
            object objListColumns = null;
            try
            {
                objListColumns = listObject.GetType().InvokeMember("ListColumns", System.Reflection.BindingFlags.GetProperty, null, listObject, null);
                return (int)objListColumns.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, objListColumns, null);
            }
            finally
            {
                if (objListColumns != null)
                    Marshal.ReleaseComObject(objListColumns);
                objListColumns = null;
            }

        }
        #endregion common properties

    }

}
