using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Styles {
    /// <summary>
    /// The look of one control state. Every value starts "not set": a null font, empty colours
    /// and a border width of -1, so the style's getters fall back to the Normal state.
    /// </summary>
    [ComVisible(false)]
    public class Appearance {
        [Description("Font")]
        [DefaultValue(null)]
        public Font Font { get; set; }

        [Description("Fore color")]
        public Color ForeColor { get; set; } = Color.Empty;

        [Description("Back color")]
        public Color BackColor { get; set; } = Color.Empty;

        [Description("Border color")]
        public Color BorderColor { get; set; } = Color.Empty;

        [Description("Focus frame color")]
        public Color FocusColor { get; set; } = Color.Empty;

        [Description("Border width, -1 when not set")]
        [DefaultValue(-1)]
        public int BorderWidth { get; set; } = -1;

        public Appearance Copy() {
            return new Appearance {
                Font = this.Font,
                ForeColor = this.ForeColor,
                BackColor = this.BackColor,
                BorderColor = this.BorderColor,
                FocusColor = this.FocusColor,
                BorderWidth = this.BorderWidth
            };
        }
    }
}
