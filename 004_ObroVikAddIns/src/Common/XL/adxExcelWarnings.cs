/*
 * Wraps Messages.ShowWarning with warning texts taken from Localization, so callers pass only an
 * owner, a caption and, where used, a flag. ShowBackupWarning and ShowWarning add a localized
 * don't-show-again option, and its state comes back through the ref flag. ShowFinalWarning and
 * ShowProtectedWarning use the overload with no owner and no option.
 */
using System.Windows.Forms;
using ObroVik.AddIns.Templates;
using DialogResult = System.Windows.Forms.DialogResult;

namespace ObroVik.AddIns.Common.XL
{
    public static class adxExcelWarnings
    {
        /// <summary>
        /// Offers Yes, No and Cancel, so callers must handle all three results.
        /// </summary>
        public static DialogResult ShowBackupWarning(IWin32Window owner, string windowCaption, ref bool dontShowNextTime)
        {
            return Messages.ShowWarning(
                owner,

                Localization.messages.BackupWarning,
                windowCaption,
                MessageBoxButtons.YesNoCancel,
                Localization.ui.DoNotShowThisMessageAgain,
                ref dontShowNextTime);
        }

        public static DialogResult ShowWarning(IWin32Window owner, string windowCaption, MessageBoxButtons buttons, string msgText, ref bool dontShowNextTime)
        {
            return Messages.ShowWarning(
                owner,
                msgText,
                windowCaption,
                buttons,
                Localization.ui.DoNotShowThisMessageAgain,
                ref dontShowNextTime);
        }
        public static DialogResult ShowFinalWarning(string windowCaption)
        {
            return Messages.ShowWarning(Localization.messages.MarkedAsFinal, windowCaption);
        }

        public static DialogResult ShowProtectedWarning(string windowCaption)
        {
            return Messages.ShowWarning(Localization.messages.ProtectedSheet, windowCaption);
        }
    }
}
