/*
 * Declares one method that takes a log message to publish.
 */
namespace ObroVik.AddIns.Logging
{
    public interface ILoggerHandler
    {
        void Publish(LogMessage logMessage);
    }
}
