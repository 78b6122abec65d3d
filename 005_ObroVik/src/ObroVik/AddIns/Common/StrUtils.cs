using System;

namespace ObroVik.Addins.Common
{
	public static class StrUtils
	{
		/// <summary>
		/// Determines whether the specified System.String objects are equal.
		/// </summary>
		public static Boolean Equals(string a, string b)
		{
			// Null and empty count as equal, so Equals(null, "") is true, unlike string.Equals.
			return string.Equals(a, b) || (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b));
		}

		/// <summary>
		/// Determines whether the specified System.String objects are equal.
		/// </summary>
		/// <param name="comparisonType">enum StringComparison specifying culture, case, and sort rules</param>
		public static Boolean Equals(string a, string b, StringComparison comparisonType)
		{
			return string.Equals(a, b, comparisonType) || (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b));
		}
	}
}
