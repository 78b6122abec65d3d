/*
 * A second layered window that shares a GlowFrame's painter and sizes itself from the owner window
 * with the same Painter.GlowOffsets arithmetic. UpdatePos places it there when the owner is
 * visible and this window is enabled, and hides it otherwise.
 */
namespace AdxHelper
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using ObroVik.NativeMethods;
	using NativeMethods = ObroVik.NativeMethods;

    public class GlowSide : LayeredWindow
	{
		private Painter painter = null;
		private GlowFrame parent = null;

		internal GlowSide(GlowFrame glowFrame, IntPtr ownerHandle)
		{
			this.parent = glowFrame;
			this.OwnerHandle = ownerHandle;
			// The painter is read only once, here, so a GlowSide built before GlowFrame.Initialize
			// keeps a null painter and its Draw paints nothing.
			this.painter = glowFrame.Painter;
		}

		public void UpdatePos()
		{
			if (NativeMethods.WinAPI.IsWindowVisible(this.OwnerHandle) && this.Enabled)
			{
				base.UpdatePos(this.GetOwnerPos());
			}
			else
			{
				this.Hide();
			}
		}

		internal virtual NativeMethods.WinAPI.WINDOWPOS GetOwnerPos()
		{
			NativeMethods.WinAPI.WINDOWPOS wPos = new NativeMethods.WinAPI.WINDOWPOS();
			
			NativeMethods.WinAPI.RECT rect;
			NativeMethods.WinAPI.GetWindowRect(this.OwnerHandle, out rect);

			wPos.hwndInsertAfter = this.OwnerHandle;
			NativeMethods.WinAPI.RECT offsets = Painter.GlowOffsets;
			wPos.x = rect.Left - offsets.Left;
			wPos.y = rect.Top - offsets.Top;
			wPos.cx = rect.Right - rect.Left + (offsets.Left + offsets.Right);
			wPos.cy = rect.Bottom - rect.Top + (offsets.Top + offsets.Bottom);

			return wPos;
		}

		internal override void Draw(Graphics canvas, Rectangle rect)
		{
			if (this.painter != null)
			{
				this.painter.DrawShadow(canvas, rect);
			}
		}
	}
}
