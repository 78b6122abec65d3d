using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace ObroVik.AddIns.Logging
{
    /// <summary>
    /// The logging core: each Log call becomes a LogMessage, which goes to every handler added
    /// through LoggerHandlerManager (through its filter, when one was given). With no handler the
    /// message goes nowhere.
    /// </summary>
    public static class Logger
    {
        public enum Level
        {
            None,
            Info,
            Warning,
            Error,
            Severe,
            Fine,
            Debug
        }

        private static readonly LogPublisher publisher = new LogPublisher();

        /// <summary>
        /// The level of Log(string).
        /// </summary>
        public static Level DefaultLevel = Level.Info;

        public static ILoggerHandlerManager LoggerHandlerManager
        {
            get { return publisher; }
        }

        public static void Log(string message)
        {
            Log(DefaultLevel, message);
        }

        public static void Log(Exception exception)
        {
            Log(Level.Error, exception.Message);
        }

        public static void Log(Level level, string message)
        {
            Publish(level, message, null);
        }

        public static void Log<TClass>(Level level, string message) where TClass : class
        {
            Publish(level, message, typeof(TClass));
        }

        /// <summary>
        /// The caller is the first frame outside the logging classes; callingClass, when given,
        /// names its class instead.
        /// </summary>
        private static void Publish(Level level, string message, Type callingClass)
        {
            MethodBase caller = new StackTrace().GetFrames()
                .Select(frame => frame.GetMethod())
                .FirstOrDefault(method => method.DeclaringType == null || method.DeclaringType.Namespace != typeof(Logger).Namespace);
            if (callingClass == null && caller != null && caller.DeclaringType != null)
                callingClass = caller.DeclaringType;
            publisher.Publish(new LogMessage(DateTime.Now, level, message,
                callingClass == null ? string.Empty : callingClass.Name, caller == null ? string.Empty : caller.Name));
        }

        private class LogPublisher : ILoggerHandlerManager
        {
            private readonly List<ILoggerHandler> handlers = new List<ILoggerHandler>();

            public ILoggerHandlerManager AddHandler(ILoggerHandler loggerHandler)
            {
                lock (handlers) handlers.Add(loggerHandler);
                return this;
            }

            public ILoggerHandlerManager AddHandler(ILoggerHandler loggerHandler, Predicate<LogMessage> filter)
            {
                return AddHandler(new FilteredHandler { Filter = filter, Handler = loggerHandler });
            }

            /// <summary>
            /// Removes the handler, also when it was added with a filter.
            /// </summary>
            public bool RemoveHandler(ILoggerHandler loggerHandler)
            {
                lock (handlers)
                    return handlers.RemoveAll(h => h == loggerHandler
                        || (h is FilteredHandler && ((FilteredHandler)h).Handler == loggerHandler)) > 0;
            }

            public void Publish(LogMessage logMessage)
            {
                ILoggerHandler[] current;
                lock (handlers) current = handlers.ToArray();
                foreach (ILoggerHandler handler in current)
                    handler.Publish(logMessage);
            }
        }
    }
}
