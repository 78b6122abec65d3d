/*
 * A non-selectable panel that lays out a step label, a caption label and an optional help tooltip
 * in a row. Each text or visibility property adds its child control when given a value and removes
 * it when cleared, then calls UpdateControls. UpdateControls centres the labels vertically and
 * places the caption after the step label with a 4-pixel gap, and resizing runs that layout again.
 */
using System;
using ObroVik.AddIns.AdxControls;
using System.Drawing;
using System.Windows.Forms;
using ObroVik.AddIns.Common;
using System.ComponentModel;

namespace ObroVik.AddIns.Templates.CustomControls
{
    /// <summary>
    /// All child controls are created once in InitControls but are added to Controls only when
    /// their property receives a value.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class WizardStepControl : AdxControls.Panel
    {
        private bool visibleToolTip = false;
        private int dpi;
        protected AdxControls.Label advControlStep;
        protected AdxControls.Label advControlCaption;
        protected InfoTip advControlCaptionToolTip;
        /// <summary>
        /// Backing values returned by the CaptionText and StepText getters.
        /// </summary>
        private string emptyCaptionText = string.Empty;
        private string emptyStepText = string.Empty;

        public string captionSuperToolTipText;

        public WizardStepControl()
        {
            this.SetStyle(ControlStyles.Selectable, false);
            this.BorderStyle = BorderStyle.None;
            this.InitControls();
            this.TabStop = false;
            dpi = Convert.ToInt32(DPIUtils.DPI);
        }

        /// <summary>
        /// Virtual so that subclasses can build other children. It runs from the base constructor,
        /// before any subclass constructor body, so overrides cannot rely on subclass fields.
        /// </summary>
        protected virtual void InitControls()
        {
            advControlStep = new AdxControls.Label();
            advControlStep.AutoSize = true;
            advControlStep.LabelType = AdxControls.LabelType.Title;

            advControlCaption = new AdxControls.Label();
            advControlCaption.AutoSize = true;
            advControlCaption.LabelType = AdxControls.LabelType.Title;

            advControlCaptionToolTip = new InfoTip();
            advControlCaptionToolTip.TabStop = false;
        }

        /// <summary>
        /// A non-null Parent is the test for "currently added". For example, a 30-pixel-tall panel
        /// with a step label 50 wide and 20 tall puts the step at (0,5) and the caption at x=54.
        /// The tooltip is bound to the caption only when both are added, and its own position is
        /// not set here.
        /// </summary>
        protected void UpdateControls()
        {
            Rectangle r = this.ClientRectangle;
            int leftOffset = 0;
            if (advControlStep.Parent != null)
            {
                int width = this.advControlStep.Width;
                this.advControlStep.Location = new Point(r.Left, (r.Height - this.advControlStep.Height) / 2);
                leftOffset = width + (4);
            }
            if (advControlCaption.Parent != null)
            {
                this.advControlCaption.Location = new Point(r.Left + leftOffset, (r.Height - this.advControlCaption.Height) / 2);
                if (advControlCaptionToolTip.Parent != null)
                    advControlCaptionToolTip.BindControl = advControlCaption;
            }
        }

        [Category("Custom"),
        Description("Step Text")]
        public string StepText
        {
            get { return emptyStepText; }
            set
            {
                emptyStepText = value;
                if (advControlStep != null)
                {
                    advControlStep.Text = value;
                    // Null or empty text removes the step label, so the caption moves to the left
                    // edge on the next layout.
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (advControlStep.Parent == null)
                            this.Controls.Add(advControlStep);
                    }
                    else
                        this.Controls.Remove(advControlStep);
                    UpdateControls();
                }
            }
        }

        [Category("Custom"),
        Description("Caption Text")]
        public string CaptionText
        {
            get { return emptyCaptionText; }
            set
            {
                emptyCaptionText = value;
                if (advControlCaption != null)
                {
                    advControlCaption.Text = value;
                    if (!string.IsNullOrEmpty(value))
                    {

                        if (advControlCaption.Parent == null)
                            this.Controls.Add(advControlCaption);
                    }
                    else
                        this.Controls.Remove(advControlCaption);
                    UpdateControls();
                }
            }
        }

        [Category("Custom"),
        Description("Caption ToolTip Visible")]
        public bool CaptionToolTipVisible
        {
            get { return visibleToolTip; }
            set
            {
                visibleToolTip = value;
                if (advControlCaptionToolTip != null)
                {
                    advControlCaptionToolTip.Visible = value;
                    // InfoTipType is set to Help on every assignment, whether the value is true or
                    // false.
                    advControlCaptionToolTip.InfoTipType = InfoTipType.Help;
                    if (value)
                    {
                        if (advControlCaptionToolTip.Parent == null)
                            this.Controls.Add(advControlCaptionToolTip);
                    }
                    else
                        this.Controls.Remove(advControlCaptionToolTip);
                    UpdateControls();
                }
            }
        }

        [Category("Custom"),
        Description("Caption SuperTipImage"),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image CaptionSuperToolTipImage
        {
            get { return advControlCaptionToolTip.SuperTipImage; }
            set
            {
                // A null value leaves the current image in place; the getter reads the tooltip
                // directly.
                if ((advControlCaptionToolTip != null) && (value != null))
                {
                    advControlCaptionToolTip.SuperTipImage = value;
                    UpdateControls();
                }
            }
        }

        [Category("Custom"),
        Description("Caption SuperTip Text"),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string CaptionSuperToolTipText
        {
            get { return captionSuperToolTipText; }
            set
            {
                captionSuperToolTipText = value;
                // Only non-empty text is pushed to the tooltip; null or empty text is stored in
                // the field but leaves the previous tooltip text unchanged.
                if (!string.IsNullOrEmpty(captionSuperToolTipText))
                {
                    AdxControls.Utils.SetTooltip(advControlCaptionToolTip, captionSuperToolTipText);
                    UpdateControls();
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.UpdateControls();
        }

        /// <summary>
        /// Hides Control.Enabled instead of overriding it. The setter enables or disables each
        /// child but never the panel itself, the getter returns the base value, and calls made
        /// through a Control reference reach the base property.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                foreach (Control control in Controls)
                    control.Enabled = value;
            }
        }
    }
}
