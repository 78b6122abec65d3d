/*
 * Draws tooltips itself instead of using the system look. The Popup handler computes the window
 * size from the style's border and paddings plus the measured title and text, or from the image
 * alone. The Draw handler fills the background, draws the border, then draws either the image or
 * the title above the text. Styling comes from the shared StyleSet tooltip style unless
 * UseDefaultStyle is turned off, in which case Style is used, and during drawing the window is
 * pushed back inside the screen's working area at most once per popup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Windows;
using ObroVik.AddIns.Styles;
using System.Runtime.InteropServices;
using System.Reflection;

namespace ObroVik.AddIns.AdxControls
{
	using NativeMethods = ObroVik.AddIns.Windows.NativeMethods;
	public class Tooltip : ToolTip
	{
		private bool useDefaultStyle = true;
		private TooltipStyle tooltipStyle = new TooltipStyle(StyleSet.Instance, null);

		private Image image;
		/// <summary>
		/// Reset by each Popup and set once fitToScreen has moved the window, so repeated Draw
		/// calls during one showing do not move it again.
		/// </summary>
		private bool moved;

		[DllImport("user32.dll")]
		static extern bool MoveWindow(
			IntPtr h,
			int x,
			int y,
			int width,
			int height,
			bool redraw);

		[DllImport("user32.dll")]
		static extern bool UpdateWindow(IntPtr hWnd);

		/// <summary>
		/// While UseDefaultStyle is true, which is the initial value, the Style property is
		/// ignored.
		/// </summary>
		private TooltipStyle currentStyle
		{
			get
			{
				return UseDefaultStyle ? StyleSet.Instance.Tooltip : Style;
			}
		}


		[System.ComponentModel.Category("Custom")]
		[System.ComponentModel.Description("Use default style")]
		public bool UseDefaultStyle
		{
			get { return useDefaultStyle; }
			set
			{
				useDefaultStyle = value;
			}
		}

		[System.ComponentModel.Category("Custom")]
		[System.ComponentModel.Description("Style")]
		[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
		public TooltipStyle Style
		{
			get { return tooltipStyle; }
			set
			{
				tooltipStyle = value;
			}
		}

		[System.ComponentModel.Category("Custom")]
		public Image Image
		{
			get { return image; }
			set
			{
				image = value;
			}
		}

		/// <summary>
		/// OwnerDraw is what makes the Draw event fire. AutomaticDelay is set after AutoPopDelay,
		/// and its setter resets AutoPopDelay to ten times its value, so the tooltip stays up for
		/// 5000 ms with an initial delay of 500 ms.
		/// </summary>
		public Tooltip()
			: base()
		{
			this.OwnerDraw = true;
			this.Popup += onPopup;
			this.Draw += onDraw;
			this.UseAnimation = false;
			this.AutoPopDelay = 500;
			this.AutomaticDelay = 500;
			this.ShowAlways = true;
		}

		/// <summary>
		/// Falls back to the style's normal font when no title font is set; getTitleForeColor does
		/// the same for the color.
		/// </summary>
		private Font getTitleFont()
		{
			Font retVal = currentStyle.TitleFont;

			if (retVal == null)
			{
				retVal = currentStyle.GetFont(ControlState.Normal);
			}

			return retVal;
		}

		private Color getTitleForeColor()
		{
			Color retVal = currentStyle.TitleForeColor;
			if (Utils.IsEmptyColor(retVal))
			{
				retVal = currentStyle.GetForeColor(ControlState.Normal);
			}
			return retVal;
		}


		private Size getTitleSize()
		{
			if (string.IsNullOrEmpty(ToolTipTitle))
				return Size.Empty;

			Font titleFont = getTitleFont();

			return Utils.MeasureText(ToolTipTitle, titleFont);
		}

		/// <summary>
		/// Measures the tooltip text assigned to control in the style's normal font; empty text
		/// gives Size.Empty, so it adds nothing to the popup size.
		/// </summary>
		private Size getTextSize(Control control)
		{
			string toolTipText = this.GetToolTip(control);

			if (string.IsNullOrEmpty(toolTipText))
				return Size.Empty;

			return Utils.MeasureText(toolTipText, currentStyle.GetFont(ControlState.Normal));
		}



		/// <summary>
		/// Reads the window handle through the non-public Handle property by reflection. If the
		/// bottom-right corner falls outside the working area of the screen the tooltip is on, the
		/// window is shifted left and up by the overshoot; for example, a right edge at 2000 with a
		/// working area ending at 1920 moves x 80 pixels left. Any exception leaves the window
		/// where it is.
		/// </summary>
		private void fitToScreen()
		{
			if (moved)
				return;

			try
			{
				IntPtr handle = (IntPtr)this.GetType()
						.GetProperty("Handle", BindingFlags.NonPublic | BindingFlags.Instance)
						.GetValue(this, null);

				NativeMethods.RECT rc;
				NativeMethods.GetWindowRect(handle, out rc);
				Rectangle r = new Rectangle(rc.Left, rc.Top, rc.Right - rc.Left, rc.Bottom - rc.Top);

				Rectangle workingArea = Screen.GetWorkingArea(r.Location); 
				if (workingArea.Contains(r.Right, r.Bottom))
					return;

				int x = r.X;
				int y = r.Y;

				if (r.Right > workingArea.Right)
					x -= r.Right - workingArea.Right;

				if (r.Bottom > workingArea.Bottom)
					y -= r.Bottom - workingArea.Bottom;

				// The window is moved twice to the new position, first 10 pixels smaller in both
				// dimensions and then at its full size.
				MoveWindow(handle, x, y, r.Width - 10, r.Height - 10, true);
				MoveWindow(handle, x, y, r.Width, r.Height, true);
				moved = true;
			}
			catch (Exception)
			{
			}
		}


		/// <summary>
		/// Sets the size Windows gives the tooltip window. For example, border 1, scaled horizontal
		/// paddings of 16, a title width of 80 and a text width of 120 give 1*2+16+120 = 138, and
		/// the height adds the title and text heights because they are stacked. With an image, only
		/// the border and the image size count.
		/// </summary>
		private void onPopup(object sender, PopupEventArgs e)
		{
			moved = false;

			int ttWidth = 0;
			int ttHeight = 0;

			int borderWidth = currentStyle.GetBorderWidth(ControlState.Normal);

			if (Image != null)
			{
				ttWidth += borderWidth * 2 + Image.Width;
				ttHeight += borderWidth * 2 + Image.Height;
			}
			else
			{
				ttWidth += borderWidth * 2 + DPIUtils.GetSizeFromDpiInt(currentStyle.TooltipPaddings.Horizontal);
				ttHeight += borderWidth * 2 + DPIUtils.GetSizeFromDpiInt(currentStyle.TooltipPaddings.Vertical);


				Size titleSize = getTitleSize();
				Size textSize = getTextSize(e.AssociatedControl);

				ttWidth += titleSize.Width > textSize.Width ? titleSize.Width : textSize.Width;
				ttHeight += titleSize.Height + textSize.Height;
			}


			e.ToolTipSize = new Size(ttWidth, ttHeight);
		}

		private void onDraw(object sender, DrawToolTipEventArgs e)
		{
			// Runs first so the window is repositioned on the first draw of each popup.
			fitToScreen();

			Rectangle bounds = e.Bounds;

			Color backColor = currentStyle.GetBackColor(ControlState.Normal);
			if(Utils.IsEmptyColor(backColor))
				backColor = Color.White;

			SolidBrush brush = new SolidBrush(backColor);
			e.Graphics.FillRectangle(brush, bounds);

			brush.Dispose();
			brush = null;

			int borderWidth = currentStyle.GetBorderWidth(ControlState.Normal);
			Color borderColor = currentStyle.GetBorderColor(ControlState.Normal);
			if (borderWidth > 0 && !Utils.IsEmptyColor(borderColor))
			{
				Pen p = new Pen(borderColor, borderWidth);
				// Shrinks the rectangle by the border width so the right and bottom edges land
				// inside bounds.
				Rectangle rBorder = new Rectangle(bounds.X, bounds.Y, bounds.Width - borderWidth, bounds.Height - borderWidth);
				e.Graphics.DrawRectangle(p, rBorder);
				p.Dispose();
				p = null;
			}

			if (Image != null)
			{
				Rectangle rImage = new Rectangle(bounds.X + borderWidth, bounds.Y + borderWidth, Image.Width, Image.Height);
				e.Graphics.DrawImage(Image, rImage);
			}
			else
			{
				Rectangle rTitle = Rectangle.Empty;
				if (!string.IsNullOrEmpty(ToolTipTitle))
				{
					Size titleSize = getTitleSize();
					rTitle = new Rectangle(
						bounds.X + DPIUtils.GetSizeFromDpiInt(currentStyle.TooltipPaddings.Left),
						bounds.Y + DPIUtils.GetSizeFromDpiInt(currentStyle.TooltipPaddings.Top),
						bounds.Width - DPIUtils.GetSizeFromDpiInt(currentStyle.TooltipPaddings.Horizontal),
						titleSize.Height);

					TextFormatFlags tf = TextFormatFlags.NoClipping | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
					TextRenderer.DrawText(e.Graphics, ToolTipTitle, this.getTitleFont(), rTitle, getTitleForeColor(), tf);

				}
				// The text rectangle starts below the title, whose height is 0 when there is no
				// title, and takes the remaining height inside the paddings.
				if (!string.IsNullOrEmpty(e.ToolTipText))
				{
					Rectangle rText = new Rectangle(
						bounds.X + DPIUtils.GetSizeFromDpiInt(currentStyle.TooltipPaddings.Left),
						bounds.Y + DPIUtils.GetSizeFromDpiInt(currentStyle.TooltipPaddings.Top) + rTitle.Height,
						bounds.Width - DPIUtils.GetSizeFromDpiInt(currentStyle.TooltipPaddings.Horizontal),
						bounds.Height - DPIUtils.GetSizeFromDpiInt(currentStyle.TooltipPaddings.Vertical) - rTitle.Height);

					TextFormatFlags tf = TextFormatFlags.NoClipping | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
					TextRenderer.DrawText(e.Graphics, e.ToolTipText, currentStyle.GetFont(ControlState.Normal), rText, currentStyle.GetForeColor(ControlState.Normal), tf);
				}
			}
		}

		/// <summary>
		/// Builds sample controls: five buttons covering text-only, title plus text, image and
		/// multiline tooltips, then a check box and a label, each followed by an InfoTip bound to
		/// it.
		/// </summary>
		public static List<Control> GetPreviewControls()
		{
			var retVal = new List<Control>();

			Button b1 = new Button();
			b1.AutoSize = true;
			b1.Text = "Text only";
			retVal.Add(b1);

			Button b2 = new Button();
			b2.AutoSize = true;
			b2.Text = "Title + Text";
			retVal.Add(b2);

			Button b3 = new Button();
			b3.AutoSize = true;
			b3.Text = "Image";
			retVal.Add(b3);

			Button b4 = new Button();
			b4.AutoSize = true;
			b4.Text = "Multiline text";
			retVal.Add(b4);

			Button b5 = new Button();
			b5.AutoSize = true;
			b5.Text = "Title + Multiline text";
			retVal.Add(b5);

			Utils.SetTooltip(b1, "Test");
			Utils.SetTooltip(b2, "Hello world!", "You can see the invoice at any time by clicking on the link below");
			Utils.SetTooltip(b3, DPIImages.AboutExcelCollection);
			Utils.SetTooltip(b4, "You can see the invoice at\nany time by clicking\non the link below");
			Utils.SetTooltip(b5, "Hello world!", "You can see the invoice at\nany time by clicking\non the link below");

			CheckBox cb = new CheckBox();
			cb.Text = "Backup";
			cb.AutoSize = true;
			retVal.Add(cb);

			InfoTip it2 = new InfoTip();
			it2.InfoTipType = InfoTipType.BackupWarning;
			it2.BindControl = cb;
			retVal.Add(it2);


			Label l = new Label();
			l.AutoSize = true;
			l.Text = "Tooltip with image";
			l.LabelType = LabelType.Title;
			retVal.Add(l);

			InfoTip it3 = new InfoTip();
			it3.BindControl = l;
			it3.SuperTipImage = ObroVik.AddIns.Templates.Images.logo_192;
			retVal.Add(it3);

			return retVal;
		}

	}

}
