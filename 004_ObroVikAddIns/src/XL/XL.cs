/*
 * Holds fixed identifiers for the add-in collection. The ProgId and purchase-code enums name each
 * add-in by a string value, and CVErrorNum gives the integer codes of Excel cell errors.
 * CollectionInfoStd groups product strings, and ExcelVersion maps Excel releases to their major
 * version numbers.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using ObroVik.AddIns.Common;

#pragma warning disable CA1018 // Mark attributes with AttributeUsageAttribute
#pragma warning disable CS3002 // Return type is not CLS-compliant

#region ObroVik.AddIns.XL
namespace ObroVik.AddIns.XL {
  #region enums
  /// <summary>
  /// Members take 0 to 15 by order, and the purchase-code enum below lists the same add-ins in the
  /// same order, so one integer names the same add-in in both. Inserting into one list alone would
  /// end that pairing.
  /// </summary>
  public enum IxnenexAddinProgId {
    [StringValue("Ixnenex.Suite")] IxnenexSuite,
    [StringValue("xlWorkbookManager.AddinModule")] XlWorkbookManagerAddinModule,
    [StringValue("XLSplitNamesNET.AddinModule")] XlSplitNamesNetAddinModule,
    [StringValue("xlRandomSortNet.AddinModule")] XlRandomSortNetAddinModule,
    [StringValue("xlRandomFill2011.AddinModule")] XlRandomFill2011AddinModule,
    [StringValue("xlQuickTools.AddinModule")] XlQuickToolsAddinModule,
    [StringValue("XLMergeTables.AddinModule")] XlMergeTablesAddinModule,
    [StringValue("xlMergeCellsWizard.AddinModule")] XlMergeCellsWizardAddinModule,
    [StringValue("xlFuzzyDuplicateFinder.AddinModule")] XlFuzzyDuplicateFinderAddinModule,
    [StringValue("XLDupRemover.NET.AddinModule")] XlDupRemoverNetAddinModule,
    [StringValue("xlDataManager.AddinModule")] XlDataManagerAddinModule,
    [StringValue("XLConsolidate.AddinModule")] XlConsolidateAddinModule,
    [StringValue("XLCombineRows.AddinModule")] XlCombineRowsAddinModule,
    [StringValue("SplitTableExcel.AddinModule")] SplitTableExcelAddinModule,
    [StringValue("adxxlFindAndReplace.AddinModule")] AdxxlFindAndReplaceAddinModule,
    [StringValue("CompareWorksheets.AddinModule")] CompareWorksheetsAddinModule
  }
  public enum IxnenexAddinBuyNowUrlCode {
    [StringValue("xl-suite")] IxnenexSuite,
    [StringValue("xl-cell-cleaner")] XlWorkbookManager,
    [StringValue("xl-split-names")] XlSplitNames,
    [StringValue("xl-random-sorter")] XlRandomSort,
    [StringValue("xl-random-generator")] XlRandomFill,
    [StringValue("xl-quick-tools")] XlQuickTools,
    [StringValue("xl-merge-tables-excel")] XlMergeTables,
    [StringValue("xl-merge-cells-wizard")] XlMergeCells,
    [StringValue("xl-fuzzy-duplicates-finder")] XlFuzzyDuplicateFinder,
    [StringValue("xl-duplicate-remover-excel")] XlDupRemover,
    [StringValue("xl-cell-cleaner")] XlDataManager,
    [StringValue("xl-consolidate-worksheets")] XlConsolidate,
    [StringValue("xl-combine-rows-wizard")] XlCombineRows,
    [StringValue("xl-split-table-wizard")] XlSplitTable,
    [StringValue("xl-find-replace")] XlFindAndReplace,
    [StringValue("xl-compare-worksheets-excel")] XlCompareWorksheets
  }
  [ComVisible(false)]
  public enum CVErrorNum {
    /// <summary>
    /// unchecked is needed because 0x800A07D0 exceeds int.MaxValue; it wraps to -2146826288, and
    /// the other codes wrap the same way into signed values.
    /// </summary>
    xlErrNull = unchecked((int)0x800A07D0),
    xlErrDiv0 = unchecked((int)0x800A07D7),
    xlErrValue = unchecked((int)0x800A07DF),
    xlErrRef = unchecked((int)0x800A07E7),
    xlErrName = unchecked((int)0x800A07ED),
    xlErrNum = unchecked((int)0x800A07F4),
    xlErrNA = unchecked((int)0x800A07FA),
  }

  [ComVisible(false)]
  public static class CollectionInfoStd {
    public const string CollectionName = "IxneNex.com Add-ins Collection";
    /// <summary>
    /// Both names are compile-time concatenations, and ProductCollection_Name is the same string as
    /// CollectionNameFull.
    /// </summary>
    public const string CollectionNameFull = CollectionName + " for Microsoft Excel";
    public const string ProductCollection_Name = CollectionNameFull;
    /// <summary>
    /// A verbatim string, so the backslash is kept as a path separator rather than read as an
    /// escape.
    /// </summary>
    public const string ProtKey = @"Ixnenex\Excel Add-ins Collection";
    public const string ProductKeyPrefix = "EACL3";
    public const string ProductBuyPage = "http://www.ixnenex.example/purchase/index.php?r1=purchase&r2=excel-collection&r3=about";
    public const string ProductHomePage = "http://www.ixnenex.example/excel-addins-collection/index.php";
    public const string ProductUninstallCode = "{AA3C0565-C5BC-4643-8108-B0AD44C39298}";
    public const string ProductHelpFile = "help_cl.chm";
	}

  [ComVisible(false)]
  public enum ExcelVersion
  {
    /// <summary>
    /// Numbers are Excel's major version numbers; none is 13, so casting 13 gives an unnamed value.
    /// </summary>
    EXCEL_2000 = 9,
    EXCEL_2002 = 10,
    EXCEL_2003 = 11,
    EXCEL_2007 = 12,
    EXCEL_2010 = 14,
    EXCEL_2013 = 15,
    EXCEL_2016 = 16,
    /// <summary>
    /// UNKNOWN is listed last but holds 0, so default(ExcelVersion) and any unset field read as
    /// UNKNOWN.
    /// </summary>
    UNKNOWN = 0,
  }
  #endregion
}
#endregion
