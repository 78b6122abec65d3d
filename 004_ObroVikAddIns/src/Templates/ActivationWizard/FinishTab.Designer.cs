using System.Diagnostics;

namespace ObroVik.AddIns.Templates.ActivationWizard
{

    #region FinishTab

    [System.Runtime.InteropServices.ComVisible(false)]
    public class FinishTab : CustomTab
    {
        private ActivWizard owner;

        public FinishTab(ActivWizard wizard)
        {
            owner = wizard;
            TabType = TabType.FinishTab;
            InitializeComponent();
            this.Resize += new System.EventHandler(this.OnResize);
            applyLanguage();
            applyDPI();
        }

        private void applyLanguage()
        {
            this.labelRestartInfo.Text = string.Format(Localization.activation.RestartInfo, owner.HostName);
            this.labelFinishInfo.Text = Localization.activation.FinishInfo;
            this.labelFinishCaption.Text = Localization.activation.FinishCaption;
            this.linkKeepsWorkingInTrialMode.Text = string.Format(Localization.activation.KeepsWorkingInTrialMode, owner.HostName, Localization.activation.EmailToSupport);
            this.linkKeepsWorkingInTrialMode.LinkArea = new System.Windows.Forms.LinkArea(this.linkKeepsWorkingInTrialMode.Text.Length - Localization.activation.EmailToSupport.Length - 1, Localization.activation.EmailToSupport.Length);
        }

        private void applyDPI()
        {
            this.imgInfo.Image = ObroVik.AddIns.Common.DPIImages.TipSmallBlue;
        }

        /// <summary>
        /// Additional initialization process.
        /// </summary>
        internal override void Initialize()
        {
            this.ParentChanged += new System.EventHandler(this.OnParentChanged);
        }

        /// <summary>
        /// Overrides the OnPaint method
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// Validates controls on this current tab.
        /// </summary>
        /// <returns>Validation result</returns>
        internal override bool Validate()
        {
            return base.Validate();
        }


        /// <summary>
        /// Resize event handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">The EventArgs that contains the event data.</param>
        private void OnResize(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// ParentChanged event handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">The EventArgs that contains the event data.</param>
        private void OnParentChanged(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Control parent = this.Parent;
        }

        private void onLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(string.Format(Localization.activation.LinkEmailToSupport, owner.ThreadInfo.GetProductNameShort(), owner.LKey));
        }
        #region Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }
        private ObroVik.AddIns.AdxControls.Label labelFinishCaption;
        private ObroVik.AddIns.AdxControls.Label labelRestartInfo;
        private ObroVik.AddIns.AdxControls.LinkLabel linkKeepsWorkingInTrialMode;
        private System.Windows.Forms.PictureBox imgInfo;
        private System.Windows.Forms.Label labelFinishInfo;
        private System.Windows.Forms.Panel panel1;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelFinishCaption = new ObroVik.AddIns.AdxControls.Label();
            this.labelRestartInfo = new ObroVik.AddIns.AdxControls.Label();
            this.linkKeepsWorkingInTrialMode = new ObroVik.AddIns.AdxControls.LinkLabel();
            this.imgInfo = new System.Windows.Forms.PictureBox();
            this.labelFinishInfo = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.imgInfo)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelFinishCaption
            // 
            this.labelFinishCaption.AutoSize = true;
            this.labelFinishCaption.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.labelFinishCaption.LabelType = ObroVik.AddIns.AdxControls.LabelType.Title;
            this.labelFinishCaption.Location = new System.Drawing.Point(18, 19);
            this.labelFinishCaption.Name = "labelFinishCaption";
            this.labelFinishCaption.Size = new System.Drawing.Size(251, 21);
            this.labelFinishCaption.TabIndex = 1;
            this.labelFinishCaption.Text = "Your license is successfully activated";
            // 
            // labelRestartInfo
            // 
            this.labelRestartInfo.AutoSize = true;
            this.labelRestartInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.labelRestartInfo.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.labelRestartInfo.Location = new System.Drawing.Point(11, 7);
            this.labelRestartInfo.Name = "labelRestartInfo";
            this.labelRestartInfo.Size = new System.Drawing.Size(237, 15);
            this.labelRestartInfo.TabIndex = 3;
            this.labelRestartInfo.Text = "Please restart %s to see the add-in registered.";
            // 
            // linkKeepsWorkingInTrialMode
            // 
            this.linkKeepsWorkingInTrialMode.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.linkKeepsWorkingInTrialMode.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.linkKeepsWorkingInTrialMode.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
            this.linkKeepsWorkingInTrialMode.LinkArea = new System.Windows.Forms.LinkArea(92, 112);
            this.linkKeepsWorkingInTrialMode.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
            this.linkKeepsWorkingInTrialMode.Location = new System.Drawing.Point(36, 185);
            this.linkKeepsWorkingInTrialMode.Name = "linkKeepsWorkingInTrialMode";
            this.linkKeepsWorkingInTrialMode.Size = new System.Drawing.Size(359, 42);
            this.linkKeepsWorkingInTrialMode.TabIndex = 0;
            this.linkKeepsWorkingInTrialMode.TabStop = true;
            this.linkKeepsWorkingInTrialMode.Text = "If the add-in keeps working in the trial mode after you restart %s\r\n, please email" +
    " support@vendor.example";
            this.linkKeepsWorkingInTrialMode.UseCompatibleTextRendering = true;
            this.linkKeepsWorkingInTrialMode.UseDefaultStyle = true;
            this.linkKeepsWorkingInTrialMode.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
            this.linkKeepsWorkingInTrialMode.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.onLinkClicked);
            // 
            // imgInfo
            // 
            this.imgInfo.Image = global::ObroVik.AddIns.Templates.ActivationWizard.Images.info_activate_96;
            this.imgInfo.Location = new System.Drawing.Point(18, 186);
            this.imgInfo.Name = "imgInfo";
            this.imgInfo.Size = new System.Drawing.Size(16, 16);
            this.imgInfo.TabIndex = 7;
            this.imgInfo.TabStop = false;
            // 
            // labelFinishInfo
            // 
            this.labelFinishInfo.AutoSize = true;
            this.labelFinishInfo.Font = new System.Drawing.Font("Segoe UI Light", 32.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelFinishInfo.Location = new System.Drawing.Point(10, 55);
            this.labelFinishInfo.Name = "labelFinishInfo";
            this.labelFinishInfo.Size = new System.Drawing.Size(223, 59);
            this.labelFinishInfo.TabIndex = 9;
            this.labelFinishInfo.Text = "Thank you!";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(247)))), ((int)(((byte)(178)))));
            this.panel1.Controls.Add(this.labelRestartInfo);
            this.panel1.Location = new System.Drawing.Point(18, 137);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(377, 30);
            this.panel1.TabIndex = 10;
            // 
            // FinishTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelFinishInfo);
            this.Controls.Add(this.imgInfo);
            this.Controls.Add(this.linkKeepsWorkingInTrialMode);
            this.Controls.Add(this.labelFinishCaption);
            this.Name = "FinishTab";
            ((System.ComponentModel.ISupportInitialize)(this.imgInfo)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
    #endregion
}
