/*
 * Gives callers one shared logger: the static constructor stores a TraceLoggerPC before Instance
 * is first read. Calls to the info, verbose and void writers are dropped from callers compiled
 * without TRACE, and sensitive writes from callers compiled without DEBUG, while error and warning
 * calls always stay.
 */
using System.Diagnostics;

namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// Provides method to filter error/warning/info/verbose trace messages using conditional attributes.
    /// </summary>
    public abstract class TraceLogger
    {
        // Returns C# string which can be used in TraceLogger methods
        public delegate string TraceLoggerStringBuilder();

        public abstract TraceLevel Level { get; }

        public static TraceLogger Instance
        {
            get { return m_Instance; }
        }

        public abstract void WriteError(string format, params object[] args);

        public abstract void WriteWarning(string format, params object[] args);

        [Conditional("TRACE")]
        public abstract void WriteInfo(string format, params object[] args);

        /// <summary>
        /// A removed Conditional call skips its argument evaluation, so a builder passed here costs
        /// nothing when TRACE is undefined.
        /// </summary>
        [Conditional("TRACE")]
        public abstract void WriteVerbose(TraceLoggerStringBuilder errorBuilder);

        [Conditional("TRACE")]
        public abstract void WriteVerbose(string format, params object[] args);

        /// <summary>
        /// Unlike the other writers, this one needs DEBUG, so release builds that still define
        /// TRACE drop these calls.
        /// </summary>
        [Conditional("DEBUG")]
        public abstract void WriteSensitive(string format, params object[] args);

        [Conditional("TRACE")]
        public abstract void WriteVoid(string format, params object[] args);

        protected TraceLogger()
        {
        }

        static TraceLogger() { m_Instance = new TraceLoggerPC(); }

        private static TraceLogger m_Instance;
    }
}
