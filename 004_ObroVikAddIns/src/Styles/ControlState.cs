/*
 * Names the four drawing states of a styled control, valued 0 to 3.
 */
#region Using directives

using System.Runtime.InteropServices;
#endregion

#region namespace ObroVik.AddIns.Styles
namespace ObroVik.AddIns.Styles {
  #region enums
  [ComVisible(false)]
  public enum ControlState
  {
    Normal,
    Disabled,
    Hover,
    Pressed
  }
  #endregion
}
#endregion
