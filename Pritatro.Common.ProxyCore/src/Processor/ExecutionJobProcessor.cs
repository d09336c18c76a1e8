/*
 * Runs a device job for one work item in the background and then hands the item back to the work
 * item manager. ExecuteWorkItem stores the item in CurrentProxyWorkItem and starts ProcessingTasks
 * on a thread-pool task, so the caller returns before the job runs. ProcessingTasks logs the job,
 * runs the executor that the service factory creates with an OperationProgress reporter, and
 * adjusts the status for direct OTAP blank codeplug writes before PushBack. If anything in that
 * run throws, ExceptionHandler sets a job status from the error, ends the work or marks it fatal,
 * and pushes back only fatal items. The background task reads CurrentProxyWorkItem, which a later
 * ExecuteWorkItem call on the same instance replaces.
 */
using System;
using System.Threading.Tasks;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.CustomExp;
using Pritatro.Common.CustomExp.ProxyExp;
using Pritatro.Executor.CommonUtility;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.Common.RMServer;
using Pritatro.Common.UIController;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.CommonCoreInterface;

namespace Pritatro.Common.ProxyCore.Processor
{
    /// <summary>
    /// This class is used to Execute Job on Device
    /// </summary>
    public class ExecutionJobProcessor : DPProcessor
    {
        /// <summary>
        /// Client Manager for GUI Client
        /// </summary>
        private readonly GUIClientManager _guiClientManager;

        /// <summary>
        /// GUI Manager
        /// </summary>
        private readonly GUIManager _guiManager;

        /// <summary>
        /// App Configuration
        /// </summary>
        private readonly AppConfiguration _appConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionJobProcessor"/> class.
        /// </summary>
        /// <param name="packagesDepository">
        /// Package depository class
        /// </param>
        /// <param name="guiManager">
        /// Gui Manager
        /// </param>
        /// <param name="dpWorkItemFactory">
        /// Work Item Factory
        /// </param>
        /// <param name="guiClientManager">
        /// GUI Client Manager
        /// </param>
        /// <param name="serviceFactory">
        /// Service Factory
        /// </param>
        /// <param name="appConfiguration">
        /// Application Configuration
        /// </param>
        /// <param name="logger">
        /// Logger
        /// </param>
        public ExecutionJobProcessor(PackagesDepository packagesDepository, GUIManager guiManager, DPWorkItemFactory dpWorkItemFactory, GUIClientManager guiClientManager, IServiceFactory serviceFactory, AppConfiguration appConfiguration, ICommonLog logger)
            : base(packagesDepository, guiManager, dpWorkItemFactory, serviceFactory, logger)
        {
            _guiClientManager = guiClientManager;
            _appConfiguration = appConfiguration;
            _guiManager = guiManager;
        }

        /// <summary>
        /// Common Work Item Execution for ExecutionJobProcessor.
        /// </summary>
        /// <param name="workItem">
        /// workitem
        /// </param>
        public override void ExecuteWorkItem(IWorkObject workItem)
        {
            // A direct cast is used, so a work object of another type throws InvalidCastException.
            // A null workItem stays null, and the whole body is then skipped.
            CurrentProxyWorkItem = (AstroOtapProxyWorkObject)workItem;

            if (CurrentProxyWorkItem != null)
            {
                // LastWorkStatus is set to finished before the job starts. ExceptionHandler may
                // later reset it to NEW_WORK for direct OTAP blank codeplug writes.
                CurrentProxyWorkItem.LastWorkStatus = WorkStatus.WORK_DO_FINISHED;
                // Contains matches the text anywhere in LogicID. The check only logs, and the job
                // still runs below.
                if (CurrentProxyWorkItem.LinkedDevice?.LogicID != null && CurrentProxyWorkItem.LinkedDevice.LogicID.Contains("0.0.0.0"))
                {
                    _logger.Loging("ExecutionJobProcessor, ExecuteWorkItem. ZERO IP ERROR, Enhanced OTAP: Device IP is all Zeros.", LogLevel.ERROR);
                }
                ExecuteJob();
            }
        }

        /// <summary>
        /// Executes job operations asynchronously
        /// </summary>
        private void ExecuteJob()
        {
            try
            {
                // The catch only covers failure to schedule the task. Exceptions thrown inside
                // ProcessingTasks never reach it and are handled in ProcessingTasks.
                Task.Factory.StartNew(ProcessingTasks);
            }
            catch (Exception e)
            {
                _logger.Loging(string.Format("Unhandled exception in proxy execute job processor: {0}", e), LogLevel.ERROR);
            }
        }

        private void UpdateJobStatusToRunning(AstroOtapProxyWorkObject item)
        {
            DPJobService.UpdateJobStatusToRunning(item);
        }

        /// <summary>
        /// Get logged information from CurrentProxyWorkItem
        /// </summary>
        private void LogJobInformation()
        {
            // Null or empty identifiers are replaced by DATA_NULL, so every bracket in the banner
            // holds a value.
            var infoString = "@@@@@@@@@@@@@" +
                             "[ExecutionJobProcessor]" +
                             "@@@@@@@@@@@@@@@" + Environment.NewLine +
                             "ExecutionJobProcessor Begin. " + Environment.NewLine +
                             "Work ID: [ " + CurrentProxyWorkItem.WorkID.WorkID + " ]" + Environment.NewLine +
                             "Device ID: [ " + (string.IsNullOrEmpty(CurrentProxyWorkItem.LinkedDevice.DeviceID) ? Common.Constants.DeviceConfigConstants.DATA_NULL : CurrentProxyWorkItem.LinkedDevice.DeviceID) + " ]" + Environment.NewLine +
                             "Device RadioID: [ " + (string.IsNullOrEmpty(CurrentProxyWorkItem.LinkedDevice.RadioID) ? Common.Constants.DeviceConfigConstants.DATA_NULL : CurrentProxyWorkItem.LinkedDevice.RadioID) + " ]" + Environment.NewLine +
                             "Device LogicID: [ " + (string.IsNullOrEmpty(CurrentProxyWorkItem.LinkedDevice.LogicID) ? Common.Constants.DeviceConfigConstants.DATA_NULL : CurrentProxyWorkItem.LinkedDevice.LogicID) + " ]" + Environment.NewLine +
                             "@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@";
            _logger.Loging(infoString, LogLevel.INFO);

            // For USB connections the RadioID value is labelled as the USB port. For every other
            // connection method it is labelled as the radio ID.
            var strInfo =
                "Job Name: [" + (string.IsNullOrEmpty(CurrentProxyWorkItem.JobSummary.JobName) ? Common.Constants.DeviceConfigConstants.DATA_NULL : CurrentProxyWorkItem.JobSummary.JobName) + "] , " +
                (CurrentProxyWorkItem.LinkedDevice.ConnectionType == ConnectionMethod.USB ? "USB Port: [" : "Device Radio ID: [") +
                (string.IsNullOrEmpty(CurrentProxyWorkItem.LinkedDevice.RadioID) ? Common.Constants.DeviceConfigConstants.DATA_NULL : CurrentProxyWorkItem.LinkedDevice.RadioID) + "], " +
                "Device ID: [" + (string.IsNullOrEmpty(CurrentProxyWorkItem.LinkedDevice.DeviceID) ? Common.Constants.DeviceConfigConstants.DATA_NULL : CurrentProxyWorkItem.LinkedDevice.DeviceID) + "], " +
                "SiteID: [" + (string.IsNullOrEmpty(CurrentProxyWorkItem.SiteId) ? Common.Constants.DeviceConfigConstants.DATA_NULL : CurrentProxyWorkItem.SiteId) + "]" + Environment.NewLine;

            _logger.Loging(strInfo + "Executing the job...", LogLevel.DEBUG);
        }

        /// <summary>
        /// The processing tasks.
        /// </summary>
        private void ProcessingTasks()
        {
            try
            {
                LogJobInformation();

                // Guid.Parse throws FormatException when WorkID is not GUID text. That exception
                // reaches ExceptionHandler as a non-CommonException and is recorded as
                // ERROR_MIN_NUM.
                var operatorEventUpdator = new OperationProgress(Guid.Parse(CurrentProxyWorkItem.WorkID.WorkID), GuiManager);

                ((IDPServiceFactory)ServiceFactory).CreateJobExecutor(CurrentProxyWorkItem, DeviceService).Run(operatorEventUpdator);

                // This extra status handling applies only to OTA items whose OTAP connection type
                // is DirectOTAP. The null-conditional chain makes a missing DevInfo or
                // ConnectionInfo skip it.
                if ((CurrentProxyWorkItem.ConnectionType == ConnectionMethod.OTA) && (CurrentProxyWorkItem.DevInfo?.ConnectionInfo?.OtapConnectionType != null) && (CurrentProxyWorkItem.DevInfo.ConnectionInfo.OtapConnectionType == Common.Communication.CommonUtil.OTAPConnectionType.DirectOTAP))
                {
                    // Only the first entry of TasksList is examined. A null Task makes the
                    // comparison false.
                    if (((CurrentProxyWorkItem.Task?.TasksList[0].TaskOpType) == TaskOpType.BLANK_WRITE_CODEPLUG))
                    {
                        // If the radio reports its codeplug already updated, the item becomes
                        // FATAL_ERROR and stays on the site list. Otherwise it is finished and
                        // removed from the site list.
                        if ((CurrentProxyWorkItem?.DevInfo?.GdgJobRadioStatusInfo != null) && (CurrentProxyWorkItem.DevInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated == true))
                        {
                            CurrentProxyWorkItem.WorkStatus = WorkStatus.FATAL_ERROR;
                        }
                        else
                        {
                            CurrentProxyWorkItem.WorkStatus = WorkStatus.WORK_DO_FINISHED;
                            ((DPWorkItemManager)ServiceFactory.GetWorkItemManager()).RemoveWorkItemFromSiteList(CurrentProxyWorkItem);
                        }
                    }
                }

                // PushBack runs after every run that did not throw, whichever branch above was
                // taken.
                ProxyCommProcessFunctions.PushBack(CurrentProxyWorkItem, ServiceFactory.GetWorkItemManager(), GuiManager, _logger);
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }
        /// <summary>
        /// Exception handler
        /// </summary>
        /// <param name="ex">
        /// ex Exception thrown by Executor
        /// </param>
        private void ExceptionHandler(Exception ex)
        {
            // The exception is logged first, then translated into job status, error code and work
            // status on CurrentProxyWorkItem.
            _logger.Loging(ex);

            var commonEx = ex as CommonException;
            if (commonEx != null)
            {
                switch (commonEx.ErrorCode)
                {
                    // Insufficient auth, access denied, device not found and disconnection mark
                    // the job FAILED. A failed device connection marks it PARTIAL_SUCCESS. Each of
                    // these cases ends the work here.
                    case CommonErrorCode.ER_CONNECTION_INSUFFICIENT_AUTH:
                    case CommonErrorCode.ACCESS_DENIED:
                        {
                            CurrentProxyWorkItem.JobStatus = WorkItemJobStatus.FAILED;
                            EndWork(CurrentProxyWorkItem);
                        }

                        break;
                    case CommonErrorCode.DEVICE_UNFOUND:
                        {
                            CurrentProxyWorkItem.JobStatus = WorkItemJobStatus.FAILED;
                            EndWork(CurrentProxyWorkItem);
                        }

                        break;
                    case CommonErrorCode.DEVICE_CONNECTED_FAILED:
                        {
                            CurrentProxyWorkItem.JobStatus = WorkItemJobStatus.PARTIAL_SUCCESS;
                            EndWork(CurrentProxyWorkItem);
                        }

                        break;
                    case CommonErrorCode.ER_CONN_DISCONNECTED:
                        {
                            CurrentProxyWorkItem.JobStatus = WorkItemJobStatus.FAILED;
                            EndWork(CurrentProxyWorkItem);
                        }

                        break;

                    default:
                        {
                            // The job is moved to running only when every condition holds:
                            // ExecutorUtility treats the code as an error for this connection
                            // type, the item is not already running, and its job status is
                            // NOTSTART. The code must also not be 10017 unless the job is flagged
                            // as SRO, and the user must not have cancelled it.
                            if (ExecutorUtility.IsError(CurrentProxyWorkItem.ConnectionType, commonEx.ErrorCode)
                                && !CurrentProxyWorkItem.IsJobStatusRunning
                                && (CurrentProxyWorkItem.JobStatus == WorkItemJobStatus.NOTSTART)
                                && (((int)commonEx.ErrorCode != 10017) || ((CurrentProxyWorkItem.JobSummary.IsSROJob.HasValue) && CurrentProxyWorkItem.JobSummary.IsSROJob.GetValueOrDefault()))
                                && (CurrentProxyWorkItem.JobSummary.JobStatus != JobStatus.JOB_STATUS_CANCELED_BY_USER))
                            {
                                // Failures of the status update are swallowed, so the error code
                                // and work status below are still recorded.
                                try
                                {
                                    UpdateJobStatusToRunning(CurrentProxyWorkItem); 
                                }
                                catch
                                {
                                    //suppress exception
                                }

                            }
                        }

                        break;
                }
            }
            else
            {
                // Adaptor-layer exceptions are mapped to ER_INTERNAL_ERROR_MODULE. Any other
                // non-CommonException leaves commonEx null, and the next assignment then stores
                // ERROR_MIN_NUM.
                if (ex is CustomException<AdaptorLayerExpArg>)
                {
                    commonEx = new CommonException(CommonErrorCode.ER_INTERNAL_ERROR_MODULE);
                }
            }

            CurrentProxyWorkItem.ErrorCode = commonEx?.ErrorCode ?? CommonErrorCode.ERROR_MIN_NUM;
                CurrentProxyWorkItem.IsSucceed = false;
            // A running job becomes FATAL_ERROR. Otherwise the work is ended, after LastWorkStatus
            // is reset to NEW_WORK for direct OTAP blank codeplug writes.
            if (CurrentProxyWorkItem.IsJobStatusRunning)
            {
                CurrentProxyWorkItem.WorkStatus = WorkStatus.FATAL_ERROR;
            }
            else
            {
                if ((CurrentProxyWorkItem.ConnectionType == ConnectionMethod.OTA) && (CurrentProxyWorkItem.DevInfo?.ConnectionInfo?.OtapConnectionType != null) && (CurrentProxyWorkItem.DevInfo.ConnectionInfo.OtapConnectionType == Common.Communication.CommonUtil.OTAPConnectionType.DirectOTAP))
                {
                    if (((CurrentProxyWorkItem.Task?.TasksList[0].TaskOpType) == TaskOpType.BLANK_WRITE_CODEPLUG))
                    {
                        CurrentProxyWorkItem.LastWorkStatus = WorkStatus.NEW_WORK;
                    }
                }
                
                EndWork(CurrentProxyWorkItem);
            }

            // Only fatal items go back to the work item manager from here. Items ended through
            // EndWork are not pushed back.
            if (CurrentProxyWorkItem.WorkStatus == WorkStatus.FATAL_ERROR)
            {
                ProxyCommProcessFunctions.PushBack(CurrentProxyWorkItem, ServiceFactory.GetWorkItemManager(), GuiManager, _logger);
            }
        }

        /// <summary>
        /// Gets or sets the current proxy work item.
        /// </summary>
        private AstroOtapProxyWorkObject CurrentProxyWorkItem { get; set; }
    }
}
