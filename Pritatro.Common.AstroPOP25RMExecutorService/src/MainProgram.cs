/*
 * Builds and runs the executor. The shared AppConfiguration is initialized from the command-line
 * arguments, then registered with the log and the executor modules in the container, from which
 * RunExecutor resolves the application service. In service mode the Windows service runtime drives
 * start and stop; in the other modes the service is started here, the main thread blocks until
 * Ctrl-C or, in console mode, a key, and the service is then stopped.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using Autofac;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonController;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.Common.AstroPOP25RMExecutorService
{
    /// <summary>
    /// Start-up of the executor: configuration first (it must be in place before the first log
    /// line), then the container, then the run chosen by the running mode.
    /// </summary>
    public static class MainProgram
    {
        public static void Main(string[] args)
        {
            RunExecutor(ConfigureApplicationAndCreateDependencyContainer(args), args);
        }

        public static IContainer ConfigureApplicationAndCreateDependencyContainer(string[] args)
        {
            // The shared instance, as the log, the utilities and the GUIs read AppConfiguration.Instance.
            var appConfiguration = AppConfiguration.Instance;
            var configFileManager = new ConfigFileManager(appConfiguration);
            var configManager = new ConfigManager(configFileManager, appConfiguration);
            // Settings from args are applied before the builder exists, so the instances
            // registered below are already configured, and each resolve returns these same
            // objects.
            configManager.InitializeApplicationSettings(args);

            var builder = new ContainerBuilder();
            builder.RegisterInstance(appConfiguration);
            builder.RegisterInstance(configFileManager);
            builder.RegisterInstance(configManager);
            // The delegate hands out the process-wide CommonLog.Instance rather than letting the
            // container build a log.
            builder.Register(_ => CommonLog.CommonLog.Instance).As<ICommonLog>().SingleInstance();

            builder.RegisterModule<CommonExecutorModule>();
            builder.RegisterModule<CommonExecutorServerAccessorModule>();
            builder.RegisterModule<ProxyServerAccessorModule>();
            builder.RegisterModule(new ProxyModule
            {
                DeviceFamilySet = ProductFamily.ASTRO25,
                DiscoveryWorkMode = WorkMode.NORMAL_MODE,
            });
            builder.RegisterType<ApplicationServiceFactory>().AsSelf();

            return builder.Build();
        }

        public static void RunExecutor(IContainer container, params string[] args)
        {
            var appConfiguration = container.Resolve<AppConfiguration>();
            var logger = container.Resolve<ICommonLog>();
            var applicationService = container.Resolve<ApplicationServiceFactory>().CreateApplicationService();

            logger.Loging("Running mode: " + appConfiguration.RunningMode, LogLevel.Information);
            if (appConfiguration.RunningMode == RunningMode.ServiceMode)
            {
                // ServiceBase.Run blocks until the service stops, and the runtime calls OnStart
                // and OnStop itself, so Start and Stop are not called here.
                ServiceBase.Run(applicationService as ServiceBase);
                return;
            }

            applicationService.Start();
            // Blocks the main thread; Stop runs only once this returns.
            WaitForExit(appConfiguration.RunningMode == RunningMode.ConsoleMode);
            applicationService.Stop();
        }

        /// <summary>
        /// Ctrl-C ends every mode run from here; the console mode also ends on a key (or a line
        /// when the input is redirected, never on its end).
        /// </summary>
        private static void WaitForExit(bool consoleMode)
        {
            // Starts unsignalled and is set by the Ctrl-C handler or the key thread, whichever
            // comes first.
            var exit = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                // Cancelling the default Ctrl-C termination keeps the process alive, so WaitOne
                // returns and RunExecutor still calls Stop.
                e.Cancel = true;
                exit.Set();
            };

            if (consoleMode)
            {
                Console.WriteLine("Press any key or Ctrl-C to stop.");
                // A background thread, so a read still pending when Ctrl-C ends the wait does not
                // keep the process alive.
                new Thread(() =>
                {
                    // Console.ReadKey throws when input is redirected, so a character is read from
                    // the input stream instead.
                    if (Console.IsInputRedirected)
                    {
                        // The thread ends without setting the event, leaving Ctrl-C as the only
                        // way out.
                        if (Console.In.Read() < 0)
                        {
                            return;
                        }
                    }
                    else
                    {
                        Console.ReadKey(true);
                    }
                    exit.Set();
                }) { IsBackground = true, Name = "Console Key" }.Start();
            }

            exit.WaitOne();
        }
    }
}
