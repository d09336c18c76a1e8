/*
 * Starts and restarts Windows services with a fixed 60-second limit on each wait. ReStart stops
 * the service if needed, then waits for more than the stopped status. It also waits for the
 * service's own process to leave the process list, found by matching its full command line through
 * WMI, before starting the service again. A timeout in either kind of wait reaches the caller as
 * an exception.
 */
using System;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using Pritatro.Common.CommonConfigFiles;
using System.Management;
using System.Diagnostics;
using Pritatro.DPCommon.CommonUtility;
using System.Globalization;

namespace Pritatro.Executor.CommonUtility
{
    public static class ServiceOperation
    {
        static readonly int timeOutSeconds = 60;
        /// <summary>
        /// Compares ServiceName exactly, so the match is case-sensitive and display names are not
        /// considered.
        /// </summary>
        public static bool ServiceExisted(string serviceName)
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController sc in services)
            {
                if (sc.ServiceName == serviceName)
                {
                    return true;
                }
            }
            return false;
        }

        public static void Start(string serviceName)
        {
            using (ServiceController oService = new ServiceController(serviceName))
            {
                // A service already running or starting is left alone. Otherwise Start is issued,
                // and WaitForStatus throws if Running is not reached within the limit.
                if (oService != null
                    && oService.Status != ServiceControllerStatus.Running
                    && oService.Status != ServiceControllerStatus.StartPending)
                {
                    oService.Start();
                    oService.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, timeOutSeconds));
                }
            }
        }

        public static void ReStart(string serviceName, AppConfiguration appConfiguration)
        {
            using (ServiceController oService = new ServiceController(serviceName))
            {
                // A service that is stopped or stopping skips the Stop call but still goes through
                // the process wait before starting.
                if (oService.Status != ServiceControllerStatus.Stopped
                    && oService.Status != ServiceControllerStatus.StopPending)
                {
                    oService.Stop();
                    oService.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, timeOutSeconds));
                    // below wait added as sometime there is mismatch in the winProc and they are not completely ended when the service status is stopped      
                    WaitForServiceEndCompletely(new TimeSpan(0, 0, timeOutSeconds), serviceName, appConfiguration);
                    oService.Start();
                    oService.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, timeOutSeconds));
                }
                else
                {
                    // below wait added as sometime there is mismatch in the winProc and they are not completely ended when the service status is stopped      
                    WaitForServiceEndCompletely(new TimeSpan(0, 0, timeOutSeconds), serviceName, appConfiguration);
                    oService.Start();
                    oService.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, timeOutSeconds));
                }
            }
        }

        #region Routines to handle the service restart properly to avoid the local worker issue

        /// <summary>
        /// Waits until the process of the given service has ended, up to the given timeout.
        /// </summary>
        /// <param name="_TimeSpan">Maximum time to wait.</param>
        /// <param name="serviceName">Name of the service.</param>
        static void WaitForServiceEndCompletely(System.TimeSpan _TimeSpan, string serviceName, AppConfiguration appConfiguration)
        {
            // Polls once a second, so with the 60-second limit the loop checks about sixty times
            // before throwing TimeoutException. The exception message gives the seconds through
            // the second format argument.
            Stopwatch _StopWatch = new Stopwatch();
            _StopWatch.Start();
            while (IsProcessRunning(serviceName, appConfiguration))
            {
                if (_StopWatch.Elapsed >= _TimeSpan)
                {
                    throw new System.TimeoutException(string.Format(CultureInfo.InvariantCulture,
                        "Process is not ended in {1} seconds after service '{0}' has been stopped.",
                        serviceName, _TimeSpan.TotalSeconds));
                }
                Thread.Sleep(1000);
            }
            _StopWatch.Stop();
            return;
        }

        static bool IsProcessRunning(string serviceName, AppConfiguration appConfiguration)
        {
            ExecutorServiceController serviceController = new ExecutorServiceController(serviceName);

            string processCommandline = (serviceController)?.CommandLine?.ToUpperInvariant();
            // Without a command line for the service there is nothing to match, so the process
            // counts as ended and the wait returns at once.
            if (processCommandline is null)
            {
                return false;
            }

            // Candidates are limited to processes with the configured process name. Each one's
            // built command line is compared upper-cased to the service's, so only an exact
            // whole-string match counts.
            Process[] processes = Process.GetProcessesByName(appConfiguration.GetProcessName);

            foreach (Process process in processes)
            {
                // A process that has exited since the enumeration, or that cannot be read, is not
                // the service's.
                string commandLine;
                try
                {
                    commandLine = GetCommandLine(process);
                }
                catch (Exception ex) when (ex is InvalidOperationException || ex is System.ComponentModel.Win32Exception)
                {
                    continue;
                }
                if (commandLine.ToUpperInvariant().Equals(processCommandline))
                {
                    return true;
                }
            }

            return false;
        }

        static string GetCommandLine(this Process process)
        {
            // Reading MainModule can throw for a process that has exited or cannot be accessed;
            // IsProcessRunning catches both kinds.
            var commandLine = new StringBuilder(process.MainModule.FileName);

            commandLine.Append(" ");
            // Queries WMI for the process's command line and appends each returned row followed by
            // a space. The result is the executable path, a space, the command line and a trailing
            // space.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + process.Id);
            using (searcher)
            {
                foreach (ManagementObject @object in searcher.Get())
                {
                    commandLine.Append(@object["CommandLine"]);
                    commandLine.Append(" ");
                }
            }

            return commandLine.ToString();
        }
        #endregion
    }
}
