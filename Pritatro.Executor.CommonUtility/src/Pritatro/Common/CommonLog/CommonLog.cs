/*
 * Implements the process-wide logger behind ICommonLog. The constructor names the logger from the
 * PACs type and server host type and sets up a machine-wide named mutex. When the configured level
 * is above zero, it points the log directory at ProxyFolder and, outside RunningMode.None, adds
 * the WCF channel appender. Each Loging call is serialised by a lock, filtered by level and
 * colours the console. It then goes either to the event-style logger methods or to the debug file.
 */
using System;
using System.IO;

using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.LogUtility;
using Pritatro.Executor.CommonUtility;
using System.Threading;

namespace Pritatro.Common.CommonLog
{
    public class CommonLog : ICommonLog
    {
        private Mutex mtx = null;
        private readonly object syncObject = new object();
        /// <summary>
        /// Captured at construction and restored after every Loging call that completes.
        /// </summary>
        private readonly ConsoleColor conColor = Console.ForegroundColor;
        private string LoggerName;

        private CommonLog()
        {
            LoggerName = AppConfiguration.Instance.PACsType.ToString().ToUpperInvariant() + "_" +  AppConfiguration.Instance.ServerHostType.ToString();
            string mutexName = "Global\\APXPOP25DP.log";
            bool isExist = false;
            bool hasAccess = false;
            bool mutexCreated;

            try
            {
                // TryOpenExisting returns false when no mutex of that name exists yet, so isExist
                // is true exactly when this process must create it. An existing mutex is opened
                // into mtx instead.
                isExist = !Mutex.TryOpenExisting(mutexName, out mtx);
            }
            catch (UnauthorizedAccessException)
            {
                // Raised for an existing mutex this account may not open; it leaves mtx null and
                // leads to the level reset below.
                hasAccess = true;
            }
            if (isExist)
            {
                mtx = new Mutex(false, mutexName, out mutexCreated);
            }
            else
            {
                if (hasAccess)
                {
                    AppConfiguration.Instance.LogLevel = 0;  //Logging content without lock of mutex which maybe lead to muti-thread sharing issue.
                }
            }

            // The directory and appender setup run only when the level is still above zero after
            // the possible reset.
            if (AppConfiguration.Instance.LogLevel > 0)
            {
                EnvironmentHelper.CreateProxyFolder();
                LogManager.UpdateLogDirectoryInMemory(EnvironmentHelper.ProxyFolder);
                if (AppConfiguration.Instance.RunningMode != CommonEntity.RunningMode.None)
                {
                    GetLogger().AddAppender(new Executor.CommonUtility.Log.WCFChannelAppender());
                }
            }
        }

        private static ICommonLog _instance;

        public static ICommonLog Instance
        {
            get { if (_instance == null) { _instance = new CommonLog(); } return _instance; }
        }

        #region ICommonLog Members

        public void Loging(string content, LogLevel level = LogLevel.Debug)
        {
            lock (this.syncObject)
            {
                try
                {
                    // Drops the message when its level is below the configured level, and drops
                    // everything when the level is zero and LogEnable is off.
                    if ((int)level < AppConfiguration.Instance.LogLevel || (AppConfiguration.Instance.LogLevel == 0 && !AppConfiguration.Instance.LogEnable))
                    {
                        return;
                    }

                    // Set Default logs Colors
                    switch (level)
                    {
                        case LogLevel.Trace:
                            Console.ForegroundColor = ConsoleColor.DarkGray;
                            break;
                        case LogLevel.Debug:
                            Console.ForegroundColor = ConsoleColor.DarkGreen;
                            break;
                        case LogLevel.Information:
                            Console.ForegroundColor = ConsoleColor.Green;
                            break;
                        case LogLevel.Warn:
                            Console.ForegroundColor = ConsoleColor.DarkYellow;
                            break;
                        case LogLevel.Error:
                            Console.ForegroundColor = ConsoleColor.DarkRed;
                            break;
                        case LogLevel.Fatal:
                            Console.ForegroundColor = ConsoleColor.Red;
                            break;
                    }

                    // With LogEnable on, Information, Warn and Error-or-above go to the event
                    // methods. Trace and Debug leave usedEventLogFile false and fall through to
                    // the debug file.
                    var usedEventLogFile = false;
                    if (AppConfiguration.Instance.LogEnable)
                    {
                        usedEventLogFile = true;
                        //Logging as event log file
                        if (level == LogLevel.Information)
                        {
                            GetLogger().EventInfo(string.Format("<{0}> {1}", level, content));
                        }
                        else if (level == LogLevel.Warn)
                        {
                            GetLogger().EventWarning(string.Format("<{0}> {1}", level, content));
                        }
                        else if (level >= LogLevel.Error)
                        {
                            GetLogger().EventError(string.Format("<{0}> {1}", level, content));
                        }
                        else
                        {
                            usedEventLogFile = false;
                        }
                    }

                    // Debug-file output needs a level above zero. Example: with LogEnable off, a
                    // Warn message that passes the filter goes to Error, while a Debug message
                    // goes to Debug.
                    if (!usedEventLogFile && AppConfiguration.Instance.LogLevel > 0)
                    {
                        //Logging as debug file
                        if (level <= LogLevel.Information)
                        {
                            GetLogger().Debug(string.Format("<{0}> {1}", level, content));
                        }
                        else
                        {
                            GetLogger().Error(string.Format("<{0}> {1}", level, content));
                        }
                    }

                    Console.ForegroundColor = this.conColor;
                }
                catch
                {
                    // On any failure the message is lost; the handler only makes sure the proxy
                    // folder exists for later calls.
                    if (!Directory.Exists(EnvironmentHelper.ProxyFolder))
                    {
                        EnvironmentHelper.CreateProxyFolder();
                    }
                }
            }
        }

        public void LogTrace(string content)
        {
            Loging(content, LogLevel.Trace);
        }

        public void Loging(Exception ex)
        {
            // Exception.ToString includes the type, message, inner exceptions and stack trace, all
            // logged at Error.
            Loging(ex.ToString(), LogLevel.Error);
        }

        #endregion

        private Pritatro.Common.LogUtility.ILog GetLogger()
        {
            return LogManager.GetLogger(LoggerName);
        }
    }
}
