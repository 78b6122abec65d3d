/*
 * Wizard page that offers automatic or manual activation as two radio buttons with explanatory
 * labels and a privacy notice. The constructor builds the controls, replaces their designer texts
 * with localized ones and preselects the wizard's current method. Validate then writes the choice
 * back to the owning wizard before the base check runs.
 */
using System.Windows.Forms;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.Templates.ActivationWizard
{
    /// <summary>
    /// Step 2 of the wizard: automatic (online) or manual (activation code) activation.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ActivationMethodTab : CustomTab
    {
        private ActivWizard owner;

        public ActivationMethodTab(ActivWizard wizard)
        {
            owner = wizard;
            TabType = TabType.ActivationMethodTab;
            InitializeComponent();
            applyLanguage();
            // Runs after the controls exist and carry their final texts.
            DPIUtils.RelocateDPIManually(this, false);
            // The choice starts from the wizard's current method (automatic by default).
            rbAutomatic.Checked = owner == null || owner.IsAutomaticActivation;
            // Set explicitly so that exactly one of the two buttons is checked, whatever the radio
            // buttons do on their own.
            rbManual.Checked = !rbAutomatic.Checked;
        }

        /// <summary>
        /// Must run after InitializeComponent, because the label and radio fields are null before
        /// it.
        /// </summary>
        private void applyLanguage()
        {
            this.lblSelectMethodCaption.Text = Localization.activation.SelectMethodCaption;
            this.rbAutomatic.Text = Localization.activation.Automatic;
            this.lblAutomaticInfo.Text = Localization.activation.AutomaticInfo;
            this.rbManual.Text = Localization.activation.Manual;
            this.lblManualInfo.Text = Localization.activation.ManualInfo;
            this.lblPrivacyNotice.Text = Localization.activation.PrivacyNotice;
        }

        /// <summary>
        /// Stores the chosen method in the wizard, which then opens the automatic or the manual
        /// step.
        /// </summary>
        internal override bool Validate()
        {
            // Written first, so the choice is recorded whatever base.Validate returns.
            owner.IsAutomaticActivation = rbAutomatic.Checked;
            return base.Validate();
        }

        #region Designer generated code
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private ObroVik.AddIns.AdxControls.Label lblSelectMethodCaption;
        private ObroVik.AddIns.AdxControls.RadioButton rbAutomatic;
        private ObroVik.AddIns.AdxControls.Label lblAutomaticInfo;
        private ObroVik.AddIns.AdxControls.RadioButton rbManual;
        private ObroVik.AddIns.AdxControls.Label lblManualInfo;
        private ObroVik.AddIns.AdxControls.Label lblPrivacyNotice;

        /// <summary>
        /// Lays out the page at 96 DPI with DPI auto-scaling. Its English texts are replaced by
        /// applyLanguage.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSelectMethodCaption = new ObroVik.AddIns.AdxControls.Label();
            this.rbAutomatic = new ObroVik.AddIns.AdxControls.RadioButton();
            this.lblAutomaticInfo = new ObroVik.AddIns.AdxControls.Label();
            this.rbManual = new ObroVik.AddIns.AdxControls.RadioButton();
            this.lblManualInfo = new ObroVik.AddIns.AdxControls.Label();
            this.lblPrivacyNotice = new ObroVik.AddIns.AdxControls.Label();
            this.SuspendLayout();
            // 
            // lblSelectMethodCaption
            // 
            this.lblSelectMethodCaption.AutoSize = true;
            this.lblSelectMethodCaption.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblSelectMethodCaption.LabelType = ObroVik.AddIns.AdxControls.LabelType.Title;
            this.lblSelectMethodCaption.Location = new System.Drawing.Point(18, 19);
            this.lblSelectMethodCaption.Name = "lblSelectMethodCaption";
            this.lblSelectMethodCaption.Size = new System.Drawing.Size(220, 21);
            this.lblSelectMethodCaption.TabIndex = 0;
            this.lblSelectMethodCaption.Text = "Select the activation method";
            // 
            // rbAutomatic
            // 
            this.rbAutomatic.Location = new System.Drawing.Point(18, 60);
            this.rbAutomatic.Name = "rbAutomatic";
            this.rbAutomatic.TabIndex = 0;
            this.rbAutomatic.TabStop = true;
            this.rbAutomatic.Text = "Automatic activation";
            this.rbAutomatic.UseDefaultStyle = true;
            // 
            // lblAutomaticInfo
            // 
            this.lblAutomaticInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblAutomaticInfo.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.lblAutomaticInfo.Location = new System.Drawing.Point(36, 86);
            this.lblAutomaticInfo.Name = "lblAutomaticInfo";
            this.lblAutomaticInfo.Size = new System.Drawing.Size(359, 38);
            this.lblAutomaticInfo.TabIndex = 2;
            this.lblAutomaticInfo.Text = "Activate over the Internet.";
            // 
            // rbManual
            // 
            this.rbManual.Location = new System.Drawing.Point(18, 136);
            this.rbManual.Name = "rbManual";
            this.rbManual.TabIndex = 1;
            this.rbManual.Text = "Manual activation";
            this.rbManual.UseDefaultStyle = true;
            // 
            // lblManualInfo
            // 
            this.lblManualInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblManualInfo.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.lblManualInfo.Location = new System.Drawing.Point(36, 162);
            this.lblManualInfo.Name = "lblManualInfo";
            this.lblManualInfo.Size = new System.Drawing.Size(359, 38);
            this.lblManualInfo.TabIndex = 3;
            this.lblManualInfo.Text = "Activate by entering an activation code.";
            // 
            // lblPrivacyNotice
            // 
            this.lblPrivacyNotice.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblPrivacyNotice.LabelType = ObroVik.AddIns.AdxControls.LabelType.Description;
            this.lblPrivacyNotice.Location = new System.Drawing.Point(18, 226);
            this.lblPrivacyNotice.Name = "lblPrivacyNotice";
            this.lblPrivacyNotice.Size = new System.Drawing.Size(377, 38);
            this.lblPrivacyNotice.TabIndex = 4;
            this.lblPrivacyNotice.Text = "Only the license key, the license name and the hardware ID are sent.";
            // 
            // ActivationMethodTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblPrivacyNotice);
            this.Controls.Add(this.lblManualInfo);
            this.Controls.Add(this.rbManual);
            this.Controls.Add(this.lblAutomaticInfo);
            this.Controls.Add(this.rbAutomatic);
            this.Controls.Add(this.lblSelectMethodCaption);
            this.Name = "ActivationMethodTab";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
