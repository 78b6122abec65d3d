/*
 * The wizard's first page: a title, a trial-period message and a link that starts hidden.
 * applyLanguage picks the message format from ThreadInfo.TrialDays and fills in the day count.
 * applyDpi then sizes the message label to fit that text and moves the link below it, so the two
 * must run in that order, after InitializeComponent.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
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
    public class WelcomeTab : CustomTab
    {
        private ActivWizard owner;
        private IContainer components;
        private ObroVik.AddIns.AdxControls.Label labelWelcomeTitle;
        private ObroVik.AddIns.AdxControls.Label labelWelcomeInfo;
        private ObroVik.AddIns.AdxControls.LinkLabel linkLabelWelcomeMore;

        public WelcomeTab(ActivWizard wizard)
        {
            owner = wizard;
            TabType = TabType.WelcomeTab;

            InitializeComponent();

            this.Resize += OnResize;
            this.applyLanguage();

            this.applyDpi();
            DPIUtils.RelocateDPIManually(this, false);
        }

        private void applyLanguage()
        {
            this.labelWelcomeTitle.Text = Localization.activation.WelcomeTitle;
            this.linkLabelWelcomeMore.Text = Localization.activation.WelcomeMore;

            var infoText = Localization.activation.WelcomeInfoFormat;

            // Without an owner or ThreadInfo, the general format string is shown as is, without
            // string.Format.
            if (this.owner != null && this.owner.ThreadInfo != null)
            {
                // One day uses the singular format, zero uses the no-days text, and any other
                // count, negatives included, uses the general one; each is then formatted with
                // TrialDays, so 14 gives the general text with 14 filled in.
                if (this.owner.ThreadInfo.TrialDays == 1)
                    infoText = Localization.activation.WelcomeInfoOneFormat;
                else if (this.owner.ThreadInfo.TrialDays == 0)
                    infoText = Localization.activation.WelcomeInfo0Days;

                infoText = string.Format(infoText, this.owner.ThreadInfo.TrialDays);
            }

            this.labelWelcomeInfo.Text = infoText;
        }

        private void applyDpi()
        {
            // Text is measured with word wrap at the page width minus a DPI-scaled 36 and
            // unlimited height, so only the resulting height depends on the text.
            var labelSize = new Size(this.Width - DPIUtils.GetSizeFromDpiInt(36), Int32.MaxValue);
            // Measured with the normal-state font of the link label style.
            var textSize = TextRenderer.MeasureText(
                this.labelWelcomeInfo.Text,
                StyleSet.Instance.LinkLabel.GetFont(ControlState.Normal),
                labelSize,
                TextFormatFlags.WordBreak);

            this.labelWelcomeInfo.Size = new Size(this.Width - DPIUtils.GetSizeFromDpiInt(36), textSize.Height);
            // The link keeps its x position and sits a DPI-scaled 29 below the message label's new
            // bottom, so it follows the text height.
            this.linkLabelWelcomeMore.Location = new Point(
                this.linkLabelWelcomeMore.Location.X,
                this.labelWelcomeInfo.Bottom + DPIUtils.GetSizeFromDpiInt(29));
        }

        internal override void Initialize()
        {
            this.ParentChanged += OnParentChanged;
            this.OnParentChanged(this, new EventArgs());
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        internal override bool Validate()
        {
            return base.Validate();
        }

        private void OnResize(object sender, EventArgs e)
        {
        }

        private void OnParentChanged(object sender, EventArgs e)
        {
            if (this.Parent == null)
                return;
        }

        /// <summary>
        /// Opens the localized target through the shell; InitializeComponent leaves the link
        /// hidden, so this runs only if the link has been made visible.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(Localization.activation.LinkMoreProductActivation);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout at 96 DPI. The info label's size and the link's y position set here are
        /// replaced by applyDpi during construction.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomeTab));
            this.labelWelcomeTitle = new ObroVik.AddIns.AdxControls.Label();
            this.labelWelcomeInfo = new ObroVik.AddIns.AdxControls.Label();
            this.linkLabelWelcomeMore = new ObroVik.AddIns.AdxControls.LinkLabel();
            this.SuspendLayout();
            // 
            // labelWelcomeTitle
            // 
            this.labelWelcomeTitle.AutoSize = true;
            this.labelWelcomeTitle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.labelWelcomeTitle.LabelType = ObroVik.AddIns.AdxControls.LabelType.Title;
            this.labelWelcomeTitle.Location = new System.Drawing.Point(18, 19);
            this.labelWelcomeTitle.Name = "labelWelcomeTitle";
            this.labelWelcomeTitle.Size = new System.Drawing.Size(272, 21);
            this.labelWelcomeTitle.TabIndex = 0;
            this.labelWelcomeTitle.Text = "Welcome to Product Activation Wizard!";
            // 
            // labelWelcomeInfo
            // 
            this.labelWelcomeInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.labelWelcomeInfo.LabelType = ObroVik.AddIns.AdxControls.LabelType.Default;
            this.labelWelcomeInfo.Location = new System.Drawing.Point(18, 60);
            this.labelWelcomeInfo.Name = "labelWelcomeInfo";
            this.labelWelcomeInfo.Size = new System.Drawing.Size(363, 189);
            this.labelWelcomeInfo.TabIndex = 1;
            this.labelWelcomeInfo.Text = resources.GetString("labelWelcomeInfo.Text");
            // 
            // linkLabelWelcomeMore
            // 
            this.linkLabelWelcomeMore.AutoSize = true;
            this.linkLabelWelcomeMore.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.linkLabelWelcomeMore.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.linkLabelWelcomeMore.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
            this.linkLabelWelcomeMore.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabelWelcomeMore.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(153)))));
            this.linkLabelWelcomeMore.Location = new System.Drawing.Point(18, 269);
            this.linkLabelWelcomeMore.Name = "linkLabelWelcomeMore";
            this.linkLabelWelcomeMore.Size = new System.Drawing.Size(154, 15);
            this.linkLabelWelcomeMore.TabIndex = 0;
            this.linkLabelWelcomeMore.TabStop = true;
            this.linkLabelWelcomeMore.Text = "More on Product Activation";
            this.linkLabelWelcomeMore.UseDefaultStyle = true;
            this.linkLabelWelcomeMore.Visible = false;
            this.linkLabelWelcomeMore.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(153)))));
            this.linkLabelWelcomeMore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // WelcomeTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.linkLabelWelcomeMore);
            this.Controls.Add(this.labelWelcomeInfo);
            this.Controls.Add(this.labelWelcomeTitle);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "WelcomeTab";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
