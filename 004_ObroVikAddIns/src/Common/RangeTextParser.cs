/*
 * Holds a range reference as text and splits it into book name, sheet name and cell part, and
 * resolves the text through the shared Excel application to fill area, row, column and cell
 * counts. Text comes in through the SetRange overloads. The Range overload turns the range into an
 * address. The string overload resolves it and raises RangeChanging, so handlers can cancel or
 * swap the target. The internal overload saves the prior state, runs ValidateRange and then Parse,
 * and raises RangeChanged, restoring the saved state if a handler cancels. Parse compares the
 * parsed names with a reference worksheet to build RangeTextForActiveSheet, which drops the book
 * or sheet prefix when they match.
 */
using System;
using System.Text;
using Microsoft.Office.Interop.Excel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Globalization;
using ObroVik.AddIns.XL;
using System.Windows.Forms;

namespace ObroVik.AddIns.Common
{
    /// <summary>
    /// Parse the Range Text
    /// </summary>
    [ComVisible(false)]
    public class RangeTextParser : IExcelRangeRemember
    {
        #region ==================== Public Methods ====================

        /// <summary>
        /// Select the range in Excel
        /// </summary>
        /// <param name="hasHeader">True if has header row</param>
        public void SelectRange(bool hasHeader)
        {
            // Delegates to the internal overload with the shared Excel application. The bool
            // result is dropped here, but on failure that overload still clears Valid.
            SelectRange(ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp, hasHeader);
        }

        /// <summary>
        /// Select the range in Excel
        /// </summary>
        public void SelectRange()
        {
            // Same as the overload above with no header row, so the whole range is selected.
            SelectRange(ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp, false);
        }

        /// <summary>
        /// Returns the range as a Excel Range object
        /// </summary>
        public Microsoft.Office.Interop.Excel.Range GetRange()
        {
            // Resolves the stored full text as it is. The caller gets a new COM reference, or null
            // when resolving throws.
            return GetRange(_fullRangeText);
        }

        /// <summary>
        /// Returns the range as a Excel Range object
        /// </summary>
        public Microsoft.Office.Interop.Excel.Range GetRange(string rangeText)
        {
            Microsoft.Office.Interop.Excel.Range rng = null;
            // No error handler is passed, so an address Excel cannot resolve yields null instead
            // of an exception.
            rng = GetRangeByAddress(ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp, rangeText, null);
            return rng;
        }

        /// <summary>
        /// The source workbook name
        /// </summary>
        public string WorkbookName 
        { 
            get { return _workbookName; } 
        }

        /// <summary>
        /// The source worksheet name
        /// </summary>
        public string WorksheetName 
        { 
            get { return _sheetName; } 
        }

        /// <summary>
        /// True if range is empty
        /// </summary>
        public bool isEmpty 
        {
            // Whitespace-only text counts as empty. Only the text is checked, not whether it
            // resolves.
            get { return _fullRangeText.Trim().Length == 0; }
        }

        /// <summary>
        /// True if range is on active sheet
        /// </summary>
        public bool isActiveeSheet 
        { 
            get { return _isActiveeSheet; } 
        }

        /// <summary>
        /// True if range is on active book
        /// </summary>
        public bool isActiveBook 
        { 
            get { return _isActiveBook; } 
        }

        /// <summary>
        /// Number of areas in the Range selection
        /// </summary>
        public long AreasCount
        {
            // Set by ValidateRange; it stays 0 when the text does not resolve.
            get { return _areasCount; }
        }

        /// <summary>
        /// Number of cells in the Range
        /// </summary>
        public long CellsCount
        {
            // Rows times columns, filled only for a single-area range. For example, A1:C4 gives 4
            // * 3 = 12, while a two-area range leaves it 0.
            get { return _cellsCount; }
        }

        /// <summary>
        /// Number of header rows in the Range
        /// </summary>
        public long ListHeaderRows
        {
            // Read from Range.ListHeaderRows in ValidateRange.
            get { return _listHeaderRows; }
        }

        /// <summary>
        /// Rows count in the Range
        /// </summary>
        public long RowsCount
        {
            get { return _rowsCount; }
        }

        /// <summary>
        /// Columns count in the Range
        /// </summary>
        public long ColumnsCount
        {
            get { return _columnsCount; }
        }

        /// <summary>
        /// True if range is on active sheet
        /// </summary>
        public bool IsRangeOnActiveSheet()
        {
            // Uses the sheet-relative text, which keeps a book or sheet prefix whenever Parse
            // found the range off its reference sheet, so Excel resolves it to the same cells.
            return IsRangeOnActiveSheet(RangeTextForActiveSheet);
        }
        #endregion

        #region ==================== Static Methods ====================
        /// <summary>
        /// True if range is on active sheet. Full range text (without mark $)
        /// </summary>
        public static bool IsRangeOnActiveSheet(string rangeTextForSheet)
        {
            // Returns false when the active sheet is not a worksheet, such as a chart sheet,
            // because the as cast then gives null.
            bool retRes = false;
            _Worksheet xlActiveSheet = null;
            try
            {
                xlActiveSheet = ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp.ActiveSheet as _Worksheet;
                if (xlActiveSheet != null)
                {
                    retRes = IsRangeOnSheet(rangeTextForSheet, xlActiveSheet);
                }
            }
            finally
            {
                // The active sheet reference is released even if the comparison throws.
                if (xlActiveSheet != null) adxUtils.ReleaseComObject(xlActiveSheet);
                xlActiveSheet = null;
            }
            return retRes;
        }
        /// <summary>
        /// True if range is on worksheet. Full range text (without mark $)
        /// </summary>
        public static bool IsRangeOnSheet(string rangeTextForSheet, _Worksheet sheet)
        {
            // Compares by name: the sheet's own name and its workbook's name against the names of
            // the sheet and book that the text resolves to.
            String excelSheetName = String.Empty;
            String excelBookName = String.Empty;

            String rangeSheetName = String.Empty;
            String rangeBookName = String.Empty;

            excelSheetName = sheet.Name;
            _Workbook excelSheetParentBook = null;
            try
            {
                excelSheetParentBook = sheet.Parent as _Workbook;
                if (excelSheetParentBook != null)
                {
                    excelBookName = excelSheetParentBook.Name;
                }
            }
            finally
            {
                if (excelSheetParentBook != null) adxUtils.ReleaseComObject(excelSheetParentBook);
                excelSheetParentBook = null;
            }

            Microsoft.Office.Interop.Excel.Range rng = null;
            _Worksheet rangeSheet = null;
            _Workbook rangeSheetParentBook = null;
            try
            {
                // If the text does not resolve, rangeBookName and rangeSheetName stay empty, so
                // the comparisons below fail against a named sheet and book.
                rng = GetRangeByAddress(ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp, rangeTextForSheet, null);
                if (rng != null)
                {
                    rangeSheet = rng.Parent as _Worksheet;
                    if (rangeSheet != null)
                    {
                        rangeSheetName = rangeSheet.Name;
                        rangeSheetParentBook = rangeSheet.Parent as _Workbook;
                        if (rangeSheetParentBook != null)
                        {
                            rangeBookName = rangeSheetParentBook.Name;
                        }
                    }
                }
            }
            finally
            {
                if (rng != null) adxUtils.ReleaseComObject(rng);
                rng = null;

                if (rangeSheet != null) adxUtils.ReleaseComObject(rangeSheet);
                rangeSheet = null;

                if (rangeSheetParentBook != null) adxUtils.ReleaseComObject(rangeSheetParentBook);
                rangeSheetParentBook = null;
            }

            // The book is compared before the sheet, both ignoring case, so a sheet of the same
            // name in another workbook gives false.
            if (String.Compare(excelBookName, rangeBookName, StringComparison.OrdinalIgnoreCase) != 0) return false;
            if (String.Compare(excelSheetName, rangeSheetName, StringComparison.OrdinalIgnoreCase) != 0) return false;

            return true;
        }
        /// <summary>
        /// True if range is on worksheet. Full range text (without mark $)
        /// </summary>
        public static bool IsRangeOnBookSheet(String rangeTextBookName, String rangeTextSheetName, _Worksheet sheet)
        {
            // Same test as IsRangeOnSheet, but it takes the book and sheet names already split
            // out, so nothing is resolved through Excel. An empty name matches only an empty Excel
            // name, so the empty names that Parse leaves for unprefixed text give false here.
            String excelSheetName = String.Empty;
            String excelBookName = String.Empty;

            excelSheetName = sheet.Name;
            _Workbook excelSheetParentBook = null;
            try
            {
                excelSheetParentBook = sheet.Parent as _Workbook;
                if (excelSheetParentBook != null)
                {
                    excelBookName = excelSheetParentBook.Name;
                }
            }
            finally
            {
                if (excelSheetParentBook != null) adxUtils.ReleaseComObject(excelSheetParentBook);
                excelSheetParentBook = null;
            }

            if (String.Compare(excelBookName, rangeTextBookName, StringComparison.OrdinalIgnoreCase) != 0) return false;
            if (String.Compare(excelSheetName, rangeTextSheetName, StringComparison.OrdinalIgnoreCase) != 0) return false;

            return true;
        }
        #endregion

        #region ==================== Public Properties ====================

        /// <summary>
        /// Range text with SheetName
        /// 'SheetName'!Range
        /// </summary>
        public string RangeTextWithSheet
        {
            get
            {
                // No parsed sheet name means the text had no prefix, so the bare cell part is
                // returned.
                if (_sheetName.Length == 0)
                {
                    return RangeText;
                }

                // Parse strips quotes from the sheet name, so they are put back here, triggered
                // only by a space. For example, My Data with A1:B2 gives 'My Data'!A1:B2, while
                // Data gives Data!A1:B2.
                if (_sheetName.IndexOf(" ") > -1)
                    return String.Format("'{0}'!{1}", _sheetName, RangeText);
                else
                    return String.Format("{0}!{1}", _sheetName, RangeText);
            }
        }

        /// <summary>
        /// Range text with SheetName and BookName
        /// '[BookName]SheetName'!Range
        /// </summary>
        public string RangeTextWithBookAndSheet
        {
            get
            {
                // Without a book name this falls back to the sheet form, and from there to the
                // bare cell part.
                if (_workbookName.Length == 0)
                {
                    return RangeTextWithSheet;
                }

                // The book form always quotes the whole prefix. For example, book Report.xlsx,
                // sheet Data and A1 give '[Report.xlsx]Data'!A1.
                return String.Format("'[{0}]{1}'!{2}", _workbookName, _sheetName, RangeText);
            }
        }

        /// <summary>
        /// String for SheetName of range
        /// if sheet has space = 'SheetName'
        /// else = SheetName
        /// </summary>
        public string SheetNameForRange
        {
            get
            {
                // Same space rule as RangeTextWithSheet, but with no cell part.
                if (_sheetName.IndexOf(" ") > -1)
                    return String.Format("'{0}'", _sheetName);
                else
                    return String.Format("{0}", _sheetName);
            }
        }

        /// <summary>
        /// String for BookName with SheetName of range
        /// if sheet or book has space = '[BookName]SheetName'
        /// else have not space[BookName]SheetName
        /// </summary>
        public string BookAndSheetNameForRange
        {
            get
            {
                // A space in either name quotes the whole prefix. For example, My Book.xlsx with
                // Data gives '[My Book.xlsx]Data', while Book.xlsx with Data gives
                // [Book.xlsx]Data.
                if (_sheetName.IndexOf(" ") > -1 || _workbookName.IndexOf(" ") > -1)
                    return String.Format("'[{0}]{1}'", _workbookName, _sheetName);
                else
                    return String.Format("[{0}]{1}", _workbookName, _sheetName);
            }
        }

        /// <summary>
        /// The text as last set, before splitting. SetRange compares new input against it, ignoring
        /// case.
        /// </summary>
        public string FullRangeText
        {
            get { return _fullRangeText; }
        }

        /// <summary>
        /// Read-only view of the text built by UpdateRangeTextForActiveSheet. Writes go through the
        /// private property below, so the change event fires.
        /// </summary>
        public string RangeTextForActiveSheet
        {
            get { return rangeTextForActiveSheet; }
        }

        private string rangeTextForActiveSheet
        {
            get { return _rangeTextForActiveSheet; }
            set
            {
                // Only a change that survives a case-insensitive compare raises
                // RangeTextForActiveSheetChanged. Assigning a1 over A1 stores nothing and raises
                // nothing.
                if (String.Compare(_rangeTextForActiveSheet, value, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    _rangeTextForActiveSheet = value;
                    OnRangeTextForActiveSheetChanged();
                }
            }
        }

        /// <summary>
        /// Raised from the private setter only. Rollbacks in RestorePriorParams and the
        /// constructor's initial empty assignment do not raise it.
        /// </summary>
        public event EventHandler RangeTextForActiveSheetChanged;
        private string RangeText
        {
            get { return _rangeText; }
        }

        #endregion

        #region ==================== Properties ====================
        /// <summary>
        /// Window handle that had keyboard focus when the parser was built from the current
        /// selection; otherwise IntPtr.Zero.
        /// </summary>
        private IntPtr rangeReminderFocusedWindow = IntPtr.Zero;
        private string _fullRangeText = string.Empty;
        private string _rangeText = string.Empty;
        private string _rangeTextForActiveSheet = string.Empty;
        /// <summary>
        /// Everything before the first '!', quotes and brackets included. It is empty when there is
        /// no '!' after the first character.
        /// </summary>
        private string _workbookAndSheet = string.Empty;
        private string _sheetName = string.Empty;
        private string _workbookName = string.Empty;
        /// <summary>
        /// Both flags start true, so a parser that was never parsed counts as on the active sheet
        /// and book.
        /// </summary>
        private bool _isActiveeSheet = true;
        private bool _isActiveBook = true;
        private long _areasCount = 0;
        private long _rowsCount = 0;
        private long _columnsCount = 0;
        private long _cellsCount = 0;
        private long _listHeaderRows = 0;
        /// <summary>
        /// Snapshot taken by SavePriorParams before each accepted change and copied back by
        /// RestorePriorParams when a RangeChanged handler cancels. The fields are internal, so the
        /// whole assembly can see them.
        /// </summary>
        internal string prior_fullRangeText = string.Empty;
        internal string prior_rangeText = string.Empty;
        internal string prior_rangeTextForActiveSheet = string.Empty;
        internal string prior_workbookAndSheet = string.Empty;
        internal string prior_sheetName = string.Empty;
        internal string prior_workbookName = string.Empty;
        internal bool prior_isActiveeSheet = true;
        internal bool prior_isActiveBook = true;
        internal long prior_areasCount = 0;
        internal long prior_rowsCount = 0;
        internal long prior_columnsCount = 0;
        internal long prior_cellsCount = 0;
        internal long prior_listHeaderRows = 0;
        /// <summary>
        /// Set by ValidateRange from whether the text resolved, cleared when the internal
        /// SelectRange cannot resolve the text, and also writable through Valid.
        /// </summary>
        private bool valid;
        #endregion

        #region ==================== Constructor ====================

        /// <summary>
        /// Assigning through the private rangeTextForActiveSheet property runs its change check.
        /// The backing field already starts empty, so no event is raised here.
        /// </summary>
        public RangeTextParser()
        {
            _refControl = null;
            valid = false;

            _fullRangeText = string.Empty;
            _rangeText = string.Empty;
            _workbookAndSheet = string.Empty;
            _sheetName = string.Empty;
            _workbookName = string.Empty;

            rangeTextForActiveSheet = string.Empty;
        }

        /// <summary>
        /// With refControl set, SetRange(string, ...) takes the reference worksheet from refControl
        /// instead of from the resolved range.
        /// </summary>
        public RangeTextParser(IExcelWorksheetRelation refControl)
            : this()
        {
            _refControl = refControl;
        }

        /// <summary>
        /// Runs the full SetRange path during construction. No handler can be attached yet, so
        /// RangeChanging and RangeChanged reach no one and the change is never cancelled.
        /// </summary>
        public RangeTextParser(Microsoft.Office.Interop.Excel.Range range)
            : this()
        {
            SetRange(range, RangeEvent.None);
        }

        /// <summary>
        /// Same as the Range constructor, starting from text. Text that does not resolve leaves the
        /// parser empty and Valid false.
        /// </summary>
        public RangeTextParser(string fullRangeText)
            : this()
        {
            SetRange(fullRangeText, RangeEvent.None);
        }

        public RangeTextParser(RangeTextParserType rangeTextParserType)
            : this()
        {
            if (rangeTextParserType == RangeTextParserType.CurrentSelection)
            {
                // The focus is recorded before Selection is read. If the selection is not a Range,
                // for example a shape, the cast gives null and the parser stays empty.
                rangeReminderFocusedWindow = ObroVik.AddIns.Windows.NativeMethods.GetFocus();

                Microsoft.Office.Interop.Excel.Range rng = null;
                try
                {
                    rng = ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp.Selection as Microsoft.Office.Interop.Excel.Range;
                    if (rng != null)
                    {
                        SetRange(rng, RangeEvent.None);
                    }
                }
                finally
                {
                    if (rng != null) adxUtils.ReleaseComObject(rng);
                    rng = null;
                }

            }
        }
        #endregion

        #region ==================== Events ==================

        /// <summary>
        /// Raised after the new text has been validated and parsed. See the internal SetRange for
        /// how Cancel and SelectRange are honoured.
        /// </summary>
        public event RangeChangedEventHandler RangeChanged;

        /// <summary>
        /// Plain flag with no checks. Setting it does not resolve the text again.
        /// </summary>
        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        public event RangeChangingEventHandler RangeChanging;

        /// <summary>
        /// Handlers receive the args object that the caller then inspects, so a handler's Cancel or
        /// SelectRange setting takes effect after this returns.
        /// </summary>
        internal void OnRangeChanged(RangeEvent source, RangeChangedEventArgs args)
        {
            if (RangeChanged != null)
                RangeChanged(this, args);
        }

        /// <summary>
        /// Raised before any state changes, so a handler can cancel or supply NewRange in place of
        /// the target.
        /// </summary>
        internal void OnRangeChanging(RangeEvent source, RangeChangingEventArgs args)
        {
            if (RangeChanging != null)
                RangeChanging(this, args);
        }

        /// <summary>
        /// A fresh EventArgs is created for each raise.
        /// </summary>
        internal void OnRangeTextForActiveSheetChanged()
        {
            if (RangeTextForActiveSheetChanged != null)
                RangeTextForActiveSheetChanged(this, new EventArgs());
        }
        #endregion

        #region ==================== Methods ==================

        /// <summary>
        /// The same address conversion SetRange uses for a Range, so its result can be passed back
        /// to SetRange(string, ...).
        /// </summary>
        public static string ConvertRangeToStringAddresss(Microsoft.Office.Interop.Excel.Range range)
        {
            return ObroVik.AddIns.XL.adxRangeUtils.GetLocalAddress(range, true, true);
        }

        /// <summary>
        /// Applies adxRangeUtils.GetUsedDataRange to the current selection and sets that range.
        /// Both COM objects are released after SetRange returns, because the finally block runs
        /// after the return value is computed.
        /// </summary>
        public bool SetUsedRange(RangeEvent source)
		{
			Microsoft.Office.Interop.Excel.Range excelSelection = null;
			Microsoft.Office.Interop.Excel.Range usedDataRange = null;
			try
			{
				excelSelection = ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp.Selection as Microsoft.Office.Interop.Excel.Range;
                usedDataRange = ObroVik.AddIns.XL.adxRangeUtils.GetUsedDataRange(excelSelection);
				return this.SetRange(usedDataRange, source);
			}
			finally
			{
				if (usedDataRange != null) adxUtils.ReleaseComObject(usedDataRange);
				usedDataRange = null;

				if (excelSelection != null) adxUtils.ReleaseComObject(excelSelection);
				excelSelection = null;
			}
		}

        public bool SetRange(Microsoft.Office.Interop.Excel.Range range, RangeEvent source)
        {
            // RangeChanging is raised twice on this path: once here without a target range, and
            // again inside SetRange(string, ...) with the resolved range. Either round can cancel
            // or swap the range.
            string NewFullRangeText = ObroVik.AddIns.XL.adxRangeUtils.GetLocalAddress(range, true, true);

            using (RangeChangingEventArgs args = new RangeChangingEventArgs(source, this))
            {
                OnRangeChanging(source, args);
                if (args.Cancel)
                    return false;
                // A range supplied by the handler replaces the address passed on to the string
                // overload.
                if (args.NewRange != null)
                    NewFullRangeText = ObroVik.AddIns.XL.adxRangeUtils.GetLocalAddress(args.NewRange, true, true);
            }

            return SetRange(NewFullRangeText, source);
        }

        public bool SetRange(string baseFullRangeText, RangeEvent source)
        {
            string NewFullRangeText = baseFullRangeText;
            Microsoft.Office.Interop.Excel.Range rng = null;

            try
            {
                // The text is resolved first so that handlers see the Range in the args. If
                // resolving fails, rng is null and handlers still run.
                rng = GetRangeByAddress(ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp, NewFullRangeText, null);
                using (RangeChangingEventArgs args = new RangeChangingEventArgs(source, this, rng))
                {
                    OnRangeChanging(source, args);
                    if (args.Cancel)
                        return false;
                    if (args.NewRange != null)
                        NewFullRangeText = ObroVik.AddIns.XL.adxRangeUtils.GetLocalAddress(args.NewRange, true, true);
                }
            }
            finally
            {
                if (rng != null) adxUtils.ReleaseComObject(rng);
                rng = null;
            }

            // Empty text, whether passed in or left after handlers, is rejected before any state
            // is touched.
            if (String.IsNullOrEmpty(NewFullRangeText))
            {
                return false;
            }

            bool Result = false;
            // The same text, ignoring case, is not a change. Setting $a$1 when $A$1 is stored
            // returns false and raises no RangeChanged, although RangeChanging has already fired.
            if (String.Compare(_fullRangeText, NewFullRangeText, StringComparison.OrdinalIgnoreCase) == 0)
                return false;

            _Worksheet ws = null;
            try
            {
                // With a refControl, its worksheet is the reference sheet for Parse. Otherwise the
                // sheet that the new text resolves to is used, so the names Parse compares against
                // come from the range itself.
                if (_refControl != null)
                {
                    ws = _refControl.GetWorksheet();
                }
                else
                {
                    ws = ObroVik.AddIns.XL.adxRangeUtils.GetWorksheet(GetRangeByAddress(ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp, NewFullRangeText, null));
                }
                // If no worksheet is found, nothing is stored and false is returned.
                if (ws != null)
                {
                    Result = SetRange(ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp, ws, NewFullRangeText, source);
                }
            }
            finally
            {
                if (ws != null) adxUtils.ReleaseComObject(ws);
                ws = null;
            }
            return Result;
        }

        /// <summary>
        /// Copies the parsed texts, names, flags and counts into the prior_ set. It must run before
        /// _fullRangeText is overwritten so that a cancelled change can be rolled back.
        /// </summary>
        private void SavePriorParams()
        {
            prior_fullRangeText = _fullRangeText;
            prior_rangeText = _rangeText;
            prior_rangeTextForActiveSheet = _rangeTextForActiveSheet;
            prior_workbookAndSheet = _workbookAndSheet;
            prior_sheetName = _sheetName;
            prior_workbookName = _workbookName;
            prior_isActiveeSheet = _isActiveeSheet;
            prior_isActiveBook = _isActiveBook;

            prior_areasCount = _areasCount;
            prior_rowsCount = _rowsCount;
            prior_columnsCount = _columnsCount;
            prior_cellsCount = _cellsCount;
            prior_listHeaderRows = _listHeaderRows;
        }

        /// <summary>
        /// Writes the fields directly, bypassing the rangeTextForActiveSheet setter, so the
        /// rollback raises no RangeTextForActiveSheetChanged even if Parse raised one.
        /// </summary>
        internal void RestorePriorParams()
        {
            _fullRangeText = prior_fullRangeText;
            _rangeText = prior_rangeText;
            _rangeTextForActiveSheet = prior_rangeTextForActiveSheet;
            _workbookAndSheet = prior_workbookAndSheet;
            _sheetName = prior_sheetName;
            _workbookName = prior_workbookName;
            _isActiveeSheet = prior_isActiveeSheet;
            _isActiveBook = prior_isActiveBook;

            _areasCount = prior_areasCount;
            _rowsCount = prior_rowsCount;
            _columnsCount = prior_columnsCount;
            _cellsCount = prior_cellsCount;
            _listHeaderRows = prior_listHeaderRows;
        }

        /// <summary>
        /// The steps run in a fixed order: snapshot, store the text, ValidateRange (counts and
        /// Valid), Parse (names, flags and active-sheet text), then RangeChanged. Handlers
        /// therefore see the new state before deciding to cancel.
        /// </summary>
        internal bool SetRange(Microsoft.Office.Interop.Excel._Application xlApp, Microsoft.Office.Interop.Excel._Worksheet sheet, string fullRangeText, RangeEvent source)
        {
            if (String.Compare(_fullRangeText, fullRangeText, StringComparison.OrdinalIgnoreCase) != 0)
            {
                SavePriorParams();

                _fullRangeText = fullRangeText;
                ValidateRange();
                Parse(sheet);

                // A new args object is made here. The only things read back are Cancel and
                // SelectRange.
                RangeChangedEventArgs args = new RangeChangedEventArgs(source, this);
                OnRangeChanged(source, args);
                if (args.Cancel)
                {
                    // Cancelling undoes the parsed state and returns false, so callers see the
                    // change as refused.
                    RestorePriorParams();
                    return false;
                }
                if (args.SelectRange)
                    this.SelectRange();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Leaves this parser unchanged. It returns the input as is unless CutToUsedRange is set;
        /// in that case it returns the local address of the range that
        /// adxRangeUtils.GetUsedDataRange gives for the resolved input.
        /// </summary>
        public string ChangeRange(string fullRange, SelectRangeOptions options)
		{
			String result = fullRange;

			if ((options & SelectRangeOptions.CutToUsedRange) == SelectRangeOptions.CutToUsedRange)
            {
                Microsoft.Office.Interop.Excel.Range rng = null;
                Microsoft.Office.Interop.Excel.Range usedDataRange = null;
                try
                {
                    rng = GetRangeByAddress(ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp, fullRange, null);
                    usedDataRange = ObroVik.AddIns.XL.adxRangeUtils.GetUsedDataRange(rng);
                    result = ObroVik.AddIns.XL.adxRangeUtils.GetLocalAddress(usedDataRange, true, true);
                }
                finally
                {
                    if (rng != null) adxUtils.ReleaseComObject(rng);
                    rng = null;
                    if (usedDataRange != null) adxUtils.ReleaseComObject(usedDataRange);
                    usedDataRange = null;
                }
            }

			return result;
		}
        public void ValidateRange()
        {
            // The area, row, column and cell counts are reset before resolving, so unresolvable
            // text leaves them at 0.
            _areasCount = 0;
            _rowsCount = 0;
            _columnsCount = 0;
            _cellsCount = 0;

            Microsoft.Office.Interop.Excel.Range TestRange = null;
            Microsoft.Office.Interop.Excel.Areas areas = null;
            Microsoft.Office.Interop.Excel.Range rows = null;
            Microsoft.Office.Interop.Excel.Range columns = null;
            try
            {
                // Resolves against the application, not a sheet, so unprefixed text is read
                // relative to whatever sheet Excel has active.
                TestRange = GetRangeByAddress(ObroVik.AddIns.XL.adxExcelUtils.Application.excelApp, _fullRangeText, null);

                if (TestRange != null)
                {
                    // ListHeaderRows is read only when the text resolves.
                    _listHeaderRows = TestRange.ListHeaderRows;
                    areas = TestRange.Areas;

                    if (areas != null)
                    {
                        _areasCount = areas.Count;

                        // Rows and columns are counted only for a single area. For A1:B2,D5 the
                        // area count is 2, and rows, columns and cells stay 0.
                        if (_areasCount == 1)
                        {
                            rows = TestRange.Rows;
                            if (rows != null)
                            {
                                _rowsCount = rows.Count;
                            }
                            columns = TestRange.Columns;
                            if (columns != null)
                            {
                                _columnsCount = columns.Count;
                            }
                            // For example, a single area A1:C4 gives 4 rows and 3 columns, so 12
                            // cells.
                            _cellsCount = _rowsCount * _columnsCount;
                        }
                    }

                    // Valid means only that the text resolved, not that it lies on any given
                    // sheet.
                    Valid = true;
                }
                else
                {
                    Valid = false;
                }
            }
            finally
            {
                if (TestRange != null) adxUtils.ReleaseComObject(TestRange);
                TestRange = null;

                if (areas != null) adxUtils.ReleaseComObject(areas);
                areas = null;

                if (rows != null) adxUtils.ReleaseComObject(rows);
                rows = null;

                if (columns != null) adxUtils.ReleaseComObject(columns);
                columns = null;
            }
        }
        /// <summary>
        /// Replaces the cell part while keeping the parsed book, sheet and flags, then stores the
        /// rebuilt active-sheet text as the full text. With book Report.xlsx not active and sheet
        /// Data, C1:D2 becomes '[Report.xlsx]Data'!C1:D2. Counts are not recomputed and no
        /// RangeChanging or RangeChanged is raised.
        /// </summary>
        public void ReplaceRangeText(string RangeText)
        {
            _rangeText = RangeText;
            UpdateRangeTextForActiveSheet();
            _fullRangeText = rangeTextForActiveSheet;
        }

        /// <summary>
        /// Builds a display label. Report.xlsx and Data give Report.xlsx - Data.
        /// </summary>
        public static String GetName(_Worksheet activeSheet)
        {
            String name = activeSheet.Name;

            _Workbook book = null;
            String bookName = String.Empty;
            try
            {
                book = activeSheet.Parent as _Workbook;
                bookName = book.Name;
            }
            finally
            {
                if (book != null) adxUtils.ReleaseComObject(book);
                book = null;
            }

            return bookName + " - " + name;
        }
        /// <summary>
        /// Requires a worksheet, whose name and parent workbook name act as the reference that the
        /// parsed names are compared against.
        /// </summary>
        internal void Parse(Microsoft.Office.Interop.Excel._Worksheet activeSheet)
        {
            if (activeSheet == null) throw new ArgumentNullException("activeSheet");
            String activeSheetName = activeSheet.Name;
            Microsoft.Office.Interop.Excel._Workbook activeBook = null;
            try
            {
                activeBook = activeSheet.Parent as Microsoft.Office.Interop.Excel._Workbook;
                String activeBookName = activeBook.Name;
                int lastRightBracket;
                int firstLeftBracket;

                // Splits at the first '!'. For example, '[Report.xlsx]Data'!A1:B2 gives the cell
                // part A1:B2 and the prefix '[Report.xlsx]Data'.
                int lastExD = _fullRangeText.IndexOf('!');
                if (lastExD > 0)
                    _rangeText = _fullRangeText.Substring(lastExD + 1);
                else
                    _rangeText = _fullRangeText;

                lastExD = _fullRangeText.IndexOf('!');
                if (lastExD > 0)
                    _workbookAndSheet = _fullRangeText.Substring(0, lastExD);
                else
                    _workbookAndSheet = string.Empty;

                // The book name is the text between the first '[' and the first ']', which is
                // Report.xlsx for the example above. Without a proper pair, the book name is
                // empty.
                firstLeftBracket = _workbookAndSheet.IndexOf('[');
                lastRightBracket = _workbookAndSheet.IndexOf(']');

                if (firstLeftBracket > -1 && lastRightBracket > -1 && lastRightBracket > firstLeftBracket)
                    _workbookName = _workbookAndSheet.Substring(firstLeftBracket + 1, (lastRightBracket - firstLeftBracket) - 1);
                else
                    _workbookName = string.Empty;
                // The sheet name is whatever follows ']', with quotes removed, giving Data.
                // Without a bracket the whole prefix is the sheet, so 'My Data' becomes My Data.
                if (_workbookAndSheet.Length > 0 && lastRightBracket > -1)
                {
                    _sheetName = _workbookAndSheet.Substring(lastRightBracket + 1);
                    _sheetName = _sheetName.Replace("'", "");
                }
                else
                {
                    _sheetName = _workbookAndSheet;
                    _sheetName = _sheetName.Replace("'", "");
                }
                // определение принадлежности текста диапазона активному листу и активной книге
                _isActiveeSheet = (_sheetName.Length == 0) || (String.Compare(activeSheetName, _sheetName, true) == 0);
                // An empty name counts as a match, so text with no prefix is treated as lying on
                // the reference sheet and book. The names compare ignoring case.
                _isActiveBook = (_workbookName.Length == 0) || (String.Compare(activeBookName, _workbookName, true) == 0);
                // Must run after both flags are set, since it chooses the text form from them.
                UpdateRangeTextForActiveSheet();
            }
            finally
            {
                if (activeBook != null) adxUtils.ReleaseComObject(activeBook);
                activeBook = null;
            }
        }

        /// <summary>
        /// A book mismatch takes precedence over a sheet mismatch. A range in another book gets the
        /// full [Book]Sheet prefix even when the sheet names agree, and a range on the reference
        /// sheet gets only the cell part.
        /// </summary>
        public void UpdateRangeTextForActiveSheet()
        {
            if (!_isActiveBook)
            {
                rangeTextForActiveSheet = RangeTextWithBookAndSheet;
            }
            else if (!_isActiveeSheet)
            {
                rangeTextForActiveSheet = RangeTextWithSheet;
            }
            else
            {
                rangeTextForActiveSheet = _rangeText;
            }
        }

        #endregion

        #region ==================== Utility Methods ====================

        /// <summary>
        /// Any exception becomes null, and its message goes to errorHandler when one is given.
        /// Every call in this class passes null.
        /// </summary>
        internal static Microsoft.Office.Interop.Excel.Range GetRangeByAddress(Microsoft.Office.Interop.Excel._Application xlApp, string address, Action<string> errorHandler)
        {
            Microsoft.Office.Interop.Excel.Range result;
            try
            {
                result = RangeByAddress(xlApp, address);
            }
            catch (Exception Ex)
            {
                result = null;
                if (errorHandler != null)
                    errorHandler(Ex.Message);
                return result;
            }
            return result;
        }

        internal static Microsoft.Office.Interop.Excel.Range RangeByAddress(Microsoft.Office.Interop.Excel._Application xlApp, string RangeAddress)
        {
            Microsoft.Office.Interop.Excel.Range Result = null;
            // In A1 style the address is used as is. Otherwise it is converted from R1C1 to A1
            // before resolving.
            if (xlApp.ReferenceStyle == Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1)
            {
                Result = RangeByAddressA1(xlApp, RangeAddress);
            }
            else
            {
                Result = RangeByAddressLocal(xlApp, RangeAddress);
            }
            return Result;
        }

        public static Microsoft.Office.Interop.Excel.Range RangeByAddressA1(Microsoft.Office.Interop.Excel._Application xlApp, string ARangeAddress)
        {
            // Late-bound call of Application.Range with the address and a missing second argument.
            // The as cast gives null if the result is not a Range.
            return xlApp.GetType().InvokeMember(
                 "Range",
                 BindingFlags.GetProperty,
                 null,
                 xlApp,
                 new object[] { ARangeAddress, System.Type.Missing }) as Microsoft.Office.Interop.Excel.Range;
        }

        public static Microsoft.Office.Interop.Excel.Range RangeByAddressLocal(Microsoft.Office.Interop.Excel._Application xlApp, string ARangeAddressLocal)
        {
            // When called directly in A1 mode, the address is resolved without conversion.
            if (xlApp.ReferenceStyle == Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1)
                return xlApp.Range[ARangeAddressLocal, System.Type.Missing];

            // The text is converted from R1C1 to A1 style, and Range then resolves the converted
            // text.
            string FormulaR1C1 = ConvertFormulaLocal(xlApp,
               ARangeAddressLocal,
                Microsoft.Office.Interop.Excel.XlReferenceStyle.xlR1C1,
                Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1,
                System.Reflection.Missing.Value,
                System.Reflection.Missing.Value);
            return xlApp.Range[FormulaR1C1, System.Reflection.Missing.Value];
        }

        public static Microsoft.Office.Interop.Excel.Range RangeByAddressLocal(Microsoft.Office.Interop.Excel._Application xlApp,
            Microsoft.Office.Interop.Excel.Worksheet AWorkSheet, string ARangeAddressLocal)
        {
            // Resolves on the given worksheet, so an unprefixed address refers to that sheet
            // rather than the active one.
            if (xlApp.ReferenceStyle == Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1)
                return AWorkSheet.Range[ARangeAddressLocal, System.Type.Missing];

            string FormulaR1C1 = ConvertFormulaLocal(xlApp,
                ARangeAddressLocal,
                Microsoft.Office.Interop.Excel.XlReferenceStyle.xlR1C1,
                Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1,
                System.Reflection.Missing.Value,
                System.Reflection.Missing.Value);
            return AWorkSheet.Range[FormulaR1C1, System.Reflection.Missing.Value];
        }

        /// <summary>
        /// Excel's list separator is swapped for the UI culture's list separator before
        /// ConvertFormula, which is invoked late-bound with that culture, and swapped back
        /// afterwards. For example, with ';' in Excel and ',' in the culture, R1C1;R2C2 is sent as
        /// R1C1,R2C2, and the ',' in the result becomes ';' again.
        /// </summary>
        public static string ConvertFormulaLocal(Microsoft.Office.Interop.Excel._Application xlApp, string FormulaLocal,
            Microsoft.Office.Interop.Excel.XlReferenceStyle FromReferenceStyle,
                object ToReferenceStyle, object ToAbsolute, object RelativeTo)
        {
            var Culture = new CultureInfo(ObroVik.AddIns.XL.adxExcelUtils.Application.GetLanguageID(
                Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI));
            string OldAreaRangeSeparator = xlApp.get_International(Microsoft.Office.Interop.Excel.XlApplicationInternational.xlListSeparator).ToString();
            string NewAreaRangeSeparator = Culture.TextInfo.ListSeparator;

            string FormulaNet = string.Empty;
            FormulaNet = ReplaceFormulaAreaRangeSeparators(FormulaLocal, OldAreaRangeSeparator, NewAreaRangeSeparator);

            FormulaNet = (string)xlApp.GetType().InvokeMember(
                    "ConvertFormula",
                    BindingFlags.InvokeMethod,
                    null,
                    xlApp,
                    new Object[] {FormulaNet, FromReferenceStyle, 
                    ToReferenceStyle, ToAbsolute, RelativeTo},
                    Culture);

            FormulaNet = ReplaceFormulaAreaRangeSeparators(FormulaNet, NewAreaRangeSeparator, OldAreaRangeSeparator);
            return FormulaNet;
        }

        private static string ReplaceFormulaAreaRangeSeparators(
            string Formula,
            string oldAreaRangeSeparator,
            string newAreaRangeSeparator)
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder(Formula);
            string Result = string.Empty;
            // Only text after the last '!' is changed, so separators inside a sheet or book prefix
            // stay as they are. Replacing ';' with ',' turns 'a;b'!R1C1;R2C2 into 'a;b'!R1C1,R2C2.
            int LastExD = Formula.LastIndexOf('!');
            int StartIndex = LastExD >= 0 ? LastExD + 1 : 0;
            b.Replace(oldAreaRangeSeparator, newAreaRangeSeparator, StartIndex, Formula.Length - StartIndex);
            Result = b.ToString();
            return Result;
        }

        internal bool SelectRange(Microsoft.Office.Interop.Excel._Application xlApp, bool hasHeader)
        {
            // Resolves the book-and-sheet form, which falls back to the sheet form or the bare
            // cell part when names are empty, so it works from any active sheet. Empty text or a
            // failure to resolve clears Valid and returns false.
            if (RangeTextWithBookAndSheet.Length > 0)
            {
                Microsoft.Office.Interop.Excel.Range rng = null;
                try
                {
                    rng = GetRangeByAddress(xlApp, RangeTextWithBookAndSheet, null);
                    if (rng != null)
                    {
                        SelectRange(rng, hasHeader);
                        return true;
                    }
                }
                finally
                {
                    if (rng != null) adxUtils.ReleaseComObject(rng);
                    rng = null;
                }
            }
            Valid = false;
            return false;
        }

        /// <summary>
        /// The owning sheet is activated first, because Excel can select only on the active sheet.
        /// With hasHeader, the range returned by adxRangeUtils.RangeLeftTopCut(range, 0, 1) is
        /// selected instead of the whole range.
        /// </summary>
        internal static void SelectRange(Microsoft.Office.Interop.Excel.Range range, bool hasHeader)
        {
            Microsoft.Office.Interop.Excel._Worksheet ws = null;
            Microsoft.Office.Interop.Excel.Range rng = null;
            try
            {
                ws = range.Parent as Microsoft.Office.Interop.Excel._Worksheet;
                if (ws != null)
                {
                    ws.Activate();
                }

                if (hasHeader)
                {
                    rng = ObroVik.AddIns.XL.adxRangeUtils.RangeLeftTopCut(range, 0, 1);
                    if (rng != null)
                    {
                        rng.Select();
                    }
                }
                else
                {
                    range.Select();
                }
            }
            finally
            {
                if (ws != null) adxUtils.ReleaseComObject(ws);
                ws = null;
                if (rng != null) adxUtils.ReleaseComObject(rng);
                rng = null;
            }
        }

        #endregion

        /// <summary>
        /// Optional source of the reference worksheet for SetRange(string, ...). It is null unless
        /// the IExcelWorksheetRelation constructor was used.
        /// </summary>
        IExcelWorksheetRelation _refControl;

        #region ==================== IExcelRangeRemember ==================

        Microsoft.Office.Interop.Excel.Range IExcelRangeRemember.GetRange()
        {
            // Returns a new COM reference for the stored full text, or null when it does not
            // resolve.
            return this.GetRange();
        }

        void IExcelRangeRemember.SelectRange()
        {
            // Unlike the public SelectRange, this resolves the full text as stored rather than the
            // book-and-sheet form, takes the sheet from Range.Worksheet, and writes errors to
            // Trace without changing Valid.
            Microsoft.Office.Interop.Excel.Range excelRange = null;
            Microsoft.Office.Interop.Excel._Worksheet excelWorksheet = null;
            try
            {
                excelRange = this.GetRange();
                if (excelRange != null)
                {
                    excelWorksheet = excelRange.Worksheet as Microsoft.Office.Interop.Excel._Worksheet;
                    if (excelWorksheet != null)
                    {
                        excelWorksheet.Activate();
                    }
                    excelRange.Select();
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine("SelectRange error: " + err.Message);
            }
            finally
            {
                if (excelRange != null) adxUtils.ReleaseComObject(excelRange);
                excelRange = null;
                if (excelWorksheet != null) adxUtils.ReleaseComObject(excelWorksheet);
                excelWorksheet = null;
            }
        }
        #endregion
    }
}
