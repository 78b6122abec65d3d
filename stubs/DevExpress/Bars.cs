// Stand-in for DevExpress (DevExpress.XtraBars with .Styles, .ViewInfo, .Painters): a bar manager
// keeping bars and items, a standalone dock control showing a bar's items as tool strip buttons,
// and link painters drawing over those buttons; only the members the add-in uses.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars.Painters;
using DevExpress.XtraBars.Styles;
using DevExpress.XtraBars.ViewInfo;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never }
    public enum BarDockStyle { None, Bottom }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    public class BarShortcut
    {
    }

    /// <summary>Keeps the bars and items of a form and raises ItemClick for any item clicked.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        private BarAndDockingController controller;

        public BarManager()
        {
            Bars = new BarCollection(this);
            Items = new BarItems(this);
            DockControls = new Collection<Control>();
        }

        public BarManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public event ItemClickEventHandler ItemClick;

        public bool AllowCustomization { get; set; }
        public bool AllowMoveBarOnToolbar { get; set; }
        public bool AllowQuickCustomization { get; set; }
        public BarCollection Bars { get; private set; }
        public BarItems Items { get; private set; }
        public Collection<Control> DockControls { get; private set; }
        /// <summary>
        /// Setting Form only stores it, so no dock controls are made on the form and DockControls
        /// stays empty. DevExpress's BarManager creates its top, bottom, left and right dock
        /// controls on the form it is given.
        /// </summary>
        public Control Form { get; set; }
        public int MaxItemId { get; set; }

        public BarAndDockingController Controller
        {
            get { return controller ?? BarAndDockingController.Default; }
            set { controller = value; }
        }

        public void BeginInit() { }

        public void EndInit()
        {
            Refresh();
        }

        internal void RaiseItemClick(ItemClickEventArgs e)
        {
            if (ItemClick != null)
                ItemClick(this, e);
        }

        /// <summary>Shows the current items on every bar's dock control.</summary>
        internal void Refresh()
        {
            foreach (Bar bar in Bars)
                bar.Refresh();
        }
    }

    public class BarCollection : Collection<Bar>
    {
        private readonly BarManager manager;

        internal BarCollection(BarManager manager)
        {
            this.manager = manager;
        }

        public void AddRange(Bar[] bars)
        {
            foreach (Bar bar in bars)
                Add(bar);
        }

        protected override void InsertItem(int index, Bar item)
        {
            item.Manager = manager;
            base.InsertItem(index, item);
        }
    }

    public class BarItems : Collection<BarItem>
    {
        private readonly BarManager manager;

        internal BarItems(BarManager manager)
        {
            this.manager = manager;
        }

        public BarItem this[string name]
        {
            get
            {
                foreach (BarItem item in this)
                    if (item.Name == name)
                        return item;
                return null;
            }
        }

        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items)
                Add(item);
        }

        protected override void InsertItem(int index, BarItem item)
        {
            item.Manager = manager;
            base.InsertItem(index, item);
        }
    }

    /// <summary>A tool bar: the items named in LinksPersistInfo, shown on its StandaloneBarDockControl.</summary>
    public class Bar
    {
        private StandaloneBarDockControl standaloneBarDockControl;

        public Bar()
        {
            LinksPersistInfo = new LinksInfo(this);
            OptionsBar = new BarOptions();
        }

        internal BarManager Manager { get; set; }
        public string BarName { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public Point FloatLocation { get; set; }
        public LinksInfo LinksPersistInfo { get; private set; }
        public BarOptions OptionsBar { get; private set; }
        public string Text { get; set; }

        public StandaloneBarDockControl StandaloneBarDockControl
        {
            get { return standaloneBarDockControl; }
            set
            {
                standaloneBarDockControl = value;
                Refresh();
            }
        }

        internal void Refresh()
        {
            if (standaloneBarDockControl != null)
                standaloneBarDockControl.ShowBar(this);
        }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; }
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
    }

    public class LinksInfo : Collection<LinkPersistInfo>
    {
        private readonly Bar bar;

        internal LinksInfo(Bar bar)
        {
            this.bar = bar;
        }

        public void AddRange(LinkPersistInfo[] links)
        {
            foreach (LinkPersistInfo link in links)
                Items.Add(link);
            bar.Refresh();
        }
    }

    /// <summary>An item's place on a bar.</summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    /// <summary>A command of a bar; any change shows at once on the bars of its manager.</summary>
    public class BarItem : Component
    {
        private string caption, hint, name;
        private Image glyph;
        private BarItemVisibility visibility;

        internal BarManager Manager { get; set; }

        public event ItemClickEventHandler ItemClick;

        public string Caption { get { return caption; } set { caption = value; changed(); } }
        public Image Glyph { get { return glyph; } set { glyph = value; changed(); } }
        public string Hint { get { return hint; } set { hint = value; changed(); } }
        public int Id { get; set; }
        public string Name { get { return name; } set { name = value; changed(); } }
        public BarItemVisibility Visibility { get { return visibility; } set { visibility = value; changed(); } }

        internal void PerformClick()
        {
            var e = new ItemClickEventArgs(this);
            if (ItemClick != null)
                ItemClick(this, e);
            if (Manager != null)
                Manager.RaiseItemClick(e);
        }

        private void changed()
        {
            if (Manager != null)
                Manager.Refresh();
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem()
        {
        }

        public BarButtonItem(BarManager manager, string caption) : this(manager, caption, -1)
        {
        }

        public BarButtonItem(BarManager manager, string caption, int imageIndex) : this(manager, caption, imageIndex, null)
        {
        }

        /// <summary>
        /// imageIndex and shortcut are ignored, so the item gets no picture and no key.
        /// DevExpress's BarButtonItem takes them as its ImageIndex and ItemShortcut.
        /// </summary>
        public BarButtonItem(BarManager manager, string caption, int imageIndex, BarShortcut shortcut)
        {
            Caption = caption;
            if (manager != null)
                manager.Items.Add(this);
        }
    }

    public class BarItemLinkReadOnlyCollection
    {
    }

    /// <summary>One appearance of an item on a bar.</summary>
    public class BarItemLink
    {
        protected internal BarItemLink(BarItemLinkReadOnlyCollection links, BarItem item, object linkedObject)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    public class BarButtonItemLink : BarItemLink
    {
        protected internal BarButtonItemLink(BarItemLinkReadOnlyCollection links, BarItem item, object linkedObject)
            : base(links, item, linkedObject)
        {
        }
    }

    public class BarDockControl : Control
    {
    }

    /// <summary>
    /// Shows a bar's visible items as tool strip buttons (glyph, or caption when there is none,
    /// with the hint as tooltip). A click raises the item's ItemClick; each button is then painted
    /// over by the link painter its item type is registered with in the controller's paint style.
    /// </summary>
    public class StandaloneBarDockControl : ToolStrip
    {
        /// <summary>
        /// Here the control is a WinForms ToolStrip holding one button per link. DevExpress's
        /// StandaloneBarDockControl is a bar dock control that lays out and draws the bar's links
        /// itself.
        /// </summary>
        public StandaloneBarDockControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            GripStyle = ToolStripGripStyle.Hidden;
            Dock = DockStyle.None;
            AutoSize = false;
            Appearance = new AppearanceObject();
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; private set; }

        internal void ShowBar(Bar bar)
        {
            Items.Clear();
            if (bar.Manager == null)
                return;
            BarAndDockingController controller = bar.Manager.Controller;
            BarProperties properties = controller.PropertiesBar;
            ImageScalingSize = properties.DefaultGlyphSize;
            // A multi-line bar wraps its items, each at its own size, instead of stretching them to the control's height.
            LayoutStyle = bar.OptionsBar.MultiLine ? ToolStripLayoutStyle.Flow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
            foreach (LinkPersistInfo info in bar.LinksPersistInfo)
            {
                BarItem item = info.Item;
                var button = new ToolStripButton(item.Caption, item.Glyph)
                {
                    DisplayStyle = item.Glyph != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text,
                    ToolTipText = item.Hint,
                    Available = item.Visibility != BarItemVisibility.Never,
                    Padding = new Padding(properties.BarItemHorzIndent, properties.BarItemVertIndent, properties.BarItemHorzIndent, properties.BarItemVertIndent),
                };
                button.Click += (s, e) => item.PerformClick();
                // The first paint style is always used, whatever the controller's settings.
                // DevExpress picks the paint style by the controller's paint style name.
                BarItemInfo itemInfo = controller.PaintStyles[0].ItemInfoCollection.Find(item.GetType());
                if (itemInfo != null)
                {
                    BarLinkViewInfo linkInfo = itemInfo.CreateViewInfo(item);
                    button.Paint += (s, e) =>
                    {
                        Size glyph = item.Glyph != null ? ImageScalingSize : Size.Empty;
                        linkInfo.Bounds = new Rectangle(Point.Empty, button.Size);
                        linkInfo.GlyphRect = new Rectangle((button.Width - glyph.Width) / 2, (button.Height - glyph.Height) / 2, glyph.Width, glyph.Height);
                        itemInfo.Painter.DrawLink(new BarLinkPaintArgs(e.Graphics, linkInfo));
                    };
                }
                Items.Add(button);
            }
        }
    }

    /// <summary>Bar settings shared by the managers using this controller, with its paint styles.</summary>
    public class BarAndDockingController : Component, ISupportInitialize
    {
        private static BarAndDockingController defaultController;

        public BarAndDockingController()
        {
            LookAndFeel = new UserLookAndFeel();
            PropertiesBar = new BarProperties();
            PaintStyles = new BarManagerPaintStyleCollection();
            PaintStyles.Add(new BarManagerPaintStyle());
        }

        public BarAndDockingController(IContainer container) : this()
        {
            container.Add(this);
        }

        public static BarAndDockingController Default
        {
            get { return defaultController ?? (defaultController = new BarAndDockingController()); }
        }

        public UserLookAndFeel LookAndFeel { get; private set; }
        public BarProperties PropertiesBar { get; private set; }
        public BarManagerPaintStyleCollection PaintStyles { get; private set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class BarProperties
    {
        public BarProperties()
        {
            BarItemHorzIndent = 3;
            BarItemVertIndent = 3;
            DefaultGlyphSize = new Size(16, 16);
            DefaultLargeGlyphSize = new Size(32, 32);
        }

        public bool AllowLinkLighting { get; set; }
        public int BarItemHorzIndent { get; set; }
        public int BarItemVertIndent { get; set; }
        public Size DefaultGlyphSize { get; set; }
        public Size DefaultLargeGlyphSize { get; set; }
        public bool ScaleIcons { get; set; }
    }
}

namespace DevExpress.XtraBars.Styles
{
    public class BarManagerPaintStyleCollection : Collection<BarManagerPaintStyle>
    {
    }

    /// <summary>A paint style: which link, view info and painter each item type gets.</summary>
    public class BarManagerPaintStyle
    {
        public BarManagerPaintStyle()
        {
            ItemInfoCollection = new BarItemInfoCollection();
            // Only the button item type is registered, so any other item type gets no link
            // painter. DevExpress's paint styles register each item type they draw, such as check,
            // static and sub items.
            ItemInfoCollection.Add(new BarItemInfo("BarButtonItem", "Button", 0, typeof(BarButtonItem), typeof(BarButtonItemLink),
                typeof(BarButtonLinkViewInfo), new BarBaseButtonLinkPainter(this), true, true));
        }

        public BarItemInfoCollection ItemInfoCollection { get; private set; }
    }

    public class BarItemInfoCollection : Collection<BarItemInfo>
    {
        public BarItemInfo this[string name]
        {
            get
            {
                foreach (BarItemInfo info in this)
                    if (info.Name == name)
                        return info;
                return null;
            }
        }

        /// <summary>The info registered for the item's own type, else the one of its nearest base type.</summary>
        internal BarItemInfo Find(Type itemType)
        {
            for (Type type = itemType; type != null; type = type.BaseType)
                foreach (BarItemInfo info in this)
                    if (info.ItemType == type)
                        return info;
            return null;
        }
    }

    public class BarItemInfo
    {
        private const BindingFlags AnyConstructor = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public BarItemInfo(string name, string caption, int imageIndex, Type itemType, Type linkType, Type viewInfoType,
            BarBaseButtonLinkPainter painter, bool designTimeVisible, bool runTimeVisible)
        {
            Name = name;
            ItemType = itemType;
            LinkType = linkType;
            ViewInfoType = viewInfoType;
            Painter = painter;
        }

        public string Name { get; private set; }
        public Type ItemType { get; private set; }
        public Type LinkType { get; private set; }
        public Type ViewInfoType { get; private set; }
        public BarBaseButtonLinkPainter Painter { get; private set; }

        /// <summary>Makes the item's link and its view info of the registered types.</summary>
        internal BarLinkViewInfo CreateViewInfo(BarItem item)
        {
            var link = (BarItemLink)Activator.CreateInstance(LinkType, AnyConstructor, null,
                new object[] { new BarItemLinkReadOnlyCollection(), item, null }, null);
            return (BarLinkViewInfo)Activator.CreateInstance(ViewInfoType, AnyConstructor, null,
                new object[] { new BarDrawParameters(), link }, null);
        }
    }
}

namespace DevExpress.XtraBars.ViewInfo
{
    public class BarDrawParameters
    {
    }

    /// <summary>Where a link is drawn: its bounds and the rectangle of its glyph.</summary>
    public class BarLinkViewInfo
    {
        public BarLinkViewInfo(BarDrawParameters parameters, BarItemLink link)
        {
            Link = link;
        }

        public BarItemLink Link { get; private set; }
        public Rectangle Bounds { get; internal set; }
        public Rectangle GlyphRect { get; internal set; }
    }

    public class BarButtonLinkViewInfo : BarLinkViewInfo
    {
        public BarButtonLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link)
        {
        }
    }
}

namespace DevExpress.XtraBars.Painters
{
    public class BarLinkPaintArgs
    {
        public BarLinkPaintArgs(Graphics graphics, BarLinkViewInfo linkInfo)
        {
            Graphics = graphics;
            LinkInfo = linkInfo;
        }

        public Graphics Graphics { get; private set; }
        public BarLinkViewInfo LinkInfo { get; private set; }
    }

    /// <summary>
    /// Paints a button link. The tool strip has already drawn the button itself, so the base
    /// painter adds nothing; derived painters draw over it.
    /// </summary>
    public class BarBaseButtonLinkPainter
    {
        public BarBaseButtonLinkPainter(BarManagerPaintStyle paintStyle)
        {
            PaintStyle = paintStyle;
        }

        public BarManagerPaintStyle PaintStyle { get; private set; }

        /// <summary>
        /// Draws nothing here. DevExpress's button link painter draws the whole link: its
        /// background, glyph and caption.
        /// </summary>
        public virtual void DrawLink(BarLinkPaintArgs e)
        {
        }
    }
}
