namespace ObroVik.AddIns.Templates.CustomControls {
    partial class ExpandablePanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.lineBorder = new LineControl();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.headerLineBorder = new LineControl();
            this.buttonExpand = new ExpandButton();
            this.labelCaption = new DevExpress.XtraEditors.LabelControl();
            this.labelDescription = new DevExpress.XtraEditors.LabelControl();
            this.panelControls = new System.Windows.Forms.Panel();
            this.panelHeader.SuspendLayout();
            this.panelControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lineBorder
            // 
            this.lineBorder.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            this.lineBorder.LineColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            this.lineBorder.Location = new System.Drawing.Point(0, 44);
            this.lineBorder.Name = "lineBorder";
            this.lineBorder.Size = new System.Drawing.Size(350, 1);
            this.lineBorder.TabIndex = 0;
            this.lineBorder.TabStop = false;
            // 
            // panelHeader
            // 
            this.panelHeader.Controls.Add(this.headerLineBorder);
            this.panelHeader.Controls.Add(this.buttonExpand);
            this.panelHeader.Controls.Add(this.labelCaption);
            this.panelHeader.Controls.Add(this.labelDescription);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(350, 78);
            this.panelHeader.TabIndex = 0;
            this.panelHeader.TabStop = true;
            this.panelHeader.SizeChanged += new System.EventHandler(this.onHeaderSizeChanged);
            this.panelHeader.Click += new System.EventHandler(this.onHeaderClick);
            this.panelHeader.Enter += new System.EventHandler(this.onHeaderFocusEnter);
            this.panelHeader.Leave += new System.EventHandler(this.onHeaderFocusLeave);
            this.panelHeader.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.onHeaderKeyDown);
            // 
            // headerLineBorder
            // 
            this.headerLineBorder.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            this.headerLineBorder.LineColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            this.headerLineBorder.Location = new System.Drawing.Point(3, 2);
            this.headerLineBorder.Name = "headerLineBorder";
            this.headerLineBorder.Size = new System.Drawing.Size(350, 1);
            this.headerLineBorder.TabIndex = 1;
            this.headerLineBorder.TabStop = false;
            // 
            // buttonExpand
            // 
            this.buttonExpand.AllowFocus = false;
            this.buttonExpand.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.buttonExpand.Appearance.BorderColor = System.Drawing.Color.Transparent;
            this.buttonExpand.Appearance.Options.UseBackColor = true;
            this.buttonExpand.Appearance.Options.UseBorderColor = true;
            this.buttonExpand.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonExpand.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.buttonExpand.Image = Images.group_open_btn_96;
            this.buttonExpand.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.buttonExpand.Location = new System.Drawing.Point(318, 11);
            this.buttonExpand.LookAndFeel.SkinName = "Blue_buttons";
            this.buttonExpand.LookAndFeel.UseDefaultLookAndFeel = false;
            this.buttonExpand.Name = "buttonExpand";
            this.buttonExpand.Size = new System.Drawing.Size(20, 20);
            this.buttonExpand.TabIndex = 1;
            this.buttonExpand.TabStop = false;
            this.buttonExpand.Click += new System.EventHandler(this.onExpandClicked);
            this.buttonExpand.Paint += new System.Windows.Forms.PaintEventHandler(this.onButtonExpandPaint);
            // 
            // labelCaption
            // 
            this.labelCaption.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelCaption.Appearance.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelCaption.Appearance.Options.UseBackColor = true;
            this.labelCaption.Appearance.Options.UseFont = true;
            this.labelCaption.Location = new System.Drawing.Point(13, 10);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new System.Drawing.Size(45, 17);
            this.labelCaption.TabIndex = 3;
            this.labelCaption.Text = "Caption";
            this.labelCaption.Click += new System.EventHandler(this.onHeaderClick);
            // 
            // labelDescription
            // 
            this.labelDescription.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelDescription.Appearance.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelDescription.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(104)))), ((int)(((byte)(104)))));
            this.labelDescription.Appearance.Options.UseBackColor = true;
            this.labelDescription.Appearance.Options.UseFont = true;
            this.labelDescription.Appearance.Options.UseForeColor = true;
            this.labelDescription.Appearance.Options.UseTextOptions = true;
            this.labelDescription.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelDescription.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelDescription.Location = new System.Drawing.Point(13, 29);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(294, 33);
            this.labelDescription.TabIndex = 2;
            this.labelDescription.Text = "Specify the percentage or number of columns to be selected below.";
            this.labelDescription.Click += new System.EventHandler(this.onHeaderClick);
            // 
            // panelControls
            // 
            this.panelControls.BackColor = System.Drawing.Color.White;
            this.panelControls.Controls.Add(this.lineBorder);
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControls.Location = new System.Drawing.Point(0, 78);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(350, 55);
            this.panelControls.TabIndex = 2;
            this.panelControls.SizeChanged += new System.EventHandler(this.onControlsPanelSizeChanged);
            // 
            // ExpandablePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelControls);
            this.Controls.Add(this.panelHeader);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "ExpandablePanel";
            this.Size = new System.Drawing.Size(350, 133);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private LineControl lineBorder;
        private System.Windows.Forms.Panel panelHeader;
        private ExpandButton buttonExpand;
        private DevExpress.XtraEditors.LabelControl labelCaption;
        private DevExpress.XtraEditors.LabelControl labelDescription;
        public System.Windows.Forms.Panel panelControls;
        private LineControl headerLineBorder;
        
    }
}
