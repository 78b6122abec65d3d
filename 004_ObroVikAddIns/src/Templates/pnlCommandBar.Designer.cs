using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.AddIns.Templates
{
    partial class pnlCommandBar
    {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(pnlCommandBar));
            this.addinBarManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar = new DevExpress.XtraBars.Bar();
            this.btnAbout = new DevExpress.XtraBars.BarButtonItem();
            this.btnHelp = new DevExpress.XtraBars.BarButtonItem();
            this.btnSupport = new DevExpress.XtraBars.BarButtonItem();
            this.btnOptions = new DevExpress.XtraBars.BarButtonItem();
            this.btnReg = new CustomBadgeBarButtonItem();
            this.btnShowNotice = new DevExpress.XtraBars.BarButtonItem();
            this.footerBarDockControl = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItem5 = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.addinBarManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            this.SuspendLayout();
            // 
            // addinBarManager
            // 
            this.addinBarManager.AllowCustomization = false;
            this.addinBarManager.AllowMoveBarOnToolbar = false;
            this.addinBarManager.AllowQuickCustomization = false;
            this.addinBarManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar});
            this.addinBarManager.Controller = this.barAndDockingController;
            this.addinBarManager.DockControls.Add(this.footerBarDockControl);
            this.addinBarManager.DockControls.Add(this.barDockControlBottom);
            this.addinBarManager.DockControls.Add(this.barDockControlLeft);
            this.addinBarManager.DockControls.Add(this.barDockControlRight);
            this.addinBarManager.Form = this;
            this.addinBarManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnHelp,
            this.btnAbout,
            this.btnSupport,
            this.btnOptions,
            this.barButtonItem5,
            this.btnReg,
            this.btnShowNotice});
            this.addinBarManager.MaxItemId = 12;
            // 
            // bar
            // 
            this.bar.BarName = "Tools";
            this.bar.DockCol = 0;
            this.bar.DockRow = 0;
            this.bar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar.FloatLocation = new System.Drawing.Point(348, 348);
            this.bar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnAbout),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnHelp),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSupport),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOptions),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnReg),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnShowNotice)});
            this.bar.OptionsBar.AllowQuickCustomization = false;
            this.bar.OptionsBar.DisableClose = true;
            this.bar.OptionsBar.DisableCustomization = true;
            this.bar.OptionsBar.DrawDragBorder = false;
            this.bar.OptionsBar.MultiLine = true;
            this.bar.OptionsBar.UseWholeRow = true;
            this.bar.StandaloneBarDockControl = this.footerBarDockControl;
            this.bar.Text = "Tools";
            // 
            // btnAbout
            // 
            this.btnAbout.Caption = "About";
            this.btnAbout.Glyph = ((System.Drawing.Image)(resources.GetObject("btnAbout.Glyph")));
            this.btnAbout.Hint = "See the add-in version details";
            this.btnAbout.Id = 3;
            this.btnAbout.Name = "btnAbout";
            // 
            // btnHelp
            // 
            this.btnHelp.Caption = "Help";
            this.btnHelp.Glyph = ((System.Drawing.Image)(resources.GetObject("btnHelp.Glyph")));
            this.btnHelp.Hint = "Open help file";
            this.btnHelp.Id = 2;
            this.btnHelp.Name = "btnHelp";
            // 
            // btnSupport
            // 
            this.btnSupport.Caption = "Support";
            this.btnSupport.Glyph = ((System.Drawing.Image)(resources.GetObject("btnSupport.Glyph")));
            this.btnSupport.Hint = "Write an email to support";
            this.btnSupport.Id = 4;
            this.btnSupport.Name = "btnSupport";
            // 
            // btnOptions
            // 
            this.btnOptions.Caption = "Options";
            this.btnOptions.Glyph = ((System.Drawing.Image)(resources.GetObject("btnOptions.Glyph")));
            this.btnOptions.Hint = "Change the add-in\'s settings";
            this.btnOptions.Id = 5;
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btnReg
            // 
            this.btnReg.Caption = "Activation";
            this.btnReg.Glyph = ((System.Drawing.Image)(resources.GetObject("btnReg.Glyph")));
            this.btnReg.Hint = "Activate the add-in";
            this.btnReg.Id = 8;
            this.btnReg.Name = "btnReg";
            // 
            // btnShowNotice
            // 
            this.btnShowNotice.Caption = "Show notice";
            this.btnShowNotice.Glyph = ObroVik.AddIns.Templates.Images.btn_bell_96;
            this.btnShowNotice.Hint = "Show notice";
            this.btnShowNotice.Id = 11;
            this.btnShowNotice.Name = "btnShowNotice";
            this.btnShowNotice.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // footerBarDockControl
            // 
            this.footerBarDockControl.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.footerBarDockControl.Appearance.Options.UseBackColor = true;
            this.footerBarDockControl.CausesValidation = false;
            this.footerBarDockControl.Location = new System.Drawing.Point(6, 0);
            this.footerBarDockControl.Name = "footerBarDockControl";
            this.footerBarDockControl.Size = new System.Drawing.Size(226, 79);
            this.footerBarDockControl.Text = "standaloneBarDockControl1";
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.LookAndFeel.SkinName = "Blue_buttons";
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.BarItemHorzIndent = 4;
            this.barAndDockingController.PropertiesBar.BarItemVertIndent = 4;
            this.barAndDockingController.PropertiesBar.DefaultGlyphSize = new System.Drawing.Size(16, 16);
            this.barAndDockingController.PropertiesBar.DefaultLargeGlyphSize = new System.Drawing.Size(32, 32);
            this.barAndDockingController.PropertiesBar.ScaleIcons = false;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 71);
            this.barDockControlBottom.Size = new System.Drawing.Size(254, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 71);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(254, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 71);
            // 
            // barButtonItem5
            // 
            this.barButtonItem5.Caption = "barButtonItem5";
            this.barButtonItem5.Id = 6;
            this.barButtonItem5.Name = "barButtonItem5";
            // 
            // pnlCommandBar
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.Controls.Add(this.footerBarDockControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Name = "pnlCommandBar";
            this.Size = new System.Drawing.Size(254, 71);
            ((System.ComponentModel.ISupportInitialize)(this.addinBarManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        public DevExpress.XtraBars.BarManager addinBarManager;
        private DevExpress.XtraBars.Bar bar;
        public DevExpress.XtraBars.BarButtonItem btnAbout;
        public DevExpress.XtraBars.BarButtonItem btnHelp;
        public DevExpress.XtraBars.BarButtonItem btnSupport;
        public DevExpress.XtraBars.BarButtonItem btnOptions;
        public CustomBadgeBarButtonItem btnReg;
        private DevExpress.XtraBars.StandaloneBarDockControl footerBarDockControl;
        private DevExpress.XtraBars.BarButtonItem barButtonItem5;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
        public DevExpress.XtraBars.BarButtonItem btnShowNotice;

    }
}
