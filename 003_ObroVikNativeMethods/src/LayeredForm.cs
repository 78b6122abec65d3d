namespace ObroVik.NativeMethods
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Windows.Forms;

	/// <summary>
	/// A click-through layered tool window whose content is what Draw paints, shown with the
	/// constant opacity Alpha by UpdatePos. It never takes activation.
	/// </summary>
	public class LayeredForm : Form
	{
		public virtual byte Alpha
		{
			get { return 255; }
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams Result = base.CreateParams;
				Result.Height = 0;
				Result.Width = 0;
				// WS_CLIPSIBLINGS
				Result.Style = 0x04000000;
				// WS_EX_LAYERED | WS_EX_TOOLWINDOW | WS_EX_TRANSPARENT | WS_EX_NOACTIVATE
				Result.ExStyle = 0x00080000 | 0x00000080 | 0x00000020 | 0x08000000;
				return Result;
			}
		}

		public LayeredForm()
		{
			this.ShowInTaskbar = false;
		}

		protected virtual void Draw(Graphics canvas, Rectangle rect)
		{
		}

		/// <summary>
		/// Paints Draw into the layer and shows it at wPos without activating it.
		/// </summary>
		public void UpdatePos(WinAPI.WINDOWPOS wPos)
		{
			using (Bitmap img = new Bitmap(wPos.cx, wPos.cy, PixelFormat.Format32bppArgb))
			{
				using (Graphics canvas = Graphics.FromImage(img))
					this.Draw(canvas, new Rectangle(0, 0, wPos.cx, wPos.cy));

				IntPtr hScreenDC = WinAPI.GetDC(IntPtr.Zero);
				IntPtr hMemDC = WinAPI.CreateCompatibleDC(hScreenDC);
				IntPtr hBitmap = img.GetHbitmap(Color.FromArgb(0));
				IntPtr oldBitmap = WinAPI.SelectObject(hMemDC, hBitmap);

				Point ptLocation = new Point(wPos.x, wPos.y);
				Size szMemory = new Size(wPos.cx, wPos.cy);
				Point ptSource = Point.Empty;
				WinAPI.BLENDFUNCTION blend = new WinAPI.BLENDFUNCTION(WinAPI.AC_SRC_OVER, 0x00, this.Alpha, WinAPI.AC_SRC_ALPHA);
				WinAPI.UpdateLayeredWindow(this.Handle, hScreenDC, ref ptLocation, ref szMemory, hMemDC, ref ptSource, 0, ref blend, WinAPI.ULW_ALPHA);

				WinAPI.SelectObject(hMemDC, oldBitmap);
				WinAPI.DeleteObject(hBitmap);
				WinAPI.DeleteDC(hMemDC);
				WinAPI.ReleaseDC(IntPtr.Zero, hScreenDC);
			}
			WinAPI.SetWindowPos(this.Handle, wPos.hwndInsertAfter, wPos.x, wPos.y, wPos.cx, wPos.cy,
				WinAPI.SWP_NOACTIVATE | WinAPI.SWP_SHOWWINDOW);
		}

		/// <summary>
		/// The content comes only from UpdateLayeredWindow.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
	}
}
