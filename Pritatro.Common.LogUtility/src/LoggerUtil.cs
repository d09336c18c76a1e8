using System;
using System.IO;
using System.Threading;

namespace Pritatro.Common.LogUtility
{
    /// <summary>
    /// Formatting of log lines and the location of the log folder.
    /// </summary>
    public static class LoggerUtil
    {
        public static string LogTitle(string loggerName, LoggingEventArgs e)
        {
            return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} (thread {3})",
                e.TimeStamp, e.Level, loggerName, Thread.CurrentThread.ManagedThreadId);
        }

        public static string LogBody(LoggingEventArgs e)
        {
            return e.Message;
        }

        /// <summary>
        /// Logs are kept in one folder a day under the log directory.
        /// </summary>
        public static string GetCurrentLogFolderPath(string logDirectory)
        {
            return Path.Combine(logDirectory, "Log", DateTime.Now.ToString("yyyyMMdd"));
        }

        public static string ExportExceptionInfo(Exception ex)
        {
            // Type, message, stack and inner exceptions.
            return ex.ToString();
        }
    }
}
