/*
 * Autofac module that registers the proxy's parts: core services, radio communication, job
 * executor factories and firmware download. It passes its two settable properties on to the radio
 * communication module.
 */
using Autofac;

using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.ProxyCore;

namespace Pritatro.Common.CommonController
{
    public class ProxyModule : Module
    {
        public ProductFamily DeviceFamilySet { get; set; }
        public WorkMode DiscoveryWorkMode { get; set; }
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterModule<ProxyCoreModule>();
            // Properties must be set before the container is built, since their values are copied
            // here at load time.
            builder.RegisterModule(new RadioCommunicationModule
            {
                DeviceFamilySet = DeviceFamilySet,
                DiscoveryWorkMode = DiscoveryWorkMode,
            });
            builder.RegisterModule<AstroJobExecutorFactoriesModule>();
            builder.RegisterModule<AstroFirmwareDownloadModule>();
        }
    }
}
