/*
 * A LinkLabel that swaps the stock Hand cursor for Utils.SystemHandCursor when that cursor is
 * available. Otherwise the standard cursor stays.
 */
using ObroVik.AddIns.AdxControls;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObroVik.AddIns.Templates
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class FixedLinkLabel : System.Windows.Forms.LinkLabel
	{
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Checked after the base call, which sets the Hand cursor over a link, so the swap
			// repeats on every move.
			if (this.OverrideCursor == Cursors.Hand)
			{
				if (Utils.SystemHandCursor != null)
				{
					this.OverrideCursor = Utils.SystemHandCursor;
				}
			}
		}
	}
}
