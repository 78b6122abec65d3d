namespace ObroVik.AddIns.Templates
{
    partial class TaskPaneTemplate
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.innerPanel = new ObroVik.AddIns.AdxControls.Panel();
            this.mainPanel = new ObroVik.AddIns.AdxControls.Panel();
            this.headerPanel = new ObroVik.AddIns.AdxControls.Panel();
            this.bottomPanel = new ObroVik.AddIns.AdxControls.BottomPanel();
            this.lineBorder = new ObroVik.AddIns.AdxControls.LineSeparator();
            this.mainPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // innerPanel
            // 
            this.innerPanel.BackColor = System.Drawing.Color.White;
            this.innerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.innerPanel.Location = new System.Drawing.Point(0, 71);
            this.innerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.innerPanel.Name = "innerPanel";
            this.innerPanel.PanelType = ObroVik.AddIns.AdxControls.PanelType.White;
            this.innerPanel.Size = new System.Drawing.Size(303, 521);
            this.innerPanel.TabIndex = 1;
            this.innerPanel.Text = null;
            // 
            // mainPanel
            // 
            this.mainPanel.AutoScroll = true;
            this.mainPanel.AutoScrollMargin = new System.Drawing.Size(0, 12);
            this.mainPanel.BackColor = System.Drawing.Color.White;
            this.mainPanel.Controls.Add(this.innerPanel);
            this.mainPanel.Controls.Add(this.headerPanel);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Margin = new System.Windows.Forms.Padding(0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.PanelType = ObroVik.AddIns.AdxControls.PanelType.White;
            this.mainPanel.Size = new System.Drawing.Size(303, 592);
            this.mainPanel.TabIndex = 0;
            this.mainPanel.Text = null;
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = System.Drawing.Color.White;
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.PanelType = ObroVik.AddIns.AdxControls.PanelType.White;
            this.headerPanel.Size = new System.Drawing.Size(303, 71);
            this.headerPanel.TabIndex = 0;
            this.headerPanel.Text = null;
            this.headerPanel.SizeChanged += new System.EventHandler(this.onHeaderPanel_SizeChanged);
            // 
            // bottomPanel
            // 
            this.bottomPanel.AdditionalLeftIndent = -5;
            this.bottomPanel.AutoCheckThreatInfo = true;
            this.bottomPanel.BackColor = System.Drawing.Color.White;
            this.bottomPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.bottomPanel.Controls.Add(this.lineBorder);
            this.bottomPanel.Cursor = System.Windows.Forms.Cursors.Default;
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 592);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.NeverShowActivateButton = false;
            this.bottomPanel.Padding = new System.Windows.Forms.Padding(0, 6, 3, 3);
            this.bottomPanel.ShowAboutButton = true;
            this.bottomPanel.ShowActivateButton = false;
            this.bottomPanel.ShowBarMenu = true;
            this.bottomPanel.ShowCollectionHelp = false;
            this.bottomPanel.ShowHelpButton = true;
            this.bottomPanel.ShowHomeButton = false;
            this.bottomPanel.ShowLogoButton = true;
            this.bottomPanel.ShowNoticeButton = false;
            this.bottomPanel.ShowOptionsButton = false;
            this.bottomPanel.ShowSupportButton = true;
            this.bottomPanel.Size = new System.Drawing.Size(303, 44);
            this.bottomPanel.TabIndex = 2;
            this.bottomPanel.ThreadInfoProperties = null;
            // 
            // lineBorder
            // 
            this.lineBorder.Location = new System.Drawing.Point(0, 1);
            this.lineBorder.Name = "lineBorder";
            this.lineBorder.Size = new System.Drawing.Size(303, 1);
            this.lineBorder.Style = null;
            this.lineBorder.TabIndex = 2;
            this.lineBorder.TabStop = false;
            this.lineBorder.UseDefaultStyle = true;
            // 
            // TaskPaneTemplate
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.bottomPanel);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MinimumSize = new System.Drawing.Size(125, 125);
            this.Name = "TaskPaneTemplate";
            this.Size = new System.Drawing.Size(303, 636);
            this.SizeChanged += new System.EventHandler(this.on_SizeChanged);
            this.mainPanel.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private ObroVik.AddIns.AdxControls.BottomPanel bottomPanel;
        public ObroVik.AddIns.AdxControls.Panel mainPanel;
        public ObroVik.AddIns.AdxControls.Panel innerPanel;
        public ObroVik.AddIns.AdxControls.Panel headerPanel;
        private ObroVik.AddIns.AdxControls.LineSeparator lineBorder;
    }
}
