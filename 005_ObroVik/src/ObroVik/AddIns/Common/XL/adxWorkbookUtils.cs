namespace ObroVik.Addins.Common.XL {
	#region usings

	using System.Windows.Forms;
	using System.Reflection;
	using Excel = Microsoft.Office.Interop.Excel;
	using Microsoft.Win32;

	#endregion

	#region Workbook wrapper class

	/// <summary>
	/// This class provides access to the Excel Workbook object properties and methods.
	/// </summary>
	public static class adxWorkbookUtils {
		/// <summary>
		/// Returns a value that represents the workbook's full name.
		/// </summary>
		/// <param name="AWorkBook"></param>
		/// <returns></returns>
		public static string FullName(Excel.Workbook AWorkBook) {
			// FullName includes the path, so workbooks with equal names in different folders stay
			// distinct. This requires Initialize to have run, because the culture comes from the
			// shared wrapper.
			return (string)(AWorkBook.GetType().InvokeMember("FullName", BindingFlags.GetProperty,
				null, AWorkBook, null, adxExcelUtils.Application.excelCulture));
		}

		/// <summary>
		/// A procedure that says True if the two workbooks are the same
		/// </summary>
		/// <param name="AWorkbook1"></param>
		/// <param name="AWorkbook2"></param>
		/// <returns></returns>
		public static bool SameWorkbook(Excel.Workbook AWorkbook1, Excel.Workbook AWorkbook2) {
			// Comparison is ordinal and case-sensitive. Two unsaved books differ only when their
			// default names differ.
			return FullName(AWorkbook1) == FullName(AWorkbook2);
		}

		/// <summary>
		/// Determines whether the workbook is shared.
		/// </summary>
		/// <param name="AWorkbook"></param>
		/// <returns></returns>
		public static bool IsShared(Excel.Workbook AWorkbook) {
			// Unlike FullName, this call uses the English culture, and it still needs Initialize
			// to have run.
			return (bool)(AWorkbook.GetType().InvokeMember("MultiUserEditing", BindingFlags.GetProperty,
				null, AWorkbook, null, adxExcelUtils.Application.EnglishCulture));
		}
	}

	#endregion
}
