/*
 * Installs, disables and unregisters an Excel .xlam add-in through Excel's COM add-in collection
 * and the per-user Office registry keys, and registers undo steps through macros in that add-in.
 * Public static flags hold state shared by every method: Enable is a switch that stops all later
 * work except finding the add-in directory, and AddinAvailable records whether the add-in was last
 * seen loaded. Install runs at start-up. DisableAndRemoveXlamAddin first unloads the add-in in the
 * running Excel, then deletes the registry values that would load it again at the next start.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using System.Reflection;

namespace ObroVik.AddIns
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public static class XlamAddinUtils
    {
        /// <summary>
        /// Registry subkey names under Software\Microsoft\Office for each Excel version; only these
        /// four subkeys are searched by RemoveXlamAddinFromRegistry.
        /// </summary>
        public const string EXCEL_2007_RegKey = "12.0";
        public const string EXCEL_2010_RegKey = "14.0";
        public const string EXCEL_2013_RegKey = "15.0";
        public const string EXCEL_2016_RegKey = "16.0";

        /// <summary>
        /// Starts true and is only ever set to false, by a failed RegisterUndoOperation; after
        /// that, every method that checks it returns at once for the rest of the process.
        /// </summary>
        public static bool Enable = true;

        /// <summary>
        /// Set true only after Install finds or adds the add-in and loads it; set false when it is
        /// unloaded, its file is missing or its registry entry is deleted.
        /// </summary>
        public static bool AddinAvailable = false;

        /// <summary>
        /// Holds the id of the last undo registration that succeeded, and is empty while a
        /// registration is under way or after one fails.
        /// </summary>
        public static string LastOperationId = string.Empty;

        /// <summary>
        /// May stay null; each catch block checks it before logging and always writes to Trace.
        /// </summary>
        public static Common.Logger Logger;

        private const string _addinName = "IxnenexSuiteForExcel";

        private const string _addinFileName = "IxnenexSuiteForExcel.xlam";

        private const string _suiteProgId = "Ixnenex.Suite";

        public static void DisableAndRemoveXlamAddin(Microsoft.Office.Interop.Excel._Application excelApp)
        {
            if (!Enable)
                return;

            DisableXlamAddin(_addinName, excelApp);
            RemoveXlamAddinFromRegistry(_addinFileName);
        }

        public static void DisableAndRemoveXlamAddin(string addinName, string addinFileName, Microsoft.Office.Interop.Excel._Application excelApp)
        {
            if (!Enable)
                return;

            DisableXlamAddin(addinName, excelApp);
            RemoveXlamAddinFromRegistry(addinFileName);
        }

        /// <summary>
        /// Needs the add-in to be loaded, since both macros it names live in it. Any failure turns
        /// Enable off for good rather than retrying.
        /// </summary>
        public static void RegisterUndoOperation(Microsoft.Office.Interop.Excel._Application excelApp, string description, string operationId)
        {
            if (!Enable)
                return;

            // Cleared first, so a throw in Run or OnUndo leaves it empty and never holding a stale
            // id.
            LastOperationId = string.Empty;

            try
            {
                // Application.Run takes the macro name plus thirty optional arguments; only the
                // first two are used here and Type.Missing fills the rest.
                excelApp.Run("IxnenexSuite.Save", _suiteProgId, operationId, Type.Missing, Type.Missing, Type.Missing, 
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // Sets the Undo menu text to the description and makes Excel run the Undo macro
                // when the user chooses it.
                excelApp.OnUndo(description, "IxnenexSuite.Undo");

                LastOperationId = operationId;
            }
            catch
            {
                Enable = false;
            }
        }

        public static void RemoveXlamAddinFromRegistry(string addinFileName)
        {
            if (!Enable)
                return;

            try
            {
                // Opens the current user's Office key read-only; a version key is opened below
                // only for writing, inside FindAndDeleteXlamAddin.
                RegistryKey officeRootKey = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("Microsoft").OpenSubKey("Office");
                if (officeRootKey != null)
                {
                    string[] officeVersionSubKeyNames = officeRootKey.GetSubKeyNames();

                    RegistryKey officeVersionRegKey = null;
                    foreach (var officeVersionSubKeyName in officeVersionSubKeyNames)
                    {
                        // Subkeys other than the four version names leave officeVersionRegKey
                        // null, so they are skipped; for example, with subkeys "15.0" and "16.0"
                        // both are cleaned.
                        switch (officeVersionSubKeyName)
                        {
                            case EXCEL_2007_RegKey:
                                officeVersionRegKey = officeRootKey.OpenSubKey(EXCEL_2007_RegKey);
                                break;
                            case EXCEL_2010_RegKey:
                                officeVersionRegKey = officeRootKey.OpenSubKey(EXCEL_2010_RegKey);
                                break;
                            case EXCEL_2013_RegKey:
                                officeVersionRegKey = officeRootKey.OpenSubKey(EXCEL_2013_RegKey);
                                break;
                            case EXCEL_2016_RegKey:
                                officeVersionRegKey = officeRootKey.OpenSubKey(EXCEL_2016_RegKey);
                                break;
                        }

                        if (officeVersionRegKey != null)
                        {
                            FindAndDeleteXlamAddin(officeVersionRegKey, addinFileName);
                            officeVersionRegKey.Close();
                            // Reset after closing so the next unmatched subkey name does not reuse
                            // a closed key.
                            officeVersionRegKey = null;
                        }
                    }

                    officeRootKey.Close();
                    officeRootKey = null;
                }
            }
#pragma warning disable CS0168
            catch (Exception exc)
            {
                Trace.WriteLine("@@@ DeinstallXlamAddin " + exc.Message);
                if (Logger != null)
                {
                    Logger.AddException("DeinstallXlamAddin", exc);
                }
            }
#pragma warning restore CS0168
        }

        public static void FindAndDeleteXlamAddin(RegistryKey officeVersionRegKey, string addinFileName)
        {
            if (!Enable)
                return;

            if (officeVersionRegKey == null)
                throw new ArgumentNullException("officeVersionRegKey");

            // The file name is matched as a substring below, so an empty name would match every
            // string value and delete it; hence the check.
            if (addinFileName.Length == 0)
                throw new ArgumentNullException("addinFileName");

            try
            {
                RegistryKey excelKey = officeVersionRegKey.OpenSubKey("Excel");
                if (excelKey != null)
                {
                    // Opened writable because DeleteValue needs write access.
                    RegistryKey optKey = excelKey.OpenSubKey("Options", true);
                    if (optKey != null)
                    {
                        // Value names are read into an array before the loop, so deleting values
                        // does not disturb the enumeration.
                        string[] valueNames = optKey.GetValueNames();
                        foreach (string valueName in valueNames)
                        {
                            object valueData = optKey.GetValue(valueName);
                            // Only string values are tested, and a match is any data that holds
                            // the file name anywhere, so every value pointing to the file is
                            // deleted, not just the first.
                            if (valueData is string && valueData.ToString().Contains(addinFileName))
                            {
                                optKey.DeleteValue(valueName);
                                AddinAvailable = false;
                            }
                        }
                        optKey.Close();
                        optKey = null;
                    }
                    excelKey.Close();
                    excelKey = null;
                }
            }
#pragma warning disable CS0168
            catch (Exception exc)
            {
                Trace.WriteLine("@@@ FindAndDeleteXlamAddin " + exc.Message);
                if (Logger != null)
                {
                    Logger.AddException("FindAndDeleteXlamAddin", exc);
                }
            }
#pragma warning restore CS0168
        }

        public static void DisableXlamAddin(string addinName, Microsoft.Office.Interop.Excel._Application excelApp)
        {
            if (!Enable)
                return;

            try
            {
                AddIn addin = null;
                try
                {
                    // The indexer throws when no add-in with this name is in the collection; the
                    // empty catch turns that into a null add-in, and nothing is done.
                    addin = excelApp.AddIns[addinName];
                }
                catch
                {

                }

                if (addin != null)
                {
                    // Unloads the add-in in this session; it stays listed in Excel's add-in
                    // collection.
                    addin.Installed = false;
                    AddinAvailable = false;
                    // Releases the COM reference so the interop wrapper does not keep the Excel
                    // object alive.
                    Common.adxUtils.ReleaseComObject(addin);
                }
            }
#pragma warning disable CS0168
            catch (Exception exc)
            {
                Trace.WriteLine("@@@ DisableXlamAddin " + exc.Message);
                if (Logger != null)
                {
                    Logger.AddException("DisableXlamAddin", exc);
                }
            }
#pragma warning restore CS0168
        }

        public static string GetAddinDirectory()
        {
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
        }

        public static void InstallXlamAddin(Microsoft.Office.Interop.Excel._Application excelApp)
        {
            if (!Enable)
                return;

            InstallXlamAddin(_addinName, _addinFileName, excelApp);
        }

        public static void InstallXlamAddin(string addinName, string addinFileName, Microsoft.Office.Interop.Excel._Application excelApp)
        {
            if (!Enable)
                return;

            try
            {
                AddIn addin = null;
                try
                {
                    addin = excelApp.AddIns[addinName];
                }
                catch
                {

                }

                // Not yet in the collection: the add-in file is looked for only next to this
                // assembly, and if it is missing nothing changes.
                if (addin == null)
                {
                    string resultpath = Path.Combine(GetAddinDirectory(), addinFileName);
                    if (File.Exists(resultpath))
                    {
                        try
                        {
                            // AddIns.Add only lists the file in the collection; the Installed flag
                            // set below is what loads it.
                            addin = excelApp.AddIns.Add(resultpath, Type.Missing);
                        }
                        catch
                        {
                            addin = null;
                        }

                        if (addin != null)
                        {
                            if (!addin.Installed)
                            {
                                addin.Installed = true;
                            }

                            AddinAvailable = true;

                            Common.adxUtils.ReleaseComObject(addin);
                        }
                    }
                }
                else
                {
                    // Listed but the file it points to is gone, so it is unloaded and marked
                    // unavailable instead of being loaded.
                    if (!File.Exists(addin.FullName))
                    {
                        addin.Installed = false;
                        AddinAvailable = false;
                    }
                    else
                    {
                        if (!addin.Installed)
                        {
                            addin.Installed = true;
                        }

                        AddinAvailable = true;
                    }

                    // Released in this branch and in the add branch, so no path that gets an
                    // add-in object keeps its reference.
                    Common.adxUtils.ReleaseComObject(addin);
                }
            }
#pragma warning disable CS0168
            catch (Exception exc)
            {
                Trace.WriteLine("@@@ InstallXlamAddin " + exc.Message);
                if (Logger != null)
                {
                    Logger.AddException("InstallXlamAddin", exc);
                }
            }
#pragma warning restore CS0168
        }
    }
}
