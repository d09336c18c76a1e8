using System;
using System.Collections.Generic;
using System.Threading;
using Autofac;
using Pritatro.Common.AstroPOP25RMExecutorService;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLib;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.Common.ProxyCore;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.Tests.Communication;
using Xunit;

namespace Pritatro.Tests.Executor
{
    /// <summary>
    /// Server jobs for the virtual radios, run by the executor as Program builds it (default
    /// settings: OTAP, no presence server), the RM server replaced by a stand-in.
    /// </summary>
    [Collection("VirtualRadio")]
    public class ServerJobTests : IDisposable
    {
        readonly VirtualRadioFixture radios;
        readonly RMServerStandIn server = new RMServerStandIn();
        /// <summary>
        /// Holds reports seen so far by job UUID. A report for a different job, taken while
        /// waiting, stays here until Run is called for that job.
        /// </summary>
        readonly Dictionary<Guid, object> reports = new Dictionary<Guid, object>();
        readonly IAppManager appManager;
        readonly DPWorkItemManager workItems;
        readonly string vrPath = Globals.VRPath;

        public ServerJobTests(VirtualRadioFixture radios)
        {
            this.radios = radios;
            var container = Program.ConfigureApplicationAndCreateDependencyContainer(new[] { "/console", "/ID=test", "/VRPath=" + radios.Folder });
            var standIn = new ContainerBuilder();
            // One instance serves both interfaces, so every path the executor takes reaches the
            // same queue and the same Reports.
            standIn.RegisterInstance(server).As<IDPServerAccessor>().As<IExecutorJobService>();
#pragma warning disable 618 // Update: the one way to replace a registration of a built container
            standIn.Update(container);
#pragma warning restore 618
            appManager = container.Resolve<IAppManager>();
            workItems = container.Resolve<DPWorkItemManager>();
        }

        public void Dispose()
        {
            appManager.Stop();
            Globals.bNormalExit = false;
            Globals.bRMServerConnected = null;
            Globals.ExecutorID = string.Empty;
            Globals.VRPath = vrPath;
        }

        [Fact]
        public void ReadWriteAndUnknownRadioJobsEndAtTheServer()
        {
            // The write radio's stored xpba decodes into parts. Part 0 is the PBA, and its first
            // data block is replaced with 7, 7, 7 before re-encoding with part 1 unchanged. The
            // program job receives this as the last PBA, and the final checks look for those bytes
            // in what the job uploads.
            var parts = CombineTool.Decode(System.IO.File.ReadAllBytes(System.IO.Path.Combine(radios.Folder, VirtualRadioFixture.WriteRadio + ".xpba")));
            var written = PbaObject.DeserializeFromBytes(parts[0]);
            written.CodeplugData.DataPartitions[0].DataBlocks[0].Data = new byte[] { 7, 7, 7 };
            server.LastPba = CombineTool.Encode(new[] { written.SerializeToBytes(), parts[1] });
            // Two read jobs in one list: without presence both radios are on one site.
            var read = server.AddJob(VirtualRadioFixture.ReadRadio, 11, TaskType.READ);
            var secondRead = server.AddJob(VirtualRadioFixture.WriteRadio, 14, TaskType.READ);
            appManager.Start();

            // A read job's result carries its DeviceInfo in the uploaded xpba, so each read is
            // matched to its radio by serial number.
            Assert.Equal(VirtualRadioFixture.ReadRadio, SerialNumberUploaded(Run(read)));
            Assert.Equal(VirtualRadioFixture.WriteRadio, SerialNumberUploaded(Run(secondRead)));
            var writeResult = Assert.IsType<UpdateDPJobData>(Run(server.AddJob(VirtualRadioFixture.WriteRadio, 12, TaskType.PROGRAM, Guid.NewGuid())));
            Assert.False(writeResult.IsIdenticalWrite);
            var uploaded = PbaObject.DeserializeFromBytes(CombineTool.Decode(writeResult.XpbaData)[0]);
            Assert.Equal(new byte[] { 7, 7, 7 }, uploaded.CodeplugData.DataPartitions[0].DataBlocks[0].Data);
            // A serial number with no virtual radio behind it ends in JobFailed with
            // DEVICE_NOT_CONNECT_ERROR instead of a FinishJob report.
            Assert.Equal(CommonErrorCode.DEVICE_NOT_CONNECT_ERROR, Run(server.AddJob("VR_NONE", 13, TaskType.READ)));
        }

        /// <summary>
        /// Part 1 of the decoded xpba is turned back into an object and read as a DeviceInfo.
        /// </summary>
        private static string SerialNumberUploaded(object result)
            => ((DeviceInfo)CombineTool.ByteArrayToObject(CombineTool.Decode(Assert.IsType<UpdateDPJobData>(result).XpbaData)[1])).SerialNumber;

        /// <summary>
        /// Wakes the job polling, as the server's new-job event does, and waits for what the
        /// executor reports for the job, then for its work item to go.
        /// </summary>
        private object Run(JobSummary job)
        {
            Globals.PollingAwakeEvent.Set();
            // Keeps taking reports until this job's report arrives. Each take waits up to 60
            // seconds and fails the test if nothing comes.
            while (!reports.ContainsKey(job.JobUuid))
            {
                Assert.True(server.Reports.TryTake(out var report, TimeSpan.FromSeconds(60)));
                reports.Add(report.Key, report.Value);
            }
            // Waits up to 10 seconds for the work item keyed by OTAP and the device ID to be
            // removed, so the next Run starts with the radio free of a work item.
            Assert.True(SpinWait.SpinUntil(() => !workItems.HasWorkItemForDevice(DPWorkItemManager.GetUniqueKey(ConnectionMethod.OTAP, job.DeviceID)), 10000));
            return reports[job.JobUuid];
        }
    }
}
