using Autofac;
using Common.Communication.Simulator;
using Pritatro.Common.Communication.CommunicationManager;
using Pritatro.Common.Communication.DeviceDiscovery;

namespace Pritatro.Common.Communication.Service
{
    /// <summary>
    /// The virtual radios: the detector reading .xpba files (the one shared instance the virtual
    /// devices report to) and their device factory, which needs no links or sequence managers.
    /// </summary>
    public class VirtualCommunicationModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterInstance(VirtualDeviceDetector.Instance()).As<IDeviceDetector>().ExternallyOwned();
            builder.Register(c => new VirtualDeviceFactory(c.Resolve<ICommunicationManager>(),
                                                           c.ResolveOptional<ICommunicationPipeFactory>(),
                                                           c.ResolveOptional<ISequenceManagerFactory>()))
                   .As<DeviceFactoryBase>().SingleInstance();
        }
    }
}
