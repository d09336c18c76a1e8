/*
 * Defines the callback signature that processes one task of an Astro OTAP work object through a
 * device operation service.
 */
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.Proxy.Model;
namespace Pritatro.Common.ProxyCore.Processor
{
    public delegate void TaskHandler(AstroOtapProxyWorkObject workObj,
                                            IDeviceOperationService opService,
                                            ProxyWorkObject.TaskContent task);

}
