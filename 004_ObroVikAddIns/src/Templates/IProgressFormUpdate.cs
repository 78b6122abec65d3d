/*
 * Declares a progress dialog: title and hint text, a progress value against a maximum, a
 * WebClient, and show and close calls.
 */
using System.Net;

namespace ObroVik.AddIns.Templates
{
    /// <summary>
    /// IProgressFormUpdate interface.
    /// </summary>
    public interface IProgressFormUpdate
    {
        void CloseDialog();

        string HintText { get; set; }

        string Text { get; set; }

        void SetProgressValue(int pValue, int maxValue);

        WebClient Client { get; set; }

        void Show();
    }
}
