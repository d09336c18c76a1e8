/*
 * Integration tests drive a DPDeviceService, built through Autofac with the radio communication
 * module, against virtual radios stored as .xpba files in a temporary folder. One fixture instance
 * is shared by every test in the "VirtualRadio" collection. It copies the sample radio, derives a
 * second radio with another serial number from the sample's decoded parts, adds an empty file,
 * zeroes the read, write and upgrade times, and starts the service. Most tests open an operation
 * session for a radio by serial number over OTAP, then read, write, upgrade or roll back, and
 * compare data blocks flattened across partitions. The service and files are shared, so the write
 * test changes WriteRadio for any later test, while the read tests use ReadRadio.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using Common.Communication.Simulator;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLib;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.DeviceDiscovery;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.Common.Proxy.CCCAdapter;
using Pritatro.Common.ProxyCore;
using Xunit;

namespace Pritatro.Tests.Communication
{
    /// <summary>
    /// The device service as the executor builds it (RadioCommunicationModule), started on a
    /// folder holding the shipped sample radio, a second radio made from it with CombineTool, and
    /// an empty .xpba file.
    /// </summary>
    public sealed class VirtualRadioFixture : IDisposable
    {
        /// <summary>
        /// Each serial number also names its radio's file, so the fixture writes ReadRadio +
        /// ".xpba" and WriteRadio + ".xpba" into Folder.
        /// </summary>
        public const string ReadRadio = "VR00000001";
        public const string WriteRadio = "VR00000002";

        /// <summary>
        /// A fresh GUID per fixture keeps separate runs from sharing files; Dispose deletes the
        /// folder recursively.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "vr_" + Guid.NewGuid().ToString("N"));
        public readonly PbaObject SamplePba;
        public readonly DPDeviceService Service;
        private readonly IContainer container;

        public VirtualRadioFixture()
        {
            // Walks up from the test binary directory, one parent at a time, until a directory
            // containing "Common.Communication.Simulator" is found; the sample radio is read from
            // there.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "Common.Communication.Simulator")))
            {
                dir = dir.Parent;
            }
            var sample = File.ReadAllBytes(Path.Combine(dir.FullName, "Common.Communication.Simulator", "VirtualRadios", ReadRadio + ".xpba"));
            // Decode splits the file into parts: part 0 is deserialized as the PBA and part 1 as a
            // DeviceInfo, and the second radio is that DeviceInfo with its serial number replaced.
            var parts = CombineTool.Decode(sample);
            SamplePba = PbaObject.DeserializeFromBytes(parts[0]);
            var second = (DeviceInfo)CombineTool.ByteArrayToObject(parts[1]);
            second.SerialNumber = WriteRadio;

            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Path.Combine(Folder, ReadRadio + ".xpba"), sample);
            // The second file keeps the sample's PBA bytes unchanged and re-encodes them with the
            // renamed DeviceInfo in the same two-part order.
            File.WriteAllBytes(Path.Combine(Folder, WriteRadio + ".xpba"), CombineTool.Encode(new[] { parts[0], CombineTool.ObjectToByteArray(second) }));
            File.WriteAllBytes(Path.Combine(Folder, "empty.xpba"), new byte[0]);

            // These are static settings, so zero applies to every virtual radio in the process,
            // not only this fixture's.
            VRDefinitions.ReadTime = VRDefinitions.WriteTime = VRDefinitions.UpgradeTime = 0;
            // Like the times above, this is assigned before the service is resolved and started.
            Globals.VRPath = Folder;
            var builder = new ContainerBuilder();
            builder.RegisterModule(new RadioCommunicationModule { DeviceFamilySet = ProductFamily.ASTRO25 });
            builder.RegisterInstance<ICommonLog>(new SilentLog());
            // SingleInstance makes Resolve return one service owned by the container, which
            // Dispose releases after stopping it.
            builder.RegisterType<DPDeviceService>().AsSelf().SingleInstance();
            container = builder.Build();
            Service = container.Resolve<DPDeviceService>();
            Service.StartService(ProductFamily.ASTRO25);
        }

        /// <summary>
        /// The device info a job builds for an OTAP radio; waits for the background scan.
        /// </summary>
        public DeviceInfo OtapRadio(string serial)
        {
            // Polls at most 100 times with 100 ms sleeps, about 10 seconds, until the manager
            // buffers an OTAP device with this serial. If it never appears, the method returns
            // anyway and the session call that follows decides the outcome.
            for (int i = 0; i < 100 && VirtualDeviceManager.Instance.GetBufferedDevices(ConnectionType.Otap, serial).Count == 0; i++)
            {
                Thread.Sleep(100);
            }
            // The returned DeviceInfo carries only the serial number and the OTAP connection type.
            return new DeviceInfo { SerialNumber = serial, ConnectionInfo = new ConnectionInfo { ConnectionType = ConnectionType.Otap } };
        }

        public void Dispose()
        {
            // The service is stopped first, then the container disposed, then the folder and its
            // files removed.
            Service.Stop();
            container.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// In xUnit, a collection fixture is built once for all classes marked
    /// [Collection("VirtualRadio")], and tests in one collection do not run in parallel with each
    /// other.
    /// </summary>
    [CollectionDefinition("VirtualRadio")]
    public class VirtualRadioCollection : ICollectionFixture<VirtualRadioFixture>
    {
    }

    [Collection("VirtualRadio")]
    public class VirtualRadioTests
    {
        private readonly VirtualRadioFixture fx;

        public VirtualRadioTests(VirtualRadioFixture fixture)
        {
            fx = fixture;
        }

        /// <summary>
        /// Concatenates the blocks of all partitions in order, so comparisons ignore where
        /// partition boundaries fall. Assert.Equal on the resulting byte[][] compares element by
        /// element.
        /// </summary>
        private static byte[][] Blocks(PbaObject pba)
        {
            return pba.CodeplugData.DataPartitions.SelectMany(p => p.DataBlocks).Select(b => b.Data).ToArray();
        }

        [Fact]
        public void DiscoversVirtualRadiosFromXpbaFiles()
        {
            // An OTAP radio is not announced by the scan; asking for it by serial number attaches it.
            using (var op = fx.Service.CreateOperationService(fx.OtapRadio(VirtualRadioFixture.ReadRadio), null, RadioOperation.Read, 1, new SessionParameter(0, false), false))
            {
                var info = op.ReadExtendedDeviceInfoWithRetry(1, RadioOperation.Read);
                Assert.IsType<AstroDeviceInfo>(info);
                Assert.Equal("H98UCF9PW6AN", info.ModelNumber);
                Assert.StartsWith("VR_", info.RadioID);
            }
            var listed = fx.Service.ListConnectedDevices(ConnectionType.Otap);
            Assert.Contains(listed, d => d.SerialNumber == VirtualRadioFixture.ReadRadio);
            // Only the OTAP list is expected to hold the virtual radio; the USB list must be
            // empty.
            Assert.Empty(fx.Service.ListConnectedDevices(ConnectionType.USB));
        }

        [Fact]
        public void ReadReturnsTheRadiosStoredPba()
        {
            using (var op = fx.Service.CreateOperationService(fx.OtapRadio(VirtualRadioFixture.ReadRadio), null, RadioOperation.RI_RADIO_RAW_READ, 1, new SessionParameter(0, true), false))
            {
                var pba = op.ReadDevice(new PbaObject(), RadioOperation.RI_RADIO_RAW_READ, false);
                Assert.Equal(fx.SamplePba.CodeplugData.CPVersion, pba.CodeplugData.CPVersion);
                Assert.Equal(Blocks(fx.SamplePba), Blocks(pba));
            }
        }

        [Fact]
        public void ReadBlocksFindsBlocksInEveryPartition()
        {
            Pritatro.Common.Communication.IRadioProfile profile = null;
            // The profile is captured only if deviceAttached fires inside AttachDevice, because
            // the handler is removed on the next line.
            DeviceEventHandler attached = (s, e) => profile = e.RadioInfoSet[0];
            VirtualDeviceDetector.Instance().deviceAttached += attached;
            VirtualDeviceDetector.Instance().AttachDevice(ConnectionType.Otap, VirtualRadioFixture.ReadRadio);
            VirtualDeviceDetector.Instance().deviceAttached -= attached;
            // The radio is given a second partition holding the last block.
            var image = PbaObject.DeserializeFromBytes(fx.SamplePba.SerializeToBytes());
            var blocks = image.CodeplugData.DataPartitions[0].DataBlocks;
            var last = blocks[blocks.Count - 1];
            blocks.Remove(last);
            // If partition 0 held N blocks, it now holds N−1 and the new partition 2 holds only
            // the removed last block.
            image.CodeplugData.DataPartitions.Add(new DataPartition { PartitionID = 2, DataBlocks = new List<DataBlock> { last } });
            var device = new VirtualTorlalioDevice(profile);
            device.Init(null, RadioOperation.Read, new NoProgress());
            device.WriteDevice(image, null);

            // The header names the moved block by type and ID, so a correct result is exactly that
            // one block, found outside partition 0.
            var read = device.ReadBlocks(new[] { new IshHeader(0, last.BlockType, last.BlockID) });

            Assert.Equal(new[] { last.Data }, Blocks(read));
        }

        [Fact]
        public void WriteAndUpgradeReplaceWhatALaterReadReturns()
        {
            var radio = fx.OtapRadio(VirtualRadioFixture.WriteRadio);
            var written = PbaObject.DeserializeFromBytes(fx.SamplePba.SerializeToBytes());
            // Replacing the first block with the two bytes 9, 9 makes the readback differ from the
            // sample, so equality shows the write was stored.
            written.CodeplugData.DataPartitions[0].DataBlocks[0].Data = new byte[] { 9, 9 };
            var events = new List<CCCDeviceEventArgs>();
            // The same delegate instance is used to subscribe and unsubscribe, so removal really
            // detaches it.
            DPDeviceService.CCCEventCallback onEvent = events.Add;
            fx.Service.DeviceEventCallback += onEvent;
            using (var op = fx.Service.CreateOperationService(radio, null, RadioOperation.RI_RADIO_WRITE, 1, new SessionParameter(0, true), true))
            {
                op.WriteDevice(written, RadioOperation.RI_RADIO_WRITE, false);
            }
            fx.Service.DeviceEventCallback -= onEvent;
            Assert.Equal(Blocks(written), Blocks(ReadBack(radio)));
            // The written radio restarts: its loss reaches the device service's subscribers.
            Assert.Contains(events, e => e.EvtType == CCCDeviceEventType.DeviceDetached && e.DevInfo.SerialNumber == VirtualRadioFixture.WriteRadio);

            // The upgrade starts from the written image and adds one firmware entry. Single() then
            // requires the readback to hold exactly one memory image.
            var upgrade = PbaObject.DeserializeFromBytes(written.SerializeToBytes());
            upgrade.UpdateData.MemoryImages.Add(new RadioImage(RadioImage.UpdateFileType.FIRMWARE, "fw.bin"));
            using (var op = fx.Service.CreateOperationService(radio, null, RadioOperation.RW_WRITE_WIRELESS_FW, 1, new SessionParameter(0, true), true))
            {
                op.UpdateFw(upgrade, RadioOperation.RW_WRITE_WIRELESS_FW, true);
            }
            Assert.Equal("fw.bin", ReadBack(radio).UpdateData.MemoryImages.Single().FilePath);

            // A job that fails rolls back: the session then closes with pending deploy, and the
            // radio comes back as the session left it.
            using (var op = fx.Service.CreateOperationService(radio, null, RadioOperation.RI_RADIO_WRITE, 1, new SessionParameter(0, true), true))
            {
                op.WriteDevice(written, RadioOperation.RI_RADIO_WRITE, false);
                op.RollbackDeviceChange();
            }
            // Only the data blocks are compared here, not UpdateData.
            Assert.Equal(Blocks(written), Blocks(ReadBack(radio)));
        }

        [Fact]
        public void SessionOnAnUnknownRadioFailsAsNotConnected()
        {
            // An unknown serial is rejected when the session is created, before any read is
            // attempted.
            var ex = Assert.Throws<CommonException>(() => fx.Service.CreateOperationService(new DeviceInfo { SerialNumber = "NO_SUCH_RADIO", ConnectionInfo = new ConnectionInfo { ConnectionType = ConnectionType.Otap } }, null, RadioOperation.Read, 1, new SessionParameter(0, false), false));
            Assert.Equal(CommonErrorCode.DEVICE_NOT_CONNECT_ERROR, ex.ErrorCode);
        }

        [Fact]
        public void ReadAfterAFailedSessionSwitchReopensTheSession()
        {
            var radio = fx.OtapRadio(VirtualRadioFixture.ReadRadio);
            using (var op = fx.Service.CreateOperationService(radio, null, RadioOperation.Read, 1, new SessionParameter(0, false), false))
            {
                // The session keeps this same DeviceInfo object, so renaming it makes the next
                // read target a radio that does not exist. Restoring the name lets the following
                // read succeed on the same session.
                radio.SerialNumber = "NO_SUCH_RADIO";
                Assert.Throws<CommonException>(() => op.ReadDevice(null, RadioOperation.FragmentRead, false));
                radio.SerialNumber = VirtualRadioFixture.ReadRadio;
                Assert.Equal(Blocks(fx.SamplePba), Blocks(op.ReadDevice(null, RadioOperation.FragmentRead, false)));
            }
        }

        /// <summary>
        /// A progress sink that ignores every call, passed to Init in the partition test.
        /// </summary>
        private sealed class NoProgress : IProgressIndicator
        {
            public void SetCurrentScope(int index, int count) { }
            public void UpdateProgress(double fraction) { }
            public void UpdateProgress(double fraction, ProgressStatus status) { }
        }

        /// <summary>
        /// Opens a fresh read session for each call and closes it through using even if the read
        /// throws, so each readback reflects what the radio currently stores.
        /// </summary>
        private PbaObject ReadBack(DeviceInfo radio)
        {
            using (var op = fx.Service.CreateOperationService(radio, null, RadioOperation.Read, 1, new SessionParameter(0, false), false))
            {
                return op.ReadDevice(null, RadioOperation.Read, false);
            }
        }
    }
}
