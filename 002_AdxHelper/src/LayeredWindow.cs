/*
 * Base for borderless per-pixel-alpha windows that float next to an owner window. Subclasses
 * supply Draw. UpdatePos renders Draw into an off-screen bitmap and pushes it with
 * UpdateLayeredWindow only when the requested size differs from the current one; otherwise it just
 * moves the window. Each positioning call places the window directly behind OwnerHandle in the
 * z-order without activating it. Normal WinForms painting is switched off, so what shows is only
 * the image UpdatePos last pushed.
 */
namespace AdxHelper
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using ObroVik.NativeMethods;
	using NativeMethods = ObroVik.NativeMethods;

	public class LayeredWindow : Form
	{
		byte alpha = (byte)255;
		IntPtr hBitmap = IntPtr.Zero;
		IntPtr DC = IntPtr.Zero;

		public IntPtr OwnerHandle { get; protected set; }

		/// <summary>
		/// Constant opacity that the blend applies on top of the per-pixel alpha; 255 leaves the
		/// drawn pixels' own alpha unchanged.
		/// </summary>
		public virtual byte Alpha
		{
			get => this.alpha;
		}

		/// <summary>
		/// The extended styles make the window layered, keep it off the taskbar and Alt+Tab as a
		/// tool window, and let mouse input pass through to whatever lies beneath.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams Result = base.CreateParams;
				Result.Height = 0;
				Result.Width = 0;
				// WS_CLIPSIBLINGS
				Result.Style = 0x04000000;
				// WS_EX_LAYERED | WS_EX_TOOLWINDOW | WS_EX_TRANSPARENT
				Result.ExStyle = 0x00080000 | 0x00000080 | 0x00000020;
				return Result;
			}
		}

		internal LayeredWindow()
		{
			this.ShowInTaskbar = false;
		}

		internal virtual void Draw(Graphics canvas, Rectangle rect)
		{
		}

		/// <summary>
		/// Alternative path that draws with GDI+ into a managed Bitmap, converts it to an HBITMAP
		/// with a transparent background colour, and hands it to UpdateLayer.
		/// </summary>
		internal virtual void UpdatePos1(NativeMethods.WinAPI.WINDOWPOS wPos)
		{
			if (wPos.cx != this.Width || wPos.cy != this.Height)
			{
				Bitmap img = new Bitmap(wPos.cx, wPos.cy);
				Graphics canvas = Graphics.FromImage(img);
				this.Draw(canvas, new Rectangle(0, 0, wPos.cx, wPos.cy));
				IntPtr hBitmap = img.GetHbitmap(Color.FromArgb(0, 0, 0, 0));
				this.UpdateLayer(wPos, hBitmap);
				NativeMethods.WinAPI.DeleteObject(hBitmap);
				canvas.Dispose();
				img.Dispose();

				NativeMethods.WinAPI.SetWindowPos(this.Handle, this.OwnerHandle, wPos.x, wPos.y, wPos.cx, wPos.cy,
					 NativeMethods.WinAPI.SWP_NOSIZE | NativeMethods.WinAPI.SWP_NOREDRAW | NativeMethods.WinAPI.SWP_NOACTIVATE | NativeMethods.WinAPI.SWP_SHOWWINDOW);
			}
			else
			{
				NativeMethods.WinAPI.SetWindowPos(this.Handle, this.OwnerHandle, wPos.x, wPos.y, wPos.cx, wPos.cy,
					 NativeMethods.WinAPI.SWP_NOSIZE | NativeMethods.WinAPI.SWP_NOREDRAW | NativeMethods.WinAPI.SWP_NOACTIVATE | NativeMethods.WinAPI.SWP_SHOWWINDOW);
			}
		}

		/// <summary>
		/// Redraws only on a size change, so a move that keeps the same cx and cy reuses the last
		/// pushed image. After UpdateLayeredWindow the window's Width and Height match cx and cy,
		/// so later same-size calls take the cheap branch.
		/// </summary>
		internal virtual void UpdatePos(NativeMethods.WinAPI.WINDOWPOS wPos)
		{
			if (wPos.cx != this.Width || wPos.cy != this.Height)
			{
				IntPtr hScreenDC = NativeMethods.WinAPI.GetDC(NativeMethods.WinAPI.GetDesktopWindow());
				IntPtr hMemDC = NativeMethods.WinAPI.CreateCompatibleDC(hScreenDC);
				IntPtr hBitmap = NativeMethods.WinAPI.CreateCompatibleBitmap(hScreenDC, wPos.cx, wPos.cy);
				IntPtr oldBmp = NativeMethods.WinAPI.SelectObject(hMemDC, hBitmap);
				Graphics canvas = Graphics.FromHdc(hMemDC);
				this.Draw(canvas, new Rectangle(0, 0, wPos.cx, wPos.cy));

				Point ptLocation = new Point(wPos.x, wPos.y);
				Size szMemory = new Size(wPos.cx, wPos.cy);
				Point ptDC = new Point(0, 0);
				// AC_SRC_ALPHA makes UpdateLayeredWindow use the bitmap's own alpha channel,
				// scaled by Alpha.
				NativeMethods.WinAPI.BLENDFUNCTION blend = new NativeMethods.WinAPI.BLENDFUNCTION(NativeMethods.WinAPI.AC_SRC_OVER, 0x00, this.Alpha, NativeMethods.WinAPI.AC_SRC_ALPHA);
				NativeMethods.WinAPI.UpdateLayeredWindow(this.Handle, IntPtr.Zero, ref ptLocation, ref szMemory, hMemDC, ref ptDC, 0, ref blend, NativeMethods.WinAPI.ULW_ALPHA);
				canvas.Dispose();

				// SWP_NOSIZE keeps the size that UpdateLayeredWindow already set, and passing
				// OwnerHandle as hwndInsertAfter puts this window right below the owner.
				NativeMethods.WinAPI.SetWindowPos(this.Handle, this.OwnerHandle, wPos.x, wPos.y, wPos.cx, wPos.cy,
					 NativeMethods.WinAPI.SWP_NOSIZE | NativeMethods.WinAPI.SWP_NOREDRAW | NativeMethods.WinAPI.SWP_NOACTIVATE | NativeMethods.WinAPI.SWP_SHOWWINDOW);

				// The old bitmap is selected back into the memory DC before hBitmap is deleted,
				// because GDI does not delete a bitmap that is still selected into a DC.
				NativeMethods.WinAPI.SelectObject(hMemDC, oldBmp);
				NativeMethods.WinAPI.DeleteObject(hBitmap);
				NativeMethods.WinAPI.DeleteDC(hMemDC);
				NativeMethods.WinAPI.ReleaseDC(NativeMethods.WinAPI.GetDesktopWindow(), hScreenDC);
			}
			else
			{
				NativeMethods.WinAPI.SetWindowPos(this.Handle, this.OwnerHandle, wPos.x, wPos.y, wPos.cx, wPos.cy,
					 NativeMethods.WinAPI.SWP_NOSIZE | NativeMethods.WinAPI.SWP_NOREDRAW | NativeMethods.WinAPI.SWP_NOACTIVATE | NativeMethods.WinAPI.SWP_SHOWWINDOW);
			}
		}

		private void UpdateLayer(NativeMethods.WinAPI.WINDOWPOS wPos, IntPtr bitmap)
		{
			IntPtr hScreenDC = NativeMethods.WinAPI.GetDC(NativeMethods.WinAPI.GetDesktopWindow());
			IntPtr hMemDC = NativeMethods.WinAPI.CreateCompatibleDC(hScreenDC);
			IntPtr oldBmp = NativeMethods.WinAPI.SelectObject(hMemDC, bitmap);

			Point ptLocation = new Point(wPos.x, wPos.y);
			Size szMemory = new Size(wPos.cx, wPos.cy);
			Point ptDC = new Point(0, 0);
			NativeMethods.WinAPI.BLENDFUNCTION blend = new NativeMethods.WinAPI.BLENDFUNCTION(NativeMethods.WinAPI.AC_SRC_OVER, 0x00, this.Alpha, NativeMethods.WinAPI.AC_SRC_ALPHA);
			NativeMethods.WinAPI.UpdateLayeredWindow(this.Handle, hScreenDC, ref ptLocation, ref szMemory, hMemDC, ref ptDC, 0, ref blend, NativeMethods.WinAPI.ULW_ALPHA);
			NativeMethods.WinAPI.SelectObject(hMemDC, oldBmp);

			NativeMethods.WinAPI.DeleteDC(hMemDC);
			NativeMethods.WinAPI.ReleaseDC(NativeMethods.WinAPI.GetDesktopWindow(), hScreenDC);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// LayeredWindow
			// 
			this.ClientSize = new Size(218, 199);
			this.Name = "LayeredWindow";
			this.ResumeLayout(false);
		}
	}
}
