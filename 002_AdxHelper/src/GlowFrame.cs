/*
 * Draws a shadow frame around an owner form as a layered window that sits just behind it and
 * follows it. Initialize stores the painter, hooks the form's close, move, resize and activate
 * events, and takes the form's handle as the owner. Closing hides the frame; each of the other
 * events calls UpdatePos(false), which either repositions the frame through
 * LayeredWindow.UpdatePos and paints it with Painter.DrawShadow, or hides it. UpdatePos(true)
 * instead posts a custom message to the frame itself, so the same work runs later from WndProc.
 */
namespace AdxHelper
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using ObroVik.NativeMethods;
	using NativeMethods = ObroVik.NativeMethods;

	public class GlowFrame : LayeredWindow
	{
		internal Painter Painter{get; private set;}

		/// <summary>
		/// Optional override for Enabled; when it is unset, the Form's own Enabled value decides
		/// whether the frame is shown.
		/// </summary>
		internal Func<bool> GetEnabled;
		public bool Enabled
		{
			get
			{
				if (this.GetEnabled != null)
					return this.GetEnabled();
				return base.Enabled;
			}
		}

		internal GlowFrame()
		{
		}

		public void Initialize(Form form, Painter skinPainter)
		{
			this.Painter = skinPainter;
			if (form != null)
			{
				form.FormClosed += this.OnFormClosed;
				form.LocationChanged += this.OnFormLocationChanged;
				form.Resize += this.OnFormResize;
				form.Activated += this.OnFormActivated;

				OwnerHandle = form.Handle;
			}
		}

		public void UpdatePos(bool async)
		{
			if (async)
			{
				ServiceMessages.msgUserCommand.PostMessage(this.Handle, (IntPtr)ServiceMessages.USER_ACTION_POSITION_UPDATE, IntPtr.Zero);
			}
			else
			{
				if (NativeMethods.WinAPI.IsWindowVisible(this.OwnerHandle) && this.Enabled)
				{
					UpdatePos(this.GetOwnerPos());
				}
				else
				{
					this.Hide();
				}
			}
		}

		/// <summary>
		/// Grows the owner's screen rectangle by Painter.GlowOffsets; for example, an owner at
		/// (100,100)-(500,400) gives x=94, y=94, cx=418 and cy=318.
		/// </summary>
		private NativeMethods.WinAPI.WINDOWPOS GetOwnerPos()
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

		private void UpdatePosition(NativeMethods.WinAPI.WINDOWPOS wPos)
		{
			base.UpdatePos(wPos);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		internal override void Draw(Graphics canvas, Rectangle rect)
		{
			if (this.Painter != null)
			{
				this.Painter.DrawShadow(canvas, rect);
			}
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == (int)ServiceMessages.msgUserCommand && m.WParam == (IntPtr)ServiceMessages.USER_ACTION_POSITION_UPDATE)
			{
				this.UpdatePos(false);
			}
			else
			{
				base.WndProc(ref m);
			}
		}

		private void OnFormClosed(object sender, FormClosedEventArgs e)
		{
			this.Hide();
		}

		private void OnFormResize(object sender, EventArgs e)
		{
			this.UpdatePos(false);
		}

		private void OnFormLocationChanged(object sender, EventArgs e)
		{
			this.UpdatePos(false);
		}

		private void OnFormActivated(object sender, EventArgs e)
		{
			this.UpdatePos(false);
		}
	}
}
