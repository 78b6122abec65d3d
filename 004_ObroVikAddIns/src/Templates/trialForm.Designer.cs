namespace ObroVik.AddIns.Templates
{
    partial class trialForm 
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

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
            this.imgExcelColectionTrial = new System.Windows.Forms.PictureBox();
            this.lblHeader = new ObroVik.AddIns.AdxControls.Label();
            this.labelControl2 = new ObroVik.AddIns.AdxControls.Label();
            this.labelControl1 = new ObroVik.AddIns.AdxControls.Label();
            this.btnBuyNow = new ObroVik.AddIns.AdxControls.Button();
            this.btnEnterKey = new ObroVik.AddIns.AdxControls.Button();
            this.bottomPanel.SuspendLayout();
            this.panelControl3.SuspendLayout();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgExcelColectionTrial)).BeginInit();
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
            this.bottomPanel.BackColor = System.Drawing.Color.White;
            this.bottomPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.bottomPanel.Controls.Add(this.separator);
            this.bottomPanel.Controls.Add(this.btnUseTrial);
            this.bottomPanel.Controls.Add(this.btnUninstall);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 313);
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
            this.bottomPanel.Size = new System.Drawing.Size(360, 51);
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
            this.panelControl3.BackColor = System.Drawing.Color.Transparent;
            this.panelControl3.Controls.Add(this.panelControl1);
            this.panelControl3.Controls.Add(this.bottomPanel);
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl3.Location = new System.Drawing.Point(0, 0);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.PanelType = ObroVik.AddIns.AdxControls.PanelType.Default;
            this.panelControl3.Size = new System.Drawing.Size(360, 364);
            this.panelControl3.TabIndex = 11;
            this.panelControl3.Text = null;
            // 
            // panelControl1
            // 
            this.panelControl1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelControl1.Controls.Add(this.imgExcelColectionTrial);
            this.panelControl1.Controls.Add(this.lblHeader);
            this.panelControl1.Controls.Add(this.labelControl2);
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Controls.Add(this.btnBuyNow);
            this.panelControl1.Controls.Add(this.btnEnterKey);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.PanelType = ObroVik.AddIns.AdxControls.PanelType.White;
            this.panelControl1.Size = new System.Drawing.Size(360, 313);
            this.panelControl1.TabIndex = 26;
            this.panelControl1.Text = null;
            // 
            // imgExcelColectionTrial
            // 
            this.imgExcelColectionTrial.BackColor = System.Drawing.Color.Transparent;
            this.imgExcelColectionTrial.Cursor = System.Windows.Forms.Cursors.Default;
            this.imgExcelColectionTrial.Location = new System.Drawing.Point(273, 27);
            this.imgExcelColectionTrial.Name = "imgExcelColectionTrial";
            this.imgExcelColectionTrial.Size = new System.Drawing.Size(85, 85);
            this.imgExcelColectionTrial.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgExcelColectionTrial.TabIndex = 26;
            this.imgExcelColectionTrial.TabStop = false;
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblHeader.LabelType = ObroVik.AddIns.AdxControls.LabelType.Title;
            this.lblHeader.Location = new System.Drawing.Point(15, 27);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(252, 62);
            this.lblHeader.TabIndex = 10;
            this.lblHeader.Text = "EVALUATION VERSION NOTE";
            // 
            // labelControl2
            // 
            this.labelControl2.AutoSize = true;
            this.labelControl2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.labelControl2.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.labelControl2.Location = new System.Drawing.Point(15, 176);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(220, 60);
            this.labelControl2.TabIndex = 9;
            this.labelControl2.Text = "You can use {0} for {1} days. After your trial period expires you can either purc" +
    "hase a license or uninstall the add-in.";
            // 
            // labelControl1
            // 
            this.labelControl1.AutoSize = true;
            this.labelControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.labelControl1.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.labelControl1.Location = new System.Drawing.Point(15, 92);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(220, 45);
            this.labelControl1.TabIndex = 8;
            this.labelControl1.Text = "Thank you for choosing {0}. Please contact us if you have any questions during yo" +
    "ur evaluation period.";
            // 
            // btnBuyNow
            // 
            this.btnBuyNow.Badge = -1;
            this.btnBuyNow.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.Default;
            this.btnBuyNow.Image = null;
            this.btnBuyNow.Location = new System.Drawing.Point(15, 273);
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
            this.btnEnterKey.Location = new System.Drawing.Point(110, 273);
            this.btnEnterKey.Name = "btnEnterKey";
            this.btnEnterKey.Size = new System.Drawing.Size(88, 24);
            this.btnEnterKey.TabIndex = 6;
            this.btnEnterKey.Text = "Enter key";
            this.btnEnterKey.WithArrow = false;
            this.btnEnterKey.Click += new System.EventHandler(this.onEnterKeyClick);
            // 
            // trialForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(360, 364);
            this.Controls.Add(this.panelControl3);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "trialForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "{0} - {1} days left";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.onKeyDown);
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.panelControl3.ResumeLayout(false);
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgExcelColectionTrial)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private ObroVik.AddIns.AdxControls.Button btnUseTrial;
        private ObroVik.AddIns.AdxControls.Button btnUninstall;
        private ObroVik.AddIns.AdxControls.BottomPanel bottomPanel;
        private ObroVik.AddIns.AdxControls.Panel panelControl3;
        private ObroVik.AddIns.AdxControls.LineSeparator separator;
        private ObroVik.AddIns.AdxControls.Panel panelControl1;
        private ObroVik.AddIns.AdxControls.Label lblHeader;
        private ObroVik.AddIns.AdxControls.Label labelControl2;
        private ObroVik.AddIns.AdxControls.Label labelControl1;
        private ObroVik.AddIns.AdxControls.Button btnBuyNow;
        private ObroVik.AddIns.AdxControls.Button btnEnterKey;
        private System.Windows.Forms.PictureBox imgExcelColectionTrial;
    }
}
