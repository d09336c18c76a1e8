/*
 * Finishes a programming work item for the proxy. EndWork logs the item and treats a failed or
 * canceled list status as not succeeded. It then unlocks the server job where needed, pushes one
 * final state to the GUI and deletes the job's cached files. Last, it takes the item out of the
 * work item manager. RF OTAP codeplug updates keep their files, and leave the manager only on
 * failure or once the codeplug is reported updated. An item whose OTAP validation failed is
 * rebuilt from its job summary after a pause, using the injected work item factory.
 */
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CommonCore;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Communication.CommonUtil;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.RMServer;
using ExecutorJobBase = Pritatro.CommonCPS.Server.EntityModel.ExecutorJobBase;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.UIController;
using Pritatro.Common.JPDP_Resources;
using Pritatro.CommonCPS.ResourceRepository;
using Pritatro.Common.CustomException;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.Executor.CommonUtility;

namespace Pritatro.Common.ProxyCore.Processor
{
    /// <summary>
    /// DPProcessor
    /// </summary>
    public abstract class DPProcessor : AbstractProcessor
    {
        #region Param defination

        /// <summary>
        /// Used by ClearFiles to drop temporary package data for the job UUID; when null, that step
        /// is skipped.
        /// </summary>
        readonly PackagesDepository _packagesDepository = null;

        protected readonly GUIManager GuiManager;

        /// <summary>
        /// Used only after OTAP validation fails, to build a replacement work item from the same
        /// job summary.
        /// </summary>
        private readonly DPWorkItemFactory _dpWorkItemFactory;

        protected readonly ICommonLog _logger;

        #endregion

        public DPProcessor(PackagesDepository packagesDepository, GUIManager guiManager, DPWorkItemFactory dpWorkItemFactory, IServiceFactory serviceFactory, ICommonLog logger)
            : base(serviceFactory)
        {
            _packagesDepository = packagesDepository;
            GuiManager = guiManager;
            _dpWorkItemFactory = dpWorkItemFactory;
            _logger = logger;
        }

        /// <summary>
        /// Each read asks the factory for a device service; the factory must implement
        /// IDPServiceFactory or the cast throws InvalidCastException.
        /// </summary>
        internal IDeviceService DeviceService
        {
            get { return ((IDPServiceFactory)ServiceFactory).CreateDeviceService(); }
        }

        /// <summary>
        /// Null when JOBService does not implement IDPJobService, because the value comes from an
        /// "as" cast.
        /// </summary>
        internal IDPJobService DPJobService
        {
            get { return JOBService as IDPJobService; }
        }

        /// <summary>
        /// Finish work, generally, release resource and log message. Should set programming status, when Exception occurs.
        /// </summary>
        /// <param name="workItem">basic work unit</param>
        public override void EndWork(IWorkObject workItem)
        {
            // The "as" cast leaves item null for any work object of another type.
            AstroOtapProxyWorkObject item = workItem as AstroOtapProxyWorkObject;

            // Device details are logged only when a linked device exists; empty ID fields print as
            // blank brackets.
            if (item?.LinkedDevice != null)
            {
                _logger.Loging($"@@@@@@@@@@@@@@@@@@[Proxy EndProcessor]@@@@@@@@@@@@@@@@@@@{Environment.NewLine}" +
                                 $"EndProcessor Begin. {Environment.NewLine}" +
                                 $"Work ID: [ {item.WorkID.WorkID} ]{Environment.NewLine}" +
                                 $"Device ID: [ {(string.IsNullOrEmpty(item.LinkedDevice.DeviceID) ? "" : item.LinkedDevice.DeviceID)} ]{Environment.NewLine}" +
                                 $"Device RadioID: [ {(string.IsNullOrEmpty(item.LinkedDevice.RadioID) ? "" : item.LinkedDevice.RadioID)} ]{Environment.NewLine}" +
                                 $"Device LogicID: [ {(string.IsNullOrEmpty(item.LinkedDevice.LogicID) ? "" : item.LinkedDevice.LogicID)} ]{Environment.NewLine}" +
                                 $"@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@", LogLevel.INF);
            }
            else
            {
                _logger.Loging($"@@@@@@@@@@@@@@@@@@[Proxy EndProcessor]@@@@@@@@@@@@@@@@@@@{Environment.NewLine}" +
                                 $"EndProcessor Begin. {Environment.NewLine}" +
                                 $"Work ID: [ {item.WorkID.WorkID} ]{Environment.NewLine}" +
                                 $"@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@", LogLevel.INF);
            }


            // Forcing IsSucceed to false here drives the unlock, the GUI state and the RF removal
            // decision that follow.
            if (item.WorkListItemStatus == WorkListItemStatus.Excution_Failed || item.WorkListItemStatus == WorkListItemStatus.Excution_Canceled)
            {
                item.IsSucceed = false;
            }

            try
            {
                // The job is unlocked only when the work did not succeed and the server never
                // reported it running. A summary must also exist to supply the UUID and timestamp.
                if (!item.IsSucceed && !item.IsJobStatusRunning && item.JobSummary != null)
                {
                    DPJobService.ServerAccessor.UnlockJob(new ExecutorJobBase() { JobUuid = item.JobSummary.JobUuid, TimeStamp = item.JobSummary.TimeStamp });
                }
                // The GUI is updated before file cleanup, so a delete error cannot stop the final
                // state from being shown.
                UpdateGUI(item);
                // This check needs the OTAP connection method and looks only at the first task's
                // op type. The removal check in finally tests the RF type without the connection
                // method.
                if (item.ConnectionType == ConnectionMethod.OTAP && item.DevInfo != null &&
                    item.DevInfo?.ConnectionInfo?.OtapConnectionType == OTAPConnectionType.RF &&
                    item.Task.TasksList[0].TaskOpType == TaskOpType.UPDATE_OPC)
                {
                    //RF codeplug job will do a retry, so the file should be keep.
                }
                else
                {
                    ClearFiles(item);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the unlock, the GUI update or cleanup are logged and swallowed,
                // so removal in finally still runs.
                _logger.Loging(ex);
            }
            finally
            {
                try
                {
                    // An RF UPDATE_OPC item stays in the work item manager while it has succeeded
                    // but the codeplug is not yet updated. For example, IsSucceed true with
                    // IsCodeplugUpdated false or null leaves the item in place; IsSucceed false
                    // removes it.
                    if (item !=null 
                        && item.DevInfo?.ConnectionInfo?.OtapConnectionType == OTAPConnectionType.RF
                        && item.Task?.TasksList?[0]?.TaskOpType == TaskOpType.UPDATE_OPC)
                    {
                        if (!item.IsSucceed || item.DevInfo.GdgJobRadioStatusInfo?.IsCodeplugUpdated == true)
                        {
                            // The null-conditional calls skip the removal without error when the
                            // factory or the manager is null.
                            ServiceFactory?.GetWorkItemManager()?.RemoveWorkItem(workItem);
                        }
                    }
                    else
                    {
                        base.ServiceFactory.GetWorkItemManager().RemoveWorkItem(workItem);
                    }

                }
                catch (Exception ex)
                {
                    // A failed removal is logged and not rethrown, so the OTAP validation retry
                    // below still gets its chance.
                    _logger.Loging(ex);
                    _logger.Loging("Clear device list in DevicesManager.");
                }

                // Blocks the calling thread for 5 seconds, then asks the factory for a new OTAP
                // work item with the same job summary and linked device.
                if (item.IsOTAPValidationFailed)
                {
                    Thread.Sleep(5000);

                    _dpWorkItemFactory.CreateWorkItemFromJobSummary(DPJobService.ServerAccessor, ConnectionMethod.OTAP, item.JobSummary, item.LinkedDevice);
                }
            }
        }

        /// <summary>
        /// Deletes the upload retry cache file, the PBA file with its first BBF file, and the
        /// device info file, then clears temporary packages for the job.
        /// </summary>
        private void ClearFiles(AstroOtapProxyWorkObject item)
        {
            _logger.Loging("EndProcessor: Clear Files.", LogLevel.INF);
            // The cache file is ProxyFolder/uploadRetryProxyCacheFiles/<JobUuid>.pcp; a JobUuid of
            // "abc" gives ...uploadRetryProxyCacheFiles/abc.pcp.
            string uploadCacheFile = Path.Combine(EnvironmentHelper.ProxyFolder, "uploadRetryProxyCacheFiles", item.JobUuid + ".pcp");
            if (File.Exists(uploadCacheFile))
            {
                File.Delete(uploadCacheFile);
            }
            // The entry leaves the in-memory upload cache list even when no file existed on disk.
            CacheUploadFileList.RemoveUploadCacheFile(uploadCacheFile);

            if (item.HavePBA && item.PbaFileInfo.Exists)
            {
                try
                {
                    // The PBA is read only to find the first file set named "BBF", and only that
                    // set's first file item is deleted. Any read or delete error is ignored, so
                    // the PBA file itself is still removed below.
                    PbaObject pbaObject = PbaObject.DeserializeFrom(item.PbaFileInfo.FullName);

                    if (pbaObject.FileSetList.Count(m => m.Name == "BBF") > 0)
                    {
                        FileSet fileSet = pbaObject.FileSetList.First(m => m.Name == "BBF");

                        if (fileSet.FileItemsList.Count > 0 && File.Exists(fileSet.FileItemsList[0].FilePath))
                        {
                            File.Delete(fileSet.FileItemsList[0].FilePath);
                        }
                    }
                }
                catch
                {
                    //Do Nothing...
                }
                // The PBA is deleted after the BBF file because the PBA is the only source of that
                // file's path.
                File.Delete(item.PbaFileInfo.FullName);
            }

            if (item.HaveDeviceInfo && item.DeviceFileInfo.Exists)
            {
                File.Delete(item.DeviceFileInfo.FullName);
            }


            // The field is copied to a local, which is then checked for null before use.
            PackagesDepository packagesDepository = this._packagesDepository;
            if (packagesDepository != null && !string.IsNullOrEmpty(item.JobUuid))
            {
                packagesDepository.ClearTemporary(item.JobUuid);
            }
        }

        /// <summary>
        /// Builds a job description prefix and an error text, then picks one final GuiState from
        /// IsSucceed, IsJobStatusRunning, JobStatus and LastWorkStatus. Nothing happens when the
        /// item has no job or the GUI has no entries for its work ID.
        /// </summary>
        private void UpdateGUI(AstroOtapProxyWorkObject item)
        {
            if (item.HaveJob)
            {
                string strJob = string.Empty;

                if (item.LinkedDevice != null && item.JobSummary != null)
                {
                    // For USB connections the RadioID value is shown under the label "USB Port";
                    // for other connections it is labelled "Device Radio ID". An example is "Job
                    // Name: [J1] , USB Port: [3] , Device ID: [D7]".
                    strJob = $"Job Name: [{(string.IsNullOrEmpty(item.JobSummary.JobName) ? "" : item.JobSummary.JobName)}] , " +
                             ((item.LinkedDevice.ConnectionType == ConnectionMethod.USB) ? "USB Port: [" : "Device Radio ID: [") +
                             ((string.IsNullOrEmpty(item.LinkedDevice.RadioID)) ? "" : item.LinkedDevice.RadioID) + "] , Device ID: [" +
                             ((string.IsNullOrEmpty(item.LinkedDevice.DeviceID)) ? "" : item.LinkedDevice.DeviceID) + "]" +
                             Environment.NewLine;
                }
                else
                {
                    strJob = string.Empty;
                }
                string errorDescr = string.Empty;

                // Error text is built only for a nonzero ErrorCode. The code is cast to
                // CommonErrorCode, and the enum name serves as the resource key.
                if (Convert.ToInt32(item.ErrorCode, CultureInfo.InvariantCulture) != 0)
                {
                    string msg = string.Empty;
                    try
                    {
                        var errorCode = (CommonErrorCode)item.ErrorCode;
                        // A code with no enum name turns into its number as a string, and
                        // GetString returns null for a missing key, so the fallback message is
                        // used.
                        msg = Resources.ResourceManager.GetString(errorCode.ToString());
                        if (string.IsNullOrEmpty(msg))
                        {
                            msg = RMDeviceMontior.UnKownError;
                        }

                    }
                    catch (Exception)
                    {
                        msg = RMDeviceMontior.UnKownError;
                    }
                    errorDescr += string.Format(CultureInfo.CurrentCulture, "Error Code: {0} [{1}]", Convert.ToInt32(item.ErrorCode, CultureInfo.CurrentCulture), msg);
                }
                // Guid.Parse throws FormatException when WorkID is not a GUID; the exception
                // reaches the catch in EndWork.
                List<Pritatro.Common.GuiWcfContract.GuiStatusInfo> guiList = GuiManager.GetGUIItem(Guid.Parse(item.WorkID.WorkID));
                if (guiList != null && guiList.Count > 0)
                {
                    // Success while the server reports the job running is the only case shown as
                    // Performed.
                    if (item.IsSucceed && item.IsJobStatusRunning)
                    {
                        _logger.Loging($"{strJob}The job performed", LogLevel.WRN);
                        GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.Performed, item.ConnectionType);
                    }
                    else if (item.IsSucceed && item.Task.TasksCount == 1 && item.Task.TasksList[0].TaskOpType == TaskOpType.COLLECT_INFO_ADVANCED)
                    {
                        // Reached when the work succeeded but the server job is not running, and
                        // the job is a single COLLECT_INFO_ADVANCED task; the GUI shows
                        // ServerCanceled.
                        _logger.Loging($"{strJob}The switchOver job performed but this job is cancelled in server.", LogLevel.WRN);
                        GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.ServerCanceled, item.ConnectionType);
                    }
                    else if (!item.IsSucceed && item.IsJobStatusRunning)//job return Running but failed finally.
                    {
                        // The work failed after the server had reported the job running. A
                        // Canceled, Expired or Deleted job status is shown as the matching server
                        // state, since the job had already performed.
                        if (item.JobStatus == WorkItemJobStatus.Canceled)
                        {
                            _logger.Loging($"{strJob}The job cancelled by sever, but it already performed before cancel event arrived.", LogLevel.WRN);
                            GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.ServerCanceled, item.ConnectionType);
                        }
                        else if (item.JobStatus == WorkItemJobStatus.Expired)
                        {
                            _logger.Loging($"{strJob}The job expired by sever, but it already performed before cancel event arrived.", LogLevel.WRN);
                            GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.ServerExpired, item.ConnectionType);
                        }
                        else if (item.JobStatus == WorkItemJobStatus.Deleted)
                        {
                            _logger.Loging($"{strJob}The job deleted by sever, but it already performed before cancel event arrived.", LogLevel.WRN);
                            GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.ServerDeleted, item.ConnectionType);
                        }
                        else
                        {
                            _logger.Loging($"{strJob}The job met error in excuting. {errorDescr}", LogLevel.WRN);
                            // Any other failure becomes Failed when ExecutorUtility.IsError judges
                            // the error code an error for this connection type, otherwise
                            // Canceled; the code is passed on.
                            GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), ExecutorUtility.IsError(item.ConnectionType, item.ErrorCode) ? Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.Failed : Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.Canceled, item.ConnectionType, Convert.ToInt32(item.ErrorCode, CultureInfo.CurrentCulture));
                        }
                    }
                    else
                    {
                        // Covers every remaining case, including a success whose server job is not
                        // running. A job status of Failed is shown as QueryJobServerLocked,
                        // meaning another programmer holds the job.
                        if (item.JobStatus == WorkItemJobStatus.Canceled)
                        {
                            _logger.Loging($"{strJob}The job cancelled by sever.", LogLevel.WRN);
                            GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.QueryJobServerCanceled, item.ConnectionType);
                        }
                        else if (item.JobStatus == WorkItemJobStatus.Expired)
                        {
                            _logger.Loging($"{strJob}The job expired by sever.", LogLevel.WRN);
                            GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.QueryJobServerExpired, item.ConnectionType);
                        }
                        else if (item.JobStatus == WorkItemJobStatus.Failed)
                        {
                            _logger.Loging($"{strJob}The job is hanndled by another device programmer.", LogLevel.WRN);
                            GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.QueryJobServerLocked, item.ConnectionType);
                        }
                        else if (item.JobStatus == WorkItemJobStatus.Deleted)
                        {
                            _logger.Loging($"{strJob}The job deleted by sever.", LogLevel.WRN);
                            GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.ServerJobDeleted, item.ConnectionType);
                        }
                        else
                        {
                            // With no server job status to report, the last work step tells which
                            // stage failed. For example, LastWorkStatus DownloadJob with error
                            // code 5 gives DownloadJobServerFailed with code 5.
                            if (item.LastWorkStatus == WorkStatus.QueryJob)
                            {
                                _logger.Loging($"{strJob}The job failed in query job from server." + errorDescr, LogLevel.WRN);
                                GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.QueryJobServerFailed, item.ConnectionType, Convert.ToInt32(item.ErrorCode, CultureInfo.CurrentCulture));
                            }
                            else if (item.LastWorkStatus == WorkStatus.DownloadJob)
                            {
                                _logger.Loging($"{strJob}The job failed in download job from server." + errorDescr, LogLevel.WRN);
                                GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.DownloadJobServerFailed, item.ConnectionType, Convert.ToInt32(item.ErrorCode, CultureInfo.CurrentCulture));
                            }
                            else
                            {
                                _logger.Loging($"{strJob}The job failed." + errorDescr, LogLevel.WRN);
                                GuiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState.JobFailed, item.ConnectionType, Convert.ToInt32(item.ErrorCode, CultureInfo.CurrentCulture));
                            }

                        }
                    }

                }
            }
        }
    }
}
