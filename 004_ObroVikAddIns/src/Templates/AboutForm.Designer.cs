namespace ObroVik.AddIns.Templates
{
	partial class aboutForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.btnOk = new ObroVik.AddIns.AdxControls.Button();
			this.bottomPanel = new ObroVik.AddIns.AdxControls.BottomPanel();
			this.lineControl1 = new ObroVik.AddIns.AdxControls.LineSeparator();
			this.panelIxneNex = new ObroVik.AddIns.AdxControls.Panel();
			this.linkIxnenex = new ObroVik.AddIns.AdxControls.LinkLabel();
			this.imgExcelColectionAbout = new System.Windows.Forms.PictureBox();
			this.lblBeta = new ObroVik.AddIns.AdxControls.Label();
			this.lblRegKey = new ObroVik.AddIns.AdxControls.Label();
			this.lblCopyRight = new ObroVik.AddIns.AdxControls.Label();
			this.btnRegKey = new ObroVik.AddIns.AdxControls.Button();
			this.btnBuyNow = new ObroVik.AddIns.AdxControls.Button();
			this.labelControl3 = new ObroVik.AddIns.AdxControls.Label();
			this.labelVersion = new ObroVik.AddIns.AdxControls.Label();
			this.labelControl1 = new ObroVik.AddIns.AdxControls.Label();
			this.lblUserName = new ObroVik.AddIns.AdxControls.Label();
			this.lblProductName = new ObroVik.AddIns.AdxControls.LinkLabel();
			this.lblVersion = new ObroVik.AddIns.AdxControls.Label();
			this.panelControl1 = new ObroVik.AddIns.AdxControls.Panel();
			this.bottomPanel.SuspendLayout();
			this.panelIxneNex.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgExcelColectionAbout)).BeginInit();
			this.panelControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.Badge = -1;
			this.btnOk.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.AcceptButton;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOk.Image = null;
			this.btnOk.Location = new System.Drawing.Point(260, 16);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(78, 24);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "OK";
			this.btnOk.WithArrow = false;
			this.btnOk.Click += new System.EventHandler(this.onOkClick);
			// 
			// bottomPanel
			// 
			this.bottomPanel.AdditionalLeftIndent = 0;
			this.bottomPanel.AutoCheckThreatInfo = false;
			this.bottomPanel.BackColor = System.Drawing.Color.White;
			this.bottomPanel.Controls.Add(this.lineControl1);
			this.bottomPanel.Controls.Add(this.btnOk);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.bottomPanel.Location = new System.Drawing.Point(0, 313);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.NeverShowActivateButton = false;
			this.bottomPanel.ShowAboutButton = false;
			this.bottomPanel.ShowActivateButton = false;
			this.bottomPanel.ShowBarMenu = false;
			this.bottomPanel.ShowCollectionHelp = false;
			this.bottomPanel.ShowHelpButton = true;
			this.bottomPanel.ShowHomeButton = true;
			this.bottomPanel.ShowLogoButton = false;
			this.bottomPanel.ShowNoticeButton = false;
			this.bottomPanel.ShowOptionsButton = false;
			this.bottomPanel.ShowSupportButton = true;
			this.bottomPanel.Size = new System.Drawing.Size(360, 51);
			this.bottomPanel.TabIndex = 13;
			this.bottomPanel.ThreadInfoProperties = null;
			// 
			// lineControl1
			// 
			this.lineControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lineControl1.Location = new System.Drawing.Point(6, 1);
			this.lineControl1.Name = "lineControl1";
			this.lineControl1.Size = new System.Drawing.Size(348, 1);
			this.lineControl1.Style = null;
			this.lineControl1.TabIndex = 10;
			this.lineControl1.TabStop = false;
			this.lineControl1.UseDefaultStyle = true;
			// 
			// panelIxneNex
			// 
			this.panelIxneNex.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.panelIxneNex.Controls.Add(this.linkIxnenex);
			this.panelIxneNex.Controls.Add(this.imgExcelColectionAbout);
			this.panelIxneNex.Controls.Add(this.lblBeta);
			this.panelIxneNex.Controls.Add(this.lblRegKey);
			this.panelIxneNex.Controls.Add(this.lblCopyRight);
			this.panelIxneNex.Controls.Add(this.btnRegKey);
			this.panelIxneNex.Controls.Add(this.btnBuyNow);
			this.panelIxneNex.Controls.Add(this.labelControl3);
			this.panelIxneNex.Controls.Add(this.labelVersion);
			this.panelIxneNex.Controls.Add(this.labelControl1);
			this.panelIxneNex.Controls.Add(this.lblUserName);
			this.panelIxneNex.Controls.Add(this.lblProductName);
			this.panelIxneNex.Controls.Add(this.lblVersion);
			this.panelIxneNex.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelIxneNex.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.panelIxneNex.Location = new System.Drawing.Point(0, 0);
			this.panelIxneNex.Name = "panelIxneNex";
			this.panelIxneNex.PanelType = ObroVik.AddIns.AdxControls.PanelType.White;
			this.panelIxneNex.Size = new System.Drawing.Size(360, 313);
			this.panelIxneNex.TabIndex = 18;
			this.panelIxneNex.Text = null;
			// 
			// linkIxnenex
			// 
			this.linkIxnenex.AutoSize = true;
			this.linkIxnenex.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
			this.linkIxnenex.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.linkIxnenex.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
			this.linkIxnenex.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkIxnenex.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(153)))));
			this.linkIxnenex.Location = new System.Drawing.Point(15, 135);
			this.linkIxnenex.Name = "linkIxnenex";
			this.linkIxnenex.Size = new System.Drawing.Size(77, 15);
			this.linkIxnenex.TabIndex = 1;
			this.linkIxnenex.TabStop = true;
			this.linkIxnenex.Text = "Ixnenex.com";
			this.linkIxnenex.UseDefaultStyle = true;
			this.linkIxnenex.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(153)))));
			this.linkIxnenex.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.onCopyright_LinkcClicked);
			// 
			// imgExcelColectionAbout
			// 
			this.imgExcelColectionAbout.BackColor = System.Drawing.Color.Transparent;
			this.imgExcelColectionAbout.Cursor = System.Windows.Forms.Cursors.Default;
			this.imgExcelColectionAbout.Location = new System.Drawing.Point(273, 27);
			this.imgExcelColectionAbout.Name = "imgExcelColectionAbout";
			this.imgExcelColectionAbout.Size = new System.Drawing.Size(85, 85);
			this.imgExcelColectionAbout.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.imgExcelColectionAbout.TabIndex = 25;
			this.imgExcelColectionAbout.TabStop = false;
			// 
			// lblBeta
			// 
			this.lblBeta.AutoSize = true;
			this.lblBeta.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.lblBeta.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
			this.lblBeta.Location = new System.Drawing.Point(117, 84);
			this.lblBeta.Name = "lblBeta";
			this.lblBeta.Size = new System.Drawing.Size(35, 15);
			this.lblBeta.TabIndex = 23;
			this.lblBeta.Text = "(BETA)";
			this.lblBeta.Visible = false;
			this.lblBeta.VisibleChanged += new System.EventHandler(this.onBetaVisibleChanged);
			// 
			// lblRegKey
			// 
			this.lblRegKey.AutoSize = true;
			this.lblRegKey.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.lblRegKey.LabelType = ObroVik.AddIns.AdxControls.LabelType.Bold;
			this.lblRegKey.Location = new System.Drawing.Point(15, 237);
			this.lblRegKey.Name = "lblRegKey";
			this.lblRegKey.Size = new System.Drawing.Size(55, 15);
			this.lblRegKey.TabIndex = 22;
			this.lblRegKey.Text = "lblRegKey";
			// 
			// lblCopyRight
			// 
			this.lblCopyRight.AutoSize = true;
			this.lblCopyRight.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.lblCopyRight.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.lblCopyRight.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
			this.lblCopyRight.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
			this.lblCopyRight.Location = new System.Drawing.Point(15, 117);
			this.lblCopyRight.Name = "lblCopyRight";
			this.lblCopyRight.Size = new System.Drawing.Size(69, 15);
			this.lblCopyRight.TabIndex = 21;
			this.lblCopyRight.TabStop = true;
			this.lblCopyRight.Text = "lblCopyRight";
			// 
			// btnRegKey
			// 
			this.btnRegKey.Badge = -1;
			this.btnRegKey.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.Default;
			this.btnRegKey.Image = null;
			this.btnRegKey.Location = new System.Drawing.Point(110, 273);
			this.btnRegKey.Name = "btnRegKey";
			this.btnRegKey.Size = new System.Drawing.Size(88, 24);
			this.btnRegKey.TabIndex = 3;
			this.btnRegKey.Text = "Enter key";
			this.btnRegKey.WithArrow = false;
			this.btnRegKey.Click += new System.EventHandler(this.onRegKeyClick);
			// 
			// btnBuyNow
			// 
			this.btnBuyNow.Badge = -1;
			this.btnBuyNow.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.Default;
			this.btnBuyNow.Image = null;
			this.btnBuyNow.Location = new System.Drawing.Point(15, 273);
			this.btnBuyNow.Name = "btnBuyNow";
			this.btnBuyNow.Size = new System.Drawing.Size(88, 24);
			this.btnBuyNow.TabIndex = 2;
			this.btnBuyNow.Text = "Buy now";
			this.btnBuyNow.WithArrow = false;
			this.btnBuyNow.Click += new System.EventHandler(this.onBuyNowClick);
			// 
			// labelControl3
			// 
			this.labelControl3.AutoSize = true;
			this.labelControl3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.labelControl3.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
			this.labelControl3.Location = new System.Drawing.Point(15, 218);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(63, 15);
			this.labelControl3.TabIndex = 18;
			this.labelControl3.Text = "License key:";
			// 
			// labelVersion
			// 
			this.labelVersion.AutoSize = true;
			this.labelVersion.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.labelVersion.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
			this.labelVersion.Location = new System.Drawing.Point(15, 84);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(38, 15);
			this.labelVersion.TabIndex = 17;
			this.labelVersion.Text = "Version";
			// 
			// labelControl1
			// 
			this.labelControl1.AutoSize = true;
			this.labelControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.labelControl1.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
			this.labelControl1.Location = new System.Drawing.Point(15, 166);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(141, 15);
			this.labelControl1.TabIndex = 16;
			this.labelControl1.Text = "This product is licensed to:";
			// 
			// lblUserName
			// 
			this.lblUserName.AutoSize = true;
			this.lblUserName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.lblUserName.LabelType = ObroVik.AddIns.AdxControls.LabelType.Bold;
			this.lblUserName.Location = new System.Drawing.Point(15, 185);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(87, 15);
			this.lblUserName.TabIndex = 15;
			this.lblUserName.Text = "UNREGISTERED";
			// 
			// lblProductName
			// 
			this.lblProductName.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
			this.lblProductName.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.lblProductName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
			this.lblProductName.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lblProductName.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(153)))));
			this.lblProductName.Location = new System.Drawing.Point(15, 27);
			this.lblProductName.Name = "lblProductName";
			this.lblProductName.Size = new System.Drawing.Size(237, 51);
			this.lblProductName.TabIndex = 0;
			this.lblProductName.TabStop = true;
			this.lblProductName.Text = "Ultimate Suite for Microsoft Excel";
			this.lblProductName.UseDefaultStyle = true;
			this.lblProductName.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(153)))));
			this.lblProductName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.onLabelProductName_LinkClicked);
			// 
			// lblVersion
			// 
			this.lblVersion.AutoSize = true;
			this.lblVersion.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.lblVersion.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
			this.lblVersion.Location = new System.Drawing.Point(59, 84);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(51, 15);
			this.lblVersion.TabIndex = 13;
			this.lblVersion.Text = "lblVersion";
			// 
			// panelControl1
			// 
			this.panelControl1.BackColor = System.Drawing.Color.Transparent;
			this.panelControl1.Controls.Add(this.panelIxneNex);
			this.panelControl1.Controls.Add(this.bottomPanel);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(0, 0);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.PanelType = ObroVik.AddIns.AdxControls.PanelType.Default;
			this.panelControl1.Size = new System.Drawing.Size(360, 364);
			this.panelControl1.TabIndex = 23;
			this.panelControl1.Text = null;
			// 
			// aboutForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(360, 364);
			this.Controls.Add(this.panelControl1);
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(353, 346);
			this.Name = "aboutForm";
			this.ShowIcon = false;
			this.Text = "About ";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.onFormKeyDown);
			this.bottomPanel.ResumeLayout(false);
			this.bottomPanel.PerformLayout();
			this.panelIxneNex.ResumeLayout(false);
			this.panelIxneNex.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgExcelColectionAbout)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private ObroVik.AddIns.AdxControls.Button btnOk;
		public ObroVik.AddIns.AdxControls.BottomPanel bottomPanel;
		private ObroVik.AddIns.AdxControls.Button btnRegKey;
		private ObroVik.AddIns.AdxControls.Button btnBuyNow;
		private ObroVik.AddIns.AdxControls.Label labelControl3;
		private ObroVik.AddIns.AdxControls.Label labelVersion;
		private ObroVik.AddIns.AdxControls.Label labelControl1;
		private ObroVik.AddIns.AdxControls.Label lblUserName;
		public ObroVik.AddIns.AdxControls.LinkLabel lblProductName;
		private ObroVik.AddIns.AdxControls.Label lblVersion;
		private ObroVik.AddIns.AdxControls.Label lblCopyRight;
		private ObroVik.AddIns.AdxControls.Label lblRegKey;
		private ObroVik.AddIns.AdxControls.Label lblBeta;
		public ObroVik.AddIns.AdxControls.Panel panelIxneNex;
		private ObroVik.AddIns.AdxControls.Panel panelControl1;
		private ObroVik.AddIns.AdxControls.LineSeparator lineControl1;
		private System.Windows.Forms.PictureBox imgExcelColectionAbout;
		private ObroVik.AddIns.AdxControls.LinkLabel linkIxnenex;
	}
}
