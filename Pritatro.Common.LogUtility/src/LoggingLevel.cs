namespace Pritatro.Common.LogUtility
{
    /// <summary>
    /// Levels of a log line, in rising order. Info and Information name the same level.
    /// </summary>
    public enum LoggingLevel
    {
        Debug = 0,
        Information = 1,
        Info = Information,
        Notice = 2,
        Warning = 3,
        Error = 4,
        Critical = 5,
        Fatal = 6
    }
}
