using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.Styles {
    /// <summary>
    /// One glyph drawn for each screen DPI, each a PNG held as base64 text so the set travels in
    /// the style JSON. Glyph strips (check box, radio button) stack square frames vertically.
    /// </summary>
    [ComVisible(false)]
    public class SpriteSet {
        [Description("PNG for 96 DPI (base64)")]
        public string Image96 { get; set; }

        [Description("PNG for 120 DPI (base64)")]
        public string Image120 { get; set; }

        [Description("PNG for 144 DPI (base64)")]
        public string Image144 { get; set; }

        [Description("PNG for 168 DPI (base64)")]
        public string Image168 { get; set; }

        [Description("PNG for 192 DPI (base64)")]
        public string Image192 { get; set; }

        private string imageSource;
        private Image image;

        /// <summary>
        /// The image of the highest DPI level the screen reaches and the set has, else the 96 DPI
        /// one; null when the set has none. The decoded image is shared by every caller.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [Browsable(false)]
        public Image Image {
            get {
                string source = this.Image96;
                float dpi = DPIUtils.DPI;
                if(dpi >= 192 && !String.IsNullOrEmpty(this.Image192)) source = this.Image192;
                else if(dpi >= 168 && !String.IsNullOrEmpty(this.Image168)) source = this.Image168;
                else if(dpi >= 144 && !String.IsNullOrEmpty(this.Image144)) source = this.Image144;
                else if(dpi >= 120 && !String.IsNullOrEmpty(this.Image120)) source = this.Image120;
                if(source != this.imageSource) {
                    this.image = String.IsNullOrEmpty(source) ? null : Image.FromStream(new MemoryStream(Convert.FromBase64String(source)));
                    this.imageSource = source;
                }
                return this.image;
            }
        }
    }
}
