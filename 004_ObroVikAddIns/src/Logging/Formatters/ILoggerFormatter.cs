/*
 * Declares one method that turns a log message into a string.
 */
namespace ObroVik.AddIns.Logging.Formatters
{
    public interface ILoggerFormatter
    {
        string ApplyFormat(LogMessage logMessage);
    }
}
