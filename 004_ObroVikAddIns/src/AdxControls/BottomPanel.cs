/*
 * Shows a footer strip of toolbar buttons. It holds a logo button that opens a drop-down menu, an
 * optional row of buttons supplied by the caller, and an activation button that can show a
 * trial-days badge. Each Show flag, TrialDays and AdditionalLeftIndent setter calls updateButtons,
 * which recomputes visibility, images, left-to-right positions and tab order; resizing and loading
 * also rerun it. Setting ThreadInfoProperties, while AutoCheckThreatInfo is true, reads trial and
 * registration state from an AdxThreadInfo and then asks MarketingUtils whether a notice is
 * available. Each click handler raises its public event when a subscriber with a non-null Target
 * exists, and otherwise runs a built-in default.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ObroVik.AddIns.Common;
using Addin = ObroVik.AddIns.Templates.Localization.strings;
using UI = ObroVik.AddIns.Templates.Localization.ui;
using ObroVik.AddIns.Styles;
using ObroVik.AddIns.Common.Marketing;

namespace ObroVik.AddIns.AdxControls {
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class BottomPanel : UserControl {
        #region Constants
        /// <summary>
        /// Left margin before the first button, scaled for the current DPI from 12; layout adds
        /// AdditionalLeftIndent on top of it.
        /// </summary>
        private static int defaultControlPaddingLeft = Common.DPIUtils.GetSizeFromDpiInt(12);
        /// <summary>
        /// Gap placed after every laid-out button, scaled for the current DPI from 3.
        /// </summary>
        private static int defaultControlPadding = Common.DPIUtils.GetSizeFromDpiInt(3);

        #endregion

        #region Delegates
        public delegate void ClickEventHandler(object sender, EventArgs e);
        #endregion

        #region Events
        /// <summary>
        /// The click handlers treat a subscriber whose delegate Target is null, such as a static
        /// method, as absent and run their default action instead.
        /// </summary>
        public event ClickEventHandler AdxHomeClick;
        public event ClickEventHandler AdxAboutClick;
        public event ClickEventHandler AdxHelpClick;
        public event ClickEventHandler AdxSupportClick;
        public event ClickEventHandler AdxOptionsClick;
        public event ClickEventHandler AdxActivateClick;
        #endregion
        #region Properties

        /// <summary>
        /// Read only by the ThreadInfoProperties setter, so changing it after ThreadInfoProperties
        /// is set has no effect until that property is set again.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AutoCheckThreatInfo {
            get { return autoCheckThreatInfo; }
            set { autoCheckThreatInfo = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowBarMenu {
            get { return showBarMenu; }
            // When false, this hides the logo button, the menu entries gated by their own flags,
            // and the activation button, whatever those flags say.
            set { showBarMenu = value; updateButtons(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowHomeButton {
            get { return showHomeButton; }
            set { showHomeButton = value; updateButtons(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowLogoButton {
            get { return showLogoButton; }
            set { showLogoButton = value; updateButtons(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowOptionsButton {
            get { return showOptionsButton; }
            set { showOptionsButton = value; updateButtons(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowSupportButton {
            get { return showSupportButton; }
            set { showSupportButton = value; updateButtons(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowAboutButton {
            get { return showAboutButton; }
            set { showAboutButton = value; updateButtons(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowHelpButton {
            get { return showHelpButton; }
            set { showHelpButton = value; updateButtons(); }
        }

        /// <summary>
        /// Any value above zero swaps in the gray key image and shows the value as a badge. Zero or
        /// the initial -1 restores the plain key with no badge.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TrialDays {
            get { return trialDays; }
            set { trialDays = value; updateButtons(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowActivateButton {
            get { return showActivateButton; }
            set { showActivateButton = value; updateButtons(); }
        }

        /// <summary>
        /// Wins over ShowActivateButton, which UpdateState rewrites on every call, so this is the
        /// way to keep the activation button hidden.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool NeverShowActivateButton {
            get { return neverShowActivateButton; }
            set { neverShowActivateButton = value; updateButtons(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowNoticeButton {
            get { return showNoticeButton; }
            set { showNoticeButton = value; updateButtons(); }
        }

        /// <summary>
        /// Extra pixels added to the DPI-scaled left margin; the value itself is not scaled.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int AdditionalLeftIndent {
            get { return additionalLeftIndent; }
            set { additionalLeftIndent = value; updateButtons(); }
        }

        public ObroVik.AddIns.Common.AdxThreadInfoProperties ThreadInfoProperties {
            get { return threadInfoProperties; }
            // A null value is stored but leaves the trial days, activation state and notice state
            // as they were.
            set {
                threadInfoProperties = value;
                if (threadInfoProperties != null && autoCheckThreatInfo) {
                    // TrialDays is assigned first, so its setter lays out the badge; UpdateState
                    // then changes activation visibility and lays out again. The AdxThreadInfo is
                    // disposed once both finish.
                    using (AdxThreadInfo info = new AdxThreadInfo(threadInfoProperties)) {
                        this.TrialDays = info.TrialDays;
                        UpdateState(info);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses between HelpFilename and HelpFilenameAddin in OpenHelpPage.
        /// </summary>
        public bool ShowCollectionHelp {
            get { return showCollectionHelp; }
            set { showCollectionHelp = value; }
        }
        
        private ObroVik.AddIns.Common.AdxThreadInfoProperties threadInfoProperties;

        /// <summary>
        /// Created on first access. Buttons added to this list are put into Controls and placed
        /// between the logo and the activation button only on the next updateButtons run, not at
        /// the time they are added.
        /// </summary>
        public System.Collections.Generic.List<Button> CustomButtons {
            get {
                if (customButtons == null)
                    customButtons = new System.Collections.Generic.List<Button>();
                return customButtons;
            }
        }

        private bool autoCheckThreatInfo = true;
        internal bool showBarMenu = true;
        internal bool showHomeButton, showLogoButton, showActivateButton, neverShowActivateButton, showOptionsButton;
        internal bool showNoticeButton;
        internal bool showAboutButton = true, showHelpButton = true, showSupportButton = true;
        /// <summary>
        /// -1 means that no trial badge is shown.
        /// </summary>
        private int trialDays = -1, additionalLeftIndent;
        /// <summary>
        /// Set only by MakeUnselectable and never cleared. It suppresses mouse-down handling and
        /// the focus moves around the logo menu.
        /// </summary>
        private bool unselectable;
        private bool showCollectionHelp;
        private System.Collections.Generic.List<Button> customButtons;
        #endregion

        #region Constructor
        public BottomPanel() {
            // The child controls must exist before setDPI and updateButtons touch them.
            // applyLanguage runs last and overwrites the designer's menu texts with localized
            // strings.
            InitializeComponent();
            this.ResizeRedraw = true;
            setDPI();
            updateButtons();
            applyLanguage();
        }
        #endregion

        #region Methods
        public void MakeUnselectable() {
            unselectable = true;
            buttonActivate.MakeUnselectable();
            buttonLogo.MakeUnselectable();
            this.SetStyle(ControlStyles.Selectable, false);
        }

        private void applyLanguage() {
            contextLogo.Text = UI.barBtnLogo;
            contextAbout.Text = UI.barBtnAbout;
            contextHelp.Text = UI.barBtnHelp;
            contextSupport.Text = UI.barBtnSupport;
            contextSettings.Text = UI.barBtnOptions;

            // Utils.SetTooltip replaces any tooltip already registered for the activation button.
            Utils.SetTooltip(buttonActivate, UI.barBtnReg, UI.barBtnRegHint);
        }

        private void setDPI() {
            // Replaces the designer images with DPI-specific ones. updateButtons sets the
            // activation image again based on TrialDays.
            buttonActivate.Image = Common.DPIImages.Key;
            buttonLogo.Image = Common.DPIImages.Logo;
        }

        /// <summary>
        /// Recomputes the whole layout from scratch, so it can be called any number of times. The
        /// logo menu entry and the first separator are always visible, and the other entries need
        /// ShowBarMenu plus their own flag. With the defaults, Settings and its separator stay
        /// hidden because ShowOptionsButton starts false.
        /// </summary>
        private void updateButtons() {
            int index = 0;
            bool _showBarMenu = this.ShowBarMenu;
            bool _showActivateButton = this.ShowBarMenu && this.ShowActivateButton && !this.NeverShowActivateButton;

            contextLogo.Visible = true;
            contextMenuSeparator.Visible = true;
            contextAbout.Visible = this.ShowBarMenu && ShowAboutButton;
            contextHelp.Visible = this.ShowBarMenu && ShowHelpButton;
            contextSupport.Visible = this.ShowBarMenu && ShowSupportButton;
            contextSettings.Visible = this.ShowBarMenu && ShowOptionsButton;
            contextMenuSeparatorSettings.Visible = this.ShowBarMenu && ShowOptionsButton;

            buttonLogo.Visible = _showBarMenu;
            buttonActivate.Visible = _showActivateButton;

            // Example: TrialDays 5 gives the gray key with badge 5. With 0 or -1 the plain key is
            // used, and a badge of -1 hides the number.
            if (this.TrialDays > 0) {
                buttonActivate.Image = Common.DPIImages.KeyGray;
                buttonActivate.Badge = this.TrialDays;
            } else {
                buttonActivate.Image = Common.DPIImages.Key;
                buttonActivate.Badge = -1;
            }

            int controlLeft = defaultControlPaddingLeft + this.AdditionalLeftIndent;
            // Centers the row on the logo's height, then shifts it by Padding.Top minus
            // Padding.Bottom. Example: Height 49 and logo height 24 give 25/2 = 12 in integer
            // division, and Padding.Top 4 with Padding.Bottom 0 moves it to 16.
            int controlTop = Convert.ToInt32((this.Height - buttonLogo.Height) / 2) + (this.Padding.Top - this.Padding.Bottom);

            // The index counter runs through the visible buttons in order. Example: logo plus two
            // custom buttons gives tab indexes 0, 1 and 2, and the activation button gets 3.
            if (_showBarMenu) {
                buttonLogo.Location = new Point(controlLeft, controlTop);
                buttonLogo.TabIndex = index;
                controlLeft += buttonLogo.Width + defaultControlPadding;
                index++;
            }

            if (this.customButtons!=null && this.customButtons.Count > 0) {
                foreach (Button button in this.customButtons) {
                    // The Contains check stops repeated layout passes from adding the same button
                    // twice. Nothing here removes a button from Controls.
                    if (!this.Controls.Contains(button))
                        this.Controls.Add(button);
                    button.Location = new Point(controlLeft, controlTop);
                    button.TabIndex = index;
                    controlLeft += button.Width + defaultControlPadding;
                    index++;
                }
            }

            // The activation button always comes last, so controlLeft does not need to advance
            // past it.
            if (_showActivateButton) {
                buttonActivate.Location = new Point(controlLeft, controlTop);
                buttonActivate.TabIndex = index;
            }
        }
        
        internal void UpdateState(AdxThreadInfo info) {
            // The activation button stays visible unless the version is both registered and
            // activated.
            if (info.RegisteredVersion && info.ActivatedVersion) {
                this.ShowActivateButton = false;
            } else {
                this.ShowActivateButton = true;
            }
            this.ShowNoticeButton = false;

            // The handler is attached before the check starts, so a result raised during
            // IsNoticeAvailable itself is still received. onCheck_Complete detaches it again.
            ObroVik.AddIns.Common.Marketing.MarketingUtils.CheckComplete += new EventHandler<CheckCompleteEventArgs>(onCheck_Complete);
            ObroVik.AddIns.Common.Marketing.MarketingUtils.IsNoticeAvailable(info.ActivatedVersion);
            updateButtons();
        }

        internal void OpenHelpPage() {
            // Needs ThreadInfoProperties to be set, because both file names come from it.
            if (this.ShowCollectionHelp)
                Common.adxHtmlHelp.ShowHelpWithHostVersion(this.ThreadInfoProperties.HelpFilename, string.Empty);
            else
                Common.adxHtmlHelp.ShowHelpWithHostVersion(this.ThreadInfoProperties.HelpFilenameAddin, string.Empty);
        }

        /// <summary>
        /// Walks the Parent chain recursively and returns null when no Form hosts the control.
        /// </summary>
        private Form getParentForm(Control fromControl) {
            if (fromControl is Form) return fromControl as Form;
            if (fromControl.Parent != null) return getParentForm(fromControl.Parent);
            return null;
        }
        #endregion

        #region Events Handling
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            // Layout depends on Height for vertical centering, so every resize repositions the
            // buttons.
            updateButtons();
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            updateButtons();
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            // Skipping the base call means MouseDown subscribers are not notified while the panel
            // is unselectable.
            if (unselectable)
                return;
            base.OnMouseDown(e);
        }

        private void onCheck_Complete(object sender, CheckCompleteEventArgs e) {
            // A result raised on another thread is re-invoked on the UI thread before any property
            // is touched. A null sender is never marshalled.
            if (this.InvokeRequired && sender != null) {
                this.Invoke(new Action<object, CheckCompleteEventArgs>(onCheck_Complete), sender, e);
                return;
            }
            // A new delegate over the same method compares equal to the one added in UpdateState,
            // so this removes that subscription. A null sender then returns without changing
            // anything.
            ObroVik.AddIns.Common.Marketing.MarketingUtils.CheckComplete -= new EventHandler<CheckCompleteEventArgs>(onCheck_Complete);
            if (sender == null) return;
            if (e.Available) {
                this.ShowNoticeButton = true;
            }
        }

        private void onButtonHome_Click(object sender, EventArgs e) {
            if (this.AdxHomeClick != null && this.AdxHomeClick.Target != null) {
                this.AdxHomeClick(sender, e);
            } else {
                // Default action: opens the product home page from ThreadInfoProperties through
                // the help launcher.
                Common.adxHtmlHelp.ShowHelpWithHostVersion(this.ThreadInfoProperties.ProductHomePage, string.Empty);
            }
        }

        private void onButtonAbout_Click(object sender, EventArgs e) {
            if (this.AdxAboutClick != null && this.AdxAboutClick.Target != null) {
                this.AdxAboutClick(sender, e);
            } else {
                using (AdxThreadInfo info = new AdxThreadInfo(this.ThreadInfoProperties)) {
                    // Abort from the about form closes the hosting form, if there is one. Any
                    // other result refreshes activation and notice state, since registration may
                    // have changed in the dialog.
                    if (info.ShowAboutForm(false) == DialogResult.Abort) {
                        Form parentForm = getParentForm(this);
                        if (parentForm != null)
                            parentForm.Close();
                    } else {
                        UpdateState(info);
                    }
                }
            }
        }

        private void onButtonHelp_Click(object sender, EventArgs e) {
            if (this.AdxHelpClick != null && this.AdxHelpClick.Target != null) {
                this.AdxHelpClick(sender, e);
            } else {
                this.OpenHelpPage();
            }
        }
        
        private void onButtonSupport_Click(object sender, EventArgs e) {
            if (this.AdxSupportClick != null && this.AdxSupportClick.Target != null) {
                this.AdxSupportClick(sender, e);
            } else {
                using (AdxThreadInfo info = new AdxThreadInfo(this.ThreadInfoProperties)) {
                    try {
                        // First tries to start the generated support mail. If that throws, it
                        // opens the support page URL, and a second failure is ignored without any
                        // message.
                        Process.Start(info.GenerateSupportMail(null));
                    } catch (Exception) {
                        try {
                            Process.Start(Addin.SupportPageUrl);
                        } catch (Exception) { }
                    }
                }
            }
        }

        private void onButtonOptions_Click(object sender, EventArgs e) {
            // There is no default action, so without a subscriber the Options entry does nothing.
            if (this.AdxOptionsClick != null && this.AdxOptionsClick.Target != null) {
                this.AdxOptionsClick(sender, e);
            }
        }

        private void onButtonActivate_Click(object sender, EventArgs e) {
            if (this.AdxActivateClick != null && this.AdxActivateClick.Target != null) {
                this.AdxActivateClick(sender, e);
            } else {
                // Without a subscriber, activation falls back to the same path as About.
                onButtonAbout_Click(sender, e);
            }
        }

        private void onShowNotice_Click(object sender, EventArgs e) {
            ObroVik.AddIns.Common.Marketing.MarketingUtils.ShowMarketingNotice();
        }

        //Context Menu === Start ===
        private void onButtonLogo_Click(object sender, EventArgs e) {
            // The pressed look stays on until onContextMenu_Closed clears it. The menu opens at
            // the logo's bottom-left corner, converted to screen coordinates.
            buttonLogo.Pressed = true;
            contextMenu.Show(this.PointToScreen(new Point(buttonLogo.Location.X, buttonLogo.Bottom)));
            if (!unselectable)
                contextMenu.Focus();
        }

        private void onContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            buttonLogo.Pressed = false;
            if (!unselectable)
                buttonLogo.Focus();
        }

        private void onContextMenuItem_Click(object sender, EventArgs e) {
            // Dispatches by the identity of the menu item. The button handlers are reused with the
            // panel as sender, so event subscribers receive the panel and not the menu item.
            if (sender == contextLogo) {
                Common.adxHtmlHelp.ShowHelpWithHostVersion(Addin.ProductLogoLink, string.Empty);
            } else if (sender == contextAbout) {
                onButtonAbout_Click(this, EventArgs.Empty);
            } else if (sender == contextSupport) {
                onButtonSupport_Click(this, EventArgs.Empty);
            } else if (sender == contextSettings) {
                onButtonOptions_Click(this, EventArgs.Empty);
            } else if (sender == contextHelp) {
                onButtonHelp_Click(this, EventArgs.Empty);
            }
        }
        //Context Menu === End ===
        #endregion

        #region Draw Functions
        protected override void Dispose(bool disposing) {
            // Only the designer container is disposed here; child controls are released by
            // base.Dispose through the Controls collection.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Components Declaration
        private IContainer components;
        private Button buttonActivate;
        private ContextMenu contextMenu;
        private ContextMenuItem contextLogo;
        private ContextMenuSeparator contextMenuSeparator;
        private ContextMenuItem contextHelp;
        private ContextMenuItem contextSupport;
        private ContextMenuItem contextSettings;
        private ContextMenuItem contextAbout;
        private ContextMenuSeparator contextMenuSeparatorSettings;
        private Button buttonLogo;

        /// <summary>
        /// Values set here, such as the activation badge 5, the gray key image and the English menu
        /// texts, are replaced at runtime by setDPI, updateButtons and applyLanguage.
        /// </summary>
        private void InitializeComponent() {
            this.buttonActivate = new ObroVik.AddIns.AdxControls.Button();
            this.buttonLogo = new ObroVik.AddIns.AdxControls.Button();
            this.contextMenu = new ObroVik.AddIns.AdxControls.ContextMenu();
            this.contextLogo = new ObroVik.AddIns.AdxControls.ContextMenuItem();
            this.contextMenuSeparator = new ObroVik.AddIns.AdxControls.ContextMenuSeparator();
            this.contextSettings = new ObroVik.AddIns.AdxControls.ContextMenuItem();
            this.contextMenuSeparatorSettings = new ObroVik.AddIns.AdxControls.ContextMenuSeparator();
            this.contextHelp = new ObroVik.AddIns.AdxControls.ContextMenuItem();
            this.contextSupport = new ObroVik.AddIns.AdxControls.ContextMenuItem();
            this.contextAbout = new ObroVik.AddIns.AdxControls.ContextMenuItem();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonActivate
            // 
            this.buttonActivate.AutoSize = true;
            this.buttonActivate.Badge = 5;
            this.buttonActivate.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.ToolbarButton;
            this.buttonActivate.Image = ObroVik.AddIns.Templates.Images.btn_key_gray_96;
            this.buttonActivate.Location = new System.Drawing.Point(106, 12);
            this.buttonActivate.Name = "buttonActivate";
            this.buttonActivate.Size = new System.Drawing.Size(24, 24);
            this.buttonActivate.TabIndex = 1;
            this.buttonActivate.Text = null;
            this.buttonActivate.WithArrow = false;
            this.buttonActivate.Click += new System.EventHandler(this.onButtonActivate_Click);
            // 
            // buttonLogo
            // 
            this.buttonLogo.AutoSize = true;
            this.buttonLogo.Badge = -1;
            this.buttonLogo.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.ToolbarButton;
            this.buttonLogo.Image = ObroVik.AddIns.Templates.Images.logo_footer_100;
            this.buttonLogo.Location = new System.Drawing.Point(8, 12);
            this.buttonLogo.Name = "buttonLogo";
            this.buttonLogo.Size = new System.Drawing.Size(88, 24);
            this.buttonLogo.TabIndex = 0;
            this.buttonLogo.Text = null;
            this.buttonLogo.WithArrow = true;
            this.buttonLogo.Click += new System.EventHandler(this.onButtonLogo_Click);
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextLogo,
            this.contextMenuSeparator,
            this.contextSettings,
            this.contextMenuSeparatorSettings,
            this.contextHelp,
            this.contextSupport,
            this.contextAbout});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(201, 160);
            this.contextMenu.UseDefaultStyle = true;
            this.contextMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.onContextMenu_Closed);
            // 
            // contextLogo
            // 
            this.contextLogo.Name = "contextLogo";
            this.contextLogo.Padding = new System.Windows.Forms.Padding(0);
            this.contextLogo.Size = new System.Drawing.Size(200, 30);
            this.contextLogo.Text = "Ixnenex.com";
            this.contextLogo.UseDefaultStyle = true;
            this.contextLogo.Click += new System.EventHandler(this.onContextMenuItem_Click);
            // 
            // contextMenuSeparator
            // 
            this.contextMenuSeparator.Name = "contextMenuSeparator";
            this.contextMenuSeparator.Padding = new System.Windows.Forms.Padding(0);
            this.contextMenuSeparator.Size = new System.Drawing.Size(200, 3);
            this.contextMenuSeparator.Text = "contextMenuSeparator1";
            this.contextMenuSeparator.UseDefaultStyle = true;
            // 
            // contextSettings
            // 
            this.contextSettings.Name = "contextSettings";
            this.contextSettings.Padding = new System.Windows.Forms.Padding(0);
            this.contextSettings.Size = new System.Drawing.Size(200, 30);
            this.contextSettings.Text = "Settings";
            this.contextSettings.UseDefaultStyle = true;
            this.contextSettings.Click += new System.EventHandler(this.onContextMenuItem_Click);
            // 
            // contextMenuSeparatorSettings
            // 
            this.contextMenuSeparatorSettings.Name = "contextMenuSeparatorSettings";
            this.contextMenuSeparatorSettings.Padding = new System.Windows.Forms.Padding(0);
            this.contextMenuSeparatorSettings.Size = new System.Drawing.Size(200, 3);
            this.contextMenuSeparatorSettings.Text = "contextMenuSeparator1";
            this.contextMenuSeparatorSettings.UseDefaultStyle = true;
            // 
            // contextHelp
            // 
            this.contextHelp.Name = "contextHelp";
            this.contextHelp.Padding = new System.Windows.Forms.Padding(0);
            this.contextHelp.Size = new System.Drawing.Size(200, 30);
            this.contextHelp.Text = "Help";
            this.contextHelp.UseDefaultStyle = true;
            this.contextHelp.Click += new System.EventHandler(this.onContextMenuItem_Click);
            // 
            // contextSupport
            // 
            this.contextSupport.Name = "contextSupport";
            this.contextSupport.Padding = new System.Windows.Forms.Padding(0);
            this.contextSupport.Size = new System.Drawing.Size(200, 30);
            this.contextSupport.Text = "Support";
            this.contextSupport.UseDefaultStyle = true;
            this.contextSupport.Click += new System.EventHandler(this.onContextMenuItem_Click);
            // 
            // contextAbout
            // 
            this.contextAbout.Name = "contextAbout";
            this.contextAbout.Padding = new System.Windows.Forms.Padding(0);
            this.contextAbout.Size = new System.Drawing.Size(200, 30);
            this.contextAbout.Text = "About";
            this.contextAbout.UseDefaultStyle = true;
            this.contextAbout.Click += new System.EventHandler(this.onContextMenuItem_Click);
            // 
            // BottomPanel
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.buttonLogo);
            this.Controls.Add(this.buttonActivate);
            this.Name = "BottomPanel";
            this.Size = new System.Drawing.Size(487, 49);
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
