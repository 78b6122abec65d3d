/*
 * Exposes four on/off settings as properties that read or write the registry under
 * AddinManager.OptionsKey on every access, with no cached copy, so a value that is set is seen at
 * once by any later get.
 */
namespace ObroVik.AddIns.XLSplitNames
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class adxRegistry
    {
        public bool chFirstStart
        {
            get
            {
                // An absent value reads as true here, as it does for the next two properties;
                // UpdateWhenOkClicked alone falls back to false.
                return Common.adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "chFirstStart", true);
            }
            set
            {
                // Writing stores the value, so after a set the default passed to the getter no
                // longer applies.
                Common.adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "chFirstStart", value);
            }
        }
        public bool CheckForUpdatesAtStartup
        {
            get
            {
                return Common.adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "CheckForUpdatesAtStartup", true);
            }
            set
            {
                Common.adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "CheckForUpdatesAtStartup", value);
            }
        }
        public bool UpdateWhenOkClicked
        {
            get
            {
                return Common.adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "UpdateWhenOkClicked", false);
            }
            set
            {
                Common.adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "UpdateWhenOkClicked", value);
            }
        }
        public bool CheckOnlyRelease
        {
            get
            {
                return Common.adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "CheckOnlyRelease", true);
            }
            set
            {
                Common.adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "CheckOnlyRelease", value);
            }
        }
    }
}
