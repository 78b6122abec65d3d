// Stand-in for Excel's interop API: worksheets of the in-memory model (cells, selection, hidden rows/columns, bold cells), Sheets, Names, PivotTables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Worksheets keep only cell values, bold marks and hidden rows and columns; names, pivot
    /// tables and filters are empty or fixed, and typed text is read more narrowly than Excel reads
    /// it.
    /// </summary>
    public interface _Worksheet
    {
        Application Application { get; }
        object Parent { get; }
        string Name { get; set; }
        Range Cells { get; }
        Range Columns { get; }
        Range Rows { get; }
        Range UsedRange { get; }
        Indexer<Range> Range { get; }
        Range get_Range(object Cell1, [Optional] object Cell2);
        bool FilterMode { get; }
        Names Names { get; }
        bool ProtectContents { get; }
        void Activate();
        void Delete();
        PivotTables PivotTables([Optional] object Index);
    }

    public interface Worksheet : _Worksheet { }

    /// <summary>A worksheet of the in-memory model. Only cells with a value are stored.</summary>
    public class WorksheetClass : Worksheet
    {
        internal readonly WorkbookClass Book;
        private readonly Dictionary<long, object> cells = new Dictionary<long, object>();
        internal readonly HashSet<long> Bold = new HashSet<long>();
        internal readonly HashSet<int> HiddenRows = new HashSet<int>(), HiddenColumns = new HashSet<int>();
        internal RangeClass Selected;

        internal WorksheetClass(WorkbookClass book, string name)
        {
            Book = book; Name = name;
            Selected = new RangeClass(this, new Rect(1, 1, 1, 1));
        }

        internal static long Key(int r, int c) => ((long)r << 15) | (long)c;
        internal static (int r, int c) Cell(long key) => ((int)(key >> 15), (int)(key & 0x7FFF));

        internal object Get(int r, int c) => cells.TryGetValue(Key(r, c), out var v) ? v : null;

        internal void Set(int r, int c, object v)
        {
            if (v == null || v is string s && s.Length == 0 || v is DBNull || v is System.Reflection.Missing) cells.Remove(Key(r, c));
            else cells[Key(r, c)] = v is string || v is bool || v is DateTime || v is double ? v
                                  : v is IConvertible n && !(v is char) ? (object)Convert.ToDouble(n, CultureInfo.InvariantCulture) : v.ToString();
            Book.Saved = false;
        }

        /// <summary>The stored (non-empty) cells inside a block, in no particular order.</summary>
        internal IEnumerable<(int r, int c)> StoredIn(Rect b)
        {
            if ((long)b.Rows * b.Cols <= cells.Count)
            {
                for (int r = b.R1; r <= b.R2; r++) for (int c = b.C1; c <= b.C2; c++) if (cells.ContainsKey(Key(r, c))) yield return (r, c);
            }
            else foreach (var k in cells.Keys.ToList()) { var p = Cell(k); if (b.Contains(p.r, p.c)) yield return p; }
        }

        internal bool AnyIn(Rect b) => StoredIn(b).Any();

        internal void CheckWritable()
        {
            if (ProtectContents) throw Ref.Error("The cell or chart you're trying to change is on a protected sheet.");
        }

        /// <summary>Makes room for a block: the cells from it to the sheet's end move down (or right) by its size.</summary>
        internal void ShiftCells(Rect b, bool down)
        {
            Func<long, long?> move = k =>
            {
                var (r, c) = Cell(k);
                if (down ? c < b.C1 || c > b.C2 || r < b.R1 : r < b.R1 || r > b.R2 || c < b.C1) return k;
                int nr = down ? r + b.Rows : r, nc = down ? c : c + b.Cols;
                return nr > Ref.MaxRows || nc > Ref.MaxCols ? (long?)null : Key(nr, nc);
            };
            var moved = cells.ToList();
            cells.Clear();
            foreach (var kv in moved) { var k = move(kv.Key); if (k.HasValue) cells[k.Value] = kv.Value; }
            var bold = Bold.ToList();
            Bold.Clear();
            foreach (var k0 in bold) { var k = move(k0); if (k.HasValue) Bold.Add(k.Value); }
            if (down && b.WholeRows) Shift(HiddenRows, b.R1, b.Rows);
            if (!down && b.WholeColumns) Shift(HiddenColumns, b.C1, b.Cols);
            Book.Saved = false;
        }

        private static void Shift(HashSet<int> set, int from, int by)
        {
            var all = set.Select(i => i >= from ? i + by : i).ToList();
            set.Clear(); set.UnionWith(all);
        }

        internal void Select(RangeClass range)
        {
            Selected = range;
            Book.App.OnSheetSelectionChange(this, range);
        }

        // ---------- text of cells ----------

        private static readonly Regex Number = new Regex(@"^\s*[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?\s*$");

        /// <summary>A value as Excel shows it in a cell.</summary>
        internal static string AsText(object v)
            => v == null ? "" : v is bool b ? (b ? "TRUE" : "FALSE") : v is double d ? d.ToString(CultureInfo.CurrentCulture)
             : Convert.ToString(v, CultureInfo.CurrentCulture);

        /// <summary>Text typed or read into a cell: numbers become numbers, TRUE/FALSE become logical values.</summary>
        internal static object Parse(string s)
        {
            // Only plain numbers with a dot and TRUE/FALSE are converted here; Excel also reads
            // dates, percentages, currency and the locale's separators.
            if (Number.IsMatch(s)) return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
            if (string.Equals(s, "TRUE", StringComparison.OrdinalIgnoreCase)) return true;
            if (string.Equals(s, "FALSE", StringComparison.OrdinalIgnoreCase)) return false;
            return s;
        }

        // ---------- Excel members ----------

        public Application Application => Book.App;
        public object Parent => Book;
        public string Name { get; set; }
        /// <summary>Read-only in Excel's API (set by protecting the sheet); settable here for the host.</summary>
        public bool ProtectContents { get; set; }
        public bool FilterMode => false;
        public Names Names => new Names();
        /// <summary>
        /// Index is ignored and an empty collection comes back; in Excel an Index returns that one
        /// pivot table.
        /// </summary>
        public PivotTables PivotTables([Optional] object Index) => new PivotTables();
        public Range Cells => new RangeClass(this, new Rect(1, 1, Ref.MaxRows, Ref.MaxCols));
        public Range Columns => new RangeClass(this, RangeClass.Kind.Columns, new Rect(1, 1, Ref.MaxRows, Ref.MaxCols));
        public Range Rows => new RangeClass(this, RangeClass.Kind.Rows, new Rect(1, 1, Ref.MaxRows, Ref.MaxCols));

        /// <summary>The block from the first to the last used row and column ($A$1 on an empty sheet).</summary>
        public Range UsedRange
        {
            get
            {
                var keys = cells.Keys.Concat(Bold).Select(Cell).ToList();
                if (keys.Count == 0) return new RangeClass(this, new Rect(1, 1, 1, 1));
                return new RangeClass(this, new Rect(keys.Min(p => p.r), keys.Min(p => p.c), keys.Max(p => p.r), keys.Max(p => p.c)));
            }
        }

        Indexer<Range> _Worksheet.Range => new Indexer<Range>((a, b) => this[a, b]);
        Range _Worksheet.get_Range(object Cell1, object Cell2) => this[Cell1, Cell2];

        /// <summary>Range(Cell1, Cell2) of this sheet, the form late binding asks for.</summary>
        [IndexerName("Range")]
        public Range this[object Cell1, [Optional] object Cell2]
        {
            get
            {
                var range = Book.App.RangeOf(Cell1, Cell2, this);
                if (range.Sheet != this) throw Ref.Error();
                return range;
            }
        }

        public void Activate() => Book.ActivateSheet(this);

        /// <summary>
        /// No confirmation is shown here, where Excel asks before deleting a sheet when
        /// DisplayAlerts is on.
        /// </summary>
        public void Delete() => Book.RemoveSheet(this);
    }

    public class Sheets : IEnumerable
    {
        private readonly Func<List<WorksheetClass>> items;
        internal Sheets(Func<List<WorksheetClass>> items) { this.items = items; }
        public int Count => items().Count;
        public Worksheet this[object Index]
            => Ref.Item(items(), Index, (s, name) => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        public IEnumerator GetEnumerator() => items().GetEnumerator();
    }

    /// <summary>The model has no defined names.</summary>
    public class Names
    {
        internal Names() { }
        /// <summary>
        /// Item gives null for every name here, where Excel raises an error for a name that is not
        /// defined.
        /// </summary>
        public Name Item([Optional] object Index, [Optional] object IndexLocal, [Optional] object RefersTo) => null;
    }

    public class Name
    {
        internal Name() { }
        public Range RefersToRange => null;
    }

    /// <summary>The model has no pivot tables.</summary>
    public class PivotTables
    {
        internal PivotTables() { }
        public int Count => 0;
        /// <summary>
        /// Item gives null here, where Excel raises an error for an index with no pivot table.
        /// </summary>
        public PivotTable Item(object Index) => null;
    }

    public class PivotTable
    {
        internal PivotTable() { }
        public Range TableRange2 => null;
    }
}
