using Microsoft.Office.Core;

namespace ObroVik.AddIns.XL {

  /// <summary>
  ///   ObroVik Ribbon UI constants
  ///   Auto generated
  /// </summary>
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public static class RibbonUISingle
  {

    /// <summary>
    ///   RibbonUI button component IDs
    ///   Auto generated. Do not edit. All changes will be lost.
    /// </summary>
    public struct ButtonId
    {
      public const string ButtonTrimSpacesId = "TabIxnenex_GroupClean_ButtonTrimSpaces";
      public const string ButtonRemoveUnwantedCharsId = "TabIxnenex_GroupClean_ButtonRemoveUnwantedChars";
      public const string ButtonChangeCaseId = "TabIxnenex_GroupClean_ButtonChangeCase";
      public const string ButtonConvertTextId = "TabIxnenex_GroupClean_ButtonConvertText";
      public const string ButtonClearFormattingId = "TabIxnenex_GroupClean_ButtonClearFormatting";
      public const string ButtonAddTextId = "TabIxnenex_GroupClean_ButtonAddText"; 
      public const string ButtonSplitTextId = "TabIxnenex_GroupClean_ButtonSplitText";
      public const string ButtonExtractTextId = "TabIxnenex_GroupClean_ButtonExtractText";
      public const string ButtonCombineRowsId = "TabIxnenex_GroupMerge_CombineRows";
      public const string ButtonMergeCellsId = "TabIxnenex_GroupMerge_MergeCells";
      public const string ButtonMergeTwoTablesId = "TabIxnenex_GroupMerge_MergeTwoTables";
      public const string ButtonCombineWorksheetsId = "TabIxnenex_GroupMerge_CombineWorksheets";
      public const string ButtonCopySeveralWorksheetsId = "TabIxnenex_GroupMerge_CopySeveralWorksheets";
      public const string ButtonConsolidateWorksheetsId = "TabIxnenex_GroupMerge_ConsolidateWorksheets";
      public const string ButtonDuplicateRemoverId = "TabIxnenex_GroupDedupe._DuplicateRemover";
      public const string ButtonDedupeTableId = "TabIxnenex_GroupDedupe_DedupeTable";
      public const string ButtonCompareTwoTablesId = "TabIxnenex_GroupDedupe_CompareTwoTables"; 
      public const string ButtonFindFuzzyMatchesId = "TabIxnenex_GroupDedupe_ButtonFindFuzzyMatches";
      public const string ButtonOnAllOpenWorkbooksId = "TabIxnenexToolbox_GroupSearch_ButtonOnAllOpenWorkbooks";
      public const string ButtonFindBrokenLinksId = "TabIxnenexToolbox_GroupSearch_ButtonFindBrokenLinks";
      public const string ButtonSelectSpecialCellsId = "TabIxnenexToolbox_GroupSearch_ButtonSelectSpecialCells";
      public const string ButtonSelectByValueId = "TabIxnenexToolbox_GroupSearch_ButtonSelectByValue";
      public const string ButtonRandomGeneratorId = "TabIxnenex_GroupRandomize_ButtonRandomGenerator";
      public const string ButtonShuffleId = "TabIxnenex_GroupRandomize_ButtonShuffle";
      public const string ButtonSelectRandomlyId = "TabIxnenex_GroupRandomize_ButtonSelectRandomly";
      public const string SearchAreaRibbonDropDownId = "TabIxnenex_GroupSelectBy_SearchAreaRibbonDropDown";
      public const string DropDownActiveSheetItemId = "TabIxnenex_GroupSelectBy_SearchAreaRibbonDropDown.DropDownActiveSheetItem";
      public const string DropDownActiveBookItemId = "TabIxnenex_GroupSelectBy_SearchAreaRibbonDropDown.DropDownActiveBookItem";
      public const string DropDownAllBooksItemId = "TabIxnenex_GroupSelectBy_SearchAreaRibbonDropDown.DropDownAllBooksItem";
      public const string SearchByValueCheckBoxId = "TabIxnenex_GroupSelectBy_SearchByValueCheckBox";
      public const string SearchByColorCheckBoxId = "TabIxnenex_GroupSelectBy_SearchByColorCheckBox";
      public const string ButtonSelectByColorId = "TabIxnenex_GroupSelectBy_SelectButton";
      public const string ButtonSplitNamesId = "TabIxnenex_GroupSplit_SplitNames";
      public const string ButtonSplitTableId = "TabIxnenex_GroupSplit_ButtonSplitTable";
      public const string ButtonSumOneColorId = "TabIxnenex_GroupSumByColor_ButtonSumOneColor";
      public const string ButtonSumByColorId = "TabIxnenex_GroupSumByColor_ButtonSumByColor"; 
      public const string ButtonCommentsManagerId = "TabIxnenexToolbox_GroupComment_ButtonCommentsManager"; 
      public const string ButtonFillBlankCellsId = "TabIxnenexToolbox_GroupProcess_ButtonFillBlankCells"; 
      public const string ButtonWorkbookManagerId = "TabIxnenexToolbox_GroupManage_ButtonWorkbookManager"; 
      public const string ButtonDateTimeCalculateId = "TabIxnenexToolbox_Calculate_DateTimeCalculate"; 
      public const string ButtonColumnManagerId = "TabIxnenexQuickTools_GroupColumns_ButtonColumnManager"; 
      public const string ButtonApplyId = "TabIxnenexQuickTools_GroupFilterby_ButtonApply"; 
      public const string ButtonClearId = "TabIxnenexQuickTools_GroupFilterby_ButtonClear"; 
      public const string ButtonEmptyRowsId = "TabIxnenexQuickTools_GroupClean_ButtonEmptyRows"; 
      public const string ButtonEmptyColumnsId = "TabIxnenexQuickTools_GroupClean_ButtonEmptyColumns"; 
      public const string ButtonEmptySheetsId = "TabIxnenexQuickTools_GroupClean_ButtonEmptySheets"; 
      public const string DropDowOperationId = "TabIxnenexQuickTools_GroupCalculate_DropDowOperation"; 
      public const string EditBoxValueId = "TabIxnenexQuickTools_GroupCalculate_EditBoxValue";
      public const string BoxOperationId = "TabIxnenexQuickTools_GroupCalculate_BoxOperation";
      public const string ButtonApplyCalculationsId = "TabIxnenexQuickTools_GroupCalculate_ButtonApply"; 
      public const string MenuApplyRecentId = "TabIxnenexQuickTools_GroupCalculate_MenuApplyRecent";
      public const string CheckBoxExternalReferenceId = "TabIxnenexQuickTools_GroupCopyAddress_CheckBoxExternalReference";
      public const string CheckBoxAbsoluteReferenceId = "TabIxnenexQuickTools_GroupCopyAddress_CheckBoxAbsoluteReference";
      public const string ButtonAddresstoClipboardId = "TabIxnenexQuickTools_GroupCopyAddress_ButtonAddresstoClipboard"; 
      public const string BoxAddresstoClipboardId = "TabIxnenexQuickTools_GroupCopyAddress_BoxAddresstoClipboard";
      public const string ButtonToValueId = "TabIxnenexQuickTools_GroupConvertFormulas_ButtonToValue"; 
      public const string ButtonToRelativeId = "TabIxnenexQuickTools_GroupConvertFormulas_ButtonToRelative"; 
      public const string ButtonToAbsoluteId = "TabIxnenexQuickTools_GroupConvertFormulas_ButtonToAbsolute";
      public const string ButtonSyncSelectionId = "TabIxnenexQuickTools_GroupManage_ButtonSyncSelection"; 
      public const string ButtonInsertPictureId = "TabIxnenexQuickTools_GroupComment_ButtonInsertPicture"; 
      public const string GalleryChangeShapeId = "TabIxnenexQuickTools_GroupComment_GalleryChangeShape";
      public const string ButtonHelpId = "TabIxnenexQuickTools_GroupAbout_ButtonHelp"; 
      public const string ButtonAboutId = "TabIxnenexQuickTools_GroupAbout_ButtonAbout"; 
      public const string ButtonSupportId = "TabIxnenexQuickTools_GroupAbout_ButtonSupport"; 
      public const string ButtonActivateId = "TabIxnenexQuickTools_GroupAbout_ButtonActivate";
    }

    /// <summary>
    ///   RibbonUI group component IDs
    ///   Auto generated. Do not edit. All changes will be lost.
    /// </summary>
    public struct GroupId
    {
      public const string GroupClean = "TabIxnenex_GroupClean";
      public const string GroupMerge = "TabIxnenex_GroupMerge";
      public const string GroupDedupe = "TabIxnenex_GroupDedupe";
      public const string GroupRandomize = "TabIxnenex_GroupRandomize";
      public const string GroupSelectBy = "TabIxnenex_GroupSelectBy";
      public const string GroupSplit = "TabIxnenex_GroupSplit";
      public const string GroupSumByColor = "TabIxnenex_GroupSumByColor"; 
      public const string GroupCalculate = "TabIxnenexToolbox_Calculate"; 
      public const string GroupSearch = "TabIxnenexToolbox_GroupSearch"; 
      public const string GroupComment = "TabIxnenexToolbox_GroupComment"; 
      public const string GroupProcess = "TabIxnenexToolbox_GroupProcess"; 
      public const string GroupManage = "TabIxnenexToolbox_GroupManage"; 
      public const string GroupQTColumns = "TabIxnenexQuickTools_GroupColumns"; 
      public const string GroupQTFilterby = "TabIxnenexQuickTools_GroupFilterby"; 
      public const string GroupQTClean = "TabIxnenexQuickTools_GroupClean"; 
      public const string GroupQTCalculate = "TabIxnenexQuickTools_GroupCalculate"; 
      public const string GroupQTCopyAddress = "TabIxnenexQuickTools_GroupCopyAddress"; 
      public const string GroupQTConvertFormulas = "TabIxnenexQuickTools_GroupConvertFormulas"; 
      public const string GroupQTManage = "TabIxnenexQuickTools_GroupManage"; 
      public const string GroupQTComment = "TabIxnenexQuickTools_GroupComment"; 
      public const string GroupQTAbout = "TabIxnenexQuickTools_GroupAbout";
    }

    /// <summary>
    ///   RibbonUI tab component IDs
    ///   Auto generated. Do not edit. All changes will be lost.
    /// </summary>
    public struct TabId
    {
      public const string TabIxnenex = "TabIxnenex";
      public const string TabToolbox = "TabIxnenexToolbox";
      public const string TabQT = "TabIxnenexQuickTools";
    }
  }

  /// <summary>
  ///   Collection Constants
  ///   Auto-generated. Do not edit.
  /// </summary>
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public static class ToolboxInfoPro
  {
    public const string CollectionName = "IxneNex.com Toolbox for Excel";
    public const string CollectionNameFull = "IxneNex.com Toolbox for Microsoft Excel";
    public const string ProductCollection_Name = CollectionNameFull;
    public const string ProtKey = "Ixnenex\\Toolbox for Microsoft Excel";
    public const string ProductKeyPrefix = "ETLBX";
    public const string ProductBuyPage = "http://www.toolbox-vendor.example/purchase/index.php?r1=purchase&r2=excel-toolbox&r3=about";
    public const string ProductHomePage = "http://www.toolbox-vendor.example/excel-toolbox/index.php?r1=visitsite&r2=xl-toolbox&r3=about";
    public const string ProductUninstallCode = "{AA3C0565-C5BC-4643-8108-B0AD44C39298}";
    public const string ProductHelpFile = "help_cl.chm";
  }

  /// <summary>
  ///   adxExcelCollection Constants
  ///   Auto-generated. Do not edit.
  /// </summary>
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public static class adxExcelCollection
  {
    public const string Version = "2013.2.0";
  }
}
