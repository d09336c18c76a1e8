using System;
using System.ServiceModel;
using System.Threading;
using Autofac;
using Common.Communication.Simulator;
using Pritatro.Common.AstroPOP25RMExecutorService;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.ProxyCore;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.Tests.Communication;
using Pritatro.Tests.JobEngine;
using Xunit;

namespace Pritatro.Tests.Executor
{
    /// <summary>
    /// The executor as `/console` runs it: the container of Program, its app manager started on
    /// the virtual radios' folder with no RM server, and the GUI service answering clients of the
    /// 006 contract on its net.tcp endpoint (the test assembly has the executor's App.config).
    /// </summary>
    [Collection("VirtualRadio")]
    public class ExecutorTests : IDisposable
    {
        readonly IContainer container;
        readonly IAppManager appManager;
        readonly string vrPath = Globals.VRPath;

        public ExecutorTests(VirtualRadioFixture radios)
        {
            container = Program.ConfigureApplicationAndCreateDependencyContainer(new[] { "/console", "/ID=test", "/VRPath=" + radios.Folder });
            appManager = container.Resolve<IAppManager>();
            appManager.Start();
        }

        public void Dispose()
        {
            // Stopped as the program stops it; the program never disposes its container.
            appManager.Stop();
            Globals.bNormalExit = false;
            Globals.ExecutorID = string.Empty;
            Globals.VRPath = vrPath;
        }

        [Fact]
        public void StartsWithTheServerAwayFindsTheRadiosAndStops()
        {
            var client = new Client();
            client.Channel.OpenSession(client.Id);
            Assert.False(client.Channel.GetRMServerStatus());
            Assert.NotEmpty(VirtualDeviceManager.Instance.GetBufferedDevices(ConnectionType.Otap, VirtualRadioFixture.ReadRadio));
            // The modules give the engine its work item manager, the app manager its service factory, and an executor for an OTAP job.
            var services = container.Resolve<IServiceFactory>();
            Assert.Same(container.Resolve<DPWorkItemManager>(), services.GetWorkItemManager());
            Assert.Same(services, appManager.ServiceFactory);
            var item = JobEngineItems.Item(container.Resolve<AppConfiguration>(), "501");
            Assert.Same(item, ((IDPServiceFactory)services).CreateJobExecutor(item, null).WorkObject);

            appManager.Stop();
            Assert.ThrowsAny<Exception>(() => Client.Connect(client));
        }

        [Fact]
        public void GuiServiceKeepsASessionPerClient()
        {
            var first = new Client();
            var second = new Client();
            first.Channel.OpenSession(first.Id);
            second.Channel.OpenSession(second.Id);
            // Each client gets the job rows on opening.
            Assert.True(first.Rows.WaitOne(5000));
            Assert.True(second.Rows.WaitOne(5000));
            Assert.Equal(PACType.PACs_Z5M4, first.Channel.QueryPACType());
            Assert.False(first.Channel.AtLeastOneJobIsRunning());
            Assert.Empty(first.Channel.ScanConnectedDevices(ConnectionType.Otap));

            first.Channel.EndSession(first.Id);
            Assert.False(first.Channel.Ping(first.Id));
            Assert.True(second.Channel.Ping(second.Id));
            Assert.ThrowsAny<FaultException>(() => second.Channel.CancelJob(Guid.NewGuid()));
        }

        class Client : IGuiItemChangedCallbackContract
        {
            public readonly Guid Id = Guid.NewGuid();
            public readonly AutoResetEvent Rows = new AutoResetEvent(false);
            public readonly IGuiWcfContract Channel;

            public Client()
            {
                // The host opens on its own thread after Start returns.
                for (int i = 0; Channel == null; i++)
                {
                    try
                    {
                        Channel = Connect(this);
                    }
                    catch (Exception) when (i < 50)
                    {
                        Thread.Sleep(200);
                    }
                }
            }

            public static IGuiWcfContract Connect(object callback)
            {
                var channel = new DuplexChannelFactory<IGuiWcfContract>(new InstanceContext(callback), new NetTcpBinding(SecurityMode.None),
                    "net.tcp://127.0.0.1:8733/GuiWcf").CreateChannel();
                channel.Ping(Guid.Empty);
                return channel;
            }

            public void GuiItemChangedCallbackMethod(GuiItemChangedEventArgs e)
            {
                if (e.CallbackType == MonitorCallbackType.WORKITEM)
                {
                    Rows.Set();
                }
            }
        }
    }
}
