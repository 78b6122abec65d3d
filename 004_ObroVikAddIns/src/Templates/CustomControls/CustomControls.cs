using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ObroVik.AddIns.AdxControls;
using ObroVik.AddIns.Common;

#pragma warning disable CS3009 // Base type is not CLS-compliant

namespace ObroVik.AddIns.Templates.CustomControls {
  #region WebBrowser control
  #region Interfaces
  // Summary:
  //     Exposes WebBrowser ActiveX control's inherent methods.
  [ComImport]
  [Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [TypeLibType(TypeLibTypeFlags.FHidden)]
  public interface DWebBrowserEvents2 {
    // Parameters:
    //   pDisp:
    //     Pointer that contains a reference to the IDispatch interface of the Web
    //     browser control that generated the event.
    //
    //   URL:
    //     String that contains the URL of the Web document in which the error
    //     occurred.
    //
    //   statusCode:
    //     Error status code that indicates what caused the navigation error.
    //
    //   cancel:
    //     Boolean value that determines whether the navigation action from which
    //     this event results is to be canceled. Set the value to true to cancel the action.
    [DispId(271)]
    void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL, [In] ref object frame, [In] ref object statusCode, [Out, In] ref bool cancel);
  }
  #endregion

  // Summary:
  //     Represents the method that will handle the NavigateError event.
  public delegate void WebBrowserNavigateErrorEventHandler(object sender, WebBrowserNavigateErrorEventArgs e);
  #endregion
}
