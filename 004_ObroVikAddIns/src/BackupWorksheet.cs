/*
 * Undoes a change to one worksheet in the active workbook. It copies every cell of a named backup
 * sheet over the changed sheet, then deletes the backup sheet. The COM references are released
 * whether or not the restore succeeds.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;

namespace ObroVik.AddIns
{
	[ComVisibleAttribute(false)]
	public class BackupWorksheet
	{
		private string changedWorksheetName;
		private string backupWorksheetName;

		public BackupWorksheet(string changedWorksheetName,	string backupWorksheetName)
		{
			this.changedWorksheetName = changedWorksheetName;
			this.backupWorksheetName = backupWorksheetName;
		}

		public void Restore(_Application excelApp)
		{
			Workbook workbook = excelApp.ActiveWorkbook;
			Worksheet changedWorksheet = null;
			Worksheet backupWorksheet = null;
			// Nothing happens when no workbook is active.
			if (workbook != null)
			{
				try
				{
					// Sheets are looked up by name; a missing name makes the COM call throw, and
					// the exception propagates after the finally block runs.
					changedWorksheet = workbook.Worksheets[changedWorksheetName];
					backupWorksheet = workbook.Worksheets[backupWorksheetName];
					backupWorksheet.Cells.Copy(Type.Missing);
					// Pasting all cells with no arithmetic operation replaces the changed sheet's
					// contents and formats with the backup's.
					changedWorksheet.Cells.PasteSpecial(XlPasteType.xlPasteAll, XlPasteSpecialOperation.xlPasteSpecialOperationNone, System.Type.Missing, System.Type.Missing);
					// Alerts are turned off so that Excel does not ask for confirmation before
					// deleting the sheet, then turned back on.
					excelApp.DisplayAlerts = false;
					backupWorksheet.Delete();
					excelApp.DisplayAlerts = true;
				}
				finally
				{
					// Each COM object obtained here, the workbook included, is released in the
					// finally block even when the restore fails.
					if (changedWorksheet != null)
					{
						Common.adxUtils.ReleaseComObject(changedWorksheet);
						changedWorksheet = null;
					}
					if (backupWorksheet != null)
					{
						Common.adxUtils.ReleaseComObject(backupWorksheet);
						backupWorksheet = null;
					}
					Common.adxUtils.ReleaseComObject(workbook);
					workbook = null;
				}
			}
		}
	}
}
