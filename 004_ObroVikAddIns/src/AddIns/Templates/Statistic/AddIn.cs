/*
 * Holds the fixed keys that name each add-in tool in usage statistics. The Addin enum pairs every
 * tool with a number and a short string key. PropertyNames repeats those keys as string constants
 * for direct use. StatisticFileNames maps each tool to an XML file name. The enum and
 * PropertyNames are separate literals, so a key renamed in one must be renamed in the other to
 * keep them equal. IncreaseType is a separate three-way choice between start, finish or both.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ObroVik.AddIns.XL;
using ObroVik.AddIns.Common;

namespace AddIns.Templates.Statistic {
  #region enums

  /// <summary>
  /// Every member carries an explicit number, so a member's value never depends on where it is
  /// declared, and new tools can be added without renumbering existing ones.
  /// </summary>
  [Serializable]
  [System.Runtime.InteropServices.ComVisible(false)]
  public enum Addin
  {
    /// <summary>
    /// The suite entry has value 0, so default(Addin) and an unset Addin field both read as
    /// UlitmateSuite.
    /// </summary>
    [StringValue("us")] UlitmateSuite = 0,
    [StringValue("mtw")] MergeTableWizard = 1,
    [StringValue("dre1")] DuplicateRemover = 2,
    [StringValue("dre2")] DedupeTable = 3,
    [StringValue("dre3")] CompareTwoTable = 4,
    [StringValue("cww1")] CombineWorksheets = 5,
    [StringValue("cww2")] CopySeveralSheets = 6,
    [StringValue("cww3")] ConsolidateWorksheets = 7,
    [StringValue("crw")] CombineRowsWizard = 8,
    
    /// <summary>
    /// The eight text-cleaning tools take 9 to 16 with keys cln1 to cln8, and StatisticFileNames
    /// sends all eight to one shared file name.
    /// </summary>
    [StringValue("cln1")] TrimSpaces = 9,
    [StringValue("cln2")] RemoveCharacters = 10,
    [StringValue("cln3")] ChangeCase = 11,
    [StringValue("cln4")] ConvertText = 12,
    [StringValue("cln5")] ClearFormatting = 13,
    [StringValue("cln6")] AddText = 14,
    [StringValue("cln7")] SplitText = 15,
    [StringValue("cln8")] ExtractText = 16,
    
    /// <summary>
    /// The three random tools take 17 to 19; RandomGenerator has its own statistics file name,
    /// while Shuffle and SelectRandomly share one with RandomSorter.
    /// </summary>
    [StringValue("rnd1")] RandomGenerator = 17,
    [StringValue("rnd2")] Shuffle = 18,
    [StringValue("rnd3")] SelectRandomly = 19,
    [StringValue("mcw")] MergeCells = 20,
    
    [StringValue("qt1")] QuickTools = 21,
    /// <summary>
    /// The QuickTools sub-tools use 211 to 218, which is the parent value 21 times ten plus one
    /// digit, so they stay clear of the sequential range 0 to 46.
    /// </summary>
    [StringValue("qtm")] QuickToolsMath = 211,
    [StringValue("qtt")] QuickToolsTransform = 212,
    [StringValue("qtd")] QuickToolsDeleteBlank = 213,
    [StringValue("qtf")] QuickToolsFilter = 214,
    [StringValue("qtv")] QuickToolsFormulaToValue = 215,
    [StringValue("qtp")] QuickToolsPicture = 216,
    [StringValue("qtc")] QuickToolsCopyToClipboard = 217,
    [StringValue("qts")] QuickToolsSameSelection = 218,
    /// <summary>
    /// ColumnsManager needs its explicit 22: declared after QuickToolsSameSelection = 218, an
    /// implicit value would have been 219, one more than the member above it, not the 22 that keeps
    /// 0 to 46 unbroken.
    /// </summary>
    [StringValue("qt2")] ColumnsManager = 22,
    
    [StringValue("rns")] RandomSorter = 23,
    [StringValue("aefr")] FindReplace = 24,
    [StringValue("fdd")] FuzzyDuplicateFinder = 25,
    [StringValue("spn")] SplitNames = 26,
    [StringValue("spt")] SplitTableWizard = 27,
    [StringValue("fbc")] FillBlankCells = 28,
    [StringValue("fbl")] FindBrokenLinks = 29,
    /// <summary>
    /// The three cell-selection tools take 30 to 32 with keys ssc1 to ssc3 and share one statistics
    /// file name.
    /// </summary>
    [StringValue("ssc1")] SelectSpecialCells = 30,
    [StringValue("ssc2")] SelectSpecialCellsByValue = 31,
    [StringValue("ssc3")] SelectSpecialCellsByValueColor = 32,
    [StringValue("cm")] CommentsManager = 33,
    [StringValue("wbm")] WorkbookManager = 34,
    [StringValue("cc")] CreateCards = 35,
    [StringValue("upt")] UnpivotTable = 36,
    [StringValue("clr1")] CountSumOneColor = 37,
    [StringValue("clr2")] CountSumAllColor = 38,
    [StringValue("transp")] TransposeRange = 39,
    [StringValue("flip")] FlipRange = 40,
    [StringValue("swap")] SwapRanges = 41,
    [StringValue("wtm")] Watermark = 42,
    [StringValue("tbl")] TableContent = 43,
    [StringValue("dtcalc")] DateTimeCalculator = 44,
    [StringValue("vlw")] VLookupWizard = 45,
    /// <summary>
    /// CompareWorksheets closes the sequential range at 46; a new tool declared after it would take
    /// 47 unless given another number.
    /// </summary>
    [StringValue("cmp")] CompareWorksheets = 46,
  }

  /// <summary>
  /// Each Addin member's string key reappears here as a constant of the same name, usable where a
  /// compile-time string is required, such as a switch case label or an attribute argument.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public static class PropertyNames {
    /// <summary>
    /// HardwareId and VersionTrialTrialDays are keys outside the tool list; no Addin member uses id
    /// or v, so they stay distinct from every tool key.
    /// </summary>
    public const string HardwareId = "id";
    public const string VersionTrialTrialDays = "v";

    public const string UlitmateSuite = "us";
    public const string MergeTableWizard = "mtw";
    public const string DuplicateRemover = "dre1";
    public const string DedupeTable = "dre2";
    public const string CompareTwoTable = "dre3";
    public const string CombineWorksheets = "cww1";
    public const string CopySeveralSheets = "cww2";
    public const string ConsolidateWorksheets = "cww3";
    public const string CombineRowsWizard = "crw";
    
    public const string TrimSpaces = "cln1";
    public const string RemoveCharacters = "cln2";
    public const string ChangeCase = "cln3";
    public const string ConvertText = "cln4";
    public const string ClearFormatting = "cln5";
    public const string AddText = "cln6";
    public const string SplitText = "cln7";
    public const string ExtractText = "cln8";
    
    public const string RandomGenerator = "rnd1";
    public const string Shuffle = "rnd2";
    public const string SelectRandomly = "rnd3";
    public const string MergeCells = "mcw";
    
    /// <summary>
    /// QuickTools uses qt1 and ColumnsManager qt2, while the QuickTools sub-tools take three-letter
    /// keys starting with qt.
    /// </summary>
    public const string QuickTools = "qt1";
    public const string QuickToolsMath = "qtm";
    public const string QuickToolsTransform = "qtt";
    public const string QuickToolsDeleteBlank = "qtd";
    public const string QuickToolsFilter = "qtf";
    public const string QuickToolsFormulaToValue = "qtv";
    public const string QuickToolsPicture = "qtp";
    public const string QuickToolsCopyToClipboard = "qtc";
    public const string QuickToolsSameSelection = "qts";
    public const string ColumnsManager = "qt2";
    
    public const string RandomSorter = "rns";
    public const string FindReplace = "aefr";
    public const string FuzzyDuplicateFinder = "fdd";
    public const string SplitNames = "spn";
    public const string SplitTableWizard = "spt";
    public const string FillBlankCells = "fbc";
    public const string FindBrokenLinks = "fbl";
    public const string SelectSpecialCells = "ssc1";
    public const string SelectSpecialCellsByValue = "ssc2";
    public const string SelectSpecialCellsByValueColor = "ssc3";
    public const string CommentsManager = "cm";
    public const string WorkbookManager = "wbm";
    public const string CreateCards = "cc";
    public const string UnpivotTable = "upt";
    public const string CountSumOneColor = "clr1";
    public const string CountSumAllColor = "clr2";
    public const string TransposeRange = "transp";
    public const string FlipRange = "flip";
    public const string SwapRanges = "swap";
    public const string Watermark = "wtm";
    public const string TableContent = "tbl";
    public const string DateTimeCalculator = "dtcalc";
    public const string VLookupWizard = "vlw";
    public const string CompareWorksheets = "cmp";
  }
  #endregion enums



  /// <summary>
  /// Builds each tool's file name from a base name, the version suffix and the extension, all
  /// folded into one constant at compile time; several tools share a base name, so a file name does
  /// not identify a single tool.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public static class StatisticFileNames {
    /// <summary>
    /// Changing version or ext renames every file at once: with the values here, UlitmateSuite
    /// becomes Statistic_UlitmateSuite_2016.xml.
    /// </summary>
    public const string version = "_2016";
    public const string ext = ".xml";

    public const string UlitmateSuite = "Statistic_UlitmateSuite" + version + ext;
    public const string MergeTableWizard = "Statistic_MergeTableWizard" + version + ext;
    public const string DuplicateRemover = "Statistic_DuplicateRemover" + version + ext;
    /// <summary>
    /// DedupeTable and CompareTwoTable reuse the DuplicateRemover file name, matching their shared
    /// dre key prefix.
    /// </summary>
    public const string DedupeTable = "Statistic_DuplicateRemover" + version + ext;
    public const string CompareTwoTable = "Statistic_DuplicateRemover" + version + ext;
    /// <summary>
    /// All three cww tools resolve to the ConsolidateWorksheets file name, including
    /// CombineWorksheets and CopySeveralSheets.
    /// </summary>
    public const string CombineWorksheets = "Statistic_ConsolidateWorksheets" + version + ext;
    public const string CopySeveralSheets = "Statistic_ConsolidateWorksheets" + version + ext;
    public const string ConsolidateWorksheets = "Statistic_ConsolidateWorksheets" + version + ext;
    public const string CombineRowsWizard = "Statistic_CombineRowsWizard" + version + ext;

    public const string TrimSpaces = "Statistic_CellCleaner" + version + ext;
    public const string RemoveCharacters = "Statistic_CellCleaner" + version + ext;
    public const string ChangeCase = "Statistic_CellCleaner" + version + ext;
    public const string ConvertText = "Statistic_CellCleaner" + version + ext;
    public const string ClearFormatting = "Statistic_CellCleaner" + version + ext;
    public const string AddText = "Statistic_CellCleaner" + version + ext;
    public const string SplitText = "Statistic_CellCleaner" + version + ext;
    public const string ExtractText = "Statistic_CellCleaner" + version + ext;

    public const string RandomGenerator = "Statistic_RandomGenerator" + version + ext;
    public const string Shuffle = "Statistic_RandomSorter" + version + ext;
    public const string SelectRandomly = "Statistic_RandomSorter" + version + ext;
    public const string RandomSorter = "Statistic_RandomSorter" + version + ext;

    public const string MergeCells = "Statistic_MergeCells" + version + ext;

    public const string QuickTools = "Statistic_QuickTools" + version + ext;
    /// <summary>
    /// ColumnsManager shares the QuickTools file name, just as its qt2 key sits beside qt1.
    /// </summary>
    public const string ColumnsManager = "Statistic_QuickTools" + version + ext;

    public const string FindReplace = "Statistic_FindReplace" + version + ext;
    public const string FuzzyDuplicateFinder = "Statistic_FuzzyDuplicateFinder" + version + ext;
    public const string SplitNames = "Statistic_SplitNames" + version + ext;
    public const string SplitTableWizard = "Statistic_SplitTableWizard" + version + ext;
    public const string FillBlankCells = "Statistic_FillBlankCells" + version + ext;
    public const string FindBrokenLinks = "Statistic_FindBrokenLinks" + version + ext;
    public const string SelectSpecialCells = "Statistic_SelectSpecialCells" + version + ext;
    public const string SelectSpecialCellsByValue = "Statistic_SelectSpecialCells" + version + ext;
    public const string SelectSpecialCellsByValueColor = "Statistic_SelectSpecialCells" + version + ext;
    public const string CommentsManager = "Statistic_CommentsManager" + version + ext;
    public const string WorkbookManager = "Statistic_WorkbookManager" + version + ext;
    public const string CreateCards = "Statistic_CreateCards" + version + ext;
    public const string UnpivotTable = "Statistic_UnpivotTable" + version + ext;
    /// <summary>
    /// Both color count-and-sum tools resolve to one CountSum file name.
    /// </summary>
    public const string CountSumOneColor = "Statistic_CountSum" + version + ext;
    public const string CountSumAllColor = "Statistic_CountSum" + version + ext;
    public const string TransposeRange = "Statistic_TransposeRange" + version + ext;
    /// <summary>
    /// FlipRange and SwapRanges resolve to the same file name, so both map to a single file.
    /// </summary>
    public const string FlipRange = "Statistic_FlipSwopRange" + version + ext;
    public const string SwapRanges = "Statistic_FlipSwopRange" + version + ext;
    public const string Watermark = "Statistic_Watermark" + version + ext;
    public const string TableContent = "Statistic_TableContent" + version + ext;
    public const string CompareWorksheets = "Statistic_CompareWorksheets" + version + ext;
  }

  /// <summary>
  /// Picks start, finish or both as a single value. It is not a Flags enum, so StartAndFinish is
  /// its own value, 2. It is not OnlyStart combined with OnlyFinish, which would give 0 | 1 = 1,
  /// the value of OnlyFinish.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public enum IncreaseType {
    OnlyStart,
    OnlyFinish,
    StartAndFinish
  }
}
