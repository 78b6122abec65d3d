// Stand-in for Excel's interop API: Range (interface as in Excel's API) and its in-memory implementation, Areas, Font, Borders.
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
    /// <summary>What Excel's indexed properties (Range[a, b], Offset[r, c], Resize[r, c], Colors[i]) stand as here.</summary>
    public sealed class Indexer<T>
    {
        private readonly Func<object, object, T> get;
        private readonly Action<object, object, T> set;
        internal Indexer(Func<object, object, T> get, Action<object, object, T> set = null) { this.get = get; this.set = set; }
        public T this[object Index1, [Optional] object Index2]
        {
            get => get(Index1, Index2);
            set { if (set != null) this.set(Index1, Index2, value); }
        }
    }

    public interface Range : IEnumerable
    {
        Application Application { get; }
        object Parent { get; }
        Worksheet Worksheet { get; }
        Range this[object RowIndex, [Optional] object ColumnIndex] { get; }
        Areas Areas { get; }
        Borders Borders { get; }
        Range Cells { get; }
        int Column { get; }
        Range Columns { get; }
        Comment Comment { get; }
        int Count { get; }
        object CountLarge { get; }
        Range CurrentRegion { get; }
        Range EntireColumn { get; }
        Range EntireRow { get; }
        Font Font { get; }
        object Formula { get; set; }
        object FormulaR1C1 { get; set; }
        object HasFormula { get; }
        object Hidden { get; set; }
        int ListHeaderRows { get; }
        ListObject ListObject { get; }
        Range MergeArea { get; }
        object MergeCells { get; }
        Indexer<Range> Offset { get; }
        object OutlineLevel { get; }
        QueryTable QueryTable { get; }
        Indexer<Range> Resize { get; }
        int Row { get; }
        Range Rows { get; }
        object Value { get; set; }
        object Value2 { get; set; }
        object AutoFit();
        object Copy([Optional] object Destination);
        Range Find(object What, [Optional] object After, [Optional] object LookIn, [Optional] object LookAt, [Optional] object SearchOrder,
            [Optional, DefaultParameterValue(XlSearchDirection.xlNext)] XlSearchDirection SearchDirection, [Optional] object MatchCase, [Optional] object MatchByte, [Optional] object SearchFormat);
        string get_Address([Optional] object RowAbsolute, [Optional] object ColumnAbsolute, [Optional, DefaultParameterValue(XlReferenceStyle.xlA1)] XlReferenceStyle ReferenceStyle,
            [Optional] object External, [Optional] object RelativeTo);
        string get_AddressLocal([Optional] object RowAbsolute, [Optional] object ColumnAbsolute, [Optional, DefaultParameterValue(XlReferenceStyle.xlA1)] XlReferenceStyle ReferenceStyle,
            [Optional] object External, [Optional] object RelativeTo);
        Range get_Offset([Optional] object RowOffset, [Optional] object ColumnOffset);
        Range get_Resize([Optional] object RowSize, [Optional] object ColumnSize);
        object get_Value([Optional] object RangeValueDataType);
        void set_Value(object RangeValueDataType, object value);
        object Insert([Optional] object Shift, [Optional] object CopyOrigin);
        object PasteSpecial([Optional, DefaultParameterValue(XlPasteType.xlPasteAll)] XlPasteType Paste, [Optional, DefaultParameterValue(XlPasteSpecialOperation.xlPasteSpecialOperationNone)] XlPasteSpecialOperation Operation,
            [Optional] object SkipBlanks, [Optional] object Transpose);
        bool Replace(object What, object Replacement, [Optional] object LookAt, [Optional] object SearchOrder, [Optional] object MatchCase,
            [Optional] object MatchByte, [Optional] object SearchFormat, [Optional] object ReplaceFormat);
        object Select();
        Range SpecialCells(XlCellType Type, [Optional] object Value);
    }

    /// <summary>A range of the in-memory model: one or more areas of one worksheet; Rows and Columns views index by row or column.</summary>
    public class RangeClass : Range
    {
        internal enum Kind { Cells, Rows, Columns }
        internal readonly WorksheetClass Sheet;
        internal readonly Rect[] Blocks;
        internal readonly Kind View;

        internal RangeClass(WorksheetClass sheet, Kind view, params Rect[] blocks) { Sheet = sheet; View = view; Blocks = blocks; }
        internal RangeClass(WorksheetClass sheet, params Rect[] blocks) : this(sheet, Kind.Cells, blocks) { }

        private Rect First => Blocks[0];
        private RangeClass With(Kind view, params Rect[] blocks) => new RangeClass(Sheet, view, blocks);
        internal RangeClass Cell(int row, int col)
        {
            if (row < 1 || col < 1 || row > Ref.MaxRows || col > Ref.MaxCols) throw Ref.Error();
            return With(Kind.Cells, new Rect(row, col, row, col));
        }
        private static int Int(object o) => o is string s && Regex.IsMatch(s, "^[A-Za-z]{1,3}$") ? Ref.ColumnNumber(s) : Convert.ToInt32(o, CultureInfo.InvariantCulture);

        public Application Application => Sheet.Book.App;
        public object Parent => Sheet;
        public Worksheet Worksheet => Sheet;

        Range Range.this[object RowIndex, object ColumnIndex] => Item(RowIndex, ColumnIndex);
        private RangeClass Item(object rowIndex, object columnIndex)
        {
            if (Ref.IsMissing(columnIndex))
            {
                int i = Int(rowIndex);
                switch (View)
                {
                    case Kind.Rows: return With(Kind.Rows, new Rect(First.R1 + i - 1, First.C1, First.R1 + i - 1, First.C2));
                    case Kind.Columns: return With(Kind.Columns, new Rect(First.R1, First.C1 + i - 1, First.R2, First.C1 + i - 1));
                    default: return Cell(First.R1 + (i - 1) / First.Cols, First.C1 + (i - 1) % First.Cols);
                }
            }
            return Cell(First.R1 + Int(rowIndex) - 1, First.C1 + Int(columnIndex) - 1);
        }

        /// <summary>Address(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo), the form late binding asks for.</summary>
        [IndexerName("Address")]
        public string this[[Optional] object RowAbsolute, [Optional] object ColumnAbsolute, [Optional, DefaultParameterValue(XlReferenceStyle.xlA1)] XlReferenceStyle ReferenceStyle,
            [Optional] object External, [Optional] object RelativeTo]
            => AddressOf(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo);
        string Range.get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
            => AddressOf(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo);

        public IEnumerator GetEnumerator()
        {
            foreach (var b in Blocks)
                if (View == Kind.Rows) for (int r = b.R1; r <= b.R2; r++) yield return With(Kind.Rows, new Rect(r, b.C1, r, b.C2));
                else if (View == Kind.Columns) for (int c = b.C1; c <= b.C2; c++) yield return With(Kind.Columns, new Rect(b.R1, c, b.R2, c));
                else for (int r = b.R1; r <= b.R2; r++) for (int c = b.C1; c <= b.C2; c++) yield return Cell(r, c);
        }

        public Areas Areas => new Areas(Blocks.Select(b => With(Kind.Cells, b)).ToList());
        /// <summary>
        /// Each read builds a new Borders, so a LineStyle set through it stays on that object alone
        /// and is not applied to the cells, and a later read gives null; Excel applies the style to
        /// the cells.
        /// </summary>
        public Borders Borders => new Borders();
        public Range Cells => With(Kind.Cells, Blocks);
        public int Column => First.C1;
        public Range Columns => With(Kind.Columns, Blocks);
        public Comment Comment => null;
        /// <summary>
        /// For a Cells view the count is capped at int.MaxValue, for example for a whole sheet;
        /// Excel instead fails with an overflow error there and leaves such counts to CountLarge.
        /// </summary>
        public int Count => View == Kind.Rows ? First.Rows : View == Kind.Columns ? First.Cols : (int)Math.Min(int.MaxValue, (long)CountLarge);
        public object CountLarge => Blocks.Sum(b => (long)b.Rows * b.Cols);
        public Range EntireColumn => With(Kind.Columns, Blocks.Select(b => new Rect(1, b.C1, Ref.MaxRows, b.C2)).ToArray());
        public Range EntireRow => With(Kind.Rows, Blocks.Select(b => new Rect(b.R1, 1, b.R2, Ref.MaxCols)).ToArray());
        public Font Font => new Font(this);
        /// <summary>
        /// Always false here, as the model stores no formulas; Excel gives true for formula cells,
        /// and null for a mix of both.
        /// </summary>
        public object HasFormula => false;
        /// <summary>Excel's guess of header rows: 1 when the first row holds only text and is bold or sits above a non-text value.</summary>
        public int ListHeaderRows
        {
            get
            {
                var b = First;
                if (b.Rows < 2) return 0;
                var top = Sheet.StoredIn(new Rect(b.R1, b.C1, b.R1, b.C2)).ToList();
                if (top.Count == 0 || top.Any(p => !(Sheet.Get(p.r, p.c) is string))) return 0;
                bool bold = top.All(p => Sheet.Bold.Contains(WorksheetClass.Key(p.r, p.c)));
                return bold || Sheet.StoredIn(new Rect(b.R1 + 1, b.C1, b.R1 + 1, b.C2)).Any(p => !(Sheet.Get(p.r, p.c) is string)) ? 1 : 0;
            }
        }
        public ListObject ListObject => null;
        public Range MergeArea => this;
        public object MergeCells => false;
        /// <summary>
        /// A fixed 1 here; Excel gives the actual outline level of the row or column.
        /// </summary>
        public object OutlineLevel => 1;
        public QueryTable QueryTable => null;
        public int Row => First.R1;
        public Range Rows => With(Kind.Rows, Blocks);
        public Indexer<Range> Offset => new Indexer<Range>((r, c) => get_Offset(r, c));
        public Indexer<Range> Resize => new Indexer<Range>((r, c) => get_Resize(r, c));

        /// <summary>The block of non-empty cells around the first cell, bounded by empty rows and columns.</summary>
        public Range CurrentRegion
        {
            get
            {
                Rect r = First;
                for (bool grown = true; grown;)
                {
                    grown = false;
                    int c1 = Math.Max(1, r.C1 - 1), c2 = Math.Min(Ref.MaxCols, r.C2 + 1), r1 = Math.Max(1, r.R1 - 1), r2 = Math.Min(Ref.MaxRows, r.R2 + 1);
                    if (r.R1 > 1 && Sheet.AnyIn(new Rect(r.R1 - 1, c1, r.R1 - 1, c2))) { r.R1--; grown = true; }
                    if (r.R2 < Ref.MaxRows && Sheet.AnyIn(new Rect(r.R2 + 1, c1, r.R2 + 1, c2))) { r.R2++; grown = true; }
                    if (r.C1 > 1 && Sheet.AnyIn(new Rect(r1, r.C1 - 1, r2, r.C1 - 1))) { r.C1--; grown = true; }
                    if (r.C2 < Ref.MaxCols && Sheet.AnyIn(new Rect(r1, r.C2 + 1, r2, r.C2 + 1))) { r.C2++; grown = true; }
                }
                return With(Kind.Cells, r);
            }
        }

        public object Hidden
        {
            get
            {
                var b = First;
                if (View == Kind.Columns || b.WholeColumns && !b.WholeRows)
                    return Enumerable.Range(b.C1, b.Cols).All(Sheet.HiddenColumns.Contains);
                return Enumerable.Range(b.R1, b.Rows).All(Sheet.HiddenRows.Contains);
            }
            set
            {
                bool hide = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                foreach (var b in Blocks)
                {
                    bool cols = View == Kind.Columns || b.WholeColumns && !b.WholeRows;
                    if (!cols && View != Kind.Rows && !b.WholeRows) throw Ref.Error("Unable to set the Hidden property of the Range class");
                    var set = cols ? Sheet.HiddenColumns : Sheet.HiddenRows;
                    for (int i = cols ? b.C1 : b.R1; i <= (cols ? b.C2 : b.R2); i++) if (hide) set.Add(i); else set.Remove(i);
                }
            }
        }

        // ---------- values ----------

        public object Value { get => Read(false); set => Write(value); }
        public object Value2 { get => Read(true); set => Write(value); }
        public object get_Value([Optional] object RangeValueDataType) => Read(false);
        public void set_Value(object RangeValueDataType, object value) => Write(value);

        /// <summary>The cells as text, as Excel shows a formula; the model holds no formulas.</summary>
        public object Formula { get => Text(); set => Write(value is string s ? WorksheetClass.Parse(s) : value); }
        public object FormulaR1C1 { get => Text(); set => Write(value is string s ? WorksheetClass.Parse(s) : value); }

        private object Read(bool value2)
        {
            var b = First;
            Func<int, int, object> get = (r, c) => { var v = Sheet.Get(r, c); return value2 && v is DateTime d ? d.ToOADate() : v; };
            if (b.Rows == 1 && b.Cols == 1) return get(b.R1, b.C1);
            var arr = (object[,])Array.CreateInstance(typeof(object), new[] { b.Rows, b.Cols }, new[] { 1, 1 });
            foreach (var (r, c) in Sheet.StoredIn(b)) arr[r - b.R1 + 1, c - b.C1 + 1] = get(r, c);
            return arr;
        }

        private object Text()
        {
            var v = Read(false);
            if (v is object[,] a)
            {
                var t = (object[,])Array.CreateInstance(typeof(object), new[] { a.GetLength(0), a.GetLength(1) }, new[] { 1, 1 });
                for (int i = 1; i <= a.GetLength(0); i++) for (int j = 1; j <= a.GetLength(1); j++) t[i, j] = WorksheetClass.AsText(a[i, j]);
                return t;
            }
            return WorksheetClass.AsText(v);
        }

        private void Write(object value)
        {
            Sheet.CheckWritable();
            foreach (var b in Blocks)
            {
                // When the array is smaller than the area, the cells past its rows or columns keep
                // their old values here, whereas Excel writes #N/A into them.
                if (value is Array arr && arr.Rank == 2)
                {
                    int l0 = arr.GetLowerBound(0), l1 = arr.GetLowerBound(1);
                    for (int i = 0; i < Math.Min(b.Rows, arr.GetLength(0)); i++)
                        for (int j = 0; j < Math.Min(b.Cols, arr.GetLength(1)); j++) Sheet.Set(b.R1 + i, b.C1 + j, arr.GetValue(l0 + i, l1 + j));
                }
                else if (value is Array row && row.Rank == 1)
                {
                    for (int i = 0; i < b.Rows; i++)
                        for (int j = 0; j < Math.Min(b.Cols, row.Length); j++) Sheet.Set(b.R1 + i, b.C1 + j, row.GetValue(row.GetLowerBound(0) + j));
                }
                else if (value == null || value is string s && s.Length == 0)
                    foreach (var (r, c) in Sheet.StoredIn(b).ToList()) Sheet.Set(r, c, null);
                else
                    for (int r = b.R1; r <= b.R2; r++) for (int c = b.C1; c <= b.C2; c++) Sheet.Set(r, c, value);
            }
            Sheet.Book.App.OnSheetChange(this);
        }

        // ---------- addresses ----------

        internal string AddressOf(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
        {
            bool rowAbs = Ref.IsMissing(RowAbsolute) || Convert.ToBoolean(RowAbsolute, CultureInfo.InvariantCulture);
            bool colAbs = Ref.IsMissing(ColumnAbsolute) || Convert.ToBoolean(ColumnAbsolute, CultureInfo.InvariantCulture);
            bool r1c1 = ReferenceStyle == XlReferenceStyle.xlR1C1;
            var rel = RelativeTo as RangeClass;
            int baseRow = rel?.Row ?? 1, baseCol = rel?.Column ?? 1;
            string text = string.Join(",", Blocks.Select(b => Ref.FormatArea(b, rowAbs, colAbs, r1c1, baseRow, baseCol)));
            bool external = !Ref.IsMissing(External) && Convert.ToBoolean(External, CultureInfo.InvariantCulture);
            return external ? Ref.Prefix(Sheet.Book.Name, Sheet.Name) + text : text;
        }

        /// <summary>The local address; the model's local language is the same as Excel's own.</summary>
        public string get_AddressLocal([Optional] object RowAbsolute, [Optional] object ColumnAbsolute, [Optional, DefaultParameterValue(XlReferenceStyle.xlA1)] XlReferenceStyle ReferenceStyle,
            [Optional] object External, [Optional] object RelativeTo)
            => AddressOf(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo);

        public Range get_Offset([Optional] object RowOffset, [Optional] object ColumnOffset)
        {
            int dr = Ref.IsMissing(RowOffset) ? 0 : Int(RowOffset), dc = Ref.IsMissing(ColumnOffset) ? 0 : Int(ColumnOffset);
            var moved = Blocks.Select(b => new Rect(b.R1 + dr, b.C1 + dc, b.R2 + dr, b.C2 + dc)).ToArray();
            if (moved.Any(b => b.R1 < 1 || b.C1 < 1 || b.R2 > Ref.MaxRows || b.C2 > Ref.MaxCols)) throw Ref.Error();
            return With(Kind.Cells, moved);
        }

        public Range get_Resize([Optional] object RowSize, [Optional] object ColumnSize)
        {
            int rows = Ref.IsMissing(RowSize) ? First.Rows : Int(RowSize), cols = Ref.IsMissing(ColumnSize) ? First.Cols : Int(ColumnSize);
            if (rows < 1 || cols < 1 || First.R1 + rows - 1 > Ref.MaxRows || First.C1 + cols - 1 > Ref.MaxCols) throw Ref.Error();
            return With(Kind.Cells, new Rect(First.R1, First.C1, First.R1 + rows - 1, First.C1 + cols - 1));
        }

        // ---------- methods ----------

        /// <summary>The model has no column widths: nothing to fit.</summary>
        public object AutoFit() => true;

        public object Copy([Optional] object Destination)
        {
            if (Destination is RangeClass dest) dest.PasteFrom(this, true);
            else { Sheet.Book.App.Clipboard = this; Sheet.Book.App.CutCopyMode = XlCutCopyMode.xlCopy; }
            return true;
        }

        public object PasteSpecial([Optional, DefaultParameterValue(XlPasteType.xlPasteAll)] XlPasteType Paste, [Optional, DefaultParameterValue(XlPasteSpecialOperation.xlPasteSpecialOperationNone)] XlPasteSpecialOperation Operation,
            [Optional] object SkipBlanks, [Optional] object Transpose)
        {
            var source = Sheet.Book.App.Clipboard ?? throw Ref.Error("PasteSpecial method of Range class failed");
            // Operation, SkipBlanks and Transpose are ignored here, and any paste type other than
            // xlPasteAll pastes values without bold; Excel applies each of these.
            PasteFrom(source, Paste == XlPasteType.xlPasteAll);
            return true;
        }

        private void PasteFrom(RangeClass source, bool formats)
        {
            Sheet.CheckWritable();
            var from = source.First;
            // Only the destination's top-left cell counts, so the paste always takes the source's
            // size; Excel repeats the source over a destination whose size is a multiple of it.
            int dr = First.R1 - from.R1, dc = First.C1 - from.C1;
            var to = new Rect(from.R1 + dr, from.C1 + dc, Math.Min(Ref.MaxRows, from.R2 + dr), Math.Min(Ref.MaxCols, from.C2 + dc));
            var values = source.Sheet.StoredIn(from).Select(p => (p.r, p.c, v: source.Sheet.Get(p.r, p.c), bold: source.Sheet.Bold.Contains(WorksheetClass.Key(p.r, p.c)))).ToList();
            var boldCells = formats ? source.Sheet.Bold.Select(WorksheetClass.Cell).Where(p => from.Contains(p.r, p.c)).ToList() : null;
            foreach (var (r, c) in Sheet.StoredIn(to).ToList()) Sheet.Set(r, c, null);
            foreach (var (r, c, v, _) in values) if (to.Contains(r + dr, c + dc)) Sheet.Set(r + dr, c + dc, v);
            if (formats)
            {
                Sheet.Bold.RemoveWhere(k => { var p = WorksheetClass.Cell(k); return to.Contains(p.r, p.c); });
                foreach (var (r, c) in boldCells) if (to.Contains(r + dr, c + dc)) Sheet.Bold.Add(WorksheetClass.Key(r + dr, c + dc));
            }
            Sheet.Book.App.OnSheetChange(With(Kind.Cells, to));
        }

        public Range Find(object What, [Optional] object After, [Optional] object LookIn, [Optional] object LookAt, [Optional] object SearchOrder,
            [Optional, DefaultParameterValue(XlSearchDirection.xlNext)] XlSearchDirection SearchDirection, [Optional] object MatchCase, [Optional] object MatchByte, [Optional] object SearchFormat)
        {
            if (!Ref.IsMissing(SearchFormat) && Convert.ToBoolean(SearchFormat, CultureInfo.InvariantCulture) && Sheet.Book.App.FindFormat.MergeCells)
                return null; // the model has no merged cells
            // Omitted LookAt, SearchOrder and MatchCase fall back to part, by rows and not
            // case-sensitive on every call, and LookIn and MatchByte are ignored; Excel instead
            // reuses the settings of the last Find or Replace.
            var match = Matcher(What, LookAt, MatchCase);
            bool byCols = !Ref.IsMissing(SearchOrder) && Convert.ToInt32(SearchOrder, CultureInfo.InvariantCulture) == (int)XlSearchOrder.xlByColumns;
            Func<(int r, int c), long> order = p => byCols ? (long)p.c * (Ref.MaxRows + 1) + p.r : WorksheetClass.Key(p.r, p.c);
            var hits = Blocks.SelectMany(b => Sheet.StoredIn(b)).Distinct().Where(p => match.IsMatch(WorksheetClass.AsText(Sheet.Get(p.r, p.c))))
                             .OrderBy(order).ToList();
            if (hits.Count == 0) return null;
            var after = After as RangeClass;
            long start = order(after != null ? (after.Row, after.Column) : (First.R1, First.C1));
            var hit = SearchDirection == XlSearchDirection.xlPrevious
                ? hits.LastOrDefault(p => order(p) < start) is var prev && prev != default ? prev : hits[hits.Count - 1]
                : hits.FirstOrDefault(p => order(p) > start) is var next && next != default ? next : hits[0];
            return Cell(hit.r, hit.c);
        }

        /// <summary>Excel's search text: * and ? are wildcards; whole-cell or part; case-sensitive when asked.</summary>
        private static Regex Matcher(object what, object lookAt, object matchCase)
        {
            // A tilde escapes nothing here, so ~* and ~? do not match a literal * or ? as they do
            // in Excel.
            string pattern = Regex.Escape(Convert.ToString(what, CultureInfo.CurrentCulture) ?? "").Replace(@"\*", ".*").Replace(@"\?", ".");
            bool whole = !Ref.IsMissing(lookAt) && Convert.ToInt32(lookAt, CultureInfo.InvariantCulture) == (int)XlLookAt.xlWhole;
            bool cased = !Ref.IsMissing(matchCase) && Convert.ToBoolean(matchCase, CultureInfo.InvariantCulture);
            return new Regex(whole ? "^(?:" + pattern + ")$" : pattern, (cased ? RegexOptions.None : RegexOptions.IgnoreCase) | RegexOptions.Singleline);
        }

        public bool Replace(object What, object Replacement, [Optional] object LookAt, [Optional] object SearchOrder, [Optional] object MatchCase,
            [Optional] object MatchByte, [Optional] object SearchFormat, [Optional] object ReplaceFormat)
        {
            Sheet.CheckWritable();
            // SearchOrder, MatchByte, SearchFormat and ReplaceFormat are ignored here, though
            // Excel honours them.
            var match = Matcher(What, LookAt, MatchCase);
            string with = Convert.ToString(Replacement, CultureInfo.CurrentCulture) ?? "";
            foreach (var (r, c) in Blocks.SelectMany(b => Sheet.StoredIn(b)).Distinct().ToList())
            {
                string text = WorksheetClass.AsText(Sheet.Get(r, c));
                if (match.IsMatch(text)) Sheet.Set(r, c, WorksheetClass.Parse(match.Replace(text, with.Replace("$", "$$"))));
            }
            Sheet.Book.App.OnSheetChange(this);
            return true;
        }

        public object Insert([Optional] object Shift, [Optional] object CopyOrigin)
        {
            Sheet.CheckWritable();
            var b = First;
            bool down = Ref.IsMissing(Shift) ? !(View == Kind.Columns || b.WholeColumns && !b.WholeRows) && (View == Kind.Rows || b.WholeRows || b.Cols >= b.Rows)
                                             : Convert.ToInt32(Shift, CultureInfo.InvariantCulture) == (int)XlInsertShiftDirection.xlShiftDown;
            // CopyOrigin is ignored here, though Excel uses it to choose where the inserted cells
            // take their format from.
            Sheet.ShiftCells(b, down);
            Sheet.Book.App.OnSheetChange(down ? With(Kind.Cells, new Rect(b.R1, b.C1, Ref.MaxRows, b.C2)) : With(Kind.Cells, new Rect(b.R1, b.C1, b.R2, Ref.MaxCols)));
            return true;
        }

        /// <summary>Selects the range on its sheet, which must be the active one, as in Excel.</summary>
        public object Select()
        {
            if (Sheet.Book.App.ActiveSheet != Sheet) throw Ref.Error("Select method of Range class failed");
            Sheet.Select(this);
            return true;
        }

        public Range SpecialCells(XlCellType Type, [Optional] object Value)
        {
            // Only the range's own cells are searched; Excel, when called on a single cell,
            // searches the sheet's used range instead.
            var found = new List<Rect>();
            switch (Type)
            {
                case XlCellType.xlCellTypeVisible:
                    foreach (var b in Blocks)
                        foreach (var rows in Runs(b.R1, b.R2, r => !Sheet.HiddenRows.Contains(r)))
                            foreach (var cols in Runs(b.C1, b.C2, c => !Sheet.HiddenColumns.Contains(c)))
                                found.Add(new Rect(rows.Item1, cols.Item1, rows.Item2, cols.Item2));
                    break;
                case XlCellType.xlCellTypeConstants:
                    int kinds = Ref.IsMissing(Value) ? 23 : Convert.ToInt32(Value, CultureInfo.InvariantCulture);
                    found.AddRange(CellsWhere(p => (Kinds(Sheet.Get(p.r, p.c)) & kinds) != 0, false));
                    break;
                case XlCellType.xlCellTypeBlanks:
                    var used = ((RangeClass)Sheet.UsedRange).First;
                    found.AddRange(CellsWhere(p => Sheet.Get(p.r, p.c) == null, true, used));
                    break;
            }
            if (found.Count == 0) throw new COMException("No cells were found.", unchecked((int)0x800A03EC));
            return With(Kind.Cells, found.ToArray());
        }

        private static int Kinds(object v) => v is double ? 1 : v is string ? 2 : v is bool ? 4 : v is DateTime ? 1 : 0;

        private static IEnumerable<Tuple<int, int>> Runs(int from, int to, Func<int, bool> keep)
        {
            for (int i = from; i <= to; i++)
            {
                if (!keep(i)) continue;
                int start = i;
                while (i < to && keep(i + 1)) i++;
                yield return Tuple.Create(start, i);
            }
        }

        /// <summary>The cells of the range that pass the test (every cell, or only the stored ones), as blocks of whole row runs.</summary>
        private IEnumerable<Rect> CellsWhere(Func<(int r, int c), bool> test, bool everyCell, Rect? within = null)
        {
            var found = new List<Rect>();
            Action<Rect> add = run =>
            {
                int i = found.FindIndex(x => x.C1 == run.C1 && x.C2 == run.C2 && x.R2 == run.R1 - 1);
                if (i >= 0) { var x = found[i]; x.R2 = run.R1; found[i] = x; } else found.Add(run);
            };
            foreach (var b0 in Blocks)
            {
                var b = within.HasValue ? b0.Intersect(within.Value) : b0;
                if (b == null) continue;
                var cells = everyCell
                    ? Enumerable.Range(b.Value.R1, b.Value.Rows).SelectMany(r => Enumerable.Range(b.Value.C1, b.Value.Cols).Select(c => (r, c)))
                    : Sheet.StoredIn(b.Value).OrderBy(p => WorksheetClass.Key(p.r, p.c));
                Rect? run = null;
                foreach (var p in cells.Where(test))
                {
                    if (run.HasValue && run.Value.R1 == p.r && run.Value.C2 == p.c - 1) { var x = run.Value; x.C2++; run = x; continue; }
                    if (run.HasValue) add(run.Value);
                    run = new Rect(p.r, p.c, p.r, p.c);
                }
                if (run.HasValue) add(run.Value);
            }
            return found;
        }
    }

    public class Areas : IEnumerable
    {
        private readonly List<RangeClass> items;
        internal Areas(List<RangeClass> items) { this.items = items; }
        public int Count => items.Count;
        public Range this[int Index] => items[Index - 1];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>The model keeps only boldness: Bold is true or false when all cells agree, null when they differ.</summary>
    public class Font
    {
        private readonly RangeClass range;
        internal Font(RangeClass range) { this.range = range; }
        public object Bold
        {
            get
            {
                bool any = false, all = true;
                foreach (var b in range.Blocks)
                    for (int r = b.R1; r <= b.R2; r++)
                        for (int c = b.C1; c <= b.C2; c++)
                        {
                            bool bold = range.Sheet.Bold.Contains(WorksheetClass.Key(r, c));
                            any |= bold; all &= bold;
                            if (any && !all) return null;
                        }
                return all;
            }
            set
            {
                bool bold = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                foreach (var b in range.Blocks)
                    for (int r = b.R1; r <= b.R2; r++)
                        for (int c = b.C1; c <= b.C2; c++)
                            if (bold) range.Sheet.Bold.Add(WorksheetClass.Key(r, c)); else range.Sheet.Bold.Remove(WorksheetClass.Key(r, c));
            }
        }
    }

    /// <summary>The model draws no borders; the line style is kept and nothing else.</summary>
    public class Borders
    {
        internal Borders() { }
        public object LineStyle { get; set; }
    }
}
