// Stand-in for the add-in framework's delegates, enums and small types (namespace AddinExpress.MSO):
// only the members the add-in uses.
using System;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXHostActiveObject_EventHandler(object sender, object hostObj);
    public delegate void ADXHostWindow_EventHandler(object sender, object hostObj, object window);
    public delegate void ADXClick_EventHandler(object sender);
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);
    public delegate void ADXError_EventHandler(ADXErrorEventArgs e);
    public delegate void OfficeColorSchemeChanged_EventHandler(object sender, OfficeColorScheme theme);
    public delegate void ADXRibbonBeforeCreate_EventHandler(object sender, string ribbonId);

    public enum ADXLoadBehavior { lbConnectFirstTime = 16 }
    public enum ADXMsoButtonStyle { adxMsoButtonAutomatic = 0 }
    [Flags]
    public enum ADXOfficeHostApp { ohaExcel = 1 }
    public enum ADXRibbonXControlSize { Regular = 0, Large = 1 }
    [Flags]
    public enum ADXRibbons { msrExcelWorkbook = 1 }
    public enum ADXStartMode { adxAddinStartDefault = 0 }
    public enum OfficeColorScheme { DefaultTheme = 0, BlackTheme = 1, SilverTheme = 2 }

    /// <summary>
    /// The control a ribbon callback is about.
    /// </summary>
    public interface IRibbonControl
    {
        string Id { get; }
    }

    /// <summary>
    /// An exception thrown by an add-in's event handler: ADXError wraps it as InnerException;
    /// setting Handled stops the framework from passing it on.
    /// </summary>
    public class ADXErrorEventArgs : EventArgs
    {
        public ADXErrorEventArgs(Exception error)
        {
            ADXError = new Exception(error.Message, error);
        }

        public Exception ADXError { get; private set; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// A picture handed over by the host; Handle is its bitmap handle.
    /// </summary>
    public interface IPictureDisp
    {
        int Handle { get; }
    }
}
