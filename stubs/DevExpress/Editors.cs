// Stand-in for DevExpress (DevExpress.XtraEditors): the editor controls the add-in uses, each built
// on the nearest WinForms control; only the members the add-in uses.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { Default, MiddleCenter }
    public enum LabelAutoSizeMode { Default, None, Vertical }

    /// <summary>
    /// A plain WinForms Form, with no skinned title bar. DevExpress's XtraForm paints one to match
    /// its look and feel.
    /// </summary>
    public class XtraForm : Form
    {
    }

    public class XtraUserControl : UserControl
    {
        public XtraUserControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Appearance = new AppearanceObject();
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
            LookAndFeel = new UserLookAndFeel();
        }

        public AppearanceObject Appearance { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
    }

    /// <summary>Plain panel that designer code initializes through ISupportInitialize.</summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class GroupControl : GroupBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>
    /// Label that sizes itself to its text (LabelAutoSizeMode.Default), keeps its size (None), or
    /// keeps its width and grows in height to the wrapped text (Vertical).
    /// </summary>
    public class LabelControl : Label
    {
        private LabelAutoSizeMode autoSizeMode;

        public LabelControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            AutoSize = true;
            Appearance = new AppearanceObject();
            Appearance.Changed += (s, e) => applyAppearance();
            LookAndFeel = new UserLookAndFeel();
        }

        public AppearanceObject Appearance { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
        /// <summary>
        /// Only stored: the label shows any tags in its text just as written. DevExpress's
        /// LabelControl renders them as formatting when this is true.
        /// </summary>
        public bool AllowHtmlString { get; set; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set
            {
                autoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Default;
                fitHeight();
            }
        }

        private void applyAppearance()
        {
            Appearance.ApplyTo(this);
            if (Appearance.TextOptions.HAlignment == HorzAlignment.Center)
                TextAlign = ContentAlignment.TopCenter;
        }

        private void fitHeight()
        {
            if (autoSizeMode == LabelAutoSizeMode.Vertical)
                Height = TextRenderer.MeasureText(Text, Font, new Size(Width, int.MaxValue), TextFormatFlags.WordBreak).Height;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            fitHeight();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            fitHeight();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            fitHeight();
        }
    }

    public class SimpleButton : Button
    {
        private BorderStyles buttonStyle;
        private ImageLocation imageLocation;

        public SimpleButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Appearance = new AppearanceObject();
            Appearance.Changed += (s, e) => applyAppearance();
            LookAndFeel = new UserLookAndFeel();
        }

        public AppearanceObject Appearance { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
        public DefaultBoolean ShowFocusRectangle { get; set; }

        public bool AllowFocus
        {
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        /// <summary>HotFlat and NoBorder draw the button flat; NoBorder without a frame.</summary>
        public BorderStyles ButtonStyle
        {
            get { return buttonStyle; }
            set
            {
                buttonStyle = value;
                if (value != BorderStyles.Default)
                    FlatStyle = FlatStyle.Flat;
                applyAppearance();
            }
        }

        public ImageLocation ImageLocation
        {
            get { return imageLocation; }
            set
            {
                imageLocation = value;
                if (value == ImageLocation.MiddleCenter)
                    ImageAlign = ContentAlignment.MiddleCenter;
            }
        }

        protected override bool ShowFocusCues
        {
            get { return ShowFocusRectangle != DefaultBoolean.False && base.ShowFocusCues; }
        }

        private void applyAppearance()
        {
            Appearance.ApplyTo(this);
            if (FlatStyle != FlatStyle.Flat)
                return;
            // A flat frame can't be transparent: no frame is drawn instead.
            Color border = Appearance.BorderColor;
            if (buttonStyle == BorderStyles.NoBorder || border.A == 0 && !border.IsEmpty)
                FlatAppearance.BorderSize = 0;
            else if (!border.IsEmpty)
                FlatAppearance.BorderColor = border;
        }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties = new CheckEditProperties(this);
        }

        public CheckEditProperties Properties { get; private set; }
        public bool AutoSizeInLayoutControl { get; set; }

        /// <summary>
        /// Draws the caption beside the check mark, centred on the box's height, when the box is no
        /// taller than a line of text: Mono's check box then leaves the caption out.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Height <= Font.Height)
                TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(15, 0, Width - 15, Height), ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.NoClipping);
        }
    }

    /// <summary>Progress bar whose Position stays within Minimum..Maximum.</summary>
    public class ProgressBarControl : ProgressBar
    {
        public ProgressBarControl()
        {
            Properties = new ProgressBarProperties(this);
        }

        public ProgressBarProperties Properties { get; private set; }

        public int Position
        {
            get { return Value; }
            set { Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        }
    }

    /// <summary>Picture box showing EditValue, with the super tooltip of its ToolTipController.</summary>
    public class PictureEdit : PictureBox
    {
        private object editValue;
        private SuperToolTip superTip;
        private ToolTipController toolTipController;

        public PictureEdit()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Properties = new PictureEditProperties(this);
        }

        public PictureEditProperties Properties { get; private set; }

        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                // Only an Image is shown; any other value, such as a byte array, clears the
                // picture. DevExpress's PictureEdit also loads a picture from image bytes.
                Image = value as Image;
            }
        }

        public ToolTipController ToolTipController
        {
            get { return toolTipController; }
            set
            {
                toolTipController = value;
                registerSuperTip();
            }
        }

        public SuperToolTip SuperTip
        {
            get { return superTip; }
            set
            {
                superTip = value;
                registerSuperTip();
            }
        }

        private void registerSuperTip()
        {
            if (superTip != null)
                (toolTipController ?? ToolTipController.DefaultController).SetSuperTip(this, superTip);
        }
    }

    /// <summary>
    /// Text box with buttons (Properties.Buttons) at its right or left side. A click on a button,
    /// or its shortcut key in the text box, raises ButtonClick with that button.
    /// </summary>
    public class ButtonEdit : Control
    {
        private readonly TextBox textBox = new TextBox();
        private readonly ToolTip buttonTips = new ToolTip();

        public ButtonEdit()
        {
            Properties = new ButtonEditProperties(this);
            BackColor = SystemColors.Window;
            Padding = new Padding(3);
            textBox.BorderStyle = BorderStyle.None;
            textBox.Dock = DockStyle.Fill;
            textBox.TextChanged += (s, e) => OnTextChanged(e);
            textBox.KeyDown += onTextBoxKeyDown;
            Controls.Add(textBox);
        }

        public event ButtonPressedEventHandler ButtonClick;

        public ButtonEditProperties Properties { get; private set; }

        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>
        /// Reads back the text, so setting null comes back as an empty string and any other value
        /// comes back as its ToString text. DevExpress's editors return the value that was set,
        /// null included.
        /// </summary>
        public object EditValue
        {
            get { return Text; }
            set { Text = value == null ? string.Empty : value.ToString(); }
        }

        public int SelectionStart
        {
            get { return textBox.SelectionStart; }
            set { textBox.SelectionStart = value; }
        }

        public void SelectAll()
        {
            textBox.SelectAll();
        }

        protected virtual void OnButtonClick(ButtonPressedEventArgs e)
        {
            if (ButtonClick != null)
                ButtonClick(this, e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            textBox.Focus();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
        }

        /// <summary>Puts one WinForms button per visible editor button beside the text box.</summary>
        internal void LayoutButtons()
        {
            for (int i = Controls.Count - 1; i >= 0; i--)
                if (Controls[i] != textBox)
                {
                    Control old = Controls[i];
                    Controls.RemoveAt(i);
                    old.Dispose();
                }
            foreach (EditorButton editorButton in Properties.Buttons)
            {
                if (!editorButton.Visible)
                    continue;
                EditorButton pressed = editorButton;
                var button = new Button
                {
                    Text = editorButton.Caption,
                    Image = editorButton.Image,
                    Enabled = editorButton.Enabled,
                    TabStop = false,
                    FlatStyle = FlatStyle.Flat,
                    Dock = editorButton.IsLeft ? DockStyle.Left : DockStyle.Right,
                    Width = Math.Max(editorButton.Width, editorButton.Image != null ? editorButton.Image.Width + 4 : 0),
                };
                button.FlatAppearance.BorderSize = 0;
                button.Click += (s, e) => OnButtonClick(new ButtonPressedEventArgs(pressed));
                buttonTips.SetToolTip(button, editorButton.ToolTip);
                Controls.Add(button);
            }
        }

        private void onTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            foreach (EditorButton editorButton in Properties.Buttons)
                if (editorButton.Enabled && editorButton.Shortcut != null && editorButton.Shortcut.Key == e.KeyData)
                {
                    e.Handled = true;
                    OnButtonClick(new ButtonPressedEventArgs(editorButton));
                    return;
                }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, HotFlat, NoBorder }
    public enum ButtonPredefines { Glyph }
    public enum PictureSizeMode { Clip }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; private set; }
    }

    /// <summary>A button of a ButtonEdit; changing its Width lays the editor out again.</summary>
    public class EditorButton
    {
        private int width;

        /// <summary>
        /// imageLocation, appearance, tag and superTip are ignored here.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, AppearanceObject appearance,
            string toolTip, object tag, object superTip)
        {
            Kind = kind;
            Caption = caption;
            this.width = width;
            Enabled = enabled;
            Visible = visible;
            IsLeft = isLeft;
            Image = image;
            Shortcut = shortcut;
            ToolTip = toolTip;
        }

        internal ButtonEdit Owner { get; set; }
        public ButtonPredefines Kind { get; private set; }
        /// <summary>
        /// Only Width can change after construction, and setting it lays the editor out again. In
        /// DevExpress, Caption, Enabled, Visible and the other button properties can be set too,
        /// and the editor updates to match.
        /// </summary>
        public string Caption { get; private set; }
        public bool Enabled { get; private set; }
        public bool Visible { get; private set; }
        public bool IsLeft { get; private set; }
        public Image Image { get; private set; }
        public KeyShortcut Shortcut { get; private set; }
        public string ToolTip { get; private set; }

        public int Width
        {
            get { return width; }
            set
            {
                width = value;
                if (Owner != null)
                    Owner.LayoutButtons();
            }
        }
    }

    public class EditorButtonCollection : System.Collections.ObjectModel.Collection<EditorButton>
    {
        private readonly ButtonEdit owner;

        internal EditorButtonCollection(ButtonEdit owner)
        {
            this.owner = owner;
        }

        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons)
            {
                button.Owner = owner;
                Items.Add(button);
            }
            owner.LayoutButtons();
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
            owner.LayoutButtons();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.LayoutButtons();
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The Properties object of an editor: its appearance, initialized through ISupportInitialize.</summary>
    public class EditorProperties : ISupportInitialize
    {
        internal EditorProperties(Control owner)
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += (s, e) => Appearance.ApplyTo(owner);
        }

        public AppearanceObject Appearance { get; private set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class CheckEditProperties : EditorProperties
    {
        private readonly CheckEdit owner;

        internal CheckEditProperties(CheckEdit owner) : base(owner)
        {
            this.owner = owner;
        }

        public bool AutoHeight { get; set; }

        /// <summary>The check box sizes itself to its caption.</summary>
        public bool AutoWidth
        {
            get { return owner.AutoSize; }
            set { owner.AutoSize = value; }
        }

        public string Caption
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }
    }

    public class ProgressBarProperties : EditorProperties
    {
        private readonly ProgressBar owner;

        internal ProgressBarProperties(ProgressBar owner) : base(owner)
        {
            this.owner = owner;
        }

        public int Minimum { get { return owner.Minimum; } set { owner.Minimum = value; } }
        public int Maximum { get { return owner.Maximum; } set { owner.Maximum = value; } }
        public int Step { get { return owner.Step; } set { owner.Step = value; } }
    }

    public class PictureEditProperties : EditorProperties
    {
        private readonly PictureBox owner;
        private BorderStyles borderStyle;

        internal PictureEditProperties(PictureBox owner) : base(owner)
        {
            this.owner = owner;
        }

        public bool AllowFocused { get; set; }
        public DefaultBoolean AllowScrollOnMouseWheel { get; set; }
        public bool AllowScrollViaMouseDrag { get; set; }
        public DefaultBoolean AllowZoomOnMouseWheel { get; set; }
        public bool ReadOnly { get; set; }
        /// <summary>
        /// Only stored: the picture box shows no context menu whatever ShowMenu says. DevExpress's
        /// PictureEdit opens one with commands such as cut, copy, paste, load and save.
        /// </summary>
        public bool ShowMenu { get; set; }
        public DefaultBoolean ShowZoomSubMenu { get; set; }

        /// <summary>Clip shows the picture at its own size from the top left corner.</summary>
        public PictureSizeMode SizeMode { get; set; }

        public BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                owner.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }
    }

    public class ButtonEditProperties : EditorProperties
    {
        internal ButtonEditProperties(ButtonEdit owner) : base(owner)
        {
            Buttons = new EditorButtonCollection(owner);
        }

        public EditorButtonCollection Buttons { get; private set; }
    }
}
