using System;
using System.ServiceModel;
using Autofac;

namespace Pritatro.Common.CommonController
{
    /// <summary>
    /// Creates the WCF host of a service registered in the container: the host serves the
    /// container's single instance (the service is marked InstanceContextMode.Single), with the
    /// endpoints of the service's entry in the program's configuration file.
    /// </summary>
    public class AutofacServiceHostFactory
    {
        private readonly ILifetimeScope _lifetimeScope;

        public AutofacServiceHostFactory(ILifetimeScope lifetimeScope)
        {
            _lifetimeScope = lifetimeScope;
        }

        public ServiceHost CreateServiceHost(Type serviceType)
        {
            return new ServiceHost(_lifetimeScope.Resolve(serviceType));
        }
    }
}
