/*
 * Declares five callbacks, each taking an existing ribbon tab, ribbon group, command bar or popup
 * and returning nothing.
 */
using AddinExpress.MSO;

namespace ObroVik.AddIns.Common
{
    public interface IModule
    {
        void GetRibbonTab(ADXRibbonTab tab);
        void GetRibbonGroup(ADXRibbonGroup group);

        void GetCommandBar(ADXCommandBar bar);
        void GetCommandBarQuickTools(ADXCommandBar bar);
        void GetCommandBarPopup(ADXCommandBarPopup popup);
    }
}
