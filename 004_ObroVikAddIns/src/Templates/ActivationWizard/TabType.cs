/*
 * Names the activation wizard's five tabs, valued 0 to 4 in declaration order.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace ObroVik.AddIns.Templates.ActivationWizard {
  #region
  [ComVisible(false), ToolboxItem(false)]
  public enum TabType {
    WelcomeTab,
    ActivationMethodTab,
    AutomaticActivationTab,
    ManualActivationTab,
    FinishTab
  }
  #endregion
}
