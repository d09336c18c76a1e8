using System;
using System.IO;

namespace Pritatro.Common.LogUtility
{
    /// <summary>
    /// Writes log lines to "logger name.log" in the current log folder. Each line is raised as
    /// LoggingEvent; by default every line is written, a derived appender may replace the subscriber.
    /// </summary>
    public class FileAppender : IAppender
    {
        private static readonly object fileLock = new object();

        public event EventHandler<LoggingEventArgs> LoggingEvent;

        public FileAppender()
        {
            LoggingEvent += FileAppender_LoggingEvent;
        }

        public string Name { get; set; }

        public bool IsEnabled
        {
            get { return true; }
        }

        public void DoAppend(object sender, LoggingEventArgs e)
        {
            LoggingEvent?.Invoke(sender, e);
        }

        public void Close()
        {
        }

        /// <summary>
        /// Removes every handler of LoggingEvent, the default writer included.
        /// </summary>
        public void ClearSubscriber()
        {
            LoggingEvent = null;
        }

        protected void WriteFileLog(string name, LoggingEventArgs e)
        {
            string folder = LoggerUtil.GetCurrentLogFolderPath(LogManager.LogDirectory);
            lock (fileLock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, name + ".log"),
                    LoggerUtil.LogTitle(name, e) + Environment.NewLine + LoggerUtil.LogBody(e) + Environment.NewLine);
            }
        }

        private void FileAppender_LoggingEvent(object sender, LoggingEventArgs e)
        {
            LogImpl log = sender as LogImpl;
            WriteFileLog(log != null ? log.Name : "Unknown_Logger", e);
        }
    }
}
