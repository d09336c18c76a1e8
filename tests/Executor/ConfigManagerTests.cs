/*
 * Each test runs InitializeApplicationSettings over a fresh AppConfiguration and ConfigFileManager
 * with a set of switches, then reads the result from the config and from Globals. Dispose puts
 * back the Globals values that the switches overwrite. Sharing the VirtualRadio collection stops
 * these tests from running in parallel with the other tests in that collection, which also rely on
 * Globals.VRPath.
 */
using System;
using System.IO;
using System.Linq;
using Pritatro.Common.AstroPOP25RMExecutorService;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Xunit;

namespace Pritatro.Tests.Executor
{
    /// <summary>
    /// The executor's configuration as start-up builds it: settings, the saved user file, then the
    /// switches (an executor ID keeps the shared user file unwritten).
    /// </summary>
    [Collection("VirtualRadio")]
    public class ConfigManagerTests : IDisposable
    {
        readonly AppConfiguration config = new AppConfiguration();
        /// <summary>
        /// Captured when the class is built, so Dispose can restore the folder that a /VRPath
        /// switch replaces.
        /// </summary>
        readonly string vrPath = Globals.VRPath;

        public void Dispose()
        {
            // The virtual radio tests of this collection keep their folder in Globals.VRPath.
            Globals.ExecutorID = Globals.LogPath = string.Empty;
            Globals.VRPath = vrPath;
        }

        /// <summary>
        /// Every call creates new managers but writes into the same config object. The file manager
        /// is returned so a test can save the user file and then start up again on that config.
        /// </summary>
        ConfigFileManager Initialize(params string[] args)
        {
            var fileManager = new ConfigFileManager(config);
            new ConfigManager(fileManager, config).InitializeApplicationSettings(args);
            return fileManager;
        }

        [Fact]
        public void SwitchesOverrideTheSettings()
        {
            // /console selects ConsoleMode and /TestMode selects the DataCaptureCaseTest accessor
            // mode. The other switches set the PN mode, the connection methods and three Globals
            // paths or IDs.
            Initialize("/console", "/TestMode", "/DPPNMode=Daemon", "/ConnectionMethods=34", "/ID=\"Exec1\"", "/LogPath=/tmp/Logs", "/VRPath=/tmp/vr");

            Assert.Equal(RunningMode.ConsoleMode, config.RunningMode);
            Assert.Equal(ServerAccessorMode.DataCaptureCaseTest, config.ServerAccessorMode);
            Assert.Equal(PNMode.Daemon, config.PNMode);
            Assert.Equal(34, config.ConnectionMethods);
            // Values come back lower-cased, quotes stripped.
            Assert.Equal("exec1", Globals.ExecutorID);
            Assert.Equal("/tmp/logs", Globals.LogPath);
            Assert.Equal("/tmp/vr", Globals.VRPath);
        }

        [Fact]
        public void NoSwitchIsLaunchedModeAndSettingsGiveTheRest()
        {
            // Without /console the running mode falls back to LaunchedMode. The polling interval
            // of 5000 and the two cache thresholds come from the settings file.
            Initialize("/ID=x");

            Assert.Equal(RunningMode.LaunchedMode, config.RunningMode);
            Assert.Equal(ServerAccessorMode.Default, config.ServerAccessorMode);
            Assert.Equal(5000, config.DevicePollingInterval);
            Assert.Equal(2, config.CacheThresholds.Count);
        }

        [Fact]
        public void AnUnparsableSwitchStopsStartUp()
        {
            // The two parse failures surface differently. A bad /DPPNMode value becomes a plain
            // Exception whose message names the value, while a non-numeric /ConnectionMethods
            // becomes a FormatException.
            Assert.Equal("Invalid commandline args: bogus", Assert.Throws<Exception>(() => Initialize("/ID=x", "/DPPNMode=bogus")).Message);
            Assert.Throws<FormatException>(() => Initialize("/ID=x", "/ConnectionMethods=two"));
        }

        [Fact]
        public void LoggingSavedAsOffStaysOffAtTheNextStart()
        {
            // The user file and its backup are shared: keep what was there and put it back.
            var files = new[] { "user.config", "user.config.backup" }.Select(f => Path.Combine(config.ConfigFileFolder, f)).ToArray();
            // A null entry marks a file that did not exist before, so finally deletes it instead
            // of writing it back.
            var kept = files.Select(f => File.Exists(f) ? File.ReadAllBytes(f) : null).ToArray();
            try
            {
                var fileManager = Initialize("/ID=x");
                config.LogEnable = false;
                fileManager.SaveConfigFile();

                // A second start-up on the same config reads the saved user file, so LogEnable
                // comes back false and not at its default.
                Initialize("/ID=x");

                Assert.False(config.LogEnable);
            }
            finally
            {
                for (var i = 0; i < files.Length; i++)
                {
                    if (kept[i] == null)
                    {
                        File.Delete(files[i]);
                    }
                    else
                    {
                        File.WriteAllBytes(files[i], kept[i]);
                    }
                }
            }
        }
    }
}
