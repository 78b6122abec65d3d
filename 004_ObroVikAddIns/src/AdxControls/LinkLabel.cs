/*
 * Draws a WinForms link label with fonts and colors from a style, either the shared StyleSet entry
 * or a per-instance one. updateAppearance copies the style into the base properties, which the
 * base painting uses. OnPaint takes over only when the link spans the whole text. Mouse enter and
 * leave toggle a hover flag, which switches the cursor and drives the hover look through getState.
 * A static helper builds sample controls for a style preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using ObroVik.AddIns;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Styles;

namespace ObroVik.AddIns.AdxControls {
	[ComVisible(false)]
	public class LinkLabel : System.Windows.Forms.LinkLabel {
		/// <summary>
		/// True by default, so a new control reads StyleSet.Instance.LinkLabel and ignores Style
		/// until this is cleared.
		/// </summary>
		private bool useDefaultStyle = true;
		private LinkLabelStyle linkLabelStyle = new LinkLabelStyle(StyleSet.Instance);
		private LinkLabelStyle currentStyle {
			get {
				if (this.UseDefaultStyle)
					return ObroVik.AddIns.Styles.StyleSet.Instance.LinkLabel;
				else
					return this.Style;
			}
		}

		[
		Category("Custom"),
		Description("Use default style")
		]
		public bool UseDefaultStyle {
			get { return this.useDefaultStyle; }
			set {
				this.useDefaultStyle = value;
				// Both style setters push the new values into the base properties at once, because
				// the base painting path reads those rather than currentStyle.
				this.updateAppearance();
				this.Invalidate();
			}
		}

		[
		Category("Custom"),
		Description("Style"),
		TypeConverter(typeof(ExpandableObjectConverter)),
		EditorBrowsable(EditorBrowsableState.Always),
		]
		public LinkLabelStyle Style {
			get { return this.linkLabelStyle; }
			set {
				this.linkLabelStyle = value;
				this.updateAppearance();
				this.Invalidate();
			}
		}

		private bool _mouseOverLink = false;
		/// <summary>
		/// Ignores unchanged values. On a change it switches the cursor between Hand and Default
		/// and repaints, so the hover look follows the pointer.
		/// </summary>
		private bool mouseOverLink {
			get { return this._mouseOverLink; }
			set {
				if (value == this._mouseOverLink) return;
				this._mouseOverLink = value;

				if (this._mouseOverLink)
					this.Cursor = Cursors.Hand;
				else
					this.Cursor = Cursors.Default;

				this.Invalidate();
			}
		}

		private bool _mousePressed = false;
		private bool mousePressed {
			get { return this._mousePressed; }
			set {
				if (value == this._mousePressed) return;
				this._mousePressed = value;
				this.Invalidate();
			}
		}

		public LinkLabel() {
			// OnPaint underlines whole-text links under this behavior only while they are hovered.
			this.LinkBehavior = LinkBehavior.HoverUnderline;
			this.linkLabelStyle = new LinkLabelStyle();

			this.updateAppearance();
		}

		/// <summary>
		/// ForeColor, used for non-link text, comes from the shared Default style even when a
		/// per-instance style is active. Visited links get the normal link color, so visiting
		/// changes nothing, and ActiveLinkColor uses the Hover color.
		/// </summary>
		private void updateAppearance() {
			this.Font = this.currentStyle.GetFont(ControlState.Normal);
			this.ForeColor = ObroVik.AddIns.Styles.StyleSet.Instance.Default.GetForeColor(ControlState.Normal);
			this.BackColor = this.currentStyle.GetBackColor(ControlState.Normal);

			this.LinkColor = this.currentStyle.GetForeColor(ControlState.Normal);
			this.VisitedLinkColor = this.currentStyle.GetForeColor(ControlState.Normal);
			this.ActiveLinkColor = this.currentStyle.GetForeColor(ControlState.Hover);
			this.DisabledLinkColor = this.currentStyle.GetForeColor(ControlState.Disabled);
		}

		/// <summary>
		/// Hover is reported as Pressed, so the style's Pressed colors and font serve as the hover
		/// look. Disabled takes priority over hover.
		/// </summary>
		private ControlState getState() {
			if (!this.Enabled) return ControlState.Disabled;
			if (this.mouseOverLink) return ControlState.Pressed;
			return ControlState.Normal;
		}

		/// <summary>
		/// True only when the link area starts at 0 and its length equals the Text length, for
		/// example LinkArea (0, 13) on a 13-character text.
		/// </summary>
		private bool isHoleLink() {
			if (this.LinkArea.Start != 0)
				return false;
			if (this.LinkArea.Length != this.Text.Length)
				return false;

			return true;
		}

		protected override void OnPaint(PaintEventArgs e) {
			if (!this.isHoleLink()) {
				// Partial links fall back to base painting, which uses the values set by
				// updateAppearance.
				base.OnPaint(e);
				return;
			}

			Rectangle displayRect = this.DisplayRectangle;

			Color backParentColor = Utils.GetParentBackColor(this);
			if (backParentColor == Color.Transparent)
				backParentColor = Color.White;
			SolidBrush brBefore = new SolidBrush(backParentColor);
			e.Graphics.FillRectangle(brBefore, displayRect);
			if (brBefore != null) brBefore.Dispose(); brBefore = null;

			ControlState state = this.getState();

			Color backColor = this.currentStyle.GetBackColor(state);
			if (!Utils.IsEmptyColor(backColor)) {
				SolidBrush br = new SolidBrush(backColor);
				e.Graphics.FillRectangle(br, displayRect);
				if (br != null) br.Dispose(); br = null;
			}

			if (!String.IsNullOrEmpty(this.Text)) {
				Color foreColor = this.currentStyle.GetForeColor(state);

				Rectangle textRect = Rectangle.Empty;
				// Unlike Label, no paddings are applied here; the text fills the display
				// rectangle.
				textRect = new Rectangle(displayRect.X,
				displayRect.Y,
				displayRect.Width,
				displayRect.Height);

				TextFormatFlags textFormatFlags = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
				// Fixed-size links get an ellipsis, wrapping and TextAlign mapped to flags.
				// Auto-sized links only wrap and ignore TextAlign.
				if (!this.AutoSize) {
					textFormatFlags = textFormatFlags | TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak;

					if (this.TextAlign == ContentAlignment.BottomCenter)
						textFormatFlags = textFormatFlags | TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
					else if (this.TextAlign == ContentAlignment.BottomLeft)
						textFormatFlags = textFormatFlags | TextFormatFlags.Bottom;
					else if (this.TextAlign == ContentAlignment.BottomRight)
						textFormatFlags = textFormatFlags | TextFormatFlags.Bottom | TextFormatFlags.Right;
					else if (this.TextAlign == ContentAlignment.MiddleCenter)
						textFormatFlags = textFormatFlags | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
					else if (this.TextAlign == ContentAlignment.MiddleLeft)
						textFormatFlags = textFormatFlags | TextFormatFlags.VerticalCenter;
					else if (this.TextAlign == ContentAlignment.MiddleRight)
						textFormatFlags = textFormatFlags | TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
					else if (this.TextAlign == ContentAlignment.TopCenter)
						textFormatFlags = textFormatFlags | TextFormatFlags.HorizontalCenter;
					else if (this.TextAlign == ContentAlignment.TopLeft)
						textFormatFlags = textFormatFlags | TextFormatFlags.Default;
					else if (this.TextAlign == ContentAlignment.TopRight)
						textFormatFlags = textFormatFlags | TextFormatFlags.Right;
				}
				else {
					textFormatFlags = textFormatFlags | TextFormatFlags.WordBreak;
				}

				Font font = this.currentStyle.GetFont(state);
				// The text is underlined always under AlwaysUnderline, or under HoverUnderline
				// only while getState reports hover.
				if (this.LinkBehavior == LinkBehavior.AlwaysUnderline
					|| (this.LinkBehavior == LinkBehavior.HoverUnderline && state == ControlState.Pressed)) {
					font = new Font(font, FontStyle.Underline);
				}
				TextRenderer.DrawText(e.Graphics, this.Text, font, textRect, foreColor, textFormatFlags);

				// The focus rectangle sits at the top-left and is sized to the text, measured with
				// the font actually drawn and limited to the text rectangle's width.
				if (this.Focused) {
					Size szText = Utils.MeasureText(this.Text, font, textRect.Width);
					Rectangle rect = new Rectangle(displayRect.X, displayRect.Y, szText.Width, szText.Height);
					ControlPaint.DrawFocusRectangle(e.Graphics, rect);
				}
			}
		}

		public void SetTooltip(string title, string text) {
			Utils.SetTooltip(this, title, text);
		}
		public void SetTooltip(string text) {
			Utils.SetTooltip(this, text);
		}

		protected override void OnVisibleChanged(EventArgs e) {
			base.OnVisibleChanged(e);
			// Reapplies the style each time the control becomes visible, so changes to the shared
			// StyleSet made while it was hidden show up.
			if (this.Visible)
				this.updateAppearance();
		}

		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);
			// The hover setter must run first: it sets Cursors.Hand, which the next line swaps for
			// Utils.SystemHandCursor when that is available.
			this.mouseOverLink = true;
			if (this.Cursor == Cursors.Hand && Utils.SystemHandCursor != null) this.Cursor = Utils.SystemHandCursor;
		}

		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			this.mouseOverLink = false;
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);

			// After the base handler runs, an OverrideCursor equal to Cursors.Hand is swapped for
			// Utils.SystemHandCursor when that is available.
			if (this.OverrideCursor == Cursors.Hand && Utils.SystemHandCursor != null) this.OverrideCursor = Utils.SystemHandCursor;
		}

		/// <summary>
		/// Builds five preview controls: a link over its whole text, two links with extra Links
		/// entries over part of the text, a plain label with the third link's text for comparison,
		/// and a disabled link.
		/// </summary>
		public static List<Control> GetPreviewControls() {
			List<Control> result = new List<Control>();

			LinkLabel link = new LinkLabel();
			link.AutoSize = true;
			link.Text = "Just like any other app creator. ";
			result.Add(link);

			link = new LinkLabel();
			link.AutoSize = true;
			link.Text = "Just like any other app creator. ";
			link.Links.Add(new System.Windows.Forms.LinkLabel.Link(10, 13));
			result.Add(link);

			link = new LinkLabel();
			link.AutoSize = true;
			link.Text = "Copyright 2010 - 2017 Demo.example";
			link.Links.Add(new System.Windows.Forms.LinkLabel.Link(22, 12));
			result.Add(link);

			// Inside this namespace, Label resolves to the custom Label, held here through a
			// WinForms Label variable.
			System.Windows.Forms.Label label = new Label();
			label.AutoSize = true;
			label.Text = "Copyright 2010 - 2017 Demo.example";
			result.Add(label);

			link = new LinkLabel();
			link.Enabled = false;
			link.AutoSize = true;
			link.Text = "Disabled link";
			result.Add(link);

			return result;
		}
	}
}
