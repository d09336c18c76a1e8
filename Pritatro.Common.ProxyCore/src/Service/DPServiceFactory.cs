/*
 * Hands out the service instances it received at construction instead of building new ones, so
 * every caller shares the same job service, device service, processor service, work item manager
 * and work item factory. Job executors are the exception: they are created per work object by
 * JobExecutorService. The key is the configured PAC type and the work object's own connection
 * type.
 */
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.Proxy.CCCAdapter;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.ProxyCore.Service;

namespace Pritatro.Common.ProxyCore.Service
{
    public class DPServiceFactory : IDPServiceFactory, IServiceFactory
    {
        private readonly IJobService _dpJobService;
        private readonly DPProcessorService _dpProcessorService;
        private readonly DPWorkItemManager _dpWorkItemManager;
        private readonly DPWorkItemFactory _dpWorkItemFactory;
        private readonly DPDeviceService _dpDeviceService;
        private readonly JobExecutorService _jobExecutorService;
        private readonly AppConfiguration _appConfiguration;

        public DPServiceFactory(DPProcessorService dpProcessorService, IDPJobService dpJobService,
            DPWorkItemManager dpWorkItemManager, DPWorkItemFactory dpWorkItemFactory, 
            DPDeviceService dpDeviceService, JobExecutorService jobExecutorService, AppConfiguration appConfiguration)
        {
            _dpProcessorService = dpProcessorService;
            // Links the processor service back to this factory, so the processors it later builds
            // can reach these shared services. Until this runs, the processor service has no
            // factory.
            _dpProcessorService.ServiceFactory = this;
            _dpJobService = dpJobService;
            _dpWorkItemManager = dpWorkItemManager;
            _dpWorkItemFactory = dpWorkItemFactory;
            _dpDeviceService = dpDeviceService;
            _jobExecutorService = jobExecutorService;
            _appConfiguration = appConfiguration;
        }

        /// <summary>
        /// Returns the same injected instance on every call despite the Create name; the same holds
        /// for the other getters here.
        /// </summary>
        public IJobService CreateJobService()
        {
            return _dpJobService;
        }

        public IDeviceService CreateDeviceService()
        {
            return _dpDeviceService;
        }

        public IProcessorService CreateProcessService()
        {
            return _dpProcessorService;
        }

        public IWorkItemManager GetWorkItemManager()
        {
            return _dpWorkItemManager;
        }

        public IJobExecutor CreateJobExecutor(IWorkObject workObj, IDeviceService deviceService)
        {
            // The cast throws InvalidCastException for any work object that is not an
            // AstroOtapProxyWorkObject. Its ConnectionType, not a factory setting, picks the
            // executor variant.
            var astroWorkObject = (Proxy.Model.AstroOtapProxyWorkObject)workObj;
            return _jobExecutorService.CreateJobExecutor(_appConfiguration.PACsType, astroWorkObject.ConnectionType, workObj, deviceService);
        }

        public IWorkItemFactory CreateWorkItemFactory()
        {
            return _dpWorkItemFactory;
        }
    }
}
