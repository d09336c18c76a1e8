using System;
using System.Collections.Generic;
using System.Threading;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore;
using Pritatro.Common.ProxyCore.Processor;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.CommonCoreInterface;
using Xunit;
using static Pritatro.Tests.JobEngine.JobEngineItems;

namespace Pritatro.Tests.JobEngine
{
    public class StageHandOnTests
    {
        [Fact]
        public void AnItemCreatedAtDownloadingIsHandedOnToExecutingAndUploading()
        {
            var config = Config();
            config.PACsType = PACType.ASTROOTAP;
            var manager = Manager(config);
            var gui = Monitor(config, out var clients);
            var processors = new DPProcessorService(null, gui, null, clients, null, manager, config, Log);
            new DPServiceFactory(processors, null, manager, null, null,
                new JobExecutorService(new List<IJobExecutorFactory> { new RadioDoneFactory() }), config);

            var item = Item(config, "401");
            item.Task.TasksList[0].TaskOpType = TaskOpType.Read;
            manager.AddWorkItem(item);
            manager.ParseReceivedData(Presence("401", "Active", "10.4.0.1", "site:C"));
            manager.UpdateBufferedPnWorkList();

            RunStage(manager, processors, item);
            Assert.Equal(WorkStatus.Executing, item.WorkStatus);

            RunStage(manager, processors, item);
            Assert.Equal(WorkStatus.Uploading, item.WorkStatus);
            Assert.IsType<UploadJobProcessor>(processors.CreateProcessor(item));
        }

        /// <summary>
        /// One dispatcher pass for the item, then the wait for its processor to push it back.
        /// </summary>
        private static void RunStage(DPWorkItemManager manager, DPProcessorService processors, AstroOtapProxyWorkObject item)
        {
            Assert.Contains(item, manager.GetWorkItemListToDispatcher());
            processors.CreateProcessorAndExecuteWorkItem(item);
            Assert.True(SpinWait.SpinUntil(() => item.WorkListItemStatus == WorkListItemStatus.WAITING, 10000));
        }

        /// <summary>
        /// An executor that finds the radio done at once, as a successful run leaves the item.
        /// </summary>
        [JobExecutorCreate(PACType.ASTROOTAP, ConnectionMethod.OTAP)]
        private sealed class RadioDoneFactory : IJobExecutorFactory
        {
            public IJobExecutor Create(IWorkObject workObj, IDeviceService deviceService)
            {
                return new RadioDone { WorkObject = workObj };
            }
        }

        private sealed class RadioDone : IJobExecutor
        {
            public IWorkObject WorkObject { get; set; }

            public void Run(IOperationEventHandler progress)
            {
                WorkObject.WorkStatus = WorkStatus.SUCCESS;
            }
        }
    }
}
