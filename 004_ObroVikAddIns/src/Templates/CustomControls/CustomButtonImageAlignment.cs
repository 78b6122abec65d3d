/*
 * Lists two image positions for a button; Left is 0 and thus the default.
 */
using System.Drawing.Design;
using System.Windows.Forms.Design;
using DevExpress.XtraEditors;

namespace ObroVik.AddIns.Templates.CustomControls
{
    public enum CustomButtonImageAlignment
    {
        Left = 0,
        Right = 1,
    }
}
