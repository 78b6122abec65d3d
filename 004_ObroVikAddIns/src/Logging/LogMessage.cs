/*
 * Immutable log record: the constructor fixes the time, level, text and the calling class and
 * method, and ToString renders them as one line.
 */
using System;

namespace ObroVik.AddIns.Logging
{
    /// <summary>
    /// One log entry as the handlers receive it.
    /// </summary>
    public class LogMessage
    {
        public LogMessage(DateTime dateTime, Logger.Level level, string text, string callingClass, string callingMethod)
        {
            DateTime = dateTime;
            Level = level;
            Text = text;
            CallingClass = callingClass;
            CallingMethod = callingMethod;
        }

        public DateTime DateTime { get; private set; }

        public Logger.Level Level { get; private set; }

        public string Text { get; private set; }

        public string CallingClass { get; private set; }

        public string CallingMethod { get; private set; }

        public override string ToString()
        {
            // The time is shown as day.month.year with a 24-hour clock and the level by its enum
            // name. Empty caller names yield "[ -> ()]".
            return string.Format("{0:dd.MM.yyyy HH:mm:ss}: {1} [{2} -> {3}()]: {4}",
                DateTime, Level, CallingClass, CallingMethod, Text);
        }
    }
}
