/*
 * Carries a notice check's yes-or-no result to CheckComplete handlers, fixed once the args are
 * built.
 */
using System;

namespace ObroVik.AddIns.Common.Marketing
{
    /// <summary>
    /// The answer of MarketingUtils.IsNoticeAvailable.
    /// </summary>
    public class CheckCompleteEventArgs : EventArgs
    {
        public CheckCompleteEventArgs(bool available)
        {
            Available = available;
        }

        /// <summary>
        /// Only the constructor sets it, so handlers cannot change the answer.
        /// </summary>
        public bool Available { get; private set; }
    }
}
