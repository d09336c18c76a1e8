/*
 * Asks the server whether a device has a job and routes the work item by the answer.
 * ExecuteWorkItem logs the device identifiers, stores the item in CurrentProxyWorkItem and starts
 * QueryJobTask on a thread-pool task. QueryJobTask marks the radio busy, queries JOBService and
 * passes the result to WorkItemFlow. Unmanaged radios and devices without a job get a GUI entry
 * and are ended. A job that can be locked on the server is confirmed and pushed back to the work
 * item manager. Failures set an error code and end the work through ExceptionHandler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.CustomExp;
using Pritatro.Common.CustomExp.ProxyExp;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.Proxy.CCCAdapter;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.Common.RMServer;
using Pritatro.Common.UIController;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.CommonCoreInterface;

namespace Pritatro.Common.ProxyCore.Processor
{
    /// <summary>
    /// Query Job procress currently take 1 Query Job request from Work Item Manager
    /// and execute first. 
    /// </summary>
    public class QueryJobProcessor : DPProcessor
    {
        /// <summary>
        /// Client Manager for GUI Client
        /// </summary>
        private readonly GUIClientManager _guiClientManager;

        /// <summary>
        /// Device service created by CCC instance 
        /// </summary>
        private readonly DPDeviceService _dpDeviceService;

        /// <summary>
        /// App Configuration
        /// </summary>
        private readonly AppConfiguration _appConfiguration;

        public QueryJobProcessor(PackagesDepository _packagesDepository, GUIManager guiManager, DPWorkItemFactory dpWorkItemFactory, GUIClientManager guiClientManager, DPDeviceService dpDeviceService, IServiceFactory serviceFactory, AppConfiguration appConfiguration, ICommonLog logger)
            : base(_packagesDepository, guiManager, dpWorkItemFactory, serviceFactory, logger)
        {
            _guiClientManager = guiClientManager;
            _dpDeviceService = dpDeviceService;
            _appConfiguration = appConfiguration;
        }

        public override void ExecuteWorkItem(IWorkObject workItem)
        {
            var item = workItem as AstroOtapProxyWorkObject;
            // LastWorkStatus is reset to NEW_WORK before the query begins.
            item.LastWorkStatus = WorkStatus.NEW_WORK;
            var infoString = "@@@@@@@@@@@@@@@" +
                             "[QueryJobProcessor]" +
                             "@@@@@@@@@@@@@@@@@" + Environment.NewLine +
                             "Work ID: [ " + item.WorkID.WorkID + " ]  Device ID: [ " + (string.IsNullOrEmpty(item.LinkedDevice.DeviceID) ? "[NULL]" : item.LinkedDevice.DeviceID) + " ]" + Environment.NewLine +
                             "Device RadioID: [ " + (string.IsNullOrEmpty(item.LinkedDevice.RadioID) ? "[NULL]" : item.LinkedDevice.RadioID) + " ]  Device LogicID: [ " + (string.IsNullOrEmpty(item.LinkedDevice.LogicID) ? "[NULL]" : item.LinkedDevice.LogicID) + " ]" + Environment.NewLine +
                             "@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@";

            _logger.Loging(infoString, LogLevel.INFO);

            // The item is stored only after logging, and before the background task that reads it
            // is started.
            CurrentProxyWorkItem = item ;

            try
            {
                // Only scheduling failures are caught here. Errors inside QueryJobTask are handled
                // by its own catch blocks.
                Task.Factory.StartNew(QueryJobTask);
            }
            catch (Exception ex)
            {
                _logger.Loging(ex.Message, LogLevel.INFO);
                _logger.Loging("unhandled exception in proxy queryjob processor", LogLevel.INFO);
            }
        }

        private void QueryJobTask()
        {
            try
            {
                // The radio is flagged busy before the server query, and no code in this class
                // clears the flag.
                CurrentProxyWorkItem.LinkedDevice.RadioStatus = DeviceStatus.ISBUSY;

                var result = JOBService.QueryJob(CurrentProxyWorkItem);
                WorkItemFlow(CurrentProxyWorkItem, result);
            }
            catch (CustomException<AdaptorLayerExpArg> ex)
            {
                _logger.Loging(ex);
                CurrentProxyWorkItem.ServerError.ServerErrorType = ServerErrorType.OTHERS;
                CurrentProxyWorkItem.ServerError.ServerErrorCode = CommonErrorCode.ER_INTERNAL_ERROR_MODULE;
                CurrentProxyWorkItem.ErrorCode = CommonErrorCode.ER_INTERNAL_ERROR_MODULE;

                ExceptionHandler(CurrentProxyWorkItem);
            }
            catch (Exception ex)
            {
                _logger.Loging(ex);
                CurrentProxyWorkItem.ErrorCode = CommonErrorCode.ERROR_GENERAL;
                ExceptionHandler(CurrentProxyWorkItem);
            }
        }

        /// <summary>
        /// Gets or sets the current proxy work item.
        /// </summary>
        private AstroOtapProxyWorkObject CurrentProxyWorkItem { get; set; }

        private void ExceptionHandler(AstroOtapProxyWorkObject item)
        {
            // Failed queries are marked unsuccessful and ended. They are never pushed back to the
            // work item manager.
            item.IsSucceed = false;

            EndWork(item);
        }

        private void WorkItemFlow(AstroOtapProxyWorkObject item, JobQueryResult jobResult)
        {
            // Any JobQueryResult value other than the three handled below leaves the item without
            // EndWork or PushBack.
            switch (jobResult)
            {
                case JobQueryResult.NoManageRadio:
                    _logger.Loging("QueryJobProcessor: A new NoManage Radio detected.", LogLevel.INFO);
                    GuiManager.AddNewGUIItem(item, GuiStatusInfo.GuiState.NEW_NOMANAGEDRADIO);
                    EndWork(item);
                    break;
                case JobQueryResult.NoJob:
                    _logger.Loging("QueryJobProcessor: Push GUI item to 'DeviceService' and Work item to 'EndProcessor'", LogLevel.INFO);
                    GuiManager.AddNewGUIItem(item, GuiStatusInfo.GuiState.WORKITEM_STARTED);
                    EndWork(item);
                    break;
                case JobQueryResult.HasJob:
                    _logger.Loging("QueryJobProcessor: Have Job, Update Device Status to InProcessoring, push the Work Item to DownloadJobProessor and Update Device Status", LogLevel.INFO);
                    // The lock request is built from the job summary's UUID and timestamp.
                    var status = DPJobService.ServerAccessor.LockJob(new ExecutorJobBase()
                    {
                        JobUuid = item.JobSummary.JobUuid,
                        TimeStamp = item.JobSummary.TimeStamp
                    });
                    // A failed lock is retried once, after blocking this thread for 3000 ms.
                    if (!status)
                    {
                        _logger.Loging("cannot lock, wait and retry: " + item.JobUuid, LogLevel.INFO);
                        Thread.Sleep(3000);
                        status = DPJobService.ServerAccessor.LockJob(new ExecutorJobBase() { JobUuid = item.JobSummary.JobUuid, TimeStamp = item.JobSummary.TimeStamp });
                    }
                    // If the retry also fails, the job is treated as locked elsewhere: the GUI
                    // shows it as started and the work is ended.
                    if (!status)
                    {
                        _logger.Loging("QueryJobProcessor: Job was locked by other DP", LogLevel.INFO);
                        GuiManager.AddNewGUIItem(item, GuiStatusInfo.GuiState.WORKITEM_STARTED);
                        EndWork(item);

                        break;
                    }

                    // Only a successfully locked job reaches this point. It is marked in
                    // processing and shown as confirmed before it is pushed back for the next
                    // processor.
                    item.WorkStatus = WorkStatus.WORK_IN_PROCSSING;

                    _logger.Loging("QueryJobProcessor: Work Item don't need user confirm, Push the GUI Item to 'UserConfirmed'", LogLevel.INFO);
                    GuiManager.AddNewGUIItem(item, GuiStatusInfo.GuiState.WORKITEM_CONFIRMED);
                    var serviceFactory = ServiceFactory;

                    ProxyCommProcessFunctions.PushBack(CurrentProxyWorkItem, serviceFactory.GetWorkItemManager(), GuiManager, _logger);

                    break;
            }
        }
    }
}
