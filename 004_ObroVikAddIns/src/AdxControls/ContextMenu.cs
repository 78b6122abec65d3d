using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using ObroVik.AddIns.Common;
using System.Runtime.InteropServices;
using ObroVik.AddIns.Styles;

namespace ObroVik.AddIns.AdxControls
{
#region ContextMenu	
#if !USEAPI
	/// <summary>
	/// The ContextMenu object is used to specify the shortcut menu for a control. 
	/// </summary>
    [ComVisible(false)]
	public class ContextMenu : ContextMenuStrip
	{
		private bool useDefaultStyle = true;
		[Category("Custom"), Description("Use default style")]
		public bool UseDefaultStyle
		{
			get { return this.useDefaultStyle; }
			set
			{
				this.useDefaultStyle = value;
				Invalidate();
			}
		}

        ContextMenuStyle currentStyle
        {
            get
            {
                if (this.UseDefaultStyle)
                    return StyleSet.Instance.ContextMenu;
                else
                    return Style;
            }
        }

		ContextMenuStyle contextMenuStyle = new ContextMenuStyle(StyleSet.Instance);
		[Category("Custom"), Description("Style"), TypeConverter(typeof(ExpandableObjectConverter)), EditorBrowsable(EditorBrowsableState.Always)]
		public ContextMenuStyle Style
		{
			get { return contextMenuStyle; }
			set {
				contextMenuStyle = value;
				Invalidate();
			}
		}		
        		
        /// <summary>
        /// Class constructor
        /// </summary>
		public ContextMenu()
		{
            this.Padding = new Padding(0);
            this.Margin = new Padding(0);
        }

		/// <summary>
		/// Retrieves the size of a rectangular area into which a control can be fitted
		/// </summary>
		public override Size  GetPreferredSize(Size proposedSize)
		{
			return base.GetPreferredSize(proposedSize);
		}
		
		/// <summary>
		/// The OnPaintBackground method fills the ContextMenu background
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains the event data</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Rectangle rect = ClientRectangle;
            Color color = currentStyle.GetBackColor(ControlState.Normal);
            if (Utils.IsEmptyColor(color))
                color = Color.White;
            SolidBrush brush = new SolidBrush(color);
            e.Graphics.FillRectangle(brush, rect);
            brush.Dispose(); brush = null;			
		}

		/// <summary>
		/// The OnPaint method fills the ContextMenu border
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains the event data</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Rectangle rect = ClientRectangle;
            Color color = currentStyle.GetBorderColor(ControlState.Normal);
            int width = currentStyle.GetBorderWidth(ControlState.Normal);
            if (Utils.IsEmptyColor(color))
                return;
            if (width <= 0)
                return;
			Pen pen = new Pen(color, width);
			e.Graphics.DrawRectangle(pen, new Rectangle(rect.X, rect.Y, rect.Width - width, rect.Height - width));
			pen.Dispose(); pen = null;
		}

        /// <summary>
        /// Returns a list of control's instances to compose a preview box on a style dialog
        /// </summary>
        public static System.Collections.Generic.List<Control> GetPreviewControls()
        {
            System.Collections.Generic.List<Control> controls = new System.Collections.Generic.List<Control>();
            AdxControls.Button button = new  AdxControls.Button();
            button.ButtonType = ButtonType.Default;
            button.WithArrow = true;
            button.Image = null;
            button.Text = null;
            button.Click += onButton1Click;
            controls.Add(button);
            return controls;
        }

        static void onButton1Click(object sender, EventArgs e)
        {
            // Context menu
            ContextMenu ctxMenu = new ContextMenu();
            ContextMenuItem ctxMenuItem1 = new ContextMenuItem();
            ctxMenuItem1.Text = "New template";
            ctxMenu.Items.Add(ctxMenuItem1);
            ContextMenuItem ctxMenuItem2 = new ContextMenuItem();
            ctxMenuItem2.Text = "New folder";
            ctxMenu.Items.Add(ctxMenuItem2);

            ContextMenuSeparator ctxMenuSeparator1 = new ContextMenuSeparator();
            ctxMenu.Items.Add(ctxMenuSeparator1);

            ContextMenuItem ctxMenuItem3 = new ContextMenuItem();
            ctxMenuItem3.Text = "Add to favorites";
            ctxMenuItem3.Enabled = false;
            ctxMenu.Items.Add(ctxMenuItem3);
            ContextMenuItem ctxMenuItem4 = new ContextMenuItem();
            ctxMenuItem4.Text = "New template";
            ctxMenuItem4.ShortcutKeys = Keys.Insert;
            ctxMenu.Items.Add(ctxMenuItem4);

            ContextMenuSeparator ctxMenuSeparator2 = new ContextMenuSeparator();
            ctxMenu.Items.Add(ctxMenuSeparator2);

            ContextMenuItem ctxMenuItem5 = new ContextMenuItem();
            ctxMenuItem5.Text = "Export to the selected folder";
            ctxMenuItem5.DropDownItems.Add(ctxMenuItem4);
            ctxMenu.Items.Add(ctxMenuItem5);
            
            ContextMenuItem ctxMenuItem6 = new ContextMenuItem();
            ctxMenuItem6.Text = "New template";
            ctxMenuItem6.Checked = true;
            ctxMenu.Items.Add(ctxMenuItem6);

            ContextMenuSeparator ctxMenuSeparator3 = new ContextMenuSeparator();
            ctxMenu.Items.Add(ctxMenuSeparator3);
            ContextMenuItem ctxMenuItem7 = new ContextMenuItem();
            ctxMenuItem7.Text = "New template";
            ctxMenuItem7.ShortcutKeys = Keys.Insert;
            ctxMenu.Items.Add(ctxMenuItem7);
            ContextMenuItem ctxMenuItem8 = new ContextMenuItem();
            ctxMenuItem8.Text = "New template";
            ctxMenuItem8.ShortcutKeys = Keys.A | Keys.Control;
            ctxMenu.Items.Add(ctxMenuItem8);

            ctxMenu.Show((sender as Button).PointToScreen(new Point(0, (sender as Button).Height)));
        }
	}
#endif
#endregion ContextMenu

#region TextBoxContextMenu
    /// <summary>
    /// TextBoxContextMenu object is used to specify the shortcut menu for a TextBox control. 
    /// </summary>
    [ComVisible(false)]
    public class TextBoxContextMenu : ContextMenu
    {
        System.Windows.Forms.TextBox parentTextBox;
        ContextMenuItem innerContextMenuUndo;
        ContextMenuSeparator innerContextMenuSeparator1;
        ContextMenuItem innerContextMenuCut;
        ContextMenuItem innerContextMenuCopy;
        ContextMenuItem innerContextMenuPaste;
        ContextMenuSeparator innerContextMenuSeparator2;
        ContextMenuItem innerContextMenuSelectAll;
        /// <summary>
        /// Class constructor
        /// </summary>
        public TextBoxContextMenu(System.Windows.Forms.TextBox _parentTextBox)
        {
            this.parentTextBox = _parentTextBox;

            ItemClicked += new ToolStripItemClickedEventHandler(onItemClicked);
            Opening += new System.ComponentModel.CancelEventHandler(onOpening);
            Opened += new EventHandler(onOpened);
            Closed += new ToolStripDropDownClosedEventHandler(onClosed);

            innerContextMenuUndo = new ContextMenuItem();
            innerContextMenuUndo.Text = "Undo";
            innerContextMenuUndo.ShortcutKeys = Keys.Control | Keys.Z;

            innerContextMenuSeparator1 = new ContextMenuSeparator();

            innerContextMenuCut = new ContextMenuItem();
            innerContextMenuCut.Text = "Cut";
            innerContextMenuCut.ShortcutKeys = Keys.Control | Keys.X;

            innerContextMenuCopy = new ContextMenuItem();
            innerContextMenuCopy.Text = "Copy";
            innerContextMenuCopy.ShortcutKeys = Keys.Control | Keys.C;

            innerContextMenuPaste = new ContextMenuItem();
            innerContextMenuPaste.Text = "Paste";
            innerContextMenuPaste.ShortcutKeys = Keys.Control | Keys.V;

            innerContextMenuSeparator2 = new ContextMenuSeparator();

            innerContextMenuSelectAll = new ContextMenuItem();
            innerContextMenuSelectAll.Text = "SelectAll";
            innerContextMenuSelectAll.ShortcutKeys = Keys.Control | Keys.A;

            Items.Add(innerContextMenuUndo);
            Items.Add(innerContextMenuSeparator1);
            Items.Add(innerContextMenuCut);
            Items.Add(innerContextMenuCopy);
            Items.Add(innerContextMenuPaste);
            Items.Add(innerContextMenuSeparator2);
            Items.Add(innerContextMenuSelectAll);
        }

        private void onItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == innerContextMenuUndo)
                parentTextBox.Undo();
            else if (e.ClickedItem == innerContextMenuCut)
                parentTextBox.Cut();
            else if (e.ClickedItem == innerContextMenuCopy)
                parentTextBox.Copy();
            else if (e.ClickedItem == innerContextMenuPaste)
                parentTextBox.Paste();
            else if (e.ClickedItem == innerContextMenuSelectAll)
                parentTextBox.SelectAll();
        }

        private void onClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            parentTextBox.Focus();
        }

        private void onOpened(object sender, EventArgs e)
        {
            Focus();
        }

        void onOpening(object sender, CancelEventArgs e)
        {
            bool sel = parentTextBox.SelectedText.Length != 0;
           
            innerContextMenuUndo.Enabled = parentTextBox.CanUndo;
            innerContextMenuCut.Enabled = sel;
            innerContextMenuCopy.Enabled = sel;
            innerContextMenuPaste.Enabled = Clipboard.ContainsText();
            innerContextMenuSelectAll.Enabled = (parentTextBox.Text.Length != 0);
        }
    }
#endregion TextBoxContextMenu

#region ContextMenu item
    [ComVisible(false)]
    public class ContextMenuItem : ToolStripMenuItem
    {
        bool useDefaultStyle = true;
        [Category("Custom"), Description("Use default style")]
        public bool UseDefaultStyle
        {
            get { return this.useDefaultStyle; }
            set
            {
                this.useDefaultStyle = value;
                Invalidate();
            }
        }

        ContextMenuItemStyle currentStyle
        {
            get
            {
                if (this.UseDefaultStyle)
                    return StyleSet.Instance.ContextMenuItem;
                else
                    return Style;
            }
        }

        ContextMenuItemStyle contextMenuItemStyle = new ContextMenuItemStyle(StyleSet.Instance);
        [Category("Custom"), Description("Style"), TypeConverter(typeof(ExpandableObjectConverter)), EditorBrowsable(EditorBrowsableState.Always)]
        public ContextMenuItemStyle Style
        {
            get { return contextMenuItemStyle; }
            set
            {
                contextMenuItemStyle = value;
                Invalidate();
            }
        }

        [Category("Custom")]
        public string ShortcutString
        {
            get
            {
                if (ShowShortcutKeys && ShortcutKeys != 0 || !string.IsNullOrEmpty(ShortcutKeyDisplayString))
                {
                    string str = ShortcutKeyDisplayString;
                    if (string.IsNullOrEmpty(str))
                    {
                        KeysConverter keyConverter = new KeysConverter();
                        str = keyConverter.ConvertToString(ShortcutKeys);
                    }
                    return str;
                }
                return null;
            }
        }

        public override bool CanSelect
        {
            get { return this.Enabled; }
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public ContextMenuItem()
        {
            this.Padding = new Padding(0);
            this.Margin = new Padding(0);
        }

        /// <summary>
        /// Retrieves the size of a rectangular area into which a control can be fitted
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            Size retSize = base.GetPreferredSize(constrainingSize);
            retSize.Height = DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultHeight);
            return retSize;
        }

        /// <summary>
        /// Return the current state of a ContextMenuItem
        /// </summary>
        ControlState getState()
        {
            if (!Enabled)
                return ControlState.Disabled;
            else if (Pressed)
                return ControlState.Pressed;
            else if (Selected)
                return ControlState.Hover;
            else
                return ControlState.Normal;
        }

        /// <summary>
        /// Renders the ContextMenuItem
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            ControlState state = getState();
            Rectangle rect = e.ClipRectangle;
                        
            // draw background
            Color color = currentStyle.Parent.ContextMenu.Normal.BackColor;
            if (Utils.IsEmptyColor(color))
                color = Color.White;
            SolidBrush brush = new SolidBrush(color);
            e.Graphics.FillRectangle(brush, rect);
            brush.Dispose(); brush = null;
            color = currentStyle.GetBackColor(state);
            if (!Utils.IsEmptyColor(color))
            {
                Rectangle rectOuter = new Rectangle(rect.X + currentStyle.ContainerPaddings.Left, rect.Y, rect.Width - currentStyle.ContainerPaddings.Horizontal, rect.Height);
                brush = new SolidBrush(color);
                e.Graphics.FillRectangle(brush, rectOuter);
                brush.Dispose(); brush = null;
            }

            // draw image or check glyph
            Rectangle imgRect = Rectangle.Empty;
            if (this.CheckState == CheckState.Checked)
            {
                Image img = currentStyle.CheckGlyphSprite.Image;
                if (img != null)
                {                    
                    imgRect = new Rectangle(rect.X + DPIUtils.GetSizeFromDpiInt(currentStyle.ImagePaddings.Left), rect.Y + Convert.ToInt32((rect.Height - img.Height) / 2), img.Width, img.Height);
                    if (Enabled)
                        e.Graphics.DrawImage(img, imgRect);
                    else
                        ControlPaint.DrawImageDisabled(e.Graphics, img, imgRect.X, imgRect.Y, Color.Transparent);
                }
            }
            else if (Image != null)
            {
                imgRect = new Rectangle(rect.X + DPIUtils.GetSizeFromDpiInt(currentStyle.ImagePaddings.Left), rect.Y + Convert.ToInt32((rect.Height - this.Image.Height) / 2), this.Image.Width, this.Image.Height);
                if (Enabled)
                    e.Graphics.DrawImage(this.Image, imgRect);
                else
                    ControlPaint.DrawImageDisabled(e.Graphics, this.Image, imgRect.X, imgRect.Y, Color.Transparent);
            }

            // draw text
            Rectangle textRect = Rectangle.Empty;
            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
            if (!String.IsNullOrEmpty(Text))
            {
                textRect = new Rectangle(
                    imgRect.IsEmpty ? rect.X + DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Left) : imgRect.Right + DPIUtils.GetSizeFromDpiInt(currentStyle.ImagePaddings.Right), 
                    rect.Y + DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Top), 
                    rect.Width - (imgRect.IsEmpty ? DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Horizontal) : imgRect.Width + DPIUtils.GetSizeFromDpiInt(currentStyle.ImagePaddings.Horizontal)) + DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Right), 
                    rect.Height - DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Vertical)
                );
                TextRenderer.DrawText(e.Graphics, this.Text, currentStyle.GetFont(state), textRect, currentStyle.GetForeColor(state), flags);
            }

            // draw shortcut
            string shortcut = ShortcutString;
            if (!string.IsNullOrEmpty(shortcut))
            {
                Font font = currentStyle.ShortcutFont;
                if (font == null)
                    font = currentStyle.GetFont(state);
                Color color1 = currentStyle.ShortcutForeColor;
                if (Utils.IsEmptyColor(color1))
                    color1 = currentStyle.GetForeColor(state);
                var shortRect = Utils.MeasureText(shortcut, font);
                textRect = new Rectangle(rect.X + rect.Width - shortRect.Width - currentStyle.TextPaddings.Right, rect.Y + DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Top), shortRect.Width + currentStyle.TextPaddings.Right, rect.Height - (DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Vertical)));
                TextRenderer.DrawText(e.Graphics, shortcut, font, textRect, color1, flags);
            }           
                        
            // draw nested menu item glyph
            if (this.DropDownItems != null && this.DropDownItems.Count > 0)
            {
                Image img = currentStyle.MenuGlyphSprite.Image;
                if (img != null)
                {
                    Rectangle nestedRect = new Rectangle(rect.Right - img.Width, Convert.ToInt32((rect.Height - img.Height) / 2), img.Width, img.Height);
                    if (Enabled)
                        e.Graphics.DrawImage(img, nestedRect);
                    else
                        ControlPaint.DrawImageDisabled(e.Graphics, img, nestedRect.X, nestedRect.Y, Color.Transparent);
                }
            }
        }
    }
#endregion ContextMenu item

#region ContextMenu separator
    [ComVisible(false)]
    public class ContextMenuSeparator : ToolStripMenuItem
    {
        bool useDefaultStyle = true;
        [Category("Custom"), Description("Use default style")]
        public bool UseDefaultStyle
        {
            get { return this.useDefaultStyle; }
            set
            {
                this.useDefaultStyle = value;
                Invalidate();
            }
        }

        ContextMenuSeparatorStyle currentStyle
        {
            get
            {
                if (this.UseDefaultStyle)
                    return StyleSet.Instance.ContextMenuSeparator;
                else
                    return Style;
            }
        }       

        ContextMenuSeparatorStyle contextMenuSeparatorStyle = new ContextMenuSeparatorStyle(StyleSet.Instance);
        [Category("Custom"), Description("Style"), TypeConverter(typeof(ExpandableObjectConverter)), EditorBrowsable(EditorBrowsableState.Always)]
        public ContextMenuSeparatorStyle Style
        {
            get { return contextMenuSeparatorStyle; }
            set
            {
                contextMenuSeparatorStyle = value;
                Invalidate();
            }
        }
        
        /// <summary>
        /// Class constructor
        /// </summary>
        public ContextMenuSeparator()
        {
            this.Padding = new Padding(0);
            this.Margin = new Padding(0);
        }

        public override bool  CanSelect
        {
            get
            {
	            return false;
            }
        }

        /// <summary>
        /// Retrieves the size of a rectangular area into which a control can be fitted
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            Size retSize = base.GetPreferredSize(constrainingSize);
            retSize.Height = DPIUtils.GetSizeFromDpiInt(currentStyle.DefaultHeight);
            return retSize;
        }

        /// <summary>
        /// Renders the ContextMenuSeparator
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
			
            Rectangle rect = e.ClipRectangle;

		    // draw background
            Color color = currentStyle.Parent.ContextMenu.Normal.BackColor;
            if (Utils.IsEmptyColor(color))
                color = Color.White;
            SolidBrush brush = new SolidBrush(color);
            e.Graphics.FillRectangle(brush, rect);
            brush.Dispose(); brush = null;

            // draw line
            Color lineColor = currentStyle.LineColor;
            if (!Utils.IsEmptyColor(lineColor))
            {
                Pen pen = new Pen(lineColor, currentStyle.LineHeight);
                int y = Convert.ToInt32((rect.Height - currentStyle.LineHeight) / 2);
                e.Graphics.DrawLine(pen, rect.X + DPIUtils.GetSizeFromDpiInt(currentStyle.LinePaddings.Left), y, rect.X + rect.Width - DPIUtils.GetSizeFromDpiInt(currentStyle.LinePaddings.Horizontal), y);
                pen.Dispose(); pen = null;
            }
        }
    }
#endregion ContextMenu separator    
}
