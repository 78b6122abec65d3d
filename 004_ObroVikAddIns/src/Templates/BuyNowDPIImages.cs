/*
 * Picks a bitmap for the current DPIUtils.DPI value on each property read. Thresholds are tested
 * from highest to lowest, so the first match wins. Nothing is cached, and the choice follows DPI
 * at the moment of the call.
 */
using ObroVik.AddIns.BuyNow;
using ObroVik.AddIns.Common;
using System.Drawing;

namespace ObroVik.AddIns.Templates
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public static class BuyNowDPIImages
	{
		/// <summary>
		/// For example, DPI 150 fails the 192 test and passes 144, so close_150 is returned. DPI 96
		/// fails every test and gets the base close image.
		/// </summary>
		public static Image Close
		{
			get
			{
				// Any value of 192 or more, such as 288, still gets the 2x image, since there is
				// no higher step.
				if (DPIUtils.DPI >= 192)
				{
					return ImagesBuyNow.close_2x;
				}

				if (DPIUtils.DPI >= 144)
				{
					return ImagesBuyNow.close_150;
				}

				// Values 120 to 143 get the 1.25x bitmap. For example, 130 lands here.
				if (DPIUtils.DPI >= 120)
				{
					return ImagesBuyNow.close_1_25x;
				}

				return ImagesBuyNow.close;
			}
		}

		public static Image Man
		{
			get
			{
				if (DPIUtils.DPI >= 192)
				{
					return ImagesBuyNow.man_2x;
				}

				if (DPIUtils.DPI >= 144)
				{
					return ImagesBuyNow.man_150;
				}

				if (DPIUtils.DPI >= 120)
				{
					return ImagesBuyNow.man_1_25x;
				}

				return ImagesBuyNow.man;
			}
		}

		public static Image Woman
		{
			get
			{
				if (DPIUtils.DPI >= 192)
				{
					return ImagesBuyNow.woman_2x;
				}

				// Woman, Ekaterina, LogosLine and IxnenexLogo have an extra step at 168 DPI that
				// Close and Man lack, so 168 DPI falls to the 150 image for those two.
				if (DPIUtils.DPI >= 168)
				{
					return ImagesBuyNow.woman_1_75x;
				}

				if (DPIUtils.DPI >= 144)
				{
					return ImagesBuyNow.woman_150;
				}

				if (DPIUtils.DPI >= 120)
				{
					return ImagesBuyNow.woman_1_25x;
				}

				return ImagesBuyNow.woman;
			}
		}
		/// <summary>
		/// Returns the assistant bitmaps, on the same five-step scale as Woman.
		/// </summary>
		public static Image Ekaterina
		{
			get
			{
				if (DPIUtils.DPI >= 192)
				{
					return ImagesBuyNow.assistant_2x;
				}

				if (DPIUtils.DPI >= 168)
				{
					return ImagesBuyNow.assistant_1_75x;
				}

				if (DPIUtils.DPI >= 144)
				{
					return ImagesBuyNow.assistant_150;
				}

				if (DPIUtils.DPI >= 120)
				{
					return ImagesBuyNow.assistant_1_25x;
				}

				return ImagesBuyNow.assistant;
			}
		}

		/// <summary>
		/// The 1.75x and 1.25x resource names here start with a capital L, unlike the others in
		/// this property.
		/// </summary>
		public static Image LogosLine
		{
			get
			{
				if (DPIUtils.DPI >= 192)
				{
					return ImagesBuyNow.logos_line_2x;
				}

				if (DPIUtils.DPI >= 168)
				{
					return ImagesBuyNow.Logos_line_1_75x;
				}

				if (DPIUtils.DPI >= 144)
				{
					return ImagesBuyNow.logos_line_150;
				}

				if (DPIUtils.DPI >= 120)
				{
					return ImagesBuyNow.Logos_line_1_25x;
				}

				return ImagesBuyNow.logos_line;
			}
		}

		/// <summary>
		/// Same five steps: 192, 168, 144 and 120, then the base logo below 120.
		/// </summary>
		public static Image IxnenexLogo
		{
			get
			{
				if (DPIUtils.DPI >= 192)
				{
					return ImagesBuyNow.ixnenex_logo_2x;
				}

				if (DPIUtils.DPI >= 168)
				{
					return ImagesBuyNow.ixnenex_logo_1_75x;
				}

				if (DPIUtils.DPI >= 144)
				{
					return ImagesBuyNow.ixnenex_logo_150;
				}

				if (DPIUtils.DPI >= 120)
				{
					return ImagesBuyNow.ixnenex_logo_1_25x;
				}

				return ImagesBuyNow.ixnenex_logo;
			}
		}
	}
}
