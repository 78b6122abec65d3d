/*
 * Holds, as compile-time string constants, the identifiers that name the controls of two ribbon
 * tabs, split into nested structs by kind of control: tabs, groups, boxes, menus, buttons,
 * separators, plus a set of short codes. Most values are built as a path of segments joined by
 * underscores: a tab identifier, then a group, then optionally a box or menu, then the control
 * itself. A child's value therefore starts with its parent's value from another struct. No method
 * reads or builds these values here; code that compares against them by value must use exactly the
 * same text, so renaming one string changes which control it matches.
 */
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.XL
{
    /// <summary>
    /// ComVisible(false) keeps this type out of COM type information even if the assembly exposes
    /// its other public types to COM. The class is static and only nests the constant containers
    /// below, so it has no instances and no state.
    /// </summary>
    [ComVisible(false)]
    public static class RibbonUI
    {
        #region Constants

        /// <summary>
        /// Each nested struct holds only const fields, so it serves as a named grouping. An
        /// instance would carry no data. Because the values are const, the C# compiler copies them
        /// into every assembly that references them, so changing a value means rebuilding those
        /// callers too.
        /// </summary>
        public struct BoxId
        {
            /// <summary>
            /// Box values take the form tab, group, then Box plus a number. The number tells apart
            /// the boxes within one group and restarts at 1 in each group, for example Merge has
            /// Box1 and Box2 while Dedupe has only Box1.
            /// </summary>
            public const string BoxGroupMerge1Id = "TabIxnenexData_GroupMerge_Box1";
            public const string BoxGroupMerge2Id = "TabIxnenexData_GroupMerge_Box2";
            public const string BoxGroupDedupe1Id = "TabIxnenexData_GroupDedupe_Box1";
            public const string BoxGroupText1Id = "TabIxnenexData_GroupText_Box1";
            public const string BoxGroupText2Id = "TabIxnenexData_GroupText_Box2";
            public const string BoxGroupManage1Id = "TabIxnenexData_GroupManage_Box1";
            public const string BoxGroupManage2Id = "TabIxnenexData_GroupManage_Box2";
            public const string BoxGroupManage3Id = "TabIxnenexData_GroupManage_Box3";
            public const string BoxGroupDateTime1Id = "TabIxnenexTools_GroupDateTime_Box1";
            public const string BoxGroupTransform1Id = "TabIxnenexTools_GroupTransform_Box1";
            public const string BoxGroupTransform2Id = "TabIxnenexTools_GroupTransform_Box2";
            public const string BoxGroupTransform3Id = "TabIxnenexTools_GroupTransform_Box3";
            public const string BoxGroupSearch1Id = "TabIxnenexTools_GroupSearch_Box1";
            public const string BoxGroupSearch2Id = "TabIxnenexTools_GroupSearch_Box2";
            /// <summary>
            /// This value keeps the Search group prefix but ends in BoxSelect rather than a number,
            /// so it does not follow the numbered pattern of its neighbours.
            /// </summary>
            public const string BoxGroupSelectById = "TabIxnenexTools_GroupSearch_BoxSelect";
            /// <summary>
            /// These three values nest one level deeper: each begins with the full value of
            /// BoxGroupSearch2Id and appends a further box segment. Filter, Find and Sync thus sit
            /// inside the second Search box.
            /// </summary>
            public const string BoxGroupSearch2FilterId = "TabIxnenexTools_GroupSearch_Box2_BoxFilter";
            public const string BoxGroupSearch2FindId = "TabIxnenexTools_GroupSearch_Box2_BoxFind";
            public const string BoxGroupSearch2SyncId = "TabIxnenexTools_GroupSearch_Box2_BoxSync";
            public const string BoxGroupCalculate1Id = "TabIxnenexTools_GroupCalculate_Box1";
            public const string BoxGroupCalculate2Id = "TabIxnenexTools_GroupCalculate_Box2";
            public const string BoxGroupCalculate3Id = "TabIxnenexTools_GroupCalculate_Box3";
            public const string BoxGroupUtilities1Id = "TabIxnenexTools_GroupUtilities_Box1";
            public const string BoxGroupUtilities2Id = "TabIxnenexTools_GroupUtilities_Box2";
            public const string BoxGroupUtilities3Id = "TabIxnenexTools_GroupUtilities_Box3";
            /// <summary>
            /// As with the Search boxes, Copy, Convert and Comments each append a box segment to
            /// the full value of BoxGroupUtilities2Id, placing them inside the second Utilities
            /// box.
            /// </summary>
            public const string BoxGroupUtilities2CopyId = "TabIxnenexTools_GroupUtilities_Box2_BoxCopy";
            public const string BoxGroupUtilities2ConvertId = "TabIxnenexTools_GroupUtilities_Box2_BoxConvert";
            public const string BoxGroupUtilities2CommentsId = "TabIxnenexTools_GroupUtilities_Box2_BoxComments";
        }

        /// <summary>
        /// Each value ends in a control segment after its tab, group and, for menu items, menu
        /// segment. The Us prefix on most member names is not reflected in the values, which carry
        /// only the path segments.
        /// </summary>
        public struct ButtonId
        {
            /// <summary>
            /// These three values each start with MenuId.BoxMenuBuyNowId followed by an underscore,
            /// which places them as items of that menu. For example, BoxMenuBuyNowId plus
            /// "_ButtonBuyNow" gives this value.
            /// </summary>
            public const string ButtonBuyNowId = "TabIxnenexData_GroupUltimateSuite_MenuBuyNow_ButtonBuyNow";
            public const string ButtonSpecialOfferId = "TabIxnenexData_GroupUltimateSuite_MenuBuyNow_ButtonSpecialOffer";
            public const string ButtonActivateId = "TabIxnenexData_GroupUltimateSuite_MenuBuyNow_ButtonActivateLicense";
            /// <summary>
            /// Unlike its neighbours, this value has no menu segment and hangs directly off the
            /// UltimateSuite group.
            /// </summary>
            public const string ButtonUpdateId = "TabIxnenexData_GroupUltimateSuite_UpdateAvailable";
            /// <summary>
            /// The Help items from here down to ButtonAboutId all extend MenuId.BoxMenuHelpId with
            /// a Button segment.
            /// </summary>
            public const string ButtonOnlineHelpId = "TabIxnenexData_GroupUltimateSuite_MenuHelp_ButtonOnlineHelp";
            public const string ButtonForumsId = "TabIxnenexData_GroupUltimateSuite_MenuHelp_ButtonForums";
            public const string ButtonHelpEMailId = "TabIxnenexData_GroupUltimateSuite_MenuHelp_ButtonHelpEMail";
            public const string ButtonShowTourId = "TabIxnenexData_GroupUltimateSuite_MenuHelp_ButtonTour";
            public const string ButtonTeamViewerId = "TabIxnenexData_GroupUltimateSuite_MenuHelp_ButtonTeamViewer";
            public const string ButtonOnlineConciergeId = "TabIxnenexData_GroupUltimateSuite_MenuHelp_ButtonOnlineConcierge";
            public const string ButtonCheckUpdatesId = "TabIxnenexData_GroupUltimateSuite_MenuHelp_ButtonUpdates";
            public const string ButtonAboutId = "TabIxnenexData_GroupUltimateSuite_MenuHelp_ButtonAbout";
            /// <summary>
            /// Despite the ButtonId container, the value marks a check box. This one and the next
            /// extend MenuId.BoxMenuOptionsId, not the Help menu.
            /// </summary>
            public const string CheckBoxCheckForUpdatesId = "TabIxnenexData_GroupUltimateSuite_MenuOptions_CheckBoxCheckForUpdates";
            public const string ButtonResetLicenseKeyId = "TabIxnenexData_GroupUltimateSuite_MenuOptions_ButtonChangeLicenseKey";
            /// <summary>
            /// From here the values belong to the Merge group of the Data tab and share the prefix
            /// in GroupId.GroupMergeId.
            /// </summary>
            public const string ButtonUsMergeTablesId = "TabIxnenexData_GroupMerge_MergeTables";
            public const string ButtonUsCombineRowsId = "TabIxnenexData_GroupMerge_CombineRows";
            public const string ButtonUsCombineSheetsId = "TabIxnenexData_GroupMerge_CombineSheets";
            public const string ButtonUsConsolidateSheetsId = "TabIxnenexData_GroupMerge_ConsolidateSheets";
            public const string ButtonUsCopySheetsId = "TabIxnenexData_GroupMerge_CopySheets";
            /// <summary>
            /// The four numbered Copy items extend MenuId.BoxMenuCopySheetsId. The numbers 1 to 4
            /// only keep the values distinct, and the code shown here gives them no further
            /// meaning.
            /// </summary>
            public const string ButtonUsCopySheetsMenu1Id = "TabIxnenexData_GroupMerge_MenuCopySheets_Copy1";
            public const string ButtonUsCopySheetsMenu2Id = "TabIxnenexData_GroupMerge_MenuCopySheets_Copy2";
            public const string ButtonUsCopySheetsMenu3Id = "TabIxnenexData_GroupMerge_MenuCopySheets_Copy3";
            public const string ButtonUsCopySheetsMenu4Id = "TabIxnenexData_GroupMerge_MenuCopySheets_Copy4";
            public const string ButtonUsMergeCellsId = "TabIxnenexData_GroupMerge_MergeCells";
            /// <summary>
            /// The three Merge items extend MenuId.BoxMenuMergeCellsId in the same numbered way as
            /// the Copy items above.
            /// </summary>
            public const string ButtonUsMergeCellsMenu1Id = "TabIxnenexData_GroupMerge_MenuMergeCells_Merge1";
            public const string ButtonUsMergeCellsMenu2Id = "TabIxnenexData_GroupMerge_MenuMergeCells_Merge2";
            public const string ButtonUsMergeCellsMenu3Id = "TabIxnenexData_GroupMerge_MenuMergeCells_Merge3";
            public const string ButtonUsVLookupId = "TabIxnenexData_GroupMerge_VLookup";
            public const string ButtonUsDuplicateRemoverId = "TabIxnenexData_GroupDedupe_DuplicateRemover";
            /// <summary>
            /// These four numbered items, and the fuzzy-match entry after them, all extend
            /// MenuId.BoxMenuDuplicateId.
            /// </summary>
            public const string ButtonUsDuplicateRemoverMenu1Id = "TabIxnenexData_GroupDedupe_MenuDuplicate_DuplicateRemover1";
            public const string ButtonUsDuplicateRemoverMenu2Id = "TabIxnenexData_GroupDedupe_MenuDuplicate_DuplicateRemover2";
            public const string ButtonUsDuplicateRemoverMenu3Id = "TabIxnenexData_GroupDedupe_MenuDuplicate_DuplicateRemover3";
            public const string ButtonUsDuplicateRemoverMenu4Id = "TabIxnenexData_GroupDedupe_MenuDuplicate_DuplicateRemover4";
            /// <summary>
            /// A similar entry exists on the Tools tab as ButtonUsFindFuzzyMatches2Id. The two
            /// values differ in their tab, group and menu segments, so they remain separate
            /// controls; the 1 and 2 suffixes live only in the member names.
            /// </summary>
            public const string ButtonUsFindFuzzyMatches1Id = "TabIxnenexData_GroupDedupe_MenuDuplicate_ButtonFindFuzzyMatches";
            public const string ButtonUsQuickDedupeId = "TabIxnenexData_GroupDedupe_QuickDedupe";
            public const string ButtonUsCompareTablesId = "TabIxnenexData_GroupDedupe_CompareTables";
            /// <summary>
            /// The Text group entries have no menu segment. Each is the GroupId.GroupTextId value
            /// plus a Button segment.
            /// </summary>
            public const string ButtonUsTrimSpacesId = "TabIxnenexData_GroupText_ButtonTrimSpaces";
            public const string ButtonUsRemoveUnwantedCharsId = "TabIxnenexData_GroupText_ButtonRemoveUnwantedChars";
            public const string ButtonUsChangeCaseId = "TabIxnenexData_GroupText_ButtonChangeCase";
            public const string ButtonUsConvertTextId = "TabIxnenexData_GroupText_ButtonConvertText";
            public const string ButtonUsClearFormattingId = "TabIxnenexData_GroupText_ButtonClearFormatting";
            public const string ButtonUsAddTextId = "TabIxnenexData_GroupText_ButtonAddText";
            public const string ButtonUsSplitTextId = "TabIxnenexData_GroupText_ButtonSplitText";
            public const string ButtonUsExtractTextId = "TabIxnenexData_GroupText_ButtonExtractText";
            /// <summary>
            /// Paired with ButtonUsSplitNames2Id in the Transform group of the Tools tab. Both
            /// values end in SplitNames but differ in tab and group, so neither matches the other.
            /// </summary>
            public const string ButtonUsSplitNames1Id = "TabIxnenexData_GroupText_SplitNames";
            /// <summary>
            /// The Manage group entries follow the same flat tab, group, button pattern as the Text
            /// group.
            /// </summary>
            public const string ButtonUsWorkbookManagerId = "TabIxnenexData_GroupManage_ButtonWorkbookManager";
            public const string ButtonUsColumnManagerId = "TabIxnenexData_GroupManage_ButtonColumnManager";
            public const string ButtonUsWatermarksId = "TabIxnenexData_GroupManage_ButtonWatermarks";
            public const string ButtonUsTOCId = "TabIxnenexData_GroupManage_ButtonCreateTableOfContents";
            /// <summary>
            /// From here on, every value belongs to the Tools tab and starts with TabId.TabToolsId.
            /// </summary>
            public const string ButtonUsDateTimeCalculatorId = "TabIxnenexTools_GroupDateTime_ButtonDateTimeCalculator";
            public const string ButtonUsUnpivotTableId = "TabIxnenexTools_GroupTransform_ButtonUnpivotTable";
            public const string ButtonUsCardViewId = "TabIxnenexTools_GroupTransform_ButtonCardView";
            public const string ButtonUsSplitTableId = "TabIxnenexTools_GroupTransform_ButtonSplitTable";
            public const string ButtonUsTransposeTableId = "TabIxnenexTools_GroupTransform_ButtonTransposeTable";
            public const string ButtonUsSwopId = "TabIxnenexTools_GroupTransform_ButtonSwop";
            public const string ButtonUsVerticalFlipId = "TabIxnenexTools_GroupTransform_ButtonVerticalFlip";
            public const string ButtonUsHorizontalFlipId = "TabIxnenexTools_GroupTransform_ButtonHorizontalFlip";
            public const string ButtonUsEmptyRowsId = "TabIxnenexTools_GroupTransform_ButtonEmptyRows";
            public const string ButtonUsEmptyColumnsId = "TabIxnenexTools_GroupTransform_ButtonEmptyColumns";
            public const string ButtonUsEmptySheetsId = "TabIxnenexTools_GroupTransform_ButtonEmptySheets";
            public const string ButtonUsSplitNames2Id = "TabIxnenexTools_GroupTransform_SplitNames";
            public const string ButtonUsFillBlankCellsId = "TabIxnenexTools_GroupTransform_ButtonFillBlankCells";
            public const string ButtonUsFindAndReplaceId = "TabIxnenexTools_GroupSearch_ButtonFindAndReplace";
            /// <summary>
            /// These three entries and the fuzzy-match entry after them extend
            /// MenuId.BoxMenuFindId.
            /// </summary>
            public const string ButtonUsFindAllSheetsMenuId = "TabIxnenexTools_GroupSearch_MenuFind_ButtonFindAllSheets";
            public const string ButtonUsFindSelectionMenuId = "TabIxnenexTools_GroupSearch_MenuFind_ButtonFindSelection";
            public const string ButtonUsFindActiveSheetMenuId = "TabIxnenexTools_GroupSearch_MenuFind_ButtonFindActiveSheet";
            public const string ButtonUsFindFuzzyMatches2Id = "TabIxnenexTools_GroupSearch_MenuFind_ButtonFindFuzzyMatches";
            public const string ButtonUsSelectByValueColorId = "TabIxnenexTools_GroupSearch_ButtonSelectByValueColor";
            /// <summary>
            /// All entries from here through ButtonUsAdvancedSelectByValueMenuId extend
            /// MenuId.BoxMenuSelectId, including the three Chekbox values.
            /// </summary>
            public const string ButtonUsSelectSameValueMenuId = "TabIxnenexTools_GroupSearch_MenuSelect_ButtonSelectSameValue";
            public const string ButtonUsSelectSameBackgroundMenuId = "TabIxnenexTools_GroupSearch_MenuSelect_ButtonSelectSameBackground";
            public const string ButtonUsSelectSameFontColorMenuId = "TabIxnenexTools_GroupSearch_MenuSelect_ButtonSelectSameFontColor";
            /// <summary>
            /// Although they sit in ButtonId and their names end in MenuId, these three values
            /// carry a Chekbox segment instead of Button. Any lookup must use the text exactly as
            /// written.
            /// </summary>
            public const string ButtonUsSearchActiveSheetMenuId = "TabIxnenexTools_GroupSearch_MenuSelect_ChekboxSearchActiveSheet";
            public const string ButtonUsSearchAllSheetsMenuId = "TabIxnenexTools_GroupSearch_MenuSelect_ChekboxSearchAllSheets";
            public const string ButtonUsSearchAllBooksMenuId = "TabIxnenexTools_GroupSearch_MenuSelect_ChekboxSearchAllBooks";
            public const string ButtonUsAdvancedSelectSpecialCellsMenuId = "TabIxnenexTools_GroupSearch_MenuSelect_ButtonAdvancedSelectSpecialCells";
            public const string ButtonUsAdvancedSelectByValueMenuId = "TabIxnenexTools_GroupSearch_MenuSelect_ButtonAdvancedSelectByValue";
            /// <summary>
            /// Apply, Clear and Sync are plain Search group buttons with no menu segment, unlike
            /// the Select items above.
            /// </summary>
            public const string ButtonUsApplyFilterId = "TabIxnenexTools_GroupSearch_ButtonApplyFilter";
            public const string ButtonUsClearFilterId = "TabIxnenexTools_GroupSearch_ButtonClearFilter";
            public const string ButtonUsSyncSelectionId = "TabIxnenexTools_GroupSearch_ButtonSyncSelection";
            public const string ButtonUsFindBrokenLinksId = "TabIxnenexTools_GroupSearch_ButtonFindBrokenLinks";
            /// <summary>
            /// The four Sum entries extend MenuId.BoxMenuSumId, and the two Count entries after
            /// them extend MenuId.BoxMenuCountId. All six sit in the Search group.
            /// </summary>
            public const string ButtonUsSumAndCountOneColorMenuId = "TabIxnenexTools_GroupSearch_MenuSum_ButtonSumAndCountOneColor";
            public const string ButtonUsSumAndCountAllColorsMenuId = "TabIxnenexTools_GroupSearch_MenuSum_ButtonSumAndCountAllColors";
            public const string ButtonUsSumAndCountSameFontMenuId = "TabIxnenexTools_GroupSearch_MenuSum_ButtonSumAndCountSameFont";
            public const string ButtonUsSumAndCountSameBackgroundMenuId = "TabIxnenexTools_GroupSearch_MenuSum_ButtonSumAndCountSameBackground";
            public const string ButtonUsCountCharactersMenuId = "TabIxnenexTools_GroupSearch_MenuCount_ButtonCountCharacters";
            public const string ButtonUsCountWordsMenuId = "TabIxnenexTools_GroupSearch_MenuCount_ButtonCountWords";
            /// <summary>
            /// Ten numbered entries, 1 through 10, all extend MenuId.BoxMenuApplyId. The number is
            /// the only part that differs between them, so adding an eleventh means adding another
            /// constant.
            /// </summary>
            public const string ButtonUsApplyRecent1Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent1";
            public const string ButtonUsApplyRecent2Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent2";
            public const string ButtonUsApplyRecent3Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent3";
            public const string ButtonUsApplyRecent4Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent4";
            public const string ButtonUsApplyRecent5Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent5";
            public const string ButtonUsApplyRecent6Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent6";
            public const string ButtonUsApplyRecent7Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent7";
            public const string ButtonUsApplyRecent8Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent8";
            public const string ButtonUsApplyRecent9Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent9";
            public const string ButtonUsApplyRecent10Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent10";
            public const string ButtonUsCalculateId = "TabIxnenexTools_GroupCalculate_ButtonCalculate";
            /// <summary>
            /// These three values belong to the Calculate group but do not end in a Button segment.
            /// They end in DropDown, EditBox and Box segments.
            /// </summary>
            public const string DropDownOperationId = "TabIxnenexTools_GroupCalculate_DropDownOperation";
            public const string EditBoxValueId = "TabIxnenexTools_GroupCalculate_EditBoxValue";
            /// <summary>
            /// Its member name says EditBox, but the value ends in BoxOperation, without EditBox.
            /// Only the value matters when matching.
            /// </summary>
            public const string EditBoxOperationId = "TabIxnenexTools_GroupCalculate_BoxOperation";
            /// <summary>
            /// The three random entries extend MenuId.BoxMenuRandomizeId within the Utilities
            /// group.
            /// </summary>
            public const string ButtonUsRandomGeneratorMenuId = "TabIxnenexTools_GroupUtilities_MenuRandomize_ButtonRandomGenerator";
            public const string ButtonUsShuffleMenuId = "TabIxnenexTools_GroupUtilities_MenuRandomize_ButtonShuffle";
            public const string ButtonUsSelectRandomlyMenuId = "TabIxnenexTools_GroupUtilities_MenuRandomize_ButtonSelectRandomly";
            /// <summary>
            /// A plain Utilities button. The three entries after it extend MenuId.BoxMenuAddressId.
            /// </summary>
            public const string ButtonUsCopyAddressId = "TabIxnenexTools_GroupUtilities_ButtonCopyAddress";
            public const string ButtonUsAddressFullPathMenuId = "TabIxnenexTools_GroupUtilities_MenuAddress_ButtonAddressFullPath";
            public const string ButtonUsAddressRelativeReferenceMenuId = "TabIxnenexTools_GroupUtilities_MenuAddress_ButtonAddressRelativeReference";
            public const string ButtonUsAddressFullPathRelativeReferenceMenuId = "TabIxnenexTools_GroupUtilities_MenuAddress_ButtonAddressFullPathRelativeReference";
            /// <summary>
            /// The three conversion entries extend MenuId.BoxMenuConvertId.
            /// </summary>
            public const string ButtonUsConvertToValueMenuId = "TabIxnenexTools_GroupUtilities_MenuConvert_ButtonConvertToValue";
            public const string ButtonUsConvertToRelativeMenuId = "TabIxnenexTools_GroupUtilities_MenuConvert_ButtonConvertToRelative";
            public const string ButtonUsConvertToAbsoluteMenuId = "TabIxnenexTools_GroupUtilities_MenuConvert_ButtonConvertToAbsolute";
            /// <summary>
            /// A plain Utilities button. The two entries after it extend MenuId.BoxMenuCommentsId.
            /// </summary>
            public const string ButtonUsCommentsManagerId = "TabIxnenexTools_GroupUtilities_ButtonCommentsManager";
            public const string ButtonUsCommentsInsertPictureMenuId = "TabIxnenexTools_GroupUtilities_MenuComments_ButtonCommentsInsertPicture";
            public const string ButtonUsCommentsChangeShapeMenuId = "TabIxnenexTools_GroupUtilities_MenuComments_ButtonCommentsChangeShape";
        }

        /// <summary>
        /// Each group value is a TabId value plus an underscore and a group segment. Five groups
        /// sit under TabDataId and five under TabToolsId, and every box, menu, button and separator
        /// value above or below begins with one of these ten prefixes.
        /// </summary>
        public struct GroupId
        {
            public const string GroupUltimateSuiteId = "TabIxnenexData_GroupUltimateSuite";
            public const string GroupMergeId = "TabIxnenexData_GroupMerge";
            public const string GroupDedupeId = "TabIxnenexData_GroupDedupe";
            public const string GroupTextId = "TabIxnenexData_GroupText";
            public const string GroupManageId = "TabIxnenexData_GroupManage";
            /// <summary>
            /// The five Tools tab groups start here. The Search, Calculate and Utilities groups
            /// carry most of the menus in MenuId.
            /// </summary>
            public const string GroupSearchId = "TabIxnenexTools_GroupSearch";
            public const string GroupCalculateId = "TabIxnenexTools_GroupCalculate";
            public const string GroupUtilitiesId = "TabIxnenexTools_GroupUtilities";
            public const string GroupDateTimeId = "TabIxnenexTools_GroupDateTime";
            public const string GroupTransformId = "TabIxnenexTools_GroupTransform";
        }

        /// <summary>
        /// Unlike the other structs, these values are short codes with no tab or group path. They
        /// are lowercase letters, sometimes followed by a digit, with the two single capital
        /// letters below as the exception.
        /// </summary>
        public struct KeyTipId
        {
            /// <summary>
            /// Two-letter and one-letter codes such as "id" and "v" are short enough that they must
            /// not appear as a prefix of another code if a caller matches by prefix; this struct
            /// itself does no matching.
            /// </summary>
            public const string HardwareId = "id";
            public const string VersionTrialTrialDays = "v";
            public const string UlitmateSuite = "us";
            public const string MergeTableWizard = "mtw";
            /// <summary>
            /// Numbered codes share a stem: the three "dre" entries, the three "cww" entries, the
            /// eight "cln" entries, the three "rnd" entries and the three "ssc" entries. Only the
            /// trailing digit separates them.
            /// </summary>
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
            public const string QuickTools = "qt1";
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
            /// <summary>
            /// The stem "clr" is itself a code, and "clr1" and "clr2" extend it. The same holds for
            /// "fl" and its H and V variants.
            /// </summary>
            public const string CountSumByColorMenu = "clr";
            public const string CountSumOneColor = "clr1";
            public const string CountSumAllColor = "clr2";
            public const string TransposeRange = "transp";
            public const string FlipRange = "fl";
            /// <summary>
            /// FlipRangeH and FlipRangeV are single uppercase letters, not "fl" plus a suffix. They
            /// equal "fl" combined with a direction letter only if a caller joins them, which
            /// nothing here does.
            /// </summary>
            public const string FlipRangeH = "H";
            public const string FlipRangeV = "V";
            public const string SwapRanges = "sw";
            public const string Watermark = "wtm";
            public const string TableContent = "tbl";
        }

        /// <summary>
        /// Each menu value is a GroupId value plus a Menu segment. The BoxMenu prefix in the member
        /// names does not appear in the values, which contain no Box segment.
        /// </summary>
        public struct MenuId
        {
            /// <summary>
            /// The first three menus belong to Data tab groups. Their items in ButtonId start with
            /// these exact values followed by an underscore.
            /// </summary>
            public const string BoxMenuCopySheetsId = "TabIxnenexData_GroupMerge_MenuCopySheets";
            public const string BoxMenuMergeCellsId = "TabIxnenexData_GroupMerge_MenuMergeCells";
            public const string BoxMenuDuplicateId = "TabIxnenexData_GroupDedupe_MenuDuplicate";
            /// <summary>
            /// Flip and Remove extend GroupId.GroupTransformId, and the five after them extend
            /// GroupId.GroupSearchId.
            /// </summary>
            public const string BoxMenuFlipId = "TabIxnenexTools_GroupTransform_MenuFlip";
            public const string BoxMenuRemoveId = "TabIxnenexTools_GroupTransform_MenuRemove";
            public const string BoxMenuFindId = "TabIxnenexTools_GroupSearch_MenuFind";
            public const string BoxMenuSelectId = "TabIxnenexTools_GroupSearch_MenuSelect";
            public const string BoxMenuFilterId = "TabIxnenexTools_GroupSearch_MenuFilter";
            public const string BoxMenuSumId = "TabIxnenexTools_GroupSearch_MenuSum";
            public const string BoxMenuCountId = "TabIxnenexTools_GroupSearch_MenuCount";
            /// <summary>
            /// Apply belongs to the Calculate group. The ten ApplyRecent entries in ButtonId extend
            /// this value.
            /// </summary>
            public const string BoxMenuApplyId = "TabIxnenexTools_GroupCalculate_MenuApply";
            public const string BoxMenuRandomizeId = "TabIxnenexTools_GroupUtilities_MenuRandomize";
            public const string BoxMenuAddressId = "TabIxnenexTools_GroupUtilities_MenuAddress";
            public const string BoxMenuConvertId = "TabIxnenexTools_GroupUtilities_MenuConvert";
            public const string BoxMenuCommentsId = "TabIxnenexTools_GroupUtilities_MenuComments";
            /// <summary>
            /// The last three menus belong to the UltimateSuite group on the Data tab. They own the
            /// purchase, help and option entries in ButtonId.
            /// </summary>
            public const string BoxMenuBuyNowId = "TabIxnenexData_GroupUltimateSuite_MenuBuyNow";
            public const string BoxMenuHelpId = "TabIxnenexData_GroupUltimateSuite_MenuHelp";
            public const string BoxMenuOptionsId = "TabIxnenexData_GroupUltimateSuite_MenuOptions";
        }

        /// <summary>
        /// Separator values follow the tab, group, Separator pattern, except DefaultSeparator at
        /// the end.
        /// </summary>
        public struct SeparatorId
        {
            public const string SeparatorCopySheetsId = "TabIxnenexData_GroupMerge_SeparatorCopySheets";
            public const string SeparatorDuplicateRemoverId = "TabIxnenexData_GroupDedupe_SeparatorDuplicateRemover";
            /// <summary>
            /// The fuzzy-match separators come in two values on different tabs and groups,
            /// mirroring the two fuzzy-match entries in ButtonId.
            /// </summary>
            public const string SeparatorFindFuzzyMatches1Id = "TabIxnenexData_GroupDedupe_SeparatorFindFuzzyMatches";
            public const string SeparatorFindFuzzyMatches2Id = "TabIxnenexTools_GroupSearch_SeparatorFindFuzzyMatches";
            public const string SeparatorSelectColorId = "TabIxnenexTools_GroupSearch_SeparatorSelectColor";
            public const string SeparatorSelectValueId = "TabIxnenexTools_GroupSearch_SeparatorSelectValue";
            /// <summary>
            /// This value uses the Calculate group prefix, while the Sum menu entries in ButtonId
            /// use the Search group prefix, so the two do not share a path.
            /// </summary>
            public const string SeparatorSumByColorId = "TabIxnenexTools_GroupCalculate_SeparatorSumByColor";
            public const string SeparatorCopyAddressId = "TabIxnenexTools_GroupUtilities_SeparatorCopyAddress";
            /// <summary>
            /// Help, About and Options separators sit directly under the UltimateSuite group
            /// without a menu segment.
            /// </summary>
            public const string SeparatorHelpId = "TabIxnenexData_GroupUltimateSuite_SeparatorHelp";
            public const string SeparatorAboutId = "TabIxnenexData_GroupUltimateSuite_SeparatorAbout";
            public const string SeparatorOptionsId = "TabIxnenexData_GroupUltimateSuite_SeparatorOptions";
            /// <summary>
            /// This value has no tab or group and begins with an underscore. It is a bare suffix,
            /// unlike the full paths around it, and matches no other constant in this file as it
            /// stands.
            /// </summary>
            public const string DefaultSeparator = "_Separator";
        }

        /// <summary>
        /// The two tab values are the roots of every path in this file. Changing one would change
        /// the first segment of every group, box, menu, button and separator value under it.
        /// </summary>
        public struct TabId
        {
            /// <summary>
            /// Data tab value. It is the prefix of the Merge, Dedupe, Text, Manage and
            /// UltimateSuite group values.
            /// </summary>
            public const string TabDataId = "TabIxnenexData";
            /// <summary>
            /// Tools tab value. It is the prefix of the DateTime, Transform, Search, Calculate and
            /// Utilities group values.
            /// </summary>
            public const string TabToolsId = "TabIxnenexTools";
        }

        #endregion
    }
}
