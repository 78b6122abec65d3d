/*
 * Declares a callback that takes a window message and returns an IntPtr result.
 */
using System;
using System.Windows.Forms;

namespace ObroVik.AddIns.Windows.Hooks {
  #region Delegates
  public delegate IntPtr MessageHandler(Message msg);
  #endregion
}
