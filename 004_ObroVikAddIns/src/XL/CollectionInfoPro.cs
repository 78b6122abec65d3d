/*
 * Returns this add-in's fixed name, key prefix, page and help constants, and reads the uninstall
 * product code from the current user's registry. ProductUninstallCode builds its key path from
 * ProtKey, so the two must stay in step.
 */
using Microsoft.Win32;

namespace ObroVik.AddIns.XL{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public static class CollectionInfoPro{
        public const string CollectionName = "IxneNex.com Ultimate Suite";
        public const string CollectionNameFull = "IxneNex.com Ultimate Suite for Microsoft Excel";

        public const string ProductCollection_Name = "IxneNex.com Ultimate Suite for Microsoft Excel";
        public const string ProtKey = @"Ixnenex\Ultimate Suite for Microsoft Excel";
        public const string ProductKeyPrefix = "EULS6";
        public const string ProductBuyPage = @"http://www.ixnenex.com/purchase/index.php?r1=purchase&r2=xl-suite&r3=about";
        public const string ProductBuyPageTrial15 = @"http://www.ixnenex.com/purchase/index.php?r1=purchase&r2=xl-suite-spo&r3=about-spo";
        public const string ProductBuyPageTrialA1 = @"http://www.ixnenex.com/purchase/index.php?r1=purchase&r2=xl-suite&r3=about-a1";
        public const string ProductBuyPageTrialA2 = @"http://www.ixnenex.com/purchase/index.php?r1=purchase&r2=xl-suite&r3=about-a2";
        public const string ProductBuyPageTrialA3 = @"http://www.ixnenex.com/purchase/index.php?r1=purchase&r2=xl-suite&r3=about-a3";
        public const string ProductHomePage = @"http://www.ixnenex.com/excel-suite/index.php";
        public const string ProductHelpFile = @"help_cl.chm";
        public const string ProductHelpLink = @"http://www.ixnenex.com/excel-suite/howto.php?r1=view-help&r2=xl-suite";

        /// <summary>
        /// Opens, or creates if missing, the key Software\ followed by ProtKey under
        /// HKEY_CURRENT_USER. It then returns its ProductCode value as text. If the key cannot be
        /// opened or the value is absent, the result is an empty string and no exception escapes.
        /// </summary>
        public static string ProductUninstallCode{
            get{
                var _uninstallCode = "";
                RegistryKey _keyAddin = null;
                try{
                    // Any registry failure is swallowed, so _keyAddin stays null and the empty
                    // default is returned.
                    _keyAddin = Registry.CurrentUser.CreateSubKey(@"Software\" + CollectionInfoPro.ProtKey);
                }
                catch { }
                if(_keyAddin != null) _uninstallCode = _keyAddin.GetValue("ProductCode", "").ToString();
                return _uninstallCode;
            }
        }
    }
}
