using System;

namespace Pritatro.Common.CommonLog
{
    /// <summary>
    /// The logger every part takes in its constructor; implemented by CommonLog.
    /// </summary>
    public interface ICommonLog
    {
        void Loging(string content, LogLevel level = LogLevel.Debug);

        void Loging(Exception ex);

        void LogTrace(string content);
    }
}
