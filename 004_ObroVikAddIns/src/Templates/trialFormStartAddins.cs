/*
 * Shows a borderless modal dialog about an add-in product's trial period, offering to keep using
 * the trial, enter a key, buy, uninstall, or open the home page or support mail. The constructor
 * builds the controls and loads localized text, some of it format templates. Assigning ThreadInfo
 * then fills those templates with the product name and remaining days, and disables buttons that
 * cannot apply. Each handler reads ThreadInfo, returning early when it is null, and sets
 * DialogResult so the caller learns how the dialog ended.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.Templates
{
    [ComVisible(false)]
    public class trialFormStartAddins : Form
    {
        private const Int32 WM_ACTIVATEAPP = 0x1C;
        private AdxThreadInfo threadInfo;

        private IContainer components = null;
        private ObroVik.AddIns.AdxControls.Button btnUseTrial;
        private ObroVik.AddIns.AdxControls.Button btnUninstall;
        private ObroVik.AddIns.AdxControls.BottomPanel bottomPanel;
        private ObroVik.AddIns.AdxControls.Panel panelControl3;
        private ObroVik.AddIns.AdxControls.LineSeparator separator;
        private ObroVik.AddIns.AdxControls.Panel panelControl1;
        private System.Windows.Forms.PictureBox btnClose;
        private ObroVik.AddIns.AdxControls.Label lblHeader;
        private ObroVik.AddIns.AdxControls.Label labelControl2;
        private ObroVik.AddIns.AdxControls.Label labelControl1;
        private ObroVik.AddIns.AdxControls.Button btnBuyNow;
        private ObroVik.AddIns.AdxControls.Button btnEnterKey;

        /// <summary>
        /// Setting this runs loadInfo, so the texts depend on the value assigned and must be set
        /// after construction.
        /// </summary>
        public AdxThreadInfo ThreadInfo
        {
            get
            {
                return threadInfo;
            }
            set
            {
                threadInfo = value;
                loadInfo();
            }
        }

        /// <summary>
        /// Centers the window over whichever window is in the foreground when the handle is
        /// created. For example, Left=100, Right=900 and a form width of 367 give X = 100 + (800 -
        /// 367) / 2 = 316 with integer division. With no foreground window the base position is
        /// kept.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                IntPtr hParent = Windows.NativeMethods.GetForegroundWindow();
                if (hParent != IntPtr.Zero)
                {
                    Windows.NativeMethods.RECT r;
                    Windows.NativeMethods.GetWindowRect(hParent, out r);
                    cp.X = r.Left + ((r.Right - r.Left) - cp.Width) / 2;
                    cp.Y = r.Top + ((r.Bottom - r.Top) - cp.Height) / 2;
                }
                return cp;
            }
        }

        public trialFormStartAddins()
        {
            InitializeComponent();
            this.Padding = new Padding(1);
            // applyLanguage puts the format templates into the labels and title that loadInfo
            // later fills, so it has to run before ThreadInfo is assigned.
            this.applyLanguage();

            bottomPanel.NeverShowActivateButton = true;
            bottomPanel.AdxHomeClick += new ObroVik.AddIns.AdxControls.BottomPanel.ClickEventHandler(onHomeClick);
            bottomPanel.AdxSupportClick += new ObroVik.AddIns.AdxControls.BottomPanel.ClickEventHandler(onSupportClick);
        }

        /// <summary>
        /// Replaces the {0}/{1} placeholders in the localized templates with the product name and
        /// TrialDays, choosing the expired texts when the product is not activated.
        /// </summary>
        private void loadInfo()
        {
            labelControl1.Text = string.Format(labelControl1.Text, ThreadInfo == null ? string.Empty : ThreadInfo.GetProductName());
            if (ThreadInfo != null)
            {
                labelControl2.Text = string.Format(labelControl2.Text, ThreadInfo.GetProductName(), ThreadInfo.TrialDays);
                // An expired, unactivated trial disables only the trial button, so entering a key
                // and buying stay available.
                if (!ThreadInfo.ActivatedVersion && ThreadInfo.TrialDays <= 0)
                {
                    this.Text = Templates.Localization.ui.trialExpired;
                    this.btnUseTrial.Enabled = false;
                    labelControl2.Text = Templates.Localization.ui.trialExpiredDescription;
                }
                else
                    this.Text = string.Format(this.Text, ThreadInfo.GetProductName(), ThreadInfo.TrialDays);
            }
            else
            {
                // Without product info the placeholders become empty text and 0, and both trial
                // and key entry are disabled.
                labelControl2.Text = string.Format(labelControl2.Text, string.Empty, 0);
                btnUseTrial.Enabled = false;
                btnEnterKey.Enabled = false;
            }
        }

        private void applyLanguage()
        {
            btnUseTrial.Text = Localization.ui.buttonClose;
            btnUninstall.Text = Localization.ui.btnUninstall;
            lblHeader.Text = Localization.ui.lblHeader;
            labelControl2.Text = Localization.ui.trialDescriptionFormat2;
            labelControl1.Text = Localization.ui.trialDescriptionFormat1;
            btnBuyNow.Text = Localization.ui.btnBuyNow;
            btnEnterKey.Text = Localization.ui.btnEnterKey;
            this.Text = Localization.ui.trialFormTitleFormat;
        }

        protected override void WndProc(ref Message msg)
        {
            base.WndProc(ref msg);
        }

        private void onUseTrialClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void onUninstallClick(object sender, EventArgs e)
        {
            if (this.ThreadInfo == null)
                return;
            // Starts MsiExec with /I directly followed by the product code from ThreadInfo, then
            // ends the dialog as cancelled.
            Process.Start("MsiExec.exe", "/I" + this.ThreadInfo.GetProductUninstallCode());
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void onHomeClick(object sender, EventArgs e)
        {
            if (this.ThreadInfo == null)
                return;
            Process.Start(ThreadInfo.Properties.ProductHomePage);
        }

        public void onSupportClick(object sender, EventArgs e)
        {
            if (this.ThreadInfo == null)
                return;
            Process.Start(this.ThreadInfo.GenerateSupportMail(null));
        }

        /// <summary>
        /// Called on a timer thread once per second while the activation wizard is open, passing
        /// the dialog window class name.
        /// </summary>
        private void timerProc(Object state)
        {
            Windows.NativeMethods.ChildWindowTopMost("#32770");
        }

        private void onEnterKeyClick(object sender, EventArgs e)
        {
            System.Threading.Timer tmr = null;

            try
            {
                // Due time 0 and period 1000 ms make timerProc run immediately and then every
                // second until the finally block disposes the timer.
                tmr = new System.Threading.Timer(timerProc, null, 0, 1000);

                if (this.ThreadInfo != null)
                {
                    System.Windows.Forms.DialogResult dialogResult = showActivationWizard(this.ThreadInfo);
                    // The cache entry is cleared before Reload so the product state is read fresh
                    // after the wizard may have changed activation.
                    AdxThreadInfoCache.Clear(this.ThreadInfo);
                    this.ThreadInfo.Reload();
                    // Passing the wizard's result on as this form's DialogResult closes this modal
                    // dialog with the same outcome.
                    this.DialogResult = dialogResult;
                }
            }
            finally
            {
                if (tmr != null)
                    tmr.Dispose();
            }
        }

        private System.Windows.Forms.DialogResult showActivationWizard(AdxThreadInfo info)
        {
            Form activationWizard = new ActivationWizard.ActivWizard(info);
            return activationWizard.ShowDialog(this);
        }

        private void onBuyNowClick(object sender, EventArgs e)
        {
            if (this.ThreadInfo == null)
                return;
            Process.Start(this.ThreadInfo.GetBuyPageUrl(false));
            // Setting DialogResult on a modal form closes it, so opening the buy page also
            // dismisses the dialog.
            DialogResult = DialogResult.Cancel;
        }

        private void onKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so Escape reaches this handler even when a
            // child control has focus.
            if (e.KeyCode == Keys.Escape)
                DialogResult = DialogResult.Cancel;
        }

        private void onCloseClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The form's grey back color shows through its 1-pixel padding as a border around the
        /// white panelControl3. The bottom panel holds the trial and uninstall buttons, and the
        /// designer texts here are replaced by applyLanguage.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnUseTrial = new ObroVik.AddIns.AdxControls.Button();
            this.btnUninstall = new ObroVik.AddIns.AdxControls.Button();
            this.bottomPanel = new ObroVik.AddIns.AdxControls.BottomPanel();
            this.separator = new ObroVik.AddIns.AdxControls.LineSeparator();
            this.panelControl3 = new ObroVik.AddIns.AdxControls.Panel();
            this.panelControl1 = new ObroVik.AddIns.AdxControls.Panel();
            this.btnClose = new System.Windows.Forms.PictureBox();
            this.lblHeader = new ObroVik.AddIns.AdxControls.Label();
            this.labelControl2 = new ObroVik.AddIns.AdxControls.Label();
            this.labelControl1 = new ObroVik.AddIns.AdxControls.Label();
            this.btnBuyNow = new ObroVik.AddIns.AdxControls.Button();
            this.btnEnterKey = new ObroVik.AddIns.AdxControls.Button();
            this.bottomPanel.SuspendLayout();
            this.panelControl3.SuspendLayout();
            this.panelControl1.SuspendLayout();
            ((ISupportInitialize)(this.btnClose)).BeginInit();
            this.SuspendLayout();
            // 
            // btnUseTrial
            // 
            this.btnUseTrial.Badge = -1;
            this.btnUseTrial.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.Default;
            this.btnUseTrial.Image = null;
            this.btnUseTrial.Location = new System.Drawing.Point(172, 16);
            this.btnUseTrial.Name = "btnUseTrial";
            this.btnUseTrial.Size = new System.Drawing.Size(84, 24);
            this.btnUseTrial.TabIndex = 0;
            this.btnUseTrial.Text = "Use trial";
            this.btnUseTrial.WithArrow = false;
            this.btnUseTrial.Click += new EventHandler(this.onUseTrialClick);
            // 
            // btnUninstall
            // 
            this.btnUninstall.Badge = -1;
            this.btnUninstall.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.Default;
            this.btnUninstall.Image = null;
            this.btnUninstall.Location = new System.Drawing.Point(264, 16);
            this.btnUninstall.Name = "btnUninstall";
            this.btnUninstall.Size = new System.Drawing.Size(84, 24);
            this.btnUninstall.TabIndex = 1;
            this.btnUninstall.Text = "Uninstall";
            this.btnUninstall.WithArrow = false;
            this.btnUninstall.Click += new EventHandler(this.onUninstallClick);
            // 
            // bottomPanel
            // 
            this.bottomPanel.AutoCheckThreatInfo = false;
            this.bottomPanel.BackColor = System.Drawing.Color.Transparent;
            this.bottomPanel.BackgroundImageLayout = ImageLayout.Stretch;
            this.bottomPanel.Controls.Add(this.separator);
            this.bottomPanel.Controls.Add(this.btnUseTrial);
            this.bottomPanel.Controls.Add(this.btnUninstall);
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 317);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.ShowAboutButton = false;
            this.bottomPanel.ShowActivateButton = false;
            this.bottomPanel.ShowBarMenu = true;
            this.bottomPanel.ShowCollectionHelp = false;
            this.bottomPanel.ShowHelpButton = false;
            this.bottomPanel.ShowHomeButton = true;
            this.bottomPanel.ShowLogoButton = false;
            this.bottomPanel.ShowNoticeButton = false;
            this.bottomPanel.ShowOptionsButton = false;
            this.bottomPanel.ShowSupportButton = true;
            this.bottomPanel.Size = new System.Drawing.Size(365, 51);
            this.bottomPanel.TabIndex = 18;
            this.bottomPanel.ThreadInfoProperties = null;
            // 
            // separator
            // 
            this.separator.Location = new System.Drawing.Point(6, 1);
            this.separator.Name = "separator";
            this.separator.Size = new System.Drawing.Size(349, 1);
            this.separator.TabIndex = 2;
            this.separator.TabStop = false;
            this.separator.UseDefaultStyle = true;
            // 
            // panelControl3
            // 
            this.panelControl3.BackColor = System.Drawing.Color.White;
            this.panelControl3.Controls.Add(this.panelControl1);
            this.panelControl3.Controls.Add(this.bottomPanel);
            this.panelControl3.Dock = DockStyle.Fill;
            this.panelControl3.Location = new System.Drawing.Point(1, 1);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.PanelType = ObroVik.AddIns.AdxControls.PanelType.White;
            this.panelControl3.Size = new System.Drawing.Size(365, 368);
            this.panelControl3.TabIndex = 11;
            this.panelControl3.Text = null;
            // 
            // panelControl1
            // 
            this.panelControl1.BackgroundImage = Images.m_trial_7_bg;
            this.panelControl1.BackgroundImageLayout = ImageLayout.Stretch;
            this.panelControl1.Controls.Add(this.btnClose);
            this.panelControl1.Controls.Add(this.lblHeader);
            this.panelControl1.Controls.Add(this.labelControl2);
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Controls.Add(this.btnBuyNow);
            this.panelControl1.Controls.Add(this.btnEnterKey);
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.PanelType = ObroVik.AddIns.AdxControls.PanelType.White;
            this.panelControl1.Size = new System.Drawing.Size(365, 317);
            this.panelControl1.TabIndex = 26;
            this.panelControl1.Text = null;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.BackgroundImageLayout = ImageLayout.Center;
            this.btnClose.Cursor = Cursors.Hand;
            this.btnClose.Image = Images.closebtn;
            this.btnClose.Location = new System.Drawing.Point(338, -4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(32, 32);
            this.btnClose.SizeMode = PictureBoxSizeMode.CenterImage;
            this.btnClose.TabIndex = 11;
            this.btnClose.TabStop = false;
            this.btnClose.Click += new EventHandler(this.onCloseClick);
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lblHeader.LabelType = ObroVik.AddIns.AdxControls.LabelType.Title;
            this.lblHeader.Location = new System.Drawing.Point(12, 42);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(160, 15);
            this.lblHeader.TabIndex = 10;
            this.lblHeader.Text = "EVALUATION VERSION NOTE";
            // 
            // labelControl2
            // 
            this.labelControl2.AutoSize = true;
            this.labelControl2.AutoSizeMode = AutoSizeMode.GrowOnly;
            this.labelControl2.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.labelControl2.Location = new System.Drawing.Point(12, 176);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(220, 64);
            this.labelControl2.TabIndex = 9;
            this.labelControl2.Text = "You can use {0} for {1} days. After your trial period expires you can either purchase a license or uninstall the add-in.";
            // 
            // labelControl1
            // 
            this.labelControl1.AutoSize = true;
            this.labelControl1.AutoSizeMode = AutoSizeMode.GrowOnly;
            this.labelControl1.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.labelControl1.Location = new System.Drawing.Point(12, 92);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(220, 49);
            this.labelControl1.TabIndex = 8;
            this.labelControl1.Text = "Thank you for choosing {0}. Please contact us if you have any questions during your evaluation period.";
            // 
            // btnBuyNow
            // 
            this.btnBuyNow.Badge = -1;
            this.btnBuyNow.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.Default;
            this.btnBuyNow.Image = null;
            this.btnBuyNow.Location = new System.Drawing.Point(109, 268);
            this.btnBuyNow.Name = "btnBuyNow";
            this.btnBuyNow.Size = new System.Drawing.Size(88, 24);
            this.btnBuyNow.TabIndex = 7;
            this.btnBuyNow.Text = "Buy now";
            this.btnBuyNow.WithArrow = false;
            this.btnBuyNow.Click += new EventHandler(this.onBuyNowClick);
            // 
            // btnEnterKey
            // 
            this.btnEnterKey.Badge = -1;
            this.btnEnterKey.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.Default;
            this.btnEnterKey.Image = null;
            this.btnEnterKey.Location = new System.Drawing.Point(12, 268);
            this.btnEnterKey.Name = "btnEnterKey";
            this.btnEnterKey.Size = new System.Drawing.Size(88, 24);
            this.btnEnterKey.TabIndex = 6;
            this.btnEnterKey.Text = "Enter key";
            this.btnEnterKey.WithArrow = false;
            this.btnEnterKey.Click += new EventHandler(this.onEnterKeyClick);
            // 
            // trialFormStartAddins
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(170, 170, 170);
            this.BackgroundImageLayout = ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(367, 370);
            this.Controls.Add(this.panelControl3);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "trialFormStartAddins";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "{0} - {1} days left";
            this.KeyDown += new KeyEventHandler(this.onKeyDown);
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.panelControl3.ResumeLayout(false);
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((ISupportInitialize)(this.btnClose)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
