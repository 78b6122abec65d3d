/*
 * A borderless, non-activating, taskbar-hidden form tinted with the given colour and opacity. On
 * first show it positions OwnerForm and runs it modally on top of itself. It closes and disposes
 * itself when message 1056 arrives with wParam 1.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObroVik.AddIns.Templates
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BuyNowOverlayForm : Form
	{
		public FormBuyNow OwnerForm;

		protected override bool ShowWithoutActivation
		{
			get
			{
				return true;
			}
		}

		public BuyNowOverlayForm(Color backColor, float opacity)
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.TopMost = false;

			this.BackColor = backColor;
			this.Opacity = opacity;
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);

			if (m.Msg == 1056)
			{
				if (m.WParam == (IntPtr)1)
				{
					this.Close();
					this.Dispose();
				}
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			if (this.OwnerForm != null)
			{
				this.OwnerForm.SetLocation();
				this.OwnerForm.Opacity = 0;
				// ShowDialog blocks until the FormBuyNow closes. After that it is disposed and the
				// field cleared, so it is never shown twice.
				this.OwnerForm.ShowDialog(this);
				this.OwnerForm.Dispose();
				this.OwnerForm = null;
			}
		}
	}
}
