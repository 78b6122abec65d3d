/*
 * Style classes for each kind of control, all built on BaseStyle's four state appearances and
 * adding the sizes, paddings, fonts and sprites that kind of control draws with. Every constructor
 * only stores the owning StyleSet and the preview-control callback. Both default to null, so a
 * style can be made with no arguments, and neither is written to the style JSON. The Category,
 * Description and TypeConverter attributes shape how a property grid shows the values, with nested
 * SpriteSet objects expanding in place. Values not set stay at their type defaults: Padding and
 * Size are zero, integers are 0, fonts are null and extra colours are Color.Empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.AddIns.Styles {
    /// <summary>
    /// Shared values: the drop-down arrow, the badge drawn on buttons, and the default fore colour.
    /// </summary>
    [ComVisible(false)]
    public class DefaultStyle : BaseStyle {
        /// <summary>
        /// Starts as an empty SpriteSet, so the property is not null by default. Its Image stays
        /// null until a PNG is set.
        /// </summary>
        [Category("Sprite")]
        [Description("Drop-down arrow glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SpriteSet ArrowSprite { get; set; } = new SpriteSet();

        [Category("Sprite")]
        [Description("Badge glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SpriteSet BadgeSprite { get; set; } = new SpriteSet();

        /// <summary>
        /// Padding is a struct, so an unset value is zero on every side.
        /// </summary>
        [Category("Size")]
        [Description("Badge paddings")]
        public Padding BadgePaddings { get; set; }

        /// <summary>
        /// BadgeFont and BadgeForeColor sit outside the Appearance states, so BaseStyle's Normal
        /// fallback and its Control.DefaultFont default do not reach them. Null and Color.Empty
        /// mean not set.
        /// </summary>
        [Category("Font")]
        [Description("Font for badge")]
        public Font BadgeFont { get; set; }

        [Category("Font")]
        [Description("Color for badge")]
        public Color BadgeForeColor { get; set; } = Color.Empty;

        /// <summary>
        /// Both arguments are optional. Parent and GetPreviewControlsFunc are all that any style
        /// constructor here sets.
        /// </summary>
        public DefaultStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    /// <summary>
    /// Panel and group box; the text paddings place the group box title.
    /// </summary>
    [ComVisible(false)]
    public class PanelStyle : BaseStyle {
        [Category("Size")]
        [Description("Text paddings")]
        public Padding TextPaddings { get; set; }

        public PanelStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    /// <summary>
    /// Adds text paddings alone to the BaseStyle state appearances.
    /// </summary>
    [ComVisible(false)]
    public class LabelStyle : BaseStyle {
        [Category("Size")]
        [Description("Text paddings")]
        public Padding TextPaddings { get; set; }

        public LabelStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    /// <summary>
    /// Adds no property to BaseStyle, so link labels are styled by the four state appearances
    /// alone.
    /// </summary>
    [ComVisible(false)]
    public class LinkLabelStyle : BaseStyle {
        public LinkLabelStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    /// <summary>
    /// Sizes are in 96 DPI units; the controls scale them.
    /// </summary>
    [ComVisible(false)]
    public class ButtonStyle : BaseStyle {
        /// <summary>
        /// Stays 0 x 0 until set, as Size is a struct.
        /// </summary>
        [Category("Size")]
        [Description("Default button size")]
        public Size DefaultSize { get; set; }

        /// <summary>
        /// Text, image and arrow paddings are separate, so each part of the button can be spaced on
        /// its own.
        /// </summary>
        [Category("Size")]
        [Description("Text paddings")]
        public Padding TextPaddings { get; set; }

        [Category("Size")]
        [Description("Image paddings")]
        public Padding ImagePaddings { get; set; }

        [Category("Size")]
        [Description("Arrow paddings")]
        public Padding ArrowPaddings { get; set; }

        public ButtonStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    /// <summary>
    /// The glyph sprite is a vertical strip of eight square frames: normal, hover, pressed, disabled, then the same four checked.
    /// </summary>
    [ComVisible(false)]
    public class CheckBoxStyle : BaseStyle {
        /// <summary>
        /// For example, a 16 px wide strip is 8 x 16 = 128 px tall, and the checked Hover frame,
        /// the sixth, starts at y = 5 x 16 = 80.
        /// </summary>
        [Category("Sprite")]
        [Description("Check box glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SpriteSet GlyphSprite { get; set; } = new SpriteSet();

        [Category("Size")]
        [Description("Glyph paddings")]
        public Padding GlyphPaddings { get; set; }

        [Category("Size")]
        [Description("Text paddings")]
        public Padding TextPaddings { get; set; }

        public CheckBoxStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    /// <summary>
    /// The glyph sprite is a strip of eight frames, as for the check box.
    /// </summary>
    [ComVisible(false)]
    public class RadioButtonStyle : BaseStyle {
        /// <summary>
        /// Uses the same eight-frame layout as CheckBoxStyle.GlyphSprite, so the frame offsets
        /// worked out there hold here too.
        /// </summary>
        [Category("Sprite")]
        [Description("Radio button glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SpriteSet GlyphSprite { get; set; } = new SpriteSet();

        [Category("Size")]
        [Description("Glyph paddings")]
        public Padding GlyphPaddings { get; set; }

        [Category("Size")]
        [Description("Text paddings")]
        public Padding TextPaddings { get; set; }

        public RadioButtonStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    [ComVisible(false)]
    public class ComboBoxItemStyle : BaseStyle {
        [Category("Size")]
        [Description("Text paddings")]
        public Padding TextPaddings { get; set; }

        /// <summary>
        /// Starts at 0, the int default, until the style data gives a height.
        /// </summary>
        [Category("Size")]
        [Description("Item height")]
        public int ItemHeight { get; set; }

        public ComboBoxItemStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    /// <summary>
    /// Adds nothing to BaseStyle beyond the state appearances.
    /// </summary>
    [ComVisible(false)]
    public class SpinnerStyle : BaseStyle {
        public SpinnerStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    [ComVisible(false)]
    public class LineSeparatorStyle : BaseStyle {
        /// <summary>
        /// LineWidth is 0 until set, and LinePaddings starts at zero like every Padding here.
        /// </summary>
        [Category("Size")]
        [Description("Line width")]
        public int LineWidth { get; set; }

        [Category("Size")]
        [Description("Line paddings")]
        public Padding LinePaddings { get; set; }

        public LineSeparatorStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    /// <summary>
    /// Uses only the BaseStyle state appearances, with no extra sizes.
    /// </summary>
    [ComVisible(false)]
    public class ContextMenuStyle : BaseStyle {
        public ContextMenuStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    [ComVisible(false)]
    public class ContextMenuItemStyle : BaseStyle {
        [Category("Size")]
        [Description("Default height")]
        public int DefaultHeight { get; set; }

        [Category("Size")]
        [Description("Container paddings")]
        public Padding ContainerPaddings { get; set; }

        /// <summary>
        /// CheckGlyphSprite and MenuGlyphSprite start as empty SpriteSets, so reading Image on them
        /// gives null until PNGs are set.
        /// </summary>
        [Category("Sprite")]
        [Description("Check glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SpriteSet CheckGlyphSprite { get; set; } = new SpriteSet();

        [Category("Size")]
        [Description("Image paddings")]
        public Padding ImagePaddings { get; set; }

        [Category("Size")]
        [Description("Text paddings")]
        public Padding TextPaddings { get; set; }

        /// <summary>
        /// ShortcutFont and ShortcutForeColor stand apart from the Appearance states, so
        /// BaseStyle's per-state fallback does not fill them. Null and Color.Empty mean not set.
        /// </summary>
        [Category("Font")]
        [Description("Font for shortcut")]
        public Font ShortcutFont { get; set; }

        [Category("Font")]
        [Description("Color for shortcut")]
        public Color ShortcutForeColor { get; set; } = Color.Empty;

        [Category("Sprite")]
        [Description("Nested menu glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SpriteSet MenuGlyphSprite { get; set; } = new SpriteSet();

        public ContextMenuItemStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    [ComVisible(false)]
    public class ContextMenuSeparatorStyle : BaseStyle {
        [Category("Size")]
        [Description("Default height")]
        public int DefaultHeight { get; set; }

        /// <summary>
        /// A separate colour rather than an Appearance BorderColor, so it gets no state fallback.
        /// Color.Empty means not set.
        /// </summary>
        [Category("Appearance")]
        [Description("Line color")]
        public Color LineColor { get; set; } = Color.Empty;

        [Category("Size")]
        [Description("Line height")]
        public int LineHeight { get; set; }

        [Category("Size")]
        [Description("Line paddings")]
        public Padding LinePaddings { get; set; }

        public ContextMenuSeparatorStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }

    /// <summary>
    /// Without glyphs the panel uses the default arrow, turned round when expanded.
    /// </summary>
    [ComVisible(false)]
    public class ExpandablePanelStyle : BaseStyle {
        /// <summary>
        /// Two collapsed heights: FullCollapsedHeight for a panel with a description and
        /// DefaultCollapsedHeight for one without.
        /// </summary>
        [Category("Size")]
        [Description("Collapsed height with description")]
        public int FullCollapsedHeight { get; set; }

        [Category("Size")]
        [Description("Collapsed height")]
        public int DefaultCollapsedHeight { get; set; }

        [Category("Size")]
        [Description("Caption paddings")]
        public Padding CaptionPadding { get; set; }

        [Category("Size")]
        [Description("Description paddings")]
        public Padding DescriptionPadding { get; set; }

        /// <summary>
        /// GlyphExpand and GlyphCollapse start as empty SpriteSets, which is the no-glyph case the
        /// class summary covers.
        /// </summary>
        [Category("Sprite")]
        [Description("Expand glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SpriteSet GlyphExpand { get; set; } = new SpriteSet();

        [Category("Sprite")]
        [Description("Collapse glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SpriteSet GlyphCollapse { get; set; } = new SpriteSet();

        /// <summary>
        /// The gap between the expand button and the panel's right edge, 0 until set.
        /// </summary>
        [Category("Size")]
        [Description("Expand button right padding")]
        public int ButtonRightPadding { get; set; }

        /// <summary>
        /// Like every style constructor here, it only stores the owner and the preview callback.
        /// </summary>
        public ExpandablePanelStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }
}
