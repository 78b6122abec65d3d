using Excel = Microsoft.Office.Interop.Excel;
using ObroVik.Addins.Common;
using ObroVik.Addins.Common.XL;

namespace XLSplitNames.Forms
{
}
