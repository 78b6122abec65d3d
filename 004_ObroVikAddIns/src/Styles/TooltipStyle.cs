/*
 * Holds the appearance settings for tooltips: a title font and color, paddings, and separate
 * sprite sets for the info, help and warning glyphs. The three sprite sets start as fresh
 * SpriteSet instances, so they are not null unless a caller assigns null. The Hover, Pressed and
 * Disabled Appearance properties are marked obsolete with error set to true, so any compiled
 * reference to them fails. They are also excluded from Newtonsoft JSON serialization and hidden
 * from the designer, editor browsing and data binding.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ObroVik.AddIns.AdxControls;

namespace ObroVik.AddIns.Styles
{
    /// <summary>
    /// Tooltip style
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TooltipStyle : BaseStyle
    {
        /// <summary>
        /// Obsolete, do not use
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Bindable(false)]
        [Obsolete("Do not use", true)]
        public Appearance Hover { get; set; }

        /// <summary>
        /// Obsolete, do not use
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Bindable(false)]
        [Obsolete("Do not use", true)]
        public Appearance Pressed { get; set; }

        /// <summary>
        /// Obsolete, do not use
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Bindable(false)]
        [Obsolete("Do not use", true)]
        public Appearance Disabled { get; set; }

        /// <summary>
        /// Font
        /// </summary>
        [Category("Font")]
        [DefaultValue(null)]
        [Description("Font for title")]
        public Font TitleFont { get; set; }
        
        /// <summary>
        /// Font color
        /// </summary>
        [Category("Font")]
        [DefaultValue("")]
        [Description("Color for title")]
        public Color TitleForeColor { get; set; } = Color.Empty;

        /// <summary>
        /// Paddings
        /// </summary>
        [Category("Size")]
        [Description("Paddings")]
        public System.Windows.Forms.Padding TooltipPaddings { get; set; }

        /// <summary>
        /// Info tooltip glyph
        /// </summary>
        [Category("Sprite")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Info glyph")]
        public SpriteSet InfoTipSprite { get; set; } = new SpriteSet();

        /// <summary>
        /// Help tooltip glyph
        /// </summary>
        [Category("Sprite")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Help glyph")]
        public SpriteSet InfoHelpSprite { get; set; } = new SpriteSet();

        /// <summary>
        /// Warning tooltip glyph
        /// </summary>
        [Category("Sprite")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Warning glyph")]
        public SpriteSet InfoWarningSprite { get; set; } = new SpriteSet();

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="parent">StyleSet</param>
        /// <param name="previewMethod">Func&lt;List&lt;Control&gt;&gt;</param>
        public TooltipStyle(StyleSet parent, Func<List<Control>> previewMethod)
        {
            // Parent and GetPreviewControlsFunc are not declared in this class, so they come from
            // BaseStyle. Both arguments are stored exactly as given, with no null check. A null
            // previewMethod is simply kept as the preview function.
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }
}
