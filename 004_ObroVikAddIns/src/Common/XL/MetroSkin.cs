using DevExpress.XtraBars;

namespace ObroVik.AddIns.Common.XL.adxSkinXL
{
	/// <summary>
	/// The flat look of the wizards' command bar (pnlCommandBar).
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public static class MetroSkin
	{
		/// <summary>
		/// A plain bar: no customization, no moving, no drag border and no link lighting.
		/// </summary>
		public static void ApplyWizardBarManagerApperance(BarManager barManager)
		{
			if (barManager == null)
				return;
			barManager.AllowCustomization = false;
			barManager.AllowMoveBarOnToolbar = false;
			barManager.AllowQuickCustomization = false;
			barManager.Controller.PropertiesBar.AllowLinkLighting = false;
			foreach (Bar bar in barManager.Bars)
			{
				bar.OptionsBar.AllowQuickCustomization = false;
				bar.OptionsBar.DrawDragBorder = false;
			}
		}
	}
}
