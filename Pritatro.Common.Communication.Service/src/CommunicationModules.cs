using Autofac;
using Pritatro.Common.Communication.CommunicationManager;
using Pritatro.Common.Communication.TLS.TlsPskForAstro;

namespace Pritatro.Common.Communication.Service
{
    /// <summary>
    /// The radio stack's services: the connected radio list and the service manager, one each.
    /// </summary>
    public class CommunicationServiceModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<Pritatro.Common.Communication.CommunicationManager.CommunicationManager>().As<ICommunicationManager>().SingleInstance();
            builder.RegisterType<DeviceServiceManager>().AsSelf().SingleInstance();
        }
    }

    /// <summary>
    /// What the real ASTRO radio side has here: the TLS-PSK client of the radios' secure link.
    /// </summary>
    public class AstroCommunicationModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<TlsConnectClientFactory>().As<ITlsConnectClientFactory>().SingleInstance();
        }
    }
}
