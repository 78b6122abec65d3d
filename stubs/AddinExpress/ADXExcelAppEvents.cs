// Stand-in for the add-in framework's Excel application events component (ADXExcelAppEvents):
// once its module is connected to the host, it passes on the Excel stand-in application's events.
using System;
using System.ComponentModel;
using Excel = Microsoft.Office.Interop.Excel;

namespace AddinExpress.MSO
{
    public class ADXExcelAppEvents : Component
    {
        private Excel.AppEvents_Event source;

        public ADXExcelAppEvents() { }

        public ADXExcelAppEvents(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        /// <summary>hostObj is the workbook.</summary>
        public event ADXHostActiveObject_EventHandler NewWorkbook;
        public event ADXHostActiveObject_EventHandler WorkbookOpen;
        public event ADXHostActiveObject_EventHandler WorkbookActivate;
        /// <summary>hostObj is the sheet.</summary>
        public event ADXHostActiveObject_EventHandler SheetActivate;
        public event ADXHostActiveObject_EventHandler SheetDeactivate;
        /// <summary>hostObj is the workbook, window its window.</summary>
        public event ADXHostWindow_EventHandler WindowActivate;
        public event ADXHostWindow_EventHandler WindowDeactivate;
        /// <summary>
        /// Only these eight application events are passed on; the framework's ADXExcelAppEvents
        /// also offers others, such as SheetChange, SheetSelectionChange and WorkbookBeforeClose.
        /// </summary>
        public event ADXHostWindow_EventHandler WindowResize;

        /// <summary>Subscribes to the application's events (called when the module is connected).</summary>
        internal void ConnectTo(object application)
        {
            Disconnect();
            source = application as Excel.AppEvents_Event;
            if (source == null)
                return;
            source.NewWorkbook += onNewWorkbook;
            source.WorkbookOpen += onWorkbookOpen;
            source.WorkbookActivate += onWorkbookActivate;
            source.SheetActivate += onSheetActivate;
            source.SheetDeactivate += onSheetDeactivate;
            source.WindowActivate += onWindowActivate;
            source.WindowDeactivate += onWindowDeactivate;
            source.WindowResize += onWindowResize;
        }

        internal void Disconnect()
        {
            if (source == null)
                return;
            source.NewWorkbook -= onNewWorkbook;
            source.WorkbookOpen -= onWorkbookOpen;
            source.WorkbookActivate -= onWorkbookActivate;
            source.SheetActivate -= onSheetActivate;
            source.SheetDeactivate -= onSheetDeactivate;
            source.WindowActivate -= onWindowActivate;
            source.WindowDeactivate -= onWindowDeactivate;
            source.WindowResize -= onWindowResize;
            source = null;
        }

        private void onNewWorkbook(Excel.Workbook wb) { ADXAddinModule.RaiseGuarded(() => NewWorkbook?.Invoke(this, wb)); }
        private void onWorkbookOpen(Excel.Workbook wb) { ADXAddinModule.RaiseGuarded(() => WorkbookOpen?.Invoke(this, wb)); }
        private void onWorkbookActivate(Excel.Workbook wb) { ADXAddinModule.RaiseGuarded(() => WorkbookActivate?.Invoke(this, wb)); }
        private void onSheetActivate(object sh) { ADXAddinModule.RaiseGuarded(() => SheetActivate?.Invoke(this, sh)); }
        private void onSheetDeactivate(object sh) { ADXAddinModule.RaiseGuarded(() => SheetDeactivate?.Invoke(this, sh)); }
        private void onWindowActivate(Excel.Workbook wb, Excel.Window wn) { ADXAddinModule.RaiseGuarded(() => WindowActivate?.Invoke(this, wb, wn)); }
        private void onWindowDeactivate(Excel.Workbook wb, Excel.Window wn) { ADXAddinModule.RaiseGuarded(() => WindowDeactivate?.Invoke(this, wb, wn)); }
        private void onWindowResize(Excel.Workbook wb, Excel.Window wn) { ADXAddinModule.RaiseGuarded(() => WindowResize?.Invoke(this, wb, wn)); }
    }
}
