/*
 * Runs the app manager the same way as a Windows service or from a console or launcher: the
 * service runtime's OnStart and OnStop and MainProgram's IApplicationService calls all go through
 * Start and Stop. While running, it logs each message raised on the process-wide
 * ThreadCommunication as a warning.
 */
using System;
using System.ServiceProcess;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonController;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.AstroPOP25RMExecutorService
{
    /// <summary>
    /// The executor as a Windows service (named as AppConfiguration says) or run from a console or
    /// a launcher: it starts and stops the app manager, which builds and runs the proxy.
    /// </summary>
    internal class ProxyService : ServiceBase, IApplicationService
    {
        /// <summary>
        /// Lazy, so the app manager is built when Start first reads Value, not when the container
        /// creates this service.
        /// </summary>
        private readonly Lazy<IAppManager> _appManager;
        private readonly RunningMode _runningMode;
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;

        public ProxyService(Lazy<IAppManager> appManager, ConfigManager configManager, RunningMode runningMode,
            IConfigServerAccessor configServerAccessor, ConfigFileManager configFileManager, AppConfiguration appConfiguration, ICommonLog logger)
        {
            _appManager = appManager;
            _runningMode = runningMode;
            _appConfiguration = appConfiguration;
            _logger = logger;
            // Set in the constructor, before ServiceBase.Run uses it.
            ServiceName = appConfiguration.GetProxyServiceFullName;
        }

        public void Start()
        {
            _logger.Loging(string.Format("{0} starts ({1}).", _appConfiguration.GetProxyServiceDisplayName, _runningMode), LogLevel.Information);
            // Subscribed before the app manager starts, so messages raised during start-up are
            // logged.
            ThreadCommunicationHelper.GetInstance().ThreadCommunicationEvent += OnThreadCommunication;
            _appManager.Value.Start();
        }

        /// <summary>
        /// Hides ServiceBase.Stop: calls through a ProxyService or IApplicationService reference,
        /// and OnStop, run this method.
        /// </summary>
        public new void Stop()
        {
            _appManager.Value.Stop();
            // Unsubscribed only after the app manager has stopped, so messages raised while
            // stopping are still logged.
            ThreadCommunicationHelper.GetInstance().ThreadCommunicationEvent -= OnThreadCommunication;
            _logger.Loging(_appConfiguration.GetProxyServiceDisplayName + " stopped.", LogLevel.Information);
        }

        protected override void OnStart(string[] args)
        {
            Start();
        }

        protected override void OnStop()
        {
            Stop();
        }

        private void OnThreadCommunication(object sender, string message)
        {
            _logger.Loging("The GUI service is not available: " + message, LogLevel.Warning);
        }
    }
}
