using Autofac;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.RMServer
{
    /// <summary>
    /// To register IDPServerAccessor in autofac container builder
    /// </summary>
    public class DPServerAccessorModule : Autofac.Module
    {
        protected override void Load(Autofac.ContainerBuilder builder)
        {
            // One registration under both interfaces, so IDPServerAccessor and IExecutorJobService
            // resolve to the same single instance.
            builder.RegisterType<DPServerAccessor>().As<IDPServerAccessor>().As<IExecutorJobService>().SingleInstance();
        }
    }
}
