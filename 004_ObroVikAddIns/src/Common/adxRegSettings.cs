/*
 * Reads and writes per-user option values under HKEY_CURRENT_USER at a key path fixed at
 * construction. The instance methods open the key for each call and close it in finally. Getters
 * use OpenKey, which returns null when the path is missing, so the default comes back; setters use
 * CreateKey, which creates the path first. Both delegate to static key-level helpers that define
 * how each type is stored. The static overloads that take an optionsKey string build a temporary
 * instance for a single call.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace ObroVik.AddIns.Common
{
    [ComVisible(false)]
    public class adxRegSettings
    {
        /// <summary>
        /// Path relative to HKEY_CURRENT_USER; it is not changed after construction.
        /// </summary>
        private string optionsKey;

        /// <summary>
        /// ownerProductName must not be null; when it is empty, the owner level is left out of the
        /// path. This gives the same path as GetOptionsRegistryKey for the same arguments.
        /// </summary>
        public adxRegSettings(string productName, string ownerProductName)
        {
            if (ownerProductName.Length > 0)
                optionsKey = @"Software\Ixnenex\UserSettings\" + ownerProductName + @"\" + productName + @"\Options";
            else
                optionsKey = @"Software\Ixnenex\UserSettings\" + productName + @"\Options";
        }

        public adxRegSettings(string optionsKey)
        {
            this.optionsKey = optionsKey;
        }

        public RegistryKey OpenKey()
        {
            // Opens read-only and returns null when the key does not exist, which each getter
            // turns into its default.
            return Registry.CurrentUser.OpenSubKey(this.optionsKey, false);
        }
        public RegistryKey CreateKey()
        {
            // Creates any missing keys on the path and opens the key writable.
            return Registry.CurrentUser.CreateSubKey(this.optionsKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
        }

        /// <summary>
        /// Opens, reads and closes the key on every call, so each read sees the value currently in
        /// the registry.
        /// </summary>
        internal bool RegGetBoolValue(string valueName, bool defValue)
        {
            RegistryKey key = this.OpenKey();
            try
            {
                if (key != null)
                    return adxRegSettings.RegGetBoolValue(key, valueName, defValue);
                else
                    return defValue;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
        internal void RegSetBoolValue(string valueName, bool value)
        {
            // Uses CreateKey so the first write creates the options key; the null check skips the
            // write when no key comes back.
            RegistryKey key = this.CreateKey();
            try
            {
                if (key != null)
                    adxRegSettings.RegSetBoolValue(key, valueName, value);
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        internal int RegGetIntValue(string valueName, int defValue)
        {
            RegistryKey key = this.OpenKey();
            try
            {
                if (key != null)
                    return adxRegSettings.RegGetIntValue(key, valueName, defValue);
                else
                    return defValue;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
        internal void RegSetIntValue(string valueName, int value)
        {
            RegistryKey key = this.CreateKey();
            try
            {
                if (key != null)
                    adxRegSettings.RegSetIntValue(key, valueName, value);
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        internal decimal RegGetDecimalValue(string valueName, decimal defValue)
        {
            RegistryKey key = this.OpenKey();
            try
            {
                if (key != null)
                    return adxRegSettings.RegGetDecimalValue(key, valueName, defValue);
                else
                    return defValue;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
        internal void RegSetDecimalValue(string valueName, decimal value)
        {
            RegistryKey key = this.CreateKey();
            try
            {
                if (key != null)
                    adxRegSettings.RegSetDecimalValue(key, valueName, value);
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        internal DateTime RegGetDateTimeValue(string valueName, DateTime defValue)
        {
            RegistryKey key = this.OpenKey();
            try
            {
                if (key != null)
                    return adxRegSettings.RegGetDateTimeValue(key, valueName, defValue);
                else
                    return defValue;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
        internal void RegSetDateTimeValue(string valueName, DateTime value)
        {
            RegistryKey key = this.CreateKey();
            try
            {
                if (key != null)
                    adxRegSettings.RegSetDateTimeValue(key, valueName, value);
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        internal string RegGetStringValue(string valueName, string defValue)
        {
            RegistryKey key = this.OpenKey();
            try
            {
                if (key != null)
                    return adxRegSettings.RegGetStringValue(key, valueName, defValue);
                else
                    return defValue;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
        /// <summary>
        /// A null value makes RegistryKey.SetValue throw.
        /// </summary>
        internal void RegSetStringValue(string valueName, string value)
        {
            RegistryKey key = this.CreateKey();
            try
            {
                if (key != null)
                    adxRegSettings.RegSetStringValue(key, valueName, value);
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        /// <summary>
        /// When the key is missing, defValue is returned as given, even if it is null. The
        /// empty-array replacement happens only in the static reader, once the key exists.
        /// </summary>
        internal string[] RegGetStringsValue(string valueName, string[] defValue)
        {
            RegistryKey key = this.OpenKey();
            try
            {
                if (key != null)
                    return adxRegSettings.RegGetStringsValue(key, valueName, defValue);
                else
                    return defValue;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
        internal void RegSetStringsValue(string valueName, string[] value)
        {
            RegistryKey key = this.CreateKey();
            try
            {
                if (key != null)
                    adxRegSettings.RegSetStringsValue(key, valueName, value);
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        /// <summary>
        /// Static form of the first constructor's path rule, for callers that need the key text,
        /// for example to pass it to the optionsKey overloads.
        /// </summary>
        public static string GetOptionsRegistryKey(string ProductName, string OwnerProductName)
        {
            if (OwnerProductName.Length > 0)
                return @"Software\Ixnenex\UserSettings\" + OwnerProductName + @"\" + ProductName + @"\Options";
            else
                return @"Software\Ixnenex\UserSettings\" + ProductName + @"\Options";
        }

        public static bool RegGetBoolValue(RegistryKey key, string valueName, bool defValue)
        {
            bool res = defValue;
            // Only DWORD data, which arrives as int, is read; any other kind, or a missing value,
            // keeps defValue. Positive means true, so 0 and negative numbers read as false.
            object valueData = key.GetValue(valueName);
            if (valueData is int)
                res = ((int)valueData > 0);
            return res;
        }
        public static void RegSetBoolValue(RegistryKey key, string valueName, bool value)
        {
            // A bool is stored as a DWORD so that it reads back through the int test above.
            key.SetValue(valueName, value, RegistryValueKind.DWord);
        }

        public static int RegGetIntValue(RegistryKey key, string valueName, int defValue)
        {
            int res = defValue;
            object valueData = key.GetValue(valueName);
            // QWORD or string data does not unbox to int and falls back to defValue.
            if (valueData is int)
                res = (int)valueData;
            return res;
        }
        public static void RegSetIntValue(RegistryKey key, string valueName, int value)
        {
            key.SetValue(valueName, value, RegistryValueKind.DWord);
        }

        public static decimal RegGetDecimalValue(RegistryKey key, string valueName, decimal defValue)
        {
            object valueData = key.GetValue(valueName);
            if (valueData == null)
                return defValue;
            // Both ',' and '.' are replaced with the current culture's separator before parsing,
            // so "3,5" and "3.5" both read as 3.5 under en-US or de-DE. Text with a group
            // separator, such as "1,234.5", becomes "1.234.5" under en-US, fails to parse and
            // returns defValue.
            string ns = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            try
            {
                return Convert.ToDecimal(valueData.ToString().Replace(",", ns).Replace(".", ns));
            }
            catch (Exception)
            {
                return defValue;
            }
        }
        public static void RegSetDecimalValue(RegistryKey key, string valueName, decimal value)
        {
            // Written with the current culture's decimal separator, which the reader above accepts
            // in either form.
            key.SetValue(valueName, value.ToString(), RegistryValueKind.String);
        }

        public static DateTime RegGetDateTimeValue(RegistryKey key, string valueName, DateTime defValue)
        {
            object valueData = key.GetValue(valueName);
            if (valueData == null)
                return defValue;
            try
            {
                return Convert.ToDateTime(valueData);
            }
            catch (Exception)
            {
                // Unparsable text returns the current time rather than defValue; only a missing
                // value returns defValue.
                return DateTime.Now;
            }
        }
        public static void RegSetDateTimeValue(RegistryKey key, string valueName, DateTime value)
        {
            // Stored as text formatted by the current culture, which the reader parses with the
            // current culture as well.
            key.SetValue(valueName, value.ToString(), RegistryValueKind.String);
        }

        public static string RegGetStringValue(RegistryKey key, string valueName, string defValue)
        {
            object valueData = key.GetValue(valueName);
            if (valueData == null)
                return defValue;
            // Non-string data is converted to text, so a DWORD 5 gives "5". An empty string counts
            // as missing and yields defValue.
            string res = Convert.ToString(valueData);
            if (res.Length == 0)
                res = defValue;
            return res;
        }
        public static void RegSetStringValue(RegistryKey key, string valueName, string value)
        {
            key.SetValue(valueName, value, RegistryValueKind.String);
        }

        public static string[] RegGetStringsValue(RegistryKey key, string valueName, string[] defValue)
        {
            object valueData = key.GetValue(valueName);
            if (valueData == null)
            {
                // A null default is replaced by an empty array, so a missing value under an
                // existing key never yields null.
                if (defValue == null)
                    return new string[0];
                else
                    return defValue;
            }
            // Data of another kind, such as a single string, does not cast to string[], and the
            // cast throws InvalidCastException.
            return (string[])valueData;
        }
        public static void RegSetStringsValue(RegistryKey key, string valueName, string[] value)
        {
            // Stored as a multi-string value, the kind the reader casts back to string[].
            key.SetValue(valueName, value, RegistryValueKind.MultiString);
        }

        public static bool RegGetBoolValue(string optionsKey, string valueName, bool defValue)
        {
            // Each static overload creates a short-lived instance for one key path, so a series of
            // calls opens and closes the key once per call.
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            return regSettings.RegGetBoolValue(valueName, defValue);
        }
        /// <summary>
        /// Setters go through CreateKey here as well, so writing through a path string creates the
        /// path when it is missing.
        /// </summary>
        public static void RegSetBoolValue(string optionsKey, string valueName, bool value)
        {
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            regSettings.RegSetBoolValue(valueName, value);
        }

        public static int RegGetIntValue(string optionsKey, string valueName, int defValue)
        {
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            return regSettings.RegGetIntValue(valueName, defValue);
        }
        public static void RegSetIntValue(string optionsKey, string valueName, int value)
        {
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            regSettings.RegSetIntValue(valueName, value);
        }

        public static decimal RegGetDecimalValue(string optionsKey, string valueName, decimal defValue)
        {
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            return regSettings.RegGetDecimalValue(valueName, defValue);
        }
        public static void RegSetDecimalValue(string optionsKey, string valueName, decimal value)
        {
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            regSettings.RegSetDecimalValue(valueName, value);
        }

        public static DateTime RegGetDateTimeValue(string optionsKey, string valueName, DateTime defValue)
        {
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            return regSettings.RegGetDateTimeValue(valueName, defValue);
        }
        public static void RegSetDateTimeValue(string optionsKey, string valueName, DateTime value)
        {
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            regSettings.RegSetDateTimeValue(valueName, value);
        }

        public static string RegGetStringValue(string optionsKey, string valueName, string defValue)
        {
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            return regSettings.RegGetStringValue(valueName, defValue);
        }
        public static void RegSetStringValue(string optionsKey, string valueName, string value)
        {
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            regSettings.RegSetStringValue(valueName, value);
        }

        public static string[] RegGetStringsValue(string optionsKey, string valueName, string[] defValue)
        {
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            return regSettings.RegGetStringsValue(valueName, defValue);
        }
        public static void RegSetStringsValue(string optionsKey, string valueName, string[] value)
        {
            adxRegSettings regSettings = new adxRegSettings(optionsKey);
            regSettings.RegSetStringsValue(valueName, value);
        }
    }
}
