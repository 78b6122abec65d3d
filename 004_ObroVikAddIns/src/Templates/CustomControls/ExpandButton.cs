/*
 * Subclasses the library's simple button with only an empty constructor, adding no members.
 */
using System.Drawing.Drawing2D;

namespace ObroVik.AddIns.Templates.CustomControls
{
    public class ExpandButton : DevExpress.XtraEditors.SimpleButton
    {
        public ExpandButton()
        {
        }
    }
}
