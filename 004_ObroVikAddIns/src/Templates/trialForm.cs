/*
 * Shows a trial-status dialog for an add-in. The constructor builds the controls, loads the
 * product image and swaps in localized texts, some of which hold {0}/{1} placeholders. Setting
 * ThreadInfo fills those placeholders and enables or disables buttons to match the trial state.
 * Each button handler ends the modal dialog by setting DialogResult, opens a page or mail, or runs
 * the activation wizard. Assign ThreadInfo only once after construction, because loadInfo formats
 * the current texts in place.
 */
using System;
using System.Windows.Forms;
using ObroVik.AddIns.Windows;
using System.Drawing;
using System.Diagnostics;
using System.Threading;

namespace ObroVik.AddIns.Templates
{
    using NativeMethods = ObroVik.AddIns.Windows.NativeMethods;
    public partial class trialForm : Form 
    {
        /// <summary>
        /// Windows message sent when another application's window is activated or deactivated,
        /// handled in WndProc.
        /// </summary>
        private const int WM_ACTIVATEAPP = 0x001C;
        private bool keepFormTopMost;

        Common.AdxThreadInfo threadInfo;
        /// <summary>
        /// The setter runs loadInfo, which overwrites the texts with formatted versions. A second
        /// assignment would find no placeholders left to fill.
        /// </summary>
        public Common.AdxThreadInfo ThreadInfo
        {
            get { return threadInfo; }
            set
            {
                threadInfo = value;
                loadInfo();
            }
        }

        /// <summary>
        /// Centers the form over whatever window is in the foreground when the handle is created,
        /// instead of the usual start position.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                IntPtr hWnd = NativeMethods.GetForegroundWindow();

                // With no foreground window, the base position is kept.
                if (hWnd != IntPtr.Zero)
                {
                    NativeMethods.RECT rcOwner;
                    NativeMethods.GetWindowRect(hWnd, out rcOwner);
                    // Example: foreground Left 100, Right 900 and form width 360 give X = 100 +
                    // (800 - 360) / 2 = 320.
                    createParams.X = rcOwner.Left + (((rcOwner.Right - rcOwner.Left) - createParams.Width) / 2);
                    createParams.Y = rcOwner.Top + (((rcOwner.Bottom - rcOwner.Top) - createParams.Height) / 2);
                }

                return createParams;
            }
        }

        public trialForm()
        {
            InitializeComponent();
            var image = Common.DPIImages.TrialExcelCollection;
            imgExcelColectionTrial.Size = image.Size;
            imgExcelColectionTrial.Image = image;
            applyLanguage();
            bottomPanel.NeverShowActivateButton = true;
            bottomPanel.AdxHomeClick += new ObroVik.AddIns.AdxControls.BottomPanel.ClickEventHandler(onHomeClick);
            bottomPanel.AdxSupportClick += new ObroVik.AddIns.AdxControls.BottomPanel.ClickEventHandler(onSupportClick);
        }

        private void applyLanguage()
        {
            this.btnUseTrial.Text = Localization.ui.btnUseTrial;
            this.btnUninstall.Text = Localization.ui.btnUninstall;
            this.lblHeader.Text = Localization.ui.lblHeader;
            this.labelControl2.Text = Localization.ui.trialDescriptionFormat2;
            this.labelControl1.Text = Localization.ui.trialDescriptionFormat1;
            this.btnBuyNow.Text = Localization.ui.btnBuyNow;
            this.btnEnterKey.Text = Localization.ui.btnEnterKey;
            this.Text = Localization.ui.trialFormTitleFormat;
        }

        private void loadInfo()
        {
            // Fills the product name into the thank-you text, using an empty string when no info
            // is set.
            labelControl1.Text = string.Format(labelControl1.Text, ThreadInfo == null ? string.Empty : ThreadInfo.GetProductName());

            if (ThreadInfo != null)
            {
                labelControl2.Text = string.Format(labelControl2.Text, new object[] { ThreadInfo.GetProductName(), ThreadInfo.TrialDays });
                // An unactivated product with zero or fewer days left gets the expired title and
                // description, and Use trial is disabled. Enter key stays available.
                if (!ThreadInfo.ActivatedVersion && ThreadInfo.TrialDays <= 0)
                {
                    this.Text = Localization.ui.trialExpired;
                    this.btnUseTrial.Enabled = false;
                    this.labelControl2.Text = Localization.ui.trialExpiredDescription;
                }
                else
                    this.Text = string.Format(this.Text, new object[] { ThreadInfo.GetProductName(), ThreadInfo.TrialDays });
            }
            else
            {
                // Without info, the placeholders are filled with empty and 0, and both Use trial
                // and Enter key are disabled.
                labelControl2.Text = string.Format(labelControl2.Text, new object[] { string.Empty, 0 });
                btnUseTrial.Enabled = false;
                btnEnterKey.Enabled = false;
            }
        }

        protected override void WndProc(ref Message msg)
        {
            switch (msg.Msg)
            {
                case WM_ACTIVATEAPP:
                    // Only when keepFormTopMost is set, a visible form is raised and made topmost
                    // while its application is active and drops topmost otherwise. The message is
                    // always passed on to base.
                    if (keepFormTopMost)
                    {
                        bool fActivating = ((int)msg.WParam) != 0;
                        if (this.Visible)
                        {
                            if (fActivating)
                            {
                                this.TopMost = true;
                                this.Show();
                            }
                            else
                                this.TopMost = false;
                        }
                    }
                    break;
            }
            base.WndProc(ref msg);
        }

        void onUseTrialClick(object sender, EventArgs e)
        {
            // On a modal form, setting DialogResult closes the form and returns OK to the caller.
            this.DialogResult = DialogResult.OK;
        }

        void onUninstallClick(object sender, EventArgs e)
        {
            if (ThreadInfo == null) return;
            // Starts MsiExec with "/I" followed by the product code, then closes the form as
            // cancelled.
            System.Diagnostics.Process.Start("MsiExec.exe", "/I" + ThreadInfo.GetProductUninstallCode());
            DialogResult = DialogResult.Cancel;
            Close();
        }

        void onHomeClick(object sender, EventArgs e)
        {
            if (ThreadInfo == null) return;
            Process.Start(ThreadInfo.Properties.ProductHomePage);
        }

        public void onSupportClick(object sender, EventArgs e)
        {
            if (ThreadInfo == null) return;
            System.Diagnostics.Process.Start(ThreadInfo.GenerateSupportMail(null));
        }

        private void timerProc(object state)
        {
            // Runs on a thread-pool thread. "#32770" is the Windows dialog window class, passed to
            // ChildWindowTopMost.
            NativeMethods.ChildWindowTopMost("#32770");
        }

        void onEnterKeyClick(object sender, EventArgs e)
        {
            // Fires at once and then every 1000 ms for as long as the modal wizard is open. It is
            // disposed in finally even if the wizard throws.
            System.Threading.Timer timer = new System.Threading.Timer(new TimerCallback(timerProc), null, 0, 1000);
            try
            {
                if (ThreadInfo != null)
                {
                    DialogResult result = showActivationWizard(ThreadInfo);
                    // Clears the cache entry, then reloads the info in that order. The wizard's
                    // result then becomes this form's result, which closes it.
                    Common.AdxThreadInfoCache.Clear(ThreadInfo);
                    ThreadInfo.Reload();
                    DialogResult = result;
                }
            }
            finally
            {
                timer.Dispose();
            }
        }

        private DialogResult showActivationWizard(Common.AdxThreadInfo info)
        {
            // Drops topmost so the wizard is not covered. It is set back to true afterwards,
            // whatever it was before.
            TopMost = false;
            ActivationWizard.ActivWizard wizard = new ActivationWizard.ActivWizard(info);
            DialogResult result = wizard.ShowDialog();
            TopMost = true;
            return result;
        }

        void onBuyNowClick(object sender, EventArgs e)
        {
            if (ThreadInfo == null) return;
            Process.Start(ThreadInfo.GetBuyPageUrl(false));
            DialogResult = DialogResult.Cancel;
        }

        void onKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Escape reaches the form even when a child control has focus.
            if (e.KeyCode == Keys.Escape)
                DialogResult = DialogResult.Cancel;
        }

        void onCloseClick(object sender, EventArgs e)
        {
            // Sets the result and also calls Close, so the form closes even when it is not shown
            // modally.
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
