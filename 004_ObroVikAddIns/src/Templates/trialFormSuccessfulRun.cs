/*
 * Shows a borderless trial-notice dialog that fills localized text with product details from an
 * AdxThreadInfo and then offers to keep using the trial, enter a key, buy, or uninstall. Callers
 * construct the form and then assign ThreadInfo, whose setter fills the placeholder texts. A
 * one-second WinForms timer runs a countdown, and FormClosing cancels every close until it ends.
 * Button handlers set DialogResult, open external pages or MsiExec, or show the activation wizard
 * modally while a thread-pool timer keeps dialog windows on top.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Win32;
using ObroVik.AddIns.Templates.Localization;
using ObroVik.AddIns.AdxControls;
using ObdelixControls = ObroVik.AddIns.AdxControls;

namespace ObroVik.AddIns.Templates
{
	/// <summary>
	///   Trial form for successful run
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class trialFormSuccessfulRun : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private ObdelixControls.Button btnUseTrial;
		private ObdelixControls.Button btnUninstall;
		private ObdelixControls.BottomPanel bottomPanel;
		private ObdelixControls.Panel panelControl3;
		private ObdelixControls.LineSeparator separator;
		private System.Windows.Forms.PictureBox btnClose;
		private ObdelixControls.Label lblHeader;
		private ObdelixControls.Label labelControl2;
		private ObdelixControls.Label labelControl1;
		private ObdelixControls.Button btnBuyNow;
		private ObdelixControls.Button btnEnterKey;
		private ObdelixControls.Panel panelControl1;
        private Common.AdxThreadInfo threadInfo;
        private const int WM_ACTIVATEAPP = 0x001C;


        /// <summary>
        /// Assigning this formats the label and title texts in place, so their placeholders from
        /// applyLanguage are filled only on the first assignment; later assignments format text
        /// that is already filled.
        /// </summary>
        public Common.AdxThreadInfo ThreadInfo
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
        /// Read when the window handle is created, so the form is centered over whatever window is
        /// in the foreground at that moment. If there is no foreground window, the base position is
        /// kept.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams retval = base.CreateParams;
                IntPtr foregroundWindow = Windows.NativeMethods.GetForegroundWindow();

                if (foregroundWindow != IntPtr.Zero)
                {
                    Windows.NativeMethods.RECT rect;
                    Windows.NativeMethods.GetWindowRect(foregroundWindow, out rect);

                    // Example: a foreground window spanning Left 100 to Right 900 with a form
                    // width of 367 gives X = 100 + (800 - 367) / 2 = 316.
                    retval.X = rect.Left + (rect.Right - rect.Left - retval.Width) / 2;
                    retval.Y = rect.Top + (rect.Bottom - rect.Top - retval.Height) / 2;
                }

                return retval;
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread every second while the activation wizard is open, passing
        /// the standard dialog window class name to ChildWindowTopMost.
        /// </summary>
        private void timerProc(object state)
        {
            Windows.NativeMethods.ChildWindowTopMost("#32770");
        }

        private System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Countdown start; the button shows tickCounter + 1, so it counts 6, 5, ... 1 and is
        /// enabled on the sixth tick, about six seconds after construction.
        /// </summary>
        private int tickCounter = 5;
        /// <summary>
        /// While false, onFormClosing cancels every close, including those triggered by setting
        /// DialogResult or by the close image.
        /// </summary>
        private bool allowClose = true;

		public trialFormSuccessfulRun()
		{
			this.InitializeComponent();

            this.Padding = new Padding(1);
            applyLanguage();
           
            bottomPanel.NeverShowActivateButton = true;
            bottomPanel.AdxHomeClick +=new ObdelixControls.BottomPanel.ClickEventHandler(onHomeClick);
            bottomPanel.AdxSupportClick += new ObdelixControls.BottomPanel.ClickEventHandler(onSupportClick);

            //form
            allowClose = false;

            //close btn
            btnUseTrial.Enabled = false;
            // Overrides the plain caption that applyLanguage just set, so the countdown number is
            // visible from the start.
            btnUseTrial.Text = string.Format(ui.buttonCloseFormat, (tickCounter + 1).ToString());

            //my timer
            myTimer.Tick += new EventHandler(onTimerTick);
            myTimer.Interval = 1000;
            myTimer.Start();
		}

        private void applyLanguage()
        {
            btnUseTrial.Text = ui.buttonClose;
            btnUninstall.Text = ui.btnUninstall;
            lblHeader.Text = ui.lblHeader;
            labelControl2.Text = ui.trialDescriptionFormat2;
            labelControl1.Text = ui.trialDescriptionFormat1;
            btnBuyNow.Text = ui.btnBuyNow;
            btnEnterKey.Text = ui.btnEnterKey;
            this.Text = ui.trialFormTitleFormat;
        }

        /// <summary>
        /// With no ThreadInfo, the placeholders get empty text and zero, and both the trial and key
        /// buttons are disabled. An inactive product with zero or fewer trial days shows the
        /// expired title and description instead of the formatted ones.
        /// </summary>
        private void loadInfo()
        {
            labelControl1.Text = string.Format(labelControl1.Text,                
                ThreadInfo == null ? string.Empty : ThreadInfo.GetProductName());

            if (ThreadInfo != null)
            {
                labelControl2.Text = string.Format(labelControl2.Text, 
                    (ThreadInfo).GetProductName(),
                    (ThreadInfo).TrialDays);

                if (!ThreadInfo.ActivatedVersion && ThreadInfo.TrialDays <= 0) {
                        this.Text = ui.trialExpired;
                        btnUseTrial.Enabled = false;
                        labelControl2.Text = ui.trialExpiredDescription;
                    }
                    else
                        this.Text = string.Format(this.Text, 
                            ThreadInfo.GetProductName(),
                            ThreadInfo.TrialDays);
            }
            else
            {
                labelControl2.Text = string.Format(labelControl2.Text, string.Empty, 0);
                btnUseTrial.Enabled = false;
                btnEnterKey.Enabled = false;
            }
        }

        /// <summary>
        /// The timer is stopped and only re-enabled while ticks remain, so after the count reaches
        /// zero no further ticks occur.
        /// </summary>
        private void onTimerTick(object sender, EventArgs e)
        {
            myTimer.Stop();
            if (tickCounter > 0)
            {
                tickCounter--;

                btnUseTrial.Text = string.Format(ui.buttonCloseFormat, (tickCounter + 1).ToString());

                myTimer.Enabled = true;
                allowClose = false;
            }
            else
            {
                btnUseTrial.Text = ui.buttonClose;
                btnUseTrial.Enabled = true;
                allowClose = true;
            }
        }

        private void onFormClosing(object sender, FormClosingEventArgs e)
        {
            if (!allowClose)
                e.Cancel = true;
        }

        private void onUseTrialClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Starts MsiExec with "/I" directly followed by the product's uninstall code, then returns
        /// Cancel. Nothing happens without ThreadInfo.
        /// </summary>
        private void onUninstallClick(object sender, EventArgs e)
        {
            if (ThreadInfo == null)
                return;

            System.Diagnostics.Process.Start("MsiExec.exe", "/I" +
                ThreadInfo.GetProductUninstallCode());

            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void onHomeClick(object sender, EventArgs e)
        {
            if (ThreadInfo == null)
                return;

            System.Diagnostics.Process.Start(ThreadInfo.Properties.ProductHomePage);
        }
        public void onSupportClick(object sender, EventArgs e)
        {
            if (ThreadInfo == null)
                return;

            System.Diagnostics.Process.Start(ThreadInfo.GenerateSupportMail(null));
        }

        /// <summary>
        /// ShowDialog blocks the UI thread, so the keep-on-top work runs on a
        /// System.Threading.Timer that starts immediately and repeats every 1000 ms. The finally
        /// block stops it even if the wizard throws.
        /// </summary>
        private void onEnterKeyClick(object sender, EventArgs e)
        {
            System.Threading.Timer timeoutTimer ;
            timeoutTimer = new System.Threading.Timer(new
                  System.Threading.TimerCallback(timerProc), null, 0, 1000);
            try
            {
                if (ThreadInfo != null)
                {
                    DialogResult retval = showActivationWizard(ThreadInfo);
                    // The cached state for this info is cleared before Reload, and the wizard's
                    // result becomes this form's DialogResult.
                    Common.AdxThreadInfoCache.Clear(ThreadInfo);
                    ThreadInfo.Reload();
                    this.DialogResult = retval;
                }
            }
            finally
            {
               timeoutTimer.Dispose();
            }            
        }

        private DialogResult showActivationWizard(Common.AdxThreadInfo info)
        {
            ActivationWizard.ActivWizard wizard = new ActivationWizard.ActivWizard(info);
            return wizard.ShowDialog(this);
        }

        private void onBuyNowClick(object sender, EventArgs e)
        {
            if (ThreadInfo == null)
                return;

            // Opens the buy page and then sets Cancel, which closes the form only once the
            // countdown has ended.
            System.Diagnostics.Process.Start(ThreadInfo.GetBuyPageUrl(false));
            this.DialogResult = DialogResult.Cancel;
        }

        private void onKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Also subject to the countdown: before it ends, the Close call is cancelled in
        /// onFormClosing.
        /// </summary>
        private void onCloseClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is never assigned in InitializeComponent, so in practice only the base
			// disposal runs.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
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
            this.btnUseTrial.Click += new System.EventHandler(this.onUseTrialClick);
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
            this.btnUninstall.Click += new System.EventHandler(this.onUninstallClick);
            // 
            // bottomPanel
            // 
            this.bottomPanel.AutoCheckThreatInfo = false;
            this.bottomPanel.BackColor = System.Drawing.Color.Transparent;
            this.bottomPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.bottomPanel.Controls.Add(this.separator);
            this.bottomPanel.Controls.Add(this.btnUseTrial);
            this.bottomPanel.Controls.Add(this.btnUninstall);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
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
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl3.Location = new System.Drawing.Point(1, 1);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.PanelType = ObroVik.AddIns.AdxControls.PanelType.White;
            this.panelControl3.Size = new System.Drawing.Size(365, 368);
            this.panelControl3.TabIndex = 11;
            this.panelControl3.Text = null;
            // 
            // panelControl1
            // 
            this.panelControl1.BackgroundImage = global::ObroVik.AddIns.Templates.Images.m_trial_7_bg;
            this.panelControl1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelControl1.Controls.Add(this.btnClose);
            this.panelControl1.Controls.Add(this.lblHeader);
            this.panelControl1.Controls.Add(this.labelControl2);
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Controls.Add(this.btnBuyNow);
            this.panelControl1.Controls.Add(this.btnEnterKey);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.PanelType = ObroVik.AddIns.AdxControls.PanelType.White;
            this.panelControl1.Size = new System.Drawing.Size(365, 317);
            this.panelControl1.TabIndex = 26;
            this.panelControl1.Text = null;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.Image = global::ObroVik.AddIns.Templates.Images.closebtn;
            this.btnClose.Location = new System.Drawing.Point(338, -4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(32, 32);
            this.btnClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnClose.TabIndex = 11;
            this.btnClose.TabStop = false;
            this.btnClose.Click += new System.EventHandler(this.onCloseClick);
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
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
            this.labelControl2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.labelControl2.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.labelControl2.Location = new System.Drawing.Point(12, 176);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(220, 64);
            this.labelControl2.TabIndex = 9;
            this.labelControl2.Text = "You can use {0} for {1} days. After your trial period expires you can either purc" +
                "hase a license or uninstall the add-in.";
            // 
            // labelControl1
            // 
            this.labelControl1.AutoSize = true;
            this.labelControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.labelControl1.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.labelControl1.Location = new System.Drawing.Point(12, 92);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(220, 49);
            this.labelControl1.TabIndex = 8;
            this.labelControl1.Text = "Thank you for choosing {0}. Please contact us if you have any questions during yo" +
                "ur evaluation period.";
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
            this.btnBuyNow.Click += new System.EventHandler(this.onBuyNowClick);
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
            this.btnEnterKey.Click += new System.EventHandler(this.onEnterKeyClick);
            // 
            // trialFormSuccessfulRun
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(367, 370);
            this.Controls.Add(this.panelControl3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "trialFormSuccessfulRun";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "{0} - {1} days left";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.onKeyDown);
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.panelControl3.ResumeLayout(false);
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.ResumeLayout(false);
        }
	}
}
