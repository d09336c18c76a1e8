namespace Pritatro.Common.CommonLog
{
    /// <summary>
    /// Log levels in rising order; the value is compared with AppConfiguration.LogLevel
    /// (0 turns file logging off, 1 lets every level through). Names that mean one level share its value.
    /// </summary>
    public enum LogLevel
    {
        Trace = 1,
        TRACE = Trace,
        VERBOSE = Trace,
        ECHO = Trace,

        Debug = 2,
        DEBUG = Debug,
        DBG = Debug,
        L2 = Debug,

        Information = 3,
        INFORMATION = Information,
        INFORMATIONAL = Information,
        Info = Information,
        INFO = Information,
        INF = Information,
        L3 = Information,

        Warn = 4,
        WARN = Warn,
        Warning = Warn,
        WARNING = Warn,
        WRN = Warn,
        L4 = Warn,

        Error = 5,
        ERROR = Error,
        L5 = Error,

        Fatal = 6,
        FATAL = Fatal,
        Critical = Fatal,
        CRITICAL = Fatal,
        L6 = Fatal,
    }
}
