using Autofac;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonController;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.ProxyCore;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.CommonCoreInterface;
using Xunit;
using static Pritatro.Tests.JobEngine.JobEngineItems;

namespace Pritatro.Tests.JobEngine
{
    public class EngineModulesTests
    {
        [Fact]
        public void TheModulesGiveTheEngineItsManagerAndAnExecutorForAnOtapJob()
        {
            var config = Config();
            config.PACsType = PACType.ASTROOTAP;
            var builder = new ContainerBuilder();
            builder.RegisterInstance(config);
            builder.RegisterInstance(Log).As<ICommonLog>();
            builder.RegisterInstance(new ConfigFileManager(config));
            builder.RegisterModule<CommonExecutorModule>();
            builder.RegisterModule<CommonExecutorServerAccessorModule>();
            builder.RegisterModule<ProxyServerAccessorModule>();
            builder.RegisterModule(new ProxyModule { DeviceFamilySet = ProductFamily.ASTRO25, DiscoveryWorkMode = Pritatro.Common.Communication.CommonUtil.WorkMode.NORMAL_MODE });

            // Not disposed, as the executor never disposes it.
            var container = builder.Build();
            var services = container.Resolve<IServiceFactory>();
            Assert.Same(container.Resolve<DPWorkItemManager>(), services.GetWorkItemManager());
            Assert.Same(services, container.Resolve<IAppManager>().ServiceFactory);

            var item = Item(config, "501");
            var executor = ((IDPServiceFactory)services).CreateJobExecutor(item, null);
            Assert.Same(item, executor.WorkObject);
        }
    }
}
