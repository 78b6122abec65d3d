/*
 * Draws skin elements from an embedded PNG. GetSkinRect maps a part and state to a source cell in
 * that bitmap and, for stretchable parts, to an indent of fixed margins. DrawShadow and
 * DrawImageByParts then paint the cell as a 3x3 grid whose corners keep their size while the
 * middle row and column stretch to fill the target. Subclasses override GetSkinRect and
 * GetSkinColor to supply their own cells and colours.
 */
namespace AdxHelper
{
	using System.IO;
	using System.Drawing;
	using System.Reflection;
	using System.Drawing.Imaging;
	using System.Windows.Forms;

	using NativeMethods = ObroVik.NativeMethods;

	public class Painter
	{
		/// <summary>
		/// How far glow windows extend past their owner: 6 px on the left and top and 12 px on the
		/// right and bottom, so a frame is 18 px wider and taller than the owner.
		/// </summary>
		internal static NativeMethods.WinAPI.RECT GlowOffsets = new ObroVik.NativeMethods.WinAPI.RECT() { Left = 6, Top = 6, Right = 12, Bottom = 12 };

		internal enum SkinPartKind
		{
			Shadow,
			CloseButton,
		}

		internal enum ButtonState
		{
			isUp,
			isFocused,
			isSelected,
			isPressed,
		}

		internal enum SkinColor
		{
			clBackground,
			clBorderOuter,
			clBorderInner
		}

		internal enum GlowSide
		{
			Left,
			Top,
			Right,
			Bottom,
		}

		internal Bitmap SkinBitmap
		{
			get
			{
				if (this.skinBitmap == null)
				{
					// The stream stays open because a GDI+ Bitmap built from a stream reads from
					// it for its whole lifetime.
					Stream stream = Assembly.GetExecutingAssembly().
						GetManifestResourceStream("AdxHelper.Resources.default-skin.png");

					this.skinBitmap = new Bitmap(stream);
				}
				return this.skinBitmap;
			}
		}

		private Bitmap skinBitmap = null;

		internal Painter()
		{
		}

		internal void Dispose()
		{
			if (this.skinBitmap != null)
				this.skinBitmap.Dispose();
			this.skinBitmap = null;
		}

		internal Rectangle GetSkinRect(SkinPartKind kind, ButtonState state = ButtonState.isUp)
		{
			Rectangle indent = new Rectangle();
			return this.GetSkinRect(kind, ref indent, state);
		}

		internal virtual Rectangle GetSkinRect(SkinPartKind kind, ref Rectangle indent, ButtonState state = ButtonState.isUp)
		{
			Rectangle rect = new Rectangle();

			switch (kind)
			{
				case SkinPartKind.Shadow:
					// SetRect stores the margins through Right and Bottom: X=18 with Width=2 gives
					// Left 18 and Right 20, which InitEdges reads as left, top, right and bottom
					// margins of 18, 18, 20 and 20.
					this.SetRect(ref indent, 18, 18, 20, 20);
					this.SetRect(ref rect, 0, 0, 50, 51);
					break;
			}
			return rect;
		}

		internal virtual Color GetSkinColor(SkinColor skinColor)
		{
			switch (skinColor)
			{
				default:
					break;
			}
			return SystemColors.Control;
		}

		/// <summary>
		/// Fills four cut lines per axis: the outer edge pushed out by offset, the two indent
		/// lines, and the far edge one past Right plus offset.
		/// </summary>
		private void InitEdges(ref Point[] edges, Rectangle R, Rectangle indent, int offset)
		{
			edges[0].X = R.Left - offset;
			edges[0].Y = R.Top - offset;
			edges[1].X = R.Left + indent.Left;
			edges[1].Y = R.Top + indent.Top;
			edges[2].X = R.Right - indent.Right;
			edges[2].Y = R.Bottom - indent.Bottom;
			edges[3].X = R.Right + offset + 1;
			edges[3].Y = R.Bottom + offset + 1;
		}

		protected void SetRect(ref Rectangle rect, int left, int top, int right, int bottom)
		{
			rect.X = left;
			rect.Y = top;
			rect.Width = right - left;
			rect.Height = bottom - top;
		}

		internal void DrawShadow(Graphics dc, Rectangle rect)
		{
			this.DrawShadow(dc, rect, SkinPartKind.Shadow);
		}

		internal void DrawShadow(Graphics dc, Rectangle rect, SkinPartKind kind)
		{
			Rectangle indentRect = new Rectangle();
			Rectangle outerRect = new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
			this.DrawImageByParts(dc, outerRect, this.GetSkinRect(kind, ref indentRect), indentRect, (ImageAttributes)null);
		}

		internal void DrawGlowSide(Graphics dc, Rectangle rect, GlowSide side)
		{
		}

		internal void DrawImageByParts(Graphics dc, Rectangle rect, Rectangle sourceRect, Rectangle indentRect, float alpha)
		{
			ColorMatrix cm = new ColorMatrix();
			// Matrix33 scales the alpha channel of an otherwise identity matrix, so 0.5 halves
			// every pixel's opacity.
			cm.Matrix33 = alpha;

			ImageAttributes ia = new ImageAttributes();
			ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

			this.DrawImageByParts(dc, rect, sourceRect, indentRect, ia);
			ia.Dispose();
		}

		internal void DrawImageByParts(Graphics dc, Rectangle rect,
			Rectangle sourceRect, Rectangle indentRect, ImageAttributes attr)
		{
			int numParts = 3;
			Point[] sourceEdges = new Point[numParts + 1];
			Point[] destinationEdges = new Point[numParts + 1];
			this.InitEdges(ref sourceEdges, sourceRect, indentRect, 1);

			// Example: a 418x318 target reached through DrawShadow (outerRect 417x317) with the
			// Shadow indent gives a newRect of 420x320 and destination X edges of 0, 18, 400 and
			// 421. The parts then come out as [0,17), [17,398) and [398,418), which abut and span
			// exactly 418 px; the -i and -1 shifts below undo the +numParts widening.
			Rectangle newRect = new Rectangle(rect.Left, rect.Top, rect.Width + numParts, rect.Height + numParts);
			this.InitEdges(ref destinationEdges, newRect, indentRect, 0);

			Rectangle part = new Rectangle();
			Rectangle source = new Rectangle();
			for (int i = 0; i < numParts; i++)
			{
				for (int j = 0; j < numParts; j++)
				{
					this.SetRect(ref part,
						destinationEdges[i].X - i, destinationEdges[j].Y - j, destinationEdges[i + 1].X - 1 - i, destinationEdges[j + 1].Y - 1 - j);

					// For the Shadow cell (0,0,50,51), the source parts start at x 0, 19 and 31
					// with widths 17, 10 and 20, so the corner widths match the 17 px and 20 px
					// corner parts on the target.
					this.SetRect(ref source,
						sourceEdges[i].X + 1, sourceEdges[j].Y + 1, sourceEdges[i + 1].X - 1, sourceEdges[j + 1].Y - 1);

					if (attr != null)
						dc.DrawImage(this.SkinBitmap, part,
							source.Left, source.Top, source.Width, source.Height, GraphicsUnit.Pixel, attr);
					else
						dc.DrawImage(this.SkinBitmap, part,
							source.Left, source.Top, source.Width, source.Height, GraphicsUnit.Pixel);
				}
			}
		}

		internal void DrawButton(Graphics dc, Rectangle rect, SkinPartKind kind, ButtonState state)
		{
			Rectangle sourceRect = this.GetSkinRect(kind, state);
			// Centres the cell in rect at its native size and shifts it 2 px down, so a 20x20 cell
			// in (0,0,30,30) lands at (5,7).
			Rectangle destRect = new Rectangle(
				rect.Left + (rect.Width - sourceRect.Width) / 2,
				rect.Top + (rect.Height - sourceRect.Height) / 2 + 2,
				sourceRect.Width,
				sourceRect.Height);

			dc.DrawImage(this.SkinBitmap, destRect, sourceRect, GraphicsUnit.Pixel);
		}

		internal void DrawImage(Graphics dc, Image image, Rectangle rect)
		{
			if (image != null)
				dc.DrawImage(image, rect, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
		}

		internal void DrawIcon(Graphics dc, Icon image, Rectangle rect)
		{
			if (image != null)
				dc.DrawIcon(image, rect);
		}

		internal void DrawText(Graphics gr, Rectangle rect, string text, ButtonState state, Font font)
		{
			TextFormatFlags flag1 = TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak;
			this.DrawText(gr, rect, text, state, font, Color.Black, Color.White, flag1);
		}

		internal void DrawText(Graphics gr, Rectangle rect, string text,
			ButtonState state,
			Font font, Color fontColor, Color backColor, TextFormatFlags flags)
		{
			TextRenderer.DrawText(gr, text, font, rect, fontColor, backColor, flags);
		}
	}
}
