/*
 * Byte-backed log severities, numbered from Debug at 0 up to Fatal at 6.
 */
namespace GARMENIA.CommonLibrary.Logging
{
    public enum LogLevel:byte
    {
        Debug,
        Info,
        Status,
        Warning,
        Error,
        Critical,
        Fatal
    }
}
