// Stand-in for DevExpress (DevExpress.Utils, DevExpress.Utils.Win): appearances, key shortcuts
// and super tooltips, built on WinForms; only the members the add-in uses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Win;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, False, True }
    public enum HorzAlignment { Default, Center }
    public enum WordWrap { Default, Wrap }
    public enum ToolTipStyle { Default, WindowsXP }
    public enum ToolTipType { Default, SuperTip }

    /// <summary>
    /// Colours, font and image of a control part. Each value is applied as soon as it is set (see
    /// ApplyTo); the Use* options only keep what the designer wrote.
    /// </summary>
    public class AppearanceObject
    {
        private Color backColor, foreColor, borderColor;
        private Font font;
        private Image image;

        public AppearanceObject()
        {
            Options = new AppearanceOptions();
            TextOptions = new TextOptions(this);
        }

        /// <summary>Raised after any value has changed; the owning control applies it.</summary>
        public event EventHandler Changed;

        public Color BackColor { get { return backColor; } set { backColor = value; OnChanged(); } }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; OnChanged(); } }
        public Color BorderColor { get { return borderColor; } set { borderColor = value; OnChanged(); } }
        public Font Font { get { return font; } set { font = value; OnChanged(); } }
        public Image Image { get { return image; } set { image = value; OnChanged(); } }
        public AppearanceOptions Options { get; private set; }
        public TextOptions TextOptions { get; private set; }

        internal void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        /// <summary>Gives the control the colours and font that have been set.</summary>
        internal void ApplyTo(Control control)
        {
            // ApplyTo copies only BackColor, ForeColor and Font, and it reads none of the
            // Options.Use* flags. BorderColor, Image and TextOptions can raise Changed but never
            // reach the control. In DevExpress, the Use* flags decide whether an appearance value
            // takes effect.
            if (!backColor.IsEmpty) control.BackColor = backColor;
            if (!foreColor.IsEmpty) control.ForeColor = foreColor;
            if (font != null) control.Font = font;
        }
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseImage { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        private readonly AppearanceObject owner;
        private HorzAlignment hAlignment;
        private WordWrap wordWrap;

        internal TextOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public HorzAlignment HAlignment { get { return hAlignment; } set { hAlignment = value; owner.OnChanged(); } }
        public WordWrap WordWrap { get { return wordWrap; } set { wordWrap = value; owner.OnChanged(); } }
    }

    /// <summary>The key that presses an editor button.</summary>
    public class KeyShortcut
    {
        public KeyShortcut(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; private set; }
    }

    /// <summary>Rich tooltip: a list of items, each with text and/or an image.</summary>
    public class SuperToolTip
    {
        public SuperToolTip()
        {
            Items = new List<ToolTipItem>();
        }

        public List<ToolTipItem> Items { get; private set; }
    }

    public class ToolTipItem
    {
        public ToolTipItem()
        {
            Appearance = new AppearanceObject();
        }

        public AppearanceObject Appearance { get; private set; }
        public Image Image { get; set; }
        public string Text { get; set; }
    }

    /// <summary>The control under the pointer and the tooltip it shows.</summary>
    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(Control control, SuperToolTip superTip)
        {
            Object = control;
            SuperTip = superTip;
        }

        public Control Object { get; private set; }
        public SuperToolTip SuperTip { get; private set; }
        /// <summary>
        /// ShowHint reads only SuperTip from this object, so setting ImmediateToolTip or ForcedShow
        /// changes nothing in this stub. In DevExpress, ImmediateToolTip shows the hint without the
        /// initial delay.
        /// </summary>
        public bool ImmediateToolTip { get; set; }
        public DefaultBoolean ForcedShow { get; set; }
    }

    /// <summary>
    /// Shows the super tooltips of the controls registered with it: after InitialDelay once the
    /// pointer enters the control, for AutoPopDelay, hidden when the pointer leaves; ShowHint
    /// shows one at once. The window is kept in the field toolWindow.
    /// </summary>
    public class ToolTipController : System.ComponentModel.Component
    {
        private static ToolTipController defaultController;
        private ToolTipControllerBaseWindow toolWindow;
        private readonly Timer showTimer = new Timer();
        private readonly Timer hideTimer = new Timer();
        private readonly Dictionary<Control, SuperToolTip> tips = new Dictionary<Control, SuperToolTip>();

        public ToolTipController()
        {
            AutoPopDelay = 5000;
            InitialDelay = 500;
            ReshowDelay = 100;
            showTimer.Tick += (s, e) =>
            {
                showTimer.Stop();
                if (ActiveObjectInfo != null)
                    ShowHint(ActiveObjectInfo);
            };
            hideTimer.Tick += (s, e) => HideHint();
        }

        public static ToolTipController DefaultController
        {
            get { return defaultController ?? (defaultController = new ToolTipController()); }
        }

        /// <summary>
        /// Of these values, only AutoPopDelay and InitialDelay drive the timers. ReshowDelay,
        /// ToolTipStyle and ToolTipType are kept but never read, so the delay and the tooltip
        /// window's look stay the same whatever they hold. In DevExpress, ReshowDelay times the
        /// next hint and the style and type change how the tooltip looks.
        /// </summary>
        public int AutoPopDelay { get; set; }
        public int InitialDelay { get; set; }
        public int ReshowDelay { get; set; }
        public ToolTipStyle ToolTipStyle { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public ToolTipControlInfo ActiveObjectInfo { get; private set; }

        internal void SetSuperTip(Control control, SuperToolTip superTip)
        {
            if (!tips.ContainsKey(control))
            {
                control.MouseEnter += onMouseEnter;
                control.MouseLeave += onMouseLeave;
            }
            tips[control] = superTip;
        }

        public void ShowHint(ToolTipControlInfo info)
        {
            if (toolWindow == null || toolWindow.IsDisposed)
                toolWindow = new ToolTipControllerBaseWindow();
            Point pointer = Cursor.Position;
            toolWindow.ShowTip(info.SuperTip, new Point(pointer.X, pointer.Y + 20));
            hideTimer.Stop();
            hideTimer.Interval = Math.Max(1, AutoPopDelay);
            hideTimer.Start();
        }

        private void HideHint()
        {
            hideTimer.Stop();
            if (toolWindow != null && !toolWindow.IsDisposed)
                toolWindow.Hide();
        }

        private void onMouseEnter(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            ActiveObjectInfo = new ToolTipControlInfo(control, tips[control]);
            showTimer.Interval = Math.Max(1, InitialDelay);
            showTimer.Start();
        }

        private void onMouseLeave(object sender, EventArgs e)
        {
            showTimer.Stop();
            HideHint();
        }
    }
}

namespace DevExpress.Utils.Win
{
    /// <summary>Borderless top-most window that draws a super tooltip's images and texts.</summary>
    public class ToolTipControllerBaseWindow : Form
    {
        private const int Indent = 4;
        private SuperToolTip superTip;

        public ToolTipControllerBaseWindow()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        internal void ShowTip(SuperToolTip tip, Point location)
        {
            superTip = tip;
            using (Graphics g = CreateGraphics())
                Bounds = new Rectangle(location, drawItems(g, false));
            Show();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            drawItems(e.Graphics, true);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
        }

        /// <summary>Lays the items out top to bottom, drawing them if asked; returns the size needed.</summary>
        private Size drawItems(Graphics g, bool draw)
        {
            int width = 0, y = Indent;
            if (superTip != null)
                foreach (ToolTipItem item in superTip.Items)
                {
                    Image image = item.Image ?? item.Appearance.Image;
                    if (image != null)
                    {
                        if (draw) g.DrawImage(image, Indent, y, image.Width, image.Height);
                        width = Math.Max(width, image.Width);
                        y += image.Height + Indent;
                    }
                    if (!string.IsNullOrEmpty(item.Text))
                    {
                        Font font = item.Appearance.Font ?? Font;
                        Size text = TextRenderer.MeasureText(g, item.Text, font);
                        if (draw) TextRenderer.DrawText(g, item.Text, font, new Point(Indent, y), ForeColor);
                        width = Math.Max(width, text.Width);
                        y += text.Height + Indent;
                    }
                }
            return new Size(width + 2 * Indent, Math.Max(y, 2 * Indent));
        }
    }
}
