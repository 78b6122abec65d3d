/*
 * Finds the block of cells that a table command should act on, starting from the current selection
 * or from a given range. A single or merged cell is first grown to its current region. If that
 * region or the range lies in an Excel table, the result is the table's range minus any totals
 * row. Otherwise the range is trimmed to the part of the sheet's used range that holds content,
 * then widened to cover a merge area. Helpers read position and size through callbacks and release
 * the COM wrappers they create, and the range that a public method returns belongs to its caller.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace ObroVik.AddIns.XL
{
	#region ExcelAutoSelect
	[ComVisible(false)]
	public class ExcelAutoSelect
	{
		#region static
		#region public
		public static Excel.Range GetTableRange()
		{
			// Uses the application held by adxExcelUtils.Application.excelApp.
			return GetTableRange(adxExcelUtils.Application.excelApp);
		}

		public static Excel.Range GetTableRange(Excel._Application xlApp)
		{
			Excel.Range result = null;
			// Selection is cast with as, so a selected chart or shape gives null and the method
			// returns null.
			Excel.Range range = xlApp.Selection as Excel.Range;
			if (range != null)
			{
				Excel.Range r = ExcelAutoSelect.GetTableRange(xlApp, range);
				// When a table range is found, the selection wrapper is released because it is not
				// returned; otherwise the selection itself is handed back.
				if ((Excel.Range)r != null)
				{
					result = r;
					Common.adxUtils.ReleaseComObject(range);
				}
				else
					result = range;
			}
			
			return result;
		}

		public static Excel.Range GetTableRange(Excel.Range range)
		{
			return GetTableRange(adxExcelUtils.Application.excelApp, range);
		}

		public static Excel.Range GetTableRange(Excel._Application xlApp, Excel.Range range)
		{
			Excel.Range result = null;
			if (range != null)
			{
				Excel.Range r = null;
				long cells = GetCellsCount(range);
				// MergeCells is tested with is bool because it is not a bool when the range mixes
				// merged and unmerged cells; a single or merged cell says nothing about extent, so
				// only then is it grown to its current region.
				if (((range.MergeCells is bool) && ((bool)range.MergeCells)) || (cells == 1))
					r = GetCurrentRegion(range);
				GetListObject(r ?? range, delegate(Excel.ListObject listObject)
				{
					Excel.Range excelRange = listObject.Range;
					if ((excelRange != null) && (listObject.ShowTotals))
					{
						Excel.Range tRange = listObject.TotalsRowRange;

						if (tRange != null)
						{
							Excel.Range excelRows = excelRange.Rows;
							Excel.Range tRows = tRange.Rows;

							// Resize with one argument keeps the column count and trims rows from
							// the bottom: a 12-row table with a 1-row totals row gives Resize[11],
							// the header and data rows.
							result = excelRange.Resize[excelRows.Count - tRows.Count];

							Common.adxUtils.ReleaseComObject(excelRange);
							Common.adxUtils.ReleaseComObject(tRows);
							Common.adxUtils.ReleaseComObject(excelRows);
							Common.adxUtils.ReleaseComObject(tRange);
						}
					}

					// Without a shown totals row, the whole table range is the result and is left
					// unreleased because the caller receives it.
					if (result == null)
						result = excelRange;
				});

				// Reached only when no table was found: an expanded region is trimmed with
				// autoExpand and a plain range without it.
				if (result == null)
				{
					if (r == null)
						result = GetUsedDataRange(xlApp, range, false);
					else
					{
						result = GetUsedDataRange(xlApp, r, true);
						Common.adxUtils.ReleaseComObject(r);
					}
				}					
			}
			return result;
		}

		public static Excel.Range GetUsedDataRange(Excel._Application xlApp, Excel.Range range, bool autoExpand = false)
		{
			Excel.Range result = null;
			Excel.Range usedRange = GetUsedRange(xlApp, range);
			if (usedRange != null)
			{
				// A used range of one cell is returned unchanged.
				if (GetCellsCount(usedRange) > 1)
				{
					int lastRow, lastCol;
					int firstRow = usedRange.Row;
					int firstCol = usedRange.Column;

					// shrink to fit
					lastRow = firstRow;
					// The first and last bounds start on the top-left corner, so if no content is
					// found the bounds span one cell and usedRange itself is returned.
					lastCol = firstCol;

					Excel.Range startCell = usedRange[1, 1] as Excel.Range;
					// If the top-left cell is empty, Find for "*" in formulas by rows returns the
					// first non-empty cell in row order; for used range B2:E9 with first content
					// in D4, the first row becomes 4.
					if (startCell.Value == null)
					{
						Common.adxUtils.ReleaseComObject(startCell);
						startCell = usedRange.Find("*", Type.Missing, Excel.XlFindLookIn.xlFormulas, Excel.XlLookAt.xlPart, Excel.XlSearchOrder.xlByRows, Excel.XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing) as Excel.Range;
					}
					if (startCell != null)
					{
						firstRow = startCell.Row;
						Common.adxUtils.ReleaseComObject(startCell);

						Excel.Range firstColCell = usedRange[1, 1] as Excel.Range;
						// The same search by columns gives the first column; a null startCell
						// above means no cell has content, leaving every bound unchanged.
						if (firstColCell.Value == null)
						{
							Common.adxUtils.ReleaseComObject(firstColCell);
							firstColCell = usedRange.Find("*", Type.Missing, Excel.XlFindLookIn.xlFormulas, Excel.XlLookAt.xlPart, Excel.XlSearchOrder.xlByColumns, Excel.XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing) as Excel.Range;
						}
						if (firstColCell != null)
						{
							firstCol = firstColCell.Column;
							Common.adxUtils.ReleaseComObject(firstColCell);
						}

						Excel.Range lastCell = null;
						// The bottom-right cell of the used range sets the starting last row and
						// column; the adjustments below run only if that cell holds a value.
						Excel.Range cell = GetLastCell(usedRange);
						if (cell != null)
						{
							lastRow = cell.Row;
							lastCol = cell.Column;

							if (autoExpand)
							{
								if (cell.Value != null)
								{
									// The last row takes the row of the left neighbour if it has a
									// value, else of the up-left cell, so it stays or moves up by
									// one; the last column is taken likewise from the cell above
									// or the up-left cell.
									FindNearRow(cell, delegate(Excel.Range nearCell)
									{
										lastRow = nearCell.Row;
									});
									FindNearColumn(cell, delegate(Excel.Range nearCell)
									{
										lastCol = nearCell.Column;
									});
								}
							}
							else
							{
								if (cell.Value != null)
								{
									// Backward Finds that start from the bottom-right cell set the
									// last row from the by-rows hit and the last column from the
									// by-columns hit, and the latter can also raise the last row.
									lastCell = usedRange.Find("*", cell, Excel.XlFindLookIn.xlFormulas, Excel.XlLookAt.xlPart,
									   Excel.XlSearchOrder.xlByRows, Excel.XlSearchDirection.xlPrevious, Type.Missing, Type.Missing, Type.Missing);
									if (lastCell != null)
									{
										lastRow = lastCell.Row;
										Common.adxUtils.ReleaseComObject(lastCell);
									}

									lastCell = usedRange.Find("*", cell, Excel.XlFindLookIn.xlFormulas, Excel.XlLookAt.xlPart,
									   Excel.XlSearchOrder.xlByColumns, Excel.XlSearchDirection.xlPrevious, Type.Missing, Type.Missing, Type.Missing);
									if (lastCell != null)
									{
										lastCol = lastCell.Column;
										if (lastCell.Row > lastRow)
											lastRow = lastCell.Row;
										Common.adxUtils.ReleaseComObject(lastCell);
									}
								}
							}
							Common.adxUtils.ReleaseComObject(cell);
						}
					}

					// A merge area's bottom-right cell can only push the last row and column
					// outward; returning true lets GetLastCell release that cell.
					GetMergeArea(usedRange, delegate(Excel.Range mergeCells)
					{
						GetLastCell(mergeCells, delegate(Excel.Range cell)
						{
							if (lastRow < cell.Row)
								lastRow = cell.Row;
							if (lastCol < cell.Column)
								lastCol = cell.Column;

							return true;
						});
					});

					// GetRange takes spans as offsets: first row 3 and last row 7 pass 4.
					if ((lastRow - firstRow > 0) || (lastCol - firstCol > 0))
					{
						Excel.Worksheet sheet = usedRange.Worksheet;
						result = GetRange(sheet, firstRow, firstCol, lastRow - firstRow, lastCol - firstCol);
						Common.adxUtils.ReleaseComObject(sheet);
					}
				}

				if (result == null)
					result = usedRange;
				else
					Common.adxUtils.ReleaseComObject(usedRange);
			}

			return result;
		}

		public static Excel.Range GetUsedRange(Excel._Application xlApp, Excel.Range range)
		{
			Excel.Range result = null;
			if (range != null)
			{
				Excel.Worksheet sheet = range.Worksheet;
				Excel.Range usedRange = sheet.UsedRange;
				if (usedRange != null)
				{
					try
					{
						// Any error from Intersect is swallowed and leaves result null.
						result = xlApp.Intersect(usedRange, range, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
							Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
							Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
							Type.Missing, Type.Missing, Type.Missing);
					}
					catch(Exception)
					{}

					// With no overlap, Offset[0] gives a separate wrapper over the input's cells,
					// so the caller can release the result without losing its own input.
					if (result == null)
						result = range.Offset[0];

					// The used range wrapper is kept only when Intersect returned that same
					// object.
					if (result != usedRange)
						Common.adxUtils.ReleaseComObject(usedRange);
				}
				Common.adxUtils.ReleaseComObject(sheet);
			}
			return result;
		}

		public static Excel.Range GetCurrentRegion(Excel.Range selection)
		{
			Excel.Range region = null;
			try
			{
				// An error from CurrentRegion yields null instead of propagating.
				region = selection.CurrentRegion;
			}
			catch (Exception)
			{
				region = null;
			}
			return region;
		}
		#endregion

		#region private
		internal static long GetCellsCount(Excel.Range range)
		{
			// The count stays 1 when the range is null, because GetMetric then skips the callback,
			// or when reading metrics throws; the long cast keeps rows times columns from
			// overflowing int.
			long count = 1;
			try
			{
				GetMetric(range, delegate(int row, int col, int rowCount, int colCount)
				{
					count = (long)rowCount * colCount;
				});
			}
			catch (Exception)
			{
				count = 1;
			}
			return count;
		}

		internal static void GetMetric(Excel.Range range, Action<int, int, int, int> callback)
		{
			if (range != null)
			{
				Excel.Range cols = range.Columns;
				Excel.Range rows = range.Rows;

				// The callback gets the top-left row and column on the sheet plus the row and
				// column counts; the Rows and Columns wrappers are released once it returns.
				callback(range.Row, range.Column, rows.Count, cols.Count);

				Common.adxUtils.ReleaseComObject(rows);
				Common.adxUtils.ReleaseComObject(cols);
			}
		}

		internal static void GetListObject(Excel.Range range, Action<Excel.ListObject> getObject)
		{
			if (range != null)
			{
				Excel.ListObject obj = range.ListObject;
				if (obj != null)
				{
					// The list object is released after the callback, so the callback must not
					// keep it.
					getObject(obj);
					Common.adxUtils.ReleaseComObject(obj);
				}
			}
		}

		internal static Excel.Range GetLastCell(Excel.Range range)
		{
			Excel.Range result = null;
			GetMetric(range, delegate(int row, int col, int rowCount, int colCount)
			{
				// Indexing is relative to the range, so [rowCount, colCount] is the bottom-right
				// cell: for C3:F10 it is [8, 4], F10. The caller releases it.
				result = range[rowCount, colCount] as Excel.Range;
			});
			return result;
		}

		internal static void GetLastCell(Excel.Range range, Func<Excel.Range, bool> getCell)
		{
			GetMetric(range, delegate(int row, int col, int rowCount, int colCount)
			{
				Excel.Range cell = range[rowCount, colCount] as Excel.Range;
				// The cell is released only when the callback returns true; returning false leaves
				// the callback owning it.
				if ((cell != null) && (getCell(cell)))
					Common.adxUtils.ReleaseComObject(cell);
			});
		}

		internal static void GetMergeArea(Excel.Range range, Action<Excel.Range> getMerge)
		{
			if (range != null && getMerge != null)
			{
				try
				{
					Excel.Range mergeArea = range.MergeArea;
					if (mergeArea != null)
					{
						// The merge area is released after the callback, so the callback must not
						// keep it.
						getMerge(mergeArea);
						Common.adxUtils.ReleaseComObject(mergeArea);
					}
				}
				catch (Exception)
				{}
			}
		}

		internal static Excel.Range GetRange(Excel._Worksheet sheet, int row, int col, int rowCount, int colCount)
		{
			Excel.Range first = sheet.Cells[row, col] as Excel.Range;
			// rowCount and colCount are added to the start, so they are offsets to the last cell
			// rather than sizes: (2, 3, 0, 0) gives one cell.
			Excel.Range last = sheet.Cells[row + rowCount, col + colCount] as Excel.Range;
			Excel.Range result = sheet.get_Range(first, last);

			Common.adxUtils.ReleaseComObject(first);
			Common.adxUtils.ReleaseComObject(last);

			return result;
		}

		private static void FindNearRow(Excel.Range cell, Action<Excel.Range> getRow)
		{
			Excel.Range nextCell = null;
			bool done = false;
			// In column 1 nothing is checked; the up-left cell is read only when the left
			// neighbour is empty and the cell is not in row 1.
			if (cell.Column > 1)
			{
				nextCell = cell.get_Offset(0, -1);
				if (nextCell.Value != null)
				{
					getRow(nextCell);
					done = true;
				}
				Common.adxUtils.ReleaseComObject(nextCell);

				if (!done)
				{
					if (cell.Row > 1)
					{
						nextCell = cell.get_Offset(-1, -1);
						if (nextCell.Value != null)
						{
							getRow(nextCell);
						}
						Common.adxUtils.ReleaseComObject(nextCell);
					}
				}
			}
		}

		private static void FindNearColumn(Excel.Range cell, Action<Excel.Range> getColumn)
		{
			Excel.Range nextCell = null;
			bool done = false;
			// In row 1 nothing is checked; the up-left cell is read only when the cell above is
			// empty and the cell is not in column 1.
			if (cell.Row > 1)
			{
				nextCell = cell.get_Offset(-1);
				if (nextCell.Value != null)
				{
					getColumn(nextCell);
					done = true;
				}
				Common.adxUtils.ReleaseComObject(nextCell);

				if (!done)
				{
					if (cell.Column > 1)
					{
						nextCell = cell.get_Offset(-1, -1);
						if (nextCell.Value != null)
						{
							getColumn(nextCell);
						}
						Common.adxUtils.ReleaseComObject(nextCell);
					}
				}
			}
		}
		#endregion
		#endregion
	}
	#endregion
}
