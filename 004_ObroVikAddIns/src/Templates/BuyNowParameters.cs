/*
 * Carries the offer settings: a collection flag, product name, discount, save amount and two URLs.
 * The parameterless constructor fills in all defaults.
 */
using ObroVik.AddIns.BuyNow;

namespace ObroVik.AddIns.Templates
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BuyNowParameters
	{
		public bool IsCollection;
		public string ProductName;
		public float Discount;
		public string Url;
		public string CustomersSayUrl;
		public float SaveDollars;

		public bool IsWeb = false;

		public BuyNowParameters()
		{
			this.IsCollection = true;
			this.ProductName = "Ultimate Suite for Excel";
			this.Discount = 33;
			this.Url = strings_buy_now.DefaultDiscountPage;
			this.CustomersSayUrl = strings_buy_now.CustomersSayUrl;
			this.SaveDollars = 50;
		}

		/// <summary>
		/// Chains to the defaults first. It replaces only IsWeb, Discount, Url and SaveDollars, so
		/// IsCollection, ProductName and CustomersSayUrl keep their default values.
		/// </summary>
		public BuyNowParameters(bool isWeb, float discount, string url, float saveDollars) : this()
		{
			this.IsWeb = isWeb;

			this.Discount = discount;
			this.Url = url;
			this.SaveDollars = saveDollars;
		}
	}
}
