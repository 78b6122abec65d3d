// Stand-in for Excel's interop API: chart sheets of the in-memory model, sheets of a workbook that are not worksheets (they hold no cells).
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Chart
    {
        object Parent { get; }
        string Name { get; set; }
        void Activate();
    }

    public interface Chart : _Chart { }

    /// <summary>A chart sheet: it can be its workbook's active sheet; while it is, there is no cell selection.</summary>
    public class ChartClass : Chart
    {
        internal readonly WorkbookClass Book;
        internal ChartClass(WorkbookClass book, string name) { Book = book; Name = name; }
        public object Parent => Book;
        public string Name { get; set; }
        public void Activate() => Book.ActivateSheet(this);
    }

    /// <summary>The chart sheets of a workbook.</summary>
    public class Charts : IEnumerable
    {
        private readonly WorkbookClass book;
        internal Charts(WorkbookClass book) { this.book = book; }
        public int Count => book.ChartList.Count;
        public IEnumerator GetEnumerator() => book.ChartList.GetEnumerator();

        /// <summary>A new chart sheet "ChartN"; it becomes the active sheet.</summary>
        public Chart Add([Optional] object Before, [Optional] object After, [Optional] object Count)
        {
            var chart = new ChartClass(book, "Chart" + (book.ChartList.Count + 1));
            book.ChartList.Add(chart);
            chart.Activate();
            return chart;
        }
    }
}
