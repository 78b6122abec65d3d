using System;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common
{
    /// <summary>
    /// Raised after a RangeTextParser took a new range. Cancel rolls the change back; SelectRange
    /// asks the parser to select the new range in Excel.
    /// </summary>
    [ComVisible(false)]
    public class RangeChangedEventArgs : EventArgs
    {
        public RangeChangedEventArgs(RangeEvent source, RangeTextParser parser)
        {
            Source = source;
            Parser = parser;
        }

        public RangeEvent Source { get; private set; }

        public RangeTextParser Parser { get; private set; }

        public bool Cancel { get; set; }

        public bool SelectRange { get; set; }
    }
}
