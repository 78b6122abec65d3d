/*
 * Draws one straight line centered in the control, horizontal when it is wider than tall and
 * vertical otherwise, after first filling the parent's back color. The line's color, width and
 * insets come from the shared StyleSet separator unless UseDefaultStyle is turned off, in which
 * case Style is read. Changing either property only repaints, since the control's size never
 * depends on the style. The separator takes no focus and sits outside the tab order.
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
	public class LineSeparator : System.Windows.Forms.Control {
		private bool useDefaultStyle = true;
		/// <summary>
		/// Kept when UseDefaultStyle is toggled, so any edits return once the default is switched
		/// off again.
		/// </summary>
		private LineSeparatorStyle lineStyle = new LineSeparatorStyle(StyleSet.Instance);
		/// <summary>
		/// With UseDefaultStyle on (the default), the shared StyleSet separator is used and Style
		/// is ignored.
		/// </summary>
		private LineSeparatorStyle currentStyle {
			get {
				if (this.UseDefaultStyle)
					return ObroVik.AddIns.Styles.StyleSet.Instance.LineSeparator;
				else
					return this.lineStyle;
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
				this.Invalidate();
			}
		}

		[
		Category("Custom"),
		Description("Style"),
		TypeConverter(typeof(ExpandableObjectConverter)),
		EditorBrowsable(EditorBrowsableState.Always),
		]
		public LineSeparatorStyle Style {
			get { return this.lineStyle; }
			set {
				this.lineStyle = value;
				this.Invalidate();
			}
		}

		public LineSeparator() {
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
			// Turning off Selectable and TabStop keeps keyboard focus from ever landing on the
			// separator.
			this.SetStyle(ControlStyles.Selectable, false);
			this.TabStop = false;
		}

		protected override void OnPaint(PaintEventArgs e) {
			Rectangle displayRect = this.DisplayRectangle;

			Color backParentColor = Utils.GetParentBackColor(this);
			if (backParentColor == Color.Transparent)
				backParentColor = Color.White;
			SolidBrush brBefore = new SolidBrush(backParentColor);
			e.Graphics.FillRectangle(brBefore, displayRect);
			if (brBefore != null) brBefore.Dispose();
			brBefore = null;

			// LineWidth is read before the early returns and is also the pen width, so it sets
			// both the thickness and the centering offset.
			int lineWidth = this.currentStyle.LineWidth;

			Color lintColor = this.currentStyle.GetBackColor(ControlState.Normal);
			// An empty line color or a width of zero or less draws only the parent background.
			if (Utils.IsEmptyColor(lintColor))
				return;

			if (lineWidth <= 0)
				return;

			Pen pen = new Pen(lintColor, lineWidth);
			// A square control, for example 10 by 10, is not wider than tall, so it takes the
			// vertical branch.
			if (this.Width > this.Height) {
				// Integer division: height 10 with a line width of 1 gives posY = Y + 4.
				int posY = displayRect.Y + Convert.ToInt32((displayRect.Height - lineWidth) / 2);
				// Both ends subtract the full horizontal insets: Width 100 with no Padding and
				// LinePaddings of 5 and 5 runs from X + 5 to X + 90.
				e.Graphics.DrawLine(pen, new Point(displayRect.X + this.Padding.Left + this.currentStyle.LinePaddings.Left, posY),
				new Point(displayRect.X + this.Width - this.Padding.Horizontal - this.currentStyle.LinePaddings.Horizontal, posY));
			}
			else {
				// Width 10 with a line width of 2 gives posX = X + 4.
				int posX = displayRect.X + Convert.ToInt32((displayRect.Width - lineWidth) / 2);
				// The vertical line's Y coordinates are offset from displayRect.X, not
				// displayRect.Y.
				e.Graphics.DrawLine(pen, new Point(posX, displayRect.X + this.Padding.Top + this.currentStyle.LinePaddings.Top),
				new Point(posX, displayRect.X + this.Height - this.Padding.Vertical - this.currentStyle.LinePaddings.Vertical));
			}
			// The pen is created only after both early returns, so each path that makes one also
			// disposes it.
			if (pen != null) pen.Dispose();
			pen = null;
		}

		/// <summary>
		/// Three horizontal samples 10 tall and three vertical samples 10 wide, all drawn with the
		/// shared default style.
		/// </summary>
		public static List<Control> GetPreviewControls() {
			List<Control> result = new List<Control>();

			LineSeparator line = new LineSeparator();
			line.Size = new Size(100, 10);
			result.Add(line);

			line = new LineSeparator();
			line.Size = new Size(200, 10);
			result.Add(line);

			line = new LineSeparator();
			line.Size = new Size(300, 10);
			result.Add(line);

			line = new LineSeparator();
			line.Size = new Size(10, 100);
			result.Add(line);

			line = new LineSeparator();
			// The Tag is set on vertical (tall) instances only; the control does not read it
			// itself.
			line.Tag = "Horizontal";
			line.Size = new Size(10, 150);
			result.Add(line);

			line = new LineSeparator();
			line.Tag = "Horizontal";
			line.Size = new Size(10, 300);
			result.Add(line);

			return result;
		}
	}
}
