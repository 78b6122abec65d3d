/*
 * Connects the add-in to Excel through a toolbar button, a menu button under a popup and a ribbon
 * button, each of which opens the split-names form. Excel's sheet and window events keep the
 * buttons' enabled state in step. On initialization it sets up the shared Excel helpers, applies a
 * skin matching Office's color scheme and switches the thread culture to Excel's, restoring the
 * old culture on finalize. After startup, and only when a user controls Excel, it shows
 * first-start help guarded by a registry flag and reads whether shortcuts are handled.
 */
using AddinExpress.MSO;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;


using System.Globalization;
using System.Threading;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;


using ObroVik.Addins.Common;
using ObroVik.Addins.Common.XL;
using XLSplitNames.Forms;

namespace XLSplitNames
{	
	[ProgId("XLSplitNamesNET.AddinModule")]
    [Guid("14465ACF-A981-42D8-B02F-471DAFFEEADD")]
	public class AddinModule : ADXAddinModule
	{
        private ADXCommandBar cmdIxnenexBar;
        private ADXCommandBar cmdIxnenexMenu;
        private ADXRibbonTab adxIxnenexRibbonTab;
        private ADXRibbonGroup SneRibbonGroup;
        private ADXCommandBarButton SneBarButton;
        private ADXCommandBarPopup cmdIxnenexPopupMenu;
        private ADXCommandBarButton SneMenuButton;
        private ADXRibbonButton SneRibbonButton;
        private ImageList imageListCommandbarButtons16x16;
        private ImageList imageListRibbonButtons32x32;
        private ADXExcelAppEvents adxExcelEvents;
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Stays null until AddinInitialize fills it. EnableButtons loops over it inside a try with
        /// an empty catch, so a call before then changes only the ribbon button.
        /// </summary>
        private ADXCommandBarButton[] commandbarButtons = null;
        /// <summary>
        /// Culture in effect before AddinInitialize switched to Excel's; AddinFinalize restores it
        /// only if it was captured.
        /// </summary>
        private CultureInfo oldThreadCulture;

        public AddinModule()
        {
            // The custom skin assembly is registered before InitializeComponent, which assigns the
            // "Ixnenex_Blue1" skin name to the default look and feel.
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.IxnenexSP).Assembly);
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XLSplitNames.AddinModule));
            this.cmdIxnenexBar = new AddinExpress.MSO.ADXCommandBar(this.components);
            this.SneBarButton = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.imageListCommandbarButtons16x16 = new System.Windows.Forms.ImageList(this.components);
            this.cmdIxnenexMenu = new AddinExpress.MSO.ADXCommandBar(this.components);
            this.cmdIxnenexPopupMenu = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.SneMenuButton = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxIxnenexRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.SneRibbonGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.SneRibbonButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.imageListRibbonButtons32x32 = new System.Windows.Forms.ImageList(this.components);
            this.adxExcelEvents = new AddinExpress.MSO.ADXExcelAppEvents(this.components);
            this.defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            // 
            // cmdIxnenexBar
            // 
            this.cmdIxnenexBar.CommandBarName = "IxneNex.com";
            this.cmdIxnenexBar.CommandBarTag = "451a9517-25ad-4a34-951c-573b939e202f";
            this.cmdIxnenexBar.Controls.Add(this.SneBarButton);
            this.cmdIxnenexBar.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.cmdIxnenexBar.UpdateCounter = 11;
            // 
            // SneBarButton
            // 
            this.SneBarButton.BeginGroup = true;
            this.SneBarButton.Caption = "Split Names";
            this.SneBarButton.ControlTag = "IXNENEX.ADDINS.SNE.MENU.SPLIT_NAMES-BUTTON";
            this.SneBarButton.Image = 0;
            this.SneBarButton.ImageList = this.imageListCommandbarButtons16x16;
            this.SneBarButton.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.SneBarButton.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonAutomatic;
            this.SneBarButton.TooltipText = "Split Names for Excel";
            this.SneBarButton.UpdateCounter = 33;
            this.SneBarButton.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.SneMenuButton_Click);
            // 
            // imageListCommandbarButtons16x16
            // 
            this.imageListCommandbarButtons16x16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCommandbarButtons16x16.ImageStream")));
            this.imageListCommandbarButtons16x16.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCommandbarButtons16x16.Images.SetKeyName(0, "split_names_icon_16-5-new.bmp");
            // 
            // cmdIxnenexMenu
            // 
            this.cmdIxnenexMenu.CommandBarName = "Worksheet Menu Bar";
            this.cmdIxnenexMenu.CommandBarTag = "22efd57b-e332-437a-a505-5172f7b4f972";
            this.cmdIxnenexMenu.Controls.Add(this.cmdIxnenexPopupMenu);
            this.cmdIxnenexMenu.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.cmdIxnenexMenu.UpdateCounter = 11;
            // 
            // cmdIxnenexPopupMenu
            // 
            this.cmdIxnenexPopupMenu.AfterID = 30010;
            this.cmdIxnenexPopupMenu.Caption = "IxneNex.com";
            this.cmdIxnenexPopupMenu.Controls.Add(this.SneMenuButton);
            this.cmdIxnenexPopupMenu.ControlTag = "IXNENEX.ADDINS.TOOLBAR";
            this.cmdIxnenexPopupMenu.UpdateCounter = 4;
            // 
            // SneMenuButton
            // 
            this.SneMenuButton.Caption = "Split Names for Excel";
            this.SneMenuButton.ControlTag = "G=25/OG=10";
            this.SneMenuButton.Image = 0;
            this.SneMenuButton.ImageList = this.imageListCommandbarButtons16x16;
            this.SneMenuButton.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.SneMenuButton.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonAutomatic;
            this.SneMenuButton.UpdateCounter = 13;
            this.SneMenuButton.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.SneMenuButton_Click);
            // 
            // adxIxnenexRibbonTab
            // 
            this.adxIxnenexRibbonTab.Caption = "IxneNex.com";
            this.adxIxnenexRibbonTab.Controls.Add(this.SneRibbonGroup);
            this.adxIxnenexRibbonTab.Id = "IXNENEX.TAB";
            this.adxIxnenexRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.adxIxnenexRibbonTab.Shared = true;
            // 
            // SneRibbonGroup
            // 
            this.SneRibbonGroup.Caption = "Data Management";
            this.SneRibbonGroup.Controls.Add(this.SneRibbonButton);
            this.SneRibbonGroup.Id = "IXNENEX.TAB.GROUPS.DATAMANAGEMENT";
            this.SneRibbonGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.SneRibbonGroup.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.SneRibbonGroup.Shared = true;
            // 
            // SneRibbonButton
            // 
            this.SneRibbonButton.Caption = "Split Names";
            this.SneRibbonButton.Id = "IXNENEX.ADDINS.SNE.RIBBON.SPLIT_NAMES-BUTTON";
            this.SneRibbonButton.Image = 0;
            this.SneRibbonButton.ImageList = this.imageListRibbonButtons32x32;
            this.SneRibbonButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.SneRibbonButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.SneRibbonButton.ScreenTip = "Split Names for Excel";
            this.SneRibbonButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.SneRibbonButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.SneRibbonButton_OnClick);
            // 
            // imageListRibbonButtons32x32
            // 
            this.imageListRibbonButtons32x32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListRibbonButtons32x32.ImageStream")));
            this.imageListRibbonButtons32x32.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListRibbonButtons32x32.Images.SetKeyName(0, "split_names_icon_32-5.ico");
            // 
            // adxExcelEvents
            // 
            this.adxExcelEvents.SheetDeactivate += new AddinExpress.MSO.ADXHostActiveObject_EventHandler(this.adxExcelEvents_SheetDeactivate);
            this.adxExcelEvents.WindowActivate += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.adxExcelEvents_WindowActivate);
            this.adxExcelEvents.WindowResize += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.adxExcelEvents_WindowResize);
            this.adxExcelEvents.SheetActivate += new AddinExpress.MSO.ADXHostActiveObject_EventHandler(this.adxExcelEvents_SheetActivate);
            this.adxExcelEvents.WindowDeactivate += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.adxExcelEvents_WindowDeactivate);
            // 
            // defaultLookAndFeel
            // 
            this.defaultLookAndFeel.LookAndFeel.SkinName = "Ixnenex_Blue1";
            // 
            // AddinModule
            // 
            this.AddinName = "Split Names for Microsoft Excel";
            this.LoadBehavior = AddinExpress.MSO.ADXLoadBehavior.lbConnectFirstTime;
            this.Namespace = "http://schemas.add-in-express.com/excel/customui";
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.AddinFinalize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinFinalize);
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);
            this.OnError += new AddinExpress.MSO.ADXError_EventHandler(this.AddinModule_OnError);
            this.OfficeColorSchemeChanged += new AddinExpress.MSO.OfficeColorSchemeChanged_EventHandler(this.AddinModule_OfficeColorSchemeChanged);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);
        }

        /// <summary>
        /// Returns the component container, creating an empty one if InitializeComponent has not
        /// yet done so.
        /// </summary>
        public override System.ComponentModel.IContainer GetContainer()
        {
            if (this.components == null)
                this.components = new System.ComponentModel.Container();
            return this.components;
        }

        [ComRegisterFunctionAttribute]
        public static void AddinRegister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
        }

        [ComUnregisterFunctionAttribute]
        public static void AddinUnregister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
        }

        public override void UninstallControls()
        {
            base.UninstallControls();
        }

        /// <summary>
        /// Hides the base CurrentInstance to return it typed as this module, or null when the
        /// current instance is of another type.
        /// </summary>
        public static new AddinModule CurrentInstance
        {
            get
            {
                return AddinExpress.MSO.ADXAddinModule.CurrentInstance as AddinModule;
            }
        }

        /// <summary>
        /// The "as" cast gives null when the host is not an Excel application.
        /// </summary>
        public Excel._Application ExcelApp
        {
            get
            {
                return (this.HostApplication as Excel._Application);
            }
        }

        private void RunWizard()
        {
            xsnSplitNamesForm.Execute(this);
        }

        private void EnableButtons(bool AEnabled)
        {
            // The ribbon button is set outside the try, so it still changes if the command bar
            // loop fails.
            this.SneRibbonButton.Enabled = AEnabled;
            try
            {
                for (int i = 0; i < this.commandbarButtons.Length; i++)
                {
                    if (this.commandbarButtons[i] != null)
                        this.commandbarButtons[i].Enabled = AEnabled;
                }
            }
            catch
            {
            }
        }

        private void AddinModule_AddinInitialize(object sender, EventArgs e)
        {
            adxExcelUtils.Initialize(this.ExcelApp);
            ChangeSkinStyle(this.OfficeColorScheme);
            // The old culture must be captured before the switch so that AddinFinalize can restore
            // it.
            oldThreadCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = adxExcelUtils.Application.excelCulture;
            // Filled only here, after InitializeComponent has created both buttons.
            this.commandbarButtons = new ADXCommandBarButton[] { this.SneMenuButton, this.SneBarButton };
        }

        private void AddinModule_AddinFinalize(object sender, EventArgs e)
        {
            EnableButtons(true);
            if (oldThreadCulture != null)
                Thread.CurrentThread.CurrentCulture = oldThreadCulture;
        }

        private void AddinModule_AddinStartupComplete(object sender, EventArgs e)
        {
            // When UserControl is false, the button state, help page and shortcut setting are all
            // skipped.
            if (!this.ExcelApp.UserControl)
                return;
            // Buttons start enabled only when at least one workbook is open.
            EnableButtons(this.ExcelApp.Workbooks.Count >= 1);
            ShowHelpAbout();
            SwitchShortCutsStatus(this);
        }

        private void ShowHelpAbout()
        {
            RegistryKey regKey = null;
            try
            {
                // CreateSubKey opens the key or creates it; if that throws, regKey stays null and
                // nothing is shown.
                regKey = Registry.CurrentUser.CreateSubKey("Software\\ObroVik\\Excel Add-ins Collection");
            }
            catch
            {
                regKey = null;
            }
            if (regKey != null)
            {
                if ((regKey.GetValue("Started") == null) || (Convert.ToInt32(regKey.GetValue("Started")) == 0))
                {
                    // The flag is written before anything is shown, so the help page opens once
                    // per user unless "Started" is reset to 0 or removed.
                    regKey.SetValue("Started", 1, RegistryValueKind.DWord);
                    using (AdxThreadInfo threadInfo = new AdxThreadInfo())
                    {
                        // The about form is shown only when more than five trial days are
                        // reported.
                        if (threadInfo.TrialDays > 5)
                            threadInfo.ShowAboutForm(true);
                    }
                    adxHtmlHelp.ShowHelp(Consts.ProductCollectionHelpFilePath, "/first-start.html");
                }
            }
        }

        private static void SwitchShortCutsStatus(ADXAddinModule AAddinModule)
        {
            bool enableShortCuts = true;
            // EnableShortCuts is read from the Controls subkey under the add-in's own key. It
            // defaults to true when the key or the value is absent, and the key is opened
            // read-only and closed in the finally.
            string keyPath = AAddinModule.RegistryKey + "\\Controls";
            RegistryKey rootKey = Registry.CurrentUser;
            RegistryKey controlsKey = null;
            try
            {
                controlsKey = rootKey.OpenSubKey(keyPath, false);
                if (controlsKey != null)
                    enableShortCuts = Convert.ToBoolean(controlsKey.GetValue("EnableShortCuts", enableShortCuts));
            }
            finally
            {
                if (controlsKey != null)
                    controlsKey.Close();
            }
            AAddinModule.HandleShortcuts = enableShortCuts;
        }

        private void AddinModule_OnError(ADXErrorEventArgs e)
        {
            // Only inner exceptions of type EAdxExcelAddinWarning are shown as a message box and
            // marked handled; all other errors are left to the default handling.
            if (e.ADXError.InnerException is EAdxExcelAddinWarning)
            {
                MessageBoxHtml.Show(e.ADXError.InnerException.Message, "Split Names", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                e.Handled = true;
            }
        }

        private void adxExcelEvents_SheetActivate(object sender, object hostObj)
        {
            // Buttons are enabled only while the newly activated sheet passes IsWorksheet.
            EnableButtons(adxWorksheetUtils.IsWorksheet(hostObj));
        }

        private void adxExcelEvents_SheetDeactivate(object sender, object hostObj)
        {
            object activeSheet = null;
            try
            {
                // hostObj is the sheet being left, so the state comes from the application's
                // current ActiveSheet instead.
                activeSheet = this.ExcelApp.ActiveSheet;
                EnableButtons(adxWorksheetUtils.IsWorksheet(activeSheet));
            }
            finally
            {
                adxUtils.ReleaseComObject(activeSheet);
            }
        }

        private void adxExcelEvents_WindowActivate(object sender, object hostObj, object window)
        {
            object activeSheet = null;
            try
            {
                // WindowState is read by late binding with Excel's culture. The buttons are
                // disabled when the window is minimized or its active sheet fails IsWorksheet.
                Excel.XlWindowState windowState = (Excel.XlWindowState)window.GetType().InvokeMember("WindowState", BindingFlags.GetProperty, null, window, null, adxExcelUtils.Application.excelCulture);
                activeSheet = (window as Excel.Window).ActiveSheet;
                EnableButtons((windowState != Excel.XlWindowState.xlMinimized) && adxWorksheetUtils.IsWorksheet(activeSheet));
            }
            finally
            {
                adxUtils.ReleaseComObject(activeSheet);
            }
        }

        private void adxExcelEvents_WindowDeactivate(object sender, object hostObj, object window)
        {
            Excel.Workbooks workbooks = null;
            try
            {
                workbooks = this.ExcelApp.Workbooks;
                // A count of one or zero disables the buttons; with more workbooks they are left
                // as they are.
                if (workbooks.Count <= 1)
                    EnableButtons(false);
            }
            finally
            {
                adxUtils.ReleaseComObject(workbooks);
            }
        }

        private void adxExcelEvents_WindowResize(object sender, object hostObj, object window)
        {
            object activeSheet = null;
            try
            {
                // The same check as WindowActivate runs on resize, so minimizing disables the
                // buttons and restoring enables them again.
                Excel.XlWindowState windowState = (Excel.XlWindowState)window.GetType().InvokeMember("WindowState", BindingFlags.GetProperty, null, window, null, adxExcelUtils.Application.excelCulture);
                activeSheet = (window as Excel.Window).ActiveSheet;
                EnableButtons((windowState != Excel.XlWindowState.xlMinimized) && adxWorksheetUtils.IsWorksheet(activeSheet));
            }
            finally
            {
                adxUtils.ReleaseComObject(activeSheet);
            }
        }

        /// <summary>
        /// Handles both the toolbar and the menu button, since both Click events are wired to it.
        /// </summary>
        private void SneMenuButton_Click(object sender)
        {
            RunWizard();
        }

        private void SneRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            RunWizard();
        }

        private void AddinModule_OfficeColorSchemeChanged(object sender, OfficeColorScheme theme)
        {
            ChangeSkinStyle(theme);
        }

        private void ChangeSkinStyle(OfficeColorScheme theme)
        {
            // adxSkinUtils maps the Office scheme to a skin name. This runs at initialize and
            // again on every color scheme change.
            DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(adxSkinUtils.GetSkinName(theme));
        }
	}
}
