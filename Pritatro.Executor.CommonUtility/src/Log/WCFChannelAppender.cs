/*
 * Forwards each log event to the shared WCF channel host as two lines, a title and a body, each
 * tagged with a console colour derived from the event's level. It keeps no connection of its own;
 * sending, reconnecting and failure handling belong to WCFChannelHost.
 */
using System;
using Pritatro.Common.LogUtility;

namespace Pritatro.Executor.CommonUtility.Log
{
    /// <summary>
    /// Send log by WCF to specified channel or port.
    /// </summary>
    public class WCFChannelAppender : IAppender
    {
        private string name;

        public void Close()
        {
        }

        public void DoAppend(object sender, LoggingEventArgs e)
        {
            // The sender must be a LogImpl, whose Name goes into the title; any other sender makes
            // the cast throw.
            WriteLine(LoggerUtil.LogTitle(((LogImpl)sender).Name, e), e.Level);
            WriteLine(LoggerUtil.LogBody(e), e.Level);
        }

        private void WriteLine(string content, LoggingLevel level)
        {
            WCFChannelHost.Instance.WriteData(content, ConvertColor(level));
        }

        /// <summary>
        /// Name of the appender.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Indicate whether if current appender is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // Always enabled; whether anything is actually sent depends on the channel host.
                return true;
            }
        }

        private ConsoleColor ConvertColor(LoggingLevel level)
        {
            // Levels without a case keep dark grey, and Fatal and Critical share red.
            ConsoleColor color = ConsoleColor.DarkGray;
            switch (level)
            {
                case LoggingLevel.Fatal:
                case LoggingLevel.Critical:
                    color = ConsoleColor.Red;
                    break;
                case LoggingLevel.Information:
                    color = ConsoleColor.Green;
                    break;
                case LoggingLevel.Warning:
                    color = ConsoleColor.DarkYellow;
                    break;
                case LoggingLevel.Notice:
                    color = ConsoleColor.DarkGreen;
                    break;
            }

            return color;
        }
    }
}
