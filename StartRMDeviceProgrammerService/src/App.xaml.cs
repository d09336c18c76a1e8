using System;
using System.Windows;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Executor.CommonUtility;

namespace StartRMDeviceProgrammerService
{
    /// <summary>
    /// Starts the executor's Windows service and ends; a failure is shown in the error window.
    /// </summary>
    public partial class App : Application
    {
        private void AppStartup(object sender, StartupEventArgs e)
        {
            try
            {
                ServiceOperation.Start(AppConfiguration.Instance.GetProxyServiceFullName);
                Shutdown(0);
            }
            catch (Exception ex)
            {
                new ErrorMessageWindow(ex.Message).ShowDialog();
                Shutdown(-1);
            }
        }
    }
}
