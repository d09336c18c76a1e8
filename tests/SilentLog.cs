using System;
using Pritatro.Common.CommonLog;

namespace Pritatro.Tests
{
    /// <summary>
    /// The log the tested code writes to, keeping nothing.
    /// </summary>
    internal sealed class SilentLog : ICommonLog
    {
        public void Loging(string content, LogLevel level = LogLevel.Debug) { }
        public void Loging(Exception ex) { }
        public void LogTrace(string content) { }
    }
}
