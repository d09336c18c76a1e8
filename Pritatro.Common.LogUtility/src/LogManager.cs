using System;
using System.Collections.Concurrent;

namespace Pritatro.Common.LogUtility
{
    /// <summary>
    /// Hands out one logger per name and holds the log directory (the program folder until a
    /// caller sets another).
    /// </summary>
    public static class LogManager
    {
        private static readonly ConcurrentDictionary<string, ILog> loggers = new ConcurrentDictionary<string, ILog>();

        public static string LogDirectory { get; private set; } = AppDomain.CurrentDomain.BaseDirectory;

        public static void UpdateLogDirectoryInMemory(string directory)
        {
            LogDirectory = directory;
        }

        public static ILog GetLogger(string name)
        {
            return loggers.GetOrAdd(name, n => new LogImpl(n));
        }
    }
}
