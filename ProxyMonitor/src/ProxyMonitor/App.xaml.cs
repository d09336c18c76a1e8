/*
 * Starts the monitor and keeps it connected. On startup it reads an optional PAC argument, allows
 * one instance per PAC prefix and user through a named mutex, and otherwise brings the running
 * instance's window to the front and exits. It then builds the JobViewModel and main window, wires
 * their events and starts a background thread that reconnects to the service or checks that the
 * WCF channel is still responsive. On exit, or on an unhandled UI exception, the thread is aborted
 * and the view model disconnects.
 */
using System;
using System.Reflection;
using System.Windows;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.JPDP_Resources;
using System.Security.Principal;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Threading;
using Pritatro.Common.ProxyMonitor;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Utilities;
using Pritatro.Common.CommonConfigFiles;

namespace ProxyMonitor
{
    public partial class App : Application, IDisposable
    {
        /// <summary>
        /// Created in AppStartup and null before it. The worker thread and the splash handlers both
        /// use it.
        /// </summary>
        private JobViewModel jobVM = null;
        /// <summary>
        /// A background thread, so it does not keep the process alive after the UI exits.
        /// </summary>
        private Thread WorkingThread;
        private ProxyMonitorWindow mainWindow;
        private ObservableCollection<JobData> jobItemList;
        public ObservableCollection<JobData> JobItemList
        {
            get
            {
                return jobItemList;
            }
            set
            {
                jobItemList = value;
            }
        }
        private bool consoleMode = false;
        /// <summary>
        /// Static so the named mutex stays referenced, and therefore held, for the life of the
        /// process.
        /// </summary>
        private static Mutex singleton = null;

        /// <summary>
        /// The thread is only created here. AppStartup starts it after jobVM exists, because the
        /// loop dereferences jobVM straight away.
        /// </summary>
        private App()
            : base()
        {
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            this.WorkingThread = new Thread(this.StartQueryFromProxy);
            this.WorkingThread.Name = "QueryJobThread";
            this.WorkingThread.IsBackground = true;
        }

        /// <summary>
        /// Only the first argument is read. It is upper-cased, then "/P=" and "/PAC=" are stripped,
        /// so "/pac=astro" becomes "ASTRO".
        /// </summary>
        private static PACType CheckPacType(string[] args)
        {
            string pac = args[0].ToUpperInvariant().Replace("/P=", "").Replace("/PAC=", "");
            return StringToPacType(pac);
        }

        private static PACType StringToPacType(string pac)
        {
            return PACType.ASTRO;
        }

        /// <summary>
        /// Runs until the process ends or the thread is aborted. While the service is not alive it
        /// retries the connection every 2 s. Otherwise it waits up to timeOutMilliSeconds for
        /// channelChecker, and if the event is not set in time it tests the channel and disposes it
        /// when unusable. Any exception just starts the next pass.
        /// </summary>
        private void StartQueryFromProxy()
        {
            while (true)
            {
                try
                {
                    if (this.jobVM.IsDPAlive == false)
                    {// Handled in alive check process.
                        this.jobVM.TryConnectServer();
                        Thread.Sleep(2000);
                        continue;
                    }

                    // Resetting before the wait means only a signal that arrives during this wait
                    // counts.
                    GlobalVaribles.channelChecker.Reset();
                    if (GlobalVaribles.channelChecker.WaitOne(GlobalVaribles.timeOutMilliSeconds) == false)
                    {
                        if (!this.jobVM.TestChannelAvailable())
                        {
                            this.jobVM.DisposeWCFChannel();
                        }
                    }
                }
                catch
                {
                    continue;
                }
            }

        }

        delegate void CloseSplashDelegate(bool isConnected);

        /// <summary>
        /// Queues DoCloseSplasher on the application dispatcher, so mainWindow is only touched on
        /// its own thread, whichever thread raised FirstConnectDone.
        /// </summary>
        private void CloseSplasherHandler(object sender, BoolEventArgs e)
        {
            CloseSplashDelegate outerDelegate = new CloseSplashDelegate(this.DoCloseSplasher);
            this.Dispatcher.BeginInvoke(outerDelegate, System.Windows.Threading.DispatcherPriority.Normal, e.isConnected);
        }

        /// <summary>
        /// Unsubscribes itself, so the splash is closed only once. On success it re-raises
        /// WorkingStatusText so bindings refresh, and otherwise it shows the retry text.
        /// </summary>
        private void DoCloseSplasher(bool isConnected)
        {
            this.mainWindow.StopLoadingAnimation();

            this.mainWindow.Background = Brushes.White;
            this.jobVM.FirstConnectDone -= CloseSplasherHandler;
            if (isConnected == true)
            {
                this.jobVM.OnPropertyChanged("WorkingStatusText");
            }
            else
            {
                this.jobVM.WorkingStatusText = RMDeviceMontior.ReTryConnectToPOP25Proxy;
            }
        }

        delegate void ShowSplashDelegate();
        
        /// <summary>
        /// The order matters. The PAC type is set before AllowToRun because the mutex name and
        /// window title use GetPacPrefix. A second instance exits before any view model or window
        /// exists. Handlers are attached before Show and before the worker starts, so the first
        /// connection event is not missed. On failure the inner exception's message is preferred,
        /// shown, and the app shuts down with code -1.
        /// </summary>
        private void AppStartup(object sender, StartupEventArgs args)
        {
            try
            {
                PACType pac = PACType.ASTRO;
                AppConfiguration appConfiguration = AppConfiguration.Instance;
                ICommonLog logger = CommonLog.Instance;
                if (null != args && 0 != args.Args.Length)
                {
                    pac = CheckPacType(args.Args);
                }
                appConfiguration.PACsType = pac;

                if (!AllowToRun(appConfiguration))
                {
                    RaiseOtherProcess(appConfiguration, logger);
                    Environment.Exit(0);
                }

                this.jobVM = new JobViewModel(appConfiguration, logger);
                this.JobItemList = this.jobVM.JobItemList;
                this.mainWindow = new ProxyMonitorWindow(jobVM, consoleMode, appConfiguration, logger);

                jobVM.FirstConnectDone += CloseSplasherHandler;
                jobVM.ConnectedStateChange += this.mainWindow.DoAnimationHandler;
                jobVM.ActiveWindowEvent += this.mainWindow.DoActiveWindow;
                mainWindow.Background = Brushes.LightGray;
                mainWindow.DataContext = this.jobVM;
                mainWindow.Show();

                this.WorkingThread.Start();
            }
            catch (Exception e)
            {
                var message = e.Message;
                if (e.InnerException != null)
                {
                    message = e.InnerException.Message;
                }
                ErrorMessageDisaply.ShowErrorMsgWindow(message);
                App.Current.Shutdown(-1);
            }
        }

        /// <summary>
        /// Stops the worker and disconnects WCF. Handled is left false, so WPF still treats the
        /// exception as unhandled.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Close work
            if (this.WorkingThread != null)
            {
                this.WorkingThread.Abort();
                this.WorkingThread = null;
            }

            // Close Wcf 
            if (this.jobVM != null)
            {
                this.jobVM.Disconnect();
            }
        }

        /// <summary>
        /// Same cleanup as the unhandled-exception path, with fields nulled and any error during
        /// shutdown ignored.
        /// </summary>
        private void AppExit(object sender, ExitEventArgs args)
        {
            try
            {
                if (this.WorkingThread != null)
                {
                    this.WorkingThread.Abort();
                    this.WorkingThread = null;
                }

                if (this.jobVM != null)
                {
                    this.jobVM.Disconnect();
                    this.jobVM = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// When AllowMultyInstanceRun is false, the mutex name is "Global\" plus PAC prefix,
        /// assembly full name and user SID, which makes it unique per PAC and user across sessions.
        /// If the mutex already existed, createdNew is false and the method returns false. Any
        /// exception falls through to true, so the app still runs.
        /// </summary>
        private bool AllowToRun(AppConfiguration appConfiguration)
        {
            try
            {
                if (!global::Pritatro.Common.ProxyMonitor.Properties.Settings.Default.AllowMultyInstanceRun)
                {
                    bool isRuning;
                    string userSid = WindowsIdentity.GetCurrent().User.Value;
                    string mutexName = @"Global\" + appConfiguration.GetPacPrefix() + Assembly.GetExecutingAssembly().GetName()?.ToString() + userSid;
                    singleton = new Mutex(false, mutexName, out isRuning);
                    if (!isRuning)
                    {
                        return false;
                    }
                }
            }
            catch { }

            return true;
        }

        /// <summary>
        /// Finds the other instance's window by the title ProxyMonitorWindow would generate for the
        /// same PAC prefix, restores it if minimized, then brings it to the foreground.
        /// </summary>
        private void RaiseOtherProcess(AppConfiguration appConfiguration, ICommonLog logger)
        {
            // get handle first.
            IntPtr hWnd = NativeMethods.FindWindow(null, ProxyMonitorWindow.GenerateTitle(appConfiguration.GetPacPrefix(), logger));

            // restores the window state of the window.
            if (NativeMethods.IsIconic(hWnd))
            {
                NativeMethods.ShowWindowAsync(hWnd, NativeMethods.ShowMode.Restore);
            }

            // set as foreground    
            NativeMethods.SetForegroundWindow(hWnd);
        }

        #region Dispose Method

        /// <summary>
        /// The method to dispose all the resource.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the main window and the job view model.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Disposes the window first, then the view model. Each is disposed only if it was
            // created.
            if (disposing)
            {
                if (null != mainWindow)
                {
                    mainWindow.Dispose();
                }

                if (null != jobVM)
                {
                    jobVM.Dispose();
                }
            }
        }
        #endregion
    }
}
