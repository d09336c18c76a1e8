/*
 * Autofac modules here register the proxy core, firmware download, job executor factory and server
 * accessor types as single instances, so each resolved type is shared container-wide. The generic
 * ServiceHost wrapper builds a WCF host for TService through the registered
 * AutofacServiceHostFactory, opens it and prints its endpoints. ExecuteService retries startup
 * only while an InvalidOperationException occurs; other failures are logged and reported through a
 * thread communication event. StopService aborts the current host and clears it, so a later
 * ExecuteService call builds a fresh one.
 */
using Autofac;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.DPCommon.CommonUtility;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.GuiWcfService;
using Pritatro.Common.Proxy.CCCAdapter;
using Pritatro.Common.ProxyCore;
using Pritatro.Common.ProxyCore.Device;
using Pritatro.Common.ProxyCore.FWDL;
using Pritatro.Common.ProxyCore.Processor;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.Common.RMServer;
using Pritatro.DPCommon.CommonCoreInterface;
using System;
using System.ServiceModel;
using Pritatro.Common.CommonCore.Interface;
using System.Threading;

namespace Pritatro.Common.CommonController
{
    public class ProxyCoreModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<DeviceFactory>().AsSelf().SingleInstance();
            // Both services come from one registration, so resolving ProxyManager or IAppManager
            // yields the same single instance.
            builder.RegisterType<ProxyManager>().AsSelf().As<IAppManager>().SingleInstance();
            builder.RegisterType<DPWorkItemManager>().AsSelf().As<IWorkItemManager>().SingleInstance();
            
            builder.RegisterType<DownloadItems>().AsSelf().SingleInstance();
            builder.RegisterType<PackagesDepository>().AsSelf().SingleInstance();
            // Without AsSelf, DPJobService can only be resolved through IDPJobService or
            // IJobService, and both give the same instance.
            builder.RegisterType<DPJobService>().As<IDPJobService>().As<IJobService>().SingleInstance();
            builder.RegisterType<DPDeviceService>().AsSelf().As<IDeviceService>().SingleInstance();
            builder.RegisterType<DPWorkItemFactory>().AsSelf().As<IDPWorkItemFactory>().SingleInstance();
            builder.RegisterType<DPProcessorService>().AsSelf().As<IProcessorService>().SingleInstance();
            builder.RegisterType<DPServiceFactory>().AsSelf().As<IServiceFactory>().SingleInstance();

            builder.RegisterType<JobExecutorService>().AsSelf().SingleInstance();
            builder.RegisterType<AutofacServiceHostFactory>().AsSelf().SingleInstance();

            builder.RegisterType<GuiWcf>().AsSelf().SingleInstance();
        }
    }

    public class AstroFirmwareDownloadModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<GdsJobListManager>().AsSelf().SingleInstance();
            builder.RegisterType<AstroFWDLPnRadioListManager>().AsSelf().SingleInstance();

            builder.RegisterType<ASTRO_FWDL_XCMPManager>().AsSelf().SingleInstance();
            builder.RegisterType<ASTRO_GDS_Monitor>().AsSelf().SingleInstance();
            builder.RegisterType<ASTRO_FWDL_Listener>().AsSelf().SingleInstance();
            builder.RegisterType<ASTRO_FWDL_Manager>().AsSelf().SingleInstance();
            builder.RegisterType<AstroFirmwareDownloadManagerFactory>().AsSelf().SingleInstance();
        }
    }
    
    public class AstroJobExecutorFactoriesModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<AstroWirelessJobExecutorFactory>().As<IJobExecutorFactory>().SingleInstance();
        }
    }

    public class ProxyServerAccessorModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Pulls in every registration of DPServerAccessorModule, so this module has none of
            // its own.
            builder.RegisterModule<DPServerAccessorModule>();
        }
    }
    
    /// <summary>
    /// Hosts TService over WCF, with retry on startup and failures reported to a listener.
    /// </summary>
    public class ServiceHost<TService> where TService : class
    {
        /// <summary>
        /// Assigned by StartService before Open, and set back to null by StopService.
        /// </summary>
        private System.ServiceModel.ServiceHost serviceHost;
        private readonly ThreadCommunication ThreadCommunication;
        private readonly AutofacServiceHostFactory _serviceHostFactory;
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;

        public ServiceHost(AutofacServiceHostFactory serviceHostFactory, AppConfiguration appConfiguration, ICommonLog logger)
        {
            _serviceHostFactory = serviceHostFactory;
            _appConfiguration = appConfiguration;
            _logger = logger;

            ThreadCommunication = ThreadCommunicationHelper.GetInstance();
        }
        /// <summary>
        /// Blocks the calling thread while startup keeps failing with InvalidOperationException;
        /// every other outcome, success included, reaches the break and ends the loop.
        /// </summary>
        public void ExecuteService()
        {
            while (true)
            {
                try
                {
                    
                    StartService();
                }
                catch (InvalidOperationException ie)
                {
                    _logger.Loging(string.Format("Exception happend when starting the {0}. Will retry {1} seconds later.", typeof(TService), _appConfiguration.SleepTimeIntervalSeconds), LogLevel.Error);
                    _logger.Loging(ie.Message, LogLevel.Error);

                    // The setting is in seconds, so a value of 5 sleeps 5000 ms before the next
                    // attempt.
                    Thread.Sleep(_appConfiguration.SleepTimeIntervalSeconds * 1000);

                    continue;
                }
                catch (AddressAlreadyInUseException ex) // if the port is occupied          
                {
                    // The port conflict is logged and raised only when Globals.ExecutorID is null
                    // or empty; otherwise the loop ends without any report.
                    if (string.IsNullOrEmpty(Globals.ExecutorID))
                    {
                        _logger.Loging(ex.Message, LogLevel.Error);
                        ThreadCommunication.RaiseThreadCommunicationEvent(ex.Message);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Loging(ex.Message, LogLevel.Error);
                    ThreadCommunication.RaiseThreadCommunicationEvent(ex.Message);
                }
                break;
            }
        }
        public void StopService()
        {
            try
            {
                // Makes repeated calls harmless: once the host is aborted and cleared, later calls
                // do nothing.
                if (serviceHost != null)
                {
                    _logger.Loging("serviceHost.Close();", LogLevel.Info);
                    // Abort tears the host down at once, without waiting for in-flight calls to
                    // finish.
                    serviceHost.Abort();

                    _logger.Loging("serviceHost = null;", LogLevel.Info);
                    // This is skipped if Abort throws, so the field can keep the old host; the
                    // exception is logged, not rethrown.
                    serviceHost = null;
                }
            }
            catch (Exception ex)
            {
                _logger.Loging(ex.Message, LogLevel.Error);
            }
        }
        private void StartService()
        {
            // The field is assigned before Open, so if Open throws, StopService can still abort
            // the half-built host.
            serviceHost = _serviceHostFactory.CreateServiceHost(typeof(TService));
            serviceHost.Open();

            // Runs only after Open succeeds, and lists each endpoint's address, listen URI,
            // binding and contract on the console.
            foreach (var ep in serviceHost.Description.Endpoints)
            {
                Console.WriteLine("Endpoint details:");
                Console.WriteLine("Logical address: \t{0}", ep.Address);
                Console.WriteLine("Physical address: \t{0}", ep.ListenUri);
                Console.WriteLine("Binding: \t{0}", ep.Binding.Name);
                Console.WriteLine("Contract: \t{0}", ep.Contract.Name);
                Console.WriteLine();
            }
        }
    }
}
