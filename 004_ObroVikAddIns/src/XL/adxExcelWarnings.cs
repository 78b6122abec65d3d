using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.AddIns.Templates.Localization;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.XL
{
    /// <summary>
    /// Thin wrappers that pass fixed localized texts to Messages.ShowWarning.
    /// </summary>
    [ComVisible(false)]
    public static class adxExcelWarnings
    {
        /// <summary>
        /// Displays backup warning
        /// </summary>
        /// <param name="owner">Any object that implements IWin32Window and represents the top-level
        /// window that owns this modal dialog box.
        /// </param>
        /// <param name="messageIcon">An icon (please, take it from the project resources)
        /// to display in the message.
        /// </param>
        /// <param name="windowCaption">Sets the text to display in the title bar of the message box.
        /// </param>
        /// <param name="dontShowNextTime">
        /// If a user selects DonŐtShowThisMessageAgain checkbox
        /// this parameter will return true and the message will not be diplayed
        /// the next time
        /// </param>
        /// 
        /// <returns> One of the DialogResult values.</returns>
        public static DialogResult ShowBackupWarning(IWin32Window owner, Icon messageIcon, string windowCaption, ref bool dontShowNextTime)
        {
            // The backup warning uses Yes, No and Cancel buttons; the caller decides what each
            // answer means.
            return Messages.ShowWarning(owner, messageIcon,
                messages.BackupWarning,
                windowCaption, MessageBoxButtons.YesNoCancel,
                ui.DoNotShowThisMessageAgain, ref dontShowNextTime);
        }

        /// <summary>
        /// Diplays a warning
        /// </summary>
        /// <param name="owner">Any object that implements IWin32Window and represents the top-level
        /// window that owns this modal dialog box.
        /// </param>
        /// <param name="messageIcon">An icon (please, take it from the project resources)
        /// to display in the message.
        /// </param>
        /// <param name="windowCaption">Sets the text to display in the title bar of the message box.
        /// </param>
        /// <param name="buttons">A MessageBoxButtons value that specifies
        /// which buttons to display in the message box</param>
        /// <param name="msgText">A string that specifies the text to display in the message box.
        /// </param>
        /// <param name="dontShowNextTime">
        /// If a user selects DonŐtShowThisMessageAgain checkbox
        /// this parameter will return true and the message will not be diplayed
        /// the next time
        /// </param>

        /// <returns> One of the DialogResult values.</returns>
        public static DialogResult ShowWarning(IWin32Window owner, Icon messageIcon, string windowCaption,
            MessageBoxButtons buttons, string msgText, ref bool dontShowNextTime)
        {
            // The text is the caller's own, but the checkbox label is always the localized "do not
            // show again" text.
            return Messages.ShowWarning(owner, messageIcon,
                msgText,
                windowCaption, buttons,
                ui.DoNotShowThisMessageAgain, ref dontShowNextTime);
        }
        
        /// <summary>
        /// Diplays final warning
        /// </summary>
        /// <param name="messageIcon">An icon (please, take it from the project resources)
        /// to display in the message.
        /// </param>
        /// <param name="windowCaption">Sets the text to display in the title bar of the message box.
        /// </param>

        /// <returns> One of the DialogResult values.</returns>
        public static DialogResult ShowFinalWarning(Icon messageIcon, string windowCaption)
        {
            // No owner window, no buttons argument and no checkbox are passed for this warning.
            return Messages.ShowWarning(messageIcon,
                messages.MarkedAsFinal,
                windowCaption);
        }

        /// <summary>
        /// Diplays protected warning
        /// </summary>
        /// <param name="messageIcon">An icon (please, take it from the project resources)
        /// to display in the message.
        /// </param>
        /// <param name="windowCaption">Sets the text to display in the title bar of the message box.
        /// </param>

        /// <returns> One of the DialogResult values.</returns>
        public static DialogResult ShowProtectedWarning(Icon messageIcon, string windowCaption)
        {
            // Same form as the final warning, with the protected sheet text.
            return Messages.ShowWarning(messageIcon,
                messages.ProtectedSheet,
                windowCaption);
        }

    }
}
