/*
 * Formats each message with the local time to the millisecond and a bracketed level tag, then
 * writes it as one line. Every instance shares one static log path and one static lock. Until
 * SetLogFolder is called, lines go to System.Diagnostics.Trace. After it is called, all instances
 * append to the log file instead.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Pritatro.Common.Communication.CommonUtility;

namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// The trace logger of the communication stack on a PC: writes to the log file once a log
    /// folder is given, else to System.Diagnostics.Trace.
    /// </summary>
    public class TraceLoggerPC : TraceLogger
    {
        private static readonly object fileLock = new object();
        /// <summary>
        /// Null routes lines to Trace.
        /// </summary>
        private static string logFile;

        /// <summary>
        /// Makes the stack log into DeviceCommunicationLogs.log in the folder.
        /// </summary>
        public static void SetLogFolder(string folder)
        {
            // Creating the folder first keeps AppendAllText from failing on a missing directory.
            Directory.CreateDirectory(folder);
            logFile = Path.Combine(folder, GlobalConstants.DeviceComunicationLogsFolderName + ".log");
        }

        public override TraceLevel Level
        {
            // Always Verbose, so every level counts as enabled.
            get { return TraceLevel.Verbose; }
        }

        public override void WriteError(string format, params object[] args)
        {
            Write("ERROR", format, args);
        }

        public override void WriteWarning(string format, params object[] args)
        {
            Write("WARN", format, args);
        }

        public override void WriteInfo(string format, params object[] args)
        {
            Write("INFO", format, args);
        }

        public override void WriteVerbose(TraceLoggerStringBuilder errorBuilder)
        {
            // The builder runs here, and its text is passed as an argument so braces in it are not
            // read as format items.
            Write("VERBOSE", "{0}", errorBuilder());
        }

        public override void WriteVerbose(string format, params object[] args)
        {
            Write("VERBOSE", format, args);
        }

        public override void WriteSensitive(string format, params object[] args)
        {
            Write("SENSITIVE", format, args);
        }

        public override void WriteVoid(string format, params object[] args)
        {
            Write("VOID", format, args);
        }

        private static void Write(string level, string format, params object[] args)
        {
            string text;
            try
            {
                // With no arguments the format is used as it stands, so a plain message containing
                // braces does not throw.
                text = (args == null || args.Length == 0) ? format : String.Format(CultureInfo.InvariantCulture, format, args);
            }
            catch (FormatException)
            {
                // A malformed format string still logs its raw text instead of losing the line.
                text = format;
            }
            var line = String.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, text);
            if (logFile == null)
            {
                Trace.WriteLine(line);
                return;
            }
            // One static lock keeps lines from this process's threads from interleaving in the
            // file.
            lock (fileLock)
            {
                File.AppendAllText(logFile, line + Environment.NewLine);
            }
        }
    }
}
