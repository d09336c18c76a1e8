/*
 * Defines Autofac modules: one registers channel management, the GUI client manager, the GUI
 * manager and the service host factory, and the other pulls in CommonServerAccessorModule.
 */
using Autofac;
using Pritatro.Common.GuiWcfService;
using Pritatro.Common.RMServer;
using Pritatro.Common.UIController;

namespace Pritatro.Common.CommonController
{
    public class CommonExecutorModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Register Channel Manger
            builder.RegisterType(typeof(ChannelManagement)).AsSelf().SingleInstance();
            // SingleInstance makes every resolution return the same object, so for example one
            // GUIManager is shared by every app manager that receives it.
            builder.RegisterType(typeof(GUIClientManager)).AsSelf().SingleInstance();
            builder.RegisterType(typeof(GUIManager)).AsSelf().SingleInstance();
            builder.RegisterType(typeof(AutofacServiceHostFactory)).AsSelf().SingleInstance();
        }
    }

    public class CommonExecutorServerAccessorModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterModule<CommonServerAccessorModule>();
        }
    }
}
