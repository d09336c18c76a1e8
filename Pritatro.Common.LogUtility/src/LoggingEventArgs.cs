using System;

namespace Pritatro.Common.LogUtility
{
    /// <summary>
    /// One log line as handed to the appenders.
    /// </summary>
    public class LoggingEventArgs : EventArgs
    {
        public LoggingEventArgs(LoggingLevel level, string message)
        {
            Level = level;
            Message = message;
            TimeStamp = DateTime.Now;
        }

        public LoggingLevel Level { get; }

        public string Message { get; }

        public DateTime TimeStamp { get; }
    }
}
