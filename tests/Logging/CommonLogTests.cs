/*
 * Tests that CommonLog.Instance writes lines and exceptions to the log file and drops those below
 * AppConfiguration.Instance.LogLevel. The static constructor points Globals.LogPath at a fresh
 * temp folder before any test logs, and LogFile reads the file named from the PACs type and host
 * type in the current log folder. Both tests change process-wide settings, and the "Log directory"
 * collection keeps xUnit from running them in parallel with other tests in that collection.
 */
using System;
using System.IO;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.LogUtility;
using Pritatro.Executor.CommonUtility;
using Xunit;

namespace Pritatro.Tests.Logging
{
    /// <summary>
    /// Logs through the process-wide CommonLog into a log folder set by Globals.LogPath.
    /// </summary>
    [Collection("Log directory")]
    public class CommonLogTests
    {
        static CommonLogTests()
        {
            Globals.LogPath = Path.Combine(Path.GetTempPath(), "commonlog-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Globals.LogPath);
            // Trace lets every level through by default.
            AppConfiguration.Instance.LogLevel = (int)LogLevel.Trace;
        }

        static string LogFile()
        {
            string name = AppConfiguration.Instance.PACsType.ToString().ToUpperInvariant() + "_" + AppConfiguration.Instance.ServerHostType;
            string file = Path.Combine(LoggerUtil.GetCurrentLogFolderPath(LogManager.LogDirectory), name + ".log");
            // An empty string when no file exists yet, so a test fails on its content assertion
            // instead of throwing.
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        [Fact]
        public void Line_and_exception_land_in_the_log_file()
        {
            AppConfiguration.Instance.LogLevel = (int)LogLevel.Trace;

            CommonLog.Instance.Loging("job 42 started", LogLevel.INFORMATION);
            CommonLog.Instance.Loging(new InvalidOperationException("radio gone"));

            string log = LogFile();
            Assert.Contains("job 42 started", log);
            Assert.Contains("System.InvalidOperationException: radio gone", log);
        }

        [Fact]
        public void Levels_below_the_configured_level_are_dropped()
        {
            // With Warn configured, DEBUG is below the level and must not appear, while WARNING
            // must.
            AppConfiguration.Instance.LogLevel = (int)LogLevel.Warn;

            CommonLog.Instance.Loging("chatty detail", LogLevel.DEBUG);
            CommonLog.Instance.Loging("disk almost full", LogLevel.WARNING);

            string log = LogFile();
            Assert.DoesNotContain("chatty detail", log);
            Assert.Contains("disk almost full", log);
            // Puts Trace back, since the level is shared by the whole process.
            AppConfiguration.Instance.LogLevel = (int)LogLevel.Trace;
        }
    }
}
