/*
 * Holds compile-time string constants for one product: display names, a key prefix, two web pages,
 * an uninstall identifier and a help file name.
 */
namespace ObroVik.AddIns.Common.XL
{
    public static class CollectionInfoStd
    {
        public const string CollectionName = "IxneNex.com Add-ins Collection";
        public const string CollectionNameFull = "IxneNex.com Add-ins Collection for Microsoft Excel";
        public const string ProductCollection_Name = "IxneNex.com Add-ins Collection for Microsoft Excel";
        /// <summary>
        /// The doubled backslash is a C# escape, so the value holds a single backslash between its
        /// two parts.
        /// </summary>
        public const string ProtKey = "ObroVik\\Excel Add-ins Collection";

        public const string ProductKeyPrefix = "EACL3";

        public const string ProductBuyPage = "http://www.vendor.example/purchase/index.php?r1=purchase&r2=excel-collection&r3=about";
        public const string ProductHomePage = "http://www.vendor.example/excel-addins-collection/index.php";

        public const string ProductUninstallCode = "{AA3C0565-C5BC-4643-8108-B0AD44C39298}";

        public const string ProductHelpFile = "help_cl.chm";
    }

}
