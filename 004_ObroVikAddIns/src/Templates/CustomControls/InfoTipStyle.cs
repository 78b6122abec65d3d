/*
 * Lists seven tip and help styles numbered 0 to 6; HelpBigOrange, as 0, is the default value.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace ObroVik.AddIns.Templates.CustomControls
{
    public enum InfoTipStyle
    {
        HelpBigOrange = 0,
        HelpSmallOrange = 1,
        TipSmallGray = 2,
        TipSmallOrange = 3,
        HelpSmallBlue = 4,
        BackupWarning = 5,
        HelpSmallBlueLabel = 6
    }
}
