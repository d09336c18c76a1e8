using Autofac;
using Pritatro.DPCommon.JobServiceAccessor;


namespace Pritatro.Common.RMServer
{
    /// <summary>
    /// To register IConfigServerAccessor in autofac container builder
    /// </summary>
    public class CommonServerAccessorModule : Autofac.Module
    {
        protected override void Load(Autofac.ContainerBuilder builder)
        {

            // SingleInstance: every resolve of IConfigServerAccessor returns one shared instance.
            builder.RegisterType<ConfigServerAccessor>().As<IConfigServerAccessor>().SingleInstance();
        }
    }
}
