/*
 * Removes per-user and per-machine traces of Excel add-ins, as directed by command-line arguments:
 * registry keys, leftover folders, and Excel option values that load a given .xlam file. Main
 * picks a mode from the arguments. A single "/RemovePerMachineHostRegistration:" argument deletes
 * one add-in key under HKLM in both registry views and stops. Otherwise the first argument is an
 * HKCU key path handled by clearRegistryWithEmptySubTree, the remaining arguments are folders
 * passed to clearFolder, and RemoveXlamAddinFromRegistry then scans each recognised Office
 * version. All work is best-effort: errors are swallowed or only written to Trace, never reported
 * back to the caller.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using System.Linq;

namespace AddInsUninstallClearReg
{
    static class Program
    {
        /// <summary>
        /// Office version subkey names under HKCU\Software\Microsoft\Office that
        /// RemoveXlamAddinFromRegistry recognises; subkeys with any other name are skipped.
        /// </summary>
        public const string EXCEL_2007_RegKey = "12.0";
        public const string EXCEL_2010_RegKey = "14.0";
        public const string EXCEL_2013_RegKey = "15.0";
        public const string EXCEL_2016_RegKey = "16.0";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // With no arguments there is nothing to clean, so the process exits without touching
            // the registry or disk.
            if (args.Length == 0)
                return;

            try
            {
                string PerMachine = "/RemovePerMachineHostRegistration:";

                //RemovePerMachineHostRegistration case. Remove Excel Registry "Software\Microsoft\Office\Excel\Addins\{Excel addin module name}"
                if (args.Length == 1 && args[0].ToString().IndexOf(PerMachine, StringComparison.Ordinal) == 0)
                {
                    try
                    {
                        // Takes everything after the prefix as the add-in key name, e.g.
                        // "/RemovePerMachineHostRegistration:My.AddInModule" gives
                        // "My.AddInModule"; a bare prefix gives an empty name and nothing is
                        // deleted.
                        string storagePath = args[0].ToString().Substring(args[0].ToString().IndexOf(PerMachine, StringComparison.Ordinal) + PerMachine.Length, args[0].ToString().Length - PerMachine.Length);

                        if (storagePath.Length > 0)
                        {
                            // Both the 32-bit and 64-bit views of HKLM are checked because on
                            // 64-bit Windows they are separate keys, and the registration may
                            // exist in either.
                            RegistryKey currentUser32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"Software\Microsoft\Office\Excel\Addins", RegistryKeyPermissionCheck.ReadWriteSubTree);
                            // The key is deleted only when a subkey name matches exactly (LINQ
                            // Contains on the name array); DeleteSubKey throws if that key has
                            // subkeys of its own, and the empty catch then also skips the 64-bit
                            // view.
                            if (currentUser32 != null)
                                if (storagePath.Length > 0)
                                    if (currentUser32.GetSubKeyNames().Contains(storagePath))
                                        currentUser32.DeleteSubKey(storagePath);

                            RegistryKey currentUser64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"Software\Microsoft\Office\Excel\Addins", RegistryKeyPermissionCheck.ReadWriteSubTree);
                            if (currentUser64 != null)
                                if (storagePath.Length > 0)
                                    if (currentUser64.GetSubKeyNames().Contains(storagePath))
                                        currentUser64.DeleteSubKey(storagePath);

                        }
                    }
                    catch { }
                    // Per-machine mode returns here, so folder and per-user cleanup never run in
                    // the same invocation.
                    return;
                }


                if (args.Length >= 1)
                {
                    //remove only one key
                    Trace.WriteLine("@@@ AddInsUninstallClearReg Key=[" + args[0] + "]");

                    // The first argument is a key path relative to HKCU, e.g.
                    // Software\Microsoft\Office\Excel\AddIns\Some.Module; its emptied parent keys
                    // are pruned as well.
                    clearRegistryWithEmptySubTree(args[0]);

                    //remove folders
                    if (args.Length >= 2)
                    {
                        // Every argument after the first is a folder path, which may use the
                        // %appdata% or %localappdata% tokens.
                        for (int i = 1; i < args.Length; ++i)
                        {
                            //remove folder
                            clearFolder(args[i]);
                        }
                    }
                    // Runs after the key and folder steps, which swallow their own errors, so the
                    // Excel option entries for this fixed file name are removed even if those
                    // steps failed.
                    RemoveXlamAddinFromRegistry("IxnenexSuiteForExcel.xlam");
                }
                else
                {
                    //uninstall all
                    Trace.WriteLine("@@@ AddInsUninstallClearReg");
                    // Prunes a fixed list of per-user settings keys, each with the same
                    // empty-parent rule as the single-key mode.
                    clearRegistry();                    
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Remove Xlam Addin from Registry
        /// </summary>
        /// <param name="addinFileName"></param>
        private static void RemoveXlamAddinFromRegistry(string addinFileName)
        {
            try
            {
                // Each result in the chain is dereferenced directly, so a missing Software or
                // Microsoft key throws NullReferenceException, which the catch below logs; only a
                // missing Office key is handled by the null check.
                RegistryKey microsoftOfficeKey = Registry.CurrentUser.OpenSubKey("Software")
                                                  .OpenSubKey("Microsoft")
                                                  .OpenSubKey("Office");
                if (microsoftOfficeKey != null)
                {
                    string[] officeKeyNames = microsoftOfficeKey.GetSubKeyNames();
                    RegistryKey officeVersionRegKey = null;
                    for (var index = 0; index < officeKeyNames.Length; ++index)
                    {
                        // Only subkeys named exactly like one of the four version constants are
                        // opened, read-only; any other name leaves officeVersionRegKey null.
                        switch (officeKeyNames[index])
                        {
                            case EXCEL_2007_RegKey:
                                officeVersionRegKey = microsoftOfficeKey.OpenSubKey(EXCEL_2007_RegKey);
                                break;
                            case EXCEL_2010_RegKey:
                                officeVersionRegKey = microsoftOfficeKey.OpenSubKey(EXCEL_2010_RegKey);
                                break;
                            case EXCEL_2013_RegKey:
                                officeVersionRegKey = microsoftOfficeKey.OpenSubKey(EXCEL_2013_RegKey);
                                break;
                            case EXCEL_2016_RegKey:
                                officeVersionRegKey = microsoftOfficeKey.OpenSubKey(EXCEL_2016_RegKey);
                                break;
                        }

                        if (officeVersionRegKey != null)
                        {
                            FindAndDeleteXlamAddin(officeVersionRegKey, addinFileName);

                            officeVersionRegKey.Close();
                            // Resetting to null matters: without it, a following subkey with an
                            // unrecognised name would pass the null check and process the already
                            // closed key again.
                            officeVersionRegKey = null;
                        }
                    }

                    microsoftOfficeKey.Close();
                    microsoftOfficeKey = null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("@@@ DeinstallXlamAddin " + ex.Message);
            }
        }


        /// <summary>
        /// Scan Specific office registrey version for addin with specific file name
        /// </summary>
        /// <param name="officeVersionRegKey"></param>
        /// <param name="addinFileName"></param>
        private static void FindAndDeleteXlamAddin(RegistryKey officeVersionRegKey, string addinFileName)
        {
            // These checks throw outside the try, so the caller's catch logs them; a null file
            // name fails on .Length with NullReferenceException instead.
            if (officeVersionRegKey == null)
                throw new ArgumentNullException("officeVersionRegKey");
            if (addinFileName.Length == 0)
                throw new ArgumentNullException("addinFileName");

            try
            {
                RegistryKey excelKey = officeVersionRegKey.OpenSubKey("Excel");
                if (excelKey != null)
                {
                    // Excel is opened read-only but Options writable, since only values inside
                    // Options are deleted.
                    RegistryKey optionsKey = excelKey.OpenSubKey("Options", true);
                    if (optionsKey != null)
                    {
                        // These are value names, not subkeys; the array is taken before the loop,
                        // so deleting values during iteration does not disturb it.
                        string[] subKeyNames = optionsKey.GetValueNames();
                        for (int i = 0; i < subKeyNames.Length; ++i)
                        {
                            object valueObj = optionsKey.GetValue(subKeyNames[i]);
                            // Matching is a case-sensitive substring test on string data, e.g. a
                            // value holding /R "C:\Tools\Tool.xlam" matches "Tool.xlam";
                            // non-string values such as DWORDs are never removed.
                            if (valueObj is string && valueObj.ToString().Contains(addinFileName))
                            {
                                optionsKey.DeleteValue(subKeyNames[i]);
                            }
                        }
                        optionsKey.Close();
                        optionsKey = null;

                    }
                    excelKey.Close();
                    excelKey = null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("@@@ FindAndDeleteXlamAddin " + ex.Message);
            }
        }

        private static void clearFolder(string folderPath)
        {
            try
            {
                // Only these exact lowercase tokens are expanded, since string.Replace is
                // case-sensitive; "%APPDATA%" or other environment variables stay literal.
                folderPath = folderPath.Replace("%appdata%", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                folderPath = folderPath.Replace("%localappdata%", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

                // Deletes the folder with all its contents; a missing folder is skipped, but the
                // parent check below still runs.
                if (Directory.Exists(folderPath))
                    Directory.Delete(folderPath, true);

                //check parent folder
                try
                {
                    // The parent goes only when fully empty, e.g. "%appdata%\Vendor\Tool" deletes
                    // Tool, then Vendor if nothing else is left; a root path has no parent and the
                    // resulting exception is logged by the inner catch.
                    var di = Directory.GetParent(folderPath);
                    if (di.GetFiles().Length == 0 && di.GetDirectories().Length == 0)
                    {
                        di.Delete(false);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("clearFolder Error: " + ex.Message);
                }

            }
            catch (Exception) {
            }

        }

        /// <summary>
        /// Clear registry for uninstall
        /// </summary>
        private static void clearRegistry()
        {
            try
            {
                Trace.WriteLine("@@@ ClearRegistry");

                //\Software\Ixnenex\UserSettings\* 
                string[] registryList = new string[] {
                        @"Software\Ixnenex\UserSettings\Ixnenex Ultimate Suite for Microsoft Excel",
                        @"Software\Ixnenex\UserSettings\Cell Cleaner for Excel",
                        @"Software\Ixnenex\UserSettings\Combine Rows Wizard for Excel",
                        @"Software\Ixnenex\UserSettings\Duplicate Remover for Excel",
                        @"Software\Ixnenex\UserSettings\ExcelFindAndReplace",
                        @"Software\Ixnenexs\UserSettings\Fuzzy Duplicate Finder for Excel",
                        @"Software\Ixnenex\UserSettings\Measurement Units Converter",
                        @"Software\Ixnenex\UserSettings\Merge Cells for Microsoft Excel",
                        @"Software\Ixnenex\UserSettings\Merge Tables Wizard for Excel",
                        @"Software\Ixnenex\UserSettings\Quick Tools for Excel",
                        @"Software\Ixnenex\UserSettings\Random Generator for Excel",
                        @"Software\Ixnenex\UserSettings\Random Sorter for Excel",
                        @"Software\Ixnenex\UserSettings\Split Names for Excel",
                        @"Software\Ixnenex\UserSettings\Comments Manager for Excel",
                        @"Software\Ixnenex\UserSettings\Consolidate Worksheets Wizard for Excel",
                        @"Software\Ixnenex\UserSettings\Extract Data for Excel",
                        @"Software\Ixnenex\UserSettings\Fill Blank Cells for Excel",
                        @"Software\Ixnenex\UserSettings\Find Broken Links for Excel",
                        @"Software\Ixnenex\UserSettings\Select Special Cells for Excel",
                        @"Software\Ixnenex\UserSettings\Split Table Wizard for Microsoft Excel",
                        @"Software\Ixnenex\UserSettings\Workbook Manager",
                };

                // Each path is handled independently; a missing key is only traced and the loop
                // continues.
                for (int i = 0; i < registryList.Length; ++i)
                {
                    clearRegistryWithEmptySubTree(registryList[i]);
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine("@@@ ClearRegistry error: " + ex.Message);
            }
        }

        private static void ClearRegistry(string ARegistryPath)
        {
            try
            {
                RegistryKey fkey = Registry.CurrentUser.OpenSubKey(ARegistryPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
                //normal
                if (fkey != null)
                {
                    // A key holding a LoadBehavior value, which Office reads to decide whether to
                    // load a registered add-in, is kept; any other existing key is deleted with
                    // its whole subtree.
                    if (fkey.GetValue("LoadBehavior") == null)
                    {
                        Registry.CurrentUser.DeleteSubKeyTree(ARegistryPath);
                        Trace.WriteLine("@@@ DeleteSubKeyTree " + ARegistryPath);

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Remove registry keys. Parent key will be deleted if there are no sub keys
        /// </summary>
        /// <param name="sourceRegistryPath">not empty registry path of current office or its parent keys</param>
        private static void clearRegistryWithEmptySubTree(string sourceRegistryPath)
        {
            try
            {
                //\Software\Microsoft\Office\Excel\AddIns\adxxlFindAndReplace.AddInModule1
                //remove leading key first
                string[] keys = sourceRegistryPath.Split('\\');
                // Walks from the full path toward the root. Example "Software\A\B": i=2 gives
                // "Software\A\B\", deleted with its subtree; i=1 gives "Software\A\", deleted only
                // if empty; i=0 gives "Software\" and stops.
                for (int i = keys.Length - 1; i >= 0; --i)
                {
                    // Builds the prefix of the first i+1 segments with a trailing backslash, the
                    // form the Software check compares against; upper-casing makes that check
                    // case-insensitive, so HKCU\Software itself is never deleted.
                    string fullKey = string.Empty;
                    for (int j = 0; j <= i; ++j)
                        fullKey = fullKey + keys[j] + '\\';

                    //http://stackoverflow.com/questions/14178099/registrykey-removes-another-key-i-guess
                    //base key must save at the first time
                    if (fullKey.ToUpper().CompareTo(@"SOFTWARE\") == 0)
                        return;

                    // Opened writable so its subkeys and values can be inspected before any
                    // deletion.
                    RegistryKey currentRKey = Registry.CurrentUser.OpenSubKey(fullKey, true);
                    if (currentRKey != null)
                    {
                        // The leaf (last segment) is always deleted with its subtree; an ancestor
                        // is deleted only if completely empty, and the first non-empty ancestor
                        // ends the walk.
                        if (i < keys.Length - 1)
                        {
                            if (currentRKey.GetSubKeyNames().Length != 0)
                            {
                                Trace.WriteLine("@@@ ClearRegistry skip delete key (has subkeys): " + fullKey);
                                return; //has subkeys, skip removing
                            }
                            if (currentRKey.GetValueNames().Length != 0)
                            {
                                Trace.WriteLine("@@@ ClearRegistry skip delete key (has values): " + fullKey);
                                return; //has values, skip removing
                            }
                        }
                        
                        //remove
                        Registry.CurrentUser.DeleteSubKeyTree(fullKey);
                        Trace.WriteLine("@@@ ClearRegistry: " + fullKey);
                    }
                    else
                    {
                        // A missing key does not stop the walk; its parents are still checked and
                        // pruned if empty.
                        Trace.WriteLine("@@@ ClearRegistry key is null: " + fullKey);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
