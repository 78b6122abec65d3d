/*
 * Keeps the ribbon's tab and group identifiers and their captions in one static place, and holds
 * the button ids as constants. SharedControl pairs an id with a caption, and IdQ gives the id with
 * a "shared:" prefix. The static constructor builds all tab and group controls once. It reads the
 * system DPI to pick the two tab captions, using the shorter ones at 144 DPI or above. Button ids
 * are compile-time strings built as tab, group and button joined by dots.
 */
using System.Windows.Forms;
using ObroVik.AddIns.Common.Windows;

namespace ObroVik.AddIns.Common.XL
{
  public static class RibbonUI
  {
    /// <summary>
    /// Immutable id/caption pair: both fields are readonly and set only by the constructor.
    /// </summary>
    public class SharedControl
    {
      public readonly string Id;
      public readonly string Caption;

      public SharedControl(string id, string caption)
      {
        Id = id;
        Caption = caption;
      }

      /// <summary>
      /// Built on each read. For example, Id "TabIxnenex.GroupMerge" yields
      /// "shared:TabIxnenex.GroupMerge".
      /// </summary>
      public string IdQ
      {
        get { return "shared:" + Id; }
      }
    }

    /// <summary>
    /// These readonly statics can be assigned only in the static constructor below, so they stay
    /// null until it runs.
    /// </summary>
    public static readonly SharedControl TabIxnenex;
    public static readonly SharedControl TabIxnenexToolbox;
    public static readonly SharedControl TabIxnenexQuickTools;
    public static readonly SharedControl GroupMerge;
    public static readonly SharedControl GroupDedupe;
    public static readonly SharedControl GroupSplit;
    public static readonly SharedControl GroupClean;
    public static readonly SharedControl GroupRandomize;

    /// <summary>
    /// Each id starts with its group's id, for example GroupMerge's "TabIxnenex.GroupMerge" plus
    /// ".MergeTwoTables".
    /// </summary>
    public const string ButtonMergeTwoTablesId = "TabIxnenex.GroupMerge.MergeTwoTables";
    public const string ButtonCombineRowsId = "TabIxnenex.GroupMerge.CombineRows";
    public const string ButtonMergeCellsId = "TabIxnenex.GroupMerge.MergeCells";
    public const string ButtonConsolidateWorksheetsId = "TabIxnenex.GroupMerge.ConsolidateWorksheets";
    
    public const string ButtonDuplicateRemoverId = "TabIxnenex.GroupDedupe.DuplicateRemover";
    public const string ButtonDedupeTableId = "TabIxnenex.GroupDedupe.DedupeTable";
    public const string ButtonCompareTwoTablesId = "TabIxnenex.GroupDedupe.CompareTwoTables";
    public const string ButtonFindFuzzyMatchesId = "TabIxnenex.GroupDedupe.FindFuzzyMatches";

    public const string ButtonSplitTableId = "TabIxnenex.GroupSplit.ButtonSplitTable";
    public const string ButtonSplitNamesId = "TabIxnenex.GroupSplit.SplitNames";
    public const string ButtonExtractRowsToColumnsId = "TabIxnenex.GroupSplit.ButtonExtractRowstoColumns";
        
    public const string ButtonTrimSpaces = "TabIxnenex.GroupClean.ButtonTrimSpaces";
    public const string ButtonRemoveUnwantedChars = "TabIxnenex.GroupClean.ButtonRemoveUnwantedChars";
    public const string ButtonChangeCase = "TabIxnenex.GroupClean.ButtonChangeCase";
    public const string ButtonConvertText = "TabIxnenex.GroupClean.ButtonConvertText";
    public const string ButtonClearFormatting = "TabIxnenex.GroupClean.ButtonClearFormatting";
    public const string ButtonAddText = "TabIxnenex.GroupClean.ButtonAddText";
    public const string ButtonSplitText = "TabIxnenex.GroupClean.ButtonSplitText";
    public const string ButtonExtractText = "TabIxnenex.GroupClean.ButtonExtractText";

    /// <summary>
    /// Runs once, before the first use of a static field. Reading a const does not trigger it,
    /// because consts are inlined at the call site.
    /// </summary>
    static RibbonUI()
    {
      TabIxnenexQuickTools = new SharedControl("TabIxnenexQuickTools", "Quick Tools");
      GroupMerge = new SharedControl("TabIxnenex.GroupMerge", "Merge");
      GroupDedupe = new SharedControl("TabIxnenex.GroupDedupe", "Dedupe");
      GroupSplit = new SharedControl("TabIxnenex.GroupSplit", "Split");
      GroupClean = new SharedControl("TabIxnenex.GroupClean", "Clean");
      GroupRandomize = new SharedControl("TabIxnenex.GroupRandomize", "Randomize");

      // 96 DPI is 100% scaling, so the threshold of 144 is 150%.
      var dpi = WinAPI.GetSystemDpi;
      var largeDpi = dpi >= 144;
      // At 144 DPI the tab reads "AB Data"; at 96 DPI it reads "Ixnenex Data".
      TabIxnenex = new SharedControl("TabIxnenex", largeDpi ? "AB Data" : "Ixnenex Data");
      TabIxnenexToolbox = new SharedControl("TabIxnenexToolbox", largeDpi ? "AB Utilities" : "Ixnenex Utilities");
    }
  }
}
