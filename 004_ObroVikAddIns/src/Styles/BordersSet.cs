/*
 * Holds per-side border switches for the style editor. All four start true, so a new set frames
 * every side.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Styles {
    /// <summary>
    /// Which sides of a control get a border. The plain set shows the same sides in every state.
    /// </summary>
    [ComVisible(false)]
    public class BordersSet {
        [Description("Show top border")]
        [DefaultValue(true)]
        public bool Top { get; set; } = true;

        [Description("Show bottom border")]
        [DefaultValue(true)]
        public bool Bottom { get; set; } = true;

        [Description("Show left border")]
        [DefaultValue(true)]
        public bool Left { get; set; } = true;

        [Description("Show right border")]
        [DefaultValue(true)]
        public bool Right { get; set; } = true;

        /// <summary>
        /// Each Show method takes a ControlState so callers can ask per state, as with the
        /// BaseStyle getters, but returns its side's flag alone. For example, Top = false hides the
        /// top edge in Normal, Hover, Pressed and Disabled alike.
        /// </summary>
        public bool ShowTopBorder(ControlState state) {
            return this.Top;
        }

        public bool ShowBottomBorder(ControlState state) {
            return this.Bottom;
        }

        public bool ShowLeftBorder(ControlState state) {
            return this.Left;
        }

        public bool ShowRightBorder(ControlState state) {
            return this.Right;
        }
    }
}
