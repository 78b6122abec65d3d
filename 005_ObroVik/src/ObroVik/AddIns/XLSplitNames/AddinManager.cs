/*
 * Adds a name-splitting command to Excel. The constructor only registers this object with the
 * shared button-enabling manager and attaches handlers to the add-in module's lifecycle events;
 * the Excel work happens later in those handlers. Ribbon callbacks from the module build the
 * buttons, and every button starts runWizard. runWizard passes a chain of launch checks, opens the
 * split-names form, and then clears the shared action process and frees Excel memory. ShowInputBox
 * saves the current selection's address before showing Excel's input box, and SelectRange uses
 * that saved address when cancel is set, so the form's range pick can fall back to the earlier
 * selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Office.Interop.Excel;

using AddinExpress.MSO;

using ObroVik.AddIns.Common;
using ObroVik.AddIns.Common.Marketing;
using ObroVik.AddIns.Common.XL;
using ObroVik.AddIns.Templates;
using ObroVik.AddIns.XL;
using ObroVik.AddIns.XLSplitNames.Localization;

namespace ObroVik.AddIns.XLSplitNames {

  /// <summary>
  /// IEnableButtons lets EnableButtonsManager turn this module's ribbon buttons on or off through
  /// enableButtons.
  /// </summary>
  internal class AddinManager : IModule, IEnableButtons {
    /// <summary>
    /// Cached host application, filled on first use in runWizard, ShowInputBox or SelectRange and
    /// reused afterward. It stays null if the host is not an Excel _Application, because the 'as'
    /// cast yields null.
    /// </summary>
    private _Application xlApp = null;

    private ADXAddinModule module;
    private ADXExcelAppEvents events;

    /// <summary>
    /// Constant false, so every branch guarded by !IsCollection below runs: Excel utility setup,
    /// culture setup, static form disposal and the startup checks.
    /// </summary>
    internal static bool IsCollection {
      get {
        return false;
      }
    }

    private static AddinManager instance = null;
    private static Logger logger = null;

    /// <summary>
    /// Created on first access from the localized product name and this assembly's version; later
    /// calls return that same instance.
    /// </summary>
    public static Logger Logger {
      get {
        if (logger == null)
          logger = new Logger(Localization.strings.ProductName,
            System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), IsCollection, true);
        return logger;
      }
    }

    /// <summary>
    /// Returns the manager stored by the most recent constructor call, or null if none has been
    /// built yet.
    /// </summary>
    internal static AddinManager Getinstance() {
      return instance;
    }

    /// <summary>
    /// Registry key for this product's options, built from the localized product name and an empty
    /// second part; the constructor builds the same key for the display-mode parameters.
    /// </summary>
    public static string OptionsKey {
      get {
        return adxRegSettings.GetOptionsRegistryKey(Localization.strings.ProductName, string.Empty);
      }
    }

    internal ADXAddinModule Module {
      get {
        return this.module;
      }
    }

    /// <summary>
    /// Local address of the selection that ShowInputBox found; SelectRange reselects it when cancel
    /// is true. It stays empty until ShowInputBox sees a Range selection.
    /// </summary>
    private string xlStartAddress = string.Empty;

    /// <summary>
    /// The button manager is initialized with mainModule before this object is added to it. Only
    /// handlers are attached here; Excel itself is touched later, in AddinInitialize and
    /// AddinStartupComplete.
    /// </summary>
    internal AddinManager(IMainModule mainModule) : base() {
      DisplayModeParameters.Instance = new DisplayModeParameters(adxRegSettings.GetOptionsRegistryKey(Localization.strings.ProductName, string.Empty));
      EnableButtonsManager.InitializeManager(mainModule);
      EnableButtonsManager.Add(this);

      instance = this;
      this.events = mainModule.GetEvents();
      this.module = mainModule.Instance;
      this.module.AddinInitialize += onModule_AddinInitialize;
      this.module.AddinFinalize += onModule_AddinFinilize;
      this.module.AddinStartupComplete += onModule_AddinStartupComplete;
    }
    private void onExcel_WorkbookOpen(object sender, object hostObj) {
    }
    /// <summary>
    /// WorkbookOpen is subscribed only when Excel is under user control rather than started through
    /// automation. adxExcelUtils is initialized with the host, and the thread culture is set to
    /// Excel's culture, before any UI appears.
    /// </summary>
    private void onModule_AddinInitialize(object sender, EventArgs e) {
      _Application app = this.module.HostApplication as _Application;
      if ((app != null) && app.UserControl) {
        this.events.WorkbookOpen += onExcel_WorkbookOpen;
      }

      if ( !IsCollection ) {
        // for UI changing
        adxExcelUtils.Initialize(this.module.HostApplication as _Application);
        System.Threading.Thread.CurrentThread.CurrentCulture = ObroVik.AddIns.XL.adxExcelUtils.Application.excelCulture;
      }
    }
    /// <summary>
    /// Releases the static forms kept by the forms manager when the add-in unloads.
    /// </summary>
    private void onModule_AddinFinilize(object sender, EventArgs e) {
      if ( !IsCollection ) {
        AdxHelper.FormsManager.DisposeStatic();
      }
    }
    /// <summary>
    /// Under user control, an unknown Excel version produces a warning and an early return, so the
    /// first-start About and help windows are not shown in that case.
    /// </summary>
    private void onModule_AddinStartupComplete(object sender, EventArgs e) {
      _Application app = this.module.HostApplication as _Application;
      if ( (app != null) && app.UserControl && !IsCollection ) {
        if ( adxExcelUtils.Application.appVersion == ExcelVersion.UNKNOWN ) {
          string addinVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
          Messages.ShowWarning(AddinImages.split_names_all_16_64,
            String.Format(Templates.Localization.messages.NotSupportVersionFormat, strings.ProductName, addinVersion), strings.ProductNameShort);
          return;
        }
        // The first start of this user: the flag is cleared before the windows open, so they are
        // shown once.
        adxRegistry settings = new adxRegistry();
        if ( settings.chFirstStart ) {
          settings.chFirstStart = false;
          ShowHelpAbout();
        }
      }
    }
    /// <summary>
    /// Both buttons are toggled together by enableButtons and stay null until a ribbon callback
    /// creates them.
    /// </summary>
    private ADXRibbonButton ribbonButton1;
    private ADXRibbonButton ribbonButton2;
    private ADXRibbonGroup ribbonGroup;
    /// <summary>
    /// ribbonCreated guards the group button built in GetRibbonGroup; ribbonCreated1 and
    /// ribbonCreated2 guard the two box buttons built in GetRibbonBox.
    /// </summary>
    private bool ribbonCreated;
    private bool ribbonCreated1;
    private bool ribbonCreated2;
    /// <summary>
    /// Every created button shares this handler, so every button starts the same wizard.
    /// </summary>
    private void onRibbonButton_Click(object sender, IRibbonControl control, bool pressed) {
      runWizard();
    }

    void IEnableButtons.EnableButtons(bool enable) {
      enableButtons(enable);
    }

    /// <summary>
    /// The null checks cover buttons whose ribbon callback has not happened.
    /// </summary>
    private void enableButtons(bool enabled) {
      if (ribbonButton1 != null)
        ribbonButton1.Enabled = enabled;
      if (ribbonButton2 != null)
        ribbonButton2.Enabled = enabled;
    }

    /// <summary>
    /// Any Failed result from LaunchConditions ends the run before the form opens. The checks are
    /// the time limit, user control, a supported Excel version, an open session with an active book
    /// and sheet, and finally a selection on a worksheet.
    /// </summary>
    private void runWizard() {
      if ( LaunchConditions.CheckResult.Failed ==
        LaunchConditions.Check(XLSplitNames.AddinImages.split_names_all_16_64, strings.ProductNameShort,
        LaunchConditions.lcKind.TimeOff) )
        return;
      if ( !LaunchConditions.IsUserControlWhenRibbonClick(strings.ProductNameShort) )
        return;
      if ( xlApp == null ) {
        xlApp = this.module.HostApplication as _Application;
      }
      if ( adxExcelUtils.Application.appVersion == ExcelVersion.UNKNOWN ) {
        string addinVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        Messages.ShowWarning(AddinImages.split_names_all_16_64,
          String.Format(Templates.Localization.messages.NotSupportVersionFormat, strings.ProductName, addinVersion), strings.ProductNameShort);
        return;
      }
      if ( LaunchConditions.CheckResult.Failed ==
        LaunchConditions.Check(XLSplitNames.AddinImages.split_names_all_16_64, strings.ProductNameShort,
        LaunchConditions.lcKind.HasSession,
        LaunchConditions.lcKind.IsBookActive,
        LaunchConditions.lcKind.IsSheetActive) )
        return;

      // The selection may not be a Range, in which case the cast gives null and the worksheet
      // check is skipped. The finally block releases the COM reference even on the early return.
      Range range = null;
      try {
        range = xlApp.Selection as Range;
        if ( range != null
          && LaunchConditions.CheckResult.Failed ==
          LaunchConditions.Check(XLSplitNames.AddinImages.split_names_all_16_64, strings.ProductNameShort,
          LaunchConditions.lcKind.IsOnWorksheet, range) )
          return;
      } finally {
        if ( range != null ) {
          adxUtils.ReleaseComObject(range); range = null;
        }
      }

      // The finally block disposes and clears ActionProcess.instance and frees Excel memory
      // whether the form returns normally or throws, so the next click starts without a leftover
      // process.
      try {
        ObroVik.AddIns.XLSplitNames.Forms.xsnSplitNamesForm.Execute();
      } finally {
        if ( ActionProcess.instance != null )
          ActionProcess.instance.Dispose();
        ActionProcess.instance = null;
        ObroVik.AddIns.XL.adxExcelUtils.ReleaseMemory();
      }
    }
    #region Watch selection range
    /// <summary>
    /// True when the range fails the single-selection or single-area check; SelectRange applies it
    /// to the resolved range and then to its used-data range.
    /// </summary>
    internal static bool RangeIsNotValid(Range range) {
      return (LaunchConditions.CheckResult.Failed ==
      	LaunchConditions.Check(XLSplitNames.AddinImages.split_names_all_16_64, strings.ProductNameShort,
      	LaunchConditions.lcKind.SingleSelect, LaunchConditions.lcKind.NoMultiAreas, range));
    }

    /// <summary>
    /// Saves the current selection's local address, then opens Excel's InputBox with every optional
    /// argument passed as Type.Missing. The result is only released, never returned. Exceptions are
    /// logged under "ShowInputBox(0)" and swallowed.
    /// </summary>
    internal void ShowInputBox() {
      if ( xlApp == null ) {
        xlApp = this.module.HostApplication as _Application;
      }

      Range rng = null;
      object obj = null;
      try {
        rng = xlApp.Selection as Range;
        if ( rng != null )
          this.xlStartAddress = adxRangeUtils.GetLocalAddress(rng); // save to be able to select its old selection

        obj = xlApp.InputBox("Select range",
          Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

      } catch ( System.Exception ex ) {
        AddinManager.Logger.AddException("ShowInputBox(0)", ex);
        return;
      } finally {
        if ( rng != null ) { adxUtils.ReleaseComObject(rng); rng = null; }
        // The input box can return a plain value or a COM object, so only a COM object goes
        // through ReleaseComObject.
        if ( obj != null && obj.GetType().IsCOMObject )
          adxUtils.ReleaseComObject(obj); obj = null;
      }
    }

    /// <summary>
    /// Does nothing when no split-names form is active. With cancel set, address is ignored: the
    /// saved start address is resolved and also written back into the form's range text. Otherwise,
    /// address is resolved as a local address.
    /// </summary>
    internal void SelectRange(string address, bool cancel) {
      Range rng = null;
      Range range = null;
      try {
        if ( ObroVik.AddIns.XLSplitNames.Forms.xsnSplitNamesForm.activeForm == null )
          return;

        if ( xlApp == null ) {
          xlApp = this.module.HostApplication as _Application;
        }
        if ( cancel ) {
          rng = adxRangeUtils.RangeByAddressLocal(this.xlStartAddress); // get original selection
          ObroVik.AddIns.XLSplitNames.Forms.xsnSplitNamesForm.activeForm.SetRangeText(this.xlStartAddress);
        }
        else {
          rng = adxRangeUtils.RangeByAddressLocal(address);
        }
        // Validation happens twice: first on the resolved range, then on the range
        // GetUsedDataRange derives from it. A failure at either step returns without selecting
        // anything.
        if ( rng != null ) {
          if ( RangeIsNotValid(rng) )
            return;
          range = adxRangeUtils.GetUsedDataRange(rng);
          if ( RangeIsNotValid(range) )
            return;
          // extend to the first column
          ObroVik.AddIns.XLSplitNames.Forms.xsnSplitNamesForm.activeForm.ExpandAndSelectColumn(range);
          // activeForm is read again before Activate instead of assuming it is still set after
          // ExpandAndSelectColumn.
          if ( ObroVik.AddIns.XLSplitNames.Forms.xsnSplitNamesForm.activeForm != null ) {
            ObroVik.AddIns.XLSplitNames.Forms.xsnSplitNamesForm.activeForm.Activate();
          }
        }
      } catch ( System.Exception ex ) {
        AddinManager.Logger.AddException("SelectRange()", ex);
        return;
      } finally {
        if ( rng != null ) {
          adxUtils.ReleaseComObject(rng); rng = null;
        }
        if ( range != null ) {
          adxUtils.ReleaseComObject(range); range = null;
        }
      }
    }
    #endregion
    /// <summary>
    /// Runs only in the default start mode. AdxThreadInfoCheck reports whether its check was
    /// already done, and only if not are the About form and the help page for the host's Office
    /// version shown. The thread-info object is disposed by the using block.
    /// </summary>
    private void ShowHelpAbout() {
      if ( (module.StartMode == ADXStartMode.adxAddinStartDefault) ) {
        using ( AdxThreadInfo ti = new AdxThreadInfo(Consts.GetThreadInfoProperties()) ) {
          bool isDoneAlready;
          new AdxThreadInfoCheck(false).Execute(ti, out isDoneAlready);
          if ( !isDoneAlready ) {
            ti.ShowAboutForm(true);
            adxHtmlHelp.ShowHelpWithHostVersion(XLSplitNames.Localization.strings.ProductHelpLink, ObroVik.AddIns.XL.adxExcelUtils.Application.HelpUrlOfficeVersion);
          }
        }
      }
    }

    /// <summary>
    /// Static pass-through to MarketingUtils with the shared thread-info properties.
    /// </summary>
    public static void ShowMarketingNoticeIfNeeded() {
      MarketingUtils.ShowMarketingNoticeIfNeeded(Consts.GetThreadInfoProperties());
    }

    /// <summary>
    /// Adds a shared Excel-workbook group with a fixed Id to the tab and shortens the tab caption
    /// when DPIUtils reports short tab names for the module's window. It then hands the group to
    /// GetRibbonGroup, whose Id check this group meets.
    /// </summary>
    public void GetRibbonTab(ADXRibbonTab tab) {
      ribbonGroup = new ADXRibbonGroup(tab.Container);
      tab.Controls.Add(ribbonGroup);
      ribbonGroup.Shared = true;
      ribbonGroup.ImageTransparentColor = Color.Transparent;
      ribbonGroup.Ribbons = ADXRibbons.msrExcelWorkbook;
      ribbonGroup.Caption = ui.SneRibbonGroupCaption;
      ribbonGroup.Id = "TabIxnenex_GroupSplit";
      if ( DPIUtils.IsShortRibbonTabNames(module.NativeWindowHandle) ) {
        tab.Caption = ui.adxIxnenexRibbonTabCaption144;
      }
      ribbonGroup.Glyph = AddinImages.transform_group;
      GetRibbonGroup(ribbonGroup);
    }

    public void GetRibbonGroup(ADXRibbonGroup group) {
      // Builds the large button once, and only for the group named "TabIxnenex_GroupSplit"; other
      // groups are ignored.
      if ( !ribbonCreated && group != null && group.Id == "TabIxnenex_GroupSplit" ) {
        ribbonButton1 = new ADXRibbonButton(module.GetContainer());
        group.Controls.Add(ribbonButton1);
        ribbonButton1.Caption = ui.SneRibbonButtonCaption;
        ribbonButton1.Id = "TabIxnenex_GroupSplit_SplitNames";
        ribbonButton1.Size = ADXRibbonXControlSize.Large;
        ribbonButton1.ScreenTip = ui.SneRibbonButtonScreenTip;
        ribbonButton1.SuperTip = ui.SneRibbonButtonSuperTip;
        ribbonButton1.ImageTransparentColor = Color.Transparent;
        ribbonButton1.Ribbons = ADXRibbons.msrExcelWorkbook;
        ribbonButton1.OnClick += onRibbonButton_Click;
        ribbonButton1.Glyph = AddinImages.split_names_all_16_64;
        ribbonCreated = true;
      }
    }

    /// <summary>
    /// Each known box Id gets its own button with its own control Id and no Large size; null boxes
    /// and unknown Ids are ignored. The method returns at once when both box buttons exist.
    /// </summary>
    public void GetRibbonBox(ADXRibbonBox box) {
      if ( ribbonCreated1 && ribbonCreated2 )
        return;
      if ( box == null )
        return;
      switch ( box.Id ) {
        case "TabIxnenexData_GroupText_Box2":
          ribbonButton1 = new ADXRibbonButton(module.GetContainer());
          box.Controls.Add(ribbonButton1);
          ribbonButton1.Caption = ui.SneRibbonButtonCaption;
          ribbonButton1.Id = "TabIxnenexData_GroupText_SplitNames";
          ribbonButton1.ScreenTip = ui.SneRibbonButtonScreenTip;
          ribbonButton1.SuperTip = ui.SneRibbonButtonSuperTip;
          ribbonButton1.ImageTransparentColor = Color.Transparent;
          ribbonButton1.Ribbons = ADXRibbons.msrExcelWorkbook;
          ribbonButton1.OnClick += onRibbonButton_Click;
          ribbonButton1.Glyph = AddinImages.split_names_all_16_64;
          ribbonCreated1 = true;
          break;
        case "TabIxnenexTools_GroupTransform_Box3":
          ribbonButton2 = new ADXRibbonButton(module.GetContainer());
          box.Controls.Add(ribbonButton2);
          ribbonButton2.Caption = ui.SneRibbonButtonCaption;
          ribbonButton2.Id = "TabIxnenexTools_GroupTransform_SplitNames";
          ribbonButton2.ScreenTip = ui.SneRibbonButtonScreenTip;
          ribbonButton2.SuperTip = ui.SneRibbonButtonSuperTip;
          ribbonButton2.ImageTransparentColor = Color.Transparent;
          ribbonButton2.Ribbons = ADXRibbons.msrExcelWorkbook;
          ribbonButton2.OnClick += onRibbonButton_Click;
          ribbonButton2.Glyph = AddinImages.split_names_all_16_64;
          ribbonCreated2 = true;
          break;
      }
    }

    // G2 builds no command bars (Excel 2007 and later show the ribbon), so these add nothing.
    public void GetCommandBar(ADXCommandBar bar) {
    }

    public void GetCommandBarQuickTools(ADXCommandBar bar) {
    }

    public void GetCommandBarPopup(ADXCommandBarPopup popup) {
    }

    #region We don't need Undo
    /// <summary>
    /// Accepts any operationId and does nothing.
    /// </summary>
    public void Undo(string operationId) {
    }
    #endregion
  }
}
