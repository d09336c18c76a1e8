/*
 * Reads command-line switches of the form /Name=value, and bare flags, into AppConfiguration and
 * the static Globals. Process handles the value switches and test mode, and GetRunningMode picks
 * console, service or launched mode. Both rely on FindAndRemoveArgument, which matches names
 * case-insensitively and returns null when a switch is absent, so a setting changes only when its
 * switch is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;

namespace Pritatro.Common.AstroPOP25RMExecutorService
{
    internal class CommandlineArgsParser
    {
        private const string JPInstallFolderName = "RM Job Processor";

        private const string CPSPath = "/CPSPath=";
        private const string DPMode = "/DPMode=";
        private const string DPPNMode = "/DPPNMode=";
        private const string ConsoleMode = "/console";
        private const string ServiceMode = "/svc";
        private const string TestMode = "/TestMode";
        private const string ConnectionTypes = "/ConnectionMethods=";
        private const string DpRepeatCount = "/DPRepeatCount=";
        private const string ExecutorID = "/ID=";
        private const string UserConfig = "/UserConfig=";
        private const string VRPath = "/VRPath=";
        private const string LogPath = "/LogPath=";
        private const string TestRunTimes = "/TestRunTimes=";

        /// <summary>
        /// ConfigManager calls this after user.config has been read, so a switch given here
        /// overrides the stored value. Missing switches leave existing values alone, except
        /// ServerAccessorMode and ServerHostType, which are set on every call.
        /// </summary>
        internal static void Process(string[] arguments, AppConfiguration appConfiguration)
        {
            var args = arguments.ToList();

            ////// Setting _testMode
            if (FindAndRemoveArgument(TestMode, args) != null)
            {
                appConfiguration.ServerAccessorMode = ServerAccessorMode.DataCaptureCaseTest;

                // TestRunTimes is only looked at in test mode; a non-numeric value makes
                // Convert.ToInt32 throw FormatException.
                var testRunTimes = FindAndRemoveArgument(TestRunTimes, args);
                if(testRunTimes != null)
                {
                    appConfiguration.TestRunTimes = Convert.ToInt32(testRunTimes);
                }
            }
            else
            {
                appConfiguration.ServerAccessorMode = ServerAccessorMode.Default;
            }

            // hostType is always Host5611, so HasValue is true and ServerHostType is always
            // overwritten with Host5611.
            ServerHostType? hostType = ServerHostType.Host5611;
            if(hostType.HasValue)
            {
                appConfiguration.ServerHostType = hostType.Value;
            }

            string pnModeStr = FindAndRemoveArgument(DPPNMode, args);
            if (pnModeStr != null)
            {
                // Parsed case-insensitively, so /DPPNMode=withpn gives PNMode.WithPN; an unknown
                // name throws.
                appConfiguration.PNMode = GetConfigValue<PNMode>(pnModeStr);
            }

            string connectionMethodsArg = FindAndRemoveArgument(ConnectionTypes, args);
            if (connectionMethodsArg != null)
            {
                // Non-numeric text throws FormatException here, unlike DPRepeatCount below.
                appConfiguration.ConnectionMethods = Convert.ToInt32(connectionMethodsArg);
            }

            var dpRepeatCountArg = FindAndRemoveArgument(DpRepeatCount, args);
            if (dpRepeatCountArg != null)
            {
                // A value that does not parse falls back to 1 instead of throwing, so
                // /DPRepeatCount=abc gives 1.
                appConfiguration.DpRepeatCount = int.TryParse(dpRepeatCountArg, out int count) ? count : 1;
            }

            ////// Process Executor ID
            var executorIDArg = FindAndRemoveArgument(ExecutorID, args);
            if (executorIDArg != null)
            {
                // The value arrives lowercased from FindAndRemoveArgument, and leading and
                // trailing quotes are stripped, so /ID="Exec7" ends up as exec7.
                Globals.ExecutorID = executorIDArg.TrimStart('\"').TrimEnd('\"');
            }

            var userConfigArg = FindAndRemoveArgument(UserConfig, args);
            if (userConfigArg != null)
            {
                Globals.UserConfig = userConfigArg.TrimStart('\"').TrimEnd('\"');
            }

            ////Set VRPath
            var vrPath = FindAndRemoveArgument(VRPath, args);
            if (vrPath != null)
            {
                Globals.VRPath = vrPath.TrimStart('\"').TrimEnd('\"');
            }

            ///// Set LogPath
            var LogPathArg = FindAndRemoveArgument(LogPath, args);
            if (LogPathArg != null)
            {
                Globals.LogPath = LogPathArg.TrimStart('\"').TrimEnd('\"');
            }
        }

        /// <summary>
        /// Console wins over service if both flags are given; with neither, LaunchedMode is
        /// returned, so the result is never null.
        /// </summary>
        internal static RunningMode? GetRunningMode(List<string> args)
        {
            RunningMode? runningMode = null;

            if (FindAndRemoveArgument(ConsoleMode, args) != null)
            {
                runningMode = RunningMode.ConsoleMode;
            }
            else if (FindAndRemoveArgument(ServiceMode, args) != null)
            {
                runningMode = RunningMode.ServiceMode;
            }
            else
            {
                runningMode = RunningMode.LaunchedMode;
            }

            return runningMode;
        }

        /// <summary>
        /// Checks every argument and keeps the last match, so a repeated switch takes its final
        /// value. Matching is by prefix after lowercasing both sides. The returned text is the
        /// whole argument lowercased, with every occurrence of the name removed: /LogPath=C:\Logs
        /// becomes c:\logs. A bare flag such as /console returns an empty string, which callers
        /// treat as present because only null means absent. The list passed in is not modified.
        /// </summary>
        private static string FindAndRemoveArgument(string name, List<string> args)
        {
            string result = null;

            var argName = name;

            foreach (var arg in args)
            {
                //// make it to be case insensitive
                if (arg.ToLower().StartsWith(argName.ToLower()))
                {
                    result = arg.ToLower().Replace(argName.ToLower(), string.Empty);
                }
            }

            return result;
        }

        /// <summary>
        /// Case-insensitive enum parse; Enum.TryParse also accepts numeric strings. Anything else
        /// throws a plain Exception naming the bad value.
        /// </summary>
        private static T GetConfigValue<T>(string value)
            where T : struct
        {
            var result = new T();

            if (!Enum.TryParse(value, true, out result))
            {
                throw new Exception("Invalid commandline args: " + value);
            }

            return result;
        }
    }
}
