/*
 * Chooses the processor for a work object's current stage, then either runs the work item through
 * it or ends it. Every call builds a fresh processor from the injected collaborators plus
 * ServiceFactory, so no processor state carries over between calls. ServiceFactory is not a
 * constructor argument. DPServiceFactory's constructor assigns it, and processors created before
 * then receive null.
 */
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.Proxy.CCCAdapter;
using Pritatro.Common.ProxyCore.Processor;
using Pritatro.Common.RMServer;
using Pritatro.Common.UIController;
using Pritatro.DPCommon.CommonCoreInterface;
using System;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CommonEntity;

namespace Pritatro.Common.ProxyCore.Service
{
    public class DPProcessorService : IProcessorService
    {
        private readonly PackagesDepository _packagesDepository;
        private readonly GUIManager _guiManager;
        private readonly DPWorkItemFactory _dpWorkItemFactory;
        private readonly GUIClientManager _guiClientManager;
        private readonly DPDeviceService _dpDeviceService;
        private readonly IWorkItemManager _workItemManager;
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;

        public DPProcessorService(PackagesDepository packagesDepository, GUIManager guiManager,
            DPWorkItemFactory dpWorkItemFactory, GUIClientManager guiClientManager, DPDeviceService dpDeviceService,
            IWorkItemManager workItemManager, AppConfiguration appConfiguration, ICommonLog logger)
        {
            _packagesDepository = packagesDepository;
            _guiManager = guiManager;
            _dpWorkItemFactory = dpWorkItemFactory;
            _guiClientManager = guiClientManager;
            _dpDeviceService = dpDeviceService;
            _workItemManager = workItemManager;
            _appConfiguration = appConfiguration;
            _logger = logger;
        }

        /// <summary>
        /// Write-only from outside this class. It is passed into every processor, so it must be
        /// assigned before the first processor is created for processors to get a factory.
        /// </summary>
        internal IServiceFactory ServiceFactory { private get; set; }

        private IProcessor CreateProcessor(WorkStatus workStatus)
        {
            // Only the four stages below map to a processor; a job that failed while running
            // (FATAL_ERROR) goes to the upload stage, which reports the failure. Any other status
            // throws, and the public overload wraps that in a generic exception.
            switch (workStatus)
            {
                case WorkStatus.Querying:
                    return new QueryJobProcessor(_packagesDepository, _guiManager, _dpWorkItemFactory,
                                _guiClientManager, _dpDeviceService, ServiceFactory, _appConfiguration, _logger);
                case WorkStatus.Downloading:
                    return new DownloadJobProcessor(_packagesDepository, _guiManager, _dpWorkItemFactory,
                        _guiClientManager, ServiceFactory, _appConfiguration, _logger);
                case WorkStatus.Executing:
                    return new ExecutionJobProcessor(_packagesDepository, _guiManager, _dpWorkItemFactory,
                        _guiClientManager, ServiceFactory, _appConfiguration, _logger);
                case WorkStatus.Uploading:
                case WorkStatus.FATAL_ERROR:
                    // The upload processor takes the work item manager and no device service or
                    // configuration, unlike the other three.
                    return new UploadJobProcessor(_packagesDepository, _guiManager,_dpWorkItemFactory, _workItemManager, ServiceFactory, _logger);
                default:
                    throw new ArgumentOutOfRangeException("workStatus", workStatus, null);
            }
        }

        /// <summary>
        /// Goes through the public overload, so an unsupported status surfaces as the wrapped
        /// exception before EndWork is ever called. The processor is dropped after the call.
        /// </summary>
        public void CreateProcessorToEndWorkItem(IWorkObject workObj)
        {
            var processor = CreateProcessor(workObj);
            processor.EndWork(workObj);
        }

     
        /// <summary>
        /// Any exception is rewrapped as a plain Exception with the original kept as the inner
        /// exception. This covers an unsupported status, a failure inside a processor constructor,
        /// and a null work object.
        /// </summary>
        public IProcessor CreateProcessor(IWorkObject workObj)
        {
            try
            {
                return CreateProcessor(workObj.WorkStatus);
            }
            catch (Exception ex)
            {
                throw new Exception("Create Processor Failed!", ex);
            }
        }

        /// <summary>
        /// Same lookup as the end path, but runs ExecuteWorkItem on the new processor instead.
        /// </summary>
        public void CreateProcessorAndExecuteWorkItem(IWorkObject workObj)
        {
            var processor = CreateProcessor(workObj);
            processor.ExecuteWorkItem(workObj);
        }
    }
}
