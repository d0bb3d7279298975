/*
 * Contract that returns a file name from a base name, log entry and formatted string.
 */
namespace GARMENIA.CommonLibrary.Logging.Loggers
{
    public interface IFilenameStrategy
    {
        string GetFileName(string filename, LogEntry logEntry, string formattedLogString);
    }
}
