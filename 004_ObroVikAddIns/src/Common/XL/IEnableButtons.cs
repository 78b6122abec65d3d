/*
 * Declares one switch that turns buttons on or off with a single bool.
 */
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common.XL
{
    /// <summary>
    /// IEnableButtons interface.
    /// </summary>
    [ComVisible(false)]
    public interface IEnableButtons
    {
        void EnableButtons(bool enable);
    }
}
