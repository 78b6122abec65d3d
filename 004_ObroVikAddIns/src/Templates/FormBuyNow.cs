/*
 * Shows a purchase offer as a modal dialog over a dimming overlay sized to the Excel window.
 * TryShow is the entry point: it does nothing while another offer is open, takes the offer from
 * the cache or from TryGetParams, and shows the overlay, which in turn opens this form. Once both
 * have closed, it counts the showing. The constructor fills the texts from the trial days and the
 * offer; two timers then fade the form in and rotate the reviews, and closing the form stops both
 * timers and closes the overlay. The static instance field is the one guard shared by TryShow, the
 * constructor and Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Newtonsoft.Json;

using ObroVik.AddIns.BuyNow;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.XL;

namespace ObroVik.AddIns.Templates
{
	using NativeMethods = ObroVik.AddIns.Windows.NativeMethods;

	/// <summary>
	/// The purchase offer: trial state, the discount when the offer address answers, customers'
	/// reviews and the assistant, shown over a dimming overlay on Excel. Built like WebBrowserForm:
	/// one showing at a time; BuyNowOverlayForm places it, starts it transparent and shows it
	/// modally; it fades in. The licence is never changed here: the purchase button only opens the
	/// buy page.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class FormBuyNow : Form
	{
		/// <summary>
		/// The open offer, set by the constructor and cleared in TryShow's finally block and in
		/// Dispose; while it is set, TryShow returns at once, so a second call during a showing
		/// shows nothing.
		/// </summary>
		private static FormBuyNow instance = null;
		/// <summary>
		/// The offer last read from the discount address, kept for the next showing of the same
		/// product.
		/// </summary>
		private static BuyNowParameters loadedParams = null;
		/// <summary>
		/// The properties the cached offer was read for; TryShow reuses loadedParams only when the
		/// new props are Equal to these and the cached offer came from the address (IsWeb), so a
		/// fallback offer is requested again next time.
		/// </summary>
		private static AdxThreadInfoProperties loadedFor = null;

		private BuyNowParameters parameters;
		/// <summary>
		/// Days of trial left; zero or less counts as an ended trial in applyLanguage.
		/// </summary>
		private int trialDays;
		/// <summary>
		/// When set, the first fade step waits a second instead of 30 ms.
		/// </summary>
		private bool withDelay;
		private BuyNowOverlayForm overlayForm;
		private List<BuyNowReview> reviews = new List<BuyNowReview>();
		/// <summary>
		/// Index of the shown review; onReviewTimerTick wraps it modulo the list size, so it stays
		/// in range.
		/// </summary>
		private int reviewIndex = 0;
		private Timer fadeTimer;
		private Timer reviewTimer;

		public FormBuyNow(BuyNowParameters parameters, int trialDays, bool withDelay)
		{
			instance = this;
			this.parameters = parameters;
			this.trialDays = trialDays;
			this.withDelay = withDelay;
			// The order matters: applyLanguage, applyDPI and showReview write to controls that
			// InitializeComponent creates, and showReview reads the list that fillReviews builds.
			InitializeComponent();
			this.Padding = new Padding(1);
			fillReviews();
			applyLanguage();
			applyDPI();
			showReview();
		}

		#region Offer parameters

		/// <summary>
		/// Asks the discount address (strings_buy_now.GetDiscountUrl) for the offer: JSON read as
		/// BuyNowResponse. Without an answer (no network, bad reply) the offer is the product's
		/// buy page without a discount.
		/// </summary>
		public static BuyNowParameters TryGetParams(AdxThreadInfoProperties props, int trialDays)
		{
			BuyNowParameters result = null;
			try
			{
				// The product code is escaped for the query string; the trial days go in as a
				// plain integer. After the 5000 ms timeout GetResponse throws and the fallback
				// below applies.
				string url = string.Format("{0}?addin={1}&trialdays={2}", strings_buy_now.GetDiscountUrl, Uri.EscapeDataString(props.ProductUrlCode), trialDays);
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.Timeout = 5000;
				using (WebResponse response = request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					BuyNowResponse answer = JsonConvert.DeserializeObject<BuyNowResponse>(reader.ReadToEnd());
					// A reply that parses but has no buyURL counts as no answer.
					if (answer != null && !string.IsNullOrEmpty(answer.buyURL))
						result = new BuyNowParameters(true, answer.buyDiscountPercent, answer.buyURL, answer.buyDiscountUSD);
				}
			}
			catch (Exception)
			{
			}
			// From here on result is never null, whatever failed above.
			if (result == null)
				result = new BuyNowParameters(false, 0, getBuyPage(props, trialDays), 0);
			result.IsCollection = props.IsCollection;
			result.ProductName = String.IsNullOrEmpty(props.ProductCollectionName) ? props.ProductName : props.ProductCollectionName;
			// The cache is written even for the fallback offer; the IsWeb check in TryShow keeps
			// that one from being reused.
			loadedParams = result;
			loadedFor = props;
			return result;
		}

		/// <summary>
		/// The product's buy page, tagged like AdxThreadInfo.GetBuyPageUrl(false) ("nag-" and the
		/// trial days used); the default discount page when the product has none.
		/// </summary>
		private static string getBuyPage(AdxThreadInfoProperties props, int trialDays)
		{
			if (String.IsNullOrEmpty(props.ProductBuyPage))
				return strings_buy_now.DefaultDiscountPage;
			// Example: with CountTrialDays 14 and 5 days left, {0} becomes "nag-09"; D2 pads
			// single digits to two.
			if (props.ProductBuyPage.Contains("{0}"))
				return string.Format(props.ProductBuyPage, "nag-" + (AdxThreadInfo.CountTrialDays - trialDays).ToString("D2"));
			return props.ProductBuyPage;
		}

		#endregion

		/// <summary>
		/// Shows the offer unless one is already open, then counts the showing in the counters the
		/// check reads (DisplayModeParameters). Blocks until the offer is closed.
		/// </summary>
		public static void TryShow(AdxThreadInfoProperties props, int trialDays, AdxThreadInfoCheck.DialogueMode mode, DisplayModeParameters param, bool withDelay)
		{
			if (instance != null || props == null)
				return;

			BuyNowOverlayForm overlay = null;
			FormBuyNow form = null;
			try
			{
				// A discount read earlier (TryGetParams) is used again; otherwise the address is
				// asked now.
				BuyNowParameters parameters = (loadedParams != null && loadedParams.IsWeb && props.Equals(loadedFor)) ? loadedParams : TryGetParams(props, trialDays);
				form = new FormBuyNow(parameters, trialDays, withDelay);
				overlay = new BuyNowOverlayForm(Color.Black, 0.3F);
				// The overlay and the form hold references to each other: the overlay shows this
				// form through OwnerForm, and the form closes the overlay through overlayForm.
				overlay.OwnerForm = form;
				form.overlayForm = overlay;
				Rectangle r = getExcelWindowRect();
				// An empty rectangle means the Excel window could not be read.
				if (r.IsEmpty)
					overlay.StartPosition = FormStartPosition.CenterScreen;
				else
				{
					overlay.StartPosition = FormStartPosition.Manual;
					overlay.Location = r.Location;
					overlay.Size = r.Size;
				}
				// Blocks until the overlay closes: its OnShown opens this form modally on top of
				// it, and OnClosed here closes the overlay.
				overlay.ShowDialog();
				// Reached only when ShowDialog returns normally; an exception skips the count.
				countShowing(mode, param);
			}
			catch (Exception)
			{
			}
			finally
			{
				// Both forms are disposed whatever happened, and instance is cleared so a later
				// TryShow can show again.
				if (overlay != null && !overlay.IsDisposed)
					overlay.Dispose();
				if (form != null && !form.IsDisposed)
					form.Dispose();
				instance = null;
			}
		}

		/// <summary>
		/// A showing at Excel start counts in CountOnStartToday, one on a button press in
		/// CountOnButtonToday (whose setter also clears today's skipped presses). DialogueMode.Default
		/// is StartExcel.
		/// </summary>
		private static void countShowing(AdxThreadInfoCheck.DialogueMode mode, DisplayModeParameters param)
		{
			if (param == null)
				return;
			// Any mode other than these two, and a null param, leaves the counters unchanged.
			switch (mode)
			{
				case AdxThreadInfoCheck.DialogueMode.StartExcel:
					param.CountOnStartToday = param.CountOnStartToday + 1;
					break;
				case AdxThreadInfoCheck.DialogueMode.StartAddins:
					param.CountOnButtonToday = param.CountOnButtonToday + 1;
					break;
			}
		}

		private static Rectangle getExcelWindowRect()
		{
			Rectangle result = Rectangle.Empty;
			try
			{
				NativeMethods.RECT rc;
				// RECT holds edges and Rectangle holds a size: left 100 and right 900 give width
				// 800. Any failure leaves the result empty, and callers then centre on the screen.
				if (NativeMethods.GetWindowRect(new IntPtr(adxExcelUtils.Application.excelApp.Hwnd), out rc))
					result = new Rectangle(rc.Left, rc.Top, rc.Right - rc.Left, rc.Bottom - rc.Top);
			}
			catch (System.Exception) { }
			return result;
		}

		/// <summary>
		/// Centres the offer over the Excel window, or on the screen when it can't be read.
		/// </summary>
		public void SetLocation()
		{
			Rectangle r = getExcelWindowRect();
			if (r.IsEmpty)
			{
				StartPosition = FormStartPosition.CenterScreen;
				return;
			}
			StartPosition = FormStartPosition.Manual;
			// Integer division centres the form: a 1200 × 800 window at (0, 0) and a 442 × 532
			// form give (379, 134).
			Location = new Point(r.Left + (r.Width - Width) / 2, r.Top + (r.Height - Height) / 2);
		}

		private void fillReviews()
		{
			reviews.Add(new BuyNowReview(true, strings_buy_now.Review1Title, strings_buy_now.Review1Text));
			reviews.Add(new BuyNowReview(false, strings_buy_now.Review2Title, strings_buy_now.Review2Text));
			reviews.Add(new BuyNowReview(true, strings_buy_now.Review3Title, strings_buy_now.Review3Text));
			reviews.Add(new BuyNowReview(false, strings_buy_now.Review4Title, strings_buy_now.Review4Text));
			reviews.Add(new BuyNowReview(true, strings_buy_now.Review5Title, strings_buy_now.Review5Text));
			reviews.Add(new BuyNowReview(false, strings_buy_now.Review6Title, strings_buy_now.Review6Text));
		}

		private void applyLanguage()
		{
			// A negative day count also counts as an ended trial.
			bool trialOver = trialDays <= 0;
			// The title: days left (singular for one day) or the end of the trial.
			if (trialOver)
				lblTrialDays.Text = strings_buy_now.TrialOver;
			else
				lblTrialDays.Text = string.Format(trialDays == 1 ? strings_buy_now.TrialDaysFormatSingle : strings_buy_now.TrialDaysFormat, trialDays);

			// With a discount: its percentage and the dollars saved (a single product's offer
			// says so in two parts); without one, the product name alone.
			if (parameters.Discount > 0)
				lblDiscount.Text = string.Format(trialOver ? strings_buy_now.TrialOverDiscountFormat : strings_buy_now.DiscountFormat, parameters.Discount);
			else
				lblDiscount.Text = parameters.ProductName;
			// Dollars saved take priority; for example Discount 20, SaveDollars 0 and no
			// collection give the two-part text, and a collection without savings hides the label.
			if (parameters.SaveDollars > 0)
				lblSave.Text = string.Format(strings_buy_now.LabelSaveFormat, parameters.SaveDollars);
			else if (parameters.Discount > 0 && !parameters.IsCollection)
				lblSave.Text = strings_buy_now.DiscountSingle1 + " " + strings_buy_now.DiscountSingle2;
			else
				lblSave.Visible = false;

			if (trialOver)
				btnGetItNow.Text = strings_buy_now.TrialOverButtonGetItNow;
			else
				btnGetItNow.Text = parameters.IsCollection ? strings_buy_now.ButtonGetItNow : strings_buy_now.ButtonGetItNowSingle;

			lnkReviewsTitle.Text = strings_buy_now.ReviewsTitle;
			lblAssistancePerson.Text = strings_buy_now.LabelAssistancePerson;
			lblAssistance.Text = strings_buy_now.LabelAssistance;
			lnkSupportEmail.Text = strings_buy_now.SupportEmail;
			lblFooter.Text = strings_buy_now.LabelFooter;
			// The strip of product logos belongs to the collection's offer.
			pbLogosLine.Visible = parameters.IsCollection;
		}

		private void applyDPI()
		{
			pbLogo.Image = BuyNowDPIImages.IxnenexLogo;
			btnClose.Image = BuyNowDPIImages.Close;
			pbLogosLine.Image = BuyNowDPIImages.LogosLine;
			pbAssistant.Image = BuyNowDPIImages.Ekaterina;
		}

		private void showReview()
		{
			// reviewIndex stays in range because onReviewTimerTick wraps it, so this lookup cannot
			// go past the six reviews.
			BuyNowReview review = reviews[reviewIndex];
			pbReviewer.Image = review.Man ? BuyNowDPIImages.Man : BuyNowDPIImages.Woman;
			lblReviewTitle.Text = review.Title;
			lblReviewText.Text = review.Text;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// The overlay has set Opacity to 0; the offer fades in, after a second when shown
			// with delay.
			fadeTimer.Interval = withDelay ? 1000 : 30;
			fadeTimer.Start();
			reviewTimer.Start();
		}

		private void onFadeTimerTick(object sender, EventArgs e)
		{
			// After the first tick, whatever the delay, steps come every 30 ms: from 0, ten steps
			// of 0.1 reach full opacity in about 300 ms. Math.Min keeps the sum at 1, and the next
			// tick stops the timer.
			fadeTimer.Interval = 30;
			if (Opacity < 1)
				Opacity = Math.Min(1, Opacity + 0.1);
			else
				fadeTimer.Stop();
		}

		private void onReviewTimerTick(object sender, EventArgs e)
		{
			// With six reviews, index 5 wraps to 0; reviewTimer ticks every 6000 ms.
			reviewIndex = (reviewIndex + 1) % reviews.Count;
			showReview();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// Stopping both timers keeps a late tick from touching the closed form.
			fadeTimer.Stop();
			reviewTimer.Stop();
			// The overlay closes after this dialog's modal loop has returned (posted to its own
			// message queue).
			if (overlayForm != null && !overlayForm.IsDisposed && overlayForm.IsHandleCreated)
				overlayForm.BeginInvoke(new MethodInvoker(overlayForm.Close));
		}

		private static void openLink(string url)
		{
			try
			{
				// Failures are ignored, so the caller's Close still runs after a link fails to
				// open.
				Process.Start(url);
			}
			catch (Exception)
			{
			}
		}

		private void onGetItNowClick(object sender, EventArgs e)
		{
			openLink(parameters.Url);
			// Setting DialogResult on a modal form already ends its showing; the Close call
			// follows it.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void onCloseClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void onKeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is set in InitializeComponent, so Escape arrives here even when a child
			// control has focus.
			if (e.KeyCode == Keys.Escape)
				onCloseClick(sender, e);
		}

		private void onLogoClick(object sender, EventArgs e)
		{
			openLink(strings_buy_now.IxnenexPage);
		}

		private void onReviewsTitleClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
			openLink(parameters.CustomersSayUrl);
		}

		private void onSupportEmailClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
			openLink("mailto:" + strings_buy_now.SupportEmail);
		}

		protected override void Dispose(bool disposing)
		{
			// Only the current offer clears the guard, so disposing another instance does not
			// reopen TryShow.
			if (instance == this)
				instance = null;
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Owns the two timers, which are disposed with the form in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private ObroVik.AddIns.AdxControls.Panel panelMain;
		private PictureBox pbLogo;
		private PictureBox btnClose;
		private ObroVik.AddIns.AdxControls.Label lblTrialDays;
		private ObroVik.AddIns.AdxControls.Label lblDiscount;
		private ObroVik.AddIns.AdxControls.Label lblSave;
		private ObroVik.AddIns.AdxControls.Button btnGetItNow;
		private AnimatedPictureBox pbLogosLine;
		private ObroVik.AddIns.AdxControls.LinkLabel lnkReviewsTitle;
		private PictureBox pbReviewer;
		private ObroVik.AddIns.AdxControls.Label lblReviewTitle;
		private ObroVik.AddIns.AdxControls.Label lblReviewText;
		private ObroVik.AddIns.AdxControls.LineSeparator separator;
		private PictureBox pbAssistant;
		private ObroVik.AddIns.AdxControls.Label lblAssistancePerson;
		private ObroVik.AddIns.AdxControls.Label lblAssistance;
		private ObroVik.AddIns.AdxControls.LinkLabel lnkSupportEmail;
		private ObroVik.AddIns.AdxControls.Label lblFooter;

		/// <summary>
		/// The layout is set for 96 DPI with AutoScaleMode.Dpi, so positions scale with the screen.
		/// fadeTimer gets no interval here; OnShown sets one before starting it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelMain = new ObroVik.AddIns.AdxControls.Panel();
			this.pbLogo = new PictureBox();
			this.btnClose = new PictureBox();
			this.lblTrialDays = new ObroVik.AddIns.AdxControls.Label();
			this.lblDiscount = new ObroVik.AddIns.AdxControls.Label();
			this.lblSave = new ObroVik.AddIns.AdxControls.Label();
			this.btnGetItNow = new ObroVik.AddIns.AdxControls.Button();
			this.pbLogosLine = new AnimatedPictureBox();
			this.lnkReviewsTitle = new ObroVik.AddIns.AdxControls.LinkLabel();
			this.pbReviewer = new PictureBox();
			this.lblReviewTitle = new ObroVik.AddIns.AdxControls.Label();
			this.lblReviewText = new ObroVik.AddIns.AdxControls.Label();
			this.separator = new ObroVik.AddIns.AdxControls.LineSeparator();
			this.pbAssistant = new PictureBox();
			this.lblAssistancePerson = new ObroVik.AddIns.AdxControls.Label();
			this.lblAssistance = new ObroVik.AddIns.AdxControls.Label();
			this.lnkSupportEmail = new ObroVik.AddIns.AdxControls.LinkLabel();
			this.lblFooter = new ObroVik.AddIns.AdxControls.Label();
			this.fadeTimer = new Timer(this.components);
			this.reviewTimer = new Timer(this.components);
			this.panelMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			this.panelMain.BackColor = Color.White;
			this.panelMain.Controls.Add(this.pbLogo);
			this.panelMain.Controls.Add(this.btnClose);
			this.panelMain.Controls.Add(this.lblTrialDays);
			this.panelMain.Controls.Add(this.lblDiscount);
			this.panelMain.Controls.Add(this.lblSave);
			this.panelMain.Controls.Add(this.btnGetItNow);
			this.panelMain.Controls.Add(this.pbLogosLine);
			this.panelMain.Controls.Add(this.lnkReviewsTitle);
			this.panelMain.Controls.Add(this.pbReviewer);
			this.panelMain.Controls.Add(this.lblReviewTitle);
			this.panelMain.Controls.Add(this.lblReviewText);
			this.panelMain.Controls.Add(this.separator);
			this.panelMain.Controls.Add(this.pbAssistant);
			this.panelMain.Controls.Add(this.lblAssistancePerson);
			this.panelMain.Controls.Add(this.lblAssistance);
			this.panelMain.Controls.Add(this.lnkSupportEmail);
			this.panelMain.Controls.Add(this.lblFooter);
			this.panelMain.Dock = DockStyle.Fill;
			this.panelMain.Name = "panelMain";
			this.panelMain.PanelType = ObroVik.AddIns.AdxControls.PanelType.White;
			this.panelMain.Text = null;
			// 
			// pbLogo
			// 
			this.pbLogo.Cursor = Cursors.Hand;
			this.pbLogo.Location = new Point(20, 16);
			this.pbLogo.Name = "pbLogo";
			this.pbLogo.Size = new Size(120, 32);
			this.pbLogo.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbLogo.TabStop = false;
			this.pbLogo.Click += new EventHandler(this.onLogoClick);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnClose.Cursor = Cursors.Hand;
			this.btnClose.Location = new Point(404, 8);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(28, 28);
			this.btnClose.SizeMode = PictureBoxSizeMode.CenterImage;
			this.btnClose.TabStop = false;
			this.btnClose.Click += new EventHandler(this.onCloseClick);
			// 
			// lblTrialDays
			// 
			this.lblTrialDays.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.lblTrialDays.LabelType = ObroVik.AddIns.AdxControls.LabelType.Title;
			this.lblTrialDays.Location = new Point(20, 64);
			this.lblTrialDays.Name = "lblTrialDays";
			this.lblTrialDays.Size = new Size(400, 24);
			this.lblTrialDays.Text = "{0} days left in your trial";
			// 
			// lblDiscount
			// 
			this.lblDiscount.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.lblDiscount.LabelType = ObroVik.AddIns.AdxControls.LabelType.BoldTitle;
			this.lblDiscount.Location = new Point(20, 100);
			this.lblDiscount.Name = "lblDiscount";
			this.lblDiscount.Size = new Size(400, 28);
			this.lblDiscount.Text = "{0}% off";
			// 
			// lblSave
			// 
			this.lblSave.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.lblSave.LabelType = ObroVik.AddIns.AdxControls.LabelType.Bold;
			this.lblSave.Location = new Point(20, 132);
			this.lblSave.Name = "lblSave";
			this.lblSave.Size = new Size(400, 20);
			this.lblSave.Text = "Save ${0}";
			// 
			// btnGetItNow
			// 
			this.btnGetItNow.Badge = -1;
			this.btnGetItNow.ButtonType = ObroVik.AddIns.AdxControls.ButtonType.AcceptButton;
			this.btnGetItNow.Image = null;
			this.btnGetItNow.Location = new Point(20, 164);
			this.btnGetItNow.Name = "btnGetItNow";
			this.btnGetItNow.Size = new Size(160, 32);
			this.btnGetItNow.TabIndex = 0;
			this.btnGetItNow.Text = "Get it now";
			this.btnGetItNow.WithArrow = false;
			this.btnGetItNow.Click += new EventHandler(this.onGetItNowClick);
			// 
			// pbLogosLine
			// 
			this.pbLogosLine.Location = new Point(20, 212);
			this.pbLogosLine.Name = "pbLogosLine";
			this.pbLogosLine.Size = new Size(400, 40);
			this.pbLogosLine.TabStop = false;
			// 
			// lnkReviewsTitle
			// 
			this.lnkReviewsTitle.AutoSize = true;
			this.lnkReviewsTitle.LinkBehavior = LinkBehavior.HoverUnderline;
			this.lnkReviewsTitle.Location = new Point(20, 268);
			this.lnkReviewsTitle.Name = "lnkReviewsTitle";
			this.lnkReviewsTitle.TabIndex = 1;
			this.lnkReviewsTitle.TabStop = true;
			this.lnkReviewsTitle.Text = "What our customers say";
			this.lnkReviewsTitle.UseDefaultStyle = true;
			this.lnkReviewsTitle.LinkClicked += new LinkLabelLinkClickedEventHandler(this.onReviewsTitleClick);
			// 
			// pbReviewer
			// 
			this.pbReviewer.Location = new Point(20, 296);
			this.pbReviewer.Name = "pbReviewer";
			this.pbReviewer.Size = new Size(48, 48);
			this.pbReviewer.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbReviewer.TabStop = false;
			// 
			// lblReviewTitle
			// 
			this.lblReviewTitle.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.lblReviewTitle.LabelType = ObroVik.AddIns.AdxControls.LabelType.Bold;
			this.lblReviewTitle.Location = new Point(80, 296);
			this.lblReviewTitle.Name = "lblReviewTitle";
			this.lblReviewTitle.Size = new Size(340, 20);
			// 
			// lblReviewText
			// 
			this.lblReviewText.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.lblReviewText.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
			this.lblReviewText.Location = new Point(80, 318);
			this.lblReviewText.Name = "lblReviewText";
			this.lblReviewText.Size = new Size(340, 64);
			// 
			// separator
			// 
			this.separator.Location = new Point(20, 396);
			this.separator.Name = "separator";
			this.separator.Size = new Size(400, 1);
			this.separator.TabStop = false;
			this.separator.UseDefaultStyle = true;
			// 
			// pbAssistant
			// 
			this.pbAssistant.Location = new Point(20, 412);
			this.pbAssistant.Name = "pbAssistant";
			this.pbAssistant.Size = new Size(64, 64);
			this.pbAssistant.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbAssistant.TabStop = false;
			// 
			// lblAssistancePerson
			// 
			this.lblAssistancePerson.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.lblAssistancePerson.LabelType = ObroVik.AddIns.AdxControls.LabelType.Bold;
			this.lblAssistancePerson.Location = new Point(96, 414);
			this.lblAssistancePerson.Name = "lblAssistancePerson";
			this.lblAssistancePerson.Size = new Size(324, 20);
			// 
			// lblAssistance
			// 
			this.lblAssistance.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.lblAssistance.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
			this.lblAssistance.Location = new Point(96, 436);
			this.lblAssistance.Name = "lblAssistance";
			this.lblAssistance.Size = new Size(324, 20);
			// 
			// lnkSupportEmail
			// 
			this.lnkSupportEmail.AutoSize = true;
			this.lnkSupportEmail.LinkBehavior = LinkBehavior.HoverUnderline;
			this.lnkSupportEmail.Location = new Point(96, 458);
			this.lnkSupportEmail.Name = "lnkSupportEmail";
			this.lnkSupportEmail.TabIndex = 2;
			this.lnkSupportEmail.TabStop = true;
			this.lnkSupportEmail.UseDefaultStyle = true;
			this.lnkSupportEmail.LinkClicked += new LinkLabelLinkClickedEventHandler(this.onSupportEmailClick);
			// 
			// lblFooter
			// 
			this.lblFooter.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.lblFooter.LabelType = ObroVik.AddIns.AdxControls.LabelType.Description;
			this.lblFooter.Location = new Point(20, 496);
			this.lblFooter.Name = "lblFooter";
			this.lblFooter.Size = new Size(400, 20);
			// 
			// fadeTimer, reviewTimer
			// 
			this.fadeTimer.Tick += new EventHandler(this.onFadeTimerTick);
			this.reviewTimer.Interval = 6000;
			this.reviewTimer.Tick += new EventHandler(this.onReviewTimerTick);
			// 
			// FormBuyNow
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(170, 170, 170);
			this.ClientSize = new Size(442, 532);
			this.Controls.Add(this.panelMain);
			this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(204)));
			this.FormBorderStyle = FormBorderStyle.None;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormBuyNow";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.KeyDown += new KeyEventHandler(this.onKeyDown);
			this.panelMain.ResumeLayout(false);
			this.panelMain.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
