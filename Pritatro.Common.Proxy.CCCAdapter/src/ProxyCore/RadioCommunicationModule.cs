/*
 * An Autofac module that picks which communication modules to register from the product-family
 * flags and the discovery work mode. The virtual and common service modules are always registered.
 */
using Autofac;
using Pritatro.Common.Communication;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Service;
using Pritatro.Common.Communication.DeviceDiscovery;
using Pritatro.Common.Communication.CommunicationManager;

namespace Pritatro.Common.ProxyCore
{
    public class RadioCommunicationModule : Module
    {
        public ProductFamily DeviceFamilySet { get; set; }

        public WorkMode DiscoveryWorkMode { get; set; }

        protected override void Load(ContainerBuilder builder)
        {         
            if (DeviceFamilySet.HasFlag(ProductFamily.ASTRO25))
            {
                builder.RegisterModule(new AstroCommunicationModule());
            }

            if (DiscoveryWorkMode == WorkMode.SHARED && DeviceFamilySet.HasFlag(ProductFamily.ASTRO25))
            {
                // The single shared DNSSDDetector instance is registered as the device detector,
                // so every resolution returns that same object.
                builder.RegisterInstance(SingletonBase<DNSSDDetector>.Instance())
                    .As<IDeviceDetector>().SingleInstance();
            }

            builder.RegisterModule(new VirtualCommunicationModule());
            builder.RegisterModule(new CommunicationServiceModule());
        }
    }
}
