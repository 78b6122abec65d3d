/*
 * Maps Office color schemes to skin names, and skin names back to integer theme indexes.
 */
namespace ObroVik.AddIns.Common
{
	public static class adxSkinUtils
	{
		#region Constants
		public static class SkinNames
		{
			public const string Black = "Ixnenex_Black1";
			public const string Gray = "Ixnenex_Gray1";
			public const string Blue = "Ixnenex_Blue1";
			public const string Default = SkinNames.Blue;
		}
		#endregion Constants

		public static string GetSkinName(AddinExpress.MSO.OfficeColorScheme theme)
		{
			string sRet = SkinNames.Blue;
			// BlackTheme gives Black and SilverTheme gives Gray. Every other scheme falls back to
			// Default, which is Blue.
			switch (theme)
			{
				case AddinExpress.MSO.OfficeColorScheme.BlackTheme:
					sRet = SkinNames.Black;
					break;
				case AddinExpress.MSO.OfficeColorScheme.SilverTheme:
					sRet = SkinNames.Gray;
					break;
				default:
					sRet = SkinNames.Default;
					break;
			}
			return sRet;
		}

		public static int SkinNameToThemeIndex(string skinName)
		{
			int nRet = (int)AddinExpress.MSO.OfficeColorScheme.DefaultTheme;
			// Only Black and Gray map to specific themes. Blue, unknown names and null (which a
			// string switch sends to default) all give DefaultTheme.
			switch (skinName)
			{
				case SkinNames.Black:
					nRet = (int)AddinExpress.MSO.OfficeColorScheme.BlackTheme;
					break;
				case SkinNames.Gray:
					nRet = (int)AddinExpress.MSO.OfficeColorScheme.SilverTheme;
					break;
				default:
					nRet = (int)AddinExpress.MSO.OfficeColorScheme.DefaultTheme;
					break;
			}
			return nRet;
		}



	}
}
