/*
 * Lets a long task drive a progress bar: set Minimum, Maximum and Step, then call PerformStep or
 * set Position.
 */
using Excel = Microsoft.Office.Interop.Excel;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Common.XL;

namespace ObroVik.AddIns.XLSplitNames.Classes
{
    public interface IProgressControl {
        int Minimum { get; set; }
        int Maximum { get; set; }
        int Position { get; set; }
        int Step { get; set; }
        void PerformStep();
    }
}
