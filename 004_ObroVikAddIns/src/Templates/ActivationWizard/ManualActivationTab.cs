/*
 * A wizard page where the user enters a license name and key, sees this machine's hardware ID, and
 * pastes an activation code obtained through the Go button. Label text comes from the localization
 * tables and the hardware ID from the owning ActivWizard; name and key are prefilled from its
 * ThreadInfo when empty. On validation the owner checks name and key first, then
 * ThreadInfo.Method7 receives them with the pasted code; only on success is the key stored in
 * owner.LKey. A failure shows a warning containing a support mail built from the entered data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObroVik.AddIns.Styles;
using ObroVik.AddIns.Templates;
using ObroVik.AddIns.Templates.ActivationWizard;
using ObroVik.AddIns.AdxControls;
using ObroVik.AddIns.Common;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace ObroVik.AddIns.Templates.ActivationWizard
{
    [System.Runtime.InteropServices.ComVisible(false)]

    public class ManualActivationTab : CustomTab
    {
        /// <summary>
        /// Set in the constructor and read by applyLanguage, Validate and the Go handler;
        /// applyLanguage dereferences it without a null check.
        /// </summary>
        private ActivWizard owner;
        private IContainer components;
        private ObroVik.AddIns.AdxControls.TextBox edLicenseKey;
        private ObroVik.AddIns.AdxControls.TextBox edLicenseName;
        private ObroVik.AddIns.AdxControls.Label lblManualLicenseKey;
        private ObroVik.AddIns.AdxControls.Label lblManualLicenseName;
        private ObroVik.AddIns.AdxControls.Label lblManualActivationInfo;
        private ObroVik.AddIns.AdxControls.Label lblManualActivationCaption;
        private ObroVik.AddIns.AdxControls.Label label1;
        private ObroVik.AddIns.AdxControls.TextBox edHardwareID;
        private ObroVik.AddIns.AdxControls.Label lblHardwareID;
        private ObroVik.AddIns.AdxControls.Label lblGetActivationCode;
        private ObroVik.AddIns.AdxControls.Button btnGo;
        private ObroVik.AddIns.AdxControls.Label lblPasteActivationCodeInfo;
        private ObroVik.AddIns.AdxControls.TextBox edSetActivationCode;
        private ObroVik.AddIns.AdxControls.TableColumn tableColumn1;
        private ObroVik.AddIns.AdxControls.Label lblActivationCodeHint;

        public ManualActivationTab(ActivWizard wizard)
        {
            owner = wizard;
            TabType = TabType.ManualActivationTab;

            // Must run first: applyLanguage, InitLicenseData and the ScrollBars line all write
            // into controls it creates.
            InitializeComponent();

            this.Resize += OnResize;
            this.applyLanguage();
            DPIUtils.RelocateDPIManually(this, false);

            InitLicenseData(wizard);
            // The designer makes this box multiline; a vertical scroll bar lets long pasted codes
            // be read in its 74-pixel height.
            this.edSetActivationCode.InnerTextBox.ScrollBars = ScrollBars.Vertical;
        }

        internal void InitLicenseData(ActivWizard wizard)
        {
            // Each field is filled only when empty, so a repeated call never overwrites what the
            // user typed; a null or empty InfRec or DataPtr leaves the field as it is. The name
            // comes from InfRec, the key from DataPtr.
            if (this.edLicenseName.Text.Length == 0)
                if (wizard != null && wizard.ThreadInfo != null)
                    if (wizard.ThreadInfo.InfRec?.Length > 0)
                        this.edLicenseName.Text = wizard.ThreadInfo.InfRec;
            if (this.edLicenseKey.Text.Length == 0)
                if (wizard != null && wizard.ThreadInfo != null)
                    if (wizard.ThreadInfo.DataPtr?.Length > 0)
                        this.edLicenseKey.Text = wizard.ThreadInfo.DataPtr;
        }

        internal void LicenseNameFocus()
        {
            this.edLicenseName.Focus();
        }

        private void applyLanguage()
        {
            this.edHardwareID.Text = owner.HardwareID;

            lblManualActivationCaption.Text = Localization.activation.ManualActivationCaption;
            lblManualActivationInfo.Text = Localization.activation.ManualActivationInfo;
            this.lblManualLicenseName.Text = Localization.activation.LicenseName;
            this.lblManualLicenseKey.Text = Localization.activation.LicenseKey;
            this.lblHardwareID.Text = Localization.activation.HardwareID;
            this.lblGetActivationCode.Text = Localization.activation.GetActivationCode;
            this.lblPasteActivationCodeInfo.Text = Localization.activation.PasteActivationCodeInfo;
            this.lblActivationCodeHint.Text = Localization.activation.ActivationCodeHint;
        }

        /// <summary>
        /// Hooks ParentChanged and runs the handler at once, so the name box gets focus both now,
        /// if already parented, and whenever the page is placed in a parent later.
        /// </summary>
        internal override void Initialize()
        {
            this.ParentChanged += OnParentChanged;
            OnParentChanged(null, null);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        internal override bool Validate()
        {
            // A rejected name or key returns false with no message from this page.
            if (!this.owner.IsValidRegInfo(this.edLicenseKey.Text, this.edLicenseName.Text))
                return false;

            if (!this.owner.ThreadInfo.Method7(this.edLicenseKey.Text, this.edLicenseName.Text, this.edSetActivationCode.Text))
            {
                // The warning embeds a support mail built from the entered key and name, or the
                // localized default when ThreadInfo is null.
                var supportMail = this.owner.ThreadInfo != null
                    ? this.owner.ThreadInfo.GenerateSupportMailForActivationWizard(this.edLicenseKey.Text, this.edLicenseName.Text)
                    : Localization.activation.mailToDefault;

                Messages.ShowWarningHTML(
                    this.owner.ThreadInfo != null ? this.owner.ThreadInfo.Properties.ProductIcon : (System.Drawing.Icon)null,
                    string.Format(Localization.activation.ActivationFailedManual, supportMail),
                    "Activation Failed");

                return false;
            }
            // The key is recorded on the owner only after Method7 accepts it, and before the base
            // validation runs.
            this.owner.LKey = this.edLicenseKey.Text;
            return base.Validate();
        }

        private void OnResize(object sender, EventArgs e)
        {
        }

        private void OnParentChanged(object sender, EventArgs e)
        {
            if (this.Parent == null)
                return;

            this.edLicenseName.Focus();
        }

        private void onGoButtonClick(object sender, EventArgs e)
        {
            
            // Go does nothing unless the owner accepts the name and key; Method9 then receives
            // only the key.
            if (!this.owner.IsValidRegInfo(this.edLicenseKey.Text, this.edLicenseName.Text))
                return;

            this.owner.ThreadInfo.Method9(this.edLicenseKey.Text);
        }
        
        #region event handler
        private void onEnterSetActivationCode(object sender, EventArgs e)
        {
            lblActivationCodeHint.Visible = false;
        }

        private void onLeaveSetActivationCode(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty: the box is cleared and the hint, placed at
            // (23, 282) inside the box at (18, 278), shows again; any real text keeps the hint
            // hidden.
            if (string.IsNullOrEmpty(this.edSetActivationCode.Text.Trim()))
            {
                this.edSetActivationCode.Text = string.Empty;
                lblActivationCodeHint.Visible = true;
            }
            else
            {
                lblActivationCodeHint.Visible = false;
            }

        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout at 96 DPI: the name, key and hardware ID boxes share x = 102 and width
        /// 293, stacked at y = 101, 137 and 173; the code box spans x = 18 to 395 below them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManualActivationTab));
            this.edLicenseKey = new ObroVik.AddIns.AdxControls.TextBox();
            this.edLicenseName = new ObroVik.AddIns.AdxControls.TextBox();
            this.lblManualLicenseKey = new ObroVik.AddIns.AdxControls.Label();
            this.lblManualLicenseName = new ObroVik.AddIns.AdxControls.Label();
            this.lblManualActivationInfo = new ObroVik.AddIns.AdxControls.Label();
            this.lblManualActivationCaption = new ObroVik.AddIns.AdxControls.Label();
            this.label1 = new ObroVik.AddIns.AdxControls.Label();
            this.edHardwareID = new ObroVik.AddIns.AdxControls.TextBox();
            this.lblHardwareID = new ObroVik.AddIns.AdxControls.Label();
            this.lblGetActivationCode = new ObroVik.AddIns.AdxControls.Label();
            this.btnGo = new ObroVik.AddIns.AdxControls.Button();
            this.lblPasteActivationCodeInfo = new ObroVik.AddIns.AdxControls.Label();
            this.edSetActivationCode = new ObroVik.AddIns.AdxControls.TextBox();
            this.tableColumn1 = new ObroVik.AddIns.AdxControls.TableColumn();
            this.lblActivationCodeHint = new ObroVik.AddIns.AdxControls.Label();
            this.SuspendLayout();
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
            // lblManualLicenseKey
            // 
            this.lblManualLicenseKey.AutoSize = true;
            this.lblManualLicenseKey.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblManualLicenseKey.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.lblManualLicenseKey.Location = new System.Drawing.Point(18, 141);
            this.lblManualLicenseKey.Name = "lblManualLicenseKey";
            this.lblManualLicenseKey.Size = new System.Drawing.Size(64, 15);
            this.lblManualLicenseKey.TabIndex = 9;
            this.lblManualLicenseKey.Text = "License &Key:";
            // 
            // lblManualLicenseName
            // 
            this.lblManualLicenseName.AutoSize = true;
            this.lblManualLicenseName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblManualLicenseName.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.lblManualLicenseName.Location = new System.Drawing.Point(18, 105);
            this.lblManualLicenseName.Name = "lblManualLicenseName";
            this.lblManualLicenseName.Size = new System.Drawing.Size(77, 15);
            this.lblManualLicenseName.TabIndex = 8;
            this.lblManualLicenseName.Text = "License &Name:";
            // 
            // lblManualActivationInfo
            // 
            this.lblManualActivationInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblManualActivationInfo.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.lblManualActivationInfo.Location = new System.Drawing.Point(18, 60);
            this.lblManualActivationInfo.Name = "lblManualActivationInfo";
            this.lblManualActivationInfo.Size = new System.Drawing.Size(352, 38);
            this.lblManualActivationInfo.TabIndex = 7;
            this.lblManualActivationInfo.Text = "Please copy/paste your license information from the registration message:";
            // 
            // lblManualActivationCaption
            // 
            this.lblManualActivationCaption.AutoSize = true;
            this.lblManualActivationCaption.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblManualActivationCaption.LabelType = ObroVik.AddIns.AdxControls.LabelType.Title;
            this.lblManualActivationCaption.Location = new System.Drawing.Point(17, 19);
            this.lblManualActivationCaption.Name = "lblManualActivationCaption";
            this.lblManualActivationCaption.Size = new System.Drawing.Size(123, 21);
            this.lblManualActivationCaption.TabIndex = 6;
            this.lblManualActivationCaption.Text = "Manual activation";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.label1.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.label1.Location = new System.Drawing.Point(19, 177);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 15);
            this.label1.TabIndex = 12;
            this.label1.Text = "Hardware ID:";
            // 
            // edHardwareID
            // 
            this.edHardwareID.AllowOnlyNumbers = false;
            this.edHardwareID.AutoResetErrorMode = true;
            this.edHardwareID.ErrorMode = ObroVik.AddIns.AdxControls.TextBoxErrorMode.None;
            this.edHardwareID.Location = new System.Drawing.Point(102, 173);
            this.edHardwareID.MaxLength = 32767;
            this.edHardwareID.Multiline = false;
            this.edHardwareID.Name = "edHardwareID";
            this.edHardwareID.PasswordChar = '\0';
            this.edHardwareID.Placeholder = null;
            this.edHardwareID.ReadOnly = true;
            this.edHardwareID.ShowButtonsOnlyFocused = false;
            this.edHardwareID.Size = new System.Drawing.Size(293, 24);
            this.edHardwareID.TabIndex = 2;
            this.edHardwareID.UseDefaultStyle = true;
            // 
            // lblHardwareID
            // 
            this.lblHardwareID.AutoSize = true;
            this.lblHardwareID.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblHardwareID.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.lblHardwareID.Location = new System.Drawing.Point(18, 177);
            this.lblHardwareID.Name = "lblHardwareID";
            this.lblHardwareID.Size = new System.Drawing.Size(68, 15);
            this.lblHardwareID.TabIndex = 12;
            this.lblHardwareID.Text = "Hardware ID:";
            // 
            // lblGetActivationCode
            // 
            this.lblGetActivationCode.AutoSize = true;
            this.lblGetActivationCode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblGetActivationCode.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.lblGetActivationCode.Location = new System.Drawing.Point(18, 219);
            this.lblGetActivationCode.Name = "lblGetActivationCode";
            this.lblGetActivationCode.Size = new System.Drawing.Size(265, 15);
            this.lblGetActivationCode.TabIndex = 15;
            this.lblGetActivationCode.Text = "Click the \"Go\" button to get your Activation Code:";
            // 
            // btnGo
            // 
            this.btnGo.Badge = -1;
            this.btnGo.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.Default;
            this.btnGo.Image = null;
            this.btnGo.Location = new System.Drawing.Point(317, 215);
            this.btnGo.Name = "btnGo";
            this.btnGo.Size = new System.Drawing.Size(78, 24);
            this.btnGo.TabIndex = 3;
            this.btnGo.Text = "Go";
            this.btnGo.UseVisualStyleBackColor = true;
            this.btnGo.WithArrow = false;
            this.btnGo.Click += new System.EventHandler(this.onGoButtonClick);
            // 
            // lblPasteActivationCodeInfo
            // 
            this.lblPasteActivationCodeInfo.AutoSize = true;
            this.lblPasteActivationCodeInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblPasteActivationCodeInfo.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.lblPasteActivationCodeInfo.Location = new System.Drawing.Point(18, 255);
            this.lblPasteActivationCodeInfo.Name = "lblPasteActivationCodeInfo";
            this.lblPasteActivationCodeInfo.Size = new System.Drawing.Size(172, 15);
            this.lblPasteActivationCodeInfo.TabIndex = 18;
            this.lblPasteActivationCodeInfo.Text = "Paste your Activation Code here:";
            // 
            // edSetActivationCode
            // 
            this.edSetActivationCode.AllowOnlyNumbers = false;
            this.edSetActivationCode.AutoResetErrorMode = true;
            this.edSetActivationCode.ErrorMode = ObroVik.AddIns.AdxControls.TextBoxErrorMode.None;
            this.edSetActivationCode.Location = new System.Drawing.Point(18, 278);
            this.edSetActivationCode.MaxLength = 32767;
            this.edSetActivationCode.Multiline = true;
            this.edSetActivationCode.Name = "edSetActivationCode";
            this.edSetActivationCode.PasswordChar = '\0';
            this.edSetActivationCode.Placeholder = null;
            this.edSetActivationCode.ReadOnly = false;
            this.edSetActivationCode.ShowButtonsOnlyFocused = false;
            this.edSetActivationCode.Size = new System.Drawing.Size(377, 74);
            this.edSetActivationCode.TabIndex = 4;
            this.edSetActivationCode.UseDefaultStyle = true;
            this.edSetActivationCode.Enter += new System.EventHandler(this.onEnterSetActivationCode);
            this.edSetActivationCode.Leave += new System.EventHandler(this.onLeaveSetActivationCode);
            // 
            // tableColumn1
            // 
            this.tableColumn1.AllowHighlightText = true;
            this.tableColumn1.AllowSort = false;
            this.tableColumn1.Caption = "";
            this.tableColumn1.Checked = false;
            this.tableColumn1.ColumnType = ObroVik.AddIns.AdxControls.TableColumnType.None;
            this.tableColumn1.FieldName = "";
            this.tableColumn1.Fixed = false;
            this.tableColumn1.Items = ((System.Collections.Generic.List<object>)(resources.GetObject("tableColumn1.Items")));
            this.tableColumn1.MaxPopupItemsCount = 10;
            this.tableColumn1.MinimumWidth = 5;
            this.tableColumn1.NullValue = "";
            this.tableColumn1.ShowHeaderCheckBox = false;
            this.tableColumn1.SortOrder = System.Windows.Forms.SortOrder.None;
            this.tableColumn1.Visible = true;
            this.tableColumn1.Width = 75;
            // 
            // lblActivationCodeHint
            // 
            this.lblActivationCodeHint.AutoSize = true;
            this.lblActivationCodeHint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblActivationCodeHint.BackColor = System.Drawing.Color.Transparent;
            this.lblActivationCodeHint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblActivationCodeHint.LabelType = ObroVik.AddIns.AdxControls.LabelType.Description;
            this.lblActivationCodeHint.Location = new System.Drawing.Point(23, 282);
            this.lblActivationCodeHint.Name = "lblActivationCodeHint";
            this.lblActivationCodeHint.Size = new System.Drawing.Size(85, 15);
            this.lblActivationCodeHint.TabIndex = 21;
            this.lblActivationCodeHint.Text = "Activation Code";
            // 
            // ManualActivationTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblActivationCodeHint);
            this.Controls.Add(this.edSetActivationCode);
            this.Controls.Add(this.lblPasteActivationCodeInfo);
            this.Controls.Add(this.btnGo);
            this.Controls.Add(this.lblGetActivationCode);
            this.Controls.Add(this.edHardwareID);
            this.Controls.Add(this.lblHardwareID);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.edLicenseKey);
            this.Controls.Add(this.edLicenseName);
            this.Controls.Add(this.lblManualLicenseKey);
            this.Controls.Add(this.lblManualLicenseName);
            this.Controls.Add(this.lblManualActivationInfo);
            this.Controls.Add(this.lblManualActivationCaption);
            this.Name = "ManualActivationTab";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
