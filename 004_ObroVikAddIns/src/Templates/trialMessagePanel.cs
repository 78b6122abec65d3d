/*
 * Shows a trial reminder panel with the days left, a buy link, and a countdown that must finish
 * before a Continue button appears. The constructor stores its arguments, builds the designer
 * controls, shows the one picture that matches the system DPI, fills in the texts and starts a
 * one-second timer. The panel becomes visible only when the start count is 10, 20 or 30. Each tick
 * lowers the shared tickCounter until it reaches zero, then replaces the counter label with
 * Continue, whose click raises OnMessagePanelClosed and hides the panel.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraWaitForm;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace ObroVik.AddIns.Templates
{
    public class trialMessagePanel : XtraUserControl
    {
        /// <summary>
        /// Browsable makes the event show up in the designer's property grid. It is raised only
        /// from the Continue click, before the panel hides itself.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public event EventHandler OnMessagePanelClosed;
        #region Constructors
        Timer myTimer = new Timer();
        /// <summary>
        /// Seconds left in the countdown. It starts at 5 and InitControls raises it to 7 for the
        /// start counts that show the panel.
        /// </summary>
        private int tickCounter = 5;
        private int daysCounter = 0;
        private int startCounter = 0;
        bool isCollection = false;
        string linkBuyPage = string.Empty;

        Color linesColor = Color.FromArgb(225, 225, 225);
        private PictureBox picBox96;
        private LabelControl lbTrialEvaluation;
        private LabelControl lbTrialBuyLicense;
        private LabelControl lbTrialTick;
        private Button btnBuy;
        private DevExpress.XtraEditors.SimpleButton btnContinue;
        private LabelControl lbTrialEvaluationRight;
        private PictureBox picBox120;
        private PictureBox picBox144;
        private PictureBox picBox192;
        /// <summary>
        /// Y position of the separator line at 96 DPI. Higher DPI levels use the fixed values in
        /// OnPaint instead.
        /// </summary>
        private int headerHeight = 173;
        public trialMessagePanel(int start, int days, bool collection, string link)
        {
            // Hidden first so that InitControls alone decides whether the panel is shown.
            this.Visible = false;
            daysCounter = days;
            this.startCounter = start;
            this.isCollection = collection;
            this.linkBuyPage = link;
            InitializeComponent();
            InitDPI();
            InitControls();
            ApplyDefaultSkinStyle();
            
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // Set after InitControls, so the label shows the countdown already adjusted to 5 or 7.
            lbTrialTick.Text = tickCounter.ToString();
            myTimer.Tick += new EventHandler(OnTimerTick);
            myTimer.Interval = 1000;
            myTimer.Start();
        }
        #endregion

        #region Methods
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The two evaluation labels are centred as one block. With Width 399 and widths 121
            // and 175, the left label goes to x 51 (integer division) and the right one starts at
            // its Right edge, 172.
            int fullWidth = lbTrialEvaluation.Width + lbTrialEvaluationRight.Width;
            lbTrialEvaluation.Location = new Point(Convert.ToInt32((Width - fullWidth) / 2), lbTrialEvaluation.Top);
            lbTrialEvaluationRight.Location = new Point(lbTrialEvaluation.Right, lbTrialEvaluation.Top);

            picBox96.Location = new Point(Convert.ToInt32((Width - picBox96.Width) / 2), picBox96.Top);       
            picBox120.Location = new Point(Convert.ToInt32((Width - picBox120.Width) / 2), picBox120.Top);
            picBox144.Location = new Point(Convert.ToInt32((Width - picBox144.Width) / 2), picBox144.Top);
            // This box is moved 10 pixels above its current Top, so the shift adds up on every
            // size change.
            picBox192.Location = new Point(Convert.ToInt32((Width - picBox192.Width) / 2), picBox192.Top-10);
            lbTrialBuyLicense.Location = new Point(Convert.ToInt32((Width - lbTrialBuyLicense.Width) / 2), lbTrialBuyLicense.Top);
            btnBuy.Location = new Point(Convert.ToInt32((Width - btnBuy.Width) / 2), btnBuy.Top);
            lbTrialTick.Location = new Point(Convert.ToInt32((Width - lbTrialTick.Width) / 2), lbTrialTick.Top);
            btnContinue.Location = new Point(Convert.ToInt32((Width - btnContinue.Width) / 2), btnContinue.Top);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Pen pen = new Pen(linesColor);
            // Draws a line as wide as btnBuy. Its y is chosen by the highest DPI level reached,
            // for example 340 at 192 DPI or higher and 173 below 120 DPI.
            if (ObroVik.AddIns.Common.Windows.WinAPI.GetSystemDpi >= 192.0)
                e.Graphics.DrawLine(pen, new Point(btnBuy.Location.X, 340), new Point(btnBuy.Location.X + btnBuy.Width, 340));
            else if (ObroVik.AddIns.Common.Windows.WinAPI.GetSystemDpi >= 144.0)
                e.Graphics.DrawLine(pen, new Point(btnBuy.Location.X, 259), new Point(btnBuy.Location.X + btnBuy.Width, 259));
            else if (ObroVik.AddIns.Common.Windows.WinAPI.GetSystemDpi >= 120.0)
                e.Graphics.DrawLine(pen, new Point(btnBuy.Location.X, 215), new Point(btnBuy.Location.X + btnBuy.Width, 215));
            else 
                e.Graphics.DrawLine(pen, new Point(btnBuy.Location.X, headerHeight), new Point(btnBuy.Location.X + btnBuy.Width, headerHeight));
            pen.Dispose();
        }
        private void InitDPI()
        {
            // Exactly one picture box becomes visible. A system DPI of 150 selects picBox144, and
            // anything below 120 falls back to picBox96.
            if (ObroVik.AddIns.Common.Windows.WinAPI.GetSystemDpi >= 192)
                picBox192.Visible = true;
            else if (ObroVik.AddIns.Common.Windows.WinAPI.GetSystemDpi >= 144)
                picBox144.Visible = true;
            else if (ObroVik.AddIns.Common.Windows.WinAPI.GetSystemDpi >= 120)
                picBox120.Visible = true;
            else
                picBox96.Visible = true;
        }

        private void InitControls()
        {
            if (isCollection)
            {
                lbTrialBuyLicense.Text ="Buy a license for Ultimate Suite now and save $50";
            }
            else
            {
                lbTrialBuyLicense.Text = "Get a license with a 20% discount";
            }
            // Appends the start count to the buy URL, so a start of 20 adds "20".
            linkBuyPage = linkBuyPage + startCounter.ToString();
            // A days count above 1 gives, for example, " 5 days left". Any value of 1 or less,
            // including 0 or a negative number, shows " 1 day left".
            lbTrialEvaluationRight.Text = (daysCounter > 1) ? " " + daysCounter.ToString() + " days left" : " 1 day left";
            // Only start counts of 10, 20 and 30 show the panel, with a 7-second countdown. Every
            // other value leaves it hidden with the default 5.
            switch (startCounter)
            {
                case 10:
                    tickCounter = 7;
                    Visible = true;
                    break;
                case 20:
                    tickCounter = 7;
                    Visible = true;
                    break;
                case 30:
                    tickCounter = 7;
                    Visible = true;
                    break;
                default:
                    break;
            }
        }
        private void ApplyDefaultSkinStyle()
        {

        }

        private void lbTrialEvaluation_Paint(object sender, PaintEventArgs e)
        {
            base.OnPaint(e);
            Font font = lbTrialEvaluation.Font;
            int width = lbTrialEvaluation.Size.Width;
            SizeF drawStringSize = new SizeF();
            // Measures the prefix with GenericTypographic so the coloured suffix can be drawn
            // right after it. Both strings are shifted 3 pixels left of the clip origin.
            drawStringSize = e.Graphics.MeasureString("Free evaluation:", 
                font, 
                Int32.MaxValue,
                System.Drawing.StringFormat.GenericTypographic);
            e.Graphics.DrawString("Free evaluation:", font, 
                    new System.Drawing.SolidBrush(Color.FromArgb(68, 68, 68)), new Point(e.ClipRectangle.X - 3, e.ClipRectangle.Y));
            e.Graphics.DrawString(" 7 days left", font,
                    new System.Drawing.SolidBrush(Color.FromArgb(244, 81, 30)), new Point(e.ClipRectangle.X + Convert.ToInt32(drawStringSize.Width) - 3, e.ClipRectangle.Y));
        }
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // The null check avoids invoking the event when no handler is attached. Subscribers
            // are notified before the panel is hidden.
            if (OnMessagePanelClosed != null)
                OnMessagePanelClosed(this, e);
            CloseTrialMessage();
        }

        private void CloseTrialMessage()
        {
            Visible = false;
        }

        private void OnTimerTick(Object sender, EventArgs e)
        {
            // The timer is stopped for each tick and restarted only while the count is above zero.
            // With a start of 5, the label shows 4 to 0 over five ticks, and on the sixth tick
            // Continue appears and the timer stays stopped.
            myTimer.Stop();
            if (tickCounter > 0)
            {
                tickCounter--;
                lbTrialTick.Text = tickCounter.ToString();
                myTimer.Enabled = true;
            }
            else
            {
                lbTrialTick.Visible = false;
                btnContinue.Visible = true;
            }
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            // Hands the URL to the shell, which opens it with the registered handler, usually the
            // default browser.
            System.Diagnostics.Process.Start(linkBuyPage);
        }
        #endregion

        #region Fields
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The timer and the pen-free controls
            // are released through base.Dispose and the Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(trialMessagePanel));
            this.picBox96 = new System.Windows.Forms.PictureBox();
            this.lbTrialEvaluation = new DevExpress.XtraEditors.LabelControl();
            this.lbTrialBuyLicense = new DevExpress.XtraEditors.LabelControl();
            this.lbTrialTick = new DevExpress.XtraEditors.LabelControl();
            this.btnBuy = new System.Windows.Forms.Button();
            this.btnContinue = new DevExpress.XtraEditors.SimpleButton();
            this.lbTrialEvaluationRight = new DevExpress.XtraEditors.LabelControl();
            this.picBox120 = new System.Windows.Forms.PictureBox();
            this.picBox144 = new System.Windows.Forms.PictureBox();
            this.picBox192 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picBox96)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox120)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox144)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox192)).BeginInit();
            this.SuspendLayout();
            // 
            // picBox96
            // 
            this.picBox96.Image = ((System.Drawing.Image)(resources.GetObject("picBox96.Image")));
            this.picBox96.InitialImage = null;
            this.picBox96.Location = new System.Drawing.Point(181, 72);
            this.picBox96.Name = "picBox96";
            this.picBox96.Size = new System.Drawing.Size(36, 36);
            this.picBox96.TabIndex = 0;
            this.picBox96.TabStop = false;
            this.picBox96.Visible = false;
            // 
            // lbTrialEvaluation
            // 
            this.lbTrialEvaluation.Appearance.Font = new System.Drawing.Font("Segoe UI", 22.5F);
            this.lbTrialEvaluation.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.lbTrialEvaluation.Location = new System.Drawing.Point(95, 111);
            this.lbTrialEvaluation.Name = "lbTrialEvaluation";
            this.lbTrialEvaluation.Size = new System.Drawing.Size(121, 41);
            this.lbTrialEvaluation.TabIndex = 1;
            this.lbTrialEvaluation.Text = "Free trial:";
            // 
            // lbTrialBuyLicense
            // 
            this.lbTrialBuyLicense.Appearance.Font = new System.Drawing.Font("Segoe UI", 13.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbTrialBuyLicense.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.lbTrialBuyLicense.Location = new System.Drawing.Point(3, 190);
            this.lbTrialBuyLicense.Name = "lbTrialBuyLicense";
            this.lbTrialBuyLicense.Size = new System.Drawing.Size(392, 25);
            this.lbTrialBuyLicense.TabIndex = 2;
            this.lbTrialBuyLicense.Text = "Buy a license for Ultimate Suite now and save $50";
            // 
            // lbTrialTick
            // 
            this.lbTrialTick.Appearance.Font = new System.Drawing.Font("Segoe UI", 45F);
            this.lbTrialTick.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.lbTrialTick.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lbTrialTick.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lbTrialTick.Location = new System.Drawing.Point(137, 294);
            this.lbTrialTick.Name = "lbTrialTick";
            this.lbTrialTick.Size = new System.Drawing.Size(120, 81);
            this.lbTrialTick.TabIndex = 3;
            this.lbTrialTick.Text = "1";
            // 
            // btnBuy
            // 
            this.btnBuy.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(204)))), ((int)(((byte)(113)))));
            this.btnBuy.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBuy.FlatAppearance.BorderSize = 0;
            this.btnBuy.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(201)))), ((int)(((byte)(175)))));
            this.btnBuy.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(201)))), ((int)(((byte)(175)))));
            this.btnBuy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBuy.Font = new System.Drawing.Font("Segoe UI Semibold", 13.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnBuy.ForeColor = System.Drawing.Color.White;
            this.btnBuy.Location = new System.Drawing.Point(112, 228);
            this.btnBuy.Name = "btnBuy";
            this.btnBuy.Size = new System.Drawing.Size(174, 42);
            this.btnBuy.TabIndex = 4;
            this.btnBuy.Text = "Buy license >>";
            this.btnBuy.UseVisualStyleBackColor = false;
            this.btnBuy.Click += new System.EventHandler(this.btnBuy_Click);
            // 
            // btnContinue
            // 
            this.btnContinue.Appearance.BorderColor = System.Drawing.Color.LightGray;
            this.btnContinue.Appearance.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnContinue.Appearance.ForeColor = System.Drawing.Color.Gray;
            this.btnContinue.Appearance.Options.UseBorderColor = true;
            this.btnContinue.Appearance.Options.UseFont = true;
            this.btnContinue.Appearance.Options.UseForeColor = true;
            this.btnContinue.Location = new System.Drawing.Point(162, 326);
            this.btnContinue.LookAndFeel.SkinName = "Blue_buttons";
            this.btnContinue.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.Default;
            this.btnContinue.Size = new System.Drawing.Size(74, 22);
            this.btnContinue.TabIndex = 5;
            this.btnContinue.Text = "Continue";
            this.btnContinue.Visible = false;
            this.btnContinue.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // lbTrialEvaluationRight
            // 
            this.lbTrialEvaluationRight.Appearance.Font = new System.Drawing.Font("Segoe UI", 22.5F);
            this.lbTrialEvaluationRight.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(81)))), ((int)(((byte)(30)))));
            this.lbTrialEvaluationRight.Location = new System.Drawing.Point(216, 111);
            this.lbTrialEvaluationRight.Name = "lbTrialEvaluationRight";
            this.lbTrialEvaluationRight.Size = new System.Drawing.Size(175, 41);
            this.lbTrialEvaluationRight.TabIndex = 6;
            this.lbTrialEvaluationRight.Text = " 150 days left";
            // 
            // picBox120
            // 
            this.picBox120.Image = ((System.Drawing.Image)(resources.GetObject("picBox120.Image")));
            this.picBox120.InitialImage = null;
            this.picBox120.Location = new System.Drawing.Point(223, 61);
            this.picBox120.Name = "picBox120";
            this.picBox120.Size = new System.Drawing.Size(36, 36);
            this.picBox120.TabIndex = 7;
            this.picBox120.TabStop = false;
            this.picBox120.Visible = false;
            // 
            // picBox144
            // 
            this.picBox144.Image = ((System.Drawing.Image)(resources.GetObject("picBox144.Image")));
            this.picBox144.Location = new System.Drawing.Point(265, 52);
            this.picBox144.Name = "picBox144";
            this.picBox144.Size = new System.Drawing.Size(36, 36);
            this.picBox144.TabIndex = 8;
            this.picBox144.TabStop = false;
            this.picBox144.Visible = false;
            // 
            // picBox192
            // 
            this.picBox192.Image = ((System.Drawing.Image)(resources.GetObject("picBox192.Image")));
            this.picBox192.Location = new System.Drawing.Point(307, 40);
            this.picBox192.Name = "picBox192";
            this.picBox192.Size = new System.Drawing.Size(36, 36);
            this.picBox192.TabIndex = 9;
            this.picBox192.TabStop = false;
            this.picBox192.Visible = false;
            // 
            // trialMessagePanel
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.picBox192);
            this.Controls.Add(this.picBox144);
            this.Controls.Add(this.picBox120);
            this.Controls.Add(this.lbTrialEvaluationRight);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.btnBuy);
            this.Controls.Add(this.lbTrialTick);
            this.Controls.Add(this.lbTrialBuyLicense);
            this.Controls.Add(this.lbTrialEvaluation);
            this.Controls.Add(this.picBox96);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "trialMessagePanel";
            this.Size = new System.Drawing.Size(399, 393);
            ((System.ComponentModel.ISupportInitialize)(this.picBox96)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox120)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox144)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox192)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
