/*
 * Exposes one version string as a compile-time constant.
 */
namespace ObroVik.AddIns.Common.XL
{
    // v2013.2.0
    public static class adxExcelCollection
    {
        public const string Version = "2013.2.0";
    }
}
