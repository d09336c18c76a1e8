using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.RMServer;
using Pritatro.Common.UIController;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.JobServiceAccessor;
using Xunit;

namespace Pritatro.Tests.RMServer
{
    /// <summary>
    /// The RM server client without a server; its package cache (Configuration.Storage) under Globals.LogPath, a temp folder.
    /// </summary>
    public class ServerClientTests
    {
        static ServerClientTests()
        {
            Globals.LogPath = Path.Combine(Path.GetTempPath(), "PritatroTests-" + Guid.NewGuid());
            Directory.CreateDirectory(Globals.LogPath);
        }

        private static AppConfiguration Config() => new AppConfiguration
        {
            ServerHostType = ServerHostType.Server,
            RmServerIp = "127.0.0.1",
            RmServerPort = "1",
            PACsType = PACType.ASTRO,
            MaxShareChannelCount = 1,
            MaxDataChannelCount = 1,
            ServerInteractRetry = 0,
            CacheThresholds = new List<CacheThreshold>(),
            CacheClearInterval = TimeSpan.FromDays(1),
        };

        private static string Cache(string id, byte[] data)
        {
            // Writes data encrypted under its id, at the path the downloader uses for that id.
            var path = Downloader.GetCacheFilePath(id, null);
            using (var file = File.Create(path))
            using (var crypto = PackageCrypto.Instance.CreateEncryptStream(id, file))
            {
                crypto.Write(data, 0, data.Length);
            }
            return path;
        }

        [Fact]
        public void CachedJobPackagesAreDecryptedForTheJob()
        {
            var log = new TestLog();
            var config = Config();
            var persistent = Guid.NewGuid().ToString();
            var inMemory = Guid.NewGuid().ToString();
            // 100000 bytes cycling through 0 to 255.
            var data1 = Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray();
            var data2 = new byte[] { 1, 2, 3 };
            // The cached file's first 16 bytes differ from the plain data, showing it is stored
            // encrypted.
            Assert.NotEqual(data1.Take(16), File.ReadAllBytes(Cache(persistent, data1)).Take(16));
            Cache(inMemory, data2);

            var job = Guid.NewGuid().ToString();
            // Channels feed the download items, which feed the depository.
            var depository = new PackagesDepository(new DownloadItems(new ChannelManagement(config, null, log), config, log), config, log);
            var ar = depository.Apply(job, new[]
            {
                new KeyValuePair<string, DownlaodItemParam>(persistent, new DownlaodItemParam()),
                new KeyValuePair<string, DownlaodItemParam>(inMemory, new DownlaodItemParam { NeedPersistent = false }),
            });

            // AsyncState holds one entry per requested item in order: null for the persistent one,
            // written decrypted into the job folder, and the decrypted bytes for the in-memory
            // one.
            Assert.True(ar.AsyncWaitHandle.WaitOne(20000));
            var buffers = Assert.IsType<List<byte[]>>(ar.AsyncState);
            Assert.Equal(data1, File.ReadAllBytes(Path.Combine(Configuration.StorageJobFolder(job), persistent)));
            Assert.Null(buffers[0]);
            Assert.Equal(data2, buffers[1]);

            // Clearing the job's temporary data removes its folder under Storage.
            depository.ClearTemporary(job);
            Assert.False(Directory.Exists(Path.Combine(Configuration.Storage, job)));
        }

        [Fact]
        public async Task OneDownloadServesEveryCallerOfTheSameFile()
        {
            // Unset, so the first download's thread stops inside its "Downloading file" log call.
            var log = new TestLog { BlockDownloads = new ManualResetEventSlim(false) };
            var config = Config();
            var items = new DownloadItems(new ChannelManagement(config, null, log), config, log);
            var id = Guid.NewGuid().ToString();

            var first = Task.Run(() => items.Download(id, null));
            // Waits until the first download has logged its start and is held.
            Assert.True(log.DownloadStarted.Wait(10000));
            var second = Task.Run(() => items.Download(id, null));
            // The second call has not finished within 500 ms, so it waits on the first download.
            Assert.NotSame(second, await Task.WhenAny(second, Task.Delay(500)));

            log.BlockDownloads.Set();
            // No server answers here: the one download fails, and the waiting caller gets its result.
            await Assert.ThrowsAnyAsync<Exception>(() => first);
            Assert.False(await second);
            // The failed download's result reaches the waiting caller as false, and only one
            // download was ever started.
            Assert.Equal(1, log.Downloads);
        }

        [Fact]
        public void AskingAgainForAJobsPackagesWhileTheyDownloadFailsTheSecondAskAtOnce()
        {
            var log = new TestLog { BlockDownloads = new ManualResetEventSlim(false) };
            var config = Config();
            var channels = new ChannelManagement(config, null, log);
            var depository = new PackagesDepository(new DownloadItems(channels, config, log), config, log);
            var accessor = new DPServerAccessor(channels, new GUIClientManager(null, config, log), depository, config, log);
            var job = Guid.NewGuid().ToString();
            var items = new[] { new KeyValuePair<string, DownlaodItemParam>(Guid.NewGuid().ToString(), new DownlaodItemParam()) };

            accessor.AsyncDownloadPackages(job, items);
            Assert.True(log.DownloadStarted.Wait(10000));
            // Asked while the first request is still held; the answer comes back already completed
            // with a CommonException as its AsyncState.
            var second = accessor.AsyncDownloadPackages(job, items);
            log.BlockDownloads.Set();

            Assert.NotNull(second);
            Assert.True(second.IsCompleted);
            Assert.IsType<CommonException>(second.AsyncState);
        }

        [Fact]
        public void EveryChannelTypeCallersAskForReachesAPool()
        {
            var log = new TestLog();
            var config = Config();
            var channels = new ChannelManagement(config, null, log);
            // Eight channel types, each expected to fail with RMConnectivityError.
            foreach (var type in new[] { ChannelType.Main, ChannelType.GUI, ChannelType.Share, ChannelType.DPRPType, ChannelType.HTTP, ChannelType.HTTPS, ChannelType.Data, ChannelType.RM })
            {
                // Every pool tries to open a channel (which this platform refuses) rather than giving no channel.
                Assert.Equal(CommonErrorCode.RMConnectivityError, Assert.Throws<CommonException>(() => channels.OpenChannel(type)).ErrorCode);
            }
        }

        [Fact]
        public void ConnectingWhereThePlatformIsRefusedReportsTheServerDisconnected()
        {
            var log = new TestLog();
            var config = Config();
            var accessor = new DPServerAccessor(new ChannelManagement(config, null, log), new GUIClientManager(null, config, log), null, config, log);
            var disconnected = new ManualResetEventSlim(false);
            accessor.ServerConnectEventHandler += (sender, e) => { if (!e.ServerConnected) disconnected.Set(); };
            // Clears the connection flag before connecting.
            Globals.bRMServerConnected = null;

            // Connect returns true; the disconnection is reported afterwards through
            // ServerConnectEventHandler.
            Assert.True(accessor.Connect());
            Assert.True(disconnected.Wait(20000));
            // The monitor tried to reconnect, logged the refusal and goes on (it retries every minute).
            Assert.True(log.ReconnectFailed.Wait(20000));
            Assert.False(accessor.Testavailble());
        }

        private class TestLog : ICommonLog
        {
            /// <summary>
            /// Null unless a test sets it, so by default downloads are not held.
            /// </summary>
            public ManualResetEventSlim BlockDownloads;
            public readonly ManualResetEventSlim DownloadStarted = new ManualResetEventSlim(false);
            public int Downloads;

            public readonly ManualResetEventSlim ReconnectFailed = new ManualResetEventSlim(false);

            public void Loging(string content, LogLevel level = LogLevel.Debug)
            {
                // Hooks are chosen by ordinal prefix match on the log message.
                if (content.StartsWith("_connect2JobServer got an exception", StringComparison.Ordinal))
                {
                    ReconnectFailed.Set();
                }
                if (content.StartsWith("[Downloader] Downloading file", StringComparison.Ordinal))
                {
                    // Downloads may log from other threads, so the count is incremented atomically
                    // before signalling the start and then, if set, waiting on BlockDownloads.
                    Interlocked.Increment(ref Downloads);
                    DownloadStarted.Set();
                    BlockDownloads?.Wait();
                }
            }

            /// <summary>
            /// Exceptions and trace lines are ignored.
            /// </summary>
            public void Loging(Exception ex)
            {
            }

            public void LogTrace(string content)
            {
            }
        }
    }
}
