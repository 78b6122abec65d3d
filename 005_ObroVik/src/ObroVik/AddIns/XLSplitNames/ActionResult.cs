/*
 * Holds a run's outcome: the number of source rows processed.
 */
using System.Runtime.InteropServices;


namespace ObroVik.AddIns.XLSplitNames {
  [ComVisible(false)]
  internal class ActionResult {
    public int ResultRowsCount { get; set; }
  }
}
