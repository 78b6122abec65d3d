/*
 * Lists four button styles; Default is 0, so unset fields read as Default.
 */
using System.Windows.Forms;
using System.Drawing.Design;

namespace ObroVik.AddIns.Templates
{
    public enum CustomButtonStyle
    {
        Default = 0,
        Custom = 1,
        Blue = 2,
        White = 3,
    }
}
