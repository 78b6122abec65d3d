/*
 * Static helper that shows the add-in's custom message dialog for messages, warnings, information,
 * errors and questions. Each public Show* method fixes the icon and any defaults, such as OK or
 * OKCancel buttons, a link or HTML mode, then calls a chain of private show overloads. Each
 * overload fills the arguments it lacks with null or false, and every path ends in the full
 * overload. That overload picks an owner window, switches off a SelectionManager found on the
 * owner control while obdelixMessageBoxForm is open, and then restores it. The optional checkbox
 * value is passed by ref through the whole chain, so the caller reads back what the user left
 * ticked.
 */
using System;
using System.Windows.Forms;
using ObroVik.AddIns.XL;
using ObroVik.AddIns.Forms;
using ObroVik.AddIns.Windows;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common
{
    /// <summary>
    /// ComVisible(false) keeps this class out of the types the assembly exposes to COM.
    /// </summary>
    [ComVisible(false)]
    public static class Messages
    {
        #region show

        /// <summary>
        /// Gives no owner, form icon, checkbox or link. Like the other short overloads, it declares
        /// a local false only so the ref parameter has a variable, and that value is thrown away
        /// after the call.
        /// </summary>
        private static DialogResult show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            bool bShowLink = false;
            return show((IWin32Window)null, text, caption, buttons, icon, (string)null, ref bShowLink, false);
        }

        /// <summary>
        /// Same defaults as the overload above, but keeps a custom form icon. The null owner is
        /// replaced later by the active window.
        /// </summary>
        private static DialogResult show(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            bool bShowLink = false;
            return show((IWin32Window)null, formIcon, text, caption, buttons, icon, (string)null, ref bShowLink, false);
        }

        /// <summary>
        /// Passes the caller's owner through with no form icon, no checkbox caption and no link.
        /// </summary>
        private static DialogResult show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            bool bShowLink = false;
            return show(owner, text, caption, buttons, icon, (string)null, ref bShowLink, false);
        }

        /// <summary>
        /// Passes both the owner and the form icon through; the checkbox and link switches stay
        /// off.
        /// </summary>
        private static DialogResult show(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            bool bShowLink = false;
            return show(owner, formIcon, text, caption, buttons, icon, (string)null, ref bShowLink, false);
        }

        /// <summary>
        /// Adds the checkbox and link switches and fixes closeDialogWhenClickLink and applyHTML to
        /// false.
        /// </summary>
        private static DialogResult show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            string checkCaption, ref bool checkValue, bool showLink)
        {
            return show(owner, text, caption, buttons, icon, checkCaption, ref checkValue, showLink, false, false);
        }

        /// <summary>
        /// Same as the overload above but carries a form icon; closeDialogWhenClickLink and
        /// applyHTML are fixed to false.
        /// </summary>
        private static DialogResult show(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            string checkCaption, ref bool checkValue, bool showLink)
        {
            return show(owner, formIcon, text, caption, buttons, icon, checkCaption, ref checkValue, showLink, false, false);
        }

        /// <summary>
        /// HTML entry: its parameter order differs, with applyHTML before checkCaption, and it maps
        /// to showLink false and closeDialogWhenClickLink false.
        /// </summary>
        private static DialogResult show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            bool applyHTML, string checkCaption, ref bool checkValue)
        {
            return show(owner, text, caption, buttons, icon, checkCaption, ref checkValue, false, false, applyHTML);
        }

        /// <summary>
        /// Inserts a null form icon and hands off to the full overload below.
        /// </summary>
        private static DialogResult show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            string checkCaption, ref bool checkValue, bool showLink, bool closeDialogWhenClickLink, bool applyHTML)
        {
            return show(owner, (System.Drawing.Icon)null, text, caption, buttons, icon, checkCaption, ref checkValue, showLink, closeDialogWhenClickLink, applyHTML);
        }

        /// <summary>
        /// Every show path ends here. It picks a real owner window, disables an enabled
        /// SelectionManager, shows the modal form, and re-enables the SelectionManager after the
        /// form returns.
        /// </summary>
        private static DialogResult show(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            string checkCaption, ref bool checkValue, bool showLink, bool closeDialogWhenClickLink, bool applyHTML)
        {
            // A null owner, or one whose handle is zero, is replaced by the thread's active window
            // from GetActiveWindow, wrapped so it can serve as an IWin32Window.
            if (owner == null || owner.Handle == IntPtr.Zero)
            {
                owner = new Win32WindowAdapter(ObroVik.AddIns.Windows.NativeMethods.GetActiveWindow());
            }

            // Нам надо отключить список задач
            // Для 2007 используем SelectionManager
            object objSelMgr = null;
            // Starts as true and is read only when a SelectionManager is found. The restore step
            // below depends on it holding the value read before the dialog.
            object boSelMrEnabled = true;
            try
            {
                // Control.FromHandle returns null when the handle is not a WinForms control in
                // this process, such as a native window. In that case nothing is disabled.
                Control oc = Control.FromHandle(owner.Handle);
                // Reflection looks for a SelectionManager property on the control's runtime type.
                // Any exception is swallowed, which leaves objSelMgr null so the dialog is still
                // shown.
                if (oc != null && oc.GetType().GetProperty("SelectionManager") != null)
                {
                    objSelMgr = oc.GetType().InvokeMember("SelectionManager", System.Reflection.BindingFlags.GetProperty, null, oc, new object[] { });
                }
            }
            catch (Exception)
            {
            }

            if (objSelMgr != null)
            {
                // The result is unboxed to bool on the next line, so this code expects Enabled to
                // be a bool property.
                boSelMrEnabled = objSelMgr.GetType().InvokeMember("Enabled", System.Reflection.BindingFlags.GetProperty, null, objSelMgr, null);
                // Only an enabled manager is switched off, so one that was already disabled is
                // left untouched, both here and on restore.
                if ((bool)boSelMrEnabled == true)
                {
                    objSelMgr.GetType().InvokeMember("Enabled", System.Reflection.BindingFlags.SetProperty, null, objSelMgr, new object[] { false });
                }
            }

            // The default button is always Button1. The ref checkValue comes back holding the
            // checkbox state the form returns.
            DialogResult retVal = ObroVik.AddIns.Forms.obdelixMessageBoxForm.Show(owner, formIcon, text, caption,
                buttons, icon, MessageBoxDefaultButton.Button1, checkCaption, ref checkValue, showLink, closeDialogWhenClickLink, applyHTML);

            // Restores only when this call disabled the manager, which is when Enabled read true
            // before the dialog.
            if (objSelMgr != null && (bool)boSelMrEnabled == true)
            {
                // boSelMrEnabled is true at this point, so this sets Enabled back to its earlier
                // value.
                objSelMgr.GetType().InvokeMember("Enabled", System.Reflection.BindingFlags.SetProperty, null, objSelMgr, new object[] { boSelMrEnabled });
            }
            return retVal;
        }

        #endregion

        /// <summary>
        /// Plain message with no owner; the owner is resolved to the active window.
        /// </summary>
        public static DialogResult ShowMessage(System.Drawing.Icon formIcon, string text, string caption)
        {
            return ShowMessage((IWin32Window)null, formIcon, text, caption);
        }

        public static DialogResult ShowMessage(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption)
        {
            // OK button with MessageBoxIcon.None, and no checkbox or link.
            return show(owner, formIcon, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        /// <summary>
        /// Chain: ShowWarning(icon, text, caption, OK, null, ref) leads to the owner overload with
        /// null, then show(..., Warning, ..., showLink false), and finally the full overload with
        /// every switch false.
        /// </summary>
        public static DialogResult ShowWarning(System.Drawing.Icon formIcon, string text, string caption)
        {
            bool checkValue = false;
            return ShowWarning(formIcon, text, caption, MessageBoxButtons.OK, (string)null, ref checkValue);
        }

        public static DialogResult ShowWarning(System.Drawing.Icon formIcon, string text, string caption, bool showLink)
        {
            bool checkValue = false;
            return ShowWarning(formIcon, text, caption, MessageBoxButtons.OK, (string)null, ref checkValue);
        }

        /// <summary>
        /// Warning with the caller's buttons and no checkbox.
        /// </summary>
        public static DialogResult ShowWarning(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons)
        {
            bool checkValue = false;
            return ShowWarning(formIcon, text, caption, buttons, (string)null, ref checkValue);
        }

        /// <summary>
        /// Warning with an owner and only an OK button.
        /// </summary>
        public static DialogResult ShowWarning(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption)
        {
            bool checkValue = false;
            return ShowWarning(owner, formIcon, text, caption, MessageBoxButtons.OK, (string)null, ref checkValue);
        }

        public static DialogResult ShowWarning(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons)
        {
            bool checkValue = false;
            return ShowWarning(owner, formIcon, text, caption, buttons, (string)null, ref checkValue);
        }

        /// <summary>
        /// Checkbox variant with no owner; the caller's checkValue is passed through by ref, so its
        /// initial value reaches the form.
        /// </summary>
        public static DialogResult ShowWarning(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons,
            string checkCaption, ref bool checkValue)
        {
            return ShowWarning((IWin32Window)null, formIcon, text, caption, buttons, checkCaption, ref checkValue);
        }

        public static DialogResult ShowWarning(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption,
            MessageBoxButtons buttons, string checkCaption, ref bool checkValue)
        {
            // Every ShowWarning path ends here, with the Warning icon and showLink false.
            return show(owner, formIcon, text, caption, buttons, MessageBoxIcon.Warning, checkCaption, ref checkValue, false);
        }

        /// <summary>
        /// Link variants differ from ShowWarning only in passing showLink true at the end of the
        /// chain.
        /// </summary>
        public static DialogResult ShowWarningLink(System.Drawing.Icon formIcon, string text, string caption)
        {
            bool checkValue = false;
            return ShowWarningLink(formIcon, text, caption, MessageBoxButtons.OK, (string)null, ref checkValue);
        }

        public static DialogResult ShowWarningLink(System.Drawing.Icon formIcon, string text, string caption, bool showLink)
        {
            bool checkValue = false;
            return ShowWarningLink(formIcon, text, caption, MessageBoxButtons.OK, (string)null, ref checkValue);
        }

        /// <summary>
        /// Warning link with the caller's buttons and no checkbox.
        /// </summary>
        public static DialogResult ShowWarningLink(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons)
        {
            bool checkValue = false;
            return ShowWarningLink(formIcon, text, caption, buttons, (string)null, ref checkValue);
        }

        /// <summary>
        /// Warning link with an owner, an OK button and no checkbox.
        /// </summary>
        public static DialogResult ShowWarningLink(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption)
        {
            bool checkValue = false;
            return ShowWarningLink(owner, formIcon, text, caption, MessageBoxButtons.OK, (string)null, ref checkValue);
        }

        public static DialogResult ShowWarningLink(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons)
        {
            bool checkValue = false;
            return ShowWarningLink(owner, formIcon, text, caption, buttons, (string)null, ref checkValue);
        }

        public static DialogResult ShowWarningLink(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons,
            string checkCaption, ref bool checkValue)
        {

            return ShowWarningLink((IWin32Window)null, formIcon, text, caption, buttons, checkCaption, ref checkValue);

        }

        public static DialogResult ShowWarningLink(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption,
            MessageBoxButtons buttons, string checkCaption, ref bool checkValue)
        {

            // Warning icon with showLink true; closeDialogWhenClickLink and applyHTML stay false
            // through the showLink overload.
            return show(owner, formIcon, text, caption, buttons, MessageBoxIcon.Warning, checkCaption, ref checkValue, true);

        }

        /// <summary>
        /// Short HTML warning: OK button, no checkbox, and closeDialogWhenClickLink defaults to
        /// true.
        /// </summary>
        public static DialogResult ShowWarningHTML(System.Drawing.Icon formIcon, string text, string caption)
        {
            bool checkValue = false;
            return ShowWarningHTML(formIcon, text, caption, MessageBoxButtons.OK, (string)null, ref checkValue, true);
        }

        /// <summary>
        /// HTML warning with OK only; the caller chooses whether a link click closes the dialog.
        /// </summary>
        public static DialogResult ShowWarningHTML(System.Drawing.Icon formIcon, string text, string caption, bool closeDialogWhenClickLink)
        {
            bool checkValue = false;
            return ShowWarningHTML(formIcon, text, caption, MessageBoxButtons.OK, (string)null, ref checkValue, closeDialogWhenClickLink);
        }

        public static DialogResult ShowWarningHTML(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons, bool closeDialogWhenClickLink)
        {
            bool checkValue = false;
            return ShowWarningHTML(formIcon, text, caption, buttons, (string)null, ref checkValue, closeDialogWhenClickLink);
        }

        public static DialogResult ShowWarningHTML(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, bool closeDialogWhenClickLink)
        {
            bool checkValue = false;
            return ShowWarningHTML(owner, formIcon, text, caption, MessageBoxButtons.OK, (string)null, ref checkValue, closeDialogWhenClickLink);
        }

        public static DialogResult ShowWarningHTML(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons, bool closeDialogWhenClickLink)
        {
            bool checkValue = false;
            return ShowWarningHTML(owner, formIcon, text, caption, buttons, (string)null, ref checkValue, closeDialogWhenClickLink);
        }

        public static DialogResult ShowWarningHTML(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons,
            string checkCaption, ref bool checkValue, bool closeDialogWhenClickLink)
        {
            return ShowWarningHTML((IWin32Window)null, formIcon, text, caption, buttons, checkCaption, ref checkValue, closeDialogWhenClickLink);
        }

        public static DialogResult ShowWarningHTML(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption,
            MessageBoxButtons buttons, string checkCaption, ref bool checkValue, bool closeDialogWhenClickLink)
        {
            // Every ShowWarningHTML path ends here: Warning icon, showLink false and applyHTML
            // true, with the caller's closeDialogWhenClickLink passed through.
            return show(owner, formIcon, text, caption, buttons, MessageBoxIcon.Warning, checkCaption, ref checkValue, false, closeDialogWhenClickLink, true);
        }

        /// <summary>
        /// Information with OK and no owner; it goes through the icon-only private overload.
        /// </summary>
        public static DialogResult ShowInformation(System.Drawing.Icon formIcon, string text, string caption)
        {
            return show(formIcon, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ShowInformation(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption)
        {
            return show(owner, formIcon, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ShowInformation(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons,
            string checkCaption, ref bool checkValue)
        {
            // Checkbox variant with a null owner; showLink is false.
            return show((IWin32Window)null, formIcon, text, caption, buttons, MessageBoxIcon.Information, checkCaption, ref checkValue, false);
        }

        public static DialogResult ShowInformation(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons,
            string checkCaption, ref bool checkValue)
        {
            return show(owner, formIcon, text, caption, buttons, MessageBoxIcon.Information, checkCaption, ref checkValue, false);
        }

        public static DialogResult ShowInformation(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons)
        {
            // Information with the caller's buttons and no owner.
            return show((IWin32Window)null, formIcon, text, caption, buttons, MessageBoxIcon.Information);
        }

        public static DialogResult ShowInformation(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons)
        {
            return show(owner, formIcon, text, caption, buttons, MessageBoxIcon.Information);
        }

        public static DialogResult ShowInformationLink(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons)
        {
            // Fills in a null owner, which becomes the active window.
            return ShowInformationLink((IWin32Window)null, formIcon, text, caption, buttons);
        }

        public static DialogResult ShowInformationLink(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons)
        {
            bool checkValue = false;
            // Passes an empty checkbox caption with showLink false but closeDialogWhenClickLink
            // true; applyHTML stays false.
            return show(owner, formIcon, text, caption, buttons, MessageBoxIcon.Information, string.Empty, ref checkValue, false, true, false);
        }

        public static DialogResult ShowInformationLink(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons,
            string checkCaption, ref bool checkValue)
        {
            // With a checkbox, both showLink and closeDialogWhenClickLink are true.
            return show(owner, formIcon, text, caption, buttons, MessageBoxIcon.Information, checkCaption, ref checkValue, true, true, false);
        }

        public static DialogResult ShowInformationLink(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons,
            ref bool checkValue)
        {
            // Checkbox variant without a caption: the caption is null, but checkValue still
            // travels by ref.
            return ShowInformationLink(formIcon, text, caption, buttons, (string)null, ref checkValue);
        }

        public static DialogResult ShowInformationLink(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons,
            string checkCaption, ref bool checkValue)
        {
            return ShowInformationLink((IWin32Window)null, formIcon, text, caption, buttons, checkCaption, ref checkValue);
        }

        public static DialogResult ShowError(System.Drawing.Icon formIcon, string text, string caption)
        {
            // Error dialog with no owner; it always uses the OK button.
            return ShowError((IWin32Window)null, formIcon, text, caption);
        }

        public static DialogResult ShowError(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption)
        {
            // Error icon, OK button, no checkbox or link.
            return show(owner, formIcon, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// With no buttons given, the question defaults to OKCancel through the owner overload.
        /// </summary>
        public static DialogResult ShowQuestion(System.Drawing.Icon formIcon, string text, string caption)
        {
            return ShowQuestion((IWin32Window)null, formIcon, text, caption);
        }

        public static DialogResult ShowQuestion(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons)
        {
            // Question with the caller's buttons and no owner.
            return show((IWin32Window)null, formIcon, text, caption, buttons, MessageBoxIcon.Question);
        }

        public static DialogResult ShowQuestion(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons)
        {
            return show(owner, formIcon, text, caption, buttons, MessageBoxIcon.Question);
        }

        public static DialogResult ShowQuestion(IWin32Window owner, System.Drawing.Icon formIcon, string text, string caption)
        {
            // Default buttons for a question are OKCancel.
            return show(owner, formIcon, text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        }

        public static DialogResult ShowQuestion(System.Drawing.Icon formIcon, string text, string caption, string checkCaption, ref bool checkValue)
        {
            // Question with a checkbox; the buttons are fixed to OKCancel.
            return show((IWin32Window)null, formIcon, text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, checkCaption, ref checkValue, false);
        }

        public static DialogResult ShowQuestion(System.Drawing.Icon formIcon, string text, string caption, MessageBoxButtons buttons,
            string checkCaption, ref bool checkValue)
        {
            // Question with a checkbox and the caller's buttons; showLink is false.
            return show((IWin32Window)null, formIcon, text, caption, buttons, MessageBoxIcon.Question, checkCaption, ref checkValue, false);
        }

    }
}
