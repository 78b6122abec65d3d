/*
 * Declares adding and removing log handlers; both AddHandler overloads return the manager, so
 * calls can chain.
 */
using System;

namespace ObroVik.AddIns.Logging
{
    public interface ILoggerHandlerManager
    {
        #region Methods

        ILoggerHandlerManager AddHandler(ILoggerHandler loggerHandler);

        ILoggerHandlerManager AddHandler(ILoggerHandler loggerHandler, Predicate<LogMessage> filter);

        bool RemoveHandler(ILoggerHandler loggerHandler);

        #endregion Methods
    }
}
