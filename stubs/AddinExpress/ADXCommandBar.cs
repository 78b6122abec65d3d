// Stand-in for the add-in framework's command-bar components (bar, popup, button): they keep
// their properties and controls, and a button raises Click when the host calls PerformClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public class ADXCommandBar : Component
    {
        public ADXCommandBar() { }

        public ADXCommandBar(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public string CommandBarName { get; set; } = string.Empty;
        public string CommandBarTag { get; set; } = string.Empty;
        public ADXOfficeHostApp SupportedApps { get; set; }
        public int UpdateCounter { get; set; }
        public List<ADXCommandBarControl> Controls { get; } = new List<ADXCommandBarControl>();
    }

    public abstract class ADXCommandBarControl : Component
    {
        protected ADXCommandBarControl() { }

        protected ADXCommandBarControl(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public string Caption { get; set; } = string.Empty;
        public string ControlTag { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }
        /// <summary>Id of the built-in control this one is placed after.</summary>
        public int AfterID { get; set; }
        public string TooltipText { get; set; } = string.Empty;
        public int UpdateCounter { get; set; }
    }

    public class ADXCommandBarPopup : ADXCommandBarControl
    {
        public ADXCommandBarPopup() { }
        public ADXCommandBarPopup(IContainer container) : base(container) { }

        public List<ADXCommandBarControl> Controls { get; } = new List<ADXCommandBarControl>();
    }

    public class ADXCommandBarButton : ADXCommandBarControl
    {
        public ADXCommandBarButton() { }
        public ADXCommandBarButton(IContainer container) : base(container) { }

        /// <summary>Index of the picture in ImageList.</summary>
        public int Image { get; set; } = -1;
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; } = Color.Transparent;
        public ADXMsoButtonStyle Style { get; set; }

        public event ADXClick_EventHandler Click;

        /// <summary>
        /// Host's entry point: the user clicked the button. An exception from a handler goes to the
        /// module's OnError first.
        /// </summary>
        public void PerformClick()
        {
            ADXAddinModule.RaiseGuarded(() => Click?.Invoke(this));
        }
    }
}
