using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.AddIns.AdxControls;

namespace ObroVik.AddIns.Styles {
    /// <summary>
    /// Base of every style: one appearance per control state. A getter returns the value of the
    /// asked state and falls back to the Normal state when that value is not set (null font,
    /// empty or transparent colour, border width -1). A font set in neither is the system default
    /// font, which is what Windows' TextRenderer draws a null font with (Mono's throws instead).
    /// </summary>
    [ComVisible(false)]
    public class BaseStyle {
        [Newtonsoft.Json.JsonIgnore]
        [Browsable(false)]
        public StyleSet Parent { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [Browsable(false)]
        public Func<List<Control>> GetPreviewControlsFunc { get; set; }

        [Category("Appearance")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public Appearance Normal { get; set; } = new Appearance();

        [Category("Appearance")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public Appearance Hover { get; set; } = new Appearance();

        [Category("Appearance")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public Appearance Pressed { get; set; } = new Appearance();

        [Category("Appearance")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public Appearance Disabled { get; set; } = new Appearance();

        private Appearance getAppearance(ControlState state) {
            switch(state) {
                case ControlState.Hover: return this.Hover;
                case ControlState.Pressed: return this.Pressed;
                case ControlState.Disabled: return this.Disabled;
                default: return this.Normal;
            }
        }

        public Font GetFont(ControlState state) {
            return this.getAppearance(state).Font ?? this.Normal.Font ?? Control.DefaultFont;
        }

        public Color GetForeColor(ControlState state) {
            Color color = this.getAppearance(state).ForeColor;
            return Utils.IsEmptyColor(color) ? this.Normal.ForeColor : color;
        }

        public Color GetBackColor(ControlState state) {
            Color color = this.getAppearance(state).BackColor;
            return Utils.IsEmptyColor(color) ? this.Normal.BackColor : color;
        }

        public Color GetBorderColor(ControlState state) {
            Color color = this.getAppearance(state).BorderColor;
            return Utils.IsEmptyColor(color) ? this.Normal.BorderColor : color;
        }

        public Color GetFocusColor(ControlState state) {
            Color color = this.getAppearance(state).FocusColor;
            return Utils.IsEmptyColor(color) ? this.Normal.FocusColor : color;
        }

        public int GetBorderWidth(ControlState state) {
            int width = this.getAppearance(state).BorderWidth;
            return width == -1 ? this.Normal.BorderWidth : width;
        }
    }
}
