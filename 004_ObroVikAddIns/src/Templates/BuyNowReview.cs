/*
 * One review's title, text and Man flag. The only constructor sets all three, so the true
 * initializer is always replaced.
 */
namespace ObroVik.AddIns.Templates
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BuyNowReview
	{
		public string Title;
		public string Text;
		public bool Man = true;

		public BuyNowReview(bool man, string title, string text)
		{
			this.Man = man;
			this.Title = title;
			this.Text = text;
		}
	}
}
