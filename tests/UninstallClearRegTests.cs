/*
 * Tests that run the uninstaller's Main through reflection, once with no arguments, once with a
 * per-machine registration switch, and once with a key path and folder pair, and then check the
 * registry and the disk. Each test builds its fixture with Create, runs Main, asserts, and in
 * finally undoes its own changes through Remove. Create and Remove work as a pair, so a key that
 * existed before the test is never deleted. The tests write to the real current-user and
 * local-machine hives and to the application-data folder.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace ObroVik.Tests
{
    /// <summary>
    /// The uninstaller's clean-up (AddInsUninstallClearReg), one test per command-line form, run
    /// through its Main. Mono's registry stores key names in lower case and returns them so, and
    /// the program compares names case-sensitively, so every key here is lower case and the test's
    /// own; each test removes the keys and folders it made.
    /// </summary>
    public class UninstallClearRegTests
    {
        const string XlamOptions = @"Software\Microsoft\Office\12.0\Excel\Options";
        /// <summary>
        /// The test expects Main to remove a value holding this entry and to leave a value pointing
        /// at a different file.
        /// </summary>
        const string XlamEntry = "/R \"C:\\Addins\\IxnenexSuiteForExcel.xlam\"";

        static void RunMain(params string[] args)
        {
            // Passing true makes an unresolvable type throw here instead of returning null. Main
            // is non-public and static, so both binding flags are needed. The string array is
            // wrapped in an object array because it is Main's single parameter.
            Type program = Type.GetType("AddInsUninstallClearReg.Program, AddInsUninstallClearReg", true);
            program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        /// <summary>
        /// Creates root\path and returns the topmost key below Software it had to make (null if
        /// none), for the clean-up.
        /// </summary>
        static string Create(RegistryKey root, string path)
        {
            string created = null;
            string[] parts = path.Split('\\');
            for (int i = 2; i <= parts.Length && created == null; i++)
                using (RegistryKey key = root.OpenSubKey(string.Join("\\", parts, 0, i)))
                    if (key == null) created = string.Join("\\", parts, 0, i);
            // CreateSubKey makes every missing level at once, and the handle is closed straight
            // away.
            root.CreateSubKey(path).Close();
            return created;
        }

        static void Remove(RegistryKey root, string created)
        {
            // Null means nothing new was made, so nothing is deleted. Passing false keeps a key
            // that Main already removed from throwing.
            if (created != null) root.DeleteSubKeyTree(created, false);
        }

        [Fact]
        public void RemovePerMachineHostRegistration_DeletesOnlyThatAddinKey()
        {
            const string addins = @"Software\Microsoft\Office\Excel\Addins";
            // Only this result is kept, since the second key below shares the same parent chain
            // and can add at most its own leaf.
            string created = Create(Registry.LocalMachine, addins + @"\cleanuptest.addinmodule");
            Create(Registry.LocalMachine, addins + @"\cleanupother.addinmodule");
            try
            {
                RunMain("/RemovePerMachineHostRegistration:cleanuptest.addinmodule");
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(addins))
                {
                    Assert.DoesNotContain("cleanuptest.addinmodule", key.GetSubKeyNames());
                    Assert.Contains("cleanupother.addinmodule", key.GetSubKeyNames());
                }
            }
            finally
            {
                // The surviving leaf is deleted on its own because created is null when the Addins
                // key already existed.
                Registry.LocalMachine.DeleteSubKeyTree(addins + @"\cleanupother.addinmodule", false);
                Remove(Registry.LocalMachine, created);
            }
        }

        [Fact]
        public void KeyAndFolders_RemovesKeyTreeEmptyParentsFoldersAndXlamEntries()
        {
            string createdKey = Create(Registry.CurrentUser, @"Software\cleanupvendor\usersettings\cleanup product\options");
            string createdOptions = Create(Registry.CurrentUser, XlamOptions);
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "cleanupvendor");
            Directory.CreateDirectory(Path.Combine(folder, "cleanup product", "sub"));
            // The file makes the folder non-empty, so the assertion on the folder checks that
            // removal is recursive.
            File.WriteAllText(Path.Combine(folder, "cleanup product", "sub", "settings.txt"), "x");
            using (RegistryKey options = Registry.CurrentUser.OpenSubKey(XlamOptions, true))
            {
                options.SetValue("cleanupopen", XlamEntry);
                options.SetValue("cleanupopen1", "/R \"C:\\Addins\\Other.xlam\"");
            }
            try
            {
                // %appdata% is passed unexpanded, and the folder assertion expects it to reach the
                // folder built above.
                RunMain(@"Software\cleanupvendor\usersettings\cleanup product", Path.Combine("%appdata%", "cleanupvendor", "cleanup product"));

                // The argument stops at cleanup product, yet cleanupvendor must be gone, so the
                // emptied parents up to Software are expected to go too.
                using (RegistryKey software = Registry.CurrentUser.OpenSubKey("Software"))
                    Assert.DoesNotContain("cleanupvendor", software.GetSubKeyNames());
                Assert.False(Directory.Exists(folder));
                using (RegistryKey options = Registry.CurrentUser.OpenSubKey(XlamOptions))
                {
                    Assert.Null(options.GetValue("cleanupopen"));
                    Assert.NotNull(options.GetValue("cleanupopen1"));
                }
            }
            finally
            {
                // Values are deleted one by one because the Options key may predate the test, in
                // which case Remove leaves it in place.
                using (RegistryKey options = Registry.CurrentUser.OpenSubKey(XlamOptions, true))
                    options.DeleteValue("cleanupopen1", false);
                Remove(Registry.CurrentUser, createdOptions);
                Remove(Registry.CurrentUser, createdKey);
                // The folder only remains if Main did not delete it.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void NoArguments_ChangesNothing()
        {
            string createdOptions = Create(Registry.CurrentUser, XlamOptions);
            using (RegistryKey options = Registry.CurrentUser.OpenSubKey(XlamOptions, true))
                options.SetValue("cleanupopen", XlamEntry);
            try
            {
                // With an empty argument array, the value must come back unchanged.
                RunMain();
                using (RegistryKey options = Registry.CurrentUser.OpenSubKey(XlamOptions))
                    Assert.Equal(XlamEntry, options.GetValue("cleanupopen"));
            }
            finally
            {
                using (RegistryKey options = Registry.CurrentUser.OpenSubKey(XlamOptions, true))
                    options.DeleteValue("cleanupopen", false);
                Remove(Registry.CurrentUser, createdOptions);
            }
        }
    }
}
