/*
 * Holds the add-in's UI culture and a few small WinForms and registry helpers. The culture lives
 * in two static fields. Assigning CultureName rebuilds the CultureInfo and pushes it into the
 * strings, messages and ui resource classes, while reading AddinCulture on its own only builds it
 * lazily from the current name. The other helpers enable or disable a control tree through native
 * calls, load the shortcut switch from the add-in module's registry key, and search the open
 * forms.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using ObroVik.AddIns.Windows;
using ObroVik.AddIns.Templates.Localization;
namespace ObroVik.AddIns.Common
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class adxAddinUtils
    {
        private static CultureInfo _addinCulture = null;
        public const string DefaultCultureName = "en-US";
        private static string _cultureName = DefaultCultureName;
        public static CultureInfo AddinCulture
        {
            get
            {
                if (_addinCulture == null)
                    _addinCulture = new CultureInfo(_cultureName);
                return _addinCulture;
            }
        }
        public static string CultureName
        {
            get
            {
                return _cultureName;
            }
            set
            {
                _cultureName = value;
                // An unknown culture name makes the CultureInfo constructor throw, so
                // RefreshCulture is not reached.
                _addinCulture = new CultureInfo(_cultureName);
                RefreshCulture();
            }
        }

        private static void RefreshCulture()
        {
            strings.Culture = AddinCulture;
            messages.Culture = AddinCulture;
            ui.Culture = AddinCulture;
        }

        public static bool IsEnglishCulture
        {
            get
            {
                // Ordinal, case-sensitive match against "en-US", so "en-GB" and "en-us" both give
                // false.
                return CultureName == DefaultCultureName;
            }
        }

        public static void EnableControl(Control control, bool enabled)
        {
            // A control without a handle is skipped itself, but its children are still visited.
            if (control.IsHandleCreated)
                ObroVik.AddIns.Windows.NativeMethods.EnableWindow(control.Handle, enabled);
            if (control.Controls.Count > 0)
                foreach (Control c in control.Controls)
                    EnableControl(c, enabled);
        }

        public static void SwitchShortCutsStatus(object addinModule)
        {
            bool HandleShortcuts = true;
            // RegistryKey is read by reflection from the module object, so any type with that
            // property works. Its text plus \Controls is opened read-only under HKEY_CURRENT_USER.
            string ControlsRegKey = (string)addinModule.GetType().InvokeMember(
                                                            "RegistryKey",
                                                            BindingFlags.GetProperty,
                                                            null,
                                                            addinModule,
                                                            null).ToString() + "\\Controls";
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ControlsRegKey, false);
            try
            {
                if (regKey != null)
                {
                    // A missing value yields the default true, which the int branch turns into 1
                    // and keeps true. A string "False" parses directly; a string "0" fails
                    // bool.TryParse, and Convert.ToInt32 then gives 0, which means false.
                    object value = regKey.GetValue("EnableShortCuts", HandleShortcuts);
                    string text = value as string;
                    bool parsed;
                    if (text != null && bool.TryParse(text, out parsed))
                        HandleShortcuts = parsed;
                    else
                        HandleShortcuts = Convert.ToInt32(value, CultureInfo.InvariantCulture) != 0;
                }
            }
            finally
            {
                if (regKey != null)
                    regKey.Close();
            }
            // Written back by reflection even when the key is absent, in which case shortcuts stay
            // enabled.
            addinModule.GetType().InvokeMember("HandleShortcuts",
                                                    BindingFlags.SetProperty,
                                                    null,
                                                    addinModule,
                                                    new object[] { HandleShortcuts });
        }

        public static Form FindOpenAddinForm(Predicate<Form> match)
        {
            Form form = null;
            // Returns the first match in Application.OpenForms order, or null when no form
            // matches.
            foreach (object item in Application.OpenForms)
            {
                form = (Form)item;
                if (match(form))
                    return form;
            }
            return null;
        }
    }
}
