/*
 * Splits the full names in the first column of SourceRange into separate name-part columns on an
 * Excel sheet. The constructor rejects a protected active sheet or an unreadable selection. The
 * caller then sets the range and progress properties and calls Run. Run disables Excel updating
 * and events, calls ProcessData, and in a finally block restores them and raises AfterFinish. The
 * searchStopped flag, set by InterruptSearch and polled after every row, cancels the run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using XLSplitNames.Classes;

namespace XLSplitNames
{
	internal class ActionProcess
	{
		#region events

		public delegate void ActionProcessEvent(ActionProcess Sender);
		public delegate void ActionProcessFinishEvent(ActionProcess Sender, Boolean Success);

		/// <summary>
		/// These synchronized add/remove accessors lock on this instance while changing the handler
		/// list.
		/// </summary>
		private event ActionProcessEvent OfBeforeStart;
		/// <summary>
		/// Occurs before process starts
		/// </summary>
		public event ActionProcessEvent BeforeStart { [MethodImpl(MethodImplOptions.Synchronized)]add { OfBeforeStart += value; } [MethodImpl(MethodImplOptions.Synchronized)]remove { OfBeforeStart -= value; } }

		private event ActionProcessFinishEvent OfAfterFinish;
		/// <summary>
		/// Occurs after process is finished
		/// </summary>
		public event ActionProcessFinishEvent AfterFinish { [MethodImpl(MethodImplOptions.Synchronized)]add { OfAfterFinish += value; } [MethodImpl(MethodImplOptions.Synchronized)]remove { OfAfterFinish -= value; } }

		private event ActionProcessEvent OfProcessRows;
		/// <summary>
		/// Occurs to process rows
		/// </summary>
		public event ActionProcessEvent ProcessRows { [MethodImpl(MethodImplOptions.Synchronized)]add { OfProcessRows += value; } [MethodImpl(MethodImplOptions.Synchronized)]remove { OfProcessRows -= value; } }

		#endregion

		#region Ctor

		/// <summary>
		/// CheckInputData throws EAdxExcelAddinWarning before the constructor returns, so no
		/// instance is created when the sheet or selection is unusable.
		/// </summary>
		public ActionProcess(AppOptions AOptions)
		{
			this.Options = AOptions;
			this.ActionResult = new ActionResult();
			CheckInputData();
		}

		/// <summary>
		/// Check input data for privilege
		/// </summary>
		private static void CheckInputData()
		{
			// The locals start as null so the finally block can release whichever COM objects were
			// obtained before a failure.
			Excel.Range rSelection = null;
			Excel.Range rData = null;
			Excel.Worksheet aSheet = null;
			try
			{
				aSheet = (Excel.Worksheet)(ObroVik.Addins.Common.XL.adxExcelUtils.Application.excelApp.ActiveSheet);
				if (aSheet.ProtectContents)
				{
					// adxOfV12 and later hosts get ribbon directions; older hosts get the menu
					// path.
					String msg = ObroVik.Addins.Common.XL.adxExcelUtils.Application.appVersion >= ObroVik.Addins.Common.XL.eAdxOfficeVersion.adxOfV12 ?
						"You can not use the Split Names on a protected sheet!\n\nTo unprotect the sheet go to\nReview tab -> Changes group -> Unprotect Sheet button.\nYou may be prompted for a password." :
						"You can not use the Split Names on a protected sheet!\n\nTo unprotect the sheet go to Tools -> Protection -> Unprotect Sheet.\nYou may be prompted for a password.";
					throw new ObroVik.Addins.Common.XL.EAdxExcelAddinWarning(msg);
				}

				// Any failure reading the selection or its CurrentRegion, such as a selection that
				// is not a Range, becomes a user-facing warning.
				try
				{
					rSelection = (Excel.Range)ObroVik.Addins.Common.XL.adxExcelUtils.Application.Selection;
					rData = rSelection.CurrentRegion;
				}
				catch
				{
					throw new ObroVik.Addins.Common.XL.EAdxExcelAddinWarning(
						"Split Names cannot process this selection!\nSelect a single cell within a data range and try again.");
				}
			}
			finally
			{
				ObroVik.Addins.Common.adxUtils.ReleaseComObject(aSheet);
				ObroVik.Addins.Common.adxUtils.ReleaseComObject(rSelection);
				ObroVik.Addins.Common.adxUtils.ReleaseComObject(rData);
				ObroVik.Addins.Common.XL.adxExcelUtils.Application.Cursor = Excel.XlMousePointer.xlNorthwestArrow;
			}
		}

		#endregion Ctor

		#region public methods

		public void Run()
		{
			Boolean vEnableEvents = false;
			// Clears any earlier interrupt before BeforeStart handlers run.
			DoStartSearch();
			ObroVik.Addins.Common.XL.adxExcelUtils.Application.Cursor = Excel.XlMousePointer.xlWait;
			ObroVik.Addins.Common.XL.adxExcelUtils.Application.ScreenUpdating = false;
			ObroVik.Addins.Common.XL.adxExcelUtils.Application.Interactive = false;
			// Each Excel setting changed here is saved first and restored in the finally block.
			bool vClipboardWindowVisible = ObroVik.Addins.Common.XL.adxExcelUtils.Application.ClipboardWindowVisible;
			ObroVik.Addins.Common.XL.adxExcelUtils.Application.ClipboardWindowVisible = false;
			vEnableEvents = ObroVik.Addins.Common.XL.adxExcelUtils.Application.EnableEvents;
			ObroVik.Addins.Common.XL.adxExcelUtils.Application.EnableEvents = false;

			object autoCorrectSettings = null;
			Boolean vAutoExpandListRange = false;

			// On adxOfV11 and later hosts, AutoCorrect is reached by late-bound reflection.
			// AutoExpandListRange is saved and switched off for the run.
			if (ObroVik.Addins.Common.XL.adxExcelUtils.Application.appVersion >= ObroVik.Addins.Common.XL.eAdxOfficeVersion.adxOfV11)
			{
				autoCorrectSettings = ObroVik.Addins.Common.XL.adxExcelUtils.Application.excelApp.GetType().InvokeMember("AutoCorrect",
					BindingFlags.GetProperty, null, ObroVik.Addins.Common.XL.adxExcelUtils.Application.excelApp, null);
				vAutoExpandListRange = (Boolean)autoCorrectSettings.GetType().InvokeMember("AutoExpandListRange",
					BindingFlags.GetProperty, null, autoCorrectSettings, null);

				autoCorrectSettings.GetType().InvokeMember("AutoExpandListRange",
					System.Reflection.BindingFlags.SetProperty, null, autoCorrectSettings, new Object[] { false });
			}

			try
			{
				ObroVik.Addins.Common.XL.adxExcelUtils.Application.StatusBar = "Searching...";
				// Application here is the Windows Forms class; DoEvents pumps pending messages
				// before the long loop.
				Application.DoEvents();

				ProcessData();
			}
			finally
			{
				if (ObroVik.Addins.Common.XL.adxExcelUtils.Application.appVersion >= ObroVik.Addins.Common.XL.eAdxOfficeVersion.adxOfV11)
				{
					autoCorrectSettings.GetType().InvokeMember("AutoExpandListRange",
						System.Reflection.BindingFlags.SetProperty, null, autoCorrectSettings, new Object[] { vAutoExpandListRange });
				}

				ObroVik.Addins.Common.XL.adxExcelUtils.Application.EnableEvents = vEnableEvents;
				ObroVik.Addins.Common.XL.adxExcelUtils.Application.ClipboardWindowVisible = vClipboardWindowVisible;
				// Assigning false hands the status bar back to Excel.
				ObroVik.Addins.Common.XL.adxExcelUtils.Application.StatusBar = false;
				ObroVik.Addins.Common.XL.adxExcelUtils.Application.ScreenUpdating = true;
				ObroVik.Addins.Common.XL.adxExcelUtils.Application.Interactive = true;
				ObroVik.Addins.Common.XL.adxExcelUtils.Application.Cursor = Excel.XlMousePointer.xlNorthwestArrow;
				ObroVik.Addins.Common.adxUtils.ReleaseComObject(autoCorrectSettings);
				// Runs last, so AfterFinish handlers see Excel already restored.
				DoFinishSearch();
			}
		}

		private void ProcessData()
		{
			// Source rows are read and written in blocks, which keeps COM round trips far fewer
			// than cell-by-cell access.
			const Int32 maxRowAgregation = 50;

			NameParser oNP = new NameParser();

			oNP.Prefixes.AddRange(Options.Prefixes);
			oNP.Prefixes.Sort(StringComparer.InvariantCultureIgnoreCase);
			oNP.Suffixes.AddRange(Options.Suffixes);
			oNP.Suffixes.Sort(StringComparer.InvariantCultureIgnoreCase);
			oNP.LastNamePrefixes.AddRange(Options.LastNamePrefixes);
			oNP.LastNamePrefixes.Sort(StringComparer.InvariantCultureIgnoreCase);

			// Gives each selected name part a 1-based output column in ascending enum value order.
			// None is skipped because its zero value would pass the mask test for any selection.
			// NamePartsCount applies the same test, so it equals this dictionary's size and the
			// output width.
			Dictionary<NamePartValues, Int32> oOrdersNameOption = new Dictionary<NamePartValues, Int32>(this.Options.NamePartsCount);
			NamePartValues nameOption = NamePartValues.None;
			Int32 nameIndex = 0;
			foreach (Int32 vNamePartOption in Enum.GetValues(typeof(NamePartValues)))
			{
				nameOption = (NamePartValues)vNamePartOption;
				if (nameOption == NamePartValues.None)
				{
					continue;
				}
				if ((nameOption & this.Options.NameParts) == nameOption)
				{
					nameIndex += 1;
					oOrdersNameOption.Add(nameOption, nameIndex);
				}
			}

			// The list header is excluded. For example, with 11 rows and 1 header row, the region
			// is cut to 10 rows and moved down one, covering rows 2 to 11.
			Excel.Range rProcessingRegion = this.SourceRange.Cells;
			if (rProcessingRegion.ListHeaderRows > 0)
			{
				Int32 lHeaderRows = rProcessingRegion.ListHeaderRows;
				rProcessingRegion = rProcessingRegion.get_Resize(rProcessingRegion.Rows.Count - lHeaderRows);
				rProcessingRegion = rProcessingRegion.get_Offset(lHeaderRows);
			}
			Excel.Range rResultRegion = this.ResultTopLeftCell.get_Resize(1, this.Options.NamePartsCount);
			foreach (KeyValuePair<NamePartValues, Int32> iOrder in oOrdersNameOption)
			{
				(rResultRegion[1, iOrder.Value] as Excel.Range).Value = Consts.arrNamePartsTableHeader[iOrder.Key];
			}
			rResultRegion.Font.Bold = true;
			rResultRegion.Columns.EntireColumn.AutoFit();
			this.ResultData = this.ResultTopLeftCell.get_Offset(1);
			Int32 i = 0;
			Int32 vReadedRows = 0;
			Excel.Range rReadingRows = null;
			Excel.Range rReadingAlas = null;

			Object vValue = null;
			Object[,] arrValues = null;
			Object[,] arrRegionData = null;

			ProgressIndicator.Minimum = 0;
			ProgressIndicator.Step = 1;
			ProgressIndicator.Maximum = rProcessingRegion.Rows.Count;

			// Each index from LowerBound to UpperBound yields a range of source rows, with
			// maxRowAgregation passed as the block size.
			var valuesReading = new ObroVik.Addins.Common.XL.adxExcelRowBlocks(rProcessingRegion, maxRowAgregation);

			for (Int32 iBlock = valuesReading.LowerBound; iBlock <= valuesReading.UpperBound; iBlock++)
			{
				rReadingRows = valuesReading[iBlock];
				arrValues = null;
				vValue = rReadingRows.Value;
				// A multi-cell Value is a 1-based two-dimensional array, but a single cell gives a
				// scalar. The scalar is wrapped in a 1-based 1x1 array so the loops below handle
				// both alike.
				if (vValue is Array)
					arrValues = (Object[,])vValue;
				else
				{
					arrValues = (Object[,])Array.CreateInstance(typeof(Object), new int[] { 1, 1 }, new int[] { 1, 1 });
					arrValues[1, 1] = vValue;
				}
				// One output row per block row and one column per selected part, 1-based to match
				// Excel. Slots left null are written as blank cells.
				arrRegionData = (Object[,])Array.CreateInstance(typeof(Object), new int[] { arrValues.GetLength(0), this.Options.NamePartsCount }, new int[] { 1, 1 });
				Object vCurrentValue;
				for (Int32 a = arrValues.GetLowerBound(0); a <= arrValues.GetUpperBound(0); a++)
				{
					vCurrentValue = arrValues[a, 1];

					// Only column 1 is read. Non-text and empty cells still take a blank output
					// row, so results stay aligned with their source rows.
					if (vCurrentValue is String && !String.IsNullOrEmpty((String)vCurrentValue))
					{
						oNP.Parse(((String)vCurrentValue));

						foreach (KeyValuePair<NamePartValues, Int32> oOrderKey in oOrdersNameOption)
						{
							arrRegionData[a, oOrderKey.Value] = oNP.NameParts[oOrderKey.Key];
						}
					}
					DoStep();

					// An interrupt returns at once: earlier blocks stay written and the final
					// resize is skipped, while Run's finally block still restores Excel.
					if (CancelProcessing())
						return;
				}

				vReadedRows = arrValues.GetLength(0);

				// i counts the rows already written, so each block lands right under the previous
				// one; for example, a second 50-row block starts 50 rows below ResultData's first
				// cell.
				rReadingAlas = (this.ResultData[1, 1] as Excel.Range).get_Offset(i).get_Resize(vReadedRows, this.Options.NamePartsCount);
				i += vReadedRows;
				rReadingAlas.Value = arrRegionData;

				ObroVik.Addins.Common.adxUtils.ReleaseComObject(rReadingRows);
				rReadingRows = null;

				ObroVik.Addins.Common.adxUtils.ReleaseComObject(rReadingAlas);
				rReadingAlas = null;
			}

			// ResultData becomes the whole written block, i rows by the part count, and is then
			// selected.
			this.ResultData = this.ResultData.get_Resize(i, this.Options.NamePartsCount);
			this.ActionResult.ResultRowsCount = this.ResultData.Rows.Count;
			this.ResultData.Columns.EntireColumn.AutoFit();
			ObroVik.Addins.Common.XL.adxRangeUtils.RangeSelect(this.ResultData);
			ProgressIndicator.Position = ProgressIndicator.Maximum;
			Application.DoEvents();
		}

		/// <summary>
		/// Interrupts Search
		/// </summary>
		public void InterruptSearch()
		{
			// Only sets the flag. Processing stops at the next per-row check, where
			// CancelProcessing pumps messages so that a UI action can reach this method mid-run.
			searchStopped = true;
		}

		public void ValidateResultRange(Excel.Range ARange)
		{
			// Each of these checks throws EAdxExcelAddinWarning: more than one selected sheet, a
			// protected destination sheet, or a destination with several areas.
			if ((ObroVik.Addins.Common.XL.adxExcelUtils.Application.ActiveWindow != null) 
				&& ObroVik.Addins.Common.XL.adxExcelUtils.Application.ActiveWindow.SelectedSheets.Count > 1)
			{
				throw new ObroVik.Addins.Common.XL.EAdxExcelAddinWarning(String.Format(
					"Multiple sheets are selected in workbook \"{0}\".\nFor correct work of the Split Names please ungroup sheets and run the add-in again.",
					ObroVik.Addins.Common.XL.adxExcelUtils.Application.ActiveWorkbook.Name));
			}

			if (ARange.Worksheet.ProtectContents)
			{
				String msg = ObroVik.Addins.Common.XL.adxExcelUtils.Application.appVersion >= ObroVik.Addins.Common.XL.eAdxOfficeVersion.adxOfV12 ?
					"You can not use the Split Names on a protected sheet!\n\nTo unprotect the sheet go to\nReview tab -> Changes group -> Unprotect Sheet button.\nYou may be prompted for a password." :
					"You can not use the Split Names on a protected sheet!\n\nTo unprotect the sheet go to Tools -> Protection -> Unprotect Sheet.\nYou may be prompted for a password.";
				throw new ObroVik.Addins.Common.XL.EAdxExcelAddinWarning(msg);
			}

			if (ARange.Areas.Count > 1)
			{
				throw new ObroVik.Addins.Common.XL.EAdxExcelAddinWarning(
					"Destination table is not valid!\nIt must contain one block of contiguous cells.");
			}
		}

		public String GetFinalMessage()
		{
			// With ResultRowsCount 120, the text is "120 names were processed.". The count is set
			// only when ProcessData finishes uninterrupted.
			return String.Format("{0} {1} were processed.",
				this.ActionResult.ResultRowsCount,
				"names");
		}

		#endregion public methods

		#region protected methods

		/// <summary>
		/// Performs Finish Search code
		/// </summary>
		private void DoFinishSearch()
		{
			// Success reflects only whether InterruptSearch was called during the run.
			if (OfAfterFinish != null)
				OfAfterFinish(this, !searchStopped);
		}

		/// <summary>
		/// Processes Windows Forms Messages
		/// </summary>
		private Boolean CancelProcessing()
		{
			Application.DoEvents();
			return searchStopped;
		}

		/// <summary>
		/// Performs Start Search code
		/// </summary>
		private void DoStartSearch()
		{
			searchStopped = false;
			if (OfBeforeStart != null)
				OfBeforeStart(this);
		}

		private void DoStep()
		{
			// ProgressIndicator is used without a null check, so it must be set before Run.
			ProgressIndicator.PerformStep();
		}

		/// <summary>
		/// Raises OnProcessRows 
		/// </summary>
		private void DoProcessRows()
		{
			if (OfProcessRows != null)
				OfProcessRows(this);
		}

		#endregion protected methods

		#region fields

		public readonly AppOptions Options;
		public readonly ActionResult ActionResult;

		private Boolean searchStopped;

		#endregion fields

		#region props

		/// <summary>
		/// SourceRange and ResultTopLeftCell must be assigned before Run, because ProcessData
		/// dereferences both.
		/// </summary>
		public Excel.Range SourceRange { get; set; }

		public Excel.Range ResultTopLeftCell { get; set; }

		/// <summary>
		/// ProcessData sets this first to the cell below the header row, then to the whole written
		/// result block.
		/// </summary>
		public Excel.Range ResultData { get; private set; }

		public IProgressControl ProgressIndicator { get; set; }

		#endregion props
	}
}
