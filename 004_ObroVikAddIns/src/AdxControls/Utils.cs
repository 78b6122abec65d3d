/*
 * Provides helpers shared by the custom controls. They keep one tracked Tooltip per control,
 * measure text through TextRenderer, find an ancestor's visible background color, fade images,
 * check focus recursively, and load the system hand cursor. The tooltip registry is a static
 * dictionary created on first SetTooltip and shared by all callers. Entries leave it only when
 * replaced or through RemoveTooltip, and both paths dispose the old Tooltip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Windows.Forms;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Styles;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.AdxControls {
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public static class Utils {
        /// <summary>
        /// Maps each control to the single Tooltip this class created for it. It stays null until
        /// the first registration.
        /// </summary>
        private static Dictionary<Control, Tooltip> tooltips = null;

        /// <summary>
        /// The hand cursor id passed to LoadCursor with a null instance handle, which selects the
        /// system cursor set.
        /// </summary>
        private const int IDC_HAND = 32649;
        
        [DllImport("user32.dll", EntryPoint = "LoadCursor", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr LoadCursor(IntPtr hInstance, Int32 lpCursorName);

        /// <summary>
        /// The shorter overloads all end in the five-argument form. A showingTime of 0 keeps the
        /// Tooltip's default display delay.
        /// </summary>
        public static void SetTooltip(Control control, string text) {
            Utils.SetTooltip(control, null, text, null);
        }

        public static void SetTooltip(Control control, string title, string text) {
            Utils.SetTooltip(control, title, text, null);
        }

        public static void SetTooltip(Control control, Image image) {
            Utils.SetTooltip(control, null, null, image);
        }

        public static void SetTooltip(Control control, Image image, int showingTime) {
            Utils.SetTooltip(control, null, null, image, showingTime);
        }

        public static void SetTooltip(Control control, string title, string text, Image image) {
            SetTooltip(control, title, text, image, 0);
        }

        public static void SetTooltip(Control control, string title, string text, Image image, int showingTime) {
            // Any existing tooltip is removed first, so a call with no text and no image still
            // leaves a fresh, empty Tooltip registered for the control.
            if (tooltips != null && tooltips.ContainsKey(control)) {
                Tooltip oldTooltip = tooltips[control];
                oldTooltip.RemoveAll();
                oldTooltip.Dispose();
                tooltips.Remove(control);
            }
            if (control == null)
                return;
            Tooltip newTooltip = new Tooltip();
            if (showingTime != 0) {
                // Values above 32767 are capped at 32767. Example: 60000 becomes 32767.
                if (showingTime > 32767)
                    showingTime = 32767;
                newTooltip.AutoPopDelay = showingTime;
            }
            if (!string.IsNullOrEmpty(title))
                newTooltip.ToolTipTitle = title;

            // An image takes precedence over text and is shown with a fixed placeholder string.
            // Text is used only when no image is given.
            if (image != null) {
                newTooltip.Image = image;
                newTooltip.SetToolTip(control, "Image");
            } else
                if (!string.IsNullOrEmpty(text)) {
                    newTooltip.SetToolTip(control, text);
                }

            if (tooltips == null)
                tooltips = new Dictionary<Control, Tooltip>();
            tooltips.Add(control, newTooltip);
        }

        public static void RemoveTooltip(Control control) {
            if (control == null) return;
            // Controls that were never registered are ignored.
            if (tooltips != null && tooltips.ContainsKey(control)) {
                Tooltip oldTooltip = tooltips[control];
                oldTooltip.RemoveAll();
                oldTooltip.Dispose();
                tooltips.Remove(control);
            }
        }

        public static Tooltip GetTooltip(Control control) {
            if (control == null) return null;
            if (tooltips != null && tooltips.ContainsKey(control))
                return (Tooltip)tooltips[control];
            return null;
        }

        /// <summary>
        /// Inactive tooltips are skipped, and an exception for one control is swallowed so the loop
        /// still reaches the rest.
        /// </summary>
        public static void HideAllTooltips() {
            if (tooltips == null)
                return;
            foreach (Control control in tooltips.Keys) {
                try {
                    if (control == null)
                        continue;
                    Tooltip tooltip = (Tooltip)tooltips[control];
                    if (tooltip == null)
                        continue;
                    if (!tooltip.Active)
                        continue;
                    tooltip.Hide(control);
                } catch (Exception) { }
            }
        }

        /// <summary>
        /// A Button directly inside a Table gets the table row's pressed color. Transparent parents
        /// are skipped by recursing upward, and the result is Transparent if no parent remains.
        /// Example: a button in a transparent panel on a white form returns white. The Table rule
        /// applies only at the first level, because the recursion passes the parent, not a Button.
        /// </summary>
        public static Color GetParentBackColor(Control control) {
            if (control.Parent != null) {
                if (control.Parent is AdxControls.Table && control is AdxControls.Button) {
                    return ObroVik.AddIns.Styles.StyleSet.Instance.TableRow.GetBackColor(ControlState.Pressed);
                }
                else if (control.Parent.BackColor == Color.Transparent &&
                      control.Parent != null)
                    return GetParentBackColor(control.Parent);
                else
                    return control.Parent.BackColor;
            }
            return System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// Treats Color.Empty and Color.Transparent the same way, as no color.
        /// </summary>
        public static bool IsEmptyColor(Color color) {
            if (color == System.Drawing.Color.Empty)
                return true;
            if (color == System.Drawing.Color.Transparent)
                return true;
            return false;
        }

        public static Size MeasureText(string text, Font font) {
            return MeasureText(text, font, true);
        }

        /// <summary>
        /// Measures text plus "." and subtracts the width of "." alone, so trailing spaces are
        /// counted in the width. Example: "ab " is measured as "ab ." minus ".". Bold fonts skip
        /// this and are measured directly.
        /// </summary>
        public static Size MeasureText(string text, Font font, bool noPadding) {
            TextFormatFlags flags = TextFormatFlags.NoPadding;
            if (!noPadding)
                flags = TextFormatFlags.Default;
            // Uses an unbounded layout area so the measurement never wraps.
            Size sizeWithSpace = new Size(int.MaxValue, System.Int32.MaxValue);

            if (font != null && font.Bold) //Bug in MeasureText with Bold font
                return TextRenderer.MeasureText(text, font, sizeWithSpace, flags);

            Size spaceSize = TextRenderer.MeasureText(".", font, sizeWithSpace, flags);
            Size measuredSize = TextRenderer.MeasureText(text + ".", font, sizeWithSpace, flags);
            return new Size(measuredSize.Width - spaceSize.Width, measuredSize.Height);
        }

        public static Size MeasureText(string text, Font font, int maxWidth) {
            return MeasureText(text, font, maxWidth, true);
        }

        /// <summary>
        /// Wraps at maxWidth and returns the wrapped height. The returned width is always maxWidth,
        /// not the width the text actually uses.
        /// </summary>
        public static Size MeasureText(string text, Font font, int maxWidth, bool noPadding) {
            TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.NoPadding;
            if (!noPadding)
                flags = TextFormatFlags.WordBreak;

            Size textSize = new Size(maxWidth, System.Int32.MaxValue);
            Size sizeWithSpace = TextRenderer.MeasureText(text, font, textSize, flags);

            Size size = new Size(maxWidth, sizeWithSpace.Height);
            return size;
        }

        public static Image GetImageWithAlpha(Image fromImage) {
            ImageAttributes imAtt = new ImageAttributes();
            ColorMatrix newColorMatrix = new ColorMatrix();
            // Starts from an identity matrix and changes only the alpha factor, so every pixel
            // keeps its color at 30% of its opacity.
            newColorMatrix.Matrix33 = 0.3f;
            imAtt.SetColorMatrix(newColorMatrix);

            // The caller owns the returned Bitmap and must dispose it.
            Image img = new Bitmap(fromImage.Width, fromImage.Height);
            Graphics g = Graphics.FromImage(img);

            Rectangle newRect = new Rectangle(0, 0, img.Width, img.Height);
            g.DrawImage(fromImage, newRect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imAtt);
            g.Dispose();
            imAtt.Dispose();
            return img;
        }

        /// <summary>
        /// Depth-first search that stops at the first focused control.
        /// </summary>
        public static bool AnyControlFocused(Control parent) {
            if (parent.Focused) return true;

            foreach (Control control in parent.Controls) {
                if (AnyControlFocused(control))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Single-line, vertically centered text with an ellipsis when cut off and no padding.
        /// Because this is a public static field, a change is seen by every caller.
        /// </summary>
        public static TextFormatFlags DefaultTextFormatFlags = TextFormatFlags.EndEllipsis |
                                                               TextFormatFlags.NoClipping |
                                                               TextFormatFlags.SingleLine |
                                                               TextFormatFlags.VerticalCenter |
                                                               TextFormatFlags.NoPadding;
        
        private static Cursor _systemHandCursor = null;
        public static Cursor SystemHandCursor {
            get {
                // Loaded once and then reused. If creation throws, null is returned and the next
                // access tries again.
                if (_systemHandCursor != null)
                    return _systemHandCursor;
                try {
                    _systemHandCursor = new Cursor(Utils.LoadCursor(IntPtr.Zero, IDC_HAND));
                } catch (Exception) { }
                return _systemHandCursor;
            }
        }
    }
}
