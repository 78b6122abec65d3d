using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ObroVik.AddIns.Templates;
using ObroVik.AddIns.XLSplitNames;
using ObroVik.AddIns.XLSplitNames.Forms;
using AddinExpress.MSO;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;
using messages = ObroVik.AddIns.Templates.Localization.messages;
using Dialogs = ObroVik.Tests.SplitNamesTests.Dialogs;
using SavedOptions = ObroVik.Tests.SplitNamesTests.SavedOptions;

namespace ObroVik.Tests
{
    /// <summary>
    /// The add-in's jobs from its start: the module is created and connected to the Excel stand-in
    /// through the host's entry points, as the example host does. Every licence read meets the
    /// licensing component's failed certificate check (its message is closed like any other modal
    /// window) and gives: not activated, not registered, no trial days. The dialog is opened behind
    /// the licence check, as the split test opens it. The add-in's options (first-start flag and
    /// buy-now counters live there too) are put back after each test.
    /// </summary>
    public class AddinJobsTests
    {
        [Fact]
        public void RibbonButton_OnlyWhileAWorksheetOfAnOpenWorkbookIsActive()
        {
            using (new SavedOptions())
            using (new Dialogs())
            using (var session = new Session(firstStart: false))
            {
                Assert.False(session.Button.Enabled);
                Excel.Workbook book = session.App.Workbooks.Add();
                Assert.True(session.Button.Enabled);
                book.Charts.Add();
                Assert.False(session.Button.Enabled);
                ((Excel.Worksheet)book.Worksheets[1]).Activate();
                Assert.True(session.Button.Enabled);
                book.Close();
                Assert.False(session.Button.Enabled);
            }
        }

        [Fact]
        public void FirstStart_TheExpiredTrialWindowsOncePerUser()
        {
            using (new SavedOptions())
            using (var dialogs = new Dialogs())
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AddinManager.OptionsKey))
                    key.DeleteValue("chFirstStart", false);
                using (new Session(firstStart: true)) { }
                // The expired trial is shown as the buy-now window and the about window; as they
                // were shown, the first-start about window and help page are not shown again.
                Assert.Equal(new[] { "obdelixMessageBoxForm", "FormBuyNow", "aboutForm" }, dialogs.Forms.Where(f => f != "BuyNowOverlayForm"));
                Assert.Contains(AddIns.Templates.Localization.ui.TrialExpiredMessage, dialogs.Seen.Last());
                Assert.False(new adxRegistry().chFirstStart);
                int shown = dialogs.Forms.Count;
                using (new Session(firstStart: false)) { }
                Assert.Equal(shown, dialogs.Forms.Count);
            }
        }

        [Fact]
        public void WorkbookActivation_LicenceCheckOncePerSessionShowsNoOfferOnTheLastDay()
        {
            using (new SavedOptions())
            using (var dialogs = new Dialogs())
            using (var session = new Session(firstStart: false))
            {
                var offer = typeof(FormBuyNow).GetField("loadedParams", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                offer.SetValue(null, null);
                session.App.Workbooks.Add();
                // Only the licensing component's message: with 0 trial days the start-of-Excel
                // schedule shows no offer, it only loads it (here without the network: the buy page).
                Assert.Equal(new[] { "obdelixMessageBoxForm" }, dialogs.Forms);
                Assert.Contains(messages.ThreadError1, dialogs.Seen.Single());
                var loaded = (BuyNowParameters)offer.GetValue(null);
                Assert.False(loaded.IsWeb);
                Assert.Equal(Consts.GetThreadInfoProperties().ProductBuyPage, loaded.Url);
                offer.SetValue(null, null);
                session.App.Workbooks.Add();
                Assert.Single(dialogs.Forms);
                Assert.Null(offer.GetValue(null));
            }
        }

        [Fact]
        public void DialogBar_AboutShowsTheExpiredTrialAndActivationIsRefused()
        {
            using (new SavedOptions())
            using (var dialogs = new Dialogs())
            using (var form = NewDialog())
            {
                form.Show();
                var template = SplitNamesTests.Field<DialogTemplate>(form, "dialogTemplate");
                var strip = SplitNamesTests.Field<pnlCommandBar>(template, "commandBar").Controls.OfType<ToolStrip>().Single();
                foreach (ToolStripItem item in strip.Items.Cast<ToolStripItem>().Where(i => i.Available))
                {
                    var bounds = strip.RectangleToScreen(item.Bounds);
                    for (Control c = strip; c != null; c = c.Parent)
                        Assert.True(c.RectangleToScreen(c.ClientRectangle).Contains(bounds), item.Text + " cut off by " + c.Name);
                    foreach (Control button in new Control[] { template.ButtonOK, template.ButtonCancel })
                        Assert.False(button.RectangleToScreen(button.ClientRectangle).IntersectsWith(bounds), item.Text + " under " + button.Text);
                }
                ClickBar(form, bar => bar.btnAbout);
                Assert.Equal("aboutForm", dialogs.Forms.Last());
                Assert.Contains(AddIns.Templates.Localization.ui.UnregistredUserName, dialogs.Seen.Last());
                Assert.Contains(AddIns.Templates.Localization.ui.TrialExpiredMessage, dialogs.Seen.Last());
                int shown = dialogs.Forms.Count;
                ClickBar(form, bar => bar.btnReg);
                Assert.All(dialogs.Forms.Skip(shown), f => Assert.Equal("obdelixMessageBoxForm", f));
                Assert.All(dialogs.Seen.Skip(shown), t => Assert.Contains(messages.ThreadError1, t));
                Assert.Equal(DevExpress.XtraBars.BarItemVisibility.Always, SplitNamesTests.Field<DialogTemplate>(form, "dialogTemplate").ShowActivateButton);
            }
        }

        [Fact]
        public void RangeButton_PutsThePickedRangeInTheFieldAndACancelKeepsIt()
        {
            using (new SavedOptions())
            using (var form = NewDialog())
            {
                Control source = SplitNamesTests.Field<Control>(form, "edSourceRange");
                Button pick = source.Controls.OfType<Button>().Single();
                form.Show();
                using (var prompt = new Prompt("A3:A4"))
                {
                    pick.PerformClick();
                    Assert.Equal("$A$1:$A$4", prompt.Asked);
                }
                Assert.Equal("$A$3:$A$4", source.Text);
                using (var prompt = new Prompt(null))
                {
                    pick.PerformClick();
                    Assert.Equal("$A$3:$A$4", prompt.Asked);
                }
                Assert.Equal("$A$3:$A$4", source.Text);
            }
        }

        [Fact]
        public void SelectRange_TakesTheUsedDataOfOneAreaOfMoreThanOneCell()
        {
            using (new SavedOptions())
            using (var dialogs = new Dialogs())
            using (var session = new Session(firstStart: false))
            using (var form = NewDialog(session.App))
            {
                Control source = SplitNamesTests.Field<Control>(form, "edSourceRange");
                xsnSplitNamesForm.activeForm = form;
                try
                {
                    AddinManager.Getinstance().SelectRange("A2:C3", false);
                    Assert.Equal("$A$2:$A$3", source.Text);
                    AddinManager.Getinstance().SelectRange("A1:A2,C1:C2", false);
                    Assert.Contains(messages.MoreAreasSelected, dialogs.Seen.Last());
                    AddinManager.Getinstance().SelectRange("C1", false);
                    Assert.Contains(messages.WarningSingleCell, dialogs.Seen.Last());
                    Assert.Equal("$A$2:$A$3", source.Text);
                }
                finally
                {
                    xsnSplitNamesForm.activeForm = null;
                }
            }
        }

        [Fact]
        public void HandlerException_IsWrittenToTheLogFileUnderTheTempFolder()
        {
            using (new SavedOptions())
            using (new Dialogs())
            using (var session = new Session(firstStart: false))
            using (var form = NewDialog(session.App))
            {
                xsnSplitNamesForm.activeForm = form;
                try
                {
                    AddinManager.Getinstance().SelectRange("not a range", false);
                }
                finally
                {
                    xsnSplitNamesForm.activeForm = null;
                }
                string folder = SplitNamesTests.Field<string>(AddinManager.Logger, "folderPath");
                Assert.Equal(Path.Combine(Path.GetTempPath(), "Ixnenex", "Logs", "Split Names for Microsoft Excel"), folder);
                string file = Path.Combine(folder, DateTime.Now.ToString("MM-dd-yyyy") + ".log");
                using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    Assert.Contains("Exception in SelectRange(): ObroVik.AddIns.XL.EAdxExcelUtilsException", reader.ReadToEnd());
            }
        }

        /// <summary>
        /// The dialog on a workbook with four names in A1:A4 and A2 selected (on a fresh Excel
        /// stand-in unless one is given); the licence message its constructor meets is closed.
        /// </summary>
        static xsnSplitNamesForm NewDialog(Excel.ApplicationClass app = null)
        {
            app = app ?? SplitNamesTests.NewExcel();
            if (app.ActiveWorkbook == null)
                using (new Dialogs())
                    app.Workbooks.Add();
            SplitNamesTests.NamesSheet(app);
            using (new Dialogs())
                return new xsnSplitNamesForm();
        }

        /// <summary>Clicks an item of the dialog's command bar as the user does.</summary>
        static void ClickBar(xsnSplitNamesForm form, Func<pnlCommandBar, DevExpress.XtraBars.BarItem> item)
        {
            var bar = SplitNamesTests.Field<pnlCommandBar>(SplitNamesTests.Field<DialogTemplate>(form, "dialogTemplate"), "commandBar");
            string caption = item(bar).Caption;
            bar.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).First(i => i.Text == caption).PerformClick();
        }

        /// <summary>
        /// The add-in module made and connected to a fresh Excel stand-in as the host does (start-up
        /// without a workbook), its first-start flag set beforehand; disposing shuts it down and
        /// puts back the thread's culture, which the add-in sets to Excel's.
        /// </summary>
        sealed class Session : IDisposable
        {
            public readonly Excel.ApplicationClass App = SplitNamesTests.NewExcel();
            public readonly AddinModule Module;
            readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

            public Session(bool firstStart)
            {
                if (!firstStart)
                    new adxRegistry().chFirstStart = false;
                Module = new AddinModule();
                Module.HostConnect(App, IntPtr.Zero);
            }

            public ADXRibbonButton Button
            {
                get { return Module.RibbonTabs.SelectMany(t => t.Controls).SelectMany(g => g.Controls).OfType<ADXRibbonButton>().Single(); }
            }

            public void Dispose()
            {
                Module.HostDisconnect();
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Answers the next prompt of the Excel stand-in's InputBox: types the address and presses
        /// OK, or with null presses Cancel. Asked is the address the prompt offered.
        /// </summary>
        sealed class Prompt : IDisposable
        {
            public string Asked;
            readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };

            public Prompt(string answer)
            {
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Controls.OfType<TextBox>().Any());
                    if (form == null)
                        return;
                    timer.Stop();
                    TextBox box = form.Controls.OfType<TextBox>().Single();
                    Asked = box.Text;
                    if (answer == null)
                        ((Button)form.CancelButton).PerformClick();
                    else
                    {
                        box.Text = answer;
                        ((Button)form.AcceptButton).PerformClick();
                    }
                };
                timer.Start();
            }

            public void Dispose()
            {
                timer.Dispose();
            }
        }
    }
}
