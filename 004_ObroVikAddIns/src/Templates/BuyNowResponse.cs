/*
 * Plain holder for a discount percent, a USD discount and a buy URL, all settable, with an empty
 * constructor.
 */
using ObroVik.AddIns.BuyNow;
using ObroVik.AddIns.Common;

namespace ObroVik.AddIns.Templates
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BuyNowResponse
	{
		public float buyDiscountPercent { get; set; }
		public float buyDiscountUSD { get; set; }
		public string buyURL { get; set; }

		public BuyNowResponse() { }
	}
}
