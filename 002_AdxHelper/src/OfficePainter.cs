/*
 * Office-styled Painter whose skin varies with the host version. GetSkinRect adds close-button
 * cells from the skin bitmap, chosen by version, system DPI and button state, and passes every
 * other part to Painter. GetSkinColor returns version-specific background and border colours,
 * which DrawWindowBorder uses to draw one or two border rectangles. Initialize sets the version
 * and the theme, which default to v2013 and White.
 */
namespace AdxHelper
{
	using System.Drawing;

	class OfficePainter : Painter
	{
		OfficeHostVersion hostVersion = OfficeHostVersion.v2013;
		OfficeTheme themeIndex = OfficeTheme.White;

		internal OfficePainter()
		{
		}

		internal void Initialize(OfficeHostVersion version, OfficeTheme theme)
		{
			this.hostVersion = version;
			this.themeIndex = theme;
		}

		internal override Rectangle GetSkinRect(SkinPartKind kind, ref Rectangle indent, ButtonState state = ButtonState.isUp)
		{
			Rectangle rect = new Rectangle();

			switch (kind)
			{
				case SkinPartKind.Shadow:
					this.SetRect(ref indent, 18, 18, 20, 20);
					this.SetRect(ref rect, 0, 0, 50, 51);
					break;
				case SkinPartKind.CloseButton:
					// The 2010 cells are 21 px squares in the column that starts at x=52, with the
					// up, focused and pressed states stacked downwards; isUp and isSelected share
					// the default cell.
					if (this.hostVersion == OfficeHostVersion.v2010)
					{
						switch (state)
						{
							case ButtonState.isFocused:
								this.SetRect(ref rect, 52, 23, 73, 44);
								break;
							case ButtonState.isPressed:
								this.SetRect(ref rect, 52, 45, 73, 66);
								break;
							default:
								this.SetRect(ref rect, 52, 1, 73, 22);
								break;
						}
					}
					else
					{
						// Newer versions scale the button with system DPI: 40 px at 192 and above,
						// 30 px at 144, 24 px at 120 and 20 px below that. For example, 144 DPI
						// with isPressed gives SetRect(123, 63, 153, 93), which is Rectangle(123,
						// 63, 30, 30).
						int DPI = Utils.DPI;
						if (DPI >= 192)
						{
							switch (state)
							{
								case ButtonState.isFocused:
									this.SetRect(ref rect, 155, 42, 195, 82);
									break;
								case ButtonState.isPressed:
									this.SetRect(ref rect, 155, 83, 195, 123);
									break;
								default:
									this.SetRect(ref rect, 155, 1, 195, 41);
									break;
							}
						}
						else
							if (DPI >= 144)
						{
							switch (state)
							{
								case ButtonState.isFocused:
									this.SetRect(ref rect, 123, 32, 153, 62);
									break;
								case ButtonState.isPressed:
									this.SetRect(ref rect, 123, 63, 153, 93);
									break;
								default:
									this.SetRect(ref rect, 123, 1, 153, 31);
									break;
							}
						}
						else
							if (DPI >= 120)
						{
							switch (state)
							{
								case ButtonState.isFocused:
									this.SetRect(ref rect, 97, 26, 121, 50);
									break;
								case ButtonState.isPressed:
									this.SetRect(ref rect, 97, 51, 121, 75);
									break;
								default:
									this.SetRect(ref rect, 97, 1, 121, 25);
									break;
							}
						}
						else
						{
							switch (state)
							{
								case ButtonState.isFocused:
									this.SetRect(ref rect, 75, 22, 95, 42);
									break;
								case ButtonState.isPressed:
									this.SetRect(ref rect, 75, 43, 95, 63);
									break;
								default:
									this.SetRect(ref rect, 75, 1, 95, 21);
									break;
							}
						}
					}
					break;
				default:
					return base.GetSkinRect(kind, ref indent, state);
			}
			return rect;
		}

		internal override Color GetSkinColor(SkinColor skinColor)
		{
			// Version 2013 uses a white background and the same green for both borders, while
			// every other version gets blue-grey tones. Colours not listed fall back to
			// Painter.GetSkinColor.
			if (this.hostVersion == OfficeHostVersion.v2013)
			{
				switch (skinColor)
				{
					case SkinColor.clBackground:
						return Color.White;
					case SkinColor.clBorderOuter:
						return Color.FromArgb(33, 115, 70);
					case SkinColor.clBorderInner:
						return Color.FromArgb(33, 115, 70);
					default:
						return base.GetSkinColor(skinColor);
				}
			}

			switch (skinColor)
			{
				case SkinColor.clBackground:
					return Color.FromArgb(198, 214, 226);
				case SkinColor.clBorderOuter:
					return Color.FromArgb(72, 118, 153);
				case SkinColor.clBorderInner:
					return Color.FromArgb(80, 132, 170);
				default:
					return base.GetSkinColor(skinColor);
			}
		}

		internal void DrawWindowBorder(Graphics dc, Rectangle outerRect, Rectangle innerRect)
		{
			// DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps the outer
			// border inside outerRect. The inner rectangle moves one pixel out on the left and top
			// while its right and bottom stay put, so its outline hugs innerRect on all four
			// sides.
			outerRect.Width--;
			outerRect.Height--;
			innerRect = new Rectangle(innerRect.X - 1, innerRect.Y - 1, innerRect.Width + 1, innerRect.Height + 1);

			if (this.hostVersion == OfficeHostVersion.v2013)
			{
				Color clrBackground = this.GetSkinColor(SkinColor.clBackground);
				Pen pen = new Pen(this.GetSkinColor(SkinColor.clBorderOuter));

				dc.DrawRectangle(pen, outerRect);

				pen.Dispose();
				return;
			}

			Color clrBackgroundEx = this.GetSkinColor(SkinColor.clBackground);
			Color clrBorderOuter = this.GetSkinColor(SkinColor.clBorderOuter);
			Color clrBorderInner = this.GetSkinColor(SkinColor.clBorderInner);

			Pen penEx = new Pen(clrBorderOuter);

			dc.DrawRectangle(penEx, outerRect);
			penEx.Color = clrBorderInner;
			dc.DrawRectangle(penEx, innerRect);

			penEx.Dispose();
		}
	}
}
