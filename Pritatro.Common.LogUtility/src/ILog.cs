/*
 * Declares the calls of a named logger; LogImpl sends each one to the console and then to every
 * enabled appender.
 */
using System;

namespace Pritatro.Common.LogUtility
{
    /// <summary>
    /// A named logger, got from LogManager.GetLogger.
    /// </summary>
    public interface ILog
    {
        void Debug(string message);

        void Error(string message);

        void Error(Exception exception, string message);

        void EventInfo(string message);

        void EventWarning(string message);

        void EventError(string message);

        void WriteEventEntry(string message, LoggingLevel level);

        /// <summary>
        /// Appenders added here receive lines after the log file appender.
        /// </summary>
        void AddAppender(IAppender appender);
    }
}
