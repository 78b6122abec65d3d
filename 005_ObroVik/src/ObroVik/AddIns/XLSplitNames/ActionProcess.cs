/*
 * Splits the full names in a column of the active Excel sheet into separate name-part columns. The
 * constructor checks the active sheet and the selection, and the caller then sets
 * SourceColumnRange, resultTopLeftCell and ProgressIndicator before calling Run. Run turns off
 * screen updating, events and list auto-expansion, calls ProcessData, and restores those settings
 * in a finally block. ProcessData reads the visible source cells in row blocks, runs each string
 * through one shared NameParser and writes the parts back as arrays. InterruptSearch sets a flag
 * that the per-row cancel check reads, and Dispose releases the range COM objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Templates.Localization;
using ObroVik.AddIns.XL;
using Excel = Microsoft.Office.Interop.Excel;
using AppStrings = ObroVik.AddIns.XLSplitNames.Localization.messages;

namespace ObroVik.AddIns.XLSplitNames {
  [System.Runtime.InteropServices.ComVisible(false)]
  internal class ActionProcess {
    /// <summary>
    /// Points at the most recently constructed instance; each constructor call overwrites it.
    /// </summary>
    internal static ActionProcess instance;

    public readonly AppOptions Options;
    public readonly ActionResult ActionResult;
    /// <summary>
    /// InterruptSearch sets this and DoStartSearch resets it. CancelProcessing polls it once per
    /// source row, and DoFinishSearch reports its negation as the success flag.
    /// </summary>
    private bool searchStopped;

    public ActionProcess(AppOptions AOptions) {
      ActionProcess.instance = this;
      this.Options = AOptions;
      this.ActionResult = new ActionResult();
      CheckInputData();
    }

    /// <summary>
    /// Releases the three range COM objects and nulls them, so a second call does nothing.
    /// </summary>
    public void Dispose() {
      if (SourceColumnRange != null) {
        adxUtils.ReleaseComObject(SourceColumnRange);
      }
      SourceColumnRange = null;

      if (resultTopLeftCell != null) {
        adxUtils.ReleaseComObject(resultTopLeftCell);
      }
      resultTopLeftCell = null;

      if (resultData != null) {
        adxUtils.ReleaseComObject(resultData);
      }
      resultData = null;
    }

    #region Methods
    /// <summary>
    /// Stops with a user-facing warning before any work starts if the active sheet's contents are
    /// protected, or if the selection cannot be read as a range with a current region. The fetched
    /// COM objects are only probes and are released in finally whether or not it throws.
    /// </summary>
    private static void CheckInputData() {
      Excel.Range currentRegion = null;
      Excel.Range sel = null;
      Excel.Worksheet activeWS = null;

      try {
        activeWS = (Excel.Worksheet)adxExcelUtils.Application.excelApp.ActiveSheet;
        if (activeWS.ProtectContents) {
          // Excel version 12 and later get a different protected-sheet message than older
          // versions.
          throw new EAdxExcelAddinWarning(((int)adxExcelUtils.Application.appVersion >= 12) ?
            messages.ProtectedSheet : messages.ProtectedSheetExcel2000);
        }

        try {
          sel = (Excel.Range)adxExcelUtils.Application.Selection;
          currentRegion = sel.CurrentRegion;
        } catch {
          throw new EAdxExcelAddinWarning(messages.ErrorWrongSelection);
        }
      } finally {
        if (activeWS != null) {
          adxUtils.ReleaseComObject(activeWS);
        }
        activeWS = null;

        if (sel != null) {
          adxUtils.ReleaseComObject(sel);
        }
        sel = null;

        if (currentRegion != null) {
          adxUtils.ReleaseComObject(currentRegion);
        }
        currentRegion = null;
      }
    }

    /// <summary>
    /// Returns false only when the user cancels inside ProcessData. An exception from ProcessData
    /// propagates, but the finally block still restores Excel's settings and raises AfterFinish.
    /// </summary>
    public bool Run() {
      bool vEnableEvents = false;
      bool vAutoExpandListRange = false;
      DoStartSearch();

      adxExcelUtils.Application.ScreenUpdating = false;
      vEnableEvents = adxExcelUtils.Application.EnableEvents;
      // The previous EnableEvents value is kept so finally restores it rather than forcing it on.
      adxExcelUtils.Application.EnableEvents = false;

      object autoCorrectSettings = null;

      // AutoCorrect is reached by late binding because AutoExpandListRange exists only from
      // version 11. The same version check guards the restore in finally, so autoCorrectSettings
      // is never null there.
      if ((int)adxExcelUtils.Application.appVersion >= 11) {
        autoCorrectSettings = adxExcelUtils.Application.excelApp.GetType().InvokeMember("AutoCorrect",
                  BindingFlags.GetProperty, null, adxExcelUtils.Application.excelApp, null);
        vAutoExpandListRange = (bool)autoCorrectSettings.GetType().InvokeMember("AutoExpandListRange",
                  BindingFlags.GetProperty, null, autoCorrectSettings, null);
        autoCorrectSettings.GetType().InvokeMember("AutoExpandListRange", BindingFlags.SetProperty,
                  null, autoCorrectSettings, new object[] { false });
      }

      try {
        adxExcelUtils.Application.StatusBar = AppStrings.msgSearching;
        // Pumps pending messages so the status-bar text appears before the long loop starts.
        Application.DoEvents();

        if (ProcessData() == false) {
          Messages.ShowInformation(
            AddinImages.split_names_all_16_64,
            messages.WarningAddInStopped,
            Localization.strings.ProductNameShort
          );
          return false;
        }

        return true;

      } finally {
        if ((int)adxExcelUtils.Application.appVersion >= 11) {
          autoCorrectSettings.GetType().InvokeMember("AutoExpandListRange", BindingFlags.SetProperty,
                    null, autoCorrectSettings, new object[] { vAutoExpandListRange });
        }

        adxExcelUtils.Application.EnableEvents = vEnableEvents;
        adxExcelUtils.Application.StatusBar = false;
        adxExcelUtils.Application.ScreenUpdating = true;

        if (autoCorrectSettings != null) {
          adxUtils.ReleaseComObject(autoCorrectSettings);
        }
        autoCorrectSettings = null;

        // Runs last in finally, so AfterFinish fires on success, on cancel and on an exception,
        // with Success true unless InterruptSearch was called.
        DoFinishSearch();
      }
    }

    /// <summary>
    /// Returns false only on user cancel, and true with nothing written when the source has no
    /// visible cells. Output rows keep their source rows' relative positions, so rows facing hidden
    /// source rows are not written.
    /// </summary>
    private bool ProcessData() {
      // Rows per block: each block is read and written as one array instead of cell by cell.
      int stepSz = 50;

      NameParser nameParser = new NameParser();
      // Each list is sorted with the comparer NameParser later passes to BinarySearch. The
      // exception list is case-sensitive to match IsLastNamePrefix, and unsorted lists would make
      // lookups miss entries.
      nameParser.Prefixes.AddRange(Options.Prefixes);
      nameParser.Prefixes.Sort(StringComparer.InvariantCultureIgnoreCase);
      nameParser.Suffixes.AddRange(Options.Suffixes);
      nameParser.Suffixes.Sort(StringComparer.InvariantCultureIgnoreCase);
      nameParser.LastNamePrefixes.AddRange(Options.LastNamePrefixes);
      nameParser.LastNamePrefixes.Sort(StringComparer.InvariantCultureIgnoreCase);
      nameParser.LastNamePrefixesExceptions.AddRange(Options.LastNamePrefixesExceptions);
      nameParser.LastNamePrefixesExceptions.Sort(StringComparer.InvariantCulture);

      // Maps each selected name part to its 1-based output column, numbered in the order
      // Enum.GetValues returns the flags. For example, if only FirstName and LastName are
      // selected, they get columns 1 and 2.
      Dictionary<NamePartValues, int> nameParts = new Dictionary<NamePartValues, int>(Options.NamePartsCount);

      NamePartValues np = NamePartValues.None;
      int curColIdx = 0;
      foreach (var npv in Enum.GetValues(typeof(NamePartValues))) {
        np = (NamePartValues)npv;
        if (np == NamePartValues.None)
          continue;
        if ((np & Options.NameParts) == np) {
          curColIdx++;
          nameParts.Add(np, curColIdx);
        }
      }

      Excel.Range srcRange = null;
      if (Options.ColumnHasHeader) {
        int offsetRows = 1;
        srcRange = SourceColumnRange.Cells;

        if (adxRangeUtils.RowsCount(srcRange) > 1) {
          // Resize then offset drops the header row: A1:A10 becomes A1:A9, then A2:A10. A one-row
          // source is left as it is.
          srcRange = srcRange.get_Resize(adxRangeUtils.RowsCount(srcRange) - offsetRows);
          srcRange = srcRange.get_Offset(offsetRows);
        }

        Excel.Range headerRange = resultTopLeftCell.get_Resize(1, Options.NamePartsCount);
        foreach (var kvp in nameParts) {
          ((Excel.Range)headerRange[1, kvp.Value]).set_Value(System.Type.Missing, Consts.arrNamePartsTableHeader[kvp.Key]);
        }

        if (adxRangeUtils.RowsCount(srcRange) > 1) {
          headerRange.Font.Bold = true;
        }
        headerRange.Columns.EntireColumn.AutoFit();

        try {
          // Keeps only visible cells, so filtered or hidden rows are not split. If SpecialCells
          // raises a COMException, for instance when no visible cell exists, the error is logged
          // and the run counts as finished.
          srcRange = srcRange.SpecialCells(Excel.XlCellType.xlCellTypeVisible);
        } catch (System.Runtime.InteropServices.COMException ex) {
          AddinManager.Logger.AddException("ProcessData(0)", ex);
          return true;
        }

      } else {
        try {
          srcRange = SourceColumnRange.SpecialCells(Excel.XlCellType.xlCellTypeVisible);
        } catch (System.Runtime.InteropServices.COMException ex) {
          AddinManager.Logger.AddException("ProcessData(1)", ex);
          return true;
        }
      }

      // With a header and a multi-row result range, the range's first row is skipped; otherwise
      // output starts at resultTopLeftCell.
      this.resultData = (Options.ColumnHasHeader && adxRangeUtils.RowsCount(resultTopLeftCell) > 1) ?
                        resultTopLeftCell.get_Resize(adxRangeUtils.RowsCount(resultTopLeftCell) - 1).get_Offset(1) :
                        resultTopLeftCell;

      int resRow = 0;
      int n = 0;
      int rel = 0;

      ProgressIndicator.Minimum = 0;
      ProgressIndicator.Step = 1;
      ProgressIndicator.Maximum = srcRange.Rows.Count;

      // A filtered column's visible cells form several areas, one per run of consecutive visible
      // rows, and each area is processed on its own.
      Excel.Areas areas = srcRange.Areas;
      for (int i = 1; i <= areas.Count; i++) {
        Excel.Range curArea = (Excel.Range)areas[i];
        if (curArea != null)
          try {
            int arrOffset = 0;
            int arrCount = 0;

            Excel.Range targetRange = null;
            Excel.Range targetFio = null;
            object val = null;
            adxExcelRowBlocks rowBlocks = new adxExcelRowBlocks(curArea, stepSz);

            for (int j = rowBlocks.LowerBound; j <= rowBlocks.UpperBound; j++) {
              targetRange = rowBlocks[j];

              object[,] arr = null;
              // A multi-cell block returns a 1-based object[,], but a single cell returns a
              // scalar. That case is wrapped in a 1-based 1x1 array so one code path handles both.
              object v = targetRange.get_Value(System.Type.Missing);
              if (v is System.Array) {
                arr = (object[,])v;
              } else {
                arr = (object[,])System.Array.CreateInstance(typeof(object), new int[] { 1, 1 }, new int[] { 1, 1 });
                arr[1, 1] = v;
              }

              // One row per source row and one column per selected part, 1-based so indexes line
              // up with arr and with the nameParts columns.
              object[,] str = (object[,])System.Array.CreateInstance(typeof(object),
                                          new int[] { arr.GetLength(0), Options.NamePartsCount }, new int[] { 1, 1 });

              for (int k = arr.GetLowerBound(0); k <= arr.GetUpperBound(0); k++) {
                val = arr[k, 1];

                // Only the first column is read, and non-string or empty cells leave their output
                // row null, which writes empty cells. Parse's result is ignored, but Parse clears
                // NameParts first, so an unparsable name yields empty parts rather than the
                // previous row's values.
                if (val is string && !string.IsNullOrEmpty((string)val)) {
                  nameParser.Parse((string)val);

                  foreach (var kvp in nameParts) {
                    str[k, kvp.Value] = nameParser.NameParts[kvp.Key];
                  }
                }

                DoStep();
                // CancelProcessing pumps messages, which lets a cancel control call
                // InterruptSearch. Rows already written stay on the sheet.
                if (CancelProcessing()) {
                  adxExcelUtils.Application.ScreenUpdating = true;
                  return false;
                }

              } //for k

              arrCount = arr.GetLength(0);
              // Row of this area relative to the first source row. For example, source A1:A10 with
              // a header and rows 5-6 hidden gives areas A2:A4 and A7:A10; for the second, rel = 7
              // - 1 + 1 = 7.
              rel = curArea.Columns.Row - SourceColumnRange.Row + 1;

              targetFio = ((Excel.Range)resultData[rel, 1]).get_Offset(arrOffset, 0).get_Resize(arrCount, Options.NamePartsCount);
              // Counts rows already written for this area, so each block lands directly below the
              // previous one.
              arrOffset += arrCount;
              targetFio.set_Value(System.Type.Missing, str);

              if (targetRange != null) {
                adxUtils.ReleaseComObject(targetRange);
              }
              targetRange = null;
              if (targetFio != null) {
                adxUtils.ReleaseComObject(targetFio);
              }
              targetFio = null;
            } //foreach rowBlocks

            Excel.Range rows = curArea.Rows;
            if (rows != null) {
              try {
                // n totals rows over all areas and becomes ResultRowsCount; resRow takes the row
                // count of the area just finished.
                n = n + rows.Count;
                resRow = arrOffset;
              } finally {
                adxUtils.ReleaseComObject(rows);
              }
            }

          } finally {
            adxUtils.ReleaseComObject(curArea);
          }
      } //Excel.Areas

      //clean up!
      if (areas != null) {
        adxUtils.ReleaseComObject(areas);
      }
      areas = null;

      if (srcRange != null) {
        adxUtils.ReleaseComObject(srcRange);
      }
      srcRange = null;

      // The range is sized to resRow rows and the selected part columns before it is autofitted
      // and selected.
      resultData = resultData.get_Resize(resRow, Options.NamePartsCount);
      this.ActionResult.ResultRowsCount = n;
      this.resultData.Columns.EntireColumn.AutoFit();
      adxRangeUtils.RangeSelect(this.resultData);

      ProgressIndicator.Position = ProgressIndicator.Maximum;
      Application.DoEvents();

      return true;
    }

    public void InterruptSearch() {
      searchStopped = true;
    }
    #endregion

    /// <summary>
    /// Throws a warning if more than one sheet is selected, if the range's sheet is protected, or
    /// if the range has more than one area.
    /// </summary>
    public void ValidateResultRange(Excel.Range aRange) {
      if ((adxExcelUtils.Application.ActiveWindow != null) &&
          (adxExcelUtils.Application.ActiveWindow.SelectedSheets.Count > 1)) {
        throw new EAdxExcelAddinWarning(messages.WarningMultipleSheetsSelectedFormat1);
      }
      if (aRange.Worksheet.ProtectContents) {
        throw new EAdxExcelAddinWarning(((int)adxExcelUtils.Application.appVersion >= 12) ?
          messages.ProtectedSheet : messages.ProtectedSheetExcel2000);
      }
      if (aRange.Areas.Count > 1) {
        throw new EAdxExcelAddinWarning(messages.WarningResultRangeIsNotValid);
      }
    }

    public string GetFinalMessage() {
      return String.Format(AppStrings.msgFinalSuccessMessage,
        this.ActionResult.ResultRowsCount);
    }

    #region Properties
    /// <summary>
    /// The caller sets these before Run: ProcessData reads SourceColumnRange for data and uses
    /// resultTopLeftCell as the output anchor, and Dispose releases both.
    /// </summary>
    public Excel.Range SourceColumnRange { get; set; }
    public Excel.Range resultTopLeftCell { get; set; }
    public Excel.Range resultData { get; private set; }

    /// <summary>
    /// Must be set before Run. ProcessData sets its bounds, and DoStep advances it once per row.
    /// </summary>
    public Classes.IProgressControl ProgressIndicator { get; set; }
    #endregion

    #region Search workflow events

    internal delegate void ActionProcessEvent(ActionProcess Sender);
    public event ActionProcessEvent BeforeStart;

    internal delegate void ActionProcessFinishEvent(ActionProcess Sender, bool Success);
    public event ActionProcessFinishEvent AfterFinish;

    public event ActionProcessEvent ProcessRows;
    #endregion

    #region Process stage
    # region Event callers
    private void DoFinishSearch() {

      if (this.AfterFinish != null)
        this.AfterFinish(this, !this.searchStopped);
    }

    private bool CancelProcessing() {
      Application.DoEvents();
      return this.searchStopped;
    }

    /// <summary>
    /// Clears any earlier interrupt so the instance can run again, then raises BeforeStart.
    /// </summary>
    private void DoStartSearch() {
      this.searchStopped = false;

      if (this.BeforeStart != null)
        this.BeforeStart(this);
    }

    private void DoStep() {
      this.ProgressIndicator.PerformStep();
    }
    #endregion

  }
  #endregion

}
