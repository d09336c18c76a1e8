/*
 * Builds the application service from dependencies injected once at construction. The factory
 * holds the lazily created app manager, the configuration objects, the config-server accessor and
 * the logger. CreateApplicationService passes them all into a new ProxyService, together with the
 * running mode read from the shared AppConfiguration.
 */
using System;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonLog;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.AstroPOP25RMExecutorService
{
    internal class ApplicationServiceFactory
    {
        /// <summary>
        /// Kept as a Lazy and handed on unevaluated, so the factory itself never creates the app
        /// manager.
        /// </summary>
        private readonly Lazy<IAppManager> appManager;
        private readonly ConfigManager configManager;
        private readonly IConfigServerAccessor _configServerAccessor;

        private readonly ConfigFileManager _configFileManager;

        private readonly AppConfiguration _appConfiguration;

        private readonly ICommonLog _logger;


        public ApplicationServiceFactory(Lazy<IAppManager> appManager, ConfigManager configManager, IConfigServerAccessor configServerAccessor, ConfigFileManager configFileManager, AppConfiguration appConfiguration, ICommonLog logger)
        {
            this.appManager = appManager;
            this.configManager = configManager;
            _configServerAccessor = configServerAccessor;
            _configFileManager = configFileManager;
            _appConfiguration = appConfiguration;
            _logger = logger;
        }

        internal IApplicationService CreateApplicationService()
        {
            // RunningMode is read each time this runs, so it reflects
            // ConfigManager.InitializeApplicationSettings only if that has already completed; each
            // call returns a new ProxyService.
            return new ProxyService(appManager, configManager,_appConfiguration.RunningMode,
                _configServerAccessor,_configFileManager,_appConfiguration,_logger);
        }
    }
}
