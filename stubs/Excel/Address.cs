// Stand-in for Excel's interop API: cell references of the in-memory model (A1 and R1C1 text, parsing, formatting, conversion).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>One rectangular block of cells, 1-based and inclusive.</summary>
    internal struct Rect
    {
        public int R1, C1, R2, C2;
        public Rect(int r1, int c1, int r2, int c2)
        {
            R1 = Math.Min(r1, r2); R2 = Math.Max(r1, r2); C1 = Math.Min(c1, c2); C2 = Math.Max(c1, c2);
        }
        public int Rows => R2 - R1 + 1;
        public int Cols => C2 - C1 + 1;
        public bool Contains(int r, int c) => r >= R1 && r <= R2 && c >= C1 && c <= C2;
        public bool WholeColumns => R1 == 1 && R2 == Ref.MaxRows;
        public bool WholeRows => C1 == 1 && C2 == Ref.MaxCols;
        public Rect? Intersect(Rect o)
        {
            int r1 = Math.Max(R1, o.R1), r2 = Math.Min(R2, o.R2), c1 = Math.Max(C1, o.C1), c2 = Math.Min(C2, o.C2);
            return r1 <= r2 && c1 <= c2 ? new Rect(r1, c1, r2, c2) : (Rect?)null;
        }
    }

    /// <summary>One end of a reference: a row and/or a column, each absolute or relative.</summary>
    internal struct Point
    {
        public int Row, Col;
        public bool HasRow, HasCol, RowAbs, ColAbs;
    }

    internal static class Ref
    {
        public const int MaxRows = 1048576, MaxCols = 16384;
        private const string RC = @"(?:\[-?\d+\]|\d+)?";
        private static readonly Regex A1Point = new Regex(@"^(\$?)([A-Za-z]{1,3})?(\$?)(\d+)?$");
        private static readonly Regex R1C1Point = new Regex(@"^(?:R(\[-?\d+\]|\d+)?)?(?:C(\[-?\d+\]|\d+)?)?$", RegexOptions.IgnoreCase);
        private static readonly Regex A1Token = new Regex(
            @"(?<![\w.$])(?:\$?[A-Za-z]{1,3}\$?\d+(?::\$?[A-Za-z]{1,3}\$?\d+)?|\$?[A-Za-z]{1,3}:\$?[A-Za-z]{1,3}|\$?\d+:\$?\d+)(?![\w.(\[!])");
        private static readonly Regex R1C1Token = new Regex(
            @"(?<![\w.$\]])(?:R" + RC + "C" + RC + "|R" + RC + "|C" + RC + ")(?::(?:R" + RC + "C" + RC + "|R" + RC + "|C" + RC + "))?(?![\\w.(\\[!])",
            RegexOptions.IgnoreCase);

        /// <summary>The error Excel raises for a bad reference or a method that cannot run.</summary>
        public static COMException Error(string message = "Exception from HRESULT: 0x800A03EC") => new COMException(message, unchecked((int)0x800A03EC));

        /// <summary>An item of a collection by name (as <paramref name="named"/> matches it) or by 1-based index, else Excel's "Invalid index." error.</summary>
        public static T Item<T>(IList<T> items, object index, Func<T, string, bool> named) where T : class
        {
            T found = index is string name ? System.Linq.Enumerable.FirstOrDefault(items, x => named(x, name))
                    : Convert.ToInt32(index, CultureInfo.InvariantCulture) is int i && i >= 1 && i <= items.Count ? items[i - 1] : null;
            return found ?? throw new COMException("Invalid index.", unchecked((int)0x8002000B));
        }

        public static string ColumnName(int col)
        {
            var sb = new StringBuilder();
            for (; col > 0; col = (col - 1) / 26) sb.Insert(0, (char)('A' + (col - 1) % 26));
            return sb.ToString();
        }

        public static int ColumnNumber(string letters)
        {
            int n = 0;
            foreach (char ch in letters.ToUpperInvariant()) n = n * 26 + (ch - 'A' + 1);
            return n;
        }

        public static bool IsMissing(object o) => o == null || o is System.Reflection.Missing;

        // ---------- points ----------

        public static bool TryParsePoint(string s, bool r1c1, int baseRow, int baseCol, out Point p)
        {
            p = new Point();
            if (s.Length == 0) return false;
            if (!r1c1)
            {
                var m = A1Point.Match(s);
                if (!m.Success) return false;
                if (m.Groups[2].Success)
                {
                    p.HasCol = true; p.ColAbs = m.Groups[1].Length > 0; p.Col = ColumnNumber(m.Groups[2].Value);
                    if (p.Col > MaxCols) return false;
                }
                else if (m.Groups[1].Length > 0 && m.Groups[3].Length > 0) return false;
                if (m.Groups[4].Success)
                {
                    p.HasRow = true; p.RowAbs = (m.Groups[2].Success ? m.Groups[3] : m.Groups[1]).Length > 0;
                    if (!int.TryParse(m.Groups[4].Value, out p.Row) || p.Row < 1 || p.Row > MaxRows) return false;
                }
                else if (m.Groups[3].Length > 0) return false;
                return p.HasRow || p.HasCol;
            }
            var r = R1C1Point.Match(s);
            if (!r.Success) return false;
            string up = s.ToUpperInvariant();
            p.HasRow = up.StartsWith("R");
            p.HasCol = up.Contains("C");
            if (p.HasRow && !Part(r.Groups[1], baseRow, MaxRows, out p.Row, out p.RowAbs)) return false;
            if (p.HasCol && !Part(r.Groups[2], baseCol, MaxCols, out p.Col, out p.ColAbs)) return false;
            return p.HasRow || p.HasCol;
        }

        private static bool Part(Group g, int baseValue, int max, out int value, out bool abs)
        {
            abs = g.Success && !g.Value.StartsWith("[");
            if (!g.Success) value = baseValue;
            else if (abs) value = int.Parse(g.Value, CultureInfo.InvariantCulture);
            else value = baseValue + int.Parse(g.Value.Trim('[', ']'), CultureInfo.InvariantCulture);
            return value >= 1 && value <= max;
        }

        public static string FormatPoint(Point p, bool r1c1, int baseRow, int baseCol)
        {
            if (!r1c1)
                return (p.HasCol ? (p.ColAbs ? "$" : "") + ColumnName(p.Col) : "") + (p.HasRow ? (p.RowAbs ? "$" : "") + p.Row.ToString(CultureInfo.InvariantCulture) : "");
            string Rel(int off) => off == 0 ? "" : "[" + off.ToString(CultureInfo.InvariantCulture) + "]";
            return (p.HasRow ? "R" + (p.RowAbs ? p.Row.ToString(CultureInfo.InvariantCulture) : Rel(p.Row - baseRow)) : "")
                 + (p.HasCol ? "C" + (p.ColAbs ? p.Col.ToString(CultureInfo.InvariantCulture) : Rel(p.Col - baseCol)) : "");
        }

        // ---------- areas ----------

        /// <summary>Parses one area without a sheet prefix ("A1", "$A$1:B3", "A:C", "2:5", "R1C1:R3C2", "C2", "R[1]C").</summary>
        public static bool TryParseArea(string s, bool r1c1, int baseRow, int baseCol, out Rect rect)
        {
            rect = default(Rect);
            string[] parts = s.Trim().Split(':');
            if (parts.Length > 2) return false;
            if (!TryParsePoint(parts[0], r1c1, baseRow, baseCol, out var a)) return false;
            Point b = a;
            if (parts.Length == 2 && !TryParsePoint(parts[1], r1c1, baseRow, baseCol, out b)) return false;
            if (a.HasRow != b.HasRow || a.HasCol != b.HasCol) return false;
            if (!r1c1 && parts.Length == 1 && !(a.HasRow && a.HasCol)) return false;
            rect = new Rect(a.HasRow ? a.Row : 1, a.HasCol ? a.Col : 1, b.HasRow ? b.Row : MaxRows, b.HasCol ? b.Col : MaxCols);
            return true;
        }

        public static string FormatArea(Rect r, bool rowAbs, bool colAbs, bool r1c1, int baseRow, int baseCol)
        {
            bool wholeCols = r.WholeColumns && !r.WholeRows, wholeRows = r.WholeRows;
            var a = new Point { Row = r.R1, Col = r.C1, HasRow = !wholeCols, HasCol = !wholeRows, RowAbs = rowAbs, ColAbs = colAbs };
            var b = a; b.Row = r.R2; b.Col = r.C2;
            string first = FormatPoint(a, r1c1, baseRow, baseCol);
            bool single = wholeCols ? r.C1 == r.C2 && r1c1 : wholeRows ? r.R1 == r.R2 && r1c1 : r.R1 == r.R2 && r.C1 == r.C2;
            return single ? first : first + ":" + FormatPoint(b, r1c1, baseRow, baseCol);
        }

        /// <summary>Sheet prefix as Excel writes it: [Book]Sheet!, quoted when a name needs it.</summary>
        public static string Prefix(string book, string sheet)
        {
            string s = (book != null ? "[" + book + "]" : "") + sheet;
            bool plain = Regex.IsMatch(book ?? "", @"^[\w.]*$") && Regex.IsMatch(sheet, @"^[A-Za-z_][\w.]*$");
            return (plain ? s : "'" + s.Replace("'", "''") + "'") + "!";
        }

        /// <summary>Splits "Sheet1!A1" / "'[Book 1]My Sheet'!A1" into book, sheet and the reference.</summary>
        public static string SplitPrefix(string s, out string book, out string sheet)
        {
            book = sheet = null;
            s = s.Trim();
            int bang = s.LastIndexOf('!');
            if (bang < 0) return s;
            string pre = s.Substring(0, bang);
            if (pre.Length >= 2 && pre[0] == '\'' && pre[pre.Length - 1] == '\'') pre = pre.Substring(1, pre.Length - 2).Replace("''", "'");
            if (pre.StartsWith("["))
            {
                int close = pre.IndexOf(']');
                if (close > 0) { book = pre.Substring(1, close - 1); pre = pre.Substring(close + 1); }
            }
            sheet = pre;
            return s.Substring(bang + 1);
        }

        /// <summary>Splits a list of areas at the separator, outside quoted names.</summary>
        public static List<string> SplitList(string s, char sep)
        {
            var list = new List<string>();
            bool quoted = false; int start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\'') quoted = !quoted;
                else if (s[i] == sep && !quoted) { list.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            list.Add(s.Substring(start));
            return list;
        }

        // ---------- formulas ----------

        /// <summary>Rewrites every reference of a formula from one style to the other (text in quotes is left alone).</summary>
        public static string ConvertFormula(string formula, bool fromR1C1, bool toR1C1, object toAbsolute, int baseRow, int baseCol)
        {
            // This takes formulas of any length, unlike Excel's ConvertFormula, which rejects a
            // formula longer than 255 characters.
            var sb = new StringBuilder();
            int i = 0;
            while (i < formula.Length)
            {
                char q = formula[i];
                if (q == '"' || q == '\'')
                {
                    int end = formula.IndexOf(q, i + 1);
                    end = end < 0 ? formula.Length : end + 1;
                    sb.Append(formula, i, end - i); i = end; continue;
                }
                int next = formula.IndexOfAny(new[] { '"', '\'' }, i);
                if (next < 0) next = formula.Length;
                string chunk = formula.Substring(i, next - i);
                sb.Append((fromR1C1 ? R1C1Token : A1Token).Replace(chunk, m => ConvertToken(m.Value, fromR1C1, toR1C1, toAbsolute, baseRow, baseCol)));
                i = next;
            }
            return sb.ToString();
        }

        private static string ConvertToken(string token, bool fromR1C1, bool toR1C1, object toAbsolute, int baseRow, int baseCol)
        {
            string[] parts = token.Split(':');
            var outParts = new string[parts.Length];
            for (int k = 0; k < parts.Length; k++)
            {
                if (!TryParsePoint(parts[k], fromR1C1, baseRow, baseCol, out var p)) return token;
                if (!IsMissing(toAbsolute))
                {
                    int kind = toAbsolute is bool b ? (b ? 1 : 4) : Convert.ToInt32(toAbsolute, CultureInfo.InvariantCulture);
                    p.RowAbs = kind == 1 || kind == 2;
                    p.ColAbs = kind == 1 || kind == 3;
                }
                outParts[k] = FormatPoint(p, toR1C1, baseRow, baseCol);
            }
            // a whole row or column is one reference in R1C1 ("C1") and a pair in A1 ("$A:$A")
            if (toR1C1 && outParts.Length == 2 && outParts[0] == outParts[1] && IsLine(parts[0], fromR1C1)) return outParts[0];
            if (!toR1C1 && outParts.Length == 1 && IsLine(parts[0], fromR1C1)) return outParts[0] + ":" + outParts[0];
            return string.Join(":", outParts);
        }

        private static bool IsLine(string point, bool r1c1) => TryParsePoint(point, r1c1, 1, 1, out var p) && p.HasRow != p.HasCol;
    }
}
