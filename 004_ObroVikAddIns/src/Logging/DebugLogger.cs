/*
 * Sends messages and exceptions to the static Logger, always at the Debug level, either untagged
 * or tagged with a class type argument.
 */
using System;

namespace ObroVik.AddIns.Logging
{
    public class DebugLogger
    {
        private const Logger.Level DebugLevel = Logger.Level.Debug;

        public void Log()
        {
            Log("There is no message");
        }

        public void Log(string message)
        {
            Logger.Log(Logger.Level.Debug, message);
        }

        /// <summary>
        /// Logs only Message, without the stack trace that the generic overload adds; a null
        /// exception throws NullReferenceException.
        /// </summary>
        public void Log(Exception exception)
        {
            Logger.Log(Logger.Level.Debug, exception.Message);
        }

        public void Log<TClass>(Exception exception) where TClass : class
        {
            var message = string.Format("Log exception -> Message: {0}\nStackTrace: {1}", exception.Message, exception.StackTrace);
            Logger.Log<TClass>(Logger.Level.Debug, message);
        }

        public void Log<TClass>(string message) where TClass : class
        {
            Logger.Log<TClass>(Logger.Level.Debug, message);
        }
    }
}
