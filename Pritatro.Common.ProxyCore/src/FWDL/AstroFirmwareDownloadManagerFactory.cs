/*
 * Builds firmware download managers by resolving ASTRO_FWDL_Manager from the Autofac lifetime
 * scope given at construction.
 */
using Autofac;

namespace Pritatro.Common.ProxyCore.FWDL
{
    public class AstroFirmwareDownloadManagerFactory
    {
        private readonly ILifetimeScope _containerScope;

        public AstroFirmwareDownloadManagerFactory(ILifetimeScope containerScope)
        {
            _containerScope = containerScope;
        }

        public ASTRO_FWDL_Manager CreateAstroFirmwareDownloadManager()
        {
            // Whether this returns a new or shared instance depends on the container's
            // registration.
            return _containerScope.Resolve<ASTRO_FWDL_Manager>();
        }
    }
}
