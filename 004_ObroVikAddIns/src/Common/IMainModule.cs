/*
 * Exposes the Excel application events object and the add-in module instance.
 */
using System.Windows.Forms;
using AddinExpress.MSO;

namespace ObroVik.AddIns.Common
{
    public interface IMainModule
    {
        ADXExcelAppEvents GetEvents();
        ADXAddinModule Instance { get; }
    }
}
