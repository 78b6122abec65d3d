using System;
using System.Drawing;
using System.Management;
using System.Windows.Forms;
using ObroVik.AddIns.AdxControls;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Windows;
using ObroVik.AddIns.Styles;
using System.Diagnostics;

namespace ObroVik.AddIns.Templates
{
	using NativeMethods = ObroVik.AddIns.Windows.NativeMethods;
	[System.Runtime.InteropServices.ComVisible(false)]
	public partial class aboutForm : Form
	{
		private const int WM_ACTIVATEAPP = 0x001C;
		/// <summary>
		/// Read in WndProc; the shown code only ever sets it to false.
		/// </summary>
		private bool keepFormTopMost;

		/// <summary>
		/// Setting this pushes the properties to the bottom panel, shows the product icon only when
		/// one exists, and then rebuilds all labels through loadInfo.
		/// </summary>
		public AdxThreadInfo ThreadInfo
		{
			get
			{
				return threadInfo;
			}
			set
			{
				threadInfo = value;
				if (threadInfo != null)
					bottomPanel.ThreadInfoProperties = ThreadInfo.Properties;

				if ((threadInfo != null) && (threadInfo.Properties != null) && (threadInfo.Properties.ProductIcon != null))
				{
					this.ShowIcon = true;
					this.Icon = threadInfo.Properties.ProductIcon;
				}
				else
					this.ShowIcon = false;
				loadInfo();
			}
		}

		private AdxThreadInfo threadInfo;

		/// <summary>
		/// Read only inside loadInfo, so it must be set before ThreadInfo for the free layout to
		/// appear.
		/// </summary>
		public bool FreeVersion;

		public aboutForm()
		{
			this.InitializeComponent();

			this.lblProductName.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lblProductName.UseDefaultStyle = false;
			this.lblProductName.Style.Normal.Font = StyleSet.Instance.TitleLabel.Normal.Font;
			this.lblProductName.Style.Normal.ForeColor = StyleSet.Instance.Default.GetForeColor(ControlState.Normal);
			// Copying the Normal font and colour into Pressed keeps the product name looking the
			// same while it is being clicked.
			this.lblProductName.Style.Pressed.Font = lblProductName.Style.Normal.Font;
			this.lblProductName.Style.Pressed.ForeColor = lblProductName.Style.Normal.ForeColor;

			this.bottomPanel.NeverShowActivateButton = true;
			this.bottomPanel.ShowCollectionHelp = true;

			var image = DPIImages.AboutExcelCollection;
			imgExcelColectionAbout.Size = image.Size;
			imgExcelColectionAbout.Image = image;

			// Adds a help button to the bottom panel's custom buttons, which opens the help page
			// through onButtonHelp_Click.
			ObroVik.AddIns.AdxControls.Button b = new ObroVik.AddIns.AdxControls.Button();
			b.ButtonType = ButtonType.ToolbarButton;
			b.Image = DPIImages.Help;
			b.AutoSize = true;
			b.Click += new System.EventHandler(this.onButtonHelp_Click);
			b.SetTooltip(ObroVik.AddIns.Templates.Localization.ui.barBtnHelp, ObroVik.AddIns.Templates.Localization.ui.barBtnHelpHint);
			bottomPanel.CustomButtons.Add(b);
			this.keepFormTopMost = false;
			this.loadInfo();
			// Centres over the foreground window first; the other constructors run this one and
			// then reposition the form.
			this.centerWindowInBackgroundWindow(false);
		}


		public aboutForm(Control centerInControl)
			: this()
		{
			this.centerWindowInControl(centerInControl);
		}

		public aboutForm(bool office2013)
			: this()
		{
			this.centerWindowInBackgroundWindow(office2013);
		}

		public static event EventHandler<CheckActivateEventArgs> CheckActivationCompletion;

		protected override void WndProc(ref System.Windows.Forms.Message msg)
		{
			switch (msg.Msg)
			{
				case WM_ACTIVATEAPP:
					if (this.keepFormTopMost)
					{
						// For this message a non-zero WParam means the application is being
						// activated and zero means it is being deactivated.
						var activated = msg.WParam != System.IntPtr.Zero;
						if (this.Visible)
						{
							if (activated)
							{
								this.TopMost = true;
								this.Show();
							}
							else
								this.TopMost = false;
						}
					}
					break;
			}

			base.WndProc(ref msg);
		}

		#region AboutForm Position
		protected override void OnShown(EventArgs e)
		{
			// Gives OK the focus when the form is shown.
			this.ActiveControl = btnOk;
			base.OnShown(e);
		}

		private void centerWindowInControl(Control centerInControl)
		{
			Point centralParentPoint = centerInControl.PointToScreen(centerInControl.Location);

			Point centralChildPoint = new Point();
			// Example: a control 800 wide and a form 360 wide give X = control's screen X + 220.
			centralChildPoint.X = centralParentPoint.X + ((centerInControl.Size.Width - this.Size.Width) / 2);
			centralChildPoint.Y = centralParentPoint.Y + ((centerInControl.Size.Height - this.Size.Height) / 2);

			this.StartPosition = FormStartPosition.Manual;
			this.Location = centralChildPoint;
		}

		private void centerWindowInBackgroundWindow(bool office2013)
		{
			Point centralChildPoint = new Point();
			IntPtr parentHwnd = NativeMethods.GetForegroundWindow();
			if (parentHwnd != System.IntPtr.Zero)
			{
				NativeMethods.RECT rc;
				NativeMethods.GetWindowRect(parentHwnd, out rc);

				// Example: a window from Left 100 to Right 1100 and a form 360 wide give X = 100 +
				// (1000 − 360) / 2 = 420. If there is no foreground window, the point stays at (0,
				// 0).
				centralChildPoint.X = rc.Left + ((rc.Right - rc.Left - this.Size.Width) / 2);
				centralChildPoint.Y = rc.Top + ((rc.Bottom - rc.Top - this.Size.Height) / 2);
			}
			StartPosition = FormStartPosition.Manual;
			Location = centralChildPoint;

			if (office2013)
				TopMost = true;
		}
		#endregion

		private void loadInfo()
		{
			lblCopyRight.Text = String.Format(ObroVik.AddIns.Templates.Localization.ui.CopyrightMessage, DateTime.Now.Date.Year.ToString());
			linkIxnenex.Text = ObroVik.AddIns.Templates.Localization.ui.linkCopyright;
			lblProductName.Text = ThreadInfo == null ? string.Empty : ThreadInfo.GetProductName();
			lblVersion.Text = ThreadInfo == null ? string.Empty : ThreadInfo.Properties.ProductVersion;
			lblBeta.Visible = false;
			// With no ThreadInfo, the caption is the prefix followed by a space and nothing else.
			this.Text = ObroVik.AddIns.Templates.Localization.ui.PrefixAboutCaption + " " + (ThreadInfo == null ? string.Empty : ThreadInfo.Properties.ProductAboutCaption);

			// The free layout hides the name and both buttons and reuses the licence labels for
			// the free messages. It returns before any registration check.
			if (FreeVersion)
			{
				this.lblUserName.Visible = false;
				this.btnBuyNow.Visible = false;
				this.btnRegKey.Visible = false;
				this.labelControl3.LabelType = ObroVik.AddIns.AdxControls.LabelType.Bold;
				this.labelControl3.Text = ObroVik.AddIns.Templates.Localization.ui.FreeMessage;
				this.lblRegKey.Text = ObroVik.AddIns.Templates.Localization.ui.FreeMessage2;
				this.lblRegKey.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
				return;
			}
			else if (ThreadInfo != null)
			{
				// Both activated and registered are required. Otherwise the unregistered layout in
				// dark red bold is used.
				if (ThreadInfo.ActivatedVersion && ThreadInfo.RegisteredVersion)
				{
					lblUserName.LabelType = ObroVik.AddIns.AdxControls.LabelType.Bold;
					lblRegKey.LabelType = ObroVik.AddIns.AdxControls.LabelType.Bold;
					btnBuyNow.Visible = false;
					btnRegKey.Visible = false;
					lblUserName.Text = ThreadInfo.InfRec;
					lblRegKey.Text = ThreadInfo.DataPtr;
				}
				else
				{
					lblUserName.LabelType = LabelType.None;
					lblRegKey.LabelType = LabelType.None;
					lblUserName.Style.Normal.Font = StyleSet.Instance.BoldLabel.Normal.Font;
					lblUserName.Style.Normal.ForeColor = Color.DarkRed;
					lblRegKey.Style.Normal.Font = StyleSet.Instance.BoldLabel.Normal.Font;
					lblRegKey.Style.Normal.ForeColor = Color.DarkRed;
					lblUserName.Text = ObroVik.AddIns.Templates.Localization.ui.UnregistredUserName;
					// A count of zero or below shows the expired text; for example, 5 days is
					// formatted into the trial message.
					if (ThreadInfo.TrialDays <= 0)
						lblRegKey.Text = ObroVik.AddIns.Templates.Localization.ui.TrialExpiredMessage;
					else
						lblRegKey.Text = String.Format(ObroVik.AddIns.Templates.Localization.ui.TrialVersionMessage, ThreadInfo.TrialDays);
				}
			}
			else
			{
				// Reached when there is no thread info, for example on the constructor's first
				// call.
				this.lblUserName.LabelType = ObroVik.AddIns.AdxControls.LabelType.None;
				this.lblRegKey.LabelType = ObroVik.AddIns.AdxControls.LabelType.None;
				this.lblUserName.Style.Normal.Font = ObroVik.AddIns.Styles.StyleSet.Instance.BoldLabel.Normal.Font;
				this.lblUserName.Style.Normal.ForeColor = System.Drawing.Color.DarkRed;
				this.lblRegKey.Style.Normal.Font = ObroVik.AddIns.Styles.StyleSet.Instance.BoldLabel.Normal.Font;
				this.lblRegKey.Style.Normal.ForeColor = System.Drawing.Color.DarkRed;
				this.lblUserName.Text = ObroVik.AddIns.Templates.Localization.ui.UnregistredUserName;
				this.lblRegKey.Text = ObroVik.AddIns.Templates.Localization.ui.ThreadErrorMessage;
			}
		}

		private void timerProc(object state)
		{
            // Runs on a thread-pool timer, and only while onRegKeyClick has the activation wizard
            // open.
            NativeMethods.ChildWindowTopMost("#32770");
		}

		private void onButtonHelp_Click(object sender, System.EventArgs e)
		{
			bottomPanel.OpenHelpPage();
		}
		private void onOkClick(object sender, EventArgs e)
		{
			this.Close();
		}

		private void onRegKeyClick(object sender, EventArgs e)
		{
			// Starts at once and then fires every 1000 ms. It is disposed in finally even if the
			// wizard throws.
			var timer = new System.Threading.Timer(this.timerProc, null, 0, 1000);
			try
			{
				if (ThreadInfo != null)
				{
					var dr = showActivationWizard(ThreadInfo);
					if (ThreadInfo != null)
						AdxThreadInfoCache.Clear(ThreadInfo);
					ThreadInfo.Reload();
					bottomPanel.UpdateState(ThreadInfo);
					loadInfo();
					// Listeners are told with Show = false only when the wizard returned OK.
					if ((dr == DialogResult.OK) && (CheckActivationCompletion != null))
						CheckActivationCompletion(null, new CheckActivateEventArgs(false));
				}
			}
			finally
			{
				timer.Dispose();
			}
		}

		private DialogResult showActivationWizard(AdxThreadInfo info)
		{
			// Topmost is dropped so the modal wizard can sit above this form. Afterwards it is set
			// to true whatever it was before.
			this.TopMost = false;
			ActivationWizard.ActivWizard aw = new ActivationWizard.ActivWizard(info);
			DialogResult ret = aw.ShowDialog(this);

			this.TopMost = true;

			return ret;
		}

		private void onBuyNowClick(object sender, EventArgs e)
		{
			if (ThreadInfo == null)
				return;

			// Drops topmost so that the buy page opened by Process.Start is not hidden behind this
			// dialog.
			this.TopMost = false;
			System.Diagnostics.Process.Start(ThreadInfo.GetBuyPageUrl(true));
		}

		private void onFormKeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is on, so the form sees keys before its controls. Setting DialogResult
			// closes the form when it is shown modally.
			if (e.KeyCode == Keys.Escape)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			}
			// Ctrl+Alt+Shift+U calls Method4, then clears the cache, reloads, refreshes and raises
			// the event with Show = true.
			if (e.Alt && e.Control && e.Shift && e.KeyCode == Keys.U && ThreadInfo != null)
			{
				ThreadInfo.Method4();
				AdxThreadInfoCache.Clear(ThreadInfo);
				ThreadInfo.Reload();
				loadInfo();
				if (CheckActivationCompletion != null)
					CheckActivationCompletion(null, new CheckActivateEventArgs(true));
			}
		}

		private void onBetaVisibleChanged(object sender, EventArgs e)
		{
			// Places the label 3 pixels right of lblVersion on the same row; with the designer
			// layout that is 59 + 51 + 3 = 113.
			this.lblBeta.Location = 
                new Point(
                    this.lblVersion.Right + 3, 
                    this.lblVersion.Location.Y);
		}

		private void onCopyright_LinkcClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the localized logo link through the help helper with an empty second argument.
			adxHtmlHelp.ShowHelpWithHostVersion(ObroVik.AddIns.Templates.Localization.strings.ProductLogoLink, string.Empty);
		}

		private void onLabelProductName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			adxHtmlHelp.ShowHelpWithHostVersion(ThreadInfo.Properties.ProductHomePage, string.Empty);
		}
	}

	[System.Runtime.InteropServices.ComVisible(false)]
	public class CheckActivateEventArgs : EventArgs
	{
		public bool Show = true;

		public CheckActivateEventArgs(bool show)
		{
			Show = show;
		}
	}

}
