/*
 * Static helpers around the Excel interop Range. They compare the sheets, workbooks and addresses
 * of ranges, count rows, cells and areas, and trim a selection down to the block that holds data.
 * They also run SpecialCells on very large ranges, insert rows and columns, and test for tables,
 * filters, merges, pivot tables and header rows. Most methods take intermediate COM objects inside
 * try and pass each one to adxUtils.ReleaseComObject in finally, so any Range a method returns
 * belongs to the caller, who must release it. Many methods return x.Offset[0, Type.Missing] rather
 * than x, so that x can be released while the caller keeps a separate reference to the same cells.
 * Version branches read obdelixExcelUtils.Application.appVersion, and the R1C1 helpers at the end
 * depend on UpdateParam having run first.
 */
using System;
using System.Reflection;
using System.Text;
using ObroVik.AddIns.Common;
using Microsoft.Office.Interop.Excel;
using obdelixRangeUtils = ObroVik.AddIns.XL.adxRangeUtils;
using obdelixUtils = ObroVik.AddIns.Common.adxUtils;
using obdelixExcelUtils = ObroVik.AddIns.XL.adxExcelUtils;
using obdelixListObjectUtils = ObroVik.AddIns.Common.XL.adxListObjectUtils;
using obdelixExcelRowBlocks = ObroVik.AddIns.XL.adxExcelRowBlocks;
using EObdelixExcelUtilsException = ObroVik.AddIns.XL.EAdxExcelUtilsException;
using obdelixWorksheetUtils = ObroVik.AddIns.Common.XL.adxWorksheetUtils;

namespace ObroVik.AddIns.XL
{
	// ***********************************************************************
	///  <summary>
	///  <para>The obdelixRangeUtils class provides extended functionality for the Excel Range COM object.</para>
	///  </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public static class adxRangeUtils
	{
		public const int EXCEL_LIMIT_AREASCOUNT_MAX = 32767;

		/// <summary>
		/// Excel max number of the rows (maximum value for SpecialCells method)
		/// </summary>
		public const int EXCEL_LIMIT_SPECIALCELLS_ROWS_COUNT_MAX = 16384;

		public const int EXCEL_LIMIT_LOOKUP_VALUE_LENGTH_MAX = 255;

		/// <summary>
		/// In this class the value serves as the appVersion threshold for three things: it chooses
		/// between the two sets of sheet limits in IsOutSheetRange, enables the CountLarge path in
		/// CellsCount, and guards the TableStyle read in HasTableStyle.
		/// </summary>
		public const int xlPasteValuesAndNumberFormats_EXCEL2002UP = 12;

		/// <summary>
		/// Search and replacement pairs for ReplaceHyphenAndApostrophe. The string forms feed
		/// Range.Replace for multi-cell ranges and the char forms feed StringBuilder.Replace for a
		/// single cell, so each string must stay equal to its char partner.
		/// </summary>
		private const string HYPHEN_SEARCH_STRING = "-";
		private const string APOSTROPHE_SEARCH_STRING = "'";
		private const string HYPHEN_REPLACEMENT_STRING = "\u000B";
		private const string APOSTROPHE_REPLACEMENT_STRING = "\u000C";
		private const char HYPHEN_SEARCH_CHAR = '-';
		private const char APOSTROPHE_SEARCH_CHAR = '\'';
		private const char HYPHEN_REPLACEMENT_CHAR = '\u000B';
		private const char APOSTROPHE_REPLACEMENT_CHAR = '\u000C';

		/// <summary>
		/// Returns false when either range is null or either Parent does not cast to Worksheet;
		/// otherwise obdelixWorksheetUtils.SameWorksheet decides. Both parent references are
		/// released even when that call throws.
		/// </summary>
		public static bool SameWorksheet(Range range1, Range range2)
		{
			Worksheet sheet1 = null;
			Worksheet sheet2 = null;

			if (range1 == null || range2 == null)
				return false;

			try
			{
				sheet1 = range1.Parent as Worksheet;
				sheet2 = range2.Parent as Worksheet;

				if (sheet1 != null && sheet2 != null)
					return obdelixWorksheetUtils.SameWorksheet(sheet1, sheet2);
				else
					return false;
			}
			finally
			{
				obdelixUtils.ReleaseComObject(sheet1);
				obdelixUtils.ReleaseComObject(sheet2);
			}

		}

		/// <summary>
		/// Walks from each range to its parent worksheet and on to that sheet's parent workbook,
		/// then lets obdelixWorkbookUtils.SameWorkbook compare the two workbooks. A missing sheet
		/// or workbook at either step gives false. All four intermediate objects are released in
		/// finally, including those still null.
		/// </summary>
		public static bool SameWorkbook(Range range1, Range range2)
		{
			Worksheet sheet1 = null;
			Worksheet sheet2 = null;
			Workbook workbook1 = null;
			Workbook workbook2 = null;

			if (range1 == null || range2 == null)
				return false;

			try
			{
				sheet1 = range1.Parent as Worksheet;
				sheet2 = range2.Parent as Worksheet;

				if (sheet1 != null && sheet2 != null)
				{
					workbook1 = sheet1.Parent as Workbook;
					workbook2 = sheet2.Parent as Workbook;

					if (workbook1 != null && workbook2 != null)
						return obdelixWorkbookUtils.SameWorkbook(workbook1, workbook2);
					else
						return false;
				}
				else
					return false;
			}
			finally
			{
				obdelixUtils.ReleaseComObject(sheet1);
				obdelixUtils.ReleaseComObject(sheet2);
				obdelixUtils.ReleaseComObject(workbook1);
				obdelixUtils.ReleaseComObject(workbook2);
			}
		}

		/// <summary>
		/// True only when the range's parent worksheet matches Application.ActiveSheet. If the
		/// active sheet is not a Worksheet, such as a chart sheet, the cast yields null and the
		/// result is false.
		/// </summary>
		public static bool RangeOnActiveWorksheet(Range range)
		{
			if (range == null)
				return false;

			Worksheet activeWorksheet = null;
			Worksheet worksheet = null;
			try
			{
				worksheet = range.Parent as Worksheet;
				activeWorksheet = obdelixExcelUtils.Application.ActiveSheet as Worksheet;

				if (worksheet != null && activeWorksheet != null)
					return obdelixWorksheetUtils.SameWorksheet(worksheet, activeWorksheet);

				return false;
			}
			finally
			{
				obdelixUtils.ReleaseComObject(activeWorksheet);
				obdelixUtils.ReleaseComObject(worksheet);
			}
		}

		/// <summary>
		/// Builds the full grid from cell (1,1) to (sheet row count, sheet column count) and
		/// compares its A1 address text with the range's own address. range must not be null, and a
		/// parent that is not a worksheet raises the "Sheet is null" exception. A multi-area range
		/// lists several areas in its address and so never matches.
		/// </summary>
		public static bool IsWholeSheet( Range range )
		{
		  _Worksheet worksheet = null;
		  Range usedRange = null, rows = null, columns = null, cellFirst = null, cellLast = null, found = null;

		  try
		  {
			worksheet = range.Parent as _Worksheet;
			if (worksheet == null )
			  throw new System.Exception("Sheet is null");

			usedRange = worksheet.Cells;
			rows = worksheet.Rows;
			columns = worksheet.Columns;
			cellFirst = usedRange[1, 1];
			cellLast = usedRange[rows.Count, columns.Count];
			found = worksheet.Range[cellFirst, cellLast];
			return found.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing) ==
					range.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
		}
		finally
		{
		  if ( worksheet != null ) adxUtils.ReleaseComObject( worksheet );
		  worksheet = null;
		  if ( usedRange != null ) adxUtils.ReleaseComObject( usedRange );
		  usedRange = null;
		  if ( rows != null ) adxUtils.ReleaseComObject( rows );
		  rows = null;
		  if ( columns != null ) adxUtils.ReleaseComObject( columns );
		  columns = null;
		  if ( cellFirst != null ) adxUtils.ReleaseComObject( cellFirst );
		  cellFirst = null;
		  if ( cellLast != null ) adxUtils.ReleaseComObject( cellLast );
		  cellLast = null;
		  if ( found != null ) adxUtils.ReleaseComObject( found );
		  found = null;
		}
	  }

	  /// <summary>
	  /// Builds a block spanning every row of the sheet across the range's own columns and compares
	  /// A1 address texts. Example: C1 to the last row of D gives firstCol 3 and 2 columns, so the
	  /// block runs from (1,3) to (last row,4), the same address, and the result is true; C2:D10
	  /// gives a different address and false.
	  /// </summary>
	  public static bool IsWholeColumn(Range range)
		{
		  _Worksheet worksheet = null;
		  Range usedRange = null, rows = null, columns = null, cellFirst = null, cellLast = null, found = null;

		  try
		  {
			worksheet = range.Parent as _Worksheet;
			if (worksheet == null)
			  throw new System.Exception("Sheet is null");

			int firstCol = (int)range.Column;

			usedRange = worksheet.Cells;
			rows = worksheet.Rows;
			columns = range.Columns;
			cellFirst = usedRange[1, firstCol];
			cellLast = usedRange[rows.Count, firstCol + columns.Count - 1];
			found = worksheet.Range[cellFirst, cellLast];
			return found.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing) ==
					range.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
		}
		finally
		{
		  if (worksheet != null) adxUtils.ReleaseComObject(worksheet);
		  worksheet = null;
		  if (usedRange != null) adxUtils.ReleaseComObject(usedRange);
		  usedRange = null;
		  if (cellFirst != null) adxUtils.ReleaseComObject(cellFirst);
		  cellFirst = null;
		  if (cellLast != null) adxUtils.ReleaseComObject(cellLast);
		  cellLast = null;
		  if (found != null) adxUtils.ReleaseComObject(found);
		  found = null;
		  if (rows != null) adxUtils.ReleaseComObject(rows);
		  rows = null;
		  if (columns != null) adxUtils.ReleaseComObject(columns);
		  columns = null;
		}
	  }

	  /// <summary>
	  /// Reads CountLarge through late binding and converts it to long. Range.Count is an int,
	  /// while CountLarge can report cell totals beyond Int32.MaxValue, such as a whole sheet. An
	  /// error from InvokeMember reaches the caller.
	  /// </summary>
	  public static long GetCountLarge(Range range)
		{
			return Convert.ToInt64(
				range.GetType().InvokeMember(
				"CountLarge",
				System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty,
				null,
				range,
				new object[] { })
				);
		}

		/// <summary>
		/// First link of an overload chain: absolute and external are both true, and referenceStyle
		/// 0 is later replaced by the application's current reference style.
		/// </summary>
		public static string  GetLocalAbsoluteExternalAddress(Range range)
		{
			return  GetLocalAddress(range, true, true);
		}

		public static string  GetLocalAddress(Range range)
		{
			return  GetLocalAddress(range, false);
		}

		public static string  GetLocalAddress(Range range, int referenceStyle)
		{
			return  GetLocalAddress(range, false, referenceStyle);
		}

		public static string  GetLocalAddress(Range range, bool external)
		{
			return  GetLocalAddress(range, external, 0);
		}

		/// <summary>
		/// A referenceStyle of 0 means the application's style. The absolute flag is not a
		/// parameter of this overload: it comes from the application's reference style, relative
		/// under A1 and absolute otherwise, while the resolved referenceStyle only picks the
		/// notation.
		/// </summary>
		public static string  GetLocalAddress(Range range, bool external, int referenceStyle)
		{
			string RangeAddress = null;
			if ( referenceStyle == 0 )
				referenceStyle = (int)obdelixExcelUtils.Application.ReferenceStyle;

			if ( obdelixExcelUtils.Application.ReferenceStyle == XlReferenceStyle.xlA1)
				RangeAddress =  GetLocalAddress(range, false, external, referenceStyle);
			else
				RangeAddress =  GetLocalAddress(range, true, external, referenceStyle);
			
			return RangeAddress;
		}

		public static string  GetLocalAddress(Range range, bool absolute, bool external)
		{
			return  GetLocalAddress(range, absolute, external, 0);
		}

		/// <summary>
		/// Final overload. The single absolute flag sets both row and column absoluteness, and
		/// relativeTo is left missing. Because the result comes from AddressLocal, it is written in
		/// the user's locale notation.
		/// </summary>
		public static string  GetLocalAddress(Range range, bool absolute, bool external, int referenceStyle)
		{
			if ( referenceStyle == 0 )
				referenceStyle = (int)obdelixExcelUtils.Application.ReferenceStyle;

			return AddressLocal(range, absolute, absolute, (XlReferenceStyle)referenceStyle, external, Type.Missing);
		}

		/// <summary>
		/// Compares absolute, external A1 addresses ignoring case, so two ranges match only when
		/// workbook, sheet and cells all agree; a null input gives false. Multi-area ranges are
		/// compared as whole address strings, so the same areas listed in another order do not
		/// match.
		/// </summary>
		public static bool  SameRange(Range range1, Range range2)
		{
			if ( range1 != null && range2 != null )
				return String.Equals( AddressA1(range1, true, true, true, Type.Missing), AddressA1(range2, true, true, true, Type.Missing), StringComparison.InvariantCultureIgnoreCase );
			else
				return false;
		}

		/// <summary>
		/// Returns the top-left cell of the first area, or null for a null range. The cell is a new
		/// COM object for the caller to release; the Areas collection and the area are released
		/// here.
		/// </summary>
		public static Range  GetFirstCell(Range range)
		{
			if (range != null)
			{
				Areas areas = null;
				Range area = null;
				try
				{
					areas = range.Areas;
					area = areas[1] as Range;

					return area[1, 1] as Range;
				}
				finally
				{
					ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areas);
					areas = null;
					ObroVik.AddIns.Common.adxUtils.ReleaseComObject(area);
					area = null;
				}
			}
			return null;
		}

      /// <summary>
      /// With more than one area the first area is returned. With one area, range.Cells is returned
      /// instead: a separate object over the same cells, which the caller can release without
      /// touching the input. Null gives null.
      /// </summary>
      public static Range GetFirstArea(Range range)
      {
        if (range != null)
        {
          Areas areaCols = null;
          try
          {
            areaCols = range.Areas;
            if (areaCols.Count > 1)
              return (Range)areaCols[1];
			else
              return (Range) range.Cells;
          }
          finally 
          {
            ObroVik.AddIns.Common.adxUtils.ReleaseComObject( areaCols );
            areaCols = null;
          }
        }
        return null;
      }

		/// <summary>
		/// Converts a 1-based column number to letters in bijective base 26. Each step subtracts 1
		/// before dividing, so 26 maps to Z rather than to A followed by a zero digit. Example: 28
		/// gives DivRem(27,26) = 1 remainder 1, so 'B'; then DivRem(0,26) = 0 remainder 0, so 'A'
		/// is prepended, giving AB. Zero or negative input returns an empty string.
		/// </summary>
		public static string  ColumnNumberToName(int columnNumber)
		{
			string result = string.Empty;

			int modulo = 0;
			const int A = /*65*/(int)'A';
			const int LETTERS = 1 + /*90*/'Z' - A;

			while (columnNumber > 0)
			{
				columnNumber = Math.DivRem(columnNumber - 1, LETTERS, out modulo);
				result = ((char)(modulo + A)) + result ;
			}
			return result;
		}

		/// <summary>
		/// 1-based row and column of one cell; ToString prints (row,column), for example (3,2).
		/// </summary>
		public struct TExcelCellPos
		{
			public int Row;
			public int Column;

			public override string ToString()
			{
				return string.Format("({0},{1})",Row,Column);
			}
		};

		/// <summary>
		/// Rectangle given by its inclusive top-left and bottom-right cell positions. GetRangePos
		/// produces it and RangeByPos turns it back into a Range. ToString prints, for example,
		/// [(1,1)-(5,4)].
		/// </summary>
		public struct TExcelRangePos {
			// Positions (indices, center on 1) for Excel cells.
			public TExcelCellPos TopLeft;
			public TExcelCellPos BottomRight;

			public TExcelRangePos(int topLeftRow, int topLeftColumn, int bottomRightRow, int bottomRightColumn)
			{
				this.TopLeft.Row = topLeftRow;
				this.TopLeft.Column = topLeftColumn;
				this.BottomRight.Row = bottomRightRow;
				this.BottomRight.Column = bottomRightColumn;
			}

			public TExcelRangePos(obdelixRangeUtils.TExcelCellPos topLeft, obdelixRangeUtils.TExcelCellPos bottomRight)
			{
				this.TopLeft.Row = topLeft.Row;
				this.TopLeft.Column = topLeft.Column;
				this.BottomRight.Row = bottomRight.Row;
				this.BottomRight.Column = bottomRight.Column;
			}

			public override string ToString()
			{
				return string.Format("[{0}-{1}]",TopLeft,BottomRight);
			}
		}

		/// <summary>
		/// How RangeValueToConst replaces formulas by values. cctAssignment writes Value2 back onto
		/// the cells, cctClipboard copies and pastes values, and cctNone lets RangeValueToConst
		/// choose from the Excel version.
		/// </summary>
		public enum ConstConversionType : int
		{
			cctAssignment = 0,
			cctClipboard = 1,
			cctNone = 2,
		}

		/// <summary>
		/// Computes the bounding rectangle of all areas. The top-left starts at int.MaxValue, so
		/// the first area's minimum replaces it; the bottom-right starts at (1,1), so any real
		/// cell's maximum replaces it. Example: areas A1:B2 and D5 give top-left (1,1) and
		/// bottom-right (5,4).
		/// </summary>
		public static TExcelRangePos GetRangePos(Range range)
		{
			TExcelRangePos result = new TExcelRangePos(int.MaxValue, int.MaxValue, 1, 1);

			Areas areas = null;
			try
			{
				areas = range.Areas;
				for (int i = 1; i <= areas.Count; i++)
				{
					Range area = null;
					try
					{

						TExcelRangePos posArea = new TExcelRangePos();

						area = areas[i];
						posArea.TopLeft.Row = area.Row;
						posArea.TopLeft.Column = area.Column;
						// The end is start plus count minus 1: a 3-row area starting at row 4 ends
						// at row 6.
						posArea.BottomRight.Row = posArea.TopLeft.Row + RowsCount(area) - 1;
						posArea.BottomRight.Column = posArea.TopLeft.Column + ColumnsCount(area) - 1;

						result.TopLeft.Row = Math.Min(result.TopLeft.Row, posArea.TopLeft.Row);
						result.TopLeft.Column = Math.Min(result.TopLeft.Column, posArea.TopLeft.Column);

						result.BottomRight.Row = Math.Max(result.BottomRight.Row, posArea.BottomRight.Row);
						result.BottomRight.Column = Math.Max(result.BottomRight.Column, posArea.BottomRight.Column);
					}
					finally
					{
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(area);
						area = null;
					}

				}

				return result;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areas);
				areas = null;
			}
		}
		/// <summary>
		/// Turns a position rectangle back into a Range on the given sheet. It takes the two corner
		/// cells from worksheet.Cells and spans them with worksheet.Range. Only the helper objects
		/// are released; the returned range belongs to the caller.
		/// </summary>
		public static Range  RangeByPos(Worksheet worksheet, TExcelRangePos rangePos)
		{
			Range cells = null;
			Range topLeftCell = null;
			Range bottomRightCell = null;
			try
			{
				cells = worksheet.Cells;
				topLeftCell = cells[rangePos.TopLeft.Row, rangePos.TopLeft.Column] as Range;
				bottomRightCell = cells[rangePos.BottomRight.Row, rangePos.BottomRight.Column] as Range;
				return worksheet.Range[topLeftCell, bottomRightCell];
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
				cells = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(topLeftCell);
				topLeftCell = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(bottomRightCell);
				bottomRightCell = null;
			}
		}

		// **********************************************************
		// Converts StringA1 Local Address to the excel Range object
		// **********************************************************
		public static Range  RangeByAddressLocal(string ARangeAddressLocal)
		{
			try
			{
				// Application.Range takes A1 references. Under R1C1 the local address is therefore
				// converted with ConvertFormulaLocal from R1C1 to A1 first; under A1 it is passed
				// through unchanged.
				if ( obdelixExcelUtils.Application.ReferenceStyle == XlReferenceStyle.xlA1 )
					return obdelixExcelUtils.Application.excelApp.get_Range(ARangeAddressLocal, Type.Missing) as Range;
				else
					return obdelixExcelUtils.Application.excelApp.get_Range(obdelixExcelUtils.Application.ConvertFormulaLocal(ARangeAddressLocal, XlReferenceStyle.xlR1C1, XlReferenceStyle.xlA1), Type.Missing) as Range;
			}
			catch
			{
				// Any failure, whether a bad address or a failed conversion, becomes the add-in
				// exception with ERRNO_ReferenceIsNotValid, so callers catch one type. The
				// original exception is not kept.
				throw new EObdelixExcelUtilsException("Range reference is not valid!", EObdelixExcelUtilsException.ERRNO_ReferenceIsNotValid);
			}
		}

		// ***********************************************
		// Converts StringA1 Address to the Range excel object
		// ***********************************************
		public static Range  RangeByAddressLocal(string ABookName, string ASheetName, string ARangeAddress)
		{
			try
			{
				Workbooks workBooks = null;
				Workbook workBook = null;
				Sheets sheets = null;
				object sheet = null;
				try
				{
					workBooks = obdelixExcelUtils.Application.excelApp.Workbooks;
					// Workbook and sheet are looked up by name in the open Workbooks and in that
					// workbook's Sheets. An unknown name throws, and the outer catch turns it into
					// ERRNO_ReferenceIsNotValid.
					workBook = workBooks[ABookName] as Workbook;
					sheets = workBook.Sheets;
					sheet = sheets[ASheetName] as object;
					if (obdelixExcelUtils.Application.ReferenceStyle == XlReferenceStyle.xlA1)
					{
                        // Range is read late-bound because the Sheets item is untyped. The second
                        // argument is left missing, so the address alone defines the range.
                        return sheet.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, sheet, new object[] { ARangeAddress, Type.Missing }) as Range;
                    }
					else
					{
                        return sheet.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, sheet, new object[] { obdelixExcelUtils.Application.ConvertFormulaLocal(ARangeAddress, XlReferenceStyle.xlR1C1, XlReferenceStyle.xlA1), Type.Missing }) as Range;
					}
				}
				finally
				{
					ObroVik.AddIns.Common.adxUtils.ReleaseComObject(workBooks);
					workBooks = null;
					ObroVik.AddIns.Common.adxUtils.ReleaseComObject(sheets);
					sheets = null;
					ObroVik.AddIns.Common.adxUtils.ReleaseComObject(sheet);
					sheet = null;
					ObroVik.AddIns.Common.adxUtils.ReleaseComObject(workBook);
					workBook = null;
				}
			}
			catch
			{
				throw new EObdelixExcelUtilsException("Range reference is not valid!", EObdelixExcelUtilsException.ERRNO_ReferenceIsNotValid);
			}
		}

		// ***********************************************
		// Converts A1 Address to the Range excel object
		// ***********************************************
		public static Range  RangeByAddressA1(string ARangeAddress)
		{
            // Reads Application.Range late-bound with the address exactly as given. It does no
            // conversion to the current notation and wraps no error, so an invalid address throws
            // straight to the caller.
            return obdelixExcelUtils.Application.excelApp.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, obdelixExcelUtils.Application.excelApp, new object[] { ARangeAddress, Type.Missing }) as Range;
		}

		// *****************************************************
		// Check whether range is empty
		// *****************************************************
		public static bool  IsEmptyValuesRange(Range ARange)
		{
			// Inverse of RangeHasData: true when CountA finds no non-empty cell.
			return !RangeHasData(ARange);
		}

		public static bool RangeHasData(Range range)
		{
			WorksheetFunction workSheetfunc = null;
			try
			{
				workSheetfunc = obdelixExcelUtils.Application.excelApp.WorksheetFunction;
				// CountA counts every non-empty cell, including text, error values and formulas
				// that return empty text. The interop signature of CountA takes 30 arguments,
				// hence the 29 Type.Missing placeholders after the range.
				return workSheetfunc.CountA(range,
					Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
					Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
					Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing) > 0;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(workSheetfunc);
				workSheetfunc = null;
			}
		}

		// ****************************************
		// Check to see if range would still fit
		// ****************************************
      public static bool IsOutSheetRange(Range range, int addCountRows, int addCountColumns, string productName, System.Drawing.Icon messageIcon)
		{
			// Checks whether the range, moved down by addCountRows and right by addCountColumns,
			// would pass the sheet's last row or column; if so it shows msgNotPossibleToPaste and
			// returns true. Example: a 5-row range starting at row 10 with addCountRows 3 ends at
			// 10 + 3 + (5 - 1) = 17, which is compared with maxRow.
			bool result = false;
			int rowsCount = 1;
			int columnsCount = 1;

			Range rows = null;
			Range columns = null;
			try
			{
				rows = range.Rows;
				if (rows != null)
				{
					// The row limit is 1048576 unless appVersion is below 12, in which case
					// EXCEL_LIMIT_SPECIALCELLS_ROWS_COUNT_MAX (16384) is used instead.
					int maxRow = 1048576;
					rowsCount = rows.Count;

					if ((int)obdelixExcelUtils.Application.appVersion < xlPasteValuesAndNumberFormats_EXCEL2002UP)
						maxRow = EXCEL_LIMIT_SPECIALCELLS_ROWS_COUNT_MAX;

					if (range.Row + addCountRows + (rowsCount - 1) > maxRow)
						result = true;
				}

				columns = range.Columns;
				if (columns != null)
				{
					// The column limit reuses EXCEL_LIMIT_SPECIALCELLS_ROWS_COUNT_MAX (16384) and
					// drops to 256 when appVersion is below 12.
					int maxColumn = EXCEL_LIMIT_SPECIALCELLS_ROWS_COUNT_MAX;
					columnsCount = columns.Count;

					if ((int)obdelixExcelUtils.Application.appVersion < xlPasteValuesAndNumberFormats_EXCEL2002UP)
						maxColumn = 256;

					if (range.Column + addCountColumns + (columnsCount - 1) > maxColumn)
						result = true;

				}

				// The message gets the total row and column counts. Each total is paired with an
				// empty suffix when it is 1 and with "s" otherwise, for the localized format
				// string to place. Both limits are checked before the message, so one message
				// covers either overflow.
				if (result)
					ObroVik.AddIns.Common.Messages.ShowInformation(
						messageIcon,
						string.Format(ObroVik.AddIns.Templates.Localization.messages.msgNotPossibleToPaste, addCountRows + rowsCount,
							(addCountRows + rowsCount == 1) ? "" : "s", addCountColumns + columnsCount,
							(addCountColumns + columnsCount == 1) ? "" : "s"),
						productName);
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(rows);
				rows = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(columns);
				columns = null;
			}
			return result;
		}

		public static _Worksheet GetWorksheet(Range range)
		{
			return range.Worksheet;
		}

		/// <summary>
		/// Classifies the top-left cell's Value2 into the flag SpecialCells would match. Null gives
		/// 0, bool gives xlLogical, string gives xlTextValues and double gives xlNumbers; every
		/// other type gives xlErrors. Value2 delivers dates as doubles, so dates count as numbers.
		/// </summary>
		public static XlSpecialCellsValue GetSpecialCellsValueType(Range cellRange)
		{
			// Excel trashes empty Optional parameters to SpecialCells, so we 
			// need this method to check what the value type of a range
			Range cell = null;
			Range valueRange = null;

			object value = null;
			XlSpecialCellsValue result = (XlSpecialCellsValue)0;
			try
			{
				valueRange = cellRange.Cells;
				cell = valueRange[1, 1] as Range;
				value = cell.Value2;

				// 0 is no member of the enum. It means the cell has no value type, which
				// SingleValueSpecialCells reads as a blank cell.
				if (value == null)
					return 0;
				else
				{
					switch (Type.GetTypeCode(value.GetType()))
					{
						case TypeCode.Boolean:
							result = XlSpecialCellsValue.xlLogical;
							break;
						case TypeCode.String:
							result = XlSpecialCellsValue.xlTextValues;
							break;
						case TypeCode.Double:
							result = XlSpecialCellsValue.xlNumbers;
							break;
						default:
							result = XlSpecialCellsValue.xlErrors;
							break;
					}

					return result;
				}
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cell);
				cell = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(valueRange);
				valueRange = null;
			}
		}

		// *****************************************************
		// SpecialCells Workaround for a single cell Range
		// *****************************************************
		private static Range  SingleValueSpecialCells(Range singleValueRange, XlCellType specialCellsType, XlSpecialCellsValue specialCellsValue)
		{
			// Emulates Range.SpecialCells for a one-cell range by testing the cell directly in the
			// blank, constant, formula, comment and visible cases. Only other cell types call the
			// real SpecialCells, and a failure there becomes null. A match returns Offset[0,
			// Missing], a new reference to the cell; no match returns null rather than throwing.
			// ALL_VALUE_TYPES is the union of the four value flags, so a specialCellsValue sharing
			// no bit with it never matches constants or formulas.
			const int ALL_VALUE_TYPES = (int)(XlSpecialCellsValue.xlNumbers | XlSpecialCellsValue.xlTextValues | XlSpecialCellsValue.xlLogical | XlSpecialCellsValue.xlErrors);

			Range specialCellsRange = null;
			Range oneCell = null;
			Range cells = null;
			Comment comment = null;
			Range rowRange = null;
			Range colRange = null;

			try
			{
				switch (specialCellsType)
				{
					case XlCellType.xlCellTypeBlanks:
						// a cell without value has no value type
						if (GetSpecialCellsValueType(singleValueRange) == 0)
						{
							specialCellsRange = singleValueRange.Offset[0, Type.Missing];
						}
						break;
					// Constants: the cell must hold no formula, and its value type must share a
					// bit with specialCellsValue. Example: specialCellsValue xlNumbers |
					// xlTextValues and a text cell give type xlTextValues, a shared bit, so the
					// cell is returned. An empty cell has type 0, shares no bit and gives null.
					case XlCellType.xlCellTypeConstants:
						cells = singleValueRange.Cells;
						oneCell = cells[1, 1] as Range;

						if (!(bool)oneCell.HasFormula)
						{
							XlSpecialCellsValue constValueType = GetSpecialCellsValueType(singleValueRange);
							if (((int)specialCellsValue & ALL_VALUE_TYPES) != 0 && (specialCellsValue & constValueType) != 0)
							{
								specialCellsRange = singleValueRange.Offset[0, Type.Missing];
							}
						}
						break;
					// Formulas: the same bit test as constants, but HasFormula must be true, so
					// the value type is that of the formula's result.
					case XlCellType.xlCellTypeFormulas:
						cells = singleValueRange.Cells;
						oneCell = cells[1, 1] as Range;
						if ((bool)oneCell.HasFormula)
						{
							XlSpecialCellsValue formulaValueType = GetSpecialCellsValueType(singleValueRange);
							if (((int)specialCellsValue & ALL_VALUE_TYPES) != 0 && (specialCellsValue & formulaValueType) != 0)
							{
								specialCellsRange = singleValueRange.Offset[0, Type.Missing];
							}
						}
						break;
					// Comments: the cell counts when its Comment property is not null.
					case XlCellType.xlCellTypeComments:
						cells = singleValueRange.Cells;
						oneCell = cells[1, 1] as Range;
						comment = oneCell.Comment;
						if (comment != null)
						{
							specialCellsRange = singleValueRange.Offset[0, Type.Missing];
						}
						break;
					// Visible: the cell counts only when neither its entire row nor its entire
					// column is hidden.
					case XlCellType.xlCellTypeVisible:
						rowRange = singleValueRange.EntireRow;
						colRange = singleValueRange.EntireColumn;

						if (!(bool)rowRange.Hidden && !(bool)colRange.Hidden)
							specialCellsRange = singleValueRange.Offset[0, Type.Missing];
						break;
					// Other cell types go to the real SpecialCells. Any exception, including the
					// one raised when no cell matches, gives null.
					default:
						try
						{
							specialCellsRange = singleValueRange.SpecialCells(specialCellsType, specialCellsValue);
						}
						catch
						{
							specialCellsRange = null;
						}
						break;
				}//switch
			}//try
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
				cells = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(oneCell);
				oneCell = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(comment);
				comment = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(rowRange);
				rowRange = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(colRange);
				colRange = null;
			}
			return specialCellsRange;
		}

		// ***********************************************
		// Insert columns and return an inserted range
		// ***********************************************
		public static Range  InsertColumnsBeforeRange(Range range, int count)
		{
			// Inserts count blank columns of cells to the left of the range, shifting cells right
			// across the range's rows only, not across entire sheet columns. Insert is called
			// count times on the same one-column reference. The returned range is that reference
			// offset by -count columns and is one column wide; a count of 0 inserts nothing and
			// returns the first column.
			Range resRange = null;
			try
			{
				// Clearing CutCopyMode drops any pending copy, so Insert adds blank cells instead
				// of inserting the copied ones.
				obdelixExcelUtils.Application.CutCopyMode = System.Convert.ToBoolean(false);
				// One column as tall as the range, so each inserted block has the range's height.
				resRange = range.Resize[RowsCount(range), 1];
				for (int i = 1; i <= count; i++)
				{
					resRange.Insert(XlInsertShiftDirection.xlShiftToRight, Type.Missing);
				}

				return resRange.Offset[0, -count];
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(resRange);
				resRange = null;
			}

		}

		// ******************************************************
		// Calcualte Areas count, Rows count and cells count
		// ******************************************************

		public static int  RangeAreasCount(Range range)
		{
			// Number of areas; a contiguous range has 1.
			Areas areas = null;

			try
			{
				areas = range.Areas;
				return areas.Count;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areas);
				areas = null;
			}
		}

		/// <summary>
		/// Rows.Count of a multi-area range covers only its first area. CalculateRowsCount and
		/// AllAreasRowsCount add up the areas instead.
		/// </summary>
		public static int  RangeRowsCount(Range range)
		{
			Range rows = null;
			
			try
			{
				rows = range.Rows;
				return rows.Count;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(rows);
				rows = null;
			}
		}

		/// <summary>
		/// Counts cells as a long. From appVersion 12 it reads CountLarge late-bound, because the
		/// int-valued Count fails on ranges with more cells than an int holds, such as a whole
		/// sheet. Below that version it uses Count.
		/// </summary>
		public static long  CellsCount(Range range)
		{
			Range cells = null;
			
			try
			{
				cells = range.Cells;
				
				if ((int)obdelixExcelUtils.Application.appVersion >= xlPasteValuesAndNumberFormats_EXCEL2002UP)
					return Convert.ToInt64(cells.GetType().InvokeMember("CountLarge",
						System.Reflection.BindingFlags.GetProperty, null, cells, null));
				else
					return Convert.ToInt64(cells.Count);
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
				cells = null;
			}
		}

		/// <summary>
		/// Adds rows × columns over every area in long arithmetic, so cells shared by overlapping
		/// areas are counted once per area. Example: A1:B3 plus B2:C2 gives 6 + 2 = 8, although B2
		/// lies in both. Null input returns 0.
		/// </summary>
		public static long AllAreasCellCount( Range range )
		{
			long count = 0;
			if (range != null)
			{
				Areas areas = null;
				try
				{
					areas = range.Areas;
					for (int index = 1; index <= areas.Count; index++)
					{ 
						Range area = null;
						try
						{
							area = areas[index];
							Range areaRows = null;
							Range areaCols = null;
							try
							{
								areaRows = area.Rows;
								areaCols = area.Columns;
								// The cast to long comes before the multiplication, so the product
								// of two int counts cannot overflow int.
								count += (long)areaRows.Count * areaCols.Count;
							}
							finally 
							{
								ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areaRows);
								areaRows = null;
								ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areaCols);
								areaCols = null;
							}
						}
						finally
						{
							ObroVik.AddIns.Common.adxUtils.ReleaseComObject(area);
							area = null;
						}
					}
				}
				finally 
				{
					ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areas);
					areas = null;
				}
			}
			return count;
		}

		/// <summary>
		/// Adds each area's row count, so rows shared by several areas are counted once per area:
		/// A1:A5 and C1:C5 give 10. Null gives 0.
		/// </summary>
		public static int AllAreasRowsCount(Range range)
		{
			int count = 0;
			if (range != null)
			{
				Areas areas = null;
				try
				{
					areas = range.Areas;
					for (int index = 1; index <= areas.Count; index++)
					{
						Range area = null;
						try
						{
							area = areas[index];
							Range areaRows = null;
							try
							{
								areaRows = area.Rows;
								count += areaRows.Count;
							}
							finally
							{
								ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areaRows);
								areaRows = null;
							}
						}
						finally
						{
							ObroVik.AddIns.Common.adxUtils.ReleaseComObject(area);
							area = null;
						}
					}
				}
				finally
				{
					ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areas);
					areas = null;
				}
			}
			return count;
		}
		/// <summary>
		/// Same as RangeRowsCount, so it also sees only the first area. GetRangePos, ExpandRange
		/// and GetUsedDataRange use it on single areas or merge areas.
		/// </summary>
		public static int  RowsCount(Range range)
		{
			Range rows = null;
			try
			{
				rows = range.Rows;
				return rows.Count;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(rows);
				rows = null;
			}
		}

		/// <summary>
		/// Counts rows of the visible cells that SpecialCells returns. When no cell is visible
		/// SpecialCells throws, and the exception reaches the caller.
		/// </summary>
		public static int  VisibleRowsCount(Range range)
		{
			Range visCells = null;
			Range rows = null;
			try
			{
				visCells = range.SpecialCells(XlCellType.xlCellTypeVisible, Type.Missing);
				rows = visCells.Rows;
				return rows.Count;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(visCells);
				visCells = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(rows);
				rows = null;
			}
		}

      /// <summary>
      /// Columns.Count, which, like Rows.Count, covers only the first area of a multi-area range.
      /// </summary>
      public static int  ColumnsCount(Range range)
      {
        Range cols = null;
        try
        {
			cols = range.Columns;
			return cols.Count;
        }
        finally
        {
			ObroVik.AddIns.Common.adxUtils.ReleaseComObject( cols );
			cols = null;
        }
      }
      
		// *******************************************************
		// Special Cells method for Large Ranges
		// *******************************************************
		public static Range  SpecialCells(Range range, XlCellType typeValue, XlSpecialCellsValue value)
		{
			// this method gets around problems where Range.SpecialCells 
			// throws an exception when called on a large range of cells
			Range result = null;
			// Events are switched off and the workbook's Saved flag is recorded first. The finally
			// block sets EnableEvents to true and restores Saved if the calls changed it, so the
			// lookup does not leave the workbook marked as modified. Ranges of up to
			// EXCEL_LIMIT_SPECIALCELLS_ROWS_COUNT_MAX rows take one call; taller single-area
			// ranges are processed block by block and the hits are united. Null means nothing
			// matched or every call failed.
			_Worksheet worksheet = null; Workbook workbook = null;
			bool saved = false;
			try
			{
              obdelixExcelUtils.Application.EnableEvents = false;
              worksheet = range.Worksheet;
              workbook = worksheet.Parent as Workbook;
              saved = workbook.Saved;

              // if the range is small enough, just call the method
			  if (RowsCount(range) <= EXCEL_LIMIT_SPECIALCELLS_ROWS_COUNT_MAX)
              {
                try
                {
						// A one-cell range goes through SingleValueSpecialCells, which tests the
						// cell itself instead of calling SpecialCells on it.
						if (IsSingleCellRange(range))
							result = SingleValueSpecialCells(range, typeValue, value);
						else
							result = range.SpecialCells(typeValue, value);
                }
                catch
                {
                  result = null;
                }
              }
              else
              {
                // The row blocks are built over one rectangle, so a multi-area range above the row
                // limit is refused with ERRNO_SpecialCellsMutlipleAreas.
                if (RangeAreasCount(range) > 1)
                  throw new EObdelixExcelUtilsException("Execute SpecialCells doesn''t support range with multiple areas!", EObdelixExcelUtilsException.ERRNO_SpecialCellsMutlipleAreas);

				// blocks is indexed from LowerBound to UpperBound with
				// EXCEL_LIMIT_SPECIALCELLS_ROWS_COUNT_MAX as its size argument. Each index yields
				// a Range or null, and null entries are skipped.
				obdelixExcelRowBlocks blocks = new obdelixExcelRowBlocks(range, EXCEL_LIMIT_SPECIALCELLS_ROWS_COUNT_MAX);

				for (int blockIndex = blocks.LowerBound; blockIndex <= blocks.UpperBound; blockIndex++)
				{
					Range topLeft = null;

					Range blockSpecialCellsRange = null;
					try
					{
						topLeft = blocks[blockIndex];
						if (topLeft == null ) continue;

						try
						{
							// An exception from one block, such as SpecialCells finding nothing
							// there, is swallowed, so the remaining blocks still run and that
							// block adds nothing.
							if (IsSingleCellRange(topLeft))
								blockSpecialCellsRange = SingleValueSpecialCells(topLeft, typeValue, value);
							else
								blockSpecialCellsRange = topLeft.SpecialCells(typeValue, value);

							if (blockSpecialCellsRange != null)
							{
								if (result == null)
								{
									// The first hit is copied with Offset[0, Missing], because
									// blockSpecialCellsRange is released in finally. Later hits
									// are merged with Union, which returns a new range.
									result = blockSpecialCellsRange.Offset[0, Type.Missing];
								}
								else
								{
									result = obdelixExcelUtils.Application.Union(result, blockSpecialCellsRange);
								}
							}
						}
						catch
						{
						}
					}
					finally
					{
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(topLeft);
						topLeft = null;
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(blockSpecialCellsRange);
						blockSpecialCellsRange = null;
					}
				}
              }
              return result;
			}
			finally
			{
				// releasing events
				obdelixExcelUtils.Application.EnableEvents = true;
				if (workbook.Saved != saved)
					workbook.Saved = saved;

				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheet);
				worksheet = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(workbook);
				workbook = null;
			}
		}

      /// <summary>
      /// Null when the current selection is not a Range, for example a shape or a chart.
      /// </summary>
      public static Range  GetSelectionRange()
      {
		  return obdelixExcelUtils.Application.Selection as Range;
      }

      /// <summary>
      /// Looks up the sheet-level name _FilterDatabase, which Excel keeps for the AutoFilter range,
      /// and returns a copy of that range when it intersects the given range. With checkFilterMode
      /// true the lookup runs only when sheet.FilterMode equals filterMode; with it false
      /// FilterMode is not consulted. A missing name or any other error inside the lookup yields
      /// null.
      /// </summary>
      public static Range  GetFilterRange(Range range, bool checkFilterMode, bool filterMode)
      {
        const string FILTER_DATABASE_NAME = "_FilterDatabase";

        if (range == null)
          throw new ArgumentNullException("ARange");

        Range result = null;
        Worksheet sheet = null;
        Names names = null;
        Name name = null;
        Range rangeFilter = null;
        Range rangeIntersect = null;
        try
        {
          sheet = range.Worksheet;
          if (!checkFilterMode || (checkFilterMode && sheet.FilterMode == filterMode))
          {
            try {
               names = sheet.Names;
               name = names.Item(FILTER_DATABASE_NAME, System.Type.Missing, System.Type.Missing);
			   rangeFilter = name.RefersToRange;
			   if(rangeFilter != null)
			   {
                 rangeIntersect = obdelixExcelUtils.Application.Intersect(range, rangeFilter);
                 // Offset[0, Missing] gives a separate reference, so rangeFilter can be released
                 // in finally while the caller keeps the result.
                 if (rangeIntersect != null)
                   result = rangeFilter.Offset[0, Type.Missing];
	           }
             }
             catch {}
           }
           return result;
         }
         finally
         {
           ObroVik.AddIns.Common.adxUtils.ReleaseComObject(sheet); sheet = null;
           ObroVik.AddIns.Common.adxUtils.ReleaseComObject(names); names = null;
           ObroVik.AddIns.Common.adxUtils.ReleaseComObject(name); name = null;
           ObroVik.AddIns.Common.adxUtils.ReleaseComObject(rangeFilter); rangeFilter = null;
           ObroVik.AddIns.Common.adxUtils.ReleaseComObject(rangeIntersect); rangeIntersect = null;
         }
      }

	  /// <summary>
	  /// Grows a selection to the block of data it belongs to. Inside a table it returns the data
	  /// body, optionally united with the header row, or the table's first cell when that yields
	  /// nothing. Outside a table, a single cell expands to CurrentRegion, or to the sheet's
	  /// UsedRange when the sheet is protected. That block may then be moved to the filter range's
	  /// first row and have extra header rows cut. A multi-cell range outside a table is returned
	  /// as range.Cells without expansion.
	  /// </summary>
	  public static Range  ExpandRange(Range range, bool includeListObjectHeaderRow = false, bool excludeHeaderRow = true, bool excludeFilteredHeader = true)
	  {
		  Range result = null;
		  object list = null;
		  Range dataBodyRange = null;
		  Range unionRange = null;
		  Range headerRowRange = null;
		  Range usedDataRange = null;
		  Range cells = null;
		  Worksheet worksheet = null;
		  Range filterRange = null;
		  _Worksheet sheet = null;
		  Range sheetCells = null;
		  Range topLeftCell = null;
		  Range bottomRightCell = null;
		  Range resizedRange = null;
		  try
		  {
			  // GetListObject returns null when appVersion is below 11, so the table branch is
			  // skipped there.
			  list = GetListObject(range);
			  if (list != null)
			  {
				  if (includeListObjectHeaderRow)
				  {
					  dataBodyRange = obdelixListObjectUtils.Get_DataBodyRange(list);
					  headerRowRange = obdelixListObjectUtils.Get_HeaderRowRange(list);
					  if (headerRowRange != null)
					  {
						  if (dataBodyRange != null)
						  {
							  unionRange = obdelixExcelUtils.Application.Union(dataBodyRange, headerRowRange);
						  }
						  else
						  {
							  unionRange = headerRowRange.Offset[0, Type.Missing];
						  }
					  }
					  else unionRange = obdelixListObjectUtils.Get_DataBodyRange(list);
				  }
				  else
				  {
					  unionRange = obdelixListObjectUtils.Get_DataBodyRange(list);
				  }
				  // Neither body nor header was available, so the table's whole Range supplies its
				  // first cell as the result.
				  if (unionRange == null)
				  {
					  usedDataRange = obdelixListObjectUtils.Get_Range(list);
					  cells = usedDataRange.Cells;
					  result = cells[1, 1] as Range;
					  return result;
				  }
				  result = unionRange.Offset[0, Type.Missing];
				  return result;
			  }

			  if (IsSingleCellRange(range))
			  {
				  try
				  {
					  // A protected sheet gives UsedRange instead of CurrentRegion. Any error in
					  // either lookup falls back to a copy of the input cell.
					  if (IsProtected(range))
					  {
						  worksheet = range.Worksheet;
						  result = worksheet.UsedRange;
					  }
					  else
						  result = range.CurrentRegion;
				  }
				  catch
				  {
					  result = range.Offset[0, Type.Missing];
				  }

				  // When the block overlaps the sheet's AutoFilter range, whether or not a filter
				  // is active, it is moved to start at the filter range's first row. It keeps its
				  // own columns and its size. Example: a 10-row block starting at row 3, with the
				  // filter range starting at row 5, becomes rows 5 to 14.
				  if (excludeFilteredHeader)
				  {
					  filterRange = GetFilterRange(result, false, false);
					  if (filterRange != null)
					  {
						  sheet = result.Worksheet;
						  sheetCells = sheet.Cells;
						  topLeftCell = sheetCells[filterRange.Row, result.Column] as Range;
						  bottomRightCell = sheetCells[(RowsCount(result) + filterRange.Row - 1), (ColumnsCount(result) + result.Column - 1)] as Range;
						  result = sheet.Range[topLeftCell, bottomRightCell];
					  }
				  }

				  if (excludeHeaderRow)
				  {
					  // ListHeaderRows is Excel's estimate of the number of header rows in the
					  // block. Above 1, all but the last header row are cut: a 10-row block with 3
					  // header rows is resized to 8 rows and shifted down 2, keeping the third
					  // header row and all the data. A count of 0 or 1 leaves the block unchanged.
					  int headerRowsCount = result.ListHeaderRows;
					  if (headerRowsCount > 1)
					  {
						  resizedRange = result.Resize[RowsCount(result) - (headerRowsCount - 1), ColumnsCount(result)];
						  // The unshifted block is released before being replaced by the offset
						  // copy of resizedRange, which is itself released in finally.
						  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(result);
						  result = resizedRange.Offset[headerRowsCount - 1, 0];
					  }
				  }
				  return result;
			  }

			  // range.Cells is a separate reference to the same cells, so the caller can release
			  // it independently.
			  result = range.Cells;
			  return result;
		  }
		  finally
		  {
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(list);
			  list = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(dataBodyRange);
			  dataBodyRange = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(unionRange);
			  unionRange = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(headerRowRange);
			  headerRowRange = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(usedDataRange);
			  usedDataRange = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
			  cells = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheet);
			  worksheet = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(filterRange);
			  filterRange = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(sheet);
			  sheet = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(sheetCells);
			  sheetCells = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(topLeftCell);
			  topLeftCell = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(bottomRightCell);
			  bottomRightCell = null;
			  ObroVik.AddIns.Common.adxUtils.ReleaseComObject(resizedRange);
			  resizedRange = null;
		  }
	  }


		/// <summary>
		/// Picks the range a data tool works on. A single cell in a table gives the data body when
		/// the table has rows, otherwise that cell; a multi-cell range in a table gets null and
		/// falls back to a copy of itself. A single cell outside tables is trimmed by
		/// GetUsedDataRange, after ExpandRange unless the sheet is protected or final. Any other
		/// input, and any null result, becomes range.Offset[0, Missing].
		/// </summary>
		public static Range  AutoExpandRange_DataManager(Range range)
		{
			Range result = null;
			Range cells = null;
			object list = null;
			Worksheet worksheet = null;
			Range _range = null;
			bool isProtected;
			bool isFinal;
			try
			{
				if (HasListObject(range))
				{
					list = GetListObject(range);
					if (IsSingleCellRange(range))
					{
						if (obdelixListObjectUtils.GetListRowsCount(list) > 0)
						{
							result = obdelixListObjectUtils.Get_DataBodyRange(list);
						}
						else
						{
							cells = range.Cells;
							result = cells[1, 1] as Range;
						}
					}
					else result = null;
				}
				else if (IsSingleCellRange(range))
				{
					isProtected = false;
					isFinal = false;
					worksheet = range.Worksheet;
					if (worksheet != null)
					{
						isProtected = obdelixWorksheetUtils.IsProtected(worksheet);
						isFinal = obdelixWorksheetUtils.IsFinal(worksheet);
					}
					// A protected or final sheet skips ExpandRange, so no CurrentRegion lookup is
					// made there and the single cell is trimmed as it stands.
					if (isProtected || isFinal) 
					{
						result = GetUsedDataRange(range);
					}
					else 
					{
						_range = ExpandRange(range, false, true, true);
						result = GetUsedDataRange(_range);
					}
                }
                if (result == null)
				{
					result = range.Offset[0, Type.Missing];
				}

				return result;
			}
			finally
			{

				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(list);
				list = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
				cells = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheet);
				worksheet = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(_range);
                _range = null;
			}
		}

		/// <summary>
		/// Inside a table, returns the data body, or the range's first cell when the table has no
		/// rows, whatever the size of the range. Outside tables only the first area is used: it is
		/// expanded with ExpandRange and trimmed with GetUsedDataRange, and a copy of the area
		/// replaces a null result.
		/// </summary>
		public static Range  AutoExpandRange_SplitNames(Range range)
		{
			Range result = null;
			object list = null;
			Range cells = null;
			Range area = null;
			Areas areas = null;
			Range _range = null;
			try
			{
				if (HasListObject(range))
				{
					list = GetListObject(range);
					if (obdelixListObjectUtils.GetListRowsCount(list) > 0)
					{
						result = obdelixListObjectUtils.Get_DataBodyRange(list);
					}
					else
					{
						cells = range.Cells;
						result = cells[1, 1] as Range;
					}
                }
                else
                {
					areas = range.Areas;
					if (areas != null)
					{
						area = areas[1] as Range;
						_range = ExpandRange(area, false, true, true);

						result = GetUsedDataRange(_range);
						if (result == null)
						{
							result = area.Offset[0, Type.Missing];
						}
					}
				}				
				return result;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(list);
				list = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
				cells = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(area);
				area = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areas);
				areas = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(_range);
				_range = null;
			}
		}

      /// <summary>
      /// Same per-area sum of row counts as AllAreasRowsCount, but with no null check, so range
      /// must not be null.
      /// </summary>
      public static int CalculateRowsCount(Range range)
      {
		  int result = 0;
          Areas areas = null;
		try
		{
			areas = range.Areas;
			for (int i = 1; i <= areas.Count; i++)
			{
				Range area = null;
				try
				{
					area = areas[i];
					result += RowsCount(area);
				}
				finally
				{
					ObroVik.AddIns.Common.adxUtils.ReleaseComObject(area);
					area = null;
				}
			}
            return result;
		}
		finally
	      {
		ObroVik.AddIns.Common.adxUtils.ReleaseComObject( areas );
		areas = null;
	      }
      }

		// **********************************************
		// Range Address and refers
		// **********************************************
		public static string  CompileFullAddress(Worksheet worksheet, string localRangeAddress)
		{
			// Builds an external reference of the form '[Book]Sheet'!address. Every apostrophe in
			// the workbook and sheet names is doubled, because the whole prefix is quoted with
			// apostrophes. Example: book Q'1.xlsx, sheet Data and $A$1 give
			// '[Q''1.xlsx]Data'!$A$1. The local address is inserted unchanged.
			string result = string.Empty;
			Workbook workbook = null;
			try
			{
				workbook = worksheet.Parent as Workbook;
				StringBuilder sbBook = new StringBuilder(workbook.Name);
				sbBook.Replace("'", "''");
				StringBuilder sbSheetBook = new StringBuilder(worksheet.Name);
				sbSheetBook.Replace("'", "''");
				return string.Format("'[{0}]{1}'!{2}", sbBook.ToString(), sbSheetBook.ToString(), localRangeAddress);
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(workbook);
				workbook = null;
			}

		}

		// **********************************************
		// Whether range rows are outline
		// **********************************************
		public static bool  IsRowsOutlined(Range range)
		{
			// Returns true only when OutlineLevel of the rows comes back as DBNull, which Excel
			// gives when the rows carry different outline levels. Rows that all share one level,
			// grouped or not, give false.
			Range range_rows = null;
			try
			{
				range_rows = range.Rows as Range;
				return Convert.IsDBNull(range_rows.OutlineLevel);
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(range_rows);
				range_rows = null;
			}
		}

		// *********************************************************
		// Whether Excel has focus and user was editing sheet name
		// *********************************************************
		public static bool  IsEditingSheetName
		{
			get
			{
				IntPtr hFocus = ObroVik.AddIns.Windows.NativeMethods.GetFocus();
				// Compares the class name of the window that has keyboard focus with a fixed
				// class-name string. No focused window gives false.
				if ( hFocus != IntPtr.Zero && 
					ObroVik.AddIns.Windows.NativeMethods.GetClassName(hFocus) == "EXCEL=" )
					return true;
				else
					return false;
			}
		}

      // *********************************************************
      // Whether user was editing sheet. Version #1
      // *********************************************************
	  public static bool IsEditingCell
      {
        get {
            IntPtr hFocus = ObroVik.AddIns.Windows.NativeMethods.GetFocus();
            if (hFocus != IntPtr.Zero) {
                string sFocus = ObroVik.AddIns.Windows.NativeMethods.GetClassName(hFocus);
                // The same focus test against two other class names; either one matching gives
                // true.
                if (sFocus == "EXCEL6" || sFocus == "EXCEL<")
                    return true;
            }
            return false;
        }
      }

      // *********************************************************
      // Whether user was editing sheet. Version #2
      // *********************************************************
      public static bool  IsEditingCell2
      {
        get {
          // Probes edit mode by switching Interactive off and back on, and reads an exception from
          // that assignment as editing in progress. When Interactive is already false the probe is
          // skipped and false is returned. A probe that succeeds leaves Interactive true, as it
          // was.
          if (!obdelixExcelUtils.Application.excelApp.Interactive)
          {
            return false;
          }
          else
          {
            try
            {
              obdelixExcelUtils.Application.excelApp.Interactive = false;
              obdelixExcelUtils.Application.excelApp.Interactive = true;
            }
            catch (Exception)
            {
              return true;
            }
            return false;
          }
        }
      }

		// **********************************************
		// Whether range columns are outline
		// **********************************************
		public static bool  IsColumnsOutlined(Range range)
		{
			Range range_columns = null;
			try
			{
				range_columns = range.Columns as Range;
				// Same DBNull test as IsRowsOutlined, applied to the columns' outline levels.
				return Convert.IsDBNull(range_columns.OutlineLevel);
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(range_columns);
				range_columns = null;
			}
		}

		// **********************************************
		// Whether Range is Filtered
		// **********************************************
		public static bool  IsRangeFiltered(Range range)
		{
			// True when the range's table has a filter applied, or when the sheet is in filter
			// mode and its AutoFilter range overlaps the range. Both sources are checked and the
			// results OR-ed.
			bool bRes = false;
			bool listObjFilter = false;
			Range FilterRange = null;
			object list = null;
			try
			{
				list = GetListObject(range);
				if ( list != null )
					listObjFilter = obdelixListObjectUtils.IsFiltered(list);

				// checkFilterMode and filterMode both true: the AutoFilter range counts only while
				// the sheet's FilterMode is on.
				FilterRange = GetFilterRange(range, true, true);
				bRes = listObjFilter || ( FilterRange != null );
				return bRes;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(list);
				list = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(FilterRange);
				FilterRange = null;
			}
		}

      public static bool  IsSingleCellRange(Range range)
      {
        // True for exactly one area that is either 1×1 or merged as a whole, so a merged block
        // such as A1:C2 counts as one cell. Each count call fetches and releases its own COM
        // objects.
        return (RangeAreasCount(range) == 1 && ((ColumnsCount(range) == 1 && 
          RowsCount(range) == 1) || IsMergedCell(range)));
      }

		// ************************************************
		// Whether range belongs to UsedRange
		// ************************************************
		public static bool  IsPartOfUsedRange(Range range)
		{
			// True when the range overlaps the UsedRange that obdelixWorksheetUtils returns;
			// Intersect gives null when there is no overlap.
			bool result = false;
			Worksheet worksheet = null;
			Range usedRange = null;
			Range intersection = null;
			try
			{
				worksheet = range.Worksheet;
				usedRange = obdelixWorksheetUtils.UsedRange(worksheet);
				intersection = obdelixExcelUtils.Application.Intersect(range, usedRange);
				if (intersection != null)
					result = true;

				return result;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheet);
				worksheet = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(usedRange);
				usedRange = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(intersection);
				intersection = null;
			}
		}

		// ************************************************
		// Return the Range that belongs to UsedRange
		// ************************************************
		public static Range  GotoUsedRange(Range range)
		{
			// Clips the range to the sheet's used range. With no overlap, the used range's first
			// cell is returned instead.
			Worksheet worksheet = null;
			Range usedRange = null;
			Range intersection = null;
			Range items = null;
			try
			{
				worksheet = range.Worksheet;
				usedRange = obdelixWorksheetUtils.UsedRange(worksheet);
				intersection = obdelixExcelUtils.Application.Intersect(range, usedRange);
				if (intersection == null)
				{
					items = usedRange.Cells;
					intersection = items[1, 1];
				}
				return intersection;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheet);
				worksheet = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(usedRange);
				usedRange = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(items);
				items = null;
			}
		}

      // ************************************************
      // Whether the columns header is hidden
      // ************************************************
      public static bool  IsHiddenCellColumn(Range range)
      {
		  // Checks only the first column of the range: true when that column's Hidden is true. Any
		  // exception gives false.
		  Range header = null;
		  Range cols = null;
		try
		{
			cols = range.Columns;
			header = cols[1, Type.Missing] as Range;
			if (header != null)
				if ((bool)header.Hidden)
					return true;

			return false;
		}
		catch
		{
			return false;
		}
		finally
		{
			ObroVik.AddIns.Common.adxUtils.ReleaseComObject(header);
			header = null;
			ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cols);
			cols = null;
		}
			}

		public static bool  IsMergedCell(Range range)
		{
			object mergeChecker = null;
			try
			{
				mergeChecker = GetProperty(range, "MergeCells");
				// Reads MergeCells late-bound, and only a bool true counts. A range whose
				// MergeCells comes back as something other than a bool, as when just part of it is
				// merged, gives false.
				return mergeChecker != null && mergeChecker is bool && (bool)mergeChecker;
			}
			finally
			{
				// The property value is released only if it is a COM object.
				if (mergeChecker != null && mergeChecker.GetType().IsCOMObject)
					adxUtils.ReleaseComObject(mergeChecker);
				mergeChecker = null;
			}
		}

		#region fixed bugs 2015 implementation of the resave book
		/// <summary>
		/// Replaces formulas in the range by their current values, with the conversion chosen from
		/// the Excel version.
		/// </summary>
		public static void RangeValueToConst(Range range)
		{
			RangeValueToConst(range, ConstConversionType.cctNone);
		}

		public static void RangeValueToConst(Range range, ConstConversionType conversionType)
		{
			// cctNone resolves to cctAssignment, or to cctClipboard when appVersion is below 14.
			// Assignment writes each area's Value2 back onto itself. Clipboard copies each area
			// and pastes values over it, then clears CutCopyMode even after a failure.
			if (conversionType == ConstConversionType.cctNone)
			{
				conversionType = ConstConversionType.cctAssignment;
				if ((int)obdelixExcelUtils.Application.appVersion < 14)
					conversionType = ConstConversionType.cctClipboard;
			}
			Areas areas = null;
			try
			{
				switch (conversionType)
				{
					case ConstConversionType.cctAssignment:
						if (IsSingleCellRange(range))
						{
							Range cells = null;
							Range cell = null;
							try
							{
								cells = range.Cells;
								cell = cells[1, 1] as Range;
								// Writing Value2 back onto the cell keeps the value it shows but
								// drops any formula.
								cell.Value2 = cell.Value2;
							}
							finally
							{
								ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
								cells = null;
								ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cell);
								cell = null;
							}
							return;
						}
						areas = range.Areas;
						for (int i = 1; i <= areas.Count; i++)
						{
							Range area = null;
							try
							{
								area = areas[i] as Range;
								area.Value2 = area.Value2;
							}
							catch (System.Runtime.InteropServices.COMException)
							{
								// Only a COMException raised while writing an area back is
								// converted, to ERRNO_RangeValueArrayLimit; other exceptions pass
								// through unchanged.
								throw new EObdelixExcelUtilsException(
									"Setting Value property of Range class failed.\nThe source array of values contain large strings.",
									EObdelixExcelUtilsException.ERRNO_RangeValueArrayLimit);
							}
							finally
							{
								ObroVik.AddIns.Common.adxUtils.ReleaseComObject(area);
								area = null;
							}
						}
						return;
					case ConstConversionType.cctClipboard:
						try
						{
							areas = range.Areas as Areas;
							for (int i = 1; i <= areas.Count; i++)
							{
								Range area = null;
								try
								{
									area = areas[i] as Range;
									// Copy followed by PasteSpecial with xlPasteValues onto the
									// same area turns formulas into values through the clipboard,
									// replacing whatever the clipboard held before.
									area.Copy(Type.Missing);
									area.PasteSpecial(XlPasteType.xlPasteValues, XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
								}
								finally
								{
									ObroVik.AddIns.Common.adxUtils.ReleaseComObject(area);
									area = null;
								}
							}
						}
						finally
						{
							// CutCopyMode false removes the copy marquee and the pending copy,
							// even if a paste failed.
							obdelixExcelUtils.Application.CutCopyMode = false;
						}
						return;
				}
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areas);
				areas = null;
			}
		}
		#endregion fixed bugs 2015
		// *************************************************
		// Expand Range for Data Manager Add-In
		// *************************************************
		public static Range  AutoExpandRange_DR(Range range)
		{
			// Expands and trims first, for any size of range, and only then checks for a table. If
			// the trimmed result lies in a table, it is swapped for the table's data body, or for
			// its first cell when the table has no rows. A null trim falls back to a copy of the
			// input.
			Range result = null;
			Range _range = null;
			Range cells = null;
			object list = null;
			
			try
			{
				_range = ExpandRange(range, false, true, true);
				result = GetUsedDataRange(_range);
				if (result == null)
				{
					result = range.Offset[0, Type.Missing];
				}
				if (HasListObject(result))
				{
					list = GetListObject(result);
					if (obdelixListObjectUtils.GetListRowsCount(list) > 0)
					{
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(result);
						result = null;
						// The trimmed result is released before it is replaced, because the
						// finally block does not release result.
						result = obdelixListObjectUtils.Get_DataBodyRange(list);

					}
					else
					{
						cells = result.Cells;
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(result);
						result = null;
						result = cells[1, 1] as Range;
					}
				}
				return result;
			}
			finally
			{
                ObroVik.AddIns.Common.adxUtils.ReleaseComObject(_range);
                _range = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(list);
				list = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
				cells = null;
			}
		}

		// *************************************************
		// Expand Range for Find & Replace Add-In
		// *************************************************
		public static Range  AutoExpandRange_FindReplace(Range range)
		{
			// Chooses the search range and selects it. A single cell in a table gives the whole
			// table range, header included. A single cell elsewhere is expanded and trimmed. A
			// multi-cell range, inside a table or not, falls back to a copy of itself. RangeSelect
			// activates the sheet and swallows any selection error.
			Range result = null;
			Range _range = null;
			object list = null;

			try
			{
				if (HasListObject(range))
				{
					if (IsSingleCellRange(range))
					{
						list = range.GetType().InvokeMember(
                            "ListObject", System.Reflection.BindingFlags.GetProperty, null, range, null);
						if (list != null)
						{
							result = obdelixListObjectUtils.Get_Range(list);
						}
					}
				}
				else
				{
					if (IsSingleCellRange(range))
					{
						_range = ExpandRange(range, false, true, true);
						result = GetUsedDataRange(_range);
					}
				}

				if (result == null)
				{
					result = range.Offset[0, Type.Missing];
				}
				RangeSelect(result);
				return result;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(list);
				list = null;
                ObroVik.AddIns.Common.adxUtils.ReleaseComObject(_range);
                _range = null;
			}
		}

		// *************************************************
		// Expand Range for Column Assistant Add-In
		// *************************************************
		public static Range  AutoExpandRange_ColumnAssistant(Range range)
		{
			// In a table, returns the data body when the table has rows, otherwise the range's
			// first cell. Outside tables the range is expanded and trimmed, with a copy of the
			// input as fallback when that gives null.
			Range result = null;
			Range _range = null;
			Range cells = null;
			object list = null;
			try
			{
				if (HasListObject(range))
				{
					list = GetListObject(range);
					if (obdelixListObjectUtils.GetListRowsCount(list) > 0)
					{
						result = obdelixListObjectUtils.Get_DataBodyRange(list);
						return result;
					}
					else
					{
						cells = range.Cells;
						if (cells == null)
						{
							return result;
						}
						else
						{
							result = cells[1, 1] as Range;
							return result;
						}
					}
				}
				else
				{
					_range = ExpandRange(range, false, true, true);
					result = GetUsedDataRange(_range);
					if (result == null)
					{
						result = range.Offset[0, Type.Missing];
					}
				}

				return result;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(list);
				list = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
				cells = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(_range);
				_range = null;
			}
		}

		// **************************************************
		// Expand range for Rows Extractor Add-In
		// **************************************************
		public static Range  AutoExpandRange_RowsExtractor(Range range)
		{
			// Like the column assistant variant, except that a table with rows yields the whole
			// table range, header row included, rather than only the data body.
			Range result = null;
			Range cells = null;
			Range _range = null;
			object list = null;
			try
			{
				if (HasListObject(range))
				{
					list = GetListObject(range);
					if (obdelixListObjectUtils.GetListRowsCount(list) > 0)
					{
						result = obdelixListObjectUtils.Get_Range(list);
					}
					else
					{
						cells = range.Cells;
						result = cells[1, 1] as Range;
					}
				}
				else
				{
					_range = ExpandRange(range, false, true, true);
					result = GetUsedDataRange(_range);
					if (result == null)
					{
						result = range.Offset[0, Type.Missing];
					}

				}

				return result;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(list);
				list = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
				cells = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(_range);
				_range = null;
			}
		}


		// **************************************************
		// Expand to Entire columns used data range
		// **************************************************
		public static Range GetEntireColumnUsedDataRange(Range range) 
		{
			// Limits the range to the columns that hold data while keeping its full height: the
			// trimmed data block's entire columns are intersected with the range. Example: A1:F100
			// with data only in B3:D10 gives B1:D100.
			Range UsedRange = null;
			Range ResRange = null;
			Range Entire = null;

			try
			{
				UsedRange = GetUsedDataRange(range);
				Entire = UsedRange.EntireColumn;
				ResRange = obdelixExcelUtils.Application.Intersect(Entire, range);
			}
			finally 
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(UsedRange);
				UsedRange = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(Entire);
				Entire = null;
			}
			return ResRange;
		}
		/// <summary>
		/// Trims a range to the smallest rectangle holding its non-empty cells. A filtered range is
		/// only clipped to the sheet's used range. Otherwise Find with "*" over formulas locates
		/// the first and last used rows and columns, the last ones widened to the end of any merged
		/// area, and the rectangle is intersected with the range. A single cell or merged block is
		/// not searched. If nothing is left, or just one empty cell, range.Cells is returned.
		/// </summary>
		public static Range  GetUsedDataRange(Range range)
		{
			TExcelRangePos usedDataRange = new TExcelRangePos();
			Worksheet worksheet = null;
			Range worksheetDataRange = null;
			Range result = null;
			Range cell = null;
			Range usedRange = null;
			Range cells = null;
			Range topLeftCell = null;
			Range row = null;
			Range column = null;
			Range col = null;
			Range mergeTopLeft = null;
			Range mergeBottomRight = null;
			Range colMergeArea = null;
			Range colMergeCell = null;
			try
			{
				worksheet = range.Worksheet;
				if ( IsRangeFiltered(range) ) 
				{
					worksheetDataRange = obdelixWorksheetUtils.UsedRange(worksheet);
					try
					{
						result = obdelixExcelUtils.Application.Intersect(range, worksheetDataRange);
					}
					catch
					{
						result = range.Offset[0, Type.Missing];
					}
				}
				else
				{
					cells = range.Cells;
					topLeftCell = cells[1, 1] as Range;
					// The rectangle starts as the range's top-left cell, and each search below
					// moves a corner only when it finds something.
					usedDataRange.TopLeft.Row = range.Row;
					usedDataRange.TopLeft.Column = range.Column;
					usedDataRange.BottomRight.Row = usedDataRange.TopLeft.Row;
					usedDataRange.BottomRight.Column = usedDataRange.TopLeft.Column;
					int fillerColumn;
					if (!IsSingleCellRange(range) && !IsMergedCell(range))
					{
						// Find starts searching after the first cell of the range, so a non-empty
						// first cell would be reached last. The forward searches for the top-left
						// corner therefore run only when that cell is empty; otherwise the range's
						// own corner is kept.
						if (string.IsNullOrEmpty(get_FormulaR1C1(topLeftCell)))
						{
							// Searching by rows returns the first used cell in row order and gives
							// the top row; searching by columns gives the leftmost column.
							// Example: A1:E20 with data only in B3:D10 gives row 3 and column 2.
							row = range.Find("*", Type.Missing, XlFindLookIn.xlFormulas, Type.Missing, XlSearchOrder.xlByRows, XlSearchDirection.xlNext, true, Type.Missing, Type.Missing);
							if (row != null) usedDataRange.TopLeft.Row = row.Row;
							column = range.Find("*", Type.Missing, XlFindLookIn.xlFormulas, Type.Missing, XlSearchOrder.xlByColumns, XlSearchDirection.xlNext, true, Type.Missing, Type.Missing);
							if (column != null) usedDataRange.TopLeft.Column = column.Column;
						}

						// The backward search by rows wraps round to the last used cell in row
						// order. Its row, or the bottom row of its merge area, becomes the bottom
						// edge. In the example it finds D10, so row 10.
						cell = range.Find("*", Type.Missing, XlFindLookIn.xlFormulas, Type.Missing, XlSearchOrder.xlByRows, XlSearchDirection.xlPrevious, true, Type.Missing, Type.Missing);
						fillerColumn = 1;
						if (cell != null)
						{
							mergeTopLeft = cell.MergeArea;
							if (mergeTopLeft != null)
							{
								mergeBottomRight = mergeTopLeft.Cells[RowsCount(mergeTopLeft), ColumnsCount(mergeTopLeft)];
								usedDataRange.BottomRight.Row = mergeBottomRight.Row;
								// fillerColumn keeps the merge width of that cell for the case
								// where the column search finds nothing.
								fillerColumn = ColumnsCount(mergeTopLeft);
							}
							else
							{
								usedDataRange.BottomRight.Row = cell.Row;
							}
						}
						// The backward search by columns finds the rightmost used cell, D10 in the
						// example, so the right edge is column 4 and the block is B3:D10.
						col = range.Find("*", Type.Missing, XlFindLookIn.xlFormulas, Type.Missing, XlSearchOrder.xlByColumns, XlSearchDirection.xlPrevious, true, Type.Missing, Type.Missing);
						if (col != null)
						{
							colMergeArea = col.MergeArea;
							if (colMergeArea != null)
							{
								colMergeCell = colMergeArea.Cells[RowsCount(colMergeArea), ColumnsCount(colMergeArea)];
								usedDataRange.BottomRight.Column = colMergeCell.Column;
							}
							else
							{
								usedDataRange.BottomRight.Column = col.Column;
							}
						}
						else
						{
							// With no column hit, the width falls back to fillerColumn: the merge
							// width found above, or 1.
							usedDataRange.BottomRight.Column = usedDataRange.TopLeft.Column + fillerColumn - 1;
						}
					}
					usedRange = RangeByPos(worksheet, usedDataRange);
					try
					{
						// Intersecting with the original range keeps the rectangle inside it; an
						// error falls back to a copy of the range.
						result = obdelixExcelUtils.Application.Intersect(usedRange, range);
					}
					catch
					{
						result = range.Offset[0, Type.Missing];
					}
				}

				// A single cell whose Value is null means no data was found, and the whole range
				// is returned instead of that empty cell.
				if (result == null || result.Count == 1 && result.Value == null) 
				{
					// in case case when first and last cells are empty  (ExcelTemplates QA)
					return range.Cells;
				}
				else
					return result;
				
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(usedRange);
				usedRange = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cell);
				cell = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(col);
				col = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(row);
				row = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(column);
				column = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheetDataRange);
				worksheetDataRange = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(topLeftCell);
				topLeftCell = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheet);
				worksheet = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
				cells = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(mergeTopLeft);
				mergeTopLeft = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(colMergeArea);
				colMergeArea = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(mergeBottomRight);
				mergeBottomRight = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(colMergeCell);
				colMergeCell = null;
			}
		}

		// *********************************************
		// Get First\ Last cell of range areas
		// *********************************************
		public static Range GeAreasFirstColumnCell(Range range)
		{
			// Over all areas, keeps the top-left cell with the smallest column; a tie keeps the
			// earlier area. Unlike the last-cell helpers it uses each area's first cell, not its
			// first non-empty cell. The kept cell goes to the caller, and a replaced one is
			// released.
			Range result = null;
			Range find = null;

			// GetAreas releases each area after the callback returns, so the callback keeps only
			// cells taken from the area, never r itself.
			GetAreas(range, delegate(Range r, int i)
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(find);
				find = null;
				find = r.Cells[1, 1] as Range;
				if (find != null)
				{
					if (result == null)
					{
						result = find;
						find = null;
					}
					else if (find.Column < result.Column)
					{
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(result);
						result = null;
						result = find;
						find = null;
					}
				}
			});
			return result;
		}

		/// <summary>
		/// Over all areas, keeps the cell with the largest column among the last used cells found
		/// by a backward Find by columns. Areas with no used cell are skipped, and null means no
		/// area had data.
		/// </summary>
		public static Range GetAreasLastColumnCell(Range range)
		{
			Range result = null;
			Range find = null;

			GetAreas(range, delegate(Range r, int i)
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(find);
				find = null;
				find = r.Find("*", Type.Missing, XlFindLookIn.xlFormulas, Type.Missing, XlSearchOrder.xlByColumns, XlSearchDirection.xlPrevious, true, Type.Missing, Type.Missing);
				if (find != null)
				{
					if (result == null)
					{
						result = find;
						find = null;
					}
					else if (find.Column > result.Column)
					{
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(result);
						result = null;
						result = find;
						find = null;
					}
				}
			});
			return result;
		}

		/// <summary>
		/// Same as GeAreasFirstColumnCell, but keeps the area top-left cell with the smallest row.
		/// </summary>
		public static Range GetAreasFirstRowCell(Range range)
		{
			Range result = null;
			Range find = null;

			GetAreas(range, delegate(Range r, int i)
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(find);
				find = null;
				find = r.Cells[1, 1] as Range;
				if (find != null)
				{
					if (result == null)
					{
						result = find;
						find = null;
					}
					else if (find.Row < result.Row)
					{
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(result);
						result = null;
						result = find;
						find = null;
					}
				}
			});
			return result;
		}

		/// <summary>
		/// Same as GetAreasLastColumnCell, but searches backwards by rows and keeps the cell with
		/// the largest row.
		/// </summary>
		public static Range GetAreasLastRowCell(Range range)
		{
			Range result = null;
			Range find = null;

			GetAreas(range, delegate(Range r, int i)
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(find);
				find = null;
				find = r.Find("*", Type.Missing, XlFindLookIn.xlFormulas, Type.Missing, XlSearchOrder.xlByRows, XlSearchDirection.xlPrevious, true, Type.Missing, Type.Missing);
				if (find != null)
				{
					if (result == null)
					{
						result = find;
						find = null;
					}
					else if (find.Row > result.Row)
					{
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(result);
						result = null;
						result = find;
						find = null;
					}
				}
			});
			return result;
		}
		/// <summary>
		/// Multi-area form of GetUsedDataRange, with the same corner logic, but the corners come
		/// from the per-area helpers so that every area counts. The top-left comes from the areas'
		/// first cells, whether empty or not; the bottom-right comes from the last used cells,
		/// widened by their merge areas. The rectangle is then intersected with the range, so cells
		/// lying between areas are not added.
		/// </summary>
		public static Range GetAreasUsedDataRange(Range range)
		{
			TExcelRangePos usedDataRange = new TExcelRangePos();
			Worksheet worksheet = null;
			Range worksheetDataRange = null;
			Range result = null;
			Range cell = null;
			Range usedRange = null;
			Range cells = null;
			Range topLeftCell = null;
			Range row = null;
			Range column = null;
			Range col = null;
			Range mergeTopLeft = null;
			Range mergeBottomRight = null;
			Range colMergeArea = null;
			Range colMergeCell = null;
			try
			{
				worksheet = range.Worksheet;
				if (IsRangeFiltered(range))
				{
					worksheetDataRange = obdelixWorksheetUtils.UsedRange(worksheet);
					try
					{
						result = obdelixExcelUtils.Application.Intersect(range, worksheetDataRange);
					}
					catch
					{
						result = range.Offset[0, Type.Missing];
					}
				}
				else
				{
					cells = range.Cells;
					topLeftCell = cells[1, 1] as Range;
					usedDataRange.TopLeft.Row = range.Row;
					usedDataRange.TopLeft.Column = range.Column;
					usedDataRange.BottomRight.Row = usedDataRange.TopLeft.Row;
					usedDataRange.BottomRight.Column = usedDataRange.TopLeft.Column;
					int fillerColumn;
					if (!IsSingleCellRange(range) && !IsMergedCell(range))
					{
						row = GetAreasFirstRowCell(range);
						if (row != null) usedDataRange.TopLeft.Row = row.Row;
						column = GeAreasFirstColumnCell(range);
						if (column != null) usedDataRange.TopLeft.Column = column.Column;

						cell = GetAreasLastRowCell(range);
						fillerColumn = 1;
						if (cell != null)
						{
							mergeTopLeft = cell.MergeArea;
							if (mergeTopLeft != null)
							{
								mergeBottomRight = mergeTopLeft.Cells[RowsCount(mergeTopLeft), ColumnsCount(mergeTopLeft)];
								usedDataRange.BottomRight.Row = mergeBottomRight.Row;
								fillerColumn = ColumnsCount(mergeTopLeft);
								ObroVik.AddIns.Common.adxUtils.ReleaseComObject(mergeBottomRight);
							}
							else
							{
								usedDataRange.BottomRight.Row = cell.Row;
							}
						}
						col = GetAreasLastColumnCell(range);
						if (col != null)
						{
							colMergeArea = col.MergeArea;
							if (colMergeArea != null)
							{
								colMergeCell = colMergeArea.Cells[RowsCount(colMergeArea), ColumnsCount(colMergeArea)];
								usedDataRange.BottomRight.Column = colMergeCell.Column;
								ObroVik.AddIns.Common.adxUtils.ReleaseComObject(colMergeCell);
							}
							else
							{
								usedDataRange.BottomRight.Column = col.Column;
							}
						}
						else
						{
							usedDataRange.BottomRight.Column = usedDataRange.TopLeft.Column + fillerColumn - 1;
						}
					}
					usedRange = RangeByPos(worksheet, usedDataRange);
					try
					{
						result = obdelixExcelUtils.Application.Intersect(usedRange, range);
					}
					catch
					{
						result = range.Offset[0, Type.Missing];
					}
				}

				if (result == null || result.Count == 1 && result.Value == null)
				{
					// in case case when first and last cells are empty  (ExcelTemplates QA)
					return range.Cells;
				}
				else
					return result;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(usedRange);
				usedRange = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cell);
				cell = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(col);
				col = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(row);
				row = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(column);
				column = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheetDataRange);
				worksheetDataRange = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(topLeftCell);
				topLeftCell = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheet);
				worksheet = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
				cells = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(mergeTopLeft);
				mergeTopLeft = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(colMergeArea);
				colMergeArea = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(mergeBottomRight);
				mergeBottomRight = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(colMergeCell);
				colMergeCell = null;
			}
		}

		/// <summary>
		/// True when the visible cells of the range do not have the same address as the range
		/// itself, that is, some row or column inside it is hidden. If SpecialCells throws, for
		/// instance because every cell is hidden, the exception reaches the caller.
		/// </summary>
		public static bool  HasHiddenCells(Range range)
		{
			bool result = false;
			Range visibleRange = null;
			try
			{
				visibleRange = range.SpecialCells(XlCellType.xlCellTypeVisible, Type.Missing);
				if (SameRange(range, visibleRange))
					result = false; 
				else result = true;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(visibleRange);
				visibleRange = null;
			}
			return result;
		}

		// **************************************************
		// Whether the range has a ListObject (Table) object
		// **************************************************
		public static bool  HasListObject(Range range)
		{
			// True when GetListObject finds a table for the range. Null input, or appVersion below
			// 11, gives false.
			bool result = false;
			if (range == null)
				return false;

			object list = null;
			
			try
			{
				list = GetListObject(range);
				result = list != null;

				return result;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(list);
				list = null;
			}
		}

		/// <summary>
		/// True when the range's table has a non-null TableStyle, read late-bound. Without a table,
		/// or when appVersion is below 12, the property is not read and the result is false.
		/// </summary>
		public static bool  HasTableStyle(Range range)
		{
			bool bRes = false;
			object lo = null;
			object tableStyle = null;

			if (HasListObject(range) && (int)obdelixExcelUtils.Application.appVersion >= xlPasteValuesAndNumberFormats_EXCEL2002UP)
			{ 
				try
				{
					lo = range.GetType().InvokeMember("ListObject", System.Reflection.BindingFlags.GetProperty, null, range, null);
					tableStyle = lo.GetType().InvokeMember("TableStyle", System.Reflection.BindingFlags.GetProperty, null, lo, new object[] { });
					if (tableStyle != null) 
					{
						bRes = true;
					}

					return bRes;
				}
				finally
				{
					ObroVik.AddIns.Common.adxUtils.ReleaseComObject(lo);
					lo = null;
					ObroVik.AddIns.Common.adxUtils.ReleaseComObject(tableStyle);
					tableStyle = null;
				}
			}
			return false;
		}

		// *****************************************************
		// Clear borders around the range
		// *****************************************************
		public static void ClearBorders(Range range)
		{
			Borders borders = null;
			try
			{
				borders = range.Borders as Borders;
				// LineStyle set on the Borders collection applies to all of its border edges at
				// once.
				borders.LineStyle = XlLineStyle.xlLineStyleNone;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(borders);
				borders = null;
			}
		}

		// ********************************************************
		// Whether the range has merged cells
		// ********************************************************
		public static bool  ContainsMergedCells(Range range)
		{
			// First tests the top-left cell with IsMergedCell. If that cell is not merged and
			// appVersion is at least 10, it searches the range for any merged cell with a
			// format-only Find.
			bool result = false;
			object findFormat = null;
			Range cells = null;
			Range cell = null;
			Range find = null;

			try
			{
				cells = range.Cells;
				cell = cells[1, 1] as Range;
				result = IsMergedCell(cell);
				if (!result)
				{ //CheckIfHasMergeCellsInRange 
					if ((int)obdelixExcelUtils.Application.appVersion >= 10)
					{ 
						findFormat = obdelixExcelUtils.Application.excelApp.GetType().InvokeMember(
                            "FindFormat", BindingFlags.GetProperty, null, obdelixExcelUtils.Application.excelApp, null);
						// FindFormat is application-wide search state, so it is cleared before
						// MergeCells is set and cleared again after the search. Otherwise these
						// criteria would remain for later searches that use formats.
						findFormat.GetType().InvokeMember("Clear", BindingFlags.InvokeMethod, null, findFormat, null);
						findFormat.GetType().InvokeMember("MergeCells", BindingFlags.SetProperty, null, findFormat, new object[] { true });

						// Find with an empty search string, LookAt xlPart and SearchFormat true as
						// the last argument matches any cell that has the FindFormat attributes,
						// whatever its content.
						find = range.GetType().InvokeMember("Find", BindingFlags.InvokeMethod, null, range, new object[] {"",Type.Missing ,
								XlFindLookIn.xlFormulas, XlLookAt.xlPart, XlSearchOrder.xlByRows, XlSearchDirection.xlNext, false, Type.Missing, true }) as Range;
						result = find != null;
						findFormat.GetType().InvokeMember("Clear", BindingFlags.InvokeMethod, null, findFormat, null);
					}
				}
				return result;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cell);
				cell = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(findFormat);
				findFormat = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cells);
				cells = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(find);
				find = null;
			}

		}

		// ************************************************
		// Whether the range has formula
		// ************************************************
		public static bool  HasFormulaCells(Range range)
		{
			bool result = false;
			Range find = null;
			try
			{
				// Finds the first cell whose formula text contains "=", searching case-sensitively
				// and matching part of the cell, so any formula cell is found.
				find = range.Find("=*", Type.Missing, XlFindLookIn.xlFormulas, XlLookAt.xlPart, XlSearchOrder.xlByRows, XlSearchDirection.xlNext, true, Type.Missing, Type.Missing);
				if (find != null) result = true;

				return result;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(find);
				find = null;
			}
		}

		// *************************************************
		// Whether the range has query table
		// *************************************************
		public static bool  HasQueryTable(Range range)
		{
			bool result = false;
			QueryTable query = null;
			try
			{
				// Range.QueryTable raises an error when the range is not part of a query table, so
				// any exception is read as no query table.
				query = (QueryTable)range.QueryTable;
				result = query != null;
			}
			catch
			{
				result = false;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(query);
				query = null;
			}
			return result;
		}

		// **************************************************
		// Whether the range has pivot table
		// **************************************************
		public static bool  HasPivotTable(Range range)
		{
			// Walks the sheet's pivot tables and returns true on the first whose TableRange2, the
			// whole pivot including page fields, overlaps the range. The inner finally still
			// releases that pivot's objects. Any error, including a failure to list the pivot
			// tables, gives false.
			bool result = false;
			_Worksheet worksheet = null;
			PivotTables pivotTables = null;
			try
			{
				worksheet = (_Worksheet)range.Worksheet;
				if (worksheet == null)
					return result;
				pivotTables = worksheet.PivotTables(Type.Missing);
				if (pivotTables == null)
					return result;
				for( int i = 1; i <= pivotTables.Count; ++i) 
				{
					PivotTable currentPivot = null;
					Range pivotTableRange = null;
					Range intersection = null;
					try
					{
						currentPivot = (PivotTable)pivotTables.Item(i);
						if (currentPivot != null)
						{
							pivotTableRange = (Range)currentPivot.TableRange2;
							intersection = obdelixExcelUtils.Application.Intersect(pivotTableRange, range);
							if (intersection != null)
							{
								return true;
							}
						}
					}
					finally
					{
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(currentPivot);
						currentPivot = null;
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(pivotTableRange);
						pivotTableRange = null;
						ObroVik.AddIns.Common.adxUtils.ReleaseComObject(intersection);
						intersection = null;
					}
				}
				return result;
			}
			catch
			{
				result = false;
				return result;
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheet);
				worksheet = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(pivotTables);
				pivotTables = null;
			}
		}

      /// <summary>
      /// Throws ERRNO_RangeResizeWorksheetRowsCountExceeded when newRowsCount rows, starting at the
      /// range's first row, would run past the sheet's row count. Example: first row 10 and
      /// newRowsCount 5 need rows 10 to 14, which fit on any sheet with at least 14 rows.
      /// </summary>
      public static void CheckRangeResize(Range range, int newRowsCount)
      {
        _Worksheet worksheet = null;
        Range rows = null;
        try
        {
          worksheet = (_Worksheet)range.Worksheet;
          rows = worksheet.Rows;

          if (range.Row + newRowsCount - 1 > rows.Count)  // check for know limit
            throw new EObdelixExcelUtilsException("There is not enough space to insert new rows into the worksheet.", EObdelixExcelUtilsException.ERRNO_RangeResizeWorksheetRowsCountExceeded);
        }
        finally
        {
          ObroVik.AddIns.Common.adxUtils.ReleaseComObject( rows ); rows = null;
          ObroVik.AddIns.Common.adxUtils.ReleaseComObject( worksheet ); worksheet = null;
        }
      }

	  public static Range RangeOffset(Range range, int rowOffset, int columnOffset)
	  {
			try
			{
				// Offset raises a COMException when the target falls outside the sheet. That case
				// becomes ERRNO_RangeOffsetFailed, while other exceptions pass through.
				return range.Offset[rowOffset, columnOffset];
			}
			catch (System.Runtime.InteropServices.COMException )
			{
				throw new EObdelixExcelUtilsException("There is not enough space to move the data within the worksheet.", EObdelixExcelUtilsException.ERRNO_RangeOffsetFailed);
			}
	  }

      /// <summary>
      /// Drops excludeTop rows from the top and excludeLeft columns from the left. The range is
      /// shrunk by those counts and then shifted down and right by them, so its bottom-right corner
      /// stays where it was. Example: a 10×5 range with excludeTop 2 and excludeLeft 1 is resized
      /// to 8×4 and offset by (2,1). A count of zero leaves that dimension alone by passing
      /// Type.Missing.
      /// </summary>
      internal static Range RangeLeftTopCut(Range range, int excludeLeft, int excludeTop)
      {
        int r = 0;
        int c = 0;

        Range rows = null;
        Range columns = null;
        Range resize = null;
        Range excludingRange = null;

        try
        {
          if (excludeTop != 0)
          {
			rows = range.Rows;
            if (rows != null)
            {
              r = (int)rows.Count - excludeTop;
              if (rows.Count <= excludeTop)
                r = rows.Count - 1; // in XL R0 is invalid
            }

          }

          if (excludeLeft != 0)
          {
			columns = range.Columns;
            if (columns != null)
            {
              c = (int)columns.Count - excludeLeft;
              if (columns.Count <= excludeLeft)
                c = columns.Count - 1; // in XL C0 is invalid
            }

          }

		  resize = range.Resize[(r != 0) ? r : System.Type.Missing, (c != 0) ? c : System.Type.Missing];
          if (resize != null)
            excludingRange = resize.Offset[(excludeTop != 0) ? excludeTop : System.Type.Missing, (excludeLeft != 0) ? excludeLeft : System.Type.Missing];
        }
        finally
        {
          ObroVik.AddIns.Common.adxUtils.ReleaseComObject(rows);
          rows = null;
          ObroVik.AddIns.Common.adxUtils.ReleaseComObject(columns);
          columns = null;
          ObroVik.AddIns.Common.adxUtils.ReleaseComObject(resize);
          resize = null;
        }
		return excludingRange;
      }

      /// <summary>
      /// Reads ListObject late-bound only when appVersion is 11 or higher; otherwise, and for null
      /// input, returns null. A returned object must be released by the caller.
      /// </summary>
      public static object GetListObject(Range range)
      {
		if (range == null)
		  return null;

		if ((int)obdelixExcelUtils.Application.appVersion >= 11)
		{
			return GetProperty(range, "ListObject");
		}
      else 
        return null;
      }

      public static void RangeSelect(Range range)
      {
        RangeSelect(range, false);
      }

      /// <summary>
      /// Range.Select works only on the active sheet, so the worksheet, and first its workbook when
      /// asked, is activated before Select is invoked late-bound. Every exception is swallowed, so
      /// a failed selection is silent.
      /// </summary>
      public  static void RangeSelect(Range range, bool workbookActivate)
      {
        _Worksheet worksheet = null;
        Workbook workbook = null;

        try
        {
          worksheet = range.Worksheet;
          if(workbookActivate)
	      {
			workbook = worksheet.Parent as Workbook;
			if (workbook != null)
			{
				obdelixWorksheetUtils.Activate(workbook);
			}
          }
          obdelixWorksheetUtils.Activate(worksheet);
		  InvokeMethod(range, "Select");
        }
        catch ( System.Exception )
        {}
        finally 
        {
          ObroVik.AddIns.Common.adxUtils.ReleaseComObject( worksheet );
          worksheet = null;
          ObroVik.AddIns.Common.adxUtils.ReleaseComObject( workbook );
          workbook = null;
        }
      }

      /// <summary>
      /// These address helpers read Address late-bound with all five arguments supplied, so the
      /// result follows the style requested rather than the application's. AddressLocal uses the
      /// typed AddressLocal instead, which returns the user's locale notation.
      /// </summary>
      public static string  Address(Range Arange, bool rowAbsolute, bool columnAbsolute, XlReferenceStyle referenceStyle, bool external, object relativeTo)
      {
		  return (string)GetProperty(Arange, "Address", new object[] { rowAbsolute, columnAbsolute, referenceStyle, external, relativeTo });
      }

      public static string  AddressR1C1(Range range, bool rowAbsolute, bool columnAbsolute, bool external, object relativeTo)
      {
		return (string)GetProperty(range, "Address", new object[] { rowAbsolute, columnAbsolute, XlReferenceStyle.xlR1C1, external, relativeTo });
      }
      public static string  AddressA1(Range range, bool rowAbsolute, bool columnAbsolute, bool external, object relativeTo)
      {
		return (string)GetProperty(range, "Address", new object[] { rowAbsolute, columnAbsolute, XlReferenceStyle.xlA1, external, relativeTo });
      }
      public static string  AddressLocal(Range range, bool rowAbsolute, bool columnAbsolute, XlReferenceStyle referenceStyle, bool external, object relativeTo)
      {
        return range.get_AddressLocal(rowAbsolute, columnAbsolute, referenceStyle, external, relativeTo);
      }

	  /// <summary>
	  /// The formula accessors go through GetProperty and SetProperty, so each call is made with
	  /// EnUsCulture rather than the thread culture.
	  /// </summary>
	  public static string get_FormulaA1(Range range)
	  {
		return (string)GetProperty(range, "Formula");

	  }
	  public static void set_FormulaA1(Range range, string formulaA1)
	  {
		SetProperty(range, "Formula", formulaA1);
	  }
	  
	  public static string get_FormulaR1C1(Range range)
      {
		return (string)GetProperty(range, "FormulaR1C1");
	  }
	  public static void set_FormulaR1C1(Range range, string formulaR1C1)
      {
		SetProperty(range, "FormulaR1C1", formulaR1C1);
	  }

	  /// <summary>
	  /// Swaps every apostrophe and then every hyphen in the range's text for the replacement
	  /// characters held in the constants. A single cell is edited in memory and written back only
	  /// when its Value is a string. Larger ranges use Range.Replace, matching part of a cell, with
	  /// DisplayAlerts switched off and then set back to its earlier value.
	  /// </summary>
	  public static void ReplaceHyphenAndApostrophe(Range range)
      {
        Range rows = null;
        Range cell = null;

        try
		{
			if (IsSingleCellRange(range))
			{
				rows = range.Cells;
				cell = rows[1, 1] as Range;
				if (cell.Value is string)
				{
					StringBuilder value = new StringBuilder(cell.Value as string);
					value.Replace(APOSTROPHE_SEARCH_CHAR, APOSTROPHE_REPLACEMENT_CHAR);
					value.Replace(HYPHEN_SEARCH_CHAR, HYPHEN_REPLACEMENT_CHAR);
					cell.Value = value.ToString();
				}
			}
			else
			{
				bool displayAlerts = (bool)obdelixExcelUtils.Application.DisplayAlerts;
				obdelixExcelUtils.Application.DisplayAlerts = false;
				range.Replace(APOSTROPHE_SEARCH_STRING, APOSTROPHE_REPLACEMENT_STRING, XlLookAt.xlPart, XlSearchOrder.xlByRows, true, Type.Missing, Type.Missing, Type.Missing);
				range.Replace(HYPHEN_SEARCH_STRING, HYPHEN_REPLACEMENT_STRING, XlLookAt.xlPart, XlSearchOrder.xlByRows, true, Type.Missing, Type.Missing, Type.Missing);
				if (obdelixExcelUtils.Application.DisplayAlerts != displayAlerts)
					obdelixExcelUtils.Application.DisplayAlerts = displayAlerts;
			}
        }
        finally {
          ObroVik.AddIns.Common.adxUtils.ReleaseComObject( rows );
          rows = null;
          ObroVik.AddIns.Common.adxUtils.ReleaseComObject( cell );
          cell = null;
        }
      }

      /// <summary>
      /// True when the referenced range's bottom-right corner lies inside the grid of the formula
      /// range's worksheet, measured through that sheet's Rows. Its last row must not exceed the
      /// sheet's row count, and its last column must not exceed the sheet's column count.
      /// </summary>
      public static bool CanReferToRangeInFormula(Range formulaRange, Range referencedRange)
      {
        _Worksheet worksheet = null;
        Range rows = null;
        try
        {
          worksheet = (_Worksheet)formulaRange.Worksheet;
          rows = worksheet.Rows;
          TExcelRangePos rangeFormulaPos = obdelixRangeUtils.GetRangePos(rows);
          TExcelRangePos rangeReferencedPos = obdelixRangeUtils.GetRangePos(referencedRange);
          return rangeReferencedPos.BottomRight.Row <= rangeFormulaPos.BottomRight.Row &&
			  !(rangeReferencedPos.BottomRight.Column > rangeFormulaPos.BottomRight.Column);
        }
        finally
        {
          ObroVik.AddIns.Common.adxUtils.ReleaseComObject( worksheet );
          worksheet = null;
          ObroVik.AddIns.Common.adxUtils.ReleaseComObject( rows );
          rows = null;
        }
      }


		// ***********************************************
		// Calling Range methods with params (Setting Value)
		// ***********************************************

		public static void SetProperty(this Range range, string propertyName, object[] args) {
			// Late-bound property set with EnUsCulture as the binding culture; the single-value
			// overload below wraps its value in a one-element array.
			range.GetType().InvokeMember(propertyName, BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance,
				null, range, args, obdelixExcelUtils.EnUsCulture);
		}

		public static void SetProperty(this Range range, string propertyName, object arg0) {
			SetProperty(range, propertyName, new[] { arg0 });
		}

		/// <summary>
		/// Late-bound property read; args null reads the property without arguments. Like the other
		/// helpers here it is an extension method on Range.
		/// </summary>
		public static object GetProperty(this Range range, string propertyName, object[] args = null) {
			return range.GetType().InvokeMember(propertyName,
				BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.Instance, null, range, args, obdelixExcelUtils.EnUsCulture);
		}

		public static object InvokeMethod(this Range range, string methodName, object[] args = null) {
			return range.GetType().InvokeMember(methodName,
				BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, range, args, obdelixExcelUtils.EnUsCulture);
		}

		// ****************************************
		// Localized R1C1 row and column letters
		// ****************************************
		static private string xlLocaleR = string.Empty;
		/// <summary>
		/// Row and column letters of R1C1 notation as Excel writes them in the user's language.
		/// Both start empty and are filled once by UpdateParam; R1C1 and ParseExcelAddress rely on
		/// them.
		/// </summary>
		static private string xlLocaleC = string.Empty;

		/// <summary>
		/// Converts A1 to absolute R1C1 and takes the first and third characters as the row and
		/// column letters: with the result R1C1 these are R and C. It runs only while either letter
		/// is unset, so later calls change nothing. A null application is ignored.
		/// </summary>
		public static void  UpdateParam(_Application excelApp)
		{
			string sRC1 = null;
			if (excelApp != null)
			{
				if (xlLocaleC == string.Empty || xlLocaleR == string.Empty)
				{
					sRC1 = excelApp.ConvertFormula("A1", XlReferenceStyle.xlA1, XlReferenceStyle.xlR1C1, XlReferenceType.xlAbsolute, Type.Missing);
					xlLocaleR = sRC1.Substring(0, 1); // get first char
					xlLocaleC = sRC1.Substring(2, 1);
				}
			}
		}

		/// <summary>
		/// Builds an absolute A1 address from 1-based numbers, with at most two column letters.
		/// Example: column 28 gives (27 / 26) - 1 = 0, so letter A, then 27 % 26 = 1, so letter B;
		/// with row 5 the result is $AB$5. Column 26 stays a single Z.
		/// </summary>
		public static string  A1(int row, int column)
		{
			string columnChars = string.Empty;
			if (column > 26)
			{
				columnChars = ((char)(65 + (column - 1) / 26 - 1)).ToString();
			}
			return "$" + columnChars + ((char)(65 + (column - 1) % 26)) + "$" + System.Convert.ToString(row);
		}

		/// <summary>
		/// Joins the localized letters and the numbers, for example R5C3 when the letters are R and
		/// C. UpdateParam must have run first.
		/// </summary>
		public static string  R1C1(int row, int column)
		{
			return xlLocaleR + System.Convert.ToString(row) + xlLocaleC + System.Convert.ToString(column);
		}

		/// <summary>
		/// Reads the row and column numbers out of a single-cell address. An A1 address is first
		/// converted to absolute R1C1; the row digits lie between the row letter and the column
		/// letter, and the column digits run to the end. Example: R5C3 gives rowInt 0 and cInt 2,
		/// so row is the substring "5" and column "3". UpdateParam must have set the letters.
		/// </summary>
		public static void  ParseExcelAddress(_Application excelApp, string address, XlReferenceStyle refStyle, ref int row, ref int column)
		{
			string sRef = address;
			if (refStyle == XlReferenceStyle.xlA1)
			{
				sRef = excelApp.ConvertFormula(address, XlReferenceStyle.xlA1, XlReferenceStyle.xlR1C1, true, Type.Missing) as string;
			}
			// IndexOf takes the first occurrence of each letter, so the address must be a bare
			// cell reference with nothing before it.
			int rInt = sRef.IndexOf(xlLocaleR);
			int cInt = sRef.IndexOf(xlLocaleC);
			row = Convert.ToInt32(sRef.Substring(rInt + 1, cInt - rInt - 1));
			column = Convert.ToInt32(sRef.Substring(cInt + 1, sRef.Length - cInt - 1));
		}

      #region IsFinal Members

      public static bool  IsFinal(Range range)
      {
			return IsFinal(range, false, null, null);
      }

		/// <summary>
		/// Whether the sheet is final is decided by obdelixWorksheetUtils for the range's
		/// worksheet, with showMessage, windowCaption and messageIcon passed through. Any exception
		/// gives false.
		/// </summary>
		public static bool IsFinal(Range range, bool showMessage, string windowCaption, System.Drawing.Icon messageIcon)
		{
			Worksheet worksheet = null;
			try
			{
				worksheet = range.Worksheet;
				if (worksheet != null)
					return obdelixWorksheetUtils.IsFinal(worksheet, showMessage, windowCaption, messageIcon);
				else
					return false;
			}
			catch (System.Exception)
			{ }
			finally
			{
                ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheet);
                worksheet = null;
			}
			return false;
		}

      #endregion


      #region IsProtected Members
            
		public static bool  IsProtected(Range range)
		{
			return IsProtected(range, false, null, null);
		}
        
		/// <summary>
		/// Same pattern as IsFinal: obdelixWorksheetUtils decides for the range's worksheet, and
		/// any exception gives false.
		/// </summary>
		public static bool  IsProtected(Range range, bool showMessage, string windowCaption, System.Drawing.Icon messageIcon)
		{
			Worksheet worksheet = null;
			try
			{
				worksheet = range.Worksheet;
				if (worksheet != null)
					return obdelixWorksheetUtils.IsProtected(worksheet, showMessage, windowCaption, messageIcon);
				else
					return false;
			}
			catch (System.Exception)
			{ }
			finally
			{
                ObroVik.AddIns.Common.adxUtils.ReleaseComObject(worksheet);
                worksheet = null;
			}
			return false;
		} 

      #endregion

      #region IsIntersected Members

      /// <summary>
      /// Overlap test on each range's first-area row and column spans, treated as half-open
      /// intervals [start, start + count). Example: B2:C4 (row 2, column 2, 3×2) and C4 (row 4,
      /// column 3, 1×1) give 4 &lt; 5, 2 &lt; 5, 3 &lt; 4 and 2 &lt; 4, so true; C5 instead would
      /// fail 5 &lt; 5. A null range leaves the result false, since GetMetric then skips the
      /// callback. The sheets are not compared.
      /// </summary>
      public static bool  IsIntersected(Range range1, Range range2)
      {
        bool result = false;
        GetMetric(range1, (row1, col1, rowCount1, colCount1) =>
        {
          GetMetric(range2, (row2, col2, rowCount2, colCount2) =>
          {
			result = (row2 < row1 + rowCount1) && (row1 < row2 + rowCount2) && (col2 < col1 + colCount1) && (col1 < col2 + colCount2);
			return;
          });
        });
        return result;
      }

      /// <summary>
      /// Calls callback with the range's row, column, row count and column count, then releases the
      /// rows and columns objects. For a null range the callback never runs.
      /// </summary>
      public static void GetMetric(Range range, Action<int, int, int, int> callback)
      {
        if (range != null)
        {
          Range cols = range.Columns;
          Range rows = range.Rows;
          try
          {
            cols = range.Columns;
            rows = range.Rows;
            callback(range.Row, range.Column, rows.Count, cols.Count);
          }
          finally
          {
            ObroVik.AddIns.Common.adxUtils.ReleaseComObject(rows); rows = null;
            ObroVik.AddIns.Common.adxUtils.ReleaseComObject(cols); cols = null;
          }
        }
      }

      #endregion

      /// <summary>
      /// Calls action for each area with its 1-based index and releases each area right after the
      /// call, so the action must not keep the area itself. Nothing happens when range or action is
      /// null.
      /// </summary>
      internal static void GetAreas(Range range, Action<Range, int> action)
      {
        if (range != null && action != null)
        {
          Areas areas = null;
          try
          {
            areas = range.Areas;
            for (int i = 1; i <= areas.Count; i++)
            {
              Range item = null;
              try
              {
                item = (Range)areas[i];
                action(item, i);
              }
              finally
              {
                ObroVik.AddIns.Common.adxUtils.ReleaseComObject(item);
                item = null;
              }
            }
          }
          finally
          {
            ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areas);
            areas = null;
          }
        }
      }


		// ********************************************************
		// Insert columns in a worksheet
		// ********************************************************
		public static void  InsertColumns(Range range, int count)
		{
			// Inserts count columns just right of the range's first column. Inside a table it adds
			// ListColumns. Elsewhere it inserts entire sheet columns, shifting cells right and
			// taking formats from the left.
			Areas areas = null;
			Range area = null;
			Range areaCols = null;
			Range areaCel1Col = null;
			Range areaCel1Col2 = null;
			Range areaCel1Col3 = null;
			ListObject listObject = null;
			Range dataBodyRange = null;
			ListColumns listColumns = null;

			try
			{
				if (HasListObject( range ))
				{
					listObject = GetListObject(range) as ListObject;
					dataBodyRange = listObject.DataBodyRange;
					listColumns = listObject.ListColumns;
					int index = 1;
					// index is the table column position after the range's column. A table body
					// starting at column C (3) with the range at D (4) gives 4 - 3 + 2 = 3, the
					// slot after the table's second column. A position past the last column
					// becomes -1, meaning append at the end.
					index = range.Column - dataBodyRange.Column + 2;
					if (index > listColumns.Count)
						index = -1;
					// Every Add uses the same index, so each new column pushes the previous one
					// right and the count columns end up side by side.
					for (int i = 0; i < count; i++)
					{
						ListColumn col = null;
						try
						{
							if (index == -1)
							{
								col = (ListColumn)listColumns.Add(System.Type.Missing);
							}
							else
							{
								col = (ListColumn)listColumns.Add(index);
							}
						}
						finally
						{
							ObroVik.AddIns.Common.adxUtils.ReleaseComObject( col );
							col = null;
						}
					}
				}
				else
				{
					areas = range.Areas;
					area = (Range)areas[1];
					areaCols = area.Columns;
					// The first column of the first area, moved one column right and widened to
					// the entire sheet column: the new columns go in front of it, which is just
					// after the range's first column.
					areaCel1Col = areaCols[1, Type.Missing] as Range;
					areaCel1Col2 = areaCel1Col.Offset[0, 1];
					areaCel1Col3 = areaCel1Col2.EntireColumn;
					obdelixExcelUtils.Application.CutCopyMode = System.Convert.ToBoolean(false);
					for (int i = 0; i < count; i++)
					{
						Range temp = null;
						try
						{
							temp = areaCel1Col3.Insert(XlInsertShiftDirection.xlShiftToRight, XlInsertFormatOrigin.xlFormatFromLeftOrAbove) as Range;
                          
						}   
						finally
						{
							ObroVik.AddIns.Common.adxUtils.ReleaseComObject(temp);
							temp = null;
						}
					}
				}
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areas);
				areas = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(area);
				area = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areaCols);
				areaCols = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areaCel1Col);
				areaCel1Col = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areaCel1Col2);
				areaCel1Col2 = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areaCel1Col3);
				areaCel1Col3 = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(listObject);
				listObject = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(dataBodyRange);
				dataBodyRange = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(listColumns);
				listColumns = null;
			}
		}

		// *************************************************************
		// Insert rows in Worksheet
		// *************************************************************
		public static void  InsertRows(Range range, int count)
		{
			// Inserts count - 1 rows after the range's row, so a count of 1 or less does nothing.
			// Inside a table it adds ListRows, or appends them when that position is past the last
			// row. Elsewhere it inserts entire sheet rows, taking formats from above.
			if (count <= 1) return;

			Range area = null;
			Range areaCel1Row = null;
			Range areaCel1Row2 = null;
			ListObject list = null;
			Range dataBodyRange = null;
			ListRows listRows = null;
			try
			{
				// The range is resized to two columns with its rows kept; only its row span
				// matters below.
				area = range.Resize[System.Type.Missing, 2];

				if (HasListObject(range))
				{
					list = GetListObject(range) as ListObject;
					dataBodyRange = list.DataBodyRange;
					listRows = list.ListRows;
					int index = 1;
					// index counts table rows from 1. A body starting at row 4 with the range at
					// row 6 gives 6 - 4 + 2 = 4, the slot right after the range's row.
					index = range.Row - dataBodyRange.Row + 2;
					if (index > listRows.Count)
						index = -1;
					for (int i = 0; i < count - 1; i++)
					{
						ListRow listRow = null;
						try
						{
							if (index == -1)
							{
								listRow = (ListRow)listRows.Add(System.Type.Missing);
							}
							else
							{
								listRow = (ListRow)listRows.Add(index);
							}
						}
						finally
						{
							ObroVik.AddIns.Common.adxUtils.ReleaseComObject(listRow);
							listRow = null;
						}
					}

				}
				else
				{
					// Shifting down one row and taking EntireRow gives the rows just below the
					// range's rows; for a one-row range at row 5 that is row 6. Each Insert then
					// adds rows in front of that row reference, shifting cells down.
					areaCel1Row = area.Offset[1, 0];
					areaCel1Row2 = areaCel1Row.EntireRow;
					obdelixExcelUtils.Application.CutCopyMode = System.Convert.ToBoolean(false);
					for (int i = 0; i < count - 1; i++)
					{
						Range temp = null;
						try
						{
							temp = areaCel1Row2.Insert(XlInsertShiftDirection.xlShiftDown, XlInsertFormatOrigin.xlFormatFromLeftOrAbove) as Range;
                            
						}
						finally
						{
							ObroVik.AddIns.Common.adxUtils.ReleaseComObject(temp);
							temp = null;
						}
					}
				}
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(area); area = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areaCel1Row);
				areaCel1Row = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(areaCel1Row2);
				areaCel1Row2 = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(list);
				list = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(dataBodyRange);
				dataBodyRange = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(listRows);
				listRows = null;
			}
		}


		// ***************************************** 
		// Whether the range has header cell
		// ***************************************** 
		public static bool  HasHeader(Range range)
		{
			// Same test with checkHeaderAbove true.
			return HasHeader(range, true);
		}
        
		/// <summary>
		/// Decides whether the range has a header row, and one cell never has one. In a table, the
		/// range must overlap the table's header row. Outside tables, with checkHeaderAbove, the
		/// range extended one row up is tested: Excel must guess no header rows for the range
		/// itself and exactly one for the extended block. If neither holds, Excel guessing exactly
		/// one header row for the range itself still gives true. Any exception gives false.
		/// </summary>
		public static bool  HasHeader(Range range, bool checkHeaderAbove)
		{
			object objRangeListObject = null;
			object HeaderRowRange = null;
			Range rangeTopLeft = null;
			Range rangeTopLeftCell = null;
			Range HeaderTopLeft = null;
			Range tempHeaderRange = null;
			bool result = false;
			try
			{
				if (CellsCount(range) == 1) // if only one don't need to check anything
					return false;

				if (HasListObject(range))
				{
					objRangeListObject = GetListObject(range);
					if (objRangeListObject != null)
					{
						HeaderRowRange = objRangeListObject.GetType().InvokeMember("HeaderRowRange", System.Reflection.BindingFlags.GetProperty, null, objRangeListObject, null);
						if (HeaderRowRange != null)
						{
							result = IsIntersected(range, HeaderRowRange as Range);
						}
					}
				}
				else if (range != null & checkHeaderAbove)
				{
					rangeTopLeftCell = range.Cells;
					rangeTopLeft = rangeTopLeftCell[1, 1] as Range;
					if ((int)rangeTopLeft.Row > 1)
					{
						// rangeTopLeftCell holds range.Cells, so the offset moves the whole range
						// up one row. Resizing it to one extra row gives a block from the row
						// above through the range's last row: B5:D10 becomes B4:D10.
						HeaderTopLeft = rangeTopLeftCell.Offset[-1, 0];
						tempHeaderRange = HeaderTopLeft.Resize[RowsCount(range) + 1, ColumnsCount(range)];
						result = ((int)range.ListHeaderRows == 0 && (int)rangeTopLeft.Row > 1 && (int)tempHeaderRange.ListHeaderRows == 1);
					}
				}

				// && binds tighter than ||, so this reads result OR (NOT result AND one guessed
				// header row), which equals result OR ListHeaderRows == 1.
				return result || !result && (int)range.ListHeaderRows == 1;

			}
			catch (System.Exception)
			{

			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(objRangeListObject);
				objRangeListObject = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(HeaderRowRange);
				HeaderRowRange = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(rangeTopLeft);
				rangeTopLeft = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(rangeTopLeftCell);
				rangeTopLeftCell = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(HeaderTopLeft);
				HeaderTopLeft = null;
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(tempHeaderRange);
				tempHeaderRange = null;

			}
			return false;
		}

		/// <summary>
		/// Returns false for a range on row 1 or outside a table. Otherwise it runs HasHeader on
		/// the range moved up one row; inside a table, that is true when the shifted range overlaps
		/// the table's header row.
		/// </summary>
		public static bool  HasHeaderAbove(Range range)
		{
			Range checkRange = null;

			try
			{
				if (range.Row == 1)
					return false;
				if (!HasListObject( range ))
					return false;
				checkRange = range.Offset[-1, Type.Missing] as Range;
				return HasHeader(checkRange);
			}
			finally
			{
				ObroVik.AddIns.Common.adxUtils.ReleaseComObject(checkRange);
				checkRange = null;
			}
		}

	}//obdelixRangeUtils
}
