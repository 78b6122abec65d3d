// Stand-in for the add-in framework's ribbon components (tab, group, box, button): they keep
// their properties and controls for the host to draw, and a button raises OnClick when the host
// calls PerformClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public interface IADXRibbonComponent
    {
        string Id { get; set; }
        string Caption { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
    }

    /// <summary>
    /// What every ribbon component keeps. Made with a container, it is added to it, which is how
    /// the module finds its tabs.
    /// </summary>
    public abstract class ADXRibbonComponent : Component, IADXRibbonComponent, IRibbonControl
    {
        protected ADXRibbonComponent()
        {
        }

        protected ADXRibbonComponent(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public string Id { get; set; } = string.Empty;
        public string Caption { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public ADXRibbons Ribbons { get; set; }
        public Icon Glyph { get; set; }
        public Color ImageTransparentColor { get; set; } = Color.Transparent;
        public string ScreenTip { get; set; } = string.Empty;
        public string SuperTip { get; set; } = string.Empty;
    }

    public class ADXRibbonTab : ADXRibbonComponent
    {
        public ADXRibbonTab() { }
        public ADXRibbonTab(IContainer container) : base(container) { }

        public bool Shared { get; set; }
        public List<ADXRibbonGroup> Controls { get; } = new List<ADXRibbonGroup>();
    }

    public class ADXRibbonGroup : ADXRibbonComponent
    {
        public ADXRibbonGroup() { }
        public ADXRibbonGroup(IContainer container) : base(container) { }

        public bool Shared { get; set; }
        /// <summary>Buttons and boxes, in the order they are shown.</summary>
        public List<ADXRibbonComponent> Controls { get; } = new List<ADXRibbonComponent>();
    }

    public class ADXRibbonBox : ADXRibbonComponent
    {
        public ADXRibbonBox() { }
        public ADXRibbonBox(IContainer container) : base(container) { }

        public List<ADXRibbonComponent> Controls { get; } = new List<ADXRibbonComponent>();
    }

    public class ADXRibbonButton : ADXRibbonComponent
    {
        public ADXRibbonButton() { }
        public ADXRibbonButton(IContainer container) : base(container) { }

        public ADXRibbonXControlSize Size { get; set; }
        /// <summary>Index of the picture in ImageList.</summary>
        public int Image { get; set; } = -1;
        public ImageList ImageList { get; set; }

        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>
        /// Host's entry point: the user clicked the button. An exception from a handler goes to the
        /// module's OnError first.
        /// </summary>
        public void PerformClick(bool pressed = false)
        {
            ADXAddinModule.RaiseGuarded(() => OnClick?.Invoke(this, this, pressed));
        }
    }
}
