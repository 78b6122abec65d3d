using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace ObroVik.AddIns.Templates
{
    /// <summary>
    /// The frame of an add-in dialog: InnerPanel holds the dialog's own controls; below it sit the
    /// command bar (About, Help, Support, Options, Activation), the logo and the OK and Cancel
    /// buttons. The command bar reads the Show*Button properties of this frame by reflection.
    /// </summary>
    public class DialogTemplate : XtraUserControl
    {
        private BarItemVisibility showActivateButton = BarItemVisibility.Always;
        private BarItemVisibility showHelpButton = BarItemVisibility.Always;
        private BarItemVisibility showOptionsButton = BarItemVisibility.Never;
        private readonly pnlCommandBar commandBar;

        public event EventHandler AdxOkClick;
        public event EventHandler AdxAboutClick;
        public event EventHandler AdxHelpClick;
        public event EventHandler AdxSupportClick;
        public event EventHandler AdxActivateClick;
        public event EventHandler AdxLogoClick;

        public DialogTemplate()
        {
            InnerPanel = new PanelControl { Dock = DockStyle.Fill };
            ButtonOK = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            ButtonCancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            PictureBox logo = new PictureBox { Dock = DockStyle.Left, Width = 24, Cursor = Cursors.Hand };
            // The command bar reads the Show*Button values while it is built, so they are set first.
            commandBar = new pnlCommandBar(this) { Dock = DockStyle.Top, Height = 44 };

            // Docking goes from the last control added to the first: the command bar takes the
            // footer's whole top row, the logo and the buttons share the row below it.
            Panel footer = new Panel { Dock = DockStyle.Bottom, Height = 76 };
            footer.Controls.AddRange(new Control[] { logo, ButtonOK, ButtonCancel, commandBar });
            Controls.AddRange(new Control[] { InnerPanel, footer });
            Padding = new Padding(6);

            ButtonOK.Click += (s, e) => raise(AdxOkClick);
            logo.Click += (s, e) => raise(AdxLogoClick);
            commandBar.btnAbout.ItemClick += (s, e) => raise(AdxAboutClick);
            commandBar.btnHelp.ItemClick += (s, e) => raise(AdxHelpClick);
            commandBar.btnSupport.ItemClick += (s, e) => raise(AdxSupportClick);
            commandBar.btnReg.ItemClick += (s, e) => raise(AdxActivateClick);
        }

        public PanelControl InnerPanel { get; private set; }
        public SimpleButton ButtonOK { get; private set; }
        public SimpleButton ButtonCancel { get; private set; }

        public bool EnableOkButton
        {
            get { return ButtonOK.Enabled; }
            set { ButtonOK.Enabled = value; }
        }

        public string TextOkButton
        {
            get { return ButtonOK.Text; }
            set { ButtonOK.Text = value; }
        }

        public BarItemVisibility ShowActivateButton
        {
            get { return showActivateButton; }
            set { showActivateButton = value; commandBar.UpdateState(); }
        }

        public BarItemVisibility ShowHelpButton
        {
            get { return showHelpButton; }
            set { showHelpButton = value; commandBar.UpdateState(); }
        }

        public BarItemVisibility ShowOptionsButton
        {
            get { return showOptionsButton; }
            set { showOptionsButton = value; commandBar.UpdateState(); }
        }

        public BarItemVisibility ShowSupportButton
        {
            get { return commandBar.btnSupport.Visibility; }
            set { commandBar.btnSupport.Visibility = value; }
        }

        private void raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
