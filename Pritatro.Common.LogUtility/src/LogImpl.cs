using System;
using System.Collections.Generic;

namespace Pritatro.Common.LogUtility
{
    /// <summary>
    /// A named logger: writes each line to the console and hands it to its appenders, the first of
    /// which is the log file. Event entries go to the log file too.
    /// </summary>
    public class LogImpl : ILog
    {
        private readonly List<IAppender> appenders = new List<IAppender> { new FileAppender() };

        public LogImpl(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void Debug(string message)
        {
            Write(message, LoggingLevel.Debug);
        }

        public void Error(string message)
        {
            Write(message, LoggingLevel.Error);
        }

        public void Error(Exception exception, string message)
        {
            Write(message + Environment.NewLine + LoggerUtil.ExportExceptionInfo(exception), LoggingLevel.Error);
        }

        public void EventInfo(string message)
        {
            Write(message, LoggingLevel.Information);
        }

        public void EventWarning(string message)
        {
            Write(message, LoggingLevel.Warning);
        }

        public void EventError(string message)
        {
            Write(message, LoggingLevel.Error);
        }

        public void WriteEventEntry(string message, LoggingLevel level)
        {
            Write(message, level);
        }

        public void AddAppender(IAppender appender)
        {
            lock (appenders)
            {
                appenders.Add(appender);
            }
        }

        private void Write(string message, LoggingLevel level)
        {
            LoggingEventArgs e = new LoggingEventArgs(level, message);
            // Console.Out of a service has no console behind it; in console mode the line shows in
            // the colour the caller set.
            Console.WriteLine(LoggerUtil.LogTitle(Name, e) + " " + LoggerUtil.LogBody(e));

            IAppender[] current;
            lock (appenders)
            {
                current = appenders.ToArray();
            }
            foreach (IAppender appender in current)
            {
                if (appender.IsEnabled)
                {
                    appender.DoAppend(this, e);
                }
            }
        }
    }
}
