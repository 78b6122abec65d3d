using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;

namespace ObroVik.AddIns.Common
{
    /// <summary>
    /// Raised before a RangeTextParser takes a new range. A handler can cancel the change or put
    /// another range in NewRange; disposing the args releases NewRange.
    /// </summary>
    [ComVisible(false)]
    public class RangeChangingEventArgs : EventArgs, IDisposable
    {
        public RangeChangingEventArgs(RangeEvent source, RangeTextParser parser)
            : this(source, parser, null)
        {
        }

        public RangeChangingEventArgs(RangeEvent source, RangeTextParser parser, Range range)
        {
            Source = source;
            Parser = parser;
            Range = range;
        }

        public RangeEvent Source { get; private set; }

        public RangeTextParser Parser { get; private set; }

        /// <summary>
        /// The range the text resolved to, or null; it belongs to the caller.
        /// </summary>
        public Range Range { get; private set; }

        public bool Cancel { get; set; }

        public Range NewRange { get; set; }

        public void Dispose()
        {
            adxUtils.ReleaseComObject(NewRange);
            NewRange = null;
        }
    }
}
