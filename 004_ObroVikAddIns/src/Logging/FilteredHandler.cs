/*
 * Passes a message to the wrapped handler only when Filter accepts it.
 */
using System;

namespace ObroVik.AddIns.Logging
{
    internal class FilteredHandler : ILoggerHandler
    {
        #region Properties

        public Predicate<LogMessage> Filter { get; set; }

        public ILoggerHandler Handler { get; set; }

        #endregion Properties

        #region Methods

        public void Publish(LogMessage logMessage)
        {
            // Filter must be set before any call; Handler is read only after a match.
            if (Filter(logMessage))
            {
                Handler.Publish(logMessage);
            }
        }

        #endregion Methods
    }
}
