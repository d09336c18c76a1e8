/*
 * Abstract base for job executor factories. It keeps the job service, GUI manager and logger
 * passed to its constructor in read-only fields that subclasses use when they implement Create.
 */
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore;
using Pritatro.Common.UIController;
using Pritatro.DPCommon.CommonCoreInterface;

namespace Pritatro.Common.ProxyCore.Processor
{
    public abstract class BaseJobExecutorFactory : IJobExecutorFactory
    {
        protected readonly IDPJobService JobService;
        
        protected readonly GUIManager GuiManager;

        protected readonly ICommonLog _logger;
        
        protected BaseJobExecutorFactory(IDPJobService jobService,
                                         GUIManager guiManager,
                                         ICommonLog logger)
        {

            JobService = jobService;
            GuiManager = guiManager;
            _logger = logger;
        }

        /// <summary>
        /// Each subclass builds an executor for the given work object and device service, and can
        /// pass the stored service, GUI manager and logger into it.
        /// </summary>
        public abstract IJobExecutor Create(IWorkObject workObj, IDeviceService deviceService);
    }

}
