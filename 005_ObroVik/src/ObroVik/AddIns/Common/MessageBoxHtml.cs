/*
 * Turns HTML-like text into plain text and shows it in a standard message box. Text with no
 * tag-like sequence passes through unchanged.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace ObroVik.Addins.Common
{
	public class MessageBoxHtml
	{
		public static String GetTextFromHTML(string HtmlFormattedText)
		{
			String result = HtmlFormattedText;
			// Example: "a<br>b\n<b>c</b>" becomes "a\rb c". Existing line breaks turn into spaces
			// first, then each <br> becomes a carriage return and all other tags are removed.
			if (Regex.IsMatch(HtmlFormattedText, @"<[^>]+>"))
			{
				StringBuilder vTxt = new StringBuilder(HtmlFormattedText);
                vTxt.Replace("\n", " ");
                vTxt.Replace("\r", " ");
                HtmlFormattedText = vTxt.ToString();
				result = Regex.Replace(HtmlFormattedText, @"<br>", "\r", RegexOptions.IgnoreCase);
				result = Regex.Replace(result, @"<[^>]+>", string.Empty, RegexOptions.IgnoreCase);
			}
			return result;
		}

		public static DialogResult Show(String text, String caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(GetTextFromHTML(text), caption, buttons, icon);
		}
	}
}
