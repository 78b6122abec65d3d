using ObroVik.AddIns.Common;
using System.Windows.Forms;

namespace ObroVik.AddIns.Templates.ActivationWizard
{
    #region AutomaticActivationTab

    [System.Runtime.InteropServices.ComVisible(false)]
    public class AutomaticActivationTab : CustomTab
    {
        private ActivWizard owner;

        public AutomaticActivationTab(ActivWizard wizard)
        {
            owner = wizard;
            TabType = TabType.AutomaticActivationTab;
            InitializeComponent();
            this.Resize += new System.EventHandler(this.OnResize);
            applyLanguage();
            DPIUtils.RelocateDPIManually(this, false);
            InitLicenseData(wizard);
        }

        internal void InitLicenseData(ActivWizard wizard)
        {
            if (edLicenseName.Text.Length == 0)
            {
                if ((wizard?.ThreadInfo != null))
                {
                    if (wizard.ThreadInfo.InfRec?.Length > 0)
                        edLicenseName.Text = wizard.ThreadInfo.InfRec;
                }
            }
            if (edLicenseKey.Text.Length == 0)
            {
                if ((wizard?.ThreadInfo != null))
                {
                    if (wizard.ThreadInfo.DataPtr?.Length > 0)
                        edLicenseKey.Text = wizard.ThreadInfo.DataPtr;
                }
            }
        }

        internal void LicenseNameFocus()
        {
            edLicenseName.Focus();
        }

        internal void LicenseKeyFocus()
        {
            edLicenseKey.Focus();
        }

        private void applyLanguage()
        {
            this.lblAutomaticActivation.Text = Localization.activation.AutomaticActivation;
            this.lblAutomaticActivationInfo.Text = Localization.activation.AutomaticActivationInfo;
            this.lblLicenseKey.Text = Localization.activation.LicenseKey;
            this.lblLicenseName.Text = Localization.activation.LicenseName;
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
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// Validates controls on this current tab.
        /// </summary>
        /// <returns>Validation result</returns>
        internal override bool Validate()
        {

            if (!owner.IsValidRegInfo(edLicenseKey.Text, edLicenseName.Text))
            {
                return false;
            }

            var resultMessage = owner.ThreadInfo.Method6(edLicenseKey.Text, edLicenseName.Text);
            if (!resultMessage.Active)
            {
                Common.Messages.ShowWarningHTML(owner.ThreadInfo?.Properties.ProductIcon, string.Format(resultMessage.ErrorMessage ?? string.Empty, owner.ThreadInfo != null ? owner.ThreadInfo.GenerateSupportMailForActivationWizard(edLicenseKey.Text, edLicenseName.Text) : Localization.activation.mailToDefault), "Activation Failed");
                return resultMessage.Active;
            }
            owner.LKey = edLicenseKey.Text;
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
            Control parent = this.Parent;
        }

        #region Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code 
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }

        private ObroVik.AddIns.AdxControls.Label lblAutomaticActivation;
        private ObroVik.AddIns.AdxControls.Label lblAutomaticActivationInfo;
        private ObroVik.AddIns.AdxControls.Label lblLicenseName;
        private ObroVik.AddIns.AdxControls.Label lblLicenseKey;
        private ObroVik.AddIns.AdxControls.TextBox edLicenseName;
        internal ObroVik.AddIns.AdxControls.TextBox edLicenseKey;
        #endregion

        /// <summary> 
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblAutomaticActivation = new ObroVik.AddIns.AdxControls.Label();
            this.lblAutomaticActivationInfo = new ObroVik.AddIns.AdxControls.Label();
            this.lblLicenseName = new ObroVik.AddIns.AdxControls.Label();
            this.lblLicenseKey = new ObroVik.AddIns.AdxControls.Label();
            this.edLicenseName = new ObroVik.AddIns.AdxControls.TextBox();
            this.edLicenseKey = new ObroVik.AddIns.AdxControls.TextBox();
            this.SuspendLayout();
            // 
            // lblAutomaticActivation
            // 
            this.lblAutomaticActivation.AutoSize = true;
            this.lblAutomaticActivation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblAutomaticActivation.LabelType = ObroVik.AddIns.AdxControls.LabelType.Title;
            this.lblAutomaticActivation.Location = new System.Drawing.Point(18, 19);
            this.lblAutomaticActivation.Name = "lblAutomaticActivation";
            this.lblAutomaticActivation.Size = new System.Drawing.Size(142, 21);
            this.lblAutomaticActivation.TabIndex = 0;
            this.lblAutomaticActivation.Text = "Automatic activation";
            // 
            // lblAutomaticActivationInfo
            // 
            this.lblAutomaticActivationInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblAutomaticActivationInfo.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.lblAutomaticActivationInfo.Location = new System.Drawing.Point(18, 60);
            this.lblAutomaticActivationInfo.Name = "lblAutomaticActivationInfo";
            this.lblAutomaticActivationInfo.Size = new System.Drawing.Size(352, 38);
            this.lblAutomaticActivationInfo.TabIndex = 1;
            this.lblAutomaticActivationInfo.Text = "Please copy/paste your license information from the registration message:";
            // 
            // lblLicenseName
            // 
            this.lblLicenseName.AutoSize = true;
            this.lblLicenseName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblLicenseName.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.lblLicenseName.Location = new System.Drawing.Point(18, 105);
            this.lblLicenseName.Name = "lblLicenseName";
            this.lblLicenseName.Size = new System.Drawing.Size(77, 15);
            this.lblLicenseName.TabIndex = 2;
            this.lblLicenseName.Text = "License &Name:";
            // 
            // lblLicenseKey
            // 
            this.lblLicenseKey.AutoSize = true;
            this.lblLicenseKey.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblLicenseKey.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.lblLicenseKey.Location = new System.Drawing.Point(18, 141);
            this.lblLicenseKey.Name = "lblLicenseKey";
            this.lblLicenseKey.Size = new System.Drawing.Size(64, 15);
            this.lblLicenseKey.TabIndex = 3;
            this.lblLicenseKey.Text = "License &Key:";
            // 
            // edLicenseName
            // 
            this.edLicenseName.AllowOnlyNumbers = false;
            this.edLicenseName.AutoResetErrorMode = true;
            this.edLicenseName.ErrorMode = ObroVik.AddIns.AdxControls.TextBoxErrorMode.None;
            this.edLicenseName.Location = new System.Drawing.Point(102, 101);
            this.edLicenseName.MaxLength = 32767;
            this.edLicenseName.Multiline = false;
            this.edLicenseName.Name = "edLicenseName";
            this.edLicenseName.PasswordChar = '\0';
            this.edLicenseName.Placeholder = null;
            this.edLicenseName.ReadOnly = false;
            this.edLicenseName.ShowButtonsOnlyFocused = false;
            this.edLicenseName.Size = new System.Drawing.Size(293, 24);
            this.edLicenseName.TabIndex = 0;
            this.edLicenseName.UseDefaultStyle = true;
            // 
            // edLicenseKey
            // 
            this.edLicenseKey.AllowOnlyNumbers = false;
            this.edLicenseKey.AutoResetErrorMode = true;
            this.edLicenseKey.ErrorMode = ObroVik.AddIns.AdxControls.TextBoxErrorMode.None;
            this.edLicenseKey.Location = new System.Drawing.Point(102, 137);
            this.edLicenseKey.MaxLength = 32767;
            this.edLicenseKey.Multiline = false;
            this.edLicenseKey.Name = "edLicenseKey";
            this.edLicenseKey.PasswordChar = '\0';
            this.edLicenseKey.Placeholder = null;
            this.edLicenseKey.ReadOnly = false;
            this.edLicenseKey.ShowButtonsOnlyFocused = false;
            this.edLicenseKey.Size = new System.Drawing.Size(293, 24);
            this.edLicenseKey.TabIndex = 1;
            this.edLicenseKey.UseDefaultStyle = true;
            // 
            // AutomaticActivationTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.edLicenseKey);
            this.Controls.Add(this.edLicenseName);
            this.Controls.Add(this.lblLicenseKey);
            this.Controls.Add(this.lblLicenseName);
            this.Controls.Add(this.lblAutomaticActivationInfo);
            this.Controls.Add(this.lblAutomaticActivation);
            this.Name = "AutomaticActivationTab";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
    #endregion

    #region CustomTab 

    [System.Runtime.InteropServices.ComVisible(false),
    System.ComponentModel.ToolboxItem(false)]
    public class CustomTab : UserControl
    {

        public CustomTab()
        {
            InitializeComponent();
            this.BackColor = System.Drawing.Color.Transparent;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        internal virtual void Initialize()
        {
        }

        internal virtual bool Validate()
        {
            return true;
        }

        internal virtual bool IsPopupActive()
        {
            return false;
        }

        /// <summary>
        /// The type of the tab.
        /// </summary>
        public TabType TabType { get; set; }

        /// <summary>
        /// Overrides the OnPaint method in order to paint the steps.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if ((!this.DesignMode) && (stepsPainter != null))
                stepsPainter.OnPaint(e);
        }


        #region Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private ObroVik.AddIns.Common.StepsPainter stepsPainter;
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code 
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CustomTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "CustomTab";
            this.Size = new System.Drawing.Size(413, 376);
            this.ResumeLayout(false);

        }
        #endregion
    }

    #endregion
}
