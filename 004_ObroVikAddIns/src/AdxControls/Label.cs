/*
 * Draws a WinForms label itself, taking its font, colors and paddings from a style chosen by
 * LabelType, and sizes itself from measured text when AutoSize is on. The setters of Style,
 * LabelType, Text and AutoSizeMode each call setAutoSize and then Invalidate, so the size is
 * recomputed before the next paint. setAutoSize goes through the SetBoundsCore override, which
 * asks getAutoSize for the measured size. In GrowAndShrink mode the width follows the text;
 * otherwise the width is kept and only the height changes to fit the text. OnPaint applies the
 * same paddings and wrapping choices, so the drawn text fits the measured box.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;

using ObroVik.AddIns.Common;
using ObroVik.AddIns.Styles;

namespace ObroVik.AddIns.AdxControls {
	[ComVisible(false)]
	public class Label : System.Windows.Forms.Label {
		/// <summary>
		/// Read only by OnPaint for fixed-size labels, where it drops WordBreak so the text stays
		/// on one line and is cut with an ellipsis.
		/// </summary>
		internal bool IsTextBoxLayout;
		private LabelStyle labelStyle = new LabelStyle(StyleSet.Instance);
		private LabelType labelType = LabelType.Default;
		private string text;
		/// <summary>
		/// Kept separately from the base control's internal auto-size mode. It starts at the enum
		/// default, GrowAndShrink, and steers getAutoSize, SetBoundsCore and OnPaint.
		/// </summary>
		private AutoSizeMode autoSizeMode;
		/// <summary>
		/// Width recorded by SetBoundsCore when AutoSize is on and the mode is not GrowAndShrink.
		/// GetPreferredSize uses it once and resets it to -1, which means nothing is pending.
		/// </summary>
		int prevBoundsWidth = -1;

		/// <summary>
		/// Only LabelType.None uses the per-instance Style; every other type ignores it and
		/// reads the shared StyleSet entry (Default reads StyleSet.Label, as its preview shows).
		/// </summary>
		private LabelStyle currentStyle {
			get {
				if (this.LabelType == LabelType.None)
					return this.Style;
				else if (this.LabelType == LabelType.Title)
					return ObroVik.AddIns.Styles.StyleSet.Instance.TitleLabel;
				else if (this.LabelType == LabelType.Bold)
					return ObroVik.AddIns.Styles.StyleSet.Instance.BoldLabel;
				else if (this.LabelType == LabelType.Description)
					return ObroVik.AddIns.Styles.StyleSet.Instance.DescriptionLabel;
				else if (this.LabelType == LabelType.BoldTitle)
					return ObroVik.AddIns.Styles.StyleSet.Instance.BoldTitleLabel;
				else
					return ObroVik.AddIns.Styles.StyleSet.Instance.Label;
			}
		}

		[
		Category("Custom"),
		Description("Style"),
		TypeConverter(typeof(ExpandableObjectConverter)),
		EditorBrowsable(EditorBrowsableState.Always),
		]
		public LabelStyle Style {
			get { return this.labelStyle; }
			set {
				// The new style is drawn only while LabelType is None, but the size is recomputed
				// in every case.
				this.labelStyle = value;
				this.setAutoSize();
				this.Invalidate();
			}
		}

		[
		Category("Custom"),
		Description("Label Type")
		]
		public LabelType LabelType {
			get { return this.labelType; }
			set {
				this.labelType = value;
				this.setAutoSize();
				this.Invalidate();
			}
		}

		public override string Text {
			get { return this.text ?? string.Empty; } // Mono refuses a null window caption
			set {
				this.text = value;
				this.setAutoSize();
				this.Invalidate();
			}
		}

		[
		Category("Custom"),
		Description("AutoSizeAutoSizeMode"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public AutoSizeMode AutoSizeMode {
			get { return this.autoSizeMode; }
			set {
				this.autoSizeMode = value;
				this.setAutoSize();
				this.Invalidate();
			}
		}

		public Label() {
			this.labelStyle = new LabelStyle();
			// UserPaint with double buffering lets OnPaint draw the whole control itself.
			// ResizeRedraw repaints on every size change, because the text layout depends on the
			// bounds.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
			this.ResizeRedraw = true;
		}

		/// <summary>
		/// Does nothing when AutoSize is off, so fixed-size labels only repaint. Otherwise it sets
		/// the base's internal auto-size mode to GrowAndShrink, restores the previous mode, and
		/// then reapplies the bounds.
		/// </summary>
		void setAutoSize() {
			if (!this.AutoSize) return;

			AutoSizeMode autoSizeModePrev = this.GetAutoSizeMode();
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
			this.SetAutoSizeMode(autoSizeModePrev);

			// Passing the current bounds back makes the SetBoundsCore override replace the height,
			// and in GrowAndShrink also the width, with getAutoSize's measurement.
			this.SetBoundsCore(this.Left, this.Top, this.Width, this.Height, BoundsSpecified.Size);
		}

		/// <summary>
		/// Measures the box the text needs, including paddings scaled by DPIUtils. In GrowAndShrink
		/// the width is the single-line text width plus horizontal padding. Otherwise the text is
		/// measured with a width limit of maxWidth minus horizontal padding (never below 0), and
		/// the width returned is maxWidth itself. Example: maxWidth 150 with a scaled horizontal
		/// padding of 8 gives a limit of 142 and returns width 150.
		/// </summary>
		Size getAutoSize(int maxWidth) {
			// The height of one "A" is the lower bound for the result. It is also the measured
			// size when Text is empty, so an empty label keeps one line's height.
			Size sizeA = Utils.MeasureText("A", currentStyle.GetFont(ControlState.Normal), false);
			int minHeight = sizeA.Height;

			Size sizeText = sizeA;

			if (!String.IsNullOrEmpty(this.Text)) {
				if (AutoSizeMode == AutoSizeMode.GrowAndShrink) {
					sizeText = Utils.MeasureText(this.Text, currentStyle.GetFont(ControlState.Normal), false);
				}
				else {
					sizeText = Utils.MeasureText(this.Text, currentStyle.GetFont(ControlState.Normal), Math.Max(0, maxWidth - DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Horizontal)), false);
				}
			}

			int w;
			if (AutoSizeMode == AutoSizeMode.GrowAndShrink) w = sizeText.Width + DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Horizontal);
			else w = maxWidth;

			// Example: an empty label whose "A" is 15 high, with a vertical padding of 4, gets
			// height 19.
			int h = sizeText.Height + DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Vertical);
			if (h < minHeight) h = minHeight;

			return new Size(w, h);
		}

		public void SetTooltip(string title, string text) {
			Utils.SetTooltip(this, title, text);
		}
		public void SetTooltip(string text) {
			Utils.SetTooltip(this, text);
		}

		/// <summary>
		/// Paints the parent's back color first, using white when that color is transparent, so a
		/// style with an empty back color still shows a solid background. The style's back color
		/// for Normal or Disabled is then painted over it.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			Rectangle displayRect = this.DisplayRectangle;

			Color backParentColor = Utils.GetParentBackColor(this);
			if (backParentColor == Color.Transparent)
				backParentColor = Color.White;
			SolidBrush brBefore = new SolidBrush(backParentColor);
			e.Graphics.FillRectangle(brBefore, displayRect);
			if (brBefore != null) brBefore.Dispose(); brBefore = null;

			ControlState state = this.Enabled ? ControlState.Normal : ControlState.Disabled;

			Color backColor = currentStyle.GetBackColor(state);
			if (!Utils.IsEmptyColor(backColor)) {
				SolidBrush br = new SolidBrush(backColor);
				e.Graphics.FillRectangle(br, displayRect);
				if (br != null) br.Dispose(); br = null;
			}

			if (!String.IsNullOrEmpty(this.Text)) {
				Color foreColor = currentStyle.GetForeColor(state);

				Rectangle textRect = Rectangle.Empty;
				// The text goes inside the display rectangle shrunk by the same DPI-scaled
				// paddings that getAutoSize adds.
				textRect = new Rectangle(displayRect.X + DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Left),
				displayRect.Y + DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Top),
				displayRect.Width - DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Horizontal),
				displayRect.Height - DPIUtils.GetSizeFromDpiInt(currentStyle.TextPaddings.Vertical));

				// NoPrefix shows '&' literally instead of as a mnemonic underline. NoPadding
				// removes TextRenderer's own side padding, so only the style's paddings apply.
				TextFormatFlags textFormatFlags = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
				// Fixed-size labels end overflowing text with an ellipsis and map TextAlign to
				// TextFormatFlags. TopLeft adds no flag because it is TextRenderer's default
				// placement.
				if (!this.AutoSize) {
					if (IsTextBoxLayout)
						textFormatFlags = textFormatFlags | TextFormatFlags.EndEllipsis;
					else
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
					// Auto-sized labels ignore TextAlign. GrowAndShrink draws one vertically
					// centered line, matching its single-line measurement; other modes wrap,
					// matching the width-limited measurement in getAutoSize.
					if (this.AutoSizeMode == AutoSizeMode.GrowAndShrink) {
						textFormatFlags = textFormatFlags | TextFormatFlags.VerticalCenter;

					}
					else {
						textFormatFlags = textFormatFlags | TextFormatFlags.WordBreak;
					}
				}

				Font font = currentStyle.GetFont(state);
				TextRenderer.DrawText(e.Graphics, this.Text, font, textRect, foreColor, textFormatFlags);
			}
		}

		/// <summary>
		/// Replaces the stock hand cursor with Utils.SystemHandCursor whenever that is available;
		/// other cursors are left unchanged.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);

			if (this.Cursor == Cursors.Hand && Utils.SystemHandCursor != null) this.Cursor = Utils.SystemHandCursor;
		}

		/// <summary>
		/// proposedSize is not used. If SetBoundsCore has stored a width, that width is measured
		/// once and then cleared; otherwise the current Width is used.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize) {
			if (prevBoundsWidth != -1) {
				Size result = this.getAutoSize(prevBoundsWidth);
				this.prevBoundsWidth = -1;

				return result;
			}
			else {
				return this.getAutoSize(this.Width);
			}
		}

		/// <summary>
		/// When AutoSize is on, the requested height is always replaced by the measured one, but
		/// the width only in GrowAndShrink. In other modes the requested width stays and is
		/// recorded for GetPreferredSize. Example: the GrowOnly preview sized 150 by 0 keeps width
		/// 150 and gets the height of its text measured at 150 minus padding.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			if (this.AutoSize) {
				Size s = this.getAutoSize(width);

				if (this.AutoSizeMode == AutoSizeMode.GrowAndShrink) {
					width = s.Width;
				}
				else {
					this.prevBoundsWidth = width;
				}

				height = s.Height;
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Builds eleven sample labels of one LabelType for a style preview. They include enabled
		/// and disabled pairs of several texts, a GrowOnly label 150 wide, and a long string with
		/// no spaces. AutoSize is set before LabelType and Text so that those setters size each
		/// label.
		/// </summary>
		public static List<Control> GetPreviewConrols(LabelType labelType) {
			List<Control> result = new List<Control>();

			Label label = new Label();
			label.AutoSize = true;
			label.Enabled = true;
			label.LabelType = labelType;
			label.Text = "Capitalized Text!";
			result.Add(label);

			label = new Label();
			label.AutoSize = true;
			label.Enabled = false;
			label.LabelType = labelType;
			label.Text = "Capitalized Text!";
			result.Add(label);

			label = new Label();
			label.AutoSize = true;
			label.Enabled = true;
			label.LabelType = labelType;
			label.Text = "test lowercase text";
			result.Add(label);

			label = new Label();
			label.AutoSize = true;
			label.Enabled = false;
			label.LabelType = labelType;
			label.Text = "test lowercase text";
			result.Add(label);

			label = new Label();
			label.AutoSize = true;
			label.Enabled = true;
			label.LabelType = labelType;
			label.Text = "UPPERCASE TEXT";
			result.Add(label);

			label = new Label();
			label.AutoSize = true;
			label.Enabled = false;
			label.LabelType = labelType;
			label.Text = "UPPERCASE TEXT";
			result.Add(label);

			label = new Label();
			label.AutoSize = true;
			label.Enabled = true;
			label.LabelType = labelType;
			label.Text = "Select the table you want to update";
			result.Add(label);

			label = new Label();
			label.AutoSize = true;
			label.Enabled = true;
			label.LabelType = labelType;
			label.Text = "Select your range";
			result.Add(label);

			label = new Label();
			label.AutoSize = true;
			label.Enabled = false;
			label.LabelType = labelType;
			label.Text = "Select your range";
			result.Add(label);

			label = new Label();
			label.AutoSize = true;
			// AutoSizeMode is set before Size, so SetBoundsCore keeps the 150 width instead of
			// shrinking it to the text.
			label.AutoSizeMode = AutoSizeMode.GrowOnly;
			label.Size = new Size(150, 0);
			label.Enabled = true;
			label.LabelType = labelType;
			label.Text = "AutoSizeMode = GrowOnly. MinWidth = 150. This information will help us.";
			result.Add(label);

			label = new Label();
			label.AutoSize = true;
			label.Enabled = true;
			label.LabelType = labelType;
			label.Text = "XXXXX-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";
			result.Add(label);

			return result;
		}

		/// <summary>
		/// Each of these wrappers fixes the LabelType passed to GetPreviewConrols.
		/// </summary>
		public static List<Control> GetTitleLabelPreviewControls() {
			return Label.GetPreviewConrols(LabelType.Title);
		}

		public static List<Control> GetBoldTitleLabelPreviewControls() {
			return Label.GetPreviewConrols(LabelType.BoldTitle);
		}

		public static List<Control> GetLabelPreviewControls() {
			return Label.GetPreviewConrols(LabelType.Default);
		}

		public static List<Control> GetBoldLabelPreviewControls() {
			return Label.GetPreviewConrols(LabelType.Bold);
		}

		public static List<Control> GetDescriptionLabelPreviewControls() {
			return Label.GetPreviewConrols(LabelType.Description);
		}
	}
}
