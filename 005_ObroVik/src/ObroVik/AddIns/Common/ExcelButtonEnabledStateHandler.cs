/*
 * Keeps a set of command bar controls and ribbon components enabled only while Excel shows a
 * worksheet in a window that is not minimized. The constructor stores both collections and
 * subscribes five handlers to the sheet and window events of the given ADXExcelAppEvents. Each
 * handler works out an enabled flag from the current Excel state and passes it to EnableButtons.
 * EnableButtons applies the flag to every non-null control in both collections and then raises
 * EnabledChanged. Either collection may be null, as with the one-argument constructor, and then
 * only the event reports the state.
 */
using System;
using System.Collections.Generic;

using AddinExpress.MSO;
using ObroVik.AddIns.XL;
using Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common
{
    /// <summary>
    /// Enabled state handler class for Office Excel addins 
    /// </summary>
    [ComVisible(false)]
    public sealed class ExcelButtonEnabledStateHandler
    {
        /// <summary>
        /// Kept by reference and enumerated again on every EnableButtons call; null means there are
        /// no command bar controls to update.
        /// </summary>
        private IEnumerable<ADXCommandBarControl> commandbarControls;
        private IEnumerable<IADXRibbonComponent> ribbonControls;

        [ComVisible(false)]
        public delegate void EnabledChangedEventHandler(object sender, bool enabled);
        /// <summary>
        /// Raised after every EnableButtons call with the flag just applied, whether or not it
        /// differs from the previous state.
        /// </summary>
        public event EnabledChangedEventHandler EnabledChanged;

        /// <summary>
        /// Initialize a new instance of the ExcelButtonEnabledStateHandler class
        /// </summary>
        /// <param name="excelAppEvents">The instance of ADXExcelAppEvents for defined component</param>
        /// <param name="commandbarControls">List of CommandBarControl</param>
        /// <param name="ribbonControls">List of IADXRibbonComponent</param>
        public ExcelButtonEnabledStateHandler(ADXExcelAppEvents excelAppEvents, IEnumerable<ADXCommandBarControl> commandbarControls, IEnumerable<IADXRibbonComponent> ribbonControls)
        {
            this.commandbarControls = commandbarControls;
            this.ribbonControls = ribbonControls;
            // Subscription happens during construction, so handlers can fire as soon as the
            // constructor returns.
            ConnectEvents(excelAppEvents);
        }

        /// <summary>
        /// Initialize a new instance of the ExcelButtonEnabledStateHandler class
        /// </summary>
        /// <param name="excelAppEvents">The instance of ADXExcelAppEvents for defined component</param>
        public ExcelButtonEnabledStateHandler(ADXExcelAppEvents excelAppEvents) : this(excelAppEvents, null, null) { }

        private void ConnectEvents(ADXExcelAppEvents excelAppEvents)
        {
            excelAppEvents.SheetActivate += new ADXHostActiveObject_EventHandler(this.adxExcelEvents_SheetActivate);
            excelAppEvents.SheetDeactivate += new ADXHostActiveObject_EventHandler(this.adxExcelEvents_SheetDeactivate);

            excelAppEvents.WindowActivate += new ADXHostWindow_EventHandler(this.adxExcelEvents_WindowActivate);
            excelAppEvents.WindowDeactivate += new ADXHostWindow_EventHandler(this.adxExcelEvents_WindowDeactivate);
            excelAppEvents.WindowResize += new ADXHostWindow_EventHandler(this.adxExcelEvents_WindowResize);
        }

        /// <summary>
        /// Сontrols the Enabled state of the commandbar control and ribbon component
        /// </summary>
        /// <param name="enabled">True to enable the host control; otherwise, false.</param>
        public void EnableButtons(bool enabled)
        {
            this.EnableCommandbarControls(enabled);
            this.EnableRibbonControls(enabled);

            // Checked for null so the call does nothing extra when nobody has subscribed.
            if (this.EnabledChanged != null)
                this.EnabledChanged(this, enabled);
        }

        private void EnableRibbonControls(bool enabled)
        {
            if (this.ribbonControls != null)
                foreach (IADXRibbonComponent ribbonComponent in this.ribbonControls)
                {
                    // Null entries in the collection are skipped instead of throwing.
                    if (ribbonComponent != null)
                        ribbonComponent.Enabled = enabled;
                }
        }

        private void EnableCommandbarControls(bool enabled)
        {
            if (this.commandbarControls != null)
                foreach (ADXCommandBarControl commandbarControl in this.commandbarControls)
                {
                    if (commandbarControl != null)
                        commandbarControl.Enabled = enabled;
                }
        }

        private void adxExcelEvents_SheetActivate(object sender, object hostObj)
        {
            // The state follows IsWorksheet for the sheet that has just become active.
            this.EnableButtons(hostObj.IsWorksheet());
        }

        private void adxExcelEvents_SheetDeactivate(object sender, object hostObj)
        {
            // The sheet passed in is the one being left, so the handler asks Excel for the sheet
            // that is active now. If there is none, the state is left unchanged.
            object activeSheet = null;
            try
            {
                activeSheet = adxExcelUtils.Application.ActiveSheet;
                if (activeSheet != null)
                    this.EnableButtons(activeSheet.IsWorksheet());
            }
            finally
            {
                // Released in finally so the COM reference is dropped even if a call above throws.
                adxUtils.ReleaseComObject(activeSheet);
            }
        }

        private void adxExcelEvents_WindowActivate(object sender, object hostObj, object window)
        {
            object ws = null;
            try
            {
                // WindowState is read by late-bound reflection using the add-in's Excel culture. A
                // minimized window disables the controls even when its active sheet is a
                // worksheet.
                int windowState = (int)window.GetType().InvokeMember("WindowState", System.Reflection.BindingFlags.GetProperty, null,
                    window, null, adxExcelUtils.Application.excelCulture);

                // The window is cast to the interop Window to reach its active sheet, which is
                // released in finally.
                ws = (window as Window).ActiveSheet;
                this.EnableButtons(windowState != (int)XlWindowState.xlMinimized && ws.IsWorksheet());
            }
            finally
            {
                adxUtils.ReleaseComObject(ws);
            }
        }

        private void adxExcelEvents_WindowDeactivate(object sender, object hostObj, object window)
        {
            Workbooks wbs = null;
            Workbook wb = null;
            try
            {
                wb = adxExcelUtils.Application.ActiveWorkbook;
                wbs = adxExcelUtils.Application.Workbooks;
                // Controls are disabled only when Excel has no active workbook or at most one
                // workbook open. With two or more workbooks and an active one, the state is left
                // as it is.
                if ((wb == null) || (wbs.Count <= 1))
                    this.EnableButtons(false);
            }
            finally
            {
                adxUtils.ReleaseComObject(wb);
                adxUtils.ReleaseComObject(wbs);
            }
        }

        private void adxExcelEvents_WindowResize(object sender, object hostObj, object window)
        {
            object ws = null;
            try
            {
                // Same check as on activation, so minimizing a window disables the controls and
                // restoring it re-enables them when a worksheet is active.
                int windowState = (int)window.GetType().InvokeMember("WindowState", System.Reflection.BindingFlags.GetProperty, null,
                    window, null, adxExcelUtils.Application.excelCulture);

                ws = (window as Window).ActiveSheet;
                this.EnableButtons(windowState != (int)XlWindowState.xlMinimized && ws.IsWorksheet());
            }
            finally
            {
                adxUtils.ReleaseComObject(ws);
            }
        }
    }
}
