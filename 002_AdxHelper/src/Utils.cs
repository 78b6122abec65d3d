/*
 * Static helpers for DPI scaling, loading embedded cursors, setting up RECTs and producing
 * DPI-sized icon images, plus HTRect, a rectangle that carries a hit-test code.
 */
namespace AdxHelper
{
	using System.IO;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Reflection;

	using WINAPIEx = ObroVik.NativeMethods.WinAPI;

	class Utils
	{
		static int dpi = 0;
		internal static int DPI
		{
			get
			{
				// Zero means the DPI has not been read yet, so the system DPI is fetched on first
				// use and then cached.
				if (Utils.dpi == 0)
					Utils.dpi = WINAPIEx.GetSystemDpi();
				return Utils.dpi;
			}
		}

		internal static int GetDPISize(int source)
		{
			if (DPI == WINAPIEx.USER_DEFAULT_SCREEN_DPI)
				return source;
			return (int)System.Math.Round(source * (Utils.DPI / (float)WINAPIEx.USER_DEFAULT_SCREEN_DPI));
		}

		/// <summary>
		/// Unlike GetDPISize, which uses Math.Round's round-half-to-even, this rounds up only when
		/// the fraction exceeds 0.5. At 120 DPI against the default 96, a source of 6 scales to
		/// 7.5, which gives 7 here but 8 from GetDPISize.
		/// </summary>
		internal static int GetDPISizeEx(int source)
		{
			double val = Utils.DPI / (float)WINAPIEx.USER_DEFAULT_SCREEN_DPI * source;
			double _int = System.Math.Truncate(val);
			return (int)System.Math.Round(_int)  + ((val - _int) > 0.5 ? 1 : 0);
		}

		internal static Cursor GetCursor(string resPath)
		{
			Cursor cur = null;
			Stream str = Assembly.GetExecutingAssembly().GetManifestResourceStream(resPath);
			if (str != null)
			{
				cur = new Cursor(str);
				str.Dispose();
			}
			return cur;
		}

		static public void InitRECT(ref WINAPIEx.RECT rect, WINAPIEx.POINT pos, WINAPIEx.POINT size)
		{
			rect.Left = pos.X;
			rect.Top = pos.Y;
			rect.Right = pos.X + size.X;
			rect.Bottom = pos.Y + size.Y;
		}

		internal static Image GetIconImage(Icon icon)
		{
			Image retVal = null;

			int index = 0;
			int[] sizes = new int[] { 16, 20, 24, 28, 32, 40, 48, 56, 64 };

			// Only the first five sizes can be chosen: 192 DPI and above picks 32 px, 144 picks 24
			// px, and anything below 120 picks 16 px.
			if (Utils.DPI >= 192)
				index += 4;
			else if (Utils.DPI >= 168)
				index += 3;
			else if (Utils.DPI >= 144)
				index += 2;
			else if (Utils.DPI >= 120)
				index += 1;

			using (Icon sizedIcon = new Icon(icon, sizes[index], sizes[index]))
			{
				retVal = sizedIcon.ToBitmap();
			}

			return retVal;
		}

		public class HTRect
		{
			public int HitTest
			{
				get; private set;
			}

			private Rectangle rect = Rectangle.Empty;
			public HTRect(int left, int top, int right, int bottom, int hitTest)
			{
				this.rect = Rectangle.FromLTRB(left, top, right, bottom);
				this.HitTest = hitTest;
			}

			public bool Contains(Point pt)
			{
				return this.rect.Contains(pt);
			}
		}
	}
}
