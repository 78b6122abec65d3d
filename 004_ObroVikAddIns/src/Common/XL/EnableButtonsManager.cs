/*
 * Turns the buttons of registered IEnableButtons items on or off as Excel's workbooks, windows and
 * sheets change. A single instance, built by InitializeManager from an IMainModule, hooks the
 * add-in module's lifetime events and the Excel application events. Each handler works out a flag,
 * usually whether the active sheet is a worksheet, and passes it to EnableButtons. EnableButtons
 * records the flag statically and forwards it to every item. Add and Remove do nothing before
 * InitializeManager. FinalizeManager, also run when the add-in finalizes, clears the items,
 * unhooks the handlers and drops the instance.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using ObroVik.AddIns.XL;


namespace ObroVik.AddIns.Common.XL {
    
    /// <summary>
    /// The class for the Enable Buttons manager.
    /// </summary>
    [ComVisible(false)]
    public class EnableButtonsManager : IDisposable {
        /// <summary>
        /// Add-in module whose lifetime events are hooked; it stays null when the constructor gets
        /// no IMainModule, and then no module events are subscribed.
        /// </summary>
        private ADXAddinModule module = null;

        #region Fields
        /// <summary>
        /// Last flag passed to EnableButtons, shared by all instances and read through Enable; it
        /// starts true, so buttons count as enabled before any event arrives.
        /// </summary>
        private static bool _enable = true;
        /// <summary>
        /// The single live manager; it is set by the constructor and cleared only by
        /// FinalizeManager.
        /// </summary>
        private static EnableButtonsManager _instance = null;
        #endregion

        /// <summary>
        /// Excel event source taken from the main module; when it is null, no Excel handlers are
        /// attached.
        /// </summary>
        private ADXExcelAppEvents events = null;
        /// <summary>
        /// Registered receivers in notify order; Add keeps each item in the list at most once.
        /// </summary>
        private List<IEnableButtons> items = new List<IEnableButtons>();

        #region Constructor
        /// <summary>
        /// Private so that instances come only through InitializeManager; the instance stores
        /// itself in _instance before any event is hooked.
        /// </summary>
        private EnableButtonsManager(IMainModule mainModule) {
            _instance = this;

            if (mainModule != null) {
                events = mainModule.GetEvents();
                module = mainModule.Instance;
            }

            if (this.module != null) {
                this.module.AddinInitialize += new ADXEvents_EventHandler(this.module_AddinInitialize);
                this.module.AddinFinalize += new ADXEvents_EventHandler(this.module_AddinFinalize);
                this.module.AddinStartupComplete += new ADXEvents_EventHandler(this.module_AddinStartupComplete);
            }
            if (this.events != null) {
                this.events.WindowActivate += new ADXHostWindow_EventHandler(this.ExcelEvents_WindowActivate);
                this.events.WindowDeactivate += new ADXHostWindow_EventHandler(this.ExcelEvents_WindowDeactivate);
                this.events.SheetActivate += new ADXHostActiveObject_EventHandler(this.ExcelEvents_SheetActivate);
                this.events.SheetDeactivate += new ADXHostActiveObject_EventHandler(this.ExcelEvents_SheetDeactivate);
                // New workbooks are routed to the same handler as opened ones, so both enable the
                // buttons.
                this.events.NewWorkbook += new ADXHostActiveObject_EventHandler(this.ExcelEvents_WorkbookOpen);
                this.events.WorkbookOpen += new ADXHostActiveObject_EventHandler(this.ExcelEvents_WorkbookOpen);
                this.events.WorkbookActivate += new ADXHostActiveObject_EventHandler(this.ExcelEvents_WorkbookActivate);
                this.events.WindowResize += new ADXHostWindow_EventHandler(this.ExcelEvents_WindowResize);
            }
        }
        #endregion

        #region Window Resize
        /// <summary>
        /// On resize, the window's active sheet decides the state: a worksheet enables the buttons
        /// and any other sheet disables them.
        /// </summary>
        private void ExcelEvents_WindowResize(object sender, object hostObj, object window) {
            try {
                Debug.WriteLine("@@@ ExcelEvents_WindowResize");
                // Nothing changes when the window or host object is missing, when the Excel
                // application is unavailable, or when its UserControl is false.
                if (window == null || hostObj == null || adxExcelUtils.Application == null || adxExcelUtils.Application.excelApp == null || !adxExcelUtils.Application.excelApp.UserControl)
                    return;
                object oSheet = null;
                try {
                    oSheet = (window as Microsoft.Office.Interop.Excel.Window).ActiveSheet;
                    if (oSheet != null) {
                        bool enable = adxWorksheetUtils.IsWorksheet(oSheet);
                        EnableButtons(enable);
                    }
                }
                finally {
                    // The active sheet is a COM object fetched here, so it is released even when
                    // IsWorksheet or EnableButtons throws.
                    if (oSheet != null) {
                        adxUtils.ReleaseComObject(oSheet);
                        oSheet = null;
                    }
                }
            }
            catch (Exception ex) {
                // Exceptions are only traced, so this event handler does not throw back into the
                // host.
                Trace.WriteLine(ex.Message);
            }
        }
        #endregion

        #region Workbook Activate
        /// <summary>
        /// Activating a workbook enables the buttons without checking what kind of sheet is active.
        /// </summary>
        private void ExcelEvents_WorkbookActivate(object sender, object hostObj) {
            try {
                if (adxExcelUtils.Application == null || adxExcelUtils.Application.excelApp == null || !adxExcelUtils.Application.excelApp.UserControl)
                    return;
                EnableButtons(true);
            }
            catch (Exception ex) {
                Trace.WriteLine(ex.Message);
            }
         }

        #endregion

        #region Dispose
        /// <summary>
        /// The method to call, when the instance is to be disposed.
        /// </summary>
        public void Dispose() {
            // Handlers are removed with fresh delegates, and removal matches on target and method,
            // so this undoes each subscription the constructor made. Clearing items and _instance
            // is left to FinalizeManager.
            if (this.module != null) {
                this.module.AddinInitialize -= new ADXEvents_EventHandler(this.module_AddinInitialize);
                this.module.AddinFinalize -= new ADXEvents_EventHandler(this.module_AddinFinalize);
                this.module.AddinStartupComplete -= new ADXEvents_EventHandler(this.module_AddinStartupComplete);
            }
            if (this.events != null) {
                this.events.WindowActivate -= new ADXHostWindow_EventHandler(this.ExcelEvents_WindowActivate);
                this.events.WindowDeactivate -= new ADXHostWindow_EventHandler(this.ExcelEvents_WindowDeactivate);
                this.events.SheetActivate -= new ADXHostActiveObject_EventHandler(this.ExcelEvents_SheetActivate);
                this.events.SheetDeactivate -= new ADXHostActiveObject_EventHandler(this.ExcelEvents_SheetDeactivate);
                this.events.NewWorkbook -= new ADXHostActiveObject_EventHandler(this.ExcelEvents_WorkbookOpen);
                this.events.WorkbookOpen -= new ADXHostActiveObject_EventHandler(this.ExcelEvents_WorkbookOpen);
                this.events.WorkbookActivate -= new ADXHostActiveObject_EventHandler(this.ExcelEvents_WorkbookActivate);
                this.events.WindowResize -= new ADXHostWindow_EventHandler(this.ExcelEvents_WindowResize);
            }
        }
        #endregion

        /// <summary>
        /// The flag is stored before any item is notified, so Enable shows the new state even if an
        /// item fails. Each item's exception is traced and the loop moves on to the next item.
        /// </summary>
        private void EnableButtons(bool enable) {
            EnableButtonsManager._enable = enable;
            foreach (IEnableButtons item in this.items) {
                try {
                    item.EnableButtons(enable);
                }
                catch (Exception ex) {
                    Trace.WriteLine("@@@ EnableButtons.Error: " + ex.Message);
                }
            }
        }

        private void module_AddinInitialize(object sender, EventArgs e) {
        }

        /// <summary>
        /// At startup the buttons are enabled only when a workbook is open. With 0 workbooks, Count
        /// &gt;= 1 is false and they are disabled.
        /// </summary>
        private void module_AddinStartupComplete(object sender, EventArgs e) {
            if (adxExcelUtils.Application == null)
                return;
            if (adxExcelUtils.Application == null || adxExcelUtils.Application.excelApp == null || !adxExcelUtils.Application.excelApp.UserControl)
                return;
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            try {
                wbs = adxExcelUtils.Application.excelApp.Workbooks;
                bool enable = wbs.Count >= 1;
                EnableButtons(enable);
            }
            finally {
                // Workbooks is a COM collection obtained here, so it is released whether or not
                // EnableButtons throws.
                if (wbs != null) {
                    adxUtils.ReleaseComObject(wbs);
                    wbs = null;
                }
            }
        }

        /// <summary>
        /// Buttons are switched back on while the items are still registered. FinalizeManager then
        /// clears the items and unhooks this instance, so reversing the order would leave the items
        /// without this last notification.
        /// </summary>
        private void module_AddinFinalize(object sender, EventArgs e) {
            EnableButtons(true);
            FinalizeManager();
        }

        private void ExcelEvents_WindowActivate(object sender, object hostObj, object window) {
            try {
                if (window == null || hostObj == null || adxExcelUtils.Application == null || adxExcelUtils.Application.excelApp == null || !adxExcelUtils.Application.excelApp.UserControl)
                    return;
                object oSheet = null;
                try {
                    oSheet = (window as Microsoft.Office.Interop.Excel.Window).ActiveSheet;
                    bool enable = adxWorksheetUtils.IsWorksheet(oSheet);
                    EnableButtons(enable);
                }
                finally {
                    if (oSheet != null)
                    {
                        adxUtils.ReleaseComObject(oSheet);
                        oSheet = null;
                    }
                }
            }
            catch (Exception ex) {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Deactivating a window disables the buttons when at most one workbook is open, that is,
        /// with Count 1 or 0. With two or more workbooks the state is left unchanged for the next
        /// activation event to set.
        /// </summary>
        private void ExcelEvents_WindowDeactivate(object sender, object hostObj, object window) {
            try {
                if (adxExcelUtils.Application == null || adxExcelUtils.Application.excelApp == null || !adxExcelUtils.Application.excelApp.UserControl)
                    return;
                Microsoft.Office.Interop.Excel.Workbooks wbs = adxExcelUtils.Application.excelApp.Workbooks;
                if (wbs != null) {
                    try {
                        if (wbs.Count <= 1) {
                            EnableButtons(false);
                        }
                    }
                    finally {
                        adxUtils.ReleaseComObject(wbs);
                    }
                }
            }
            catch (Exception ex) {
                Trace.WriteLine(ex.Message);
            }
        }

        private void ExcelEvents_SheetActivate(object sender, object hostObj) {
            try {
                if (hostObj == null || adxExcelUtils.Application == null || adxExcelUtils.Application.excelApp == null || !adxExcelUtils.Application.excelApp.UserControl) {
                    return;
                }
                bool enable = adxWorksheetUtils.IsWorksheet(hostObj);
                EnableButtons(enable);
            }
            catch (Exception ex) {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// After a sheet is deactivated, the application's current active sheet decides the state.
        /// When there is no active sheet, the buttons are enabled.
        /// </summary>
        private void ExcelEvents_SheetDeactivate(object sender, object hostObj) {
            try {
                if (adxExcelUtils.Application == null || adxExcelUtils.Application.excelApp == null || !adxExcelUtils.Application.excelApp.UserControl)
                    return;
                object oSheet = adxExcelUtils.Application.excelApp.ActiveSheet;
                if (oSheet != null) {
                    try {
                        bool enable = adxWorksheetUtils.IsWorksheet(oSheet);
                        EnableButtons(enable);
                    }
                    finally {
                        adxUtils.ReleaseComObject(oSheet);
                    }
                }
                else
                    EnableButtons(true);
            }
            catch (Exception ex) {
                Trace.WriteLine(ex.Message);
            }
        }
        private void ExcelEvents_NewWorkbook(object sender, object hostObj) {
            if (adxExcelUtils.Application == null || adxExcelUtils.Application.excelApp == null || !adxExcelUtils.Application.excelApp.UserControl)
                return;
            EnableButtons(true);
        }

        private void ExcelEvents_WorkbookOpen(object sender, object hostObj) {
            if (adxExcelUtils.Application == null || adxExcelUtils.Application.excelApp == null || !adxExcelUtils.Application.excelApp.UserControl)
                return;

            EnableButtons(true);
        }

        #region Methods
        /// <summary>
        /// Gets the state of buttons: enabled or not.
        /// </summary>
        public static bool Enable {
            get {
                return _enable;
            }
        }

        /// <summary>
        /// Initializes the EnableButtons manager before its use.
        /// </summary>
        /// <param name="mainModule"></param>
        public static void InitializeManager(IMainModule mainModule) {
            // Only the first call builds the manager. Later calls are ignored, keeping the
            // original module and handlers, until FinalizeManager resets _instance.
            if (_instance == null) {
                _instance = new EnableButtonsManager(mainModule);
            }
        }

        /// <summary>
        /// Adds an <see cref="IEnableButtons"/> instance.
        /// </summary>
        public static void Add(IEnableButtons item) {
            // Removing first keeps an item from being registered twice and moves a re-added item
            // to the end of the notify order; calls made before InitializeManager are dropped.
            if (_instance != null)
            {
                _instance.items.Remove(item);
                _instance.items.Add(item);
            }
        }

        /// <summary>
        /// Removes an <see cref="IEnableButtons"/> instance.
        /// </summary>
        public static void Remove(IEnableButtons item) {
            if (_instance != null)
            {
                // Removing an item that is not registered, or calling before InitializeManager,
                // has no effect.
                _instance.items.Remove(item);
            }
        }

        /// <summary>
        /// Finalizes the EnableButtons manager.
        /// </summary>
        public static void FinalizeManager() {
            // Items are cleared before Dispose and _instance is nulled last, so a later
            // InitializeManager creates a fresh manager with an empty list; the static flag keeps
            // its last value.
            if (_instance != null) {
                _instance.items.Clear();
                _instance.Dispose();
                _instance = null;
            }
        }
        #endregion
    }
}
