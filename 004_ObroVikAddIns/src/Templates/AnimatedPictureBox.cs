/*
 * Scrolls the assigned image sideways in an endless loop. A 50 ms timer runs only while the
 * control is visible, and each tick moves a pixel offset and asks for a repaint. OnPaint then
 * draws the image shifted left by that offset, with a second copy just after it, so the strip
 * looks continuous.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.AddIns.Templates
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AnimatedPictureBox : PictureBox
	{
		private Timer timer;
		private int offset;

		public AnimatedPictureBox() : base()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (this.timer != null)
			{
				this.timer.Dispose();
			}
			this.timer = null;

			base.Dispose(disposing);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (this.Visible)
			{
				this.startAnimation();
			}
			else
			{
				this.stopAnimation();
			}
		}

		private void startAnimation()
		{
			// No timer is created without an image, so onTimer_Tick can read Image.Width.
			if (this.Image == null)
			{
				return;
			}

			if (this.timer == null)
			{
				this.timer = new Timer();
				this.timer.Interval = 50;
				this.timer.Tick += new EventHandler(onTimer_Tick);
			}

			this.timer.Enabled = true;
		}

		private void stopAnimation()
		{
			if (this.timer != null)
			{
				this.timer.Enabled = false;
			}
		}

		private void onTimer_Tick(object sender, EventArgs e)
		{
			this.offset++;
			// The offset wraps at the image width. For a 200-pixel image it runs 0..199 and then
			// returns to 0.
			if (this.offset >= this.Image.Width)
			{
				this.offset = 0;
			}
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.Image == null)
			{
				base.OnPaint(e);
				return;
			}

			Rectangle r = e.ClipRectangle;

			Rectangle drawRect = new Rectangle(r.X - this.offset, r.Y, this.Image.Width, this.Image.Height);
			e.Graphics.DrawImage(this.Image, drawRect);

			// The second copy starts where the first ends and fills the gap the shift leaves on
			// the right.
			Rectangle clipRect = new Rectangle(drawRect.Right, r.Y, Image.Width, Image.Height);
			e.Graphics.DrawImage(this.Image, clipRect);
		}
	}
}
