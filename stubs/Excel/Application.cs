// Stand-in for Excel's interop API: the application of the in-memory model (workbooks, active sheet/window, selection, settings, events).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_NewWorkbookEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookDeactivateEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
    public delegate void AppEvents_SheetActivateEventHandler(object Sh);
    public delegate void AppEvents_SheetDeactivateEventHandler(object Sh);
    public delegate void AppEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);
    public delegate void AppEvents_SheetChangeEventHandler(object Sh, Range Target);
    public delegate void AppEvents_WindowActivateEventHandler(Workbook Wb, Window Wn);
    public delegate void AppEvents_WindowDeactivateEventHandler(Workbook Wb, Window Wn);
    public delegate void AppEvents_WindowResizeEventHandler(Workbook Wb, Window Wn);

    /// <summary>The application events; raised only while EnableEvents is true.</summary>
    public interface AppEvents_Event
    {
        event AppEvents_NewWorkbookEventHandler NewWorkbook;
        event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        event AppEvents_WorkbookDeactivateEventHandler WorkbookDeactivate;
        event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        event AppEvents_SheetActivateEventHandler SheetActivate;
        event AppEvents_SheetDeactivateEventHandler SheetDeactivate;
        event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
        event AppEvents_SheetChangeEventHandler SheetChange;
        event AppEvents_WindowActivateEventHandler WindowActivate;
        event AppEvents_WindowDeactivateEventHandler WindowDeactivate;
        event AppEvents_WindowResizeEventHandler WindowResize;
    }

    public interface _Application
    {
        object ActiveSheet { get; }
        Window ActiveWindow { get; }
        Workbook ActiveWorkbook { get; }
        AddIns AddIns { get; }
        object AutoCorrect { get; }
        double Build { get; }
        XlCalculation Calculation { get; set; }
        CommandBars CommandBars { get; }
        XlMousePointer Cursor { get; set; }
        object CutCopyMode { get; set; }
        Dialogs Dialogs { get; }
        bool DisplayAlerts { get; set; }
        bool DisplayClipboardWindow { get; set; }
        bool EnableEvents { get; set; }
        CellFormat FindFormat { get; }
        int Hwnd { get; }
        bool Interactive { get; set; }
        HostLanguageSettings LanguageSettings { get; }
        string Name { get; }
        string Path { get; }
        string PathSeparator { get; }
        Indexer<Range> Range { get; }
        XlReferenceStyle ReferenceStyle { get; set; }
        bool ScreenUpdating { get; set; }
        object Selection { get; }
        Sheets Sheets { get; }
        object StatusBar { get; set; }
        bool UserControl { get; set; }
        string Version { get; }
        bool Visible { get; set; }
        Workbooks Workbooks { get; }
        WorksheetFunction WorksheetFunction { get; }
        Sheets Worksheets { get; }
        string ConvertFormula(object Formula, XlReferenceStyle FromReferenceStyle, [Optional] object ToReferenceStyle, [Optional] object ToAbsolute, [Optional] object RelativeTo);
        object get_International([Optional] object Index);
        Range get_Range(object Cell1, [Optional] object Cell2);
        object InputBox(string Prompt, [Optional] object Title, [Optional] object Default, [Optional] object Left, [Optional] object Top,
            [Optional] object HelpFile, [Optional] object HelpContextID, [Optional] object Type);
        Range Intersect(Range Arg1, Range Arg2, params object[] Args);
        void OnUndo(string Text, string Procedure);
        object Run([Optional] object Macro, params object[] Args);
    }

    public interface Application : _Application, AppEvents_Event { }

    /// <summary>
    /// The in-memory Excel. A host creates it with <c>new ApplicationClass()</c>, opens CSV files with <c>Workbooks.Open(path)</c>
    /// (or makes an empty book with <c>Workbooks.Add()</c>), selects with <c>Range.Select()</c>, and saves with <c>Workbook.Save()/SaveAs(path)</c>.
    /// </summary>
    public class ApplicationClass : Application
    {
        internal readonly List<WorkbookClass> Books = new List<WorkbookClass>();
        internal int BookCounter;
        internal RangeClass Clipboard;
        private WorkbookClass active;
        private readonly CommandBars commandBars = new CommandBars();
        private readonly AddIns addIns = new AddIns();

        public ApplicationClass() { }

        // ---------- events ----------

        public event AppEvents_NewWorkbookEventHandler NewWorkbook;
        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        public event AppEvents_WorkbookDeactivateEventHandler WorkbookDeactivate;
        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        public event AppEvents_SheetActivateEventHandler SheetActivate;
        public event AppEvents_SheetDeactivateEventHandler SheetDeactivate;
        public event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
        public event AppEvents_SheetChangeEventHandler SheetChange;
        public event AppEvents_WindowActivateEventHandler WindowActivate;
        public event AppEvents_WindowDeactivateEventHandler WindowDeactivate;
        public event AppEvents_WindowResizeEventHandler WindowResize;

        internal void AddBook(WorkbookClass book, bool opened)
        {
            Books.Add(book);
            ActivateBook(book);
            if (!EnableEvents) return;
            if (opened) WorkbookOpen?.Invoke(book); else NewWorkbook?.Invoke(book);
        }

        internal void ActivateBook(WorkbookClass book)
        {
            if (active == book) return;
            var old = active;
            active = book;
            if (!EnableEvents) return;
            if (old != null) { WindowDeactivate?.Invoke(old, old.Window); WorkbookDeactivate?.Invoke(old); }
            if (book != null) { WorkbookActivate?.Invoke(book); WindowActivate?.Invoke(book, book.Window); }
        }

        internal bool OnBeforeClose(WorkbookClass book)
        {
            bool cancel = false;
            if (EnableEvents) WorkbookBeforeClose?.Invoke(book, ref cancel);
            return !cancel;
        }

        internal void RemoveBook(WorkbookClass book)
        {
            int i = Books.IndexOf(book);
            Books.Remove(book);
            if (Clipboard?.Sheet.Book == book) { Clipboard = null; CutCopyMode = 0; }
            if (active == book) ActivateBook(Books.Count > 0 ? Books[Math.Min(i, Books.Count - 1)] : null);
        }

        internal void OnSheetActivate(object old, object sheet)
        {
            if (!EnableEvents) return;
            if (old != null) SheetDeactivate?.Invoke(old);
            SheetActivate?.Invoke(sheet);
        }

        internal void OnSheetSelectionChange(WorksheetClass sheet, RangeClass target)
        {
            if (EnableEvents) SheetSelectionChange?.Invoke(sheet, target);
        }

        internal void OnSheetChange(RangeClass target)
        {
            if (EnableEvents) SheetChange?.Invoke(target.Sheet, target);
        }

        internal void OnWindowResize(WorkbookClass book)
        {
            if (EnableEvents) WindowResize?.Invoke(book, book.Window);
        }

        // ---------- state ----------

        public object ActiveSheet => active?.ActiveSheet;
        public Window ActiveWindow => active?.Window;
        public Workbook ActiveWorkbook => active;
        /// <summary>The selected cells; none while a chart sheet is the active sheet.</summary>
        public object Selection => active?.ActiveChart != null ? null : active?.Active.Selected;
        public Workbooks Workbooks => new Workbooks(this);
        public Sheets Sheets => active?.Sheets;
        public Sheets Worksheets => active?.Worksheets;
        public AddIns AddIns => addIns;
        public CommandBars CommandBars => commandBars;
        public Dialogs Dialogs => new Dialogs();
        public WorksheetFunction WorksheetFunction => new WorksheetFunction();
        public HostLanguageSettings LanguageSettings { get; } = new HostLanguageSettings();
        public object AutoCorrect { get; } = new AutoCorrect();
        public CellFormat FindFormat { get; } = new CellFormat();

        public string Name => "Microsoft Excel";
        /// <summary>
        /// Version is always "16.0" in this stub, while Excel reports the version that is actually
        /// installed.
        /// </summary>
        public string Version => "16.0";
        /// <summary>
        /// Build is always 0 in this stub, unlike Excel, which returns the build number of the
        /// running installation.
        /// </summary>
        public double Build => 0;
        /// <summary>The folder of the running host program, where Excel's own files would be.</summary>
        public string Path => AppDomain.CurrentDomain.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar);
        public string PathSeparator => System.IO.Path.DirectorySeparatorChar.ToString();
        /// <summary>
        /// Hwnd is always 0 in this stub, unlike Excel, which returns the handle of its main
        /// window.
        /// </summary>
        public int Hwnd => 0;

        /// <summary>
        /// Calculation, Cursor, Interactive, ScreenUpdating and Visible are only stored in this
        /// stub and change nothing. In Excel, these settings control recalculation, the mouse
        /// pointer, user input, screen drawing and whether the window is shown.
        /// </summary>
        public XlCalculation Calculation { get; set; } = XlCalculation.xlCalculationAutomatic;
        public XlMousePointer Cursor { get; set; } = XlMousePointer.xlDefault;
        /// <summary>xlCopy after Range.Copy(), 0 otherwise; setting false (or 0) ends it.</summary>
        public object CutCopyMode
        {
            get => cutCopyMode;
            set
            {
                cutCopyMode = value is bool b ? (b ? XlCutCopyMode.xlCopy : 0) : (XlCutCopyMode)Convert.ToInt32(value, CultureInfo.InvariantCulture);
                if (cutCopyMode == 0) Clipboard = null;
            }
        }
        private XlCutCopyMode cutCopyMode;
        public bool DisplayAlerts { get; set; } = true;
        public bool DisplayClipboardWindow { get; set; }
        public bool EnableEvents { get; set; } = true;
        public bool Interactive { get; set; } = true;
        public XlReferenceStyle ReferenceStyle { get; set; } = XlReferenceStyle.xlA1;
        public bool ScreenUpdating { get; set; } = true;
        /// <summary>The status bar text, or false when Excel shows its own.</summary>
        public object StatusBar { get => statusBar ?? (object)false; set => statusBar = value is bool ? null : Convert.ToString(value, CultureInfo.CurrentCulture); }
        private string statusBar;
        public bool UserControl { get; set; } = true;
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Only xlListSeparator gets an answer here, always ",", and every other index gives null.
        /// Excel returns a setting for each index, and its list separator follows the regional
        /// settings.
        /// </summary>
        public object get_International([Optional] object Index)
            => Convert.ToInt32(Index, CultureInfo.InvariantCulture) == (int)XlApplicationInternational.xlListSeparator ? "," : null;

        /// <summary>No macros run in the model.</summary>
        public object Run([Optional] object Macro, params object[] Args) => null;
        /// <summary>The model keeps no undo list.</summary>
        public void OnUndo(string Text, string Procedure) { }

        // ---------- ranges ----------

        Indexer<Range> _Application.Range => new Indexer<Range>((a, b) => this[a, b]);
        Range _Application.get_Range(object Cell1, object Cell2) => this[Cell1, Cell2];
        /// <summary>Range(Cell1, Cell2) on the active sheet (or the sheet an address names), the form late binding asks for.</summary>
        [IndexerName("Range")]
        public Range this[object Cell1, [Optional] object Cell2] => RangeOf(Cell1, Cell2, active?.Active ?? throw Ref.Error());
        /// <summary>Late binding asks for this name.</summary>
        public Range Get_Range(object Cell1, [Optional] object Cell2) => this[Cell1, Cell2];

        internal RangeClass RangeOf(object cell1, object cell2, WorksheetClass sheet)
        {
            var a = cell1 as RangeClass ?? Parse(Convert.ToString(cell1, CultureInfo.InvariantCulture), false, sheet);
            if (Ref.IsMissing(cell2)) return a;
            var b = cell2 as RangeClass ?? Parse(Convert.ToString(cell2, CultureInfo.InvariantCulture), false, sheet);
            if (a.Sheet != b.Sheet) throw Ref.Error();
            var all = a.Blocks.Concat(b.Blocks).ToList();
            return new RangeClass(a.Sheet, new Rect(all.Min(r => r.R1), all.Min(r => r.C1), all.Max(r => r.R2), all.Max(r => r.C2)));
        }

        /// <summary>An address list ("A1:B3,D1", "Sheet1!$A:$A", "R1C1:R3C1") read on a sheet; relative R1C1 parts count from its active cell.</summary>
        internal RangeClass Parse(string text, bool r1c1, WorksheetClass sheet)
        {
            text = (text ?? "").Trim().TrimStart('=');
            WorksheetClass on = null;
            var blocks = new List<Rect>();
            foreach (string part in Ref.SplitList(text, ','))
            {
                string reference = Ref.SplitPrefix(part, out string bookName, out string sheetName);
                var book = bookName != null ? Books.FirstOrDefault(b => string.Equals(b.Name, bookName, StringComparison.OrdinalIgnoreCase)) : sheet?.Book;
                var target = sheetName == null ? sheet : book?.SheetList.FirstOrDefault(s => string.Equals(s.Name, sheetName, StringComparison.OrdinalIgnoreCase));
                if (target == null || on != null && target != on) throw Ref.Error();
                on = target;
                if (!Ref.TryParseArea(reference, r1c1, target.Selected.Row, target.Selected.Column, out var rect)) throw Ref.Error();
                blocks.Add(rect);
            }
            return new RangeClass(on, blocks.ToArray());
        }

        /// <summary>The cells common to all the ranges, or null.</summary>
        public Range Intersect(Range Arg1, Range Arg2) => ((_Application)this).Intersect(Arg1, Arg2);
        Range _Application.Intersect(Range Arg1, Range Arg2, params object[] Args)
        {
            var ranges = new[] { Arg1, Arg2 }.Concat(Args.OfType<Range>()).Cast<RangeClass>().ToList();
            if (ranges.Any(r => r.Sheet != ranges[0].Sheet)) throw Ref.Error("Intersect method of Application class failed");
            IEnumerable<Rect> common = ranges[0].Blocks;
            foreach (var r in ranges.Skip(1))
                common = common.SelectMany(a => r.Blocks.Select(b => a.Intersect(b))).Where(x => x.HasValue).Select(x => x.Value).ToList();
            var list = common.ToArray();
            return list.Length == 0 ? null : new RangeClass(ranges[0].Sheet, list);
        }

        /// <summary>All the areas of both ranges (same sheet), read by late binding.</summary>
        public Range Union(Range Arg1, Range Arg2)
        {
            // Only two ranges are taken here, unlike Excel's Union, which accepts up to thirty
            // arguments.
            RangeClass a = (RangeClass)Arg1, b = (RangeClass)Arg2;
            if (a.Sheet != b.Sheet) throw Ref.Error("Union method of Application class failed");
            return new RangeClass(a.Sheet, a.Blocks.Concat(b.Blocks).ToArray());
        }

        /// <summary>Rewrites the references of a formula between A1 and R1C1 (relative ones count from RelativeTo, else the active cell).</summary>
        public string ConvertFormula(object Formula, XlReferenceStyle FromReferenceStyle, [Optional] object ToReferenceStyle, [Optional] object ToAbsolute, [Optional] object RelativeTo)
        {
            var to = Ref.IsMissing(ToReferenceStyle) ? FromReferenceStyle : (XlReferenceStyle)Convert.ToInt32(ToReferenceStyle, CultureInfo.InvariantCulture);
            var basis = RelativeTo as RangeClass ?? active?.Active.Selected;
            return Ref.ConvertFormula(Convert.ToString(Formula, CultureInfo.InvariantCulture), FromReferenceStyle == XlReferenceStyle.xlR1C1,
                to == XlReferenceStyle.xlR1C1, ToAbsolute, basis?.Row ?? 1, basis?.Column ?? 1);
        }

        /// <summary>
        /// Asks the user in a modal prompt. Type 8 asks for a reference (in the current reference style) and returns that Range;
        /// 1 a number, 4 a logical value, others text. Cancel returns false.
        /// </summary>
        public object InputBox(string Prompt, [Optional] object Title, [Optional] object Default, [Optional] object Left, [Optional] object Top,
            [Optional] object HelpFile, [Optional] object HelpContextID, [Optional] object Type)
        {
            // Type is matched against single codes only. Sums of codes that Excel accepts, such as
            // 3 for number or text, fall through to the text branch here. So do the codes 0, 16
            // and 64, which Excel reads as formula, error value and array. Left, Top, HelpFile and
            // HelpContextID are ignored here, while Excel uses them to place the dialog and link
            // its help.
            int type = Ref.IsMissing(Type) ? 2 : Convert.ToInt32(Type, CultureInfo.InvariantCulture);
            string text = !Ref.IsMissing(Default) ? Convert.ToString(Default, CultureInfo.CurrentCulture)
                        : type == 8 && active != null ? active.Active.Selected.AddressOf(false, false, ReferenceStyle, null, null) : "";
            string title = Ref.IsMissing(Title) ? "Input" : Convert.ToString(Title, CultureInfo.CurrentCulture);
            while (true)
            {
                text = InputPrompt.Ask(Prompt, title, text);
                if (text == null) return false;
                try
                {
                    if (type == 8) return Parse(text, ReferenceStyle == XlReferenceStyle.xlR1C1, active?.Active);
                    if (type == 1) return double.Parse(text, NumberStyles.Float, CultureInfo.CurrentCulture);
                    if (type == 4) return bool.Parse(text);
                    return text;
                }
                catch (Exception e) when (e is COMException || e is FormatException)
                {
                    InputPrompt.Warn(type == 8 ? "The reference you typed is not valid." : "The value you typed is not valid.", title);
                }
            }
        }
    }
}
