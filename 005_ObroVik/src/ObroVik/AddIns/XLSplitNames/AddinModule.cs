/*
 * Serves as Excel's COM-registered add-in entry point. The constructor builds the ribbon tab and
 * the Excel event components, applies localized captions, and then creates AddinManager. The
 * module serves that manager as IMainModule by handing out itself and the event source. Before
 * each ribbon is created, it passes its tab to the manager to fill. After startup completes, it
 * sets a flag so the first workbook activation runs the marketing check once.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using AddinExpress.MSO;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Templates;
using ObroVik.AddIns.XL;

namespace ObroVik.AddIns.XLSplitNames {
  [Guid("14465ACF-A981-42D8-B02F-471DAFFEEADD")]
  [ProgId("XLSplitNamesNET.AddinModule")]

  public class AddinModule : ADXAddinModule, IMainModule {
    /// <summary>
    /// Created after InitializeComponent, because the manager's constructor reads excelEvents
    /// through GetEvents.
    /// </summary>
    private AddinManager manager;

    /// <summary>
    /// Set when startup completes and cleared on the first WorkbookActivate, so the marketing check
    /// runs once per session.
    /// </summary>
    private bool isBuyNowShouldBeShown = false;

    private AddinExpress.MSO.ADXRibbonTab adxRibbonTab1;
    private AddinExpress.MSO.ADXExcelAppEvents excelEvents;
    private System.ComponentModel.IContainer components;

    public AddinModule() {
      System.Windows.Forms.Application.EnableVisualStyles();
      InitializeComponent();

      this.applyLanguage();
      this.manager = new AddinManager(this);

      // False registers the add-in for the current user only.
      RegisterForAllUsers = false;
    }

    private void applyLanguage() {
      AddinName = ObroVik.AddIns.XLSplitNames.Localization.ui.AddinName;
      this.adxRibbonTab1.Caption = ObroVik.AddIns.XLSplitNames.Localization.ui.adxIxnenexRibbonTabCaption;
    }

    #region ObroVik automatic code
    // Required by ObroVik - do not modify
    // the methods within this region

    public override IContainer GetContainer() {
      // Creates the container on demand if it is requested before InitializeComponent has set it.
      if (components == null)
        components = new Container();
      return components;
    }

    [ComRegisterFunction()]
    public static void AddinRegister(Type t) {
      ADXAddinModule.ADXRegister(t);
    }

    [ComUnregisterFunction()]
    public static void AddinUnregister(Type t) {
      ADXAddinModule.ADXUnregister(t);
    }

    public override void UninstallControls() {
      base.UninstallControls();
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.adxRibbonTab1 = new AddinExpress.MSO.ADXRibbonTab(this.components);
      this.excelEvents = new AddinExpress.MSO.ADXExcelAppEvents(this.components);
      this.adxRibbonTab1.Caption = "Ixnenex Data";
      this.adxRibbonTab1.Id = "TabIxnenex";
      this.adxRibbonTab1.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
      this.adxRibbonTab1.Shared = true;
      this.excelEvents.WorkbookActivate += new AddinExpress.MSO.ADXHostActiveObject_EventHandler(this.excelEvents_WorkbookActivate);
      this.AddinName = "Ixnenex Split Names for Microsoft Excel";
      this.Namespace = "http://schemas.add-in-express.com/excel/customui";
      this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
      this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);
      this.OnRibbonBeforeCreate += new AddinExpress.MSO.ADXRibbonBeforeCreate_EventHandler(this.AddinModule_OnRibbonBeforeCreate);
    }
    #endregion

    public static AddinModule CurrentInstance {
      get {
        return ADXAddinModule.CurrentInstance as AddinModule;
      }
    }

    public Microsoft.Office.Interop.Excel._Application ExcelApp {
      get {
        return (this.HostApplication as Microsoft.Office.Interop.Excel._Application);
      }
    }

    #region Helpers
    private void AddinModule_AddinStartupComplete(object sender, EventArgs e) {
      bool userControl = ExcelApp.UserControl;
      this.isBuyNowShouldBeShown = true;
    }
    #endregion
  
    public AddinExpress.MSO.ADXExcelAppEvents GetEvents() {
      return this.excelEvents;
    }
    public AddinExpress.MSO.ADXAddinModule Instance {
      get {
        return this;
      }
    }
    /// <summary>
    /// Skips the call while manager is still null.
    /// </summary>
    private void CreateRibbon() {
      if ( manager != null )
        manager.GetRibbonTab(adxRibbonTab1);
    }

    private void AddinModule_OnRibbonBeforeCreate(object sender, string ribbonId) {
      CreateRibbon();
    }
    /// <summary>
    /// The flag is cleared before the check runs, so a later activation does not repeat it even if
    /// the check throws.
    /// </summary>
    private void excelEvents_WorkbookActivate(object sender, object hostObj) {
      if ( this.isBuyNowShouldBeShown ) {
        this.isBuyNowShouldBeShown = false;
        AdxThreadInfoCheck checkMarketing = new AdxThreadInfoCheck(true);
        checkMarketing.Execute(Consts.GetThreadInfoProperties(), AdxThreadInfoCheck.DialogueMode.Default, DisplayModeParameters.Instance);
      }
    }
  }
}
