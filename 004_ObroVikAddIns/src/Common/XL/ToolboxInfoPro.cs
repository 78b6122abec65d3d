/*
 * Holds compile-time constants for a second product, with the same member names as
 * CollectionInfoStd, so either set is read through identical member access.
 */
namespace ObroVik.AddIns.Common.XL
{
    public static class ToolboxInfoPro
    {
        public const string CollectionName = "IxneNex.com Toolbox for Excel";
        public const string CollectionNameFull = "IxneNex.com Toolbox for Microsoft Excel";
        public const string ProductCollection_Name = "IxneNex.com Toolbox for Microsoft Excel";
        /// <summary>
        /// The doubled backslash is an escape; the stored value has one backslash.
        /// </summary>
        public const string ProtKey = "ObroVik\\Toolbox for Microsoft Excel";


        public const string ProductKeyPrefix = "ETLBX";

        public const string ProductBuyPage = "http://www.vendor.example/purchase/index.php?r1=purchase&r2=excel-toolbox&r3=about";
        public const string ProductHomePage = "http://www.vendor.example/excel-toolbox/index.php?r1=visitsite&r2=xl-toolbox&r3=about";

        public const string ProductUninstallCode = "{AA3C0565-C5BC-4643-8108-B0AD44C39298}";

        public const string ProductHelpFile = "help_cl.chm";
    }
}
