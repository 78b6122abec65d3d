/*
 * Keeps a set of command bar and ribbon controls enabled only while Excel shows a worksheet in a
 * window that is not minimized. The constructor subscribes to sheet and window events from the
 * Add-in Express Excel event source. Each handler inspects the sheet or window involved and passes
 * one boolean to EnableButtons. EnableButtons sets Enabled on every non-null control in both
 * collections and then raises EnabledChanged. COM objects fetched during these checks are released
 * in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using Excel = Microsoft.Office.Interop.Excel;
using ObroVik.AddIns.XL;
using System.Windows.Forms;

namespace ObroVik.AddIns.Common.XL {
    #region ExcelButtonEnabledStateHandler
    [ComVisible(false)]
    public sealed class ExcelButtonEnabledStateHandler {
        #region Delegate
        [ComVisible(false)]
        public delegate void EnabledChangedEventHandler (object sender, bool enabled);
        #endregion

        /// <summary>
        /// Either collection may be null, and the one-argument constructor passes null for both;
        /// the enable methods then skip that collection.
        /// </summary>
        private IEnumerable<ADXCommandBarControl> commandbarControls;
        private IEnumerable<IADXRibbonComponent> ribbonControls;

        public ExcelButtonEnabledStateHandler (ADXExcelAppEvents excelAppEvents, IEnumerable<ADXCommandBarControl> commandbarControls, IEnumerable<IADXRibbonComponent> ribbonControls) {
            this.commandbarControls = commandbarControls;
            this.ribbonControls = ribbonControls;
            // Subscribing here means the handler reacts to Excel events as soon as it is
            // constructed.
            ConnectEvents(excelAppEvents);
        }

        public ExcelButtonEnabledStateHandler(ADXExcelAppEvents excelAppEvents) 
            : this(excelAppEvents, null , null) {
        }

        private void ConnectEvents(ADXExcelAppEvents excelAppEvents) {
            excelAppEvents.SheetActivate += new ADXHostActiveObject_EventHandler(adxExcelEvents_SheetActivate);
            excelAppEvents.SheetDeactivate += new ADXHostActiveObject_EventHandler(adxExcelEvents_SheetDeactivate);
            excelAppEvents.WindowActivate += new ADXHostWindow_EventHandler(adxExcelEvents_WindowActivate);
            excelAppEvents.WindowDeactivate += new ADXHostWindow_EventHandler(adxExcelEvents_WindowDeactivate);
            excelAppEvents.WindowResize += new ADXHostWindow_EventHandler(adxExcelEvents_WindowResize);
        }

        #region adxExcelEvents_
        /// <summary>
        /// Enables the controls only when adxWorksheetUtils.IsWorksheet accepts the newly activated
        /// sheet object.
        /// </summary>
        private void adxExcelEvents_SheetActivate (object sender, object hostObj) {
            EnableButtons(adxWorksheetUtils.IsWorksheet(hostObj));
        }

        private void adxExcelEvents_SheetDeactivate(object sender, object hostObj) {
            // Starts as null so the finally block has something to pass even if reading
            // ActiveSheet throws.
            object activeSheet = null;
            try {
                activeSheet = adxExcelUtils.Application.ActiveSheet;
                // When no sheet is active after the deactivation, the enabled state is left
                // unchanged.
                if (activeSheet != null)
                    EnableButtons(adxWorksheetUtils.IsWorksheet(activeSheet));
            }
            finally {
                adxUtils.ReleaseComObject(activeSheet);
            }
        }

        private void adxExcelEvents_WindowActivate(object sender, object hostObj, object window) {
            object winObj = null;
            try {
                // WindowState is read by late binding with the Excel culture. A minimized window
                // disables the controls even if its active sheet is a worksheet.
                Excel.XlWindowState winState = (Excel.XlWindowState)window.GetType().InvokeMember(
                    "WindowState", System.Reflection.BindingFlags.GetProperty, null, window, null, adxExcelUtils.Application.excelCulture);
                // If window is not an Excel.Window, the as cast yields null and this line throws
                // before EnableButtons runs; the finally block still executes.
                winObj = (window as Excel.Window).ActiveSheet;
                EnableButtons(winState != Excel.XlWindowState.xlMinimized && adxWorksheetUtils.IsWorksheet(winObj));
            }
            finally {
                adxUtils.ReleaseComObject(winObj);
            }
        }

        private void adxExcelEvents_WindowDeactivate(object sender, object hostObj, object window) {
            Excel.Workbooks workbooks = null;
            Excel.Workbook workbook = null;
            try {
                workbook = adxExcelUtils.Application.ActiveWorkbook;
                workbooks = adxExcelUtils.Application.Workbooks;
                // Disables only when no workbook is active or at most one is open. For example,
                // with three workbooks open, the state is left for the next activate event to set.
                // The return still runs the finally releases.
                if (workbook == null || workbooks.Count <= 1) {
                    EnableButtons(false);
                    return;
                }
            }
            finally {
                adxUtils.ReleaseComObject(workbook);
                adxUtils.ReleaseComObject(workbooks);
            }
        }

        /// <summary>
        /// Repeats the WindowActivate check, so minimizing disables the controls and restoring a
        /// worksheet window enables them again.
        /// </summary>
        private void adxExcelEvents_WindowResize(object sender, object hostObj, object window) {
            object winObj = null;
            try {
                Excel.XlWindowState winState = (Excel.XlWindowState)window.GetType().InvokeMember(
                    "WindowState", System.Reflection.BindingFlags.GetProperty, null, window, null, adxExcelUtils.Application.excelCulture);
                winObj = (window as Excel.Window).ActiveSheet;
                EnableButtons(winState != Excel.XlWindowState.xlMinimized && adxWorksheetUtils.IsWorksheet(winObj));
            }
            finally {
                adxUtils.ReleaseComObject(winObj); 
            }
        }
        #endregion

        #region Enable/disable buttons methods

        public event EnabledChangedEventHandler EnabledChanged; 

        /// <summary>
        /// Controls are updated before EnabledChanged fires, so subscribers observe the new state.
        /// The event is raised on every call, even when the value has not changed.
        /// </summary>
        public void EnableButtons(bool enabled) {
            EnableCommandbarControls(enabled);
            EnableRibbonControls(enabled);
            if (EnabledChanged != null)
                EnabledChanged(this, enabled);
        }

        private void EnableRibbonControls(bool enabled) {
            if (null == ribbonControls)
                return;
            foreach (IADXRibbonComponent rc in ribbonControls) {
                // Null entries are skipped rather than throwing, and the same applies to command
                // bar entries below.
                if (null == rc) continue;
                rc.Enabled = enabled;
            }
        }

        private void EnableCommandbarControls(bool enabled) {
            if (null == commandbarControls)
                return;
            foreach (ADXCommandBarControl cbc in commandbarControls) {
                if (null == cbc) continue;
                cbc.Enabled = enabled;
            }
        }


        #endregion Enable/disable buttons methods

    }
    #endregion
}
