/*
 * Hosts a bottom-docked bar of add-in command buttons inside a transparent user control. The
 * constructor builds the designer layout, then replaces the designer's fixed item indents with
 * values chosen by screen DPI. It asks the owner object, through reflection, which buttons to
 * show, then applies the skin and the localized captions. Static DPI properties expose indents and
 * small layout offsets as plain numbers.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using ObroVik.AddIns.Common.XL.adxSkinXL;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.Templates
{
    public partial class pnlCommandBar : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Kept as a plain object and read only through reflection in UpdateState, so any owner
        /// type with the expected properties works.
        /// </summary>
        object owner = null;
        public pnlCommandBar(object wizard)
        {
            SetStyle(ControlStyles.Selectable, false);
            this.TabStop = false;

            owner = wizard;

            // Must run before the following lines, which use btnReg and barAndDockingController;
            // this call creates both.
            InitializeComponent();

            btnReg.Badge = AdxThreadInfo.Badge;

            barAndDockingController.PropertiesBar.DefaultGlyphSize = new Size(16, 16);
            barAndDockingController.PropertiesBar.DefaultLargeGlyphSize = new Size(32, 32);
            barAndDockingController.PropertiesBar.ScaleIcons = false;
            // Overrides the designer's fixed indent of 4, so the bar's spacing follows the DPI
            // table in DpiBarItemIndent.
            barAndDockingController.PropertiesBar.BarItemHorzIndent = DpiBarItemHorzIndent;
            barAndDockingController.PropertiesBar.BarItemVertIndent = DpiBarItemVertIndent;
            CustomBadgeBarButtonItem.Register(barAndDockingController);

            UpdateState();
            ApplyDefaultSkinStyle();
            applyLanguage();
        }

        public int BarHeight
        {
            get
            {
                // Item height is glyph height plus 2 plus the vertical indent on both sides. For
                // example, a 16-pixel glyph with an indent of 3 gives 16 + 2 + 6 = 24. The lookup
                // relies on the designer's Name "btnHelp".
                int barHeight = addinBarManager.Items["btnHelp"].Glyph.Height + 2 + 2 * addinBarManager.Controller.PropertiesBar.BarItemVertIndent;
                System.Diagnostics.Debug.WriteLine("@@@ barHeight " + barHeight);
                return barHeight;
            }
        }

        #region DPI-aware

        public static int DpiBarItemIndent
        {
            get
            {
                // The thresholds map 96 to 3, 120 to 4, 144 to 5, 168 to 6, and 192 or more to 7.
                // A value of 150 falls in the 144 band and gives 5.
                float fontDpiWidth = DPIUtils.DPI;
                if (fontDpiWidth >= 192f) return 7;
                else if (fontDpiWidth >= 168f) return 6;
                else if (fontDpiWidth >= 144f) return 5;
                else if (fontDpiWidth >= 120f) return 4;
                else return 3;
            }
        }

        public static int DpiBarItemHorzIndent
        {
            get { return DpiBarItemIndent; }
        }

        public static int DpiBarItemVertIndent
        {
            get { return DpiBarItemIndent; }
        }

        public static int DpiTaskPaneVertOffset
        {
            get
            {
                float fontDpiWidth = DPIUtils.DPI;
                // Only 192 DPI or more gives a non-zero shift of -1.
                if (fontDpiWidth >= 192f) return -1;
                else if (fontDpiWidth >= 168f) return 0;
                else if (fontDpiWidth >= 144f) return 0;
                else if (fontDpiWidth >= 120f) return 0;
                else return 0;
            }
        }

        public static int DpiWizardVertOffset
        {
            get
            {
                float fontDpiWidth = DPIUtils.DPI;
                // Only 192 DPI or more gives -2.
                if (fontDpiWidth >= 192f) return -2;
                else if (fontDpiWidth >= 168f) return 0;
                else if (fontDpiWidth >= 144f) return 0;
                else if (fontDpiWidth >= 120f) return 0;
                else return 0;
            }
        }

        public static int DpiWizardRightOffset
        {
            get
            {
                return DPIUtils.GetSizeFromDpiInt(6);
            }
        }

        #endregion

        private void applyLanguage()
        {
            // Replaces the English captions and hints the designer set.
            bar.BarName = Localization.ui.barName;
            btnAbout.Caption = Localization.ui.barBtnAbout;
            btnAbout.Hint = Localization.ui.barBtnAboutHint;
            btnHelp.Caption = Localization.ui.barBtnHelp;
            btnHelp.Hint = Localization.ui.barBtnHelpHint;
            btnSupport.Caption = Localization.ui.barBtnSupport;
            btnSupport.Hint = Localization.ui.barBtnSupportHint;
            btnOptions.Caption = Localization.ui.barBtnOptions;
            btnOptions.Hint = Localization.ui.barBtnOptionsHint;
            btnReg.Caption = Localization.ui.barBtnReg;
            btnReg.Hint = Localization.ui.barBtnRegHint;
            btnShowNotice.Caption = Localization.ui.barBtnShowNotice;
            btnShowNotice.Hint = Localization.ui.barBtnShowNoticeHint;
        }

        public void UpdateState()
        {
            // Each owner property must return a BarItemVisibility value, or the unboxing cast
            // throws. A missing property also throws. These three calls are not guarded, so a
            // failure leaves the constructor.
            btnReg.Visibility = (DevExpress.XtraBars.BarItemVisibility)(owner.GetType().InvokeMember("ShowActivateButton", System.Reflection.BindingFlags.GetProperty, null, owner, new object[] { }));
            btnHelp.Visibility = (DevExpress.XtraBars.BarItemVisibility)(owner.GetType().InvokeMember("ShowHelpButton", System.Reflection.BindingFlags.GetProperty, null, owner, new object[] { }));
            btnOptions.Visibility = (DevExpress.XtraBars.BarItemVisibility)(owner.GetType().InvokeMember("ShowOptionsButton", System.Reflection.BindingFlags.GetProperty, null, owner, new object[] { }));
            try
            {
                // If this throws, btnShowNotice keeps its previous visibility; at construction
                // that is Never, from the designer.
                btnShowNotice.Visibility = (DevExpress.XtraBars.BarItemVisibility)(owner.GetType().InvokeMember("ShowNoticeButton", System.Reflection.BindingFlags.GetProperty, null, owner, new object[] { }));
            }
            catch (Exception)
            {
                // is raised if no notice, valid scenario
            }
            
        }

        #region Skins

        internal void ApplyDefaultSkinStyle()
        {
            ApplyMetroSkinStyle();
        }

        private void ApplyMetroSkinStyle()
        {
            MetroSkin.ApplyWizardBarManagerApperance(addinBarManager);
        }

        #endregion

    }
}
