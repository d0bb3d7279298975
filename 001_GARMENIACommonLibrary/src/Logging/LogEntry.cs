/*
 * A single log record: when it happened, its level and its text.
 */
using System;

namespace GARMENIA.CommonLibrary.Logging
{
  public class LogEntry
  {
    public DateTime Date { get; set; }

    public LogLevel Level { get; set; }

    public string Message { get; set; }
  }
}
