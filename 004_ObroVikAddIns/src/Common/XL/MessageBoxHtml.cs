/*
 * Shows a Windows Forms message box after stripping HTML tags from its text, turning each <br>
 * into a line break.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;

namespace ObroVik.AddIns.Common.XL
{
	public class MessageBoxHtml
	{
		public static DialogResult Show( string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			//Strip the Html
			string strBold = text;
			if (Regex.IsMatch(strBold, @"<[^>]+>")) {
				StringBuilder sb = new StringBuilder(strBold);
				// Existing newlines become spaces first, so only <br> tags decide where lines
				// break.
				sb.Replace("\n", " ");
				sb.Replace("\r", " ");
				strBold = sb.ToString();
				// Only the exact form <br> matches here; <br/> is removed by the next step like
				// any other tag.
				strBold = Regex.Replace (strBold, "<br>", "\r", RegexOptions.IgnoreCase);
				strBold = Regex.Replace(strBold, @"<[^>]+>", String.Empty, RegexOptions.IgnoreCase);
			}

            return MessageBox.Show(strBold, caption, buttons, icon);
		}
	}
}
