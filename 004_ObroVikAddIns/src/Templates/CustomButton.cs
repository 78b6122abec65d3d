/*
 * Supplies the styling and painting for a DevExpress bar button that can show a numeric badge.
 * CustomButtonUtils maps a CustomButtonStyle to fonts and colors, returning the caller's value for
 * Custom. CustomBadgeBarButtonItem's static constructor registers the item, link, view-info and
 * painter types with every paint style of the default bar controller, so the bar framework can
 * build links for it. At draw time CustomBadgeBarButtonLinkPainter reads the item's Badge. A
 * positive value draws a gray key glyph plus a badge image with the number, and anything else
 * draws the plain key glyph.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraBars.Painters;
using DevExpress.XtraBars.Styles;
using DevExpress.Utils.Drawing;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.Templates
{
    /// <summary>
    /// Each color method below switches on the style. Custom returns the color passed in, and any
    /// value outside the four named styles falls to Color.Transparent.
    /// </summary>
    public static class CustomButtonUtils
    {
        /// <summary>
        /// Only Custom uses customFont. Every other style gets the shared DefaultFont instance, so
        /// callers must not dispose what they receive.
        /// </summary>
        public static Font GetFont(CustomButtonStyle style, Font customFont)
        {
            if (style == CustomButtonStyle.Custom)
                return customFont;
            else
                return DefaultFont;
        }

        /// <summary>
        /// Default and unrecognized styles give a transparent background, White gives an opaque
        /// white one, and Blue gives a solid fill.
        /// </summary>
        public static Color GetBackgroundColor(CustomButtonStyle style, Color customColor)
        {
            switch (style)
            {
                case CustomButtonStyle.Custom:
                    return customColor;
                case CustomButtonStyle.Default:
                    return Color.Transparent;
                case CustomButtonStyle.Blue:
                    return Color.FromArgb(69, 130, 191);
                case CustomButtonStyle.White:
                    return Color.White;
                default:
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// The White style keeps the same white fill on hover, so its hover change comes only from
        /// GetHighlitedBordersColor.
        /// </summary>
        public static Color GetHighlitedColor(CustomButtonStyle style, Color customColor)
        {
            switch (style)
            {
                case CustomButtonStyle.Custom:
                    return customColor;
                case CustomButtonStyle.Default:
                    return Color.FromArgb(205, 230, 247);
                case CustomButtonStyle.Blue:
                    return Color.FromArgb(83, 156, 230);
                case CustomButtonStyle.White:
                    return Color.White;
                default:
                    return Color.Transparent;
            }
        }

        public static Color GetPressedColor(CustomButtonStyle style, Color customColor)
        {
            switch (style)
            {
                case CustomButtonStyle.Custom:
                    return customColor;
                case CustomButtonStyle.Default:
                    return Color.FromArgb(146, 192, 224);
                case CustomButtonStyle.Blue:
                    return Color.FromArgb(60, 113, 166);
                case CustomButtonStyle.White:
                    return Color.FromArgb(240, 240, 240);
                default:
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// Custom returns customColor unchanged, so a caller using Custom supplies a separate color
        /// for each state. Blue and White share the same light gray here.
        /// </summary>
        public static Color GetDisabledColor(CustomButtonStyle style, Color customColor)
        {
            switch (style)
            {
                case CustomButtonStyle.Custom:
                    return customColor;
                case CustomButtonStyle.Default:
                    return Color.Transparent;
                case CustomButtonStyle.Blue:
                    return Color.FromArgb(240, 240, 240);
                case CustomButtonStyle.White:
                    return Color.FromArgb(240, 240, 240);
                default:
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// Blue pairs white text with its fill, while Default and White use the same dark gray.
        /// </summary>
        public static Color GetTextColor(CustomButtonStyle style, Color customColor)
        {
            switch (style)
            {
                case CustomButtonStyle.Custom:
                    return customColor;
                case CustomButtonStyle.Default:
                    return Color.FromArgb(33, 33, 33);
                case CustomButtonStyle.Blue:
                    return Color.White;
                case CustomButtonStyle.White:
                    return Color.FromArgb(33, 33, 33);
                default:
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// All three named styles share one gray for disabled text.
        /// </summary>
        public static Color GetDisabledTextColor(CustomButtonStyle style, Color customColor)
        {
            switch (style)
            {
                case CustomButtonStyle.Custom:
                    return customColor;
                case CustomButtonStyle.Default:
                    return Color.FromArgb(109, 109, 109);
                case CustomButtonStyle.Blue:
                    return Color.FromArgb(109, 109, 109);
                case CustomButtonStyle.White:
                    return Color.FromArgb(109, 109, 109);
                default:
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// Only White draws a visible border at rest; Default and Blue return Transparent.
        /// </summary>
        public static Color GetBordersColor(CustomButtonStyle style, Color customColor)
        {
            switch (style)
            {
                case CustomButtonStyle.Custom:
                    return customColor;
                case CustomButtonStyle.Default:
                    return Color.Transparent;
                case CustomButtonStyle.Blue:
                    return Color.Transparent;
                case CustomButtonStyle.White:
                    return Color.FromArgb(173, 173, 173);
                default:
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// White's hover border, RGB 112,112,112, is darker than its resting border of 173,173,173.
        /// </summary>
        public static Color GetHighlitedBordersColor(CustomButtonStyle style, Color customColor)
        {
            switch (style)
            {
                case CustomButtonStyle.Custom:
                    return customColor;
                case CustomButtonStyle.Default:
                    return Color.Transparent;
                case CustomButtonStyle.Blue:
                    return Color.Transparent;
                case CustomButtonStyle.White:
                    return Color.FromArgb(112, 112, 112);
                default:
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// Blue and White both reuse White's resting border color when disabled.
        /// </summary>
        public static Color GetDisabledBordersColor(CustomButtonStyle style, Color customColor)
        {
            switch (style)
            {
                case CustomButtonStyle.Custom:
                    return customColor;
                case CustomButtonStyle.Default:
                    return Color.Transparent;
                case CustomButtonStyle.Blue:
                    return Color.FromArgb(173, 173, 173);
                case CustomButtonStyle.White:
                    return Color.FromArgb(173, 173, 173);
                default:
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// Blue gets a white focus rectangle, matching its white text; Default and White get black.
        /// </summary>
        public static Color GetFocusRectColor(CustomButtonStyle style, Color customColor)
        {
            switch (style)
            {
                case CustomButtonStyle.Custom:
                    return customColor;
                case CustomButtonStyle.Default:
                    return Color.Black;
                case CustomButtonStyle.Blue:
                    return Color.White;
                case CustomButtonStyle.White:
                    return Color.Black;
                default:
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// Both fonts are static and shared by all buttons and painters. They are created once,
        /// when the class is first used.
        /// </summary>
        public static Font DefaultFont = new Font("Segoe UI", 9F, FontStyle.Regular);
        public static Font BadgeFont = new Font("Segoe UI Semibold", 6.75F, FontStyle.Bold);
    }

    /// <summary>
    /// A BarButtonItem with an integer Badge. All drawing differences come from the painter
    /// registered for it.
    /// </summary>
    public class CustomBadgeBarButtonItem : BarButtonItem
    {
        /// <summary>
        /// Register looks up BaseBarItemName in each paint style to decide whether registration
        /// applies. BarItemName is the key the new entry is stored under, and it is checked so the
        /// entry is never added twice.
        /// </summary>
        internal const string BaseBarItemName = "BarButtonItem";
        internal const string BarItemName = "CustomBadgeBarButtonItem";
        internal const string BarItemCaption = "Custom Badge Button";

        public CustomBadgeBarButtonItem() { }

        public CustomBadgeBarButtonItem(BarManager manager, string caption)
            : base(manager, caption) { }

        public CustomBadgeBarButtonItem(BarManager manager, string caption, int imageIndex)
            : base(manager, caption, imageIndex) { }

        public CustomBadgeBarButtonItem(BarManager manager, string caption, int imageIndex, BarShortcut shortcut)
            : base(manager, caption, imageIndex, shortcut) { }

        /// <summary>
        /// Runs once, before the first instance or static member is used, and registers with the
        /// default controller. Controllers other than BarAndDockingController.Default need an
        /// explicit Register call.
        /// </summary>
        static CustomBadgeBarButtonItem()
        {
            Register();
        }

        public static void Register()
        {
            Register(BarAndDockingController.Default);
        }

        public static void Register(BarAndDockingController controller)
        {
            Register(controller.PaintStyles);
        }

        /// <summary>
        /// Skips styles that lack a BarButtonItem entry and leaves alone styles that already hold a
        /// CustomBadgeBarButtonItem entry, so repeated calls add nothing new.
        /// </summary>
        public static void Register(BarManagerPaintStyleCollection styles)
        {
            for (int i = 0; i < styles.Count; i++)
            {
                BarManagerPaintStyle style = styles[i];

                BarItemInfo buttonInfo = style.ItemInfoCollection[BaseBarItemName];
                if (buttonInfo != null && style.ItemInfoCollection[BarItemName] == null)
                {

                    // Binds the item type to its link, view-info and painter types; each style
                    // gets its own painter built from that style.
                    style.ItemInfoCollection.Add(new BarItemInfo(
                        BarItemName,
                        BarItemCaption,
                        0,
                        typeof(CustomBadgeBarButtonItem),
                        typeof(CustomBadgeBarButtonItemLink),
                        typeof(MyBarButtonLinkViewInfo),
                        new CustomBadgeBarButtonLinkPainter(style),
                        true,
                        true));
                }
            }
        }

        /// <summary>
        /// Gets or sets the value to display in the badge of the item.
        /// </summary>
        [DefaultValue(-1)]
        [Description("Badge")]
        [Category("Custom")]
        public int Badge
        {
            get
            {
                return badge;
            }
            set
            {
                badge = value;
            }
        }
        /// <summary>
        /// -1 matches the DefaultValue attribute, so the designer does not serialize an unchanged
        /// Badge. Any value of zero or below draws no badge.
        /// </summary>
        private int badge = -1;
    }

    /// <summary>
    /// Adds nothing to BarButtonItemLink beyond a debug trace. It is the link type named in the
    /// registration above.
    /// </summary>
    public class CustomBadgeBarButtonItemLink : BarButtonItemLink
    {
        protected CustomBadgeBarButtonItemLink(BarItemLinkReadOnlyCollection ALinks, BarItem AItem, Object ALinkedObject)
            : base(ALinks, AItem, ALinkedObject)
        {
            // Debug.WriteLine is conditional on DEBUG, so release builds omit this trace.
            System.Diagnostics.Debug.WriteLine("@@@ CustomBadgeBarButtonItemLink AItem " + AItem.GetType().FullName);
        }
    }

    /// <summary>
    /// Passes its arguments straight to BarButtonLinkViewInfo and is named in the registration as
    /// the view-info type.
    /// </summary>
    class MyBarButtonLinkViewInfo : BarButtonLinkViewInfo
    {
        public MyBarButtonLinkViewInfo(BarDrawParameters parameters, BarItemLink link)
            : base(parameters, link)
        {
        }
    }

    class CustomBadgeBarButtonLinkPainter : BarBaseButtonLinkPainter
    {
        /// <summary>
        /// Shifts the badge number up against its badge image at higher DPI. 168 or more gives -2,
        /// 144 up to 168 gives -1, and below 144 gives 0. At 150 DPI, for example, the text
        /// rectangle starts one pixel above the badge rectangle.
        /// </summary>
        public static int TextVerticalOffset
        {
            get
            {
                if (ObroVik.AddIns.Common.DPIUtils.DPI >= 192F)
                    return -2;
                else if (ObroVik.AddIns.Common.DPIUtils.DPI >= 168F)
                    return -2;
                else if (ObroVik.AddIns.Common.DPIUtils.DPI >= 144F)
                    return -1;
                else if (ObroVik.AddIns.Common.DPIUtils.DPI >= 120F)
                    return 0;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Returns 2 at every DPI, because all the branches give the same value.
        /// </summary>
        public static int KeyImageLeftIdent
        {
            get
            {
                if (ObroVik.AddIns.Common.DPIUtils.DPI >= 192F)
                    return 2;
                else if (ObroVik.AddIns.Common.DPIUtils.DPI >= 168F)
                    return 2;
                else if (ObroVik.AddIns.Common.DPIUtils.DPI >= 144F)
                    return 2;
                else if (ObroVik.AddIns.Common.DPIUtils.DPI >= 120F)
                    return 2;
                else
                    return 2;
            }
        }

        public CustomBadgeBarButtonLinkPainter(BarManagerPaintStyle paintStyle) : base(paintStyle) { }

        /// <summary>
        /// base.DrawLink paints the standard button first, so the glyphs drawn below land on top of
        /// it.
        /// </summary>
        public override void DrawLink(BarLinkPaintArgs e)
        {
            base.DrawLink(e);

            bool IsDraw = false;

            // For any other item type IsDraw stays false, and base.DrawLink is called again at the
            // end.
            if (e.LinkInfo.Link.Item is CustomBadgeBarButtonItem)
            {
                int badge = (e.LinkInfo.Link.Item as CustomBadgeBarButtonItem).Badge;
                // Only positive counts get a badge; 0 and the default -1 take the plain key
                // branch.
                if (badge > 0)
                {
                    Image image = DPIImages.KeyGray;
                    // The gray key sits KeyImageLeftIdent pixels right of the link's left edge,
                    // aligned vertically with the glyph rectangle. It uses the image's own size,
                    // not the glyph rectangle's.
                    Rectangle img_rect = new Rectangle(
                        e.LinkInfo.Bounds.X + KeyImageLeftIdent,
                        e.LinkInfo.GlyphRect.Y,
                        image.Width,
                        image.Height);

                    e.Graphics.DrawImage(image, img_rect);

                    Image badge_image = DPIImages.Badge;

                    // Anchors the badge to the bottom-right corner with a 1-pixel inset. For
                    // bounds X 10, width 40 and a 12-pixel badge, the left edge is 10 + 40 - 12 -
                    // 1 = 37.
                    Rectangle badge_rect = new Rectangle(
                        e.LinkInfo.Bounds.X + e.LinkInfo.Bounds.Width - badge_image.Width - 1,
                        e.LinkInfo.Bounds.Y + e.LinkInfo.Bounds.Height - badge_image.Height - 1,
                        badge_image.Width,
                        badge_image.Height);
                    e.Graphics.DrawImage(badge_image, badge_rect);

                    // Uses the same box as the badge, moved by TextVerticalOffset. NoClipping lets
                    // a wide number such as 100 spill past the badge instead of being cut, and
                    // NoPadding keeps the centering exact.
                    System.Drawing.Rectangle text_rect = new System.Drawing.Rectangle(badge_rect.X, badge_rect.Y + TextVerticalOffset, badge_rect.Width, badge_rect.Height);
                    System.Windows.Forms.TextRenderer.DrawText(e.Graphics, badge.ToString(), CustomButtonUtils.BadgeFont, text_rect, Color.White,
                        System.Windows.Forms.TextFormatFlags.HorizontalCenter |
                        System.Windows.Forms.TextFormatFlags.NoClipping |
                        System.Windows.Forms.TextFormatFlags.VerticalCenter |
                        System.Windows.Forms.TextFormatFlags.NoPadding);

                    IsDraw = true;
                }
                else
                {
                    // With no badge, the normal key is drawn at the glyph rectangle's own
                    // position.
                    Image image = DPIImages.Key;
                    Rectangle new_img_rect = new Rectangle(
                        e.LinkInfo.GlyphRect.X,
                        e.LinkInfo.GlyphRect.Y,
                        image.Width,
                        image.Height);
                    e.Graphics.DrawImage(image, new_img_rect);
                    IsDraw = true;
                }
            }

            if (!IsDraw)
            {
                base.DrawLink(e);
            }
        }
    }
}
