using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using ObroVik.AddIns.XL;
using ObroVik.AddIns.XLSplitNames;
using ObroVik.AddIns.XLSplitNames.Forms;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;
using lcKind = ObroVik.AddIns.XLSplitNames.LaunchConditions.lcKind;

namespace ObroVik.Tests
{
    /// <summary>
    /// The Split Names add-in (005). The licensing stand-in refuses, so the split is run behind the
    /// licence check, through the dialog's own processing. Modal windows that open on the way (the
    /// program's messages) are closed and their texts kept. The options live under the add-in's own
    /// key; each test that writes them puts back what was there.
    /// </summary>
    public class SplitNamesTests
    {
        /// <summary>
        /// Saved options tick middle name and suffix; the test ticks prefix, first and last name
        /// instead, asks for a header and puts the result at C6, then checks the sheet, the final
        /// message and the options saved back.
        /// </summary>
        [Fact]
        public void Dialog_SplitsTheSelectedColumnIntoTheTickedParts()
        {
            var app = NewExcel();
            app.Workbooks.Add();
            var sheet = NamesSheet(app);

            using (new SavedOptions())
            using (new Dialogs())
            {
                var saved = new AppOptions();
                saved.NameParts = NamePartValues.MiddleName | NamePartValues.Suffix;
                saved.Save();
                using (var form = new xsnSplitNamesForm())
                {
                    // A2 alone is selected, but the dialog offers the whole used data of column A:
                    // header plus three names.
                    Assert.Equal("$A$1:$A$4", Field<Control>(form, "edSourceRange").Text);
                    // These states come from the options saved just above: only middle name and
                    // suffix are ticked.
                    Assert.Equal(new[] { false, false, true, false, true }, new[] { "cbInsertPrefix", "cbInsertFirstName", "cbInsertMiddleName",
                        "cbInsertLastName", "cbInsertSuffix" }.Select(box => Field<CheckBox>(form, box).Checked));
                    Field<CheckBox>(form, "cbInsertPrefix").Checked = true;
                    Field<CheckBox>(form, "cbInsertFirstName").Checked = true;
                    Field<CheckBox>(form, "cbInsertMiddleName").Checked = false;
                    Field<CheckBox>(form, "cbInsertLastName").Checked = true;
                    Field<CheckBox>(form, "cbInsertSuffix").Checked = false;
                    Field<CheckBox>(form, "cbColumnHasHeader").Checked = true;
                    Field<Control>(form, "edResultRange").Text = "$C$6";

                    // Runs the dialog's processing directly, without showing it modally; the
                    // message windows it opens are closed by the Dialogs above.
                    typeof(xsnSplitNamesForm).GetMethod("ProcessData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);

                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    // Three ticked parts give three columns C to E; the header plus three names
                    // give four rows, 6 to 9.
                    var values = (object[,])sheet.Range["C6:E9"].Value;
                    Assert.Equal(new object[] { "Salutation / Title", "First name", "Last name" }, Row(values, 1));
                    Assert.Equal(new object[] { "Mr.", "John", "Smith" }, Row(values, 2));
                    // "Doe, J. R." is in last-first order; "R." is its middle name, which was
                    // unticked, so it is not written.
                    Assert.Equal(new object[] { null, "J.", "Doe" }, Row(values, 3));
                    Assert.Equal(new object[] { null, "Ludwig", "van Beethoven" }, Row(values, 4));
                    Assert.Equal(true, sheet.Range["C6"].Font.Bold);
                    Assert.Null(sheet.Range["F6"].Value);
                    // Nothing is written above or to the left of the result cell C6.
                    Assert.All(((object[,])sheet.Range["C1:E5"].Value).Cast<object>(), Assert.Null);
                    Assert.Null(sheet.Range["C10"].Value);
                    // The header row is not counted, so the four rows of data give 3 names.
                    Assert.Equal("3 names were processed.", Field<ActionProcess>(form, "ActionProcess").GetFinalMessage());
                    // The run saves the ticked parts back to the options.
                    Assert.Equal(NamePartValues.Prefix | NamePartValues.FirstName | NamePartValues.LastName, new AppOptions().NameParts);
                }
            }
        }

        [Fact]
        public void Dialog_AStoppedRunEndsWithCancel()
        {
            var app = NewExcel();
            app.Workbooks.Add();
            NamesSheet(app);

            using (new SavedOptions())
            using (var dialogs = new Dialogs())
            using (var form = new xsnSplitNamesForm())
            {
                Field<Control>(form, "edResultRange").Text = "$C$6";
                // Interrupting from BeforeStart stops the run before any name is processed.
                Field<ActionProcess>(form, "ActionProcess").BeforeStart += process => process.InterruptSearch();

                typeof(xsnSplitNamesForm).GetMethod("ProcessData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);

                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.Contains("The operation was stopped.", dialogs.Seen.Last());
            }
        }

        [Fact]
        public void NameParser_PrefixesAndSuffixesFromTheLists()
        {
            // Each array is prefix, first, middle, last name and suffix, in the order Split
            // returns them; an absent part is an empty string.
            Assert.Equal(new[] { "Mr.", "John", "Robert", "Smith", "Jr." }, Split("Mr. John Robert Smith Jr."));
            Assert.Equal(new[] { "Dr", "Jane", "", "Doe", "PhD" }, Split("Dr Jane Doe PhD"));
            Assert.Equal(new[] { "Lt. Col.", "Anna", "", "Berg", "" }, Split("Lt. Col. Anna Berg"));
            // The comma before the suffix does not switch the parser to last-first order.
            Assert.Equal(new[] { "", "John", "", "Smith", "Jr." }, Split("John Smith, Jr."));
            Assert.Equal(new[] { "", "Mary", "", "Jones", "M.B.A." }, Split("Mary Jones M.B.A."));
        }

        [Fact]
        public void NameParser_LastFirstOrder()
        {
            Assert.Equal(new[] { "", "J.", "R.", "Smith", "" }, Split("Smith, J. R."));
            Assert.Equal(new[] { "", "John", "", "Smith", "" }, Split("Smith, John"));
            // In last-first order every word after the comma goes to the first name unless the
            // given names are initials, as "Smith, J. R." splits into first and middle name.
            Assert.Equal(new[] { "", "J. Robert", "", "Smith", "" }, Split("Smith, J. Robert"));
        }

        [Fact]
        public void NameParser_LastNamePrefixesAndTheirExceptions()
        {
            Assert.Equal(new[] { "", "Ludwig", "", "van Beethoven", "" }, Split("Ludwig van Beethoven"));
            Assert.Equal(new[] { "", "John", "", "les Paul", "" }, Split("John les Paul"));
            // "Les" in this spelling is listed as an exception: a given name, not a particle.
            Assert.Equal(new[] { "", "John", "Les", "Paul", "" }, Split("John Les Paul"));
        }

        [Fact]
        public void NameParser_SingleWordAndBlankInput()
        {
            Assert.Equal(new[] { "", "Madonna", "", "", "" }, Split("Madonna"));
            Assert.Equal(new[] { "", "", "", "", "" }, Split("   "));
            // Empty input makes Parse return false; blank input above still yields five empty
            // parts.
            Assert.False(Parser().Parse(""));
        }

        [Fact]
        public void LaunchConditions_TrialOverWithTheRefusingLicence()
        {
            NewExcel();
            using (var dialogs = new Dialogs())
            {
                Assert.Equal(LaunchConditions.CheckResult.Failed,
                    LaunchConditions.Check(SystemIcons.Warning, "Split Names", lcKind.TimeOff));
                Assert.Contains(dialogs.Seen, t => t.Contains(AddIns.Templates.Localization.messages.TrialExpired));
            }
        }

        [Fact]
        public void LaunchConditions_NoWorkbookAndSelectionNotOnAWorksheet()
        {
            var app = NewExcel();
            using (var dialogs = new Dialogs())
            {
                Assert.Equal(LaunchConditions.CheckResult.Failed, LaunchConditions.Check(SystemIcons.Warning, "Split Names",
                    lcKind.HasSession, lcKind.IsBookActive, lcKind.IsSheetActive));
                app.Workbooks.Add();
                Assert.Equal(LaunchConditions.CheckResult.Passed, LaunchConditions.Check(SystemIcons.Warning, "Split Names",
                    lcKind.HasSession, lcKind.IsBookActive, lcKind.IsSheetActive));
                // A selection that is no range (a chart or a shape) reaches the check as null.
                Assert.Equal(LaunchConditions.CheckResult.Failed, LaunchConditions.Check(SystemIcons.Warning, "Split Names",
                    lcKind.IsOnWorksheet, (Excel.Range)null));
                Assert.Equal(LaunchConditions.CheckResult.Passed, LaunchConditions.Check(SystemIcons.Warning, "Split Names",
                    lcKind.IsOnWorksheet, (Excel.Range)app.Selection));
                // Only the two failed checks show a message; the passing checks show none.
                Assert.Equal(2, dialogs.Seen.Count);
            }
        }

        [Fact]
        public void Options_AreSavedAndReadBack()
        {
            using (new SavedOptions())
            {
                var options = new AppOptions();
                options.NameParts = NamePartValues.Prefix | NamePartValues.MiddleName | NamePartValues.Suffix;
                options.Save();
                var read = new AppOptions();
                Assert.Equal(options.NameParts, read.NameParts);
                // NamePartsCount is the number of flags set: three here.
                Assert.Equal(3, read.NamePartsCount);
            }
        }

        /// <summary>
        /// A fresh Excel stand-in for the add-in's Excel utilities, which otherwise keep the first
        /// application they were given for the whole process.
        /// </summary>
        internal static Excel.ApplicationClass NewExcel()
        {
            var app = new Excel.ApplicationClass();
            // The static field must be cleared before Initialize, or the earlier application would
            // be kept.
            typeof(adxExcelUtils).GetField("_Application", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            adxExcelUtils.Initialize(app);
            return app;
        }

        /// <summary>The active sheet with a header and three names in column A, the first name selected.</summary>
        internal static Excel.Worksheet NamesSheet(Excel.ApplicationClass app)
        {
            var sheet = (Excel.Worksheet)app.ActiveSheet;
            string[] names = { "Full name", "Mr. John Robert Smith Jr.", "Doe, J. R.", "Ludwig van Beethoven" };
            for (int i = 0; i < names.Length; i++)
                sheet.Cells[i + 1, 1].Value = names[i];
            // Selecting A2 leaves the active cell inside the data, which the dialog widens to the
            // used range of the column.
            sheet.Cells[2, 1].Select();
            return sheet;
        }

        /// <summary>The parser loaded with the options' word lists, as the split loads it.</summary>
        static NameParser Parser()
        {
            var options = new AppOptions();
            var parser = new NameParser();
            parser.Prefixes.AddRange(options.Prefixes);
            parser.Prefixes.Sort(StringComparer.InvariantCultureIgnoreCase);
            parser.Suffixes.AddRange(options.Suffixes);
            parser.Suffixes.Sort(StringComparer.InvariantCultureIgnoreCase);
            parser.LastNamePrefixes.AddRange(options.LastNamePrefixes);
            parser.LastNamePrefixes.Sort(StringComparer.InvariantCultureIgnoreCase);
            parser.LastNamePrefixesExceptions.AddRange(options.LastNamePrefixesExceptions);
            // Only the exceptions are ordered case-sensitively, matching the test where "Les" is
            // an exception but "les" is a last-name particle.
            parser.LastNamePrefixesExceptions.Sort(StringComparer.InvariantCulture);
            return parser;
        }

        /// <summary>Prefix, first, middle, last name and suffix of a full name.</summary>
        static string[] Split(string fullName)
        {
            NameParser parser = Parser();
            parser.Parse(fullName);
            // NameParts is indexed by the flag of each part, so the result keeps the fixed order
            // prefix, first, middle, last, suffix.
            return new[] { NamePartValues.Prefix, NamePartValues.FirstName, NamePartValues.MiddleName, NamePartValues.LastName, NamePartValues.Suffix }
                .Select(p => parser.NameParts[p]).ToArray();
        }

        /// <summary>
        /// The arrays from Range.Value are 1-based, so columns run from 1 to the length of the
        /// second dimension and row is 1-based too.
        /// </summary>
        static object[] Row(object[,] values, int row)
        {
            return Enumerable.Range(1, values.GetLength(1)).Select(c => values[row, c]).ToArray();
        }

        /// <summary>
        /// Reads a private instance field declared on the owner's own type; a field of a base type
        /// is not found this way.
        /// </summary>
        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Answers every modal window that opens while it lives: keeps its caption and texts, then
        /// clicks its button with the given result, or closes it when it has none.
        /// </summary>
        internal sealed class Dialogs : IDisposable
        {
            /// <summary>
            /// The caption and all control texts of each answered window, one entry per window, in
            /// the same order as Forms.
            /// </summary>
            public readonly List<string> Seen = new List<string>();
            /// <summary>The class names of the windows, in the order they opened.</summary>
            public readonly List<string> Forms = new List<string>();
            /// <summary>
            /// A Windows Forms timer ticks on the UI thread, also while a modal window runs its own
            /// message loop, so it can answer windows that block the test's call.
            /// </summary>
            readonly Timer timer = new Timer { Interval = 50 };

            public Dialogs(DialogResult answer = DialogResult.None)
            {
                timer.Tick += (s, e) =>
                {
                    // The list is copied first because closing a form changes
                    // Application.OpenForms while it is being walked.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        Seen.Add(Texts(form));
                        Forms.Add(form.GetType().Name);
                        // With the default None no button is looked for and the window is simply
                        // closed; a button must be visible and carry the asked result to be
                        // clicked.
                        Button button = All(form).OfType<Button>().FirstOrDefault(b => b.Visible && answer != DialogResult.None && b.DialogResult == answer);
                        if (button != null) button.PerformClick(); else form.Close();
                    }
                };
                timer.Start();
            }

            /// <summary>The texts of a window and its controls (Mono's message box draws its text itself).</summary>
            static string Texts(Control control)
            {
                FieldInfo drawn = control.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                // Walks the controls recursively, one text per line, so asserts can search for a
                // message anywhere in the window.
                return control.Text + "\n" + (drawn != null ? drawn.GetValue(control) + "\n" : "")
                    + string.Join("\n", control.Controls.Cast<Control>().Select(Texts));
            }

            static IEnumerable<Control> All(Control control)
            {
                // Depth-first list of every descendant, so a button inside a panel is found too.
                return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
            }

            public void Dispose()
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Keeps the add-in's options as they are: on dispose puts the values back, or removes the
        /// keys the test made.
        /// </summary>
        internal sealed class SavedOptions : IDisposable
        {
            readonly string createdKey;
            readonly Dictionary<string, object> values = new Dictionary<string, object>();

            public SavedOptions()
            {
                string[] parts = AddinManager.OptionsKey.Split('\\');
                // Tests each prefix of the key path from the second part on; the first prefix that
                // does not exist is the key the test will create. For a path of three parts where
                // only the first two exist, createdKey is the full path.
                for (int i = 2; i <= parts.Length && createdKey == null; i++)
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(string.Join("\\", parts, 0, i)))
                        if (key == null) createdKey = string.Join("\\", parts, 0, i);
                // Values are only kept when the whole key already exists; otherwise the created
                // tree is removed on dispose.
                if (createdKey == null)
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AddinManager.OptionsKey))
                        foreach (string name in key.GetValueNames())
                            values[name] = key.GetValue(name);
            }

            public void Dispose()
            {
                if (createdKey != null)
                {
                    // Removes everything under the first missing key; false means no error when
                    // the test never created it.
                    Registry.CurrentUser.DeleteSubKeyTree(createdKey, false);
                    return;
                }
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AddinManager.OptionsKey, true))
                {
                    // Values the test added are removed first, then every kept value is written
                    // back, undoing both changes and additions.
                    foreach (string name in key.GetValueNames().Where(n => !values.ContainsKey(n)))
                        key.DeleteValue(name);
                    foreach (var value in values)
                        key.SetValue(value.Key, value.Value);
                }
            }
        }
    }
}
