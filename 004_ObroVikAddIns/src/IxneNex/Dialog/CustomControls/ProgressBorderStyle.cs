/*
 * Lists two border styles for a progress control; None is 0, so an unset value is None, not
 * Default.
 */
using System.Runtime.InteropServices;

namespace IxneNex.Dialog.CustomControls
{
    /// <summary>
    /// ProgressBorderStyle enumeration
    /// </summary>
    [ComVisible(false)]
    public enum ProgressBorderStyle : int
    {
        None = 0,
        Default = 1,
    }
}
