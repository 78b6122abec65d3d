/*
 * Runs a modal Windows Forms wizard that takes the user through license activation: a welcome
 * step, a choice of method, automatic or manual key entry, and a finish step. Each step is a
 * CustomTab. A Get*Tab method creates it on first use, and it is swapped into tabPanel through the
 * ActiveTab setter, which then calls UpdateButtons to set the caption and buttons. Next asks the
 * current tab to Validate before moving on. Reaching the finish step sets dlgResult to OK, and
 * FormClosed copies that into DialogResult. Shared values sit in internal fields so the tabs, each
 * built with a reference to this form, can reach them. IsValidRegInfo checks a key and name
 * through ThreadInfo and turns any nonzero result code into a localized warning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

// specific
using ObroVik.AddIns.Common;
using ObroVik.AddIns.AdxControls;

namespace ObroVik.AddIns.Templates.ActivationWizard
{
	[ComVisible(false)]
	public class ActivWizard : System.Windows.Forms.Form
	{

		/// <summary>
		/// Supplies the product icon, hardware id, product name and key check; the constructors
		/// allow null for the icon and hardware id.
		/// </summary>
		internal AdxThreadInfo ThreadInfo = null;

		internal CustomTab activeTab = null;

		/// <summary>
		/// Tab cache: each step is built once by its Get*Tab method and the same instance is shown
		/// again when the user goes Back or Next.
		/// </summary>
		private WelcomeTab welcomeTab = null;
		private ActivationMethodTab activationMethodTab = null;
		private AutomaticActivationTab automaticActivationTab = null;
		private ManualActivationTab manualActivationTab = null;
		private FinishTab finishTab = null;

		#region Designer variables

		private System.ComponentModel.IContainer components;

		private ObroVik.AddIns.AdxControls.Panel pnlImage;
		private ObroVik.AddIns.AdxControls.Panel bottomPanel;
		private ObroVik.AddIns.AdxControls.Panel tabPanel;
		private ObroVik.AddIns.AdxControls.Button btnBack;
		private ObroVik.AddIns.AdxControls.Button btnNext;
		private ObroVik.AddIns.AdxControls.Button btnCancel;
		private ObroVik.AddIns.AdxControls.LinkLabel linkLblHelp;
		private PictureBox imgActivation;

		#endregion

		/// <summary>
		/// Setting a different tab removes the old one from tabPanel, adds the new one (already
		/// docked Fill) and refreshes caption and buttons; setting the same tab again does nothing.
		/// </summary>
		internal CustomTab ActiveTab
		{
			get{ return this.activeTab; }
			set
			{
				if (this.activeTab != value)
				{
					if (this.activeTab != null)
						this.tabPanel.Controls.Remove(this.activeTab);

					this.activeTab = value;
					if (this.activeTab != null)
					{
						this.activeTab.Visible = false;
						this.tabPanel.Controls.Add(this.activeTab);
						this.activeTab.Visible = true;
					}

					this.UpdateButtons();
				}
			}
		}

		/// <summary>
		/// Chosen on the method step and read by Next to pick the automatic or manual tab; the
		/// default is automatic.
		/// </summary>
		internal bool IsAutomaticActivation = true;
		internal string HardwareID = String.Empty;
		internal string LKey = String.Empty;
		/// <summary>
		/// Maps product codes 10 to 37 to localized names for the wrong-product messages in
		/// IsValidRegInfo.
		/// </summary>
		internal Dictionary<int, string> ErrorProduct = new Dictionary<int, string>();

		/// <summary>
		/// Stays Cancel until an activation tab validates, so closing the form earlier by Cancel or
		/// the window close box yields Cancel.
		/// </summary>
		private DialogResult dlgResult = DialogResult.Cancel;
		internal string HostName = "Excel";

		#region C_tors

		/// <summary>
		/// Starts at the welcome step with Next focused, so pressing Enter advances.
		/// </summary>
		public ActivWizard(AdxThreadInfo info)
		{
			this.ThreadInfo = info;
			this.InitializeComponent();
			if (this.ThreadInfo != null && this.ThreadInfo.Properties != null && this.ThreadInfo.Properties.ProductIcon != null)
			{
				this.ShowIcon = true;
				this.Icon = this.ThreadInfo.Properties.ProductIcon;
			}
			else
			{
				this.ShowIcon = false;
			}
			this.applyLanguage();
			this.applyDPI();

			if (this.ThreadInfo != null)
			{
				this.HardwareID = this.ThreadInfo.Property10();
			}

			this.fillErrorProduct();

			this.ActiveTab = this.GetWelcomeTab();
			this.ActiveControl = this.btnNext;
		}

		/// <summary>
		/// Same setup as the other constructor, but when showStepEnterKey is true it opens straight
		/// on the automatic activation tab with the license key box focused, skipping the welcome
		/// and method steps.
		/// </summary>
		public ActivWizard(AdxThreadInfo info, bool showStepEnterKey)
		{
			this.ThreadInfo = info;
			this.InitializeComponent();
			if (this.ThreadInfo != null && this.ThreadInfo.Properties != null && this.ThreadInfo.Properties.ProductIcon != null)
			{
				this.ShowIcon = true;
				this.Icon = this.ThreadInfo.Properties.ProductIcon;
			}
			else
			{
				this.ShowIcon = false;
			}
			this.applyLanguage();
			this.applyDPI();

			if (this.ThreadInfo != null)
			{
				this.HardwareID = this.ThreadInfo.Property10();
			}

			this.fillErrorProduct();

			if (showStepEnterKey == true)
			{
				this.ActiveTab = this.GetAutomaticActivationTab();

				this.GetAutomaticActivationTab().ActiveControl = this.GetAutomaticActivationTab().edLicenseKey;
			}
			else
			{
				this.ActiveTab = this.GetWelcomeTab();
				this.ActiveControl = this.btnNext;
			}
		}
		#endregion

		/// <summary>
		/// Runs after InitializeComponent, so the localized texts replace the designer's English
		/// button captions.
		/// </summary>
		private void applyLanguage()
		{
			this.btnCancel.Text = Templates.Localization.activation.CancelButtonText;
			this.btnNext.Text = Templates.Localization.activation.NextButtonText;
			this.btnBack.Text = Templates.Localization.activation.BackButtonText;
		}

		/// <summary>
		/// Replaces the designer image with the DPI-specific one.
		/// </summary>
		private void applyDPI()
		{
			this.imgActivation.Image = DPIImages.ImageActivation;
		}

		/// <summary>
		/// Clearing first lets this run more than once, since Dictionary.Add throws on a duplicate
		/// key.
		/// </summary>
		private void fillErrorProduct()
		{
			this.ErrorProduct.Clear();
			this.ErrorProduct.Add(10, Templates.Localization.activation.productTemplatePhrases);
			this.ErrorProduct.Add(11, Templates.Localization.activation.productAutoBCC);
			this.ErrorProduct.Add(12, Templates.Localization.activation.productOutgoingEmailChecker);
			this.ErrorProduct.Add(13, Templates.Localization.activation.productSendersTimeZone);
			this.ErrorProduct.Add(14, Templates.Localization.activation.productSmartContacts);
			this.ErrorProduct.Add(15, Templates.Localization.activation.productSilentBCC);
			this.ErrorProduct.Add(16, Templates.Localization.activation.productLinkChecker);
			this.ErrorProduct.Add(17, Templates.Localization.activation.productAdvancedFindAndReplace);
			this.ErrorProduct.Add(18, Templates.Localization.activation.productCellCleaner);
			this.ErrorProduct.Add(19, Templates.Localization.activation.productCombineRowsWizard);
			this.ErrorProduct.Add(20, Templates.Localization.activation.productCommentsManager);
			this.ErrorProduct.Add(21, Templates.Localization.activation.productConsolidateWorksheetsWizard);
			this.ErrorProduct.Add(22, Templates.Localization.activation.productDuplicateRemover);
			this.ErrorProduct.Add(23, Templates.Localization.activation.productFillBlankCells);
			this.ErrorProduct.Add(24, Templates.Localization.activation.productFindBrokenLinks);
			this.ErrorProduct.Add(25, Templates.Localization.activation.productFuzzyDuplicateFinder);
			this.ErrorProduct.Add(26, Templates.Localization.activation.productMergeCellsWizard);
			this.ErrorProduct.Add(27, Templates.Localization.activation.productMergeTablesWizard);
			this.ErrorProduct.Add(28, Templates.Localization.activation.productQuickTools);
			this.ErrorProduct.Add(29, Templates.Localization.activation.productRandomGenerator);
			this.ErrorProduct.Add(30, Templates.Localization.activation.productRandomSorter);
			this.ErrorProduct.Add(31, Templates.Localization.activation.productSelectSpecialCells);
			this.ErrorProduct.Add(32, Templates.Localization.activation.productSplitNames);
			this.ErrorProduct.Add(33, Templates.Localization.activation.productSplitTableWizard);
			this.ErrorProduct.Add(34, Templates.Localization.activation.productWorkbookManager);
			this.ErrorProduct.Add(35, Templates.Localization.activation.productOutlookSuite);
			this.ErrorProduct.Add(36, Templates.Localization.activation.productUltimateSuite);
			this.ErrorProduct.Add(37, Templates.Localization.activation.productUltimateSuiteBusinessEdition);
		}

		#region Tabs

		internal WelcomeTab GetWelcomeTab()
		{
			if (welcomeTab == null)
			{
				welcomeTab = new WelcomeTab(this);
				welcomeTab.Dock = DockStyle.Fill;
			}

			return welcomeTab;
		}

		internal ActivationMethodTab GetActivationMethodTab()
		{
			if (activationMethodTab == null)
			{
				activationMethodTab = new ActivationMethodTab(this);
				activationMethodTab.Dock = DockStyle.Fill;
			}

			return activationMethodTab;
		}

		internal AutomaticActivationTab GetAutomaticActivationTab()
		{
			if (automaticActivationTab == null)
			{
				automaticActivationTab = new AutomaticActivationTab(this);
				automaticActivationTab.Dock = DockStyle.Fill;
			}

			return automaticActivationTab;
		}

		internal ManualActivationTab GetManualActivationTab()
		{
			if (manualActivationTab == null)
			{
				manualActivationTab = new ManualActivationTab(this);
				manualActivationTab.Dock = DockStyle.Fill;
			}

			return manualActivationTab;
		}

		internal FinishTab GetFinishTab()
		{
			if (finishTab == null)
			{
				finishTab = new FinishTab(this);
				finishTab.Dock = DockStyle.Fill;
			}

			return finishTab;
		}

		#endregion

		/// <summary>
		/// Sets the caption from the product name and a step label, and sets which buttons show.
		/// Automatic and manual entry share the StepInfo3 label, and the finish step passes an
		/// empty label. On the finish step Cancel is relabelled Finish and made the accept button,
		/// so it is the only way out.
		/// </summary>
		internal void UpdateButtons()
		{
			switch (this.activeTab.TabType)
			{
				case TabType.WelcomeTab:
					this.Text = String.Format(Templates.Localization.activation.CaptionWizard, this.ThreadInfo.GetProductName(), Templates.Localization.activation.StepInfo1);
					this.btnBack.Visible = false;
					this.btnNext.Visible = true;
					this.btnCancel.Text = Templates.Localization.activation.CancelButtonText;
					break;
				case TabType.ActivationMethodTab:
					this.Text = String.Format(Templates.Localization.activation.CaptionWizard, this.ThreadInfo.GetProductName(), Templates.Localization.activation.StepInfo2);
					this.btnBack.Visible = true;
					this.btnNext.Visible = true;
					this.btnCancel.Text = Templates.Localization.activation.CancelButtonText;
					break;
				case TabType.AutomaticActivationTab:
					this.Text = String.Format(Templates.Localization.activation.CaptionWizard, this.ThreadInfo.GetProductName(), Templates.Localization.activation.StepInfo3);
					this.btnBack.Visible = true;
					this.btnNext.Visible = true;
					this.btnCancel.Text = Templates.Localization.activation.CancelButtonText;
					break;
				case TabType.ManualActivationTab:
					this.Text = String.Format(Templates.Localization.activation.CaptionWizard, this.ThreadInfo.GetProductName(), Templates.Localization.activation.StepInfo3);
					this.btnBack.Visible = true;
					this.btnNext.Visible = true;
					this.btnCancel.Text = Templates.Localization.activation.CancelButtonText;
					break;
				case TabType.FinishTab:
					this.Text = String.Format(Templates.Localization.activation.CaptionWizard, this.ThreadInfo.GetProductName(), "");
					this.btnBack.Visible = false;
					this.btnNext.Visible = false;
					this.btnCancel.Text = Templates.Localization.activation.FinishButtonText;
					this.btnCancel.ButtonType = ButtonType.AcceptButton;
					break;
			}
		}

		#region Button events

		/// <summary>
		/// Back from either activation tab returns to the method tab. Welcome and finish have no
		/// case because Back is hidden there.
		/// </summary>
		private void onButtonBackClick(object sender, System.EventArgs e)
		{
			switch (this.activeTab.TabType)
			{
				case TabType.ActivationMethodTab:
					this.ActiveTab = this.GetWelcomeTab();
					break;
				case TabType.AutomaticActivationTab:
					this.ActiveTab = this.GetActivationMethodTab();
					break;
				case TabType.ManualActivationTab:
					this.ActiveTab = this.GetActivationMethodTab();
					break;
			}
		}

		/// <summary>
		/// Each step moves on only when the current tab's Validate returns true, so a failed check
		/// leaves the user on the same tab.
		/// </summary>
		private void onButtonNextClick(object sender, System.EventArgs e)
		{

			switch (this.activeTab.TabType)
			{
				case TabType.WelcomeTab:
					{
						if (this.ActiveTab.Validate())
						{
							this.ActiveTab = this.GetActivationMethodTab();
						}
						break;
					}
				case TabType.ActivationMethodTab:
					{
						if (this.ActiveTab.Validate())
						{
							// Focus goes to the license name field after the tab is added, because
							// the control must be on the form to take focus.
							if (this.IsAutomaticActivation)
							{
								this.ActiveTab = this.GetAutomaticActivationTab();
								this.GetAutomaticActivationTab().LicenseNameFocus();
							}
							else
							{
								this.ActiveTab = this.GetManualActivationTab();
								this.GetManualActivationTab().LicenseNameFocus();
							}
						}
						break;
					}
				case TabType.AutomaticActivationTab:
					{
						if (this.ActiveTab.Validate())
						{
							this.ActiveTab = this.GetFinishTab();
							// Only a validated activation step marks the result OK; FormClosed
							// later copies it into DialogResult.
							this.dlgResult = System.Windows.Forms.DialogResult.OK;
						}
						break;
					}
				case TabType.ManualActivationTab:
					{
						if (this.ActiveTab.Validate())
						{
							this.ActiveTab = this.GetFinishTab();
							this.dlgResult = System.Windows.Forms.DialogResult.OK;
						}
						break;
					}
				case TabType.FinishTab:
					{
						if (this.ActiveTab.Validate())
						{
							this.Close();
						}
						break;
					}
			}
		}

		/// <summary>
		/// Rejects a blank or whitespace-only key or name before ThreadInfo is consulted. Otherwise
		/// it returns true only when ThreadInfo.Method8 returns 0; any other value shows a warning
		/// and returns false.
		/// </summary>
		internal bool IsValidRegInfo(string key, string name)
		{
			if (key.Trim().Length == 0 || name.Trim().Length == 0)
			{
				Common.Messages.ShowWarningHTML(this.ThreadInfo != null ? this.ThreadInfo.Properties.ProductIcon : null, Templates.Localization.activation.msgNoKeyOrName, Templates.Localization.activation.IncorrectLicenseKeyMessageCaption, true);
				return false;
			}
			bool result = false;
			int intResult = this.ThreadInfo.Method8(key, name);
			if (intResult != 0)
			{
				result = false;
				// A nonzero result is read as decimal text: the first three digits choose the
				// message and the rest is a product code. For example, 10415 gives type "104" and
				// code 15, which ErrorProduct maps to productSilentBCC. The remainder must be
				// numeric, since Convert.ToInt32 throws on an empty string.
				string resultMessageType = intResult.ToString().Substring(0, 3);
				string resultCode = intResult.ToString().Remove(0, 3);
				int resultProductType = Convert.ToInt32(resultCode);

				string productName = "";
				string resultMessage = String.Empty;

				// A type with no case leaves resultMessage empty, and the warning is still shown.
				switch (resultMessageType)
				{
					#region Demo
					case "100":
						resultMessage = String.Format(Templates.Localization.activation.msg100, ThreadInfo.GenerateSupportMailForActivationWizard(key, name));
						break;
					#endregion
					#region Trial
					case "101":
						resultMessage = String.Format(Templates.Localization.activation.msg101, ThreadInfo.GenerateSupportMailForActivationWizard(key, name));
						break;
					#endregion
					#region TrialNumberExceed
					case "102":
						resultMessage = String.Format(Templates.Localization.activation.msg102, ThreadInfo.GenerateSupportMailForActivationWizard(key, name));
						break;
					#endregion
					#region TrialExpired
					case "103":
						// The expired cases (103 and 204) put the key itself in the message rather
						// than a support mail.
						resultMessage = String.Format(Templates.Localization.activation.msg103, key);
						break;
					#endregion
					#region WrongProductTrial
					case "104":
						// An unknown product code gives an empty product name, not an error.
						if (!this.ErrorProduct.TryGetValue(resultProductType, out productName))
						{
							productName = "";
						}

						resultMessage = String.Format(Templates.Localization.activation.msg104, productName, ThreadInfo.GenerateSupportMailForActivationWizard(key, name), ThreadInfo.Properties.ProductNameShort);
						break;
					#endregion
					#region Version
					case "200":
						resultMessage = String.Format(Templates.Localization.activation.msg200, ThreadInfo.GenerateSupportMailForActivationWizard(key, name));
						break;
					#endregion
					#region Release
					case "201":
						resultMessage = String.Format(Templates.Localization.activation.msg201, ThreadInfo.GenerateSupportMailForActivationWizard(key, name));
						break;
					#endregion
					#region ReleaseExceedMaintenance
					case "202":
						resultMessage = String.Format(Templates.Localization.activation.msg202, ThreadInfo.GenerateSupportMailForActivationWizard(key, name));
						break;
					#endregion
					#region WrongProduct
					case "203":
						if (!this.ErrorProduct.TryGetValue(resultProductType, out productName))
						{
							productName = "";
						}

						resultMessage = String.Format(Templates.Localization.activation.msg203, productName, ThreadInfo.GenerateSupportMailForActivationWizard(key, name));
						break;
					#endregion
					#region Expired
					case "204":
						resultMessage = String.Format(Templates.Localization.activation.msg204, key);
						break;
					#endregion
					#region WrongProductMaintenance
					case "205":
						// For type 205 the code after the type is also read as two two-digit
						// numbers. For example, 2051920 gives resultCode "1920", then 19 and 20.
						int xVersionOld = Convert.ToInt32(resultCode.Substring(0, 2));
						int xVersionNew = Convert.ToInt32(resultCode.Substring(2, 2));

						string productNameOld = "";
						string productNameNew = "";

						if (!this.ErrorProduct.TryGetValue(resultProductType, out productNameOld))
						{
							productNameOld = "";
						}
						if (!this.ErrorProduct.TryGetValue(resultProductType, out productNameNew))
						{
							productNameNew = "";
						}

						resultMessage = String.Format(Templates.Localization.activation.msg205, productNameOld, productNameNew, ThreadInfo.GenerateSupportMailForActivationWizard(key, name));
						break;
					#endregion
				}

				Common.Messages.ShowWarningHTML(this.ThreadInfo != null ? this.ThreadInfo.Properties.ProductIcon : null, resultMessage, Templates.Localization.activation.IncorrectLicenseKeyMessageCaption, true);

			}
			else
			{
				result = true;
			}

			return result;

		}

		/// <summary>
		/// Closing without reaching the finish step keeps dlgResult at Cancel. On the finish step
		/// this same button, relabelled Finish, closes the form and FormClosed reports OK.
		/// </summary>
		private void onButtonCancelClick(object sender, System.EventArgs e)
		{

			this.Close();
		}

		private void onLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the localized help target through the shell.
			Process.Start(Templates.Localization.activation.LinkHelp);
		}

		private void onPaintBottomPanel(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Draws a 1-pixel light grey line along the top edge of the bottom panel, inset 5 and
			// 6 DPI-scaled pixels from its left and right ends.
			e.Graphics.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromArgb(0xdd, 0xdd, 0xdd), 1), new System.Drawing.Point(Common.DPIUtils.GetSizeFromDpiInt(5), 0), new System.Drawing.Point(this.bottomPanel.Width - Common.DPIUtils.GetSizeFromDpiInt(6), 0));
		}

		#endregion

		private void ActivWizard_FormClosed(object sender, FormClosedEventArgs e)
		{
			// btnCancel carries DialogResult.Cancel from the designer, so this handler sets the
			// final result from dlgResult after the form has closed.
			this.DialogResult = this.dlgResult;
		}

		private void ActivWizard_FormClosing(object sender, FormClosingEventArgs e)
		{

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		#region Windows Forms Designer generated code

		/// <summary>
		/// Controls are added as tabPanel, bottomPanel, pnlImage, and WinForms docks them in
		/// reverse order. pnlImage takes the left 200 of the 613-pixel width, bottomPanel takes the
		/// bottom 50 of the remaining 413 by 426, and tabPanel fills the 413 by 376 left over.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlImage = new AdxControls.Panel();
			this.imgActivation = new System.Windows.Forms.PictureBox();
			this.bottomPanel = new AdxControls.Panel();
			this.linkLblHelp = new AdxControls.LinkLabel();
			this.btnBack = new AdxControls.Button();
			this.btnNext = new AdxControls.Button();
			this.btnCancel = new AdxControls.Button();
			this.tabPanel = new AdxControls.Panel();
			this.pnlImage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgActivation)).BeginInit();
			this.bottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlImage
			// 
			this.pnlImage.BackColor = System.Drawing.Color.Transparent;
			this.pnlImage.Controls.Add(this.imgActivation);
			this.pnlImage.Cursor = System.Windows.Forms.Cursors.Default;
			this.pnlImage.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlImage.Location = new System.Drawing.Point(0, 0);
			this.pnlImage.Name = "pnlImage";
			this.pnlImage.PanelType = AdxControls.PanelType.Default;
			this.pnlImage.Size = new System.Drawing.Size(200, 426);
			this.pnlImage.TabIndex = 0;
			this.pnlImage.Text = null;
			// 
			// imgActivation
			// 
			this.imgActivation.BackgroundImageLayout = ImageLayout.Stretch;
			this.imgActivation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.imgActivation.Image = Images.image_activate_96;
			this.imgActivation.Location = new System.Drawing.Point(0, 0);
			this.imgActivation.Name = "imgActivation";
			this.imgActivation.Size = new System.Drawing.Size(200, 426);
			this.imgActivation.TabIndex = 0;
			this.imgActivation.TabStop = false;
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.linkLblHelp);
			this.bottomPanel.Controls.Add(this.btnBack);
			this.bottomPanel.Controls.Add(this.btnNext);
			this.bottomPanel.Controls.Add(this.btnCancel);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Location = new System.Drawing.Point(200, 376);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.PanelType = AdxControls.PanelType.Default;
			this.bottomPanel.Size = new System.Drawing.Size(413, 50);
			this.bottomPanel.TabIndex = 1;
			this.bottomPanel.Text = null;
			this.bottomPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.onPaintBottomPanel);
			// 
			// linkLblHelp
			// 
			this.linkLblHelp.AutoSize = true;
			this.linkLblHelp.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
			this.linkLblHelp.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.linkLblHelp.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
			this.linkLblHelp.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLblHelp.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(153)))));
			this.linkLblHelp.Location = new System.Drawing.Point(18, 18);
			this.linkLblHelp.Name = "linkLblHelp";
			this.linkLblHelp.Size = new System.Drawing.Size(32, 15);
			this.linkLblHelp.TabIndex = 0;
			this.linkLblHelp.TabStop = true;
			this.linkLblHelp.Text = "Help";
			this.linkLblHelp.UseDefaultStyle = true;
			this.linkLblHelp.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(153)))));
			this.linkLblHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.onLinkClicked);
			// 
			// btnBack
			// 
			this.btnBack.Badge = -1;
			this.btnBack.ButtonType = AdxControls.ButtonType.Default;
			this.btnBack.Image = null;
			this.btnBack.Location = new System.Drawing.Point(149, 15);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(78, 24);
			this.btnBack.TabIndex = 1;
			this.btnBack.Text = "< Back";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.WithArrow = false;
			this.btnBack.Click += new System.EventHandler(this.onButtonBackClick);
			// 
			// btnNext
			// 
			this.btnNext.Badge = -1;
			this.btnNext.ButtonType = AdxControls.ButtonType.AcceptButton;
			this.btnNext.Image = null;
			this.btnNext.Location = new System.Drawing.Point(233, 15);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(78, 24);
			this.btnNext.TabIndex = 2;
			this.btnNext.Text = "Next >";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.WithArrow = false;
			this.btnNext.Click += new System.EventHandler(this.onButtonNextClick);
			// 
			// btnCancel
			// 
			this.btnCancel.Badge = -1;
			this.btnCancel.ButtonType = AdxControls.ButtonType.Default;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Image = null;
			this.btnCancel.Location = new System.Drawing.Point(317, 15);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(78, 24);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.WithArrow = false;
			this.btnCancel.Click += new System.EventHandler(this.onButtonCancelClick);
			// 
			// tabPanel
			// 
			this.tabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPanel.Location = new System.Drawing.Point(200, 0);
			this.tabPanel.Name = "tabPanel";
			this.tabPanel.PanelType = AdxControls.PanelType.Default;
			this.tabPanel.Size = new System.Drawing.Size(413, 376);
			this.tabPanel.TabIndex = 0;
			this.tabPanel.Text = null;
			// 
			// ActivWizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(613, 426);
			this.Controls.Add(this.tabPanel);
			this.Controls.Add(this.bottomPanel);
			this.Controls.Add(this.pnlImage);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ActivWizard";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ActivWizard";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ActivWizard_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ActivWizard_FormClosed);
			this.pnlImage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.imgActivation)).EndInit();
			this.bottomPanel.ResumeLayout(false);
			this.bottomPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
