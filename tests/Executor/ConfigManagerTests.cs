using System;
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
        readonly string vrPath = Globals.VRPath;

        public void Dispose()
        {
            // The virtual radio tests of this collection keep their folder in Globals.VRPath.
            Globals.ExecutorID = Globals.LogPath = string.Empty;
            Globals.VRPath = vrPath;
        }

        void Initialize(params string[] args)
        {
            new ConfigManager(new ConfigFileManager(config), config).InitializeApplicationSettings(args);
        }

        [Fact]
        public void SwitchesOverrideTheSettings()
        {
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
            Initialize("/ID=x");

            Assert.Equal(RunningMode.LaunchedMode, config.RunningMode);
            Assert.Equal(ServerAccessorMode.Default, config.ServerAccessorMode);
            Assert.Equal(5000, config.DevicePollingInterval);
            Assert.Equal(2, config.CacheThresholds.Count);
        }

        [Fact]
        public void AnUnparsableSwitchStopsStartUp()
        {
            Assert.Equal("Invalid commandline args: bogus", Assert.Throws<Exception>(() => Initialize("/ID=x", "/DPPNMode=bogus")).Message);
            Assert.Throws<FormatException>(() => Initialize("/ID=x", "/ConnectionMethods=two"));
        }
    }
}
