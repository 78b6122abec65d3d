/*
 * Extends the WinForms WebBrowser so navigation failures reported by the underlying ActiveX
 * browser reach .NET handlers as a NavigateError event. CreateSink connects a nested COM sink to
 * the browser's DWebBrowserEvents2 connection point, the sink turns each callback into event
 * arguments and raises the event on its owning control, and DetachSink disconnects it again.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.AddIns.Templates.CustomControls {
  /// <summary>
  /// WebBrowser that also raises NavigateError, which the browser's DWebBrowserEvents2 reports
  /// and WebBrowser does not pass on.
  /// </summary>
  [ComVisible(false)]
  public class WebBrowser2 : WebBrowser {
    /// <summary>
    /// Connection to the browser's event interface; null when connecting failed or after
    /// DetachSink, so DetachSink disconnects only a live connection.
    /// </summary>
    private AxHost.ConnectionPointCookie cookie;

    public event WebBrowserNavigateErrorEventHandler NavigateError;

    protected virtual void OnNavigateError(WebBrowserNavigateErrorEventArgs e) {
      if (NavigateError != null)
        NavigateError(this, e);
    }

    /// <summary>
    /// Runs after the base class has built its own sink, so ActiveXInstance exists; if connecting
    /// fails the control still works, only without NavigateError.
    /// </summary>
    protected override void CreateSink() {
      base.CreateSink();
      // Without the ActiveX browser (no COM) there is nothing to connect to.
      try {
        cookie = new AxHost.ConnectionPointCookie(this.ActiveXInstance, new EventSink(this), typeof(DWebBrowserEvents2));
      } catch (Exception) {
        cookie = null;
      }
    }

    /// <summary>
    /// The extra connection is dropped before the base sink, so the browser stops calling EventSink
    /// first.
    /// </summary>
    protected override void DetachSink() {
      if (cookie != null) {
        cookie.Disconnect();
        cookie = null;
      }
      base.DetachSink();
    }

    /// <summary>
    /// With no generated class interface, COM sees this object only through DWebBrowserEvents2;
    /// StandardOleMarshalObject makes COM use standard marshaling for it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    private class EventSink : StandardOleMarshalObject, DWebBrowserEvents2 {
      private readonly WebBrowser2 browser;

      public EventSink(WebBrowser2 browser) {
        this.browser = browser;
      }

      /// <summary>
      /// Convert turns a null URL or frame into an empty string and a null status code into 0.
      /// </summary>
      public void NavigateError(object pDisp, ref object URL, ref object frame, ref object statusCode, ref bool cancel) {
        WebBrowserNavigateErrorEventArgs e = new WebBrowserNavigateErrorEventArgs(
          Convert.ToString(URL), Convert.ToString(frame), Convert.ToInt32(statusCode), cancel);
        browser.OnNavigateError(e);
        // Handlers may set Cancel; writing it back through the ref parameter passes their choice
        // to the browser.
        cancel = e.Cancel;
      }
    }
  }
}
