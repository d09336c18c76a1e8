using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Threading;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonLog;
using Pritatro.Common.ConfigurationGUI;
using Pritatro.Common.GuiWcfContract;

namespace ProxyMonitor
{
    /// <summary>
    /// The monitor's main window: the job rows of the view model, the master status, the
    /// connection state; the loading spinner shows until the first connect attempt is done, the
    /// waiting spinner while the service is not reachable.
    /// </summary>
    public partial class ProxyMonitorWindow : Window, IDisposable
    {
        private readonly JobViewModel viewModel;

        public ProxyMonitorWindow(JobViewModel jobViewModel, bool consoleMode, AppConfiguration appConfiguration, ICommonLog logger)
        {
            InitializeComponent();
            this.viewModel = jobViewModel;
            // FindWindow in App finds a running copy by this title.
            Title = GenerateTitle(appConfiguration.GetPacPrefix(), logger);

            // The debug tools show only in console mode.
            if (consoleMode)
            {
                AddJobButton.Visibility = Visibility.Visible;
                ScanButton.Visibility = Visibility.Visible;
            }

            viewModel.MasterInfoChangeEvt += DoMasterInfoChanged;
            viewModel.JobItemList.CollectionChanged += JobItemList_CollectionChanged;
        }

        public static string GenerateTitle(string pacPrefix, ICommonLog logger)
        {
            return VersionUtility.GetCurrentTitle(pacPrefix + "POP25 RM Device Monitor", logger);
        }

        public void StopLoadingAnimation()
        {
            LoadingAnimation.StopAnimation();
            LoadingAnimation.Visibility = Visibility.Collapsed;
            WaitingAnimation.Visibility = viewModel.IsDPAlive ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Raised on the worker thread when the connection comes or goes.
        /// </summary>
        public void DoAnimationHandler(object sender, BoolEventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                WaitingAnimation.Visibility = e.isConnected ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        /// <summary>
        /// Brings the window forward for the job, which then counts as shown to the user.
        /// </summary>
        public void DoActiveWindow(object sender, ObjectEventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (WindowState == WindowState.Minimized)
                {
                    WindowState = WindowState.Normal;
                }
                Activate();
                JobData job = e.job as JobData;
                if (job != null)
                {
                    job.HasSetFocused = true;
                    JobList.ScrollIntoView(job);
                }
            }));
        }

        private void DoMasterInfoChanged(object sender, ObjectEventArgs e)
        {
            MasterStatusInfo info = e.job as MasterStatusInfo;
            MasterStatusBox.Visibility = info != null && info.MasterStatus != MasterStatus.NotEnabled
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        private void JobItemList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            viewModel.OnItemIndexChanged();
            viewModel.OnWindowSizeChanged(DescriptionWidth());
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            viewModel.OnWindowSizeChanged(DescriptionWidth());
        }

        /// <summary>
        /// The row's description gets what the index, result and button leave of the width.
        /// </summary>
        private double DescriptionWidth()
        {
            return Math.Max(100, ActualWidth - 380);
        }

        private void Detail_Expanded(object sender, RoutedEventArgs e)
        {
            JobData job = ((FrameworkElement)sender).DataContext as JobData;
            if (job != null)
            {
                job.SetDetailContext();
            }
        }

        private void ExecuteButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ExecuteJob(((FrameworkElement)sender).Tag);
        }

        private void AddJobButton_Click(object sender, RoutedEventArgs e)
        {
            new AddJobWindow(viewModel.JobItemList) { Owner = this }.Show();
        }

        private void ScanButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ScanVirtualRadios();
        }

        public void Dispose()
        {
            viewModel.MasterInfoChangeEvt -= DoMasterInfoChanged;
            viewModel.JobItemList.CollectionChanged -= JobItemList_CollectionChanged;
            LoadingAnimation.Dispose();
        }
    }
}
