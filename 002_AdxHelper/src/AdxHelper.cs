/*
 * Declares shared public types: three selection modes, numbered Office host versions, delegates
 * for scroll and window position changes, and a delegate that receives a rectangle and a dock side
 * by reference so the handler can change both.
 */
namespace AdxHelper
{
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Security.Principal;
    using System.Drawing;
    using System.Media;
    using Microsoft.Win32;
    using ObroVik.NativeMethods;

    public enum SelectionMode
    {
        Directly,
        WizardActivate,
        Form
    }
    public enum OfficeHostVersion
    { 
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 matches no named version.
        /// </summary>
        v2000 = 1,
        v2002 = 2,
        v2003 = 3,
        v2007 = 4,
        v2010 = 5,
        v2013 = 6
    }
    [ComVisible(false)]
    public delegate void ScrollChangedEventHandler(object sender, ScrollInfo e);
    [ComVisible(false)]
    public delegate void WindowPosChangedEventHandler(object sender, WindowInfo e);
    public delegate void ParamStoreHandler(ref Rectangle position, ref FloatingDock dock);
}
