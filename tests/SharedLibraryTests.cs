/*
 * Runs the shared library's licence gate, buy-now counters, range text parser, row blocks, typed
 * registry settings, logger, colour picker, range dialog and message box directly, each on its own
 * input. Registry tests write under one test key and delete its parent tree in a finally block, so
 * a failing assertion still cleans up. Range tests build a fresh Excel application object per
 * test. Modal windows are answered by the Dialogs helper, or by reflection where a private method
 * opens them. The two logger tests write real files under the temp folder and remove only what
 * they created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.XL;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace ObroVik.Tests
{
    /// <summary>
    /// The shared library (004) through its own code, as the add-in joins it. Registry values go
    /// under a lower-case key of the tests' own (Mono's file registry keeps key names in lower
    /// case), removed after each test; modal windows are answered by the test.
    /// </summary>
    public class SharedLibraryTests
    {
        /// <summary>
        /// Every registry write here goes under this key; deleting the parent key with
        /// DeleteSubKeyTree(..., false) removes it and does not throw if it was never made.
        /// </summary>
        const string TestKey = @"software\obrovik-tests\shared-library";

        [Fact]
        public void LicenceGate_RefusesTheRunWithTheRefusingLicence()
        {
            // The check reads its counters through this shared instance, so it is pointed at the
            // test key for the run and put back at 336 whatever happens.
            DisplayModeParameters saved = DisplayModeParameters.Instance;
            DisplayModeParameters.Instance = new DisplayModeParameters(TestKey);
            try
            {
                // Dialogs closes the licensing component's message, which would otherwise block
                // the check.
                using (new SplitNamesTests.Dialogs())
                using (var threadInfo = new AdxThreadInfo(ObroVik.AddIns.XLSplitNames.Consts.GetThreadInfoProperties()))
                {
                    bool isShowTrial;
                    // A refusing licence makes Execute return false and still ask for the trial
                    // window through the out flag.
                    Assert.False(new AdxThreadInfoCheck(false).Execute(threadInfo, out isShowTrial));
                    Assert.True(isShowTrial);
                }
            }
            finally
            {
                DisplayModeParameters.Instance = saved;
                Registry.CurrentUser.DeleteSubKeyTree(@"software\obrovik-tests", false);
            }
        }

        [Fact]
        public void BuyNowCounters_FromAnotherDayReadAsZeroAndTheFirstWriteTodayResetsThem()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(TestKey))
                {
                    // The last-shown date is stored as the string of DateTime.ToBinary;
                    // yesterday's date is what makes the stored counts 1, 2 and 3 stale.
                    key.SetValue("lastShownBuyNow", DateTime.Today.AddDays(-1).ToBinary().ToString());
                    key.SetValue("countOnStartBuyNow", 1, RegistryValueKind.DWord);
                    key.SetValue("countOnButtonBuyNow", 2, RegistryValueKind.DWord);
                    key.SetValue("countNotBuyNow", 3, RegistryValueKind.DWord);
                }
                var counters = new DisplayModeParameters(TestKey);
                // Stale counts read as zero: 1, 2 and 3 from yesterday give 0, 0, 0.
                Assert.Equal(new[] { 0, 0, 0 }, new[] { counters.CountOnStartToday, counters.CountOnButtonToday, counters.CountNotShownOnButtonToday });

                // The first write today moves the date to today and rewrites all three values, so
                // the registry holds 0, 0, 4, not 1, 2, 4.
                counters.CountNotShownOnButtonToday = 4;
                Assert.Equal(DateTime.Today, counters.LastShownDate);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(TestKey))
                    Assert.Equal(new object[] { 0, 0, 4 }, new[] { "countOnStartBuyNow", "countOnButtonBuyNow", "countNotBuyNow" }.Select(n => key.GetValue(n)));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"software\obrovik-tests", false);
            }
        }

        [Fact]
        public void RangeTextParser_A1BookAndSheetQualifiedAndInvalidText()
        {
            var app = SplitNamesTests.NewExcel();
            ((Excel.Worksheet)app.Workbooks.Add().ActiveSheet).Name = "My Sheet";
            // The second workbook becomes active, so the first book's sheet is not the active
            // sheet and its text keeps the book and sheet qualifier at 378.
            app.Workbooks.Add();
            var parser = new RangeTextParser(new ActiveSheet(app));

            // $A$1:$C$4 spans rows 1 to 4 and columns A to C: 4 rows, 3 columns, returned as long
            // values.
            Assert.True(parser.SetRange("'[Book1]My Sheet'!$A$1:$C$4", RangeEvent.None));
            Assert.True(parser.Valid);
            Assert.Equal(new object[] { "Book1", "My Sheet", 4L, 3L }, new object[] { parser.WorkbookName, parser.WorksheetName, parser.RowsCount, parser.ColumnsCount });
            Assert.Equal("'[Book1]My Sheet'!$A$1:$C$4", parser.RangeTextForActiveSheet);

            // Sheet1 of the active workbook is the active sheet, so the text for the active sheet
            // drops the qualifier and keeps $B$2:$B$5, which is 4 rows by 1 column.
            Assert.True(parser.SetRange("Sheet1!$B$2:$B$5", RangeEvent.None));
            Assert.Equal(new object[] { "Sheet1", 4L, 1L, "$B$2:$B$5" }, new object[] { parser.WorksheetName, parser.RowsCount, parser.ColumnsCount, parser.RangeTextForActiveSheet });

            // Text with no second cell after the colon leaves the parser invalid with a row count
            // of 0.
            parser.SetRange("B2:", RangeEvent.None);
            Assert.False(parser.Valid);
            Assert.Equal(0L, parser.RowsCount);
        }

        [Fact]
        public void RangeTextParser_R1C1TextUnderTheR1C1ReferenceStyle()
        {
            var app = SplitNamesTests.NewExcel();
            app.Workbooks.Add();
            // With the R1C1 style set on the application, R2C1:R5C2 is read as rows 2 to 5 and
            // columns 1 to 2: one area, 4 rows, 2 columns.
            app.ReferenceStyle = Excel.XlReferenceStyle.xlR1C1;
            var parser = new RangeTextParser("R2C1:R5C2");
            Assert.True(parser.Valid);
            Assert.Equal(new[] { 1L, 4L, 2L }, new[] { parser.AreasCount, parser.RowsCount, parser.ColumnsCount });
        }

        [Fact]
        public void RowBlocks_BlocksOfNRowsWithTheRestLastAndIndexesOutsideTheBoundsRefused()
        {
            var app = SplitNamesTests.NewExcel();
            var sheet = (Excel.Worksheet)app.Workbooks.Add().ActiveSheet;
            // Ten rows split into blocks of four give 4, 4 and 2 rows, so 3 blocks, the short
            // remainder last.
            var blocks = new adxExcelRowBlocks(sheet.Range["B1:C10"], 4);
            Assert.Equal(3, blocks.Count);
            // Enumerable.Range takes a start and a count; passing UpperBound as the count yields
            // 1, 2, 3 here because LowerBound is 1.
            Assert.Equal(new[] { "$B$1:$C$4", "$B$5:$C$8", "$B$9:$C$10" },
                Enumerable.Range(blocks.LowerBound, blocks.UpperBound).Select(i => blocks[i].get_Address()));
            // Indexes are 1-based: 4 is past the upper bound and 0 below the lower one, and both
            // throw with the out-of-bounds error code.
            Assert.Equal(EAdxExcelUtilsException.ERRNO_IndexIsOutOfBounds, Assert.Throws<EAdxExcelUtilsException>(() => blocks[4]).ErrorCode);
            Assert.Throws<EAdxExcelUtilsException>(() => blocks[0]);
        }

        [Fact]
        public void RegSettings_TypedValuesReadBackAndMissingOnesGiveTheDefault()
        {
            // A time with seconds checks that the date value round-trips to the second.
            var when = new DateTime(2024, 3, 7, 13, 45, 10);
            try
            {
                adxRegSettings.RegSetBoolValue(TestKey, "bool", true);
                adxRegSettings.RegSetIntValue(TestKey, "int", -7);
                adxRegSettings.RegSetDecimalValue(TestKey, "decimal", 2.75m);
                adxRegSettings.RegSetDateTimeValue(TestKey, "date", when);
                adxRegSettings.RegSetStringValue(TestKey, "string", "text");
                adxRegSettings.RegSetStringsValue(TestKey, "strings", new[] { "a", "b" });

                Assert.True(adxRegSettings.RegGetBoolValue(TestKey, "bool", false));
                Assert.Equal(-7, adxRegSettings.RegGetIntValue(TestKey, "int", 0));
                Assert.Equal(2.75m, adxRegSettings.RegGetDecimalValue(TestKey, "decimal", 0m));
                Assert.Equal(when, adxRegSettings.RegGetDateTimeValue(TestKey, "date", DateTime.MinValue));
                Assert.Equal("text", adxRegSettings.RegGetStringValue(TestKey, "string", null));
                Assert.Equal(new[] { "a", "b" }, adxRegSettings.RegGetStringsValue(TestKey, "strings", null));

                // Each missing value returns the default it was given.
                Assert.True(adxRegSettings.RegGetBoolValue(TestKey, "missing", true));
                Assert.Equal(5, adxRegSettings.RegGetIntValue(TestKey, "missing", 5));
                Assert.Equal("default", adxRegSettings.RegGetStringValue(TestKey, "missing", "default"));
                // For the string-list reader a null default still comes back as an empty sequence.
                Assert.Empty(adxRegSettings.RegGetStringsValue(TestKey, "missing", null));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"software\obrovik-tests", false);
            }
        }

        [Fact]
        public void Logger_WritesTheExceptionToTheDaysFileUnderTemp()
        {
            // As the add-in builds it: %TEMP%/<LoggerFolderName>/Logs/<product>/MM-dd-yyyy.log.
            string root = Path.Combine(Path.GetTempPath(), ObroVik.AddIns.Templates.Localization.strings.LoggerFolderName);
            // If the logger's root folder already existed, only this product's subfolder is
            // removed afterwards; otherwise the whole root the logger creates is removed.
            string made = Directory.Exists(root) ? Path.Combine(root, "Logs", "obrovik-tests") : root;
            string file = Path.Combine(root, "Logs", "obrovik-tests", DateTime.Now.ToString("MM-dd-yyyy") + ".log");
            // Built before the try block so the finally can dispose it and release the day's file.
            var logger = new Logger("obrovik-tests", "1.2", false, true);
            try
            {
                logger.AddException("Run()", new InvalidOperationException("boom"));
                // ReadWrite sharing lets the test read the file while the logger still holds it
                // open.
                using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    Assert.Contains("Exception in Run(): System.InvalidOperationException: boom", reader.ReadToEnd());
            }
            finally
            {
                logger.Dispose();
                Directory.Delete(made, true);
            }
        }

        [Fact]
        public void Logger_SkipsAnOldFileItCannotDeleteAndStarts()
        {
            // Twelve old files, the oldest made undeletable with chattr +i (root on ext4; where that
            // can't be done, the case can't be shown): pruning to ten skips it and deletes the next.
            string folder = Path.Combine(Path.GetTempPath(), ObroVik.AddIns.Templates.Localization.strings.LoggerFolderName, "Logs", "obrovik-tests-prune");
            Directory.CreateDirectory(folder);
            // Twelve empty files dated 30 to 19 days back; files[0] is the oldest.
            string[] files = Enumerable.Range(0, 12).Select(i => Path.Combine(folder, "old" + i + ".log")).ToArray();
            for (int i = 0; i < files.Length; i++)
            {
                File.WriteAllText(files[i], "");
                File.SetLastWriteTime(files[i], DateTime.Now.AddDays(i - 30));
            }
            Logger logger = null;
            try
            {
                // Where the flag cannot be set, the test returns without asserting anything.
                if (!Chattr("+i", files[0]))
                    return;
                // Starting the logger on a task with a ten-second wait turns a hang while pruning
                // into a failed assertion instead of a blocked run.
                Assert.True(Task.Run(() => logger = new Logger("obrovik-tests-prune", "1.2", false, true)).Wait(10000), "the logger's start hangs");
                // The undeletable oldest file stays, the next one is deleted in its place, and the
                // third is kept.
                Assert.Equal(new[] { true, false, true }, files.Take(3).Select(File.Exists));
            }
            finally
            {
                // The flag must be cleared first, or Directory.Delete fails on the immutable file.
                Chattr("-i", files[0]);
                if (logger != null)
                    logger.Dispose();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Returns true only when chattr exits with code 0. A Win32Exception, raised when the
        /// program cannot be started, gives false. Its error output is redirected so it stays out
        /// of the test output.
        /// </summary>
        static bool Chattr(string flag, string file)
        {
            try
            {
                using (Process chattr = Process.Start(new ProcessStartInfo("chattr", flag + " " + file) { UseShellExecute = false, RedirectStandardError = true }))
                {
                    chattr.WaitForExit();
                    return chattr.ExitCode == 0;
                }
            }
            catch (Win32Exception)
            {
                return false;
            }
        }

        [Fact]
        public void ColorPicker_MoreColoursGivesThePaletteSlotItsOwnColourBack()
        {
            var app = SplitNamesTests.NewExcel();
            Excel.Workbook book = app.Workbooks.Add();
            // A known colour in palette slot 32 shows whether cancelling the edit-colour dialog
            // writes anything back.
            book.Colors[32] = 0x123456;
            using (var picker = new ObroVik.AddIns.AdxControls.ColorPicker { Color = Color.Red })
            {
                // The stand-in's edit-colour dialog is cancelled, as Excel's is by the user.
                typeof(ObroVik.AddIns.AdxControls.ColorPicker).GetMethod("showColorsDialog", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(picker, null);
                Assert.Equal(0x123456, book.Colors[32]);
                Assert.Equal(Color.Red, picker.Color);
            }
        }

        [Fact]
        public void SelectRangeDialog_TheDesignerKeepsHeaderAndFilterOptionsThatDifferFromTheStart()
        {
            // Both options are set to values that differ from a new dialog's, so the designer must
            // serialize each of them.
            using (var dialog = new SelectRangeDialog { ExcludeHeaderRow = false, ExcludeFilteredHeader = true })
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(dialog);
                Assert.True(properties["ExcludeHeaderRow"].ShouldSerializeValue(dialog));
                Assert.True(properties["ExcludeFilteredHeader"].ShouldSerializeValue(dialog));
            }
        }

        [Fact]
        public void Messages_ShowWarningOpensTheMessageBoxAndReturnsTheButtonClicked()
        {
            // Dialogs answers the message box with No; ShowWarning has to return exactly that
            // result.
            using (var dialogs = new SplitNamesTests.Dialogs(DialogResult.No))
            {
                Assert.Equal(DialogResult.No, Messages.ShowWarning(SystemIcons.Warning, "Check the range.", "Split Names", MessageBoxButtons.YesNo));
                string seen = Assert.Single(dialogs.Seen);
                // The recorded window text starts with the caption and a newline, followed by the
                // message.
                Assert.StartsWith("Split Names\n", seen);
                Assert.Contains("Check the range.", seen);
            }
        }

        /// <summary>A range edit box's relation: the active sheet.</summary>
        sealed class ActiveSheet : IExcelWorksheetRelation
        {
            readonly Excel.ApplicationClass app;
            public ActiveSheet(Excel.ApplicationClass app) { this.app = app; }
            /// <summary>
            /// The parser resolves unqualified range text against whatever sheet is active when
            /// this is called.
            /// </summary>
            public Excel._Worksheet GetWorksheet() { return (Excel._Worksheet)app.ActiveSheet; }
        }
    }
}
