/*
 * The constructor reads the stored settings into the view model and keeps an Original built from
 * it, which OK later compares against. Group reads and connection tests copy the server name,
 * port, one-time password and auth method on the UI thread, make the remote call on a pool thread,
 * and continue on the UI thread through the captured synchronization context, where the view model
 * and progress control are updated. A successful test starts a fresh group read.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonLog;
using Pritatro.Common.ConfigurationGUI.Services;
using Pritatro.Common.ConfigurationGUI.Xaml;
using Pritatro.Common.GuiWcfContract;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.Executor.CommonUtility;

namespace Pritatro.Common.ConfigurationGUI
{
    /// <summary>
    /// The settings window: shows the stored configuration through AppConfigViewModel, tests the
    /// RM server connection through the local executor, loads the radio groups from the RM server
    /// and, on OK, writes changed settings and offers to restart the executor's service.
    /// </summary>
    public partial class AppConfigWindow : Window
    {
        private readonly AppConfigViewModel viewModel;
        private readonly Original original;
        private readonly AppConfiguration appConfiguration;
        private readonly IConfigServerAccessor configServerAccessor;
        private readonly ICommonLog logger;
        /// <summary>
        /// Only touched on the UI thread, since LoadGroups and its continuation both run there, so
        /// the InProgress guard needs no lock; it leaves InProgress only for Success or Failed.
        /// </summary>
        private GetGroupNamesStatus groupNamesStatus = GetGroupNamesStatus.NotStarted;
        // The accessor Test Connection used; its reconnect thread runs until it is disposed.
        private GuiWcfAccessor<IGuiWcfContract> guiWcfAccessor;

        public AppConfigWindow(bool isRelease, ConfigFileManager fileManager, AppConfiguration appConfiguration,
            IDeviceService pnService, IConfigServerAccessor configServerAccessor, ICommonLog logger)
        {
            InitializeComponent();
            this.appConfiguration = appConfiguration;
            this.configServerAccessor = configServerAccessor;
            this.logger = logger;
            Title = VersionUtility.GetCurrentTitle(appConfiguration.GetDpFolderName, logger);

            viewModel = new AppConfigViewModel(isRelease, this, fileManager, appConfiguration);
            viewModel.SetPNService(pnService);
            viewModel.Read();
            // Built after Read, so it reflects the values just loaded; Ok_Click hands the view
            // model to its CheckValueChanged.
            original = new Original(viewModel, appConfiguration);
            DataContext = viewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Groups are read once on load with the stored server settings; a successful Test
            // Connection reads them again.
            LoadGroups();
        }

        /// <summary>
        /// Reads the radio groups off the UI thread; one read at a time.
        /// </summary>
        private void LoadGroups()
        {
            if (groupNamesStatus == GetGroupNamesStatus.InProgress)
            {
                return;
            }
            groupNamesStatus = GetGroupNamesStatus.InProgress;
            // Copied here so the pool-thread call uses the settings as they stood when the read
            // began, even if the user edits them meanwhile.
            string name = viewModel.ITMServerName;
            string port = viewModel.ITMServerPort;
            string otp = viewModel.OneTimePassword;
            string authMethod = viewModel.SelectedAuthMethod;
            Task.Run(() => configServerAccessor.GetRadioGroupsFromServer(name, port, otp, authMethod))
                .ContinueWith(task =>
                {
                    List<Group> groups = null;
                    if (task.IsFaulted)
                    {
                        // A failed read is logged, and OnGroupsListLoaded still runs, with null
                        // groups.
                        logger.Loging(task.Exception.GetBaseException());
                        groupNamesStatus = GetGroupNamesStatus.Failed;
                    }
                    else
                    {
                        groups = task.Result;
                        groupNamesStatus = GetGroupNamesStatus.Success;
                    }
                    viewModel.OnGroupsListLoaded(groups);
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void TestConnection_Click(object sender, RoutedEventArgs e)
        {
            // The processing flag and progress animation are reset first thing in the
            // continuation, on success and failure alike.
            viewModel.IsTestConnetionProcessing = true;
            viewModel.InfoMessage = string.Empty;
            TestProgress.Start();
            string name = viewModel.ITMServerName;
            string port = viewModel.ITMServerPort;
            string otp = viewModel.OneTimePassword;
            string authMethod = viewModel.SelectedAuthMethod;
            // The singleton accessor is stored in the field from the pool thread, so OnClosed can
            // dispose it.
            Task.Run(() => (guiWcfAccessor = GuiWcfAccessor<IGuiWcfContract>.Instance).PingRmServer(name, port, otp, true, authMethod))
                .ContinueWith(task =>
                {
                    TestProgress.Stop();
                    viewModel.IsTestConnetionProcessing = false;
                    if (task.IsFaulted)
                    {
                        // A fault shows the innermost exception's message and skips the group
                        // reload.
                        viewModel.InfoMessage = task.Exception.GetBaseException().Message;
                        return;
                    }
                    viewModel.InfoMessage = task.Result.ToString();
                    if (task.Result == PingResultEnum.SUCCESS)
                    {
                        // With the one-time password field shown, a successful ping marks
                        // registration as done.
                        if (viewModel.OTPFieldVisibility == Visibility.Visible)
                        {
                            viewModel.IsRegisterSuccess = true;
                        }
                        LoadGroups();
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        protected override void OnClosed(EventArgs e)
        {
            // Null when Test Connection was never clicked, or when its task has not yet reached
            // the assignment.
            guiWcfAccessor?.Dispose();
            base.OnClosed(e);
        }

        /// <summary>
        /// Changed settings are written; the executor reads them when it starts, so the user is
        /// offered a restart of its service.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // A language change alone also counts as a change to write.
            if (original.CheckValueChanged(viewModel) || viewModel.LanguageSelectionChanged)
            {
                viewModel.Write();
                var restart = new DialogEx("The settings are saved. Restart the device programmer service to apply them now?") { Owner = this };
                if (restart.ShowDialog() == true)
                {
                    try
                    {
                        // Only when the user accepts; a failed restart is logged and shown, the
                        // written settings stay, and the window still closes.
                        ServiceOperation.ReStart(appConfiguration.GetProxyServiceFullName, appConfiguration);
                    }
                    catch (Exception ex)
                    {
                        logger.Loging(ex);
                        Common.ShowError(ex.Message);
                    }
                }
            }
            Close();
        }
    }
}
