/*
 * A fixed-size dialog with a text label and OK and Cancel buttons on a stretched background image.
 * The three properties write straight through to the controls, replacing the designer's default
 * texts, and read back from them. Because the buttons carry DialogResult values, a click closes a
 * modal dialog with OK or Cancel.
 */
using DevExpress.XtraEditors;

namespace ObroVik.AddIns.Templates
{
    public class MessageBoxForm : System.Windows.Forms.Form
    {
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private SimpleButton btnCancel;
        private SimpleButton btnOk;
        private DevExpress.XtraEditors.LabelControl lblText;
        private string captionOk = "Ok";
        private string captionCancel = "Cancel";
        private string messageText = "";

        private System.ComponentModel.IContainer components = null;

        public MessageBoxForm()
        {
            InitializeComponent();
        }        

        public string CaptionOk
        {
            get { return btnOk.Text; }
            set { btnOk.Text = captionOk = value;}
        }

        public string CaptionCancel
        {
            get { return btnCancel.Text; }
            set { btnCancel.Text = captionCancel = value;}
        }

        public string MessageText
        {
            get { return lblText.Text; }
            set { lblText.Text = messageText = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// lblText allows HTML strings, so MessageText may carry the label's markup tags.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageBoxForm));
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.lblText = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(244)))), ((int)(((byte)(248)))));
            this.labelControl1.Location = new System.Drawing.Point(82, 103);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(178, 13);
            this.labelControl1.TabIndex = 7;
            this.labelControl1.Text = "* You will not see this message again";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(377, 98);
            this.btnCancel.LookAndFeel.SkinName = "Blue";
            this.btnCancel.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 24);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Join later";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(284, 98);
            this.btnOk.LookAndFeel.SkinName = "Blue";
            this.btnOk.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 24);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "Join now";
            // 
            // lblText
            // 
            this.lblText.AllowHtmlString = true;
            this.lblText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblText.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(244)))), ((int)(((byte)(248)))));
            this.lblText.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblText.Location = new System.Drawing.Point(82, 12);
            this.lblText.LookAndFeel.SkinName = "Blue";
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(375, 48);
            this.lblText.TabIndex = 4;
            this.lblText.Text = "We\'ll be glad to welcome you in our community with Microsoft Office news, \r\ntips a" +
    "nd raffles. \r\nClick like to get a special fan-only discount!\r\n";
            // 
            // MessageBoxForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(462, 132);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblText);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageBoxForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Redirecting to Ixnenex official Facebook page";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
