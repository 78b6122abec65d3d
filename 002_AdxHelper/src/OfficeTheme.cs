/*
 * Names Office colour themes as the integers 0 to 6, with 0 for unknown.
 */
namespace AdxHelper
{
    using Microsoft.Win32;
    using System.Windows.Forms;
    using ObroVik.NativeMethods;

    public enum OfficeTheme
    { 
        unknown = 0,
        Blue = 1,
        Silver = 2,
        Black = 3,
        White = 4,
        LigtGray = 5,
        DarkGray  = 6
    }
}
