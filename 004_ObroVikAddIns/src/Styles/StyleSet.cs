/*
 * Defines the theme data for the add-in's custom controls: a StyleSet that holds one style object
 * per control kind, plus several of those style classes. StyleSet.Instance reads an embedded JSON
 * resource on first access and hands it to Json.NET. The resulting StyleSet's constructor has
 * already created each style with a back-reference to the set and, for all but Default and
 * Spinner, a function that builds preview controls. The style classes expose designer-facing
 * properties, and some hide inherited appearance states by marking them obsolete and excluding
 * them from JSON. TableRowStyle adds lookups that choose a per-row appearance from selection,
 * focus and check state before falling back to the base per-state lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using ObroVik.AddIns.AdxControls;
using ObdelixControls = ObroVik.AddIns.AdxControls;
using Newtonsoft.Json;

namespace ObroVik.AddIns.Styles {
    [ComVisible(false)]
    public class StyleSet {
        /// <summary>
        /// Shared style set, built on first read from the embedded styles.json resource and cached
        /// in the static field, so later reads return the same object until the internal setter
        /// replaces it.
        /// </summary>
        [Browsable(false)]
        public static StyleSet Instance {
            get {
                // Only the first access, or one after the setter stored null, pays for reading and
                // parsing the resource.
                if(instance == null) {
                    string contents = null;
                    // The resource name must match the embedded file's manifest name exactly; the
                    // stream and reader are disposed before parsing starts.
                    using(Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("AddIns.Templates.Styles.styles.json")) {
                        using(StreamReader reader = new StreamReader(stream)) {
                            contents = reader.ReadToEnd();
                        }
                    }
                    if(contents != null) {
                        // Parsing goes through the public default constructor, so every style
                        // object exists before JSON values are applied to it.
                        instance = Deserialize(contents);
                    }
                }
                return instance;
            }
            // Lets code in the same assembly swap in another set, for example one just edited and
            // deserialized, without touching the embedded resource.
            internal set {
                instance = value;
            }
        }
        private static StyleSet instance;

        /// <summary>
        /// Default is created with no preview function, unlike the control-specific styles below.
        /// </summary>
        public DefaultStyle Default { get; set; }
        public PanelStyle GrayPanel { get; set; }
        public PanelStyle WhitePanel { get; set; }
        public LabelStyle Label { get; set; }
        public LabelStyle TitleLabel { get; set; }
        public LabelStyle BoldTitleLabel { get; set; }
        public LabelStyle BoldLabel { get; set; }
        public LabelStyle DescriptionLabel { get; set; }
        public LinkLabelStyle LinkLabel { get; set; }
        public ButtonStyle Button { get; set; }
        public ButtonStyle ToolbarButton { get; set; }
        public ButtonStyle AcceptButton { get; set; }
        public CheckBoxStyle CheckBox { get; set; }
        public RadioButtonStyle RadioButton { get; set; }
        public TextBoxStyle TextBox { get; set; }
        public TextBoxStyle TextBoxError { get; set; }
        public ComboBoxItemStyle ComboBoxItem { get; set; }
        public SpinnerStyle Spinner { get; set; }
        public LineSeparatorStyle LineSeparator { get; set; }
        public ContextMenuStyle ContextMenu { get; set; }
        public ContextMenuItemStyle ContextMenuItem { get; set; }
        public ContextMenuSeparatorStyle ContextMenuSeparator { get; set; }
        public TooltipStyle Tooltip { get; set; }
        public ExpandablePanelStyle ExpandablePanel { get; set; }
        public TabStyle Tab { get; set; }
        public TabHeaderStyle TabHeader { get; set; }
        public TabStyle LightTab { get; set; }
        public TabHeaderStyle LightTabHeader { get; set; }
        public TableStyle Table { get; set; }
        public TableHeaderStyle TableHeader { get; set; }
        public TableRowStyle TableRow { get; set; }

        /// <summary>
        /// Gives each style property a fresh object whose Parent is this set, paired with the
        /// static method that builds sample controls for that style. Several styles share one
        /// preview method: the three context-menu styles, Tab and TabHeader, LightTab and
        /// LightTabHeader, and the three table styles. Each shows the same sample controls.
        /// </summary>
        public StyleSet() {
            this.Default = new DefaultStyle(this, null);
            this.GrayPanel = new PanelStyle(this, ObdelixControls.Panel.GetPanelPreviewControls);
            this.WhitePanel = new PanelStyle(this, ObdelixControls.Panel.GetWhitePanelPreviewControls);
            this.Label = new LabelStyle(this, ObdelixControls.Label.GetLabelPreviewControls);
            this.TitleLabel = new LabelStyle(this, ObdelixControls.Label.GetTitleLabelPreviewControls);
            this.BoldTitleLabel = new LabelStyle(this, ObdelixControls.Label.GetBoldTitleLabelPreviewControls);
            this.BoldLabel = new LabelStyle(this, ObdelixControls.Label.GetBoldLabelPreviewControls);
            this.DescriptionLabel = new LabelStyle(this, ObdelixControls.Label.GetDescriptionLabelPreviewControls);
            this.LinkLabel = new LinkLabelStyle(this, ObdelixControls.LinkLabel.GetPreviewControls);
            this.Button = new ButtonStyle(this, ObdelixControls.Button.GetButtonPreviewConrols);
            this.ToolbarButton = new ButtonStyle(this, ObdelixControls.Button.GetToolbarButtonPreviewControls);
            this.AcceptButton = new ButtonStyle(this, ObdelixControls.Button.GetAcceptButtonPreviewControls);
            this.CheckBox = new CheckBoxStyle(this, ObdelixControls.CheckBox.GetPreviewControls);
            this.RadioButton = new RadioButtonStyle(this, ObdelixControls.RadioButton.GetPreviewControls);
            this.TextBox = new TextBoxStyle(this, ObdelixControls.TextBox.GetTextBoxPreviewControls);
            this.TextBoxError = new TextBoxStyle(this, ObdelixControls.TextBox.GetTextBoxErrorPreviewControls);
            // ComboBoxItem takes its preview from the TextBox control class rather than a
            // combo-box class.
            this.ComboBoxItem = new ComboBoxItemStyle(this, ObdelixControls.TextBox.GetComboBoxItemPreviewControls);
            // The Spinner control is not part of this library, so its style has no preview.
            this.Spinner = new SpinnerStyle(this, null);
            this.ContextMenu = new ContextMenuStyle(this, ObdelixControls.ContextMenu.GetPreviewControls);
            this.ContextMenuItem = new ContextMenuItemStyle(this, ObdelixControls.ContextMenu.GetPreviewControls);
            this.ContextMenuSeparator = new ContextMenuSeparatorStyle(this, ObdelixControls.ContextMenu.GetPreviewControls);
            this.LineSeparator = new LineSeparatorStyle(this, ObdelixControls.LineSeparator.GetPreviewControls);
            this.Tooltip = new TooltipStyle(this, ObdelixControls.Tooltip.GetPreviewControls);
            this.ExpandablePanel = new ExpandablePanelStyle(this, ObdelixControls.ExpandablePanel.GetPreviewControls);
            this.Tab = new TabStyle(this, ObdelixControls.TabControl.GetDefaultPreviewControls);
            this.TabHeader = new TabHeaderStyle(this, ObdelixControls.TabControl.GetDefaultPreviewControls);
            this.LightTab = new TabStyle(this, ObdelixControls.TabControl.GetLightPreviewControls);
            this.LightTabHeader = new TabHeaderStyle(this, ObdelixControls.TabControl.GetLightPreviewControls);
            this.Table = new TableStyle(this, ObdelixControls.Table.GetPreviewControls);
            this.TableHeader = new TableHeaderStyle(this, ObdelixControls.Table.GetPreviewControls);
            this.TableRow = new TableRowStyle(this, ObdelixControls.Table.GetPreviewControls);
        }

        /// <summary>
        /// Json.NET first runs the parameterless constructor, so properties missing from the JSON
        /// keep the objects and defaults that constructor assigned. Under Json.NET's default
        /// object-creation handling, object-valued properties that are already set are filled in
        /// place rather than replaced.
        /// </summary>
        public static StyleSet Deserialize(string value) {
            return JsonConvert.DeserializeObject<StyleSet>(value);
        }

        /// <summary>
        /// Indented output keeps the JSON readable, so it can be compared or edited by hand and
        /// read back with Deserialize.
        /// </summary>
        public string Serialize() {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
    /// <summary>
    /// Style for tab headers. It adds text padding, a default height and per-side border visibility
    /// to the base appearance states.
    /// </summary>
    [ComVisible(false)]
    public class TabHeaderStyle : BaseStyle {
        [Category("Size")]
        [Description("Text paddings")]
        public Padding TextPaddings { get; set; }

        /// <summary>
        /// Initialised to 24 pixels, so a style not loaded from JSON still has a usable header
        /// height.
        /// </summary>
        [Category("Size")]
        [Description("Default Height")]
        [DefaultValue("24")]
        public int DefaultHeight { get; set; } = 24;

        /// <summary>
        /// Defaults to a new BordersSet, so callers can read Borders without a null check unless
        /// JSON sets it to null. The expandable converter lets a property grid edit its members
        /// inline.
        /// </summary>
        [Category("Borders")]
        [Description("Borders visibility")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public BordersSet Borders { get; set; } = new BordersSet();

        /// <summary>
        /// Both arguments are optional, so the class can also be built with no arguments, for
        /// example by a serializer or designer.
        /// </summary>
        public TabHeaderStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }
    [ComVisible(false)]
    public class TableHeaderStyle : BaseStyle {
        /// <summary>
        /// Re-declares the inherited Disabled state to hide it: JsonIgnore keeps it out of
        /// styles.json, the designer attributes hide it from property grids, and Obsolete with
        /// error set makes any compile-time use of this member fail.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Do not use", true)]
        public Appearance Disabled { get; set; }

        [Category("Size")]
        [Description("Text paddings")]
        public Padding TextPaddings { get; set; }
        [Category("Size")]
        [Description("Sort arrow paddings")]
        public Padding SortArrowPaddings { get; set; }
        [Category("Size")]
        [Description("Check box paddings")]
        public Padding CheckBoxPaddings { get; set; }
        /// <summary>
        /// Starts at 24 pixels, the same as tab headers and table rows.
        /// </summary>
        [Category("Size")]
        [Description("Header Height")]
        [DefaultValue("0")]
        public int DefaultHeight { get; set; } = 24;

        /// <summary>
        /// The two sprite sets hold the glyphs for ascending and descending sort. Both start as
        /// empty SpriteSet objects rather than null.
        /// </summary>
        [Category("Sprite")]
        [Description("Sort AZ glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public SpriteSet SortAZArrowSprite { get; set; } = new SpriteSet();

        [Category("Sprite")]
        [Description("Sort ZA glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public SpriteSet SortZAArrowSprite { get; set; } = new SpriteSet();

        [Category("Borders")]
        [Description("Borders visibility")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public BordersSet Borders { get; set; } = new BordersSet();

        /// <summary>
        /// Unlike TabHeaderStyle, both arguments are required here.
        /// </summary>
        public TableHeaderStyle(StyleSet parent, Func<List<Control>> previewMethod) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }
    /// <summary>
    /// Style for table rows. Besides the inherited Normal, Hover and Pressed states, it has three
    /// extra appearances for selection and check state. The GetX(state, isFocused, isChecked)
    /// methods below choose among them and fall back to the inherited one-argument lookups.
    /// </summary>
    [ComVisible(false)]
    public class TableRowStyle : BaseStyle {
        [Newtonsoft.Json.JsonIgnore]
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Do not use", true)]
        public Appearance Disabled { get; set; }

        [Category("Size")]
        [Description("Text paddings")]
        public Padding TextPaddings { get; set; }
        [Category("Size")]
        [Description("Image paddings")]
        public Padding ImagePaddings { get; set; }
        [Category("Size")]
        [Description("Arrow paddings")]
        public Padding ArrowPaddings { get; set; }
        /// <summary>
        /// Used by the lookups below only when the row's state is Pressed and the table does not
        /// have focus.
        /// </summary>
        [Category("Appearance")]
        [Description("Row is selected and unfocused")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Appearance SelectedUnfocused { get; set; } = new Appearance();
        /// <summary>
        /// Used when the row is checked, not pressed, and focused. CheckedUnfocused covers the same
        /// case without focus.
        /// </summary>
        [Category("Appearance")]
        [Description("Row is checked")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Appearance Checked { get; set; } = new Appearance();
        [Category("Appearance")]
        [Description("Row is checked and unfocused")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Appearance CheckedUnfocused { get; set; } = new Appearance();
        [Category("Size")]
        [Description("Row Height")]
        [DefaultValue("0")]
        public int DefaultHeight { get; set; } = 24;

        /// <summary>
        /// Indent for child rows is 24 pixels and for second-level children 18, so nested rows
        /// indent by differing steps.
        /// </summary>
        [Category("Size")]
        [Description("Child Node Indent")]
        [DefaultValue("0")]
        public int ChildNodeIndent { get; set; } = 24;

        [Category("Size")]
        [Description("Second Child Node Indent")]
        [DefaultValue("0")]
        public int SecondChildNodeIndent { get; set; } = 18;

        [Category("Sprite")]
        [Description("Expand row glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public SpriteSet ExpandGlyphSprite { get; set; } = new SpriteSet();

        [Category("Sprite")]
        [Description("Collapse row glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public SpriteSet CollapseGlyphSprite { get; set; } = new SpriteSet();

        [Category("Borders")]
        [Description("Borders visibility")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public BordersSet Borders { get; set; } = new BordersSet();

        /// <summary>
        /// Empty by default; an empty colour means no dedicated highlight back colour has been
        /// configured.
        /// </summary>
        [Category("Appearance")]
        [Description("Back color for highlited text")]
        [DefaultValue("")]
        public Color HighlightedTextBackColor { get; set; } = Color.Empty;

        [Category("DragDrop")]
        [Description("Drag drop line color")]
        [DefaultValue("")]
        public Color DragDropLineColor { get; set; } = Color.Empty;

        /// <summary>
        /// Both arguments are required; Copy passes null for the preview function.
        /// </summary>
        public TableRowStyle(StyleSet parent, Func<List<Control>> previewMethod) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }

        /// <summary>
        /// The copy keeps the same Parent but has no preview function. Each Appearance is
        /// duplicated through its own Copy, so changing a colour on the copy leaves the original's
        /// Appearance objects untouched. Paddings are structs and are copied by value. The sprite
        /// sets and Borders are assigned directly rather than through a Copy method.
        /// </summary>
        public TableRowStyle Copy() {
            return new TableRowStyle(this.Parent, null) {
                SelectedUnfocused = this.SelectedUnfocused.Copy(),
                Checked = this.Checked.Copy(),
                Normal = this.Normal.Copy(),
                Hover = this.Hover.Copy(),
                Pressed = this.Pressed.Copy(),
                CheckedUnfocused = this.CheckedUnfocused.Copy(),
                DefaultHeight = this.DefaultHeight,
                ChildNodeIndent = this.ChildNodeIndent,
                SecondChildNodeIndent = this.SecondChildNodeIndent,
                TextPaddings = this.TextPaddings,
                ImagePaddings = this.ImagePaddings,
                ArrowPaddings = this.ArrowPaddings,
                ExpandGlyphSprite = this.ExpandGlyphSprite,
                CollapseGlyphSprite = this.CollapseGlyphSprite,
                Borders = this.Borders,
                HighlightedTextBackColor = this.HighlightedTextBackColor
            };
        }

        /// <summary>
        /// Font resolution order: a Pressed row without focus uses SelectedUnfocused. A non-pressed
        /// checked row uses Checked or CheckedUnfocused depending on focus. Every other case,
        /// including a pressed focused row or an unchecked row, skips straight to the one-argument
        /// GetFont. For example, (Hover, false, true) reads CheckedUnfocused.Font, and if that is
        /// null, GetFont(Hover) decides.
        /// </summary>
        public Font GetFont(ControlState state, bool isFocused, bool isChecked) {
            Font font = null;
            if(state == ControlState.Pressed) {
                if(!isFocused) {
                    font = this.SelectedUnfocused.Font;
                } 
            } else if(isChecked && isFocused) {
                font = this.Checked.Font;
            } else if(isChecked && !isFocused) {
                font = this.CheckedUnfocused.Font;
            }
            // A null font in the chosen extra appearance means "not set", so lookup continues with
            // the state-only overload.
            if(font != null) {
                return font;
            }
            return this.GetFont(state);
        }

        /// <summary>
        /// Uses the same branch order as GetFont. Pressed takes precedence over checked, so a
        /// pressed checked row never reads the Checked appearances.
        /// </summary>
        public Color GetForeColor(ControlState state, bool isFocused, bool isChecked) {
            Color foreColor = Color.Empty;
            if(state == ControlState.Pressed) {
                if(!isFocused) {
                    foreColor = this.SelectedUnfocused.ForeColor;
                }
            } else if(isChecked && isFocused) {
                foreColor = this.Checked.ForeColor;
            } else if(isChecked && !isFocused) {
                foreColor = this.CheckedUnfocused.ForeColor;
            }
            // Any colour Utils.IsEmptyColor treats as empty counts as "not set" and defers to
            // GetForeColor(state).
            if(!Utils.IsEmptyColor(foreColor)) {
                return foreColor;
            }
            return this.GetForeColor(state);
        }

        /// <summary>
        /// Same selection and fallback rules as GetForeColor, applied to background colour.
        /// </summary>
        public Color GetBackColor(ControlState state, bool isFocused, bool isChecked) {
            Color backColor = Color.Empty;
            if(state == ControlState.Pressed) {
                if(!isFocused) {
                    backColor = this.SelectedUnfocused.BackColor;
                }
            } else if(isChecked && isFocused) {
                backColor = this.Checked.BackColor;
            } else if(isChecked && !isFocused) {
                backColor = this.CheckedUnfocused.BackColor;
            }
            if(!Utils.IsEmptyColor(backColor)) {
                return backColor;
            }
            return this.GetBackColor(state);
        }

        /// <summary>
        /// Same selection and fallback rules, applied to the border colour.
        /// </summary>
        public Color GetBorderColor(ControlState state, bool isFocused, bool isChecked) {
            Color borderColor = Color.Empty;
            if(state == ControlState.Pressed) {
                if(!isFocused) {
                    borderColor = this.SelectedUnfocused.BorderColor;
                }
            } else if(isChecked && isFocused) {
                borderColor = this.Checked.BorderColor;
            } else if(isChecked && !isFocused) {
                borderColor = this.CheckedUnfocused.BorderColor;
            }
            if(!Utils.IsEmptyColor(borderColor)) {
                return borderColor;
            }
            return this.GetBorderColor(state);
        }

        /// <summary>
        /// Same selection and fallback rules, applied to the focus colour of the chosen appearance.
        /// </summary>
        public Color GetFocusColor(ControlState state, bool isFocused, bool isChecked) {
            Color color = Color.Empty;
            if(state == ControlState.Pressed) {
                if(!isFocused) {
                    color = this.SelectedUnfocused.FocusColor;
                }
            } else if(isChecked && isFocused) {
                color = this.Checked.FocusColor;
            } else if(isChecked && !isFocused) {
                color = this.CheckedUnfocused.FocusColor;
            }
            if(!Utils.IsEmptyColor(color)) {
                return color;
            }
            return this.GetFocusColor(state);
        }

        /// <summary>
        /// Here -1, not zero, marks an unset width. A width of 0 from the chosen appearance is
        /// returned as is and can suppress the border; only -1 falls back to GetBorderWidth(state).
        /// </summary>
        public int GetBorderWidth(ControlState state, bool isFocused, bool isChecked) {
            int borderWidth = -1;
            if(state == ControlState.Pressed) {
                if(!isFocused) {
                    borderWidth = this.SelectedUnfocused.BorderWidth;
                }
            } else if(isChecked && isFocused) {
                borderWidth = this.Checked.BorderWidth;
            } else if(isChecked && !isFocused) {
                borderWidth = this.CheckedUnfocused.BorderWidth;
            }
            if(borderWidth != -1) {
                return borderWidth;
            }
            return this.GetBorderWidth(state);
        }

        /// <summary>
        /// Rebuilds every state's font from its currently resolved font with the given style. new
        /// Font(prototype, style) replaces the whole style rather than adding to it, so passing
        /// Bold to an italic font gives a plain bold font. Normal is rebuilt first. The
        /// SelectedUnfocused line resolves with (Normal, false, false) and so picks up the font
        /// just stored in Normal.
        /// </summary>
        public void ChangeFontStyle(FontStyle style) {
            this.Normal.Font = new Font(this.GetFont(ControlState.Normal, false, false), style);
            this.Hover.Font = new Font(this.GetFont(ControlState.Hover, false, false), style);
            // Passing isFocused true avoids the SelectedUnfocused branch, so Pressed is rebuilt
            // from the one-argument Pressed lookup.
            this.Pressed.Font = new Font(this.GetFont(ControlState.Pressed, true, false), style);
            this.SelectedUnfocused.Font = new Font(this.GetFont(ControlState.Normal, false, false), style);
            // These resolve through the Checked and CheckedUnfocused branches, so each keeps its
            // own family and size if it has one and otherwise copies the resolved Normal font.
            this.Checked.Font = new Font(this.GetFont(ControlState.Normal, true, true), style);
            this.CheckedUnfocused.Font = new Font(this.GetFont(ControlState.Normal, false, true), style);
        }

        /// <summary>
        /// Writes one colour into all six appearances, so every branch of GetForeColor returns it,
        /// unless the colour is empty; then every lookup falls through to the base state lookup.
        /// </summary>
        public void ChangeForeColor(Color color) {
            this.Normal.ForeColor = color;
            this.Hover.ForeColor = color;
            this.Pressed.ForeColor = color;
            this.SelectedUnfocused.ForeColor = color;
            this.Checked.ForeColor = color;
            this.CheckedUnfocused.ForeColor = color;
        }

        /// <summary>
        /// Same as ChangeForeColor, but for the background in all six appearances.
        /// </summary>
        public void ChangeBackColor(Color color) {
            this.Normal.BackColor = color;
            this.Hover.BackColor = color;
            this.Pressed.BackColor = color;
            this.SelectedUnfocused.BackColor = color;
            this.Checked.BackColor = color;
            this.CheckedUnfocused.BackColor = color;
        }
    }
    /// <summary>
    /// Style for the table body. The inherited Hover and Pressed states are hidden from JSON,
    /// property grids and compiled code, leaving only the other inherited states to configure here.
    /// </summary>
    [ComVisible(false)]
    public class TableStyle : BaseStyle {
        [Newtonsoft.Json.JsonIgnore]
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Do not use", true)]
        public Appearance Hover { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Do not use", true)]
        public Appearance Pressed { get; set; }

        public TableStyle(StyleSet parent, Func<List<Control>> previewMethod) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }
    /// <summary>
    /// Style for tab controls. Hover and Pressed are hidden the same way as in TableStyle, and
    /// per-side border visibility is added.
    /// </summary>
    [ComVisible(false)]
    public class TabStyle : BaseStyle {
        [Newtonsoft.Json.JsonIgnore]
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Do not use", true)]
        public Appearance Hover { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Do not use", true)]
        public Appearance Pressed { get; set; }

        [Category("Borders")]
        [Description("Borders visibility")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public BordersSet Borders { get; set; } = new BordersSet();        

        public TabStyle(StyleSet parent = null, Func<List<Control>> previewMethod = null) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }
    /// <summary>
    /// Style for text boxes and, through the arrow sprite and popup border colour, their drop-down
    /// variants. Only the Pressed state is hidden, because a text box is not clicked like a button.
    /// </summary>
    [ComVisible(false)]
    public class TextBoxStyle : BaseStyle {
        [Newtonsoft.Json.JsonIgnore]
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Do not use", true)]
        public Appearance Pressed { get; set; }

        /// <summary>
        /// Both the default size and the paddings are Size/Padding structs and start at their zero
        /// values unless JSON supplies them.
        /// </summary>
        [Category("Size")]
        [Description("Default textbox size")]
        public Size DefaultSize { get; set; }

        [Category("Size")]
        [Description("Text paddings")]
        public Padding TextPaddings { get; set; }

        [Category("Font")]
        [Description("Color for placeholder")]
        [DefaultValue("")]
        public Color PlaceholderForeColor { get; set; } = Color.Empty;

        /// <summary>
        /// Glyph for the button at the right edge of the box. It starts as an empty SpriteSet so it
        /// is not null before loading.
        /// </summary>
        [Category("Sprite")]
        [Description("Right button arrow glyph")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public SpriteSet ArrowSprite { get; set; } = new SpriteSet();

        [Category("Popup")]
        [Description("Color for popup border")]
        [DefaultValue("")]
        public Color PopupBorderColor { get; set; } = Color.Empty;

        /// <summary>
        /// Both arguments are required. StyleSet builds TextBox and TextBoxError with different
        /// preview methods.
        /// </summary>
        public TextBoxStyle(StyleSet parent, Func<List<Control>> previewMethod) {
            this.Parent = parent;
            this.GetPreviewControlsFunc = previewMethod;
        }
    }
}
