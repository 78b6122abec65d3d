using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace ObroVik.AddIns.Common.Marketing
{
    /// <summary>
    /// Marketing notices, offered by the bottom panel's notice button. A notice comes from a
    /// marketing server; this build knows the address of none, so every check answers "not
    /// available" and there is no notice to show.
    /// </summary>
    [ComVisible(false)]
    public static class MarketingUtils
    {
        public static event EventHandler<CheckCompleteEventArgs> CheckComplete;

        /// <summary>
        /// Answers on a pool thread through CheckComplete. The sender is null, as no server was
        /// asked.
        /// </summary>
        public static void IsNoticeAvailable(bool activated)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                EventHandler<CheckCompleteEventArgs> handler = CheckComplete;
                if (handler != null)
                    handler(null, new CheckCompleteEventArgs(false));
            });
        }

        /// <summary>
        /// Shows the available notice; there is none.
        /// </summary>
        public static void ShowMarketingNotice()
        {
        }

        /// <summary>
        /// Shows the product's notice when one is available; none is.
        /// </summary>
        public static void ShowMarketingNoticeIfNeeded(AdxThreadInfoProperties properties)
        {
        }
    }
}
