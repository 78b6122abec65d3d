using AddinExpress.MSO;
using Excel = Microsoft.Office.Interop.Excel;

namespace ObroVik.Addins.Common.XL
{
    /// <summary>
    /// This Enumeration represents Excel version enumeration
    /// </summary>

    public enum ExcelVersion
    {
        /// <summary>
        /// The values match Excel's major version numbers; there is no 13.
        /// </summary>
        EXCEL_2000 = 9,
        EXCEL_2002 = 10,
        EXCEL_2003 = 11,
        EXCEL_2007 = 12,
        EXCEL_2010 = 14,
        UNKNOWN = 0,
    }
}
