/*
 * Defines command codes, callback shapes and a fixed-layout block for reporting progress;
 * ProgressMethod returns nothing, while ProgressMethodRet returns an object.
 */
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Templates {
  #region enums
  [ComVisible(false)]
  public enum ProgressCommand
  {
    cmdNone = 0,
    cmdParamChanged = 1,
    cmdTerminateThread = 2,
    cmdBreak = 3,
    cmdStopClicked = 4
  }
  #endregion  
  #region Delegates
  [ComVisible(false)]
  public delegate void ProgressMethod(ProgressValueArgs e);
  
  [ComVisible(false)]
  public delegate object ProgressMethodRet(ProgressValueArgs e);
  #endregion

  #region Types
  [StructLayout(LayoutKind.Sequential)]
  [ComVisible(false)]
  public struct ProgressValueParams
  {
    /// <summary>
    /// Marshals Text as an inline 60-character buffer, so longer text is cut off when the struct
    /// crosses to native code.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 60)]
    public string Text;
    public int MaxValue;
    public int Position;
  }
  
  [ComVisible(false)]
  public delegate void SetProgressValue(int pValue, int maxValue);
  #endregion
}
