// Stand-in for Excel's interop API: workbooks of the in-memory model (read from and written to CSV), Workbooks, Window, Windows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Workbooks here live only in memory and a CSV file maps to one sheet; several members below
    /// return fixed values or ignore arguments that Excel acts on.
    /// </summary>
    public interface _Workbook
    {
        Application Application { get; }
        object ActiveSheet { get; }
        Charts Charts { get; }
        Indexer<object> Colors { get; }
        string FullName { get; }
        string Name { get; }
        string Path { get; }
        bool Saved { get; set; }
        Sheets Sheets { get; }
        Windows Windows { get; }
        Sheets Worksheets { get; }
        void Activate();
        void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook);
        void Save();
        void SaveAs([Optional] object Filename);
    }

    public interface Workbook : _Workbook { }

    /// <summary>A workbook of the in-memory model, with one window. A CSV file holds one sheet: Open reads it, Save/SaveAs write the active sheet.</summary>
    public class WorkbookClass : Workbook
    {
        internal readonly ApplicationClass App;
        internal readonly List<WorksheetClass> SheetList = new List<WorksheetClass>();
        internal WorksheetClass Active;
        internal readonly List<ChartClass> ChartList = new List<ChartClass>();
        /// <summary>The active sheet when it is a chart sheet (Active is then the last active worksheet).</summary>
        internal ChartClass ActiveChart;
        internal readonly Window Window;
        private readonly Dictionary<int, object> colors = new Dictionary<int, object>();

        internal WorkbookClass(ApplicationClass app, string name, string fullName)
        {
            App = app; Name = name; FullName = fullName ?? name;
            Window = new Window(this);
        }

        internal WorksheetClass AddSheet(string name)
        {
            var sheet = new WorksheetClass(this, name);
            SheetList.Add(sheet);
            Active = Active ?? sheet;
            return sheet;
        }

        internal void ActivateSheet(object sheet)
        {
            App.ActivateBook(this);
            object old = ActiveSheet;
            if (old == sheet) return;
            ActiveChart = sheet as ChartClass;
            if (ActiveChart == null) Active = (WorksheetClass)sheet;
            App.OnSheetActivate(old, sheet);
        }

        internal void RemoveSheet(WorksheetClass sheet)
        {
            if (SheetList.Count == 1) throw Ref.Error("Delete method of Worksheet class failed");
            int i = SheetList.IndexOf(sheet);
            SheetList.Remove(sheet);
            if (Active == sheet)
            {
                Active = SheetList[Math.Min(i, SheetList.Count - 1)];
                if (App.ActiveWorkbook == this) App.OnSheetActivate(null, Active);
            }
            Saved = false;
        }

        public Application Application => App;
        public object ActiveSheet => (object)ActiveChart ?? Active;
        public Charts Charts => new Charts(this);
        public string Name { get; private set; }
        public string FullName { get; private set; }
        public string Path => System.IO.Path.GetDirectoryName(FullName) ?? "";
        public bool Saved { get; set; } = true;
        /// <summary>
        /// Lists worksheets only, where Excel's Sheets also holds chart sheets.
        /// </summary>
        public Sheets Sheets => new Sheets(() => SheetList);
        public Sheets Worksheets => Sheets;
        public Windows Windows => new Windows(new List<Window> { Window });
        /// <summary>
        /// An index never assigned gives null here, where Excel's palette returns a default color
        /// for each index from 1 to 56.
        /// </summary>
        public Indexer<object> Colors => new Indexer<object>((i, _) => colors.TryGetValue(Convert.ToInt32(i), out var c) ? c : null,
                                                             (i, _, v) => colors[Convert.ToInt32(i)] = v);
        // Read by late binding.
        public bool Final => false;
        /// <summary>
        /// MultiUserEditing, Excel8CompatibilityMode and Theme are fixed here, where Excel reports
        /// the workbook's actual state and returns a theme object.
        /// </summary>
        public bool MultiUserEditing => false;
        public bool Excel8CompatibilityMode => false;
        public object Theme => null;

        public void Activate() => App.ActivateBook(this);

        public void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook)
        {
            if (!App.OnBeforeClose(this)) return;
            // With SaveChanges omitted the workbook closes unsaved without asking, where Excel
            // asks the user about unsaved changes; RouteWorkbook is ignored.
            if (!Ref.IsMissing(Filename)) SaveAs(Filename);
            else if (!Ref.IsMissing(SaveChanges) && Convert.ToBoolean(SaveChanges, CultureInfo.InvariantCulture)) Save();
            App.RemoveBook(this);
        }

        /// <summary>Writes the active sheet to the workbook's file as CSV.</summary>
        public void Save()
        {
            if (System.IO.Path.GetDirectoryName(FullName) is var dir && string.IsNullOrEmpty(dir) && !File.Exists(FullName))
                throw Ref.Error("Save method of Workbook class failed: the workbook has no file yet (use SaveAs)");
            Csv.Write(Active, FullName);
            Saved = true;
        }

        /// <summary>Writes the active sheet as CSV to the file and makes it the workbook's file.</summary>
        public void SaveAs([Optional] object Filename)
        {
            string path = System.IO.Path.GetFullPath(Convert.ToString(Filename, CultureInfo.InvariantCulture));
            Csv.Write(Active, path);
            FullName = path; Name = System.IO.Path.GetFileName(path);
            Saved = true;
        }
    }

    public class Workbooks : IEnumerable
    {
        private readonly ApplicationClass app;
        internal Workbooks(ApplicationClass app) { this.app = app; }
        public int Count => app.Books.Count;
        public Workbook this[object Index]
            => Ref.Item(app.Books, Index, (b, name) => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase));
        public IEnumerator GetEnumerator() => app.Books.GetEnumerator();

        /// <summary>A new workbook "BookN" with one empty sheet "Sheet1"; it becomes the active one.</summary>
        public Workbook Add([Optional] object Template)
        {
            // Template is ignored here; in Excel it names a template file or sheet type for the
            // new workbook.
            var book = new WorkbookClass(app, "Book" + (++app.BookCounter), null);
            book.AddSheet("Sheet1");
            app.AddBook(book, false);
            return book;
        }

        /// <summary>Opens a CSV file as a workbook with one sheet named after the file; it becomes the active one.</summary>
        public Workbook Open(string Filename)
        {
            string path = System.IO.Path.GetFullPath(Filename);
            var open = app.Books.FirstOrDefault(b => b.FullName == path);
            if (open != null) { open.Activate(); return open; }
            var book = new WorkbookClass(app, System.IO.Path.GetFileName(path), path);
            string sheetName = System.IO.Path.GetFileNameWithoutExtension(path);
            var sheet = book.AddSheet(sheetName.Length > 31 ? sheetName.Substring(0, 31) : sheetName);
            Csv.Read(sheet, path);
            book.Saved = true;
            app.AddBook(book, true);
            return book;
        }
    }

    /// <summary>A workbook's window: its active sheet, the selected sheets and its state.</summary>
    public class Window
    {
        private readonly WorkbookClass book;
        private XlWindowState state = XlWindowState.xlMaximized;
        internal Window(WorkbookClass book) { this.book = book; }
        public object ActiveSheet => book.ActiveSheet;
        /// <summary>
        /// Holds just the last active worksheet, even while a chart sheet is active, where Excel
        /// returns every sheet selected in the window.
        /// </summary>
        public Sheets SelectedSheets => new Sheets(() => new List<WorksheetClass> { book.Active });
        public string Caption => book.Name;
        public XlWindowState WindowState
        {
            get => state;
            set { if (state == value) return; state = value; book.App.OnWindowResize(book); }
        }
    }

    public class Windows : IEnumerable
    {
        private readonly List<Window> items;
        internal Windows(List<Window> items) { this.items = items; }
        public int Count => items.Count;
        /// <summary>
        /// Only a number selects a window here; a caption, which Excel also accepts, fails to
        /// convert.
        /// </summary>
        public Window this[object Index] => items[Convert.ToInt32(Index, CultureInfo.InvariantCulture) - 1];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>Comma-separated values as RFC 4180 writes them (quotes around fields with a comma, quote or line break).</summary>
    internal static class Csv
    {
        public static void Read(WorksheetClass sheet, string path)
        {
            string text = File.ReadAllText(path);
            int row = 1, col = 1, i = 0, n = text.Length;
            while (i < n)
            {
                var field = new StringBuilder();
                bool quoted = text[i] == '"';
                if (quoted)
                    for (i++; i < n; i++)
                    {
                        if (text[i] != '"') field.Append(text[i]);
                        else if (i + 1 < n && text[i + 1] == '"') field.Append(text[++i]);
                        else { i++; break; }
                    }
                while (i < n && text[i] != ',' && text[i] != '\r' && text[i] != '\n') field.Append(text[i++]);
                // a quoted field stays text; others are read as Excel reads typed text
                if (field.Length > 0) sheet.Set(row, col, quoted ? field.ToString() : WorksheetClass.Parse(field.ToString()));
                if (i < n && text[i] == ',') { col++; i++; continue; }
                if (i < n && text[i] == '\r' && i + 1 < n && text[i + 1] == '\n') i++;
                i++; row++; col = 1;
            }
        }

        public static void Write(WorksheetClass sheet, string path)
        {
            var used = (RangeClass)sheet.UsedRange;
            var sb = new StringBuilder();
            int lastRow = used.Blocks[0].R2, lastCol = used.Blocks[0].C2;
            if (sheet.Get(1, 1) != null || lastRow > 1 || lastCol > 1)
                for (int r = 1; r <= lastRow; r++)
                {
                    for (int c = 1; c <= lastCol; c++)
                    {
                        if (c > 1) sb.Append(',');
                        object v = sheet.Get(r, c);
                        string s = v is double d ? d.ToString("R", CultureInfo.InvariantCulture) : v is bool b ? (b ? "TRUE" : "FALSE")
                                 : v is DateTime t ? t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
                        sb.Append(s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + s.Replace("\"", "\"\"") + "\"" : s);
                    }
                    sb.Append("\r\n");
                }
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }
    }
}
