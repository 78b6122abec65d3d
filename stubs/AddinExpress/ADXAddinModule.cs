// Stand-in for the add-in framework's module base class (ADXAddinModule): the add-in's module
// derives from it; the host connects it to the Excel stand-in application and raises its start-up
// and shut-down events through the host entry points at the end of this file.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace AddinExpress.MSO
{
    public class ADXAddinModule : Component
    {
        private IContainer container;

        public ADXAddinModule()
        {
            CurrentInstance = this;
        }

        /// <summary>The module made last.</summary>
        public static ADXAddinModule CurrentInstance { get; private set; }

        public string AddinName { get; set; } = string.Empty;
        public string Namespace { get; set; } = string.Empty;
        public ADXOfficeHostApp SupportedApps { get; set; }
        public ADXLoadBehavior LoadBehavior { get; set; }
        public bool RegisterForAllUsers { get; set; }
        public bool HandleShortcuts { get; set; }
        public ADXStartMode StartMode { get; private set; } = ADXStartMode.adxAddinStartDefault;
        public OfficeColorScheme OfficeColorScheme { get; private set; } = OfficeColorScheme.DefaultTheme;

        /// <summary>The host application object (the Excel application); null until connected.</summary>
        public object HostApplication { get; private set; }

        /// <summary>The host's main window; zero when the host gives none.</summary>
        public IntPtr NativeWindowHandle { get; private set; }

        /// <summary>Major version of the host, from its Version ("16.0" gives 16); 0 unconnected.</summary>
        public int HostMajorVersion
        {
            get
            {
                Excel._Application app = HostApplication as Excel._Application;
                int major;
                if (app == null || !int.TryParse(app.Version.Split('.')[0], out major))
                    return 0;
                return major;
            }
        }

        /// <summary>The add-in's key under HKEY_CURRENT_USER, named after the module's ProgId.</summary>
        public string RegistryKey
        {
            get
            {
                ProgIdAttribute progId = (ProgIdAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ProgIdAttribute));
                return "Software\\Microsoft\\Office\\Excel\\Addins\\" + (progId != null ? progId.Value : GetType().FullName);
            }
        }

        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;
        public event ADXEvents_EventHandler AddinFinalize;
        public event ADXRibbonBeforeCreate_EventHandler OnRibbonBeforeCreate;
        public event ADXError_EventHandler OnError;
        public event OfficeColorSchemeChanged_EventHandler OfficeColorSchemeChanged;

        /// <summary>The container of the module's components (tabs, command bars, event components).</summary>
        public virtual IContainer GetContainer()
        {
            if (container == null)
                container = new Container();
            return container;
        }

        /// <summary>Removes the add-in's controls from the host's command bars; the host keeps none.</summary>
        public virtual void UninstallControls()
        {
        }

        /// <summary>COM registration of the module; nothing is registered here.</summary>
        public static void ADXRegister(Type t)
        {
        }

        public static void ADXUnregister(Type t)
        {
        }

        /// <summary>
        /// Runs a call into the add-in's handlers as the framework does: an exception is offered to
        /// the current module's OnError; unless a handler marks it handled it goes on to the host.
        /// </summary>
        internal static void RaiseGuarded(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception ex)
            {
                ADXErrorEventArgs args = new ADXErrorEventArgs(ex);
                ADXAddinModule module = CurrentInstance;
                if (module != null && module.OnError != null)
                    module.OnError(args);
                if (!args.Handled)
                    throw;
            }
        }

        #region Host entry points (called by the host application, not by the add-in)

        /// <summary>The ribbon id the host builds the module's ribbon for (an Excel workbook window).</summary>
        public const string ExcelWorkbookRibbonId = "Microsoft.Excel.Workbook";

        /// <summary>
        /// Host: connects the module to the host application (the Excel stand-in's Application)
        /// and its main window, hooks the module's Excel event components to that application and
        /// raises the start-up sequence: AddinInitialize, OnRibbonBeforeCreate (the ribbon is then
        /// built from RibbonTabs), AddinStartupComplete.
        /// </summary>
        public void HostConnect(object application, IntPtr nativeWindowHandle)
        {
            HostApplication = application;
            NativeWindowHandle = nativeWindowHandle;
            foreach (ADXExcelAppEvents events in GetContainer().Components.OfType<ADXExcelAppEvents>())
                events.ConnectTo(application);
            RaiseGuarded(() => AddinInitialize?.Invoke(this, EventArgs.Empty));
            RaiseGuarded(() => OnRibbonBeforeCreate?.Invoke(this, ExcelWorkbookRibbonId));
            RaiseGuarded(() => AddinStartupComplete?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Host: raises the shut-down (AddinFinalize) and unhooks the Excel event components.
        /// </summary>
        public void HostDisconnect()
        {
            try
            {
                RaiseGuarded(() => AddinFinalize?.Invoke(this, EventArgs.Empty));
            }
            finally
            {
                foreach (ADXExcelAppEvents events in GetContainer().Components.OfType<ADXExcelAppEvents>())
                    events.Disconnect();
            }
        }

        /// <summary>
        /// Host: the module's ribbon tabs to draw. Each tab's Controls are its groups; a group's
        /// Controls are buttons (ADXRibbonButton) and boxes (ADXRibbonBox, with buttons in their
        /// own Controls). A click is raised with ADXRibbonButton.PerformClick.
        /// </summary>
        public IEnumerable<ADXRibbonTab> RibbonTabs
        {
            get { return GetContainer().Components.OfType<ADXRibbonTab>().ToList(); }
        }

        /// <summary>Host: the module's command bars (buttons click with ADXCommandBarButton.PerformClick).</summary>
        public IEnumerable<ADXCommandBar> CommandBars
        {
            get { return GetContainer().Components.OfType<ADXCommandBar>().ToList(); }
        }

        #endregion
    }
}
