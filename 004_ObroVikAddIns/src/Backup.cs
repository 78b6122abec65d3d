/*
 * Holds the worksheet backups taken before a change and restores them in list order through each
 * BackupWorksheet.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;

namespace ObroVik.AddIns
{
	[ComVisibleAttribute(false)]
	public class Backup
	{
		#region selector code

		public List<BackupWorksheet> Worksheets;

		public Backup()
		{
			Worksheets = new List<BackupWorksheet>();
		}

		#endregion

		public void Restore(_Application excelApp)
		{
			foreach (BackupWorksheet backupWorksheet in Worksheets)
			{
				backupWorksheet.Restore(excelApp);
			}
		}
	}
}
