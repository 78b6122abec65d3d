// Stand-in for Excel's interop API: the smaller objects the code touches (add-ins, dialogs, worksheet functions,
// AutoCorrect, find format, tables). The model has no tables, comments, query tables or built-in dialogs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>The add-ins known to the application, by name (file name).</summary>
    public class AddIns
    {
        private readonly List<AddIn> items = new List<AddIn>();
        internal AddIns() { }
        public int Count => items.Count;
        public AddIn this[object Index]
            => Ref.Item(items, Index, (a, name) => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)
                                                   || string.Equals(System.IO.Path.GetFileNameWithoutExtension(a.Name), name, StringComparison.OrdinalIgnoreCase));
        public AddIn Add(string Filename, [Optional] object CopyFile)
        {
            var addIn = new AddIn(Filename);
            items.Add(addIn);
            return addIn;
        }
    }

    public class AddIn
    {
        internal AddIn(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public string Name => System.IO.Path.GetFileName(FullName);
        public bool Installed { get; set; }
    }

    public class Dialogs
    {
        internal Dialogs() { }
        public Dialog this[XlBuiltInDialog Index] => new Dialog();
    }

    /// <summary>The model has no built-in dialogs: Show answers false, as when the user cancels.</summary>
    public class Dialog
    {
        internal Dialog() { }
        public bool Show(params object[] Args) => false;
    }

    public class WorksheetFunction
    {
        internal WorksheetFunction() { }
        /// <summary>The number of non-empty cells of the ranges and of the other (non-missing) values.</summary>
        public double CountA(object Arg1, params object[] Args)
            => new[] { Arg1 }.Concat(Args).Where(a => !Ref.IsMissing(a))
                             .Sum(a => a is RangeClass r ? r.Blocks.SelectMany(b => r.Sheet.StoredIn(b)).Distinct().Count() : 1);
    }

    public class AutoCorrect
    {
        internal AutoCorrect() { }
        public bool AutoExpandListRange { get; set; } = true;
    }

    /// <summary>The format Find looks for when asked to (only merged cells here).</summary>
    public class CellFormat
    {
        internal CellFormat() { }
        public bool MergeCells { get; set; }
        public void Clear() => MergeCells = false;
    }

    public class Comment { internal Comment() { } }

    public class QueryTable { internal QueryTable() { } }

    public class ListObject
    {
        internal ListObject() { }
        public Range DataBodyRange => null;
        public ListColumns ListColumns => null;
        public ListRows ListRows => null;
        public Range Range => null;
        public bool ShowTotals => false;
        public Range TotalsRowRange => null;
    }

    public class ListRows
    {
        internal ListRows() { }
        public int Count => 0;
        public ListRow Add([Optional] object Position) => null;
    }

    public class ListRow { internal ListRow() { } }

    public class ListColumns
    {
        internal ListColumns() { }
        public int Count => 0;
        public ListColumn Add([Optional] object Position) => null;
    }

    public class ListColumn { internal ListColumn() { } }
}
