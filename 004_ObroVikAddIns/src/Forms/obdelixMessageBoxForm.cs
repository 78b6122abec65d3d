/*
 * Shows a modal replacement for the standard message box. The static Show builds a form and picks
 * one of three overlapping text controls: a plain label, a link label or an HTML browser. It grows
 * the form to fit the text and the optional check box, sets the icon image and lays out localized
 * buttons for the requested MessageBoxButtons value. After the dialog closes, it writes the check
 * box state back through a ref parameter. In HTML mode the sizing ends later, in
 * onDocumentCompleted, once the browser has loaded the markup that fillHeadersHTML builds.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using ObroVik.AddIns.Styles;
using Localization = ObroVik.AddIns.Templates.Localization;
using ObroVik.AddIns.AdxControls;
using ObroVik.AddIns.Common;
using System.ComponentModel;
using Microsoft.Win32;
using ObroVik.AddIns;
using ObroVik.AddIns.Windows.Hooks;

namespace ObroVik.AddIns.Forms
{
	[ComVisible(false)]
	public class obdelixMessageBoxForm : System.Windows.Forms.Form
    {
		private System.Windows.Forms.PictureBox pictureBoxImage;
		private System.ComponentModel.IContainer components = null;

		#region VisualStudio Forms Designer code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Owned components are released only on an explicit Dispose(true), not during
			// finalization.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// labelText, labelTextLink and webBrowser share the same 328x30 slot at (66,25), and Show
		/// decides which of them is visible. The buttons are anchored bottom-right, and Show
		/// repositions them leftward from buttonCancel.
		/// </summary>
		private void InitializeComponent() {
			this.pictureBoxImage = new System.Windows.Forms.PictureBox();
			this.labelText = new ObroVik.AddIns.AdxControls.Label();
			this.panelTop = new ObroVik.AddIns.AdxControls.Panel();
			this.webBrowser = new System.Windows.Forms.WebBrowser();
			this.labelTextLink = new ObroVik.AddIns.AdxControls.LinkLabel();
			this.panelBottom = new ObroVik.AddIns.AdxControls.Panel();
			this.lineTop = new ObroVik.AddIns.AdxControls.LineSeparator();
			this.checkEditDontShow = new ObroVik.AddIns.AdxControls.CheckBox();
			this.buttonCancel = new ObroVik.AddIns.AdxControls.Button();
			this.buttonYes = new ObroVik.AddIns.AdxControls.Button();
			this.buttonNo = new ObroVik.AddIns.AdxControls.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
			this.panelTop.SuspendLayout();
			this.panelBottom.SuspendLayout();
			this.SuspendLayout();
			// pictureBoxImage
			this.pictureBoxImage.Location = new System.Drawing.Point(17, 23);
			this.pictureBoxImage.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBoxImage.Name = "pictureBoxImage";
			this.pictureBoxImage.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxImage.TabIndex = 0;
			this.pictureBoxImage.TabStop = false;
			// labelText
			this.labelText.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.labelText.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
			this.labelText.Location = new System.Drawing.Point(66, 25);
			this.labelText.Margin = new System.Windows.Forms.Padding(9, 0, 3, 0);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(328, 30);
			this.labelText.TabIndex = 1;
			this.labelText.Text = "Please note that you will not be able to undo the changes. \r\nWould you like to c" +
    "reate a backup copy of the worksheet?";
			// panelTop
			this.panelTop.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
			this.panelTop.Controls.Add(this.webBrowser);
			this.panelTop.Controls.Add(this.labelTextLink);
			this.panelTop.Controls.Add(this.labelText);
			this.panelTop.Controls.Add(this.pictureBoxImage);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Margin = new System.Windows.Forms.Padding(0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Padding = new System.Windows.Forms.Padding(25, 25, 25, 0);
			this.panelTop.PanelType = ObroVik.AddIns.AdxControls.PanelType.Gray;
			this.panelTop.Size = new System.Drawing.Size(412, 85);
			this.panelTop.TabIndex = 1;
			this.panelTop.Text = null;
			// webBrowser
			this.webBrowser.AllowNavigation = false;
			this.webBrowser.AllowWebBrowserDrop = false;
			this.webBrowser.IsWebBrowserContextMenuEnabled = false;
			this.webBrowser.Location = new System.Drawing.Point(66, 25);
			this.webBrowser.Margin = new System.Windows.Forms.Padding(9, 0, 3, 0);
			this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.ScrollBarsEnabled = false;
			this.webBrowser.Size = new System.Drawing.Size(328, 30);
			this.webBrowser.TabIndex = 2;
			this.webBrowser.WebBrowserShortcutsEnabled = false;
			// labelTextLink
			this.labelTextLink.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelTextLink.DisabledLinkColor = System.Drawing.Color.FromArgb(109, 109, 109);
			this.labelTextLink.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.labelTextLink.ForeColor = System.Drawing.Color.FromArgb(33, 33, 33);
			this.labelTextLink.LinkColor = System.Drawing.Color.FromArgb(33, 33, 33);
			this.labelTextLink.Location = new System.Drawing.Point(66, 25);
			this.labelTextLink.Margin = new System.Windows.Forms.Padding(9, 0, 3, 0);
			this.labelTextLink.Name = "labelTextLink";
			this.labelTextLink.Size = new System.Drawing.Size(328, 30);
			this.labelTextLink.TabIndex = 1;
			this.labelTextLink.TabStop = true;
			this.labelTextLink.Text = "Please note that you will not be able to undo the changes. ";
			this.labelTextLink.UseDefaultStyle = true;
			this.labelTextLink.Visible = false;
			this.labelTextLink.VisitedLinkColor = System.Drawing.Color.FromArgb(33, 33, 33);
			// panelBottom
			this.panelBottom.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
			this.panelBottom.Controls.Add(this.lineTop);
			this.panelBottom.Controls.Add(this.checkEditDontShow);
			this.panelBottom.Controls.Add(this.buttonCancel);
			this.panelBottom.Controls.Add(this.buttonYes);
			this.panelBottom.Controls.Add(this.buttonNo);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 85);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.PanelType = ObroVik.AddIns.AdxControls.PanelType.Gray;
			this.panelBottom.Size = new System.Drawing.Size(412, 51);
			this.panelBottom.TabIndex = 2;
			this.panelBottom.Text = null;
			// lineTop
			this.lineTop.Location = new System.Drawing.Point(6, 1);
			this.lineTop.Name = "lineTop";
			this.lineTop.Size = new System.Drawing.Size(400, 1);
			this.lineTop.TabIndex = 13;
			this.lineTop.TabStop = false;
			this.lineTop.UseDefaultStyle = true;
			// checkEditDontShow
			this.checkEditDontShow.AutoSize = true;
			this.checkEditDontShow.Location = new System.Drawing.Point(16, 16);
			this.checkEditDontShow.Name = "checkEditDontShow";
			this.checkEditDontShow.Size = new System.Drawing.Size(191, 19);
			this.checkEditDontShow.TabIndex = 0;
			this.checkEditDontShow.Text = "Do not show this message again\u200B";
			this.checkEditDontShow.UseDefaultStyle = true;
			this.checkEditDontShow.Visible = false;
			// buttonCancel
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.Badge = -1;
			this.buttonCancel.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.Default;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Image = null;
			this.buttonCancel.Location = new System.Drawing.Point(316, 14);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(78, 24);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.WithArrow = false;
			// buttonYes
			this.buttonYes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonYes.Badge = -1;
			this.buttonYes.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.AcceptButton;
			this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonYes.Image = null;
			this.buttonYes.Location = new System.Drawing.Point(232, 14);
			this.buttonYes.Name = "buttonYes";
			this.buttonYes.Size = new System.Drawing.Size(78, 24);
			this.buttonYes.TabIndex = 2;
			this.buttonYes.Text = "OK";
			this.buttonYes.WithArrow = false;
			// buttonNo
			this.buttonNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNo.Badge = -1;
			this.buttonNo.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.Default;
			this.buttonNo.Image = null;
			this.buttonNo.Location = new System.Drawing.Point(248, 14);
			this.buttonNo.Name = "buttonNo";
			this.buttonNo.Size = new System.Drawing.Size(78, 24);
			this.buttonNo.TabIndex = 1;
			this.buttonNo.Text = "button1";
			this.buttonNo.Visible = false;
			this.buttonNo.WithArrow = false;
			// obdelixMessageBoxForm
			this.AcceptButton = this.buttonYes;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(412, 136);
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.panelBottom);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "obdelixMessageBoxForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "obdelixMessageBoxForm";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
			this.panelTop.ResumeLayout(false);
			this.panelBottom.ResumeLayout(false);
			this.panelBottom.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		#region Data

		/// <summary>
		/// Copied from Show's closeDialogWhenClickLink argument; onHyperlinkClick reads it to close
		/// the form when the link is followed.
		/// </summary>
		private bool internalCloseDialogWhenClickLink = false;
		private ObroVik.AddIns.AdxControls.Label labelText;
		private ObroVik.AddIns.AdxControls.Panel panelTop;
		private ObroVik.AddIns.AdxControls.Panel panelBottom;
		private ObroVik.AddIns.AdxControls.Button buttonCancel;
		private ObroVik.AddIns.AdxControls.Button buttonYes;
		private ObroVik.AddIns.AdxControls.CheckBox checkEditDontShow;
		private ObroVik.AddIns.AdxControls.Button buttonNo;
		private LineSeparator lineTop;
		private ObroVik.AddIns.AdxControls.LinkLabel labelTextLink;
		private WebBrowser webBrowser;

		#endregion

		#region Show message

		public obdelixMessageBoxForm() {
			// Required for Windows Form Designer support
			InitializeComponent();
			// Only the link label's click is wired here; Show attaches the browser's
			// DocumentCompleted handler, and only in HTML mode.
			this.labelTextLink.LinkClicked += new LinkLabelLinkClickedEventHandler(onHyperlinkClick);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Keeps the separator inset equally on both sides, e.g. a 412 panel with X=6 gives a
			// width of 400.
			this.lineTop.Width = this.panelBottom.Width - this.lineTop.Location.X * 2;
		}

		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			// Forces a repaint of the form and all its children once it is visible.
			this.Invalidate(true);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton,
			string checkCaption, ref bool checkValue, bool showLink = false, bool closeDialogWhenClickLink = false, bool applyHTML = false) {
			// Forwards with a null form icon.
			return obdelixMessageBoxForm.Show(owner, null, text, caption, buttons, icon, defaultButton, checkCaption, ref checkValue, showLink, closeDialogWhenClickLink, applyHTML);
		}

		/// <summary>
		/// checkValue works both ways: it seeds the check box and receives the box's Checked state
		/// after the dialog closes, even when no check caption was given.
		/// </summary>
		public static DialogResult Show(IWin32Window owner, Icon formIcon, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton,
				string checkCaption, ref bool checkValue, bool showLink = false, bool closeDialogWhenClickLink = false, bool applyHTML = false) {
			using (obdelixMessageBoxForm frm = new obdelixMessageBoxForm()) {
				if (formIcon != null) {
					frm.ShowIcon = true;
					frm.Icon = formIcon;
				}
				else {
					frm.ShowIcon = true;
				}
				frm.internalCloseDialogWhenClickLink = closeDialogWhenClickLink;
				frm.Text = caption;
				
				// Gap between neighbouring buttons, taken from the designer layout: 316 - (232 +
				// 78) = 6. It is reused below for every button placement.
				int deltaWidthButtons = frm.buttonCancel.Left - frm.buttonYes.Right;
				// In HTML mode the final size is applied by onDocumentCompleted after the document
				// loads, not here.
				frm.webBrowser.Visible = applyHTML;
				int newWidthForm = frm.Size.Width;
				int newHeigthForm = frm.Size.Height;
				if (!applyHTML) {
					frm.labelText.Visible = !showLink;
					frm.labelTextLink.Visible = showLink;
					if (!showLink) {
						// The designer size is captured before the text is set, so that growth can
						// be measured against it.
						Size labelSize = frm.labelText.Size;
						frm.labelText.Text = text;
						Size prefSize = frm.labelText.GetPreferredSize(Size.Empty);
						// Plain text needs its preferred width plus the label's left offset plus
						// a DPI-scaled 36 margin; it only widens the form, never narrows it.
						int addW = frm.labelText.Left + DPIUtils.GetSizeFromDpiInt(36);
						newWidthForm = Math.Max(newWidthForm, prefSize.Width + addW);
						// Height grows only by the excess, e.g. a preferred 45 against a designer
						// 30 adds 15.
						if (prefSize.Height > labelSize.Height) {
							newHeigthForm = newHeigthForm + prefSize.Height - labelSize.Height;
						}
						// The label takes the larger of the new form width and its old width, and
						// the larger of the two heights.
						frm.labelText.Size = new Size(newWidthForm > labelSize.Width ? newWidthForm : labelSize.Width, prefSize.Height > labelSize.Height ? prefSize.Height : labelSize.Height);
					}
					else {
						// The link label grows the form by the excess of its preferred size in
						// each dimension, e.g. a preferred width of 400 against 328 widens the
						// form by 72.
						Size labelSize = frm.labelTextLink.Size;
						frm.labelTextLink.Text = text;
						Size prefSize = frm.labelTextLink.GetPreferredSize(Size.Empty);
						if (prefSize.Width > labelSize.Width) {
							newWidthForm = newWidthForm + prefSize.Width - labelSize.Width;
						}
						if (prefSize.Height > labelSize.Height) {
							newHeigthForm = newHeigthForm + prefSize.Height - labelSize.Height;
						}
						frm.labelTextLink.Size = new Size(prefSize.Width > labelSize.Width ? prefSize.Width : labelSize.Width, prefSize.Height > labelSize.Height ? prefSize.Height : labelSize.Height);
					}
				}
				else {
					// Subscribed before fillHeadersHTML sets DocumentText, so the load of that
					// document reaches onDocumentCompleted.
					frm.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(frm.onDocumentCompleted);
					frm.labelText.Visible = false;
					frm.labelTextLink.Visible = false;
					Size webBrowserSize = frm.webBrowser.Size;
					frm.fillHeadersHTML(text, frm.BackColor);
				}
				if (!string.IsNullOrEmpty(checkCaption)) {
					frm.checkEditDontShow.Text = checkCaption;
					// The form must fit the check box, one gap and the right margin measured from
					// buttonCancel, plus the button row.
					int adW = frm.checkEditDontShow.Right + deltaWidthButtons + (frm.Width - frm.buttonCancel.Right);
					if (buttons == MessageBoxButtons.YesNoCancel) {
						// YesNoCancel needs three buttons and two gaps; every other value is sized
						// for two buttons and one gap, e.g. 78*2+6 = 162.
						adW = adW + (frm.buttonCancel.Width * 3) + (deltaWidthButtons * 2);
					}
					else {
						adW = adW + (frm.buttonCancel.Width * 2) + deltaWidthButtons;
					}
					if (newWidthForm < adW) {
						newWidthForm = adW;
					}
				}
				// Setting Size also triggers OnSizeChanged, which recomputes the separator width.
				frm.Size = new Size(newWidthForm, newHeigthForm);
				frm.lineTop.Width = frm.panelBottom.Width - frm.lineTop.Left * 2;
				// Hand, Question, Exclamation and Asterisk share values with Error/Stop, Warning
				// and Information, so those names map here too. Any other value hides the image
				// and moves the text control left to the image's X (17).
				switch (icon) {
					case MessageBoxIcon.Hand:
						frm.pictureBoxImage.Image = DPIImages.Error;
						break;
					case MessageBoxIcon.Question:
						frm.pictureBoxImage.Image = DPIImages.Question;
						break;
					case MessageBoxIcon.Exclamation:
						frm.pictureBoxImage.Image = DPIImages.Warning;
						break;
					case MessageBoxIcon.Asterisk:
						frm.pictureBoxImage.Image = DPIImages.Informer;
						break;
					default:
						frm.pictureBoxImage.Visible = false;
						if (!showLink) {
							frm.labelText.Location = new Point(frm.pictureBoxImage.Location.X, frm.labelText.Location.Y);
						}
						else {
							frm.labelTextLink.Location = new Point(frm.pictureBoxImage.Location.X, frm.labelTextLink.Location.Y);
						}
						break;
				}
			    // All buttons start hidden, and each branch shows only the ones it uses. The
			    // rightmost visible button takes buttonCancel's slot, and the others step left by
			    // width plus gap.
			    frm.buttonYes.Visible = false;
				frm.buttonNo.Visible = false;
				frm.buttonCancel.Visible = false;
				if (buttons == MessageBoxButtons.YesNoCancel) {
					frm.buttonYes.DialogResult = DialogResult.Yes;
					frm.buttonYes.Text = Localization.ui.buttonYes;
					frm.buttonYes.TabIndex = 1;
					frm.buttonNo.DialogResult = DialogResult.No;
					frm.buttonNo.Text = Localization.ui.buttonNo;
					frm.buttonNo.TabIndex = 2;
					frm.buttonCancel.DialogResult = DialogResult.Cancel;
					frm.buttonCancel.Text = Localization.ui.buttonCancel;
					frm.buttonCancel.TabIndex = 3;
					frm.CancelButton = frm.buttonCancel;
					// Enter triggers the AcceptButton chosen here; any other value keeps
					// buttonYes, as set in the designer.
					switch (defaultButton) {
						case MessageBoxDefaultButton.Button1:
							frm.AcceptButton = frm.buttonYes;
							break;
						case MessageBoxDefaultButton.Button2:
							frm.AcceptButton = frm.buttonNo;
							break;
						case MessageBoxDefaultButton.Button3:
							frm.AcceptButton = frm.buttonCancel;
							break;
					}
					// With designer values, No lands at 316-6-78 = 232 and Yes at 232-6-78 = 148.
					frm.buttonNo.Location = new Point(frm.buttonCancel.Left - deltaWidthButtons - frm.buttonNo.Width, frm.buttonNo.Top);
					frm.buttonYes.Location = new Point(frm.buttonNo.Left - deltaWidthButtons - frm.buttonYes.Width, frm.buttonYes.Top);
					frm.buttonNo.Visible = true;
			        frm.buttonYes.Visible = true;
			        frm.buttonCancel.Visible = true;
				}
				else if (buttons == MessageBoxButtons.YesNo) {
					frm.buttonYes.DialogResult = DialogResult.Yes;
					frm.buttonYes.Text = Localization.ui.buttonYes;
					frm.buttonYes.TabIndex = 1;
					frm.buttonNo.DialogResult = DialogResult.No;
					frm.buttonNo.Text = Localization.ui.buttonNo;
					frm.buttonNo.TabIndex = 2;
					frm.AcceptButton = frm.buttonYes;
					frm.CancelButton = frm.buttonNo;
					// No takes Cancel's right-most slot, and Yes sits one gap to its left.
					frm.buttonNo.Location = new Point(frm.buttonCancel.Left, frm.buttonNo.Top);
					frm.buttonYes.Location = new Point(frm.buttonNo.Left - deltaWidthButtons - frm.buttonYes.Width, frm.buttonYes.Top);
					frm.buttonNo.Visible = true;
					frm.buttonYes.Visible = true;
				}
				else if (buttons == MessageBoxButtons.OKCancel) {
					frm.buttonYes.DialogResult = DialogResult.OK;
					frm.buttonYes.Text = Localization.ui.buttonOK;
					frm.buttonYes.TabIndex = 1;
					frm.buttonCancel.DialogResult = DialogResult.Cancel;
					frm.buttonCancel.Text = Localization.ui.buttonCancel;
					frm.buttonCancel.TabIndex = 2;
					frm.AcceptButton = frm.buttonYes;
					frm.CancelButton = frm.buttonCancel;
					// buttonCancel stays at its designer slot, and OK is placed one gap to its
					// left.
					frm.buttonYes.Location = new Point(frm.buttonCancel.Location.X - deltaWidthButtons - frm.buttonYes.Width, frm.buttonYes.Top);
					frm.buttonYes.Visible = true;
			        frm.buttonCancel.Visible = true;
				} else if (buttons == MessageBoxButtons.OK) {
					frm.buttonYes.DialogResult = DialogResult.OK;
					frm.buttonYes.Text = Localization.ui.buttonOK;
					frm.buttonYes.TabIndex = 1;
					frm.AcceptButton = frm.buttonYes;
					// With a single button, both Enter and the cancel action map to OK.
					frm.CancelButton = frm.buttonYes;
					frm.buttonYes.Location = new Point(frm.buttonCancel.Left, frm.buttonYes.Top);
					frm.buttonYes.Visible = true;
				}
				if (!string.IsNullOrEmpty(checkCaption)) {
					// The check box gets TabIndex 0, and SelectNextControl moves focus forward
					// from it to the next tab stop.
					frm.checkEditDontShow.TabIndex = 0;
					frm.checkEditDontShow.Checked = checkValue;
					frm.checkEditDontShow.Text = checkCaption;
					frm.checkEditDontShow.Visible = true;
					frm.SelectNextControl(frm.checkEditDontShow, true, true, false, true);
				}
				// Blocks until the dialog closes. The check box is read before the using block
				// disposes the form.
				DialogResult result = frm.ShowDialog(owner);
				checkValue = frm.checkEditDontShow.Checked;
				return result;
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// The whole label text serves as the link target and is started as a process. When closing
		/// is requested, the form closes before the target is started.
		/// </summary>
		private void onHyperlinkClick(object sender, LinkLabelLinkClickedEventArgs e) {
			labelTextLink.LinkVisited = true;
			if (internalCloseDialogWhenClickLink) {
				this.Close();
			}
			System.Diagnostics.Process.Start(labelTextLink.Text);
		}

		/// <summary>
		/// Builds the page from the localized style template by replacing {%0%} to {%6%} with the
		/// link colors, the label color, the link font's family and point size, and backColor; the
		/// caller's text is appended after it. Any exception is ignored and leaves DocumentText
		/// unset.
		/// </summary>
		private void fillHeadersHTML(string text, Color backColor) {
			try {
				System.Text.StringBuilder resultStr = new System.Text.StringBuilder();
				string styleMain = Localization.html.styles.Replace("{%0%}", (HexConverter(StyleSet.Instance.LinkLabel.GetForeColor(ControlState.Normal))))
					.Replace("{%1%}", (HexConverter(StyleSet.Instance.LinkLabel.GetForeColor(ControlState.Normal))))
					.Replace("{%2%}", (HexConverter(StyleSet.Instance.LinkLabel.GetForeColor(ControlState.Normal))))
					.Replace("{%3%}", (HexConverter(StyleSet.Instance.Label.GetForeColor(ControlState.Normal))))
					.Replace("{%4%}", StyleSet.Instance.LinkLabel.GetFont(ControlState.Normal).FontFamily.Name)
					.Replace("{%5%}", StyleSet.Instance.LinkLabel.GetFont(ControlState.Normal).SizeInPoints.ToString())
					.Replace("{%6%}", (HexConverter(backColor)));
				resultStr.AppendLine(styleMain);
				resultStr.AppendLine(text);
				this.webBrowser.DocumentText = resultStr.ToString();
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// Runs the document's "Unselect" command on click and mouse move, clearing any text
		/// selection.
		/// </summary>
		private void Document_Uselect(object sender, HtmlElementEventArgs e) {
			this.webBrowser.Document.ExecCommand("Unselect", true, null);
		}

		/// <summary>
		/// Hooks the click and unselect handlers, then sizes the browser to the body's scroll
		/// rectangle. The form grows only by the increase, e.g. a 328x30 browser with a 360x48 body
		/// widens the form by 32 and heightens it by 18.
		/// </summary>
		private void onDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
			this.webBrowser.Document.Click += new HtmlElementEventHandler(onDocumentClick);
			this.webBrowser.Document.Click += new HtmlElementEventHandler(Document_Uselect);
			this.webBrowser.Document.MouseMove += new HtmlElementEventHandler(Document_Uselect);
			int newWidthForm = this.Size.Width;
			int newHeigthForm = this.Size.Height;
			Size webSzie = this.webBrowser.Size;
			System.Drawing.Rectangle rect = this.webBrowser.Document.Body.ScrollRectangle;
			this.webBrowser.Size = new Size(rect.Width, rect.Height);
			Size webSzieAfter = this.webBrowser.Size;
			if (webSzieAfter.Width > webSzie.Width) {
				newWidthForm = newWidthForm + webSzieAfter.Width - webSzie.Width;
			}
			if (webSzieAfter.Height > webSzie.Height) {
				newHeigthForm = newHeigthForm + webSzieAfter.Height - webSzie.Height;
			}
			this.Size = new Size(newWidthForm, newHeigthForm);
			this.Invalidate(true);
		}

		/// <summary>
		/// Acts only when the active element is an anchor, with the tag compared
		/// case-insensitively. Setting ReturnValue to false cancels the browser's default handling,
		/// and the href is started as a process. Any failure is ignored.
		/// </summary>
		private void onDocumentClick(object sender, HtmlElementEventArgs e) {
			try {
				if (this.webBrowser.Document == null || this.webBrowser.Document.ActiveElement == null) {
					return;
				}
				HtmlElement link = this.webBrowser.Document.ActiveElement;
				if (link != null) {
					if (String.IsNullOrEmpty(link.TagName) || link.TagName.ToLower() != "a") {
						return;
					}
					e.ReturnValue = false;
					System.Diagnostics.Process.Start(link.GetAttribute("href"));
				}
			}
			catch {
			}
		}

		/// <summary>
		/// Alpha is dropped, and each channel becomes two uppercase hex digits, e.g. (250,250,250)
		/// gives "#FAFAFA".
		/// </summary>
		private static string HexConverter(Color color) {
			return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
		}

		#endregion

		#region Windows Message Handling

		/// <summary>
		/// Escape is consumed here before the CancelButton handling, so the dialog returns Cancel
		/// for Escape with every button set, including YesNo.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			if (keyData == Keys.Escape) {
				this.DialogResult = DialogResult.Cancel;
				return true;
			};

			return base.ProcessCmdKey(ref msg, keyData);
		}

		#endregion
	}
}
