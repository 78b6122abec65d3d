/*
 * Maps Excel releases to their major version numbers; no member has the value 13.
 */
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common.XL
{
    /// <summary>
    /// ExcelVersion enumeration.
    /// </summary>
    [ComVisible(false)]
    public enum ExcelVersion
    {
        EXCEL_2000 = 9,
        EXCEL_2002 = 10,
        EXCEL_2003 = 11,
        EXCEL_2007 = 12,
        EXCEL_2010 = 14,
        EXCEL_2013 = 15,
        EXCEL_2016 = 16,
        /// <summary>
        /// As 0, UNKNOWN is what default(ExcelVersion) and unset fields hold.
        /// </summary>
        UNKNOWN = 0
    }
}
