/*
 * Application startup of the configuration GUI: the configuration and log resolved from one
 * container supply the splash's host type and version text, and the settings window also gets the
 * config file manager, device service and config server accessor from that container. An exception
 * anywhere in startup, including one from building the container or from the window's constructor,
 * is shown in the error dialog and shuts the application down with exit code -1.
 */
using System;
using System.Windows;
using Autofac;
using Pritatro.Common.AstroPOP25RMExecutorService;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonLog;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.ConfigurationGUI
{
    /// <summary>
    /// The configuration GUI's start: builds the executor's container from the same arguments,
    /// shows the splash while the settings window loads, then the window.
    /// </summary>
    public partial class App : Application
    {
        private void AppStartup(object sender, StartupEventArgs e)
        {
            try
            {
                IContainer container = Program.ConfigureApplicationAndCreateDependencyContainer(e.Args);
                var appConfiguration = container.Resolve<AppConfiguration>();
                var logger = container.Resolve<ICommonLog>();

                SplashScreenHelper.SplashScreen = new SplashWindow(appConfiguration.ServerHostType,
                    VersionUtility.GetCurrentVersion(logger), VersionUtility.GetCurrentCopyright());
                SplashScreenHelper.Show();
                var window = new AppConfigWindow(true, container.Resolve<ConfigFileManager>(), appConfiguration,
                    container.Resolve<IDeviceService>(), container.Resolve<IConfigServerAccessor>(), logger);
                SplashScreenHelper.Close();

                // Setting MainWindow before Show makes this window the application's main window.
                MainWindow = window;
                window.Show();
            }
            catch (Exception ex)
            {
                Common.ShowError(ex.Message);
                Shutdown(-1);
            }
        }
    }
}
