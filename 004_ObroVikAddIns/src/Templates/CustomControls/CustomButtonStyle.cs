using System.Drawing.Design;
using System.Windows.Forms.Design;
using DevExpress.XtraEditors;

namespace ObroVik.AddIns.Templates.CustomControls
{
    /// <summary>
    /// Same names and values as ObroVik.AddIns.Templates.CustomButtonStyle. The namespaces
    /// keep the two apart.
    /// </summary>
    public enum CustomButtonStyle
    {
        Default = 0,
        Custom = 1,
        Blue = 2,
        White = 3,
    }
}
