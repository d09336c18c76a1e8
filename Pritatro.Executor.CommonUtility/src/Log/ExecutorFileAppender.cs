/*
 * Specialises the file appender so that only Information, Warning and Fatal events reach the log
 * file, each written under the sending logger's name. Events at any other level are dropped by
 * this handler.
 */
using System;
using Pritatro.Common.LogUtility;

namespace Pritatro.Executor.CommonUtility.Log
{
    public class ExecutorFileAppender : FileAppender
    {
        public ExecutorFileAppender()
        {
            ClearSubscriber();
            LoggingEvent += new EventHandler<LoggingEventArgs>(FileAppender_LoggingEvent);
        }

        private void FileAppender_LoggingEvent(object sender, LoggingEventArgs e)
        {
            LogImpl currLog = sender as LogImpl;
            string processName = currLog != null && e != null ? currLog.Name : "Unknown_Logger";

            if (e.Level == LoggingLevel.Information || e.Level == LoggingLevel.Warning || e.Level == LoggingLevel.Fatal)
            {
                WriteFileLog(processName, e);
            }
        }
    }
}
