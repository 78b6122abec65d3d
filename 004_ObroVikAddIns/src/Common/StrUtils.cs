/*
 * String equality helpers that treat null and the empty string as equal, so Equals(null, "") is
 * true; every other pair falls back to String.Equals.
 */
using System;
using System.Runtime.InteropServices;
namespace ObroVik.AddIns.Common
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class StrUtils
    {
        public static bool Equals(String a, String b)
        {
            return String.Equals(a, b) || (String.IsNullOrEmpty(a) && String.IsNullOrEmpty(b));
        }
        public static bool Equals(String a, String b, StringComparison comparisonType)
        {
            return String.Equals(a, b, comparisonType) || (String.IsNullOrEmpty(a) && String.IsNullOrEmpty(b));
        }
    }
}
