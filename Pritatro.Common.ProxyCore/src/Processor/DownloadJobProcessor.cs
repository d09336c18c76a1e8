/*
 * Prepares proxy OTAP work items for execution by downloading what their tasks need.
 * ExecuteWorkItem accepts only items with a linked device logic ID. It logs the device, marks the
 * item and device as in work and refreshes the GUI. It then hands the item through the
 * CurrentProxyWorkItem property to ProcessingTasks, which runs on a background task. There,
 * Enhanced-connection jobs fetch PBA data per task, plus firmware and packages for upgrades. The
 * item then either ends or is pushed back for execution, and failures become error codes before
 * the work is ended as unsuccessful.
 */
using System;
using System.Threading.Tasks;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.CustomExp;
using Pritatro.Common.CustomExp.ProxyExp;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.Proxy;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.Common.RMServer;
using Pritatro.Common.UIController;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.CommonUtility;

namespace Pritatro.Common.ProxyCore.Processor
{
    public class DownloadJobProcessor : DPProcessor
    {
        private readonly GUIClientManager _guiClientManager;
        private readonly AppConfiguration _appConfiguration;
        private readonly GUIManager _guiManager;
        /// <summary>
        /// Hand-off slot between DownloadJob and ProcessingTasks; it holds one item at a time and
        /// is assigned before the background task is started.
        /// </summary>
        private AstroOtapProxyWorkObject CurrentProxyWorkItem { get; set; }

        /// <summary>
        /// The GUI manager goes to the base processor and is also kept in _guiManager, which
        /// ProcessingTasks uses for the DownloadingFiles status update.
        /// </summary>
        public DownloadJobProcessor(PackagesDepository packagesDepository, GUIManager guiManager,
            DPWorkItemFactory dpWorkItemFactory, GUIClientManager guiClientManager, IServiceFactory serviceFactory,
            AppConfiguration appConfiguration, ICommonLog logger) :
            base(packagesDepository, guiManager, dpWorkItemFactory, serviceFactory, logger)
        {
            _guiClientManager = guiClientManager;
            _appConfiguration = appConfiguration;
            _guiManager = guiManager;
        }

        /// <summary>
        /// Items that are not AstroOtapProxyWorkObject, or whose LinkedDevice or LogicID is null,
        /// are ignored without logging or status change.
        /// </summary>
        public override void ExecuteWorkItem(IWorkObject workItem)
        {
            if (workItem is AstroOtapProxyWorkObject item)
            {
                if (item.LinkedDevice?.LogicID != null)
                {
                    // Each identifier falls back to an empty string, so a null or empty ID prints
                    // as blank brackets instead of breaking the banner.
                    var info = "@@@@@@@@@@@@@@[DownloadJobProcessor]@@@@@@@@@@@@@@@" + Environment.NewLine +
                               "DownloadJobProcessor Begin. " + Environment.NewLine +
                               "Work ID: [ " + item.WorkID?.WorkID + " ]" + Environment.NewLine +
                               "Device ID: [ " +
                               (string.IsNullOrEmpty(item.LinkedDevice.DeviceID)
                                   ? ""
                                   : item.LinkedDevice.DeviceID) + " ]" + Environment.NewLine +
                               "Device RadioID: [ " +
                               (string.IsNullOrEmpty(item.LinkedDevice.RadioID)
                                   ? ""
                                   : item.LinkedDevice.RadioID) + " ]" + Environment.NewLine +
                               "Device LogicID: [ " +
                               (string.IsNullOrEmpty(item.LinkedDevice.LogicID)
                                   ? ""
                                   : item.LinkedDevice.LogicID) +
                               " ]" +
                               Environment.NewLine +
                               "@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@";

                    // Work status is set to InWork before logging and the GUI refresh, so the item
                    // already shows as taken when observers see it.
                    item.LastWorkStatus = WorkStatus.InWork;
                    _logger.Loging(info, LogLevel.Info);

                    // The serial number line is written only when DevInfo and its SerialNumber are
                    // both present.
                    if (item != null && item.LinkedDevice?.LogicID != null&&item != null)
                    {
                        if (item.DevInfo?.SerialNumber != null)
                        {
                            _logger.Loging($"ExecuteWorkItem in DownloadJobProcessor: item.LinkedDevice.LogicID = : {item.LinkedDevice.LogicID} SN: {item.DevInfo.SerialNumber.ToString()}", LogLevel.Info);
                        }
                    }
                    // The device radio status is set before UpdateGUIItem so the refreshed GUI row
                    // shows the device as in work.
                    item.LinkedDevice.RadioStatus = DeviceStatus.InWork;
                    _logger.Loging("Update Gui Item to AwaitingDownloadingFiles", LogLevel.Info);
                    ProxyCommProcessFunctions.UpdateGUIItem(item, GuiManager);
                    // Returns as soon as the background task is scheduled; the download itself
                    // happens in ProcessingTasks.
                    DownloadJob(item);
                }
            }
        }

        private void DownloadJob(AstroOtapProxyWorkObject item)
        {
            CurrentProxyWorkItem = item;
            try
            {
                // The task is not awaited, so this catch covers only scheduling; exceptions raised
                // while downloading are handled inside ProcessingTasks.
                Task.Factory.StartNew(ProcessingTasks);
            }
            catch (Exception e)
            {
                _logger.Loging(e.Message, LogLevel.Info);
                _logger.Loging("unhandled exception in proxy downloadjob processor", LogLevel.Info);
            }
        }

        private void ProcessingTasks()
        {
            try
            {
                _logger.Loging("Update GUI Item to DownloadingFiles.", LogLevel.Info);
                // Guid.Parse throws if WorkID is not a GUID string; that lands in the general
                // catch below and yields CommonError.
                _guiManager.UpdateGUIItemsStatus(Guid.Parse(CurrentProxyWorkItem.WorkID.WorkID),
                    GuiStatusInfo.GuiState.DownloadingFiles, CurrentProxyWorkItem.ConnectionType);

                // Only Enhanced connections download anything here; other connection types go
                // straight to the routing step below.
                if (CurrentProxyWorkItem.ConnectionType == ConnectionMethod.Enhanced)
                {
                    // An all-zero device address is only logged; processing continues regardless.
                    if (CurrentProxyWorkItem.LinkedDevice?.LogicID != null)
                        if (CurrentProxyWorkItem.LinkedDevice.LogicID.Contains("0.0.0.0"))
                            _logger.Loging(
                                "DownloadJobProcessor, ProcessingTasks. ZERO IP ERROR, Enhanced OTAP: Device IP is all Zeros.",
                                LogLevel.Error);

                    foreach (var task in CurrentProxyWorkItem.Task.TasksList)
                    {
                        // Read tasks fetch a reference PBA only when the job carries a valid PBA
                        // file UUID; a null download clears any existing PBA info so the read runs
                        // without one.
                        if (task.TaskOpType == TaskOpType.Read)
                        {
                            if (DPExecutorUtility.IsValidUuid(CurrentProxyWorkItem.JobSummary.PbaFileUuid))
                            {
                                var pbaInfo = DPJobService.DownloadLastPBA(CurrentProxyWorkItem, task.TaskOpType);
                                if (pbaInfo != null)
                                {
                                    _logger.Loging("DownloadJobProcessor: OTAP Read Task,download and add Ref PBA", LogLevel.Info);
                                    CurrentProxyWorkItem.AddPBAInfo(pbaInfo);
                                }
                                else
                                {
                                    _logger.Loging("DownloadJobProcessor: OTAP Read Task,Remove PBA info", LogLevel.Info);
                                    CurrentProxyWorkItem.RemovePBAInfo();
                                }
                            }
                        }  
                        else if ( task.TaskOpType == TaskOpType.Write || task.TaskOpType == TaskOpType.Upgrade)
                        {
                            _logger.Loging("DownloadJobProcessor: OTAP Write Task,Downloading Last PBA", LogLevel.Info);

                            var info = DPJobService.DownloadLastPBA(CurrentProxyWorkItem, task.TaskOpType);
                            if (info != null)
                            {
                                CurrentProxyWorkItem.AddPBAInfo(info);
                                // Upgrade tasks rewrite the PBA file at PbaFileInfo through
                                // AddFirmwareIfNeed, then download packages for the configured
                                // PACs type.
                                if (task.TaskOpType == TaskOpType.Upgrade)
                                {
                                    _logger.Loging("DownloadJobProcessor: OTAP Firmware Upgrade Task,download and add Last Firmware", LogLevel.Info);

                                    AddFirmwareIfNeed();

                                    DPJobService.DownloadPackages(_appConfiguration.PACsType, TaskOpType.Upgrade,
                                        CurrentProxyWorkItem);
                                }
                            }
                            else
                            {
                                throw new NullReferenceException("No PBA Data in RM Server for Write Job.");
                            }
                        }
                    }
                }

                // With no tasks the item is ended at once; otherwise it is marked
                // AwaitingExecution and returned to the work item manager for the execution stage.
                if (CurrentProxyWorkItem.Task.TasksList.Count == 0)
                {
                    _logger.Loging("DownloadJobProcessor: Push the Work Item to 'EndProcessor' while there is no task", LogLevel.Info);
                    EndWork(CurrentProxyWorkItem);
                }
                else
                {
                    _logger.Loging("DownloadJobProcessor: Push the Work Item to 'ExecutionJobProcessor'", LogLevel.Info);
                    CurrentProxyWorkItem.WorkStatus = WorkStatus.AwaitingExecution;
                    var service = ServiceFactory;
                    ProxyCommProcessFunctions.PushBack(CurrentProxyWorkItem, service.GetWorkItemManager(), GuiManager, _logger);
                }

                _logger.Loging("Update GUI Item to finished downloading Files.", LogLevel.Info);
                // The summary is logged at Warning level, and its label follows the connection
                // type: Wired devices print the RadioID value under "USB Port".
                if (CurrentProxyWorkItem.JobSummary != null && CurrentProxyWorkItem.LinkedDevice != null)
                    _logger.Loging("A job downloaded. " +
                                   Environment.NewLine +
                                   "Job Name: [" +
                                   (string.IsNullOrEmpty(CurrentProxyWorkItem.JobSummary.JobName)
                                       ? ""
                                       : CurrentProxyWorkItem.JobSummary.JobName) + "]" +
                                   Environment.NewLine +
                                   ((CurrentProxyWorkItem.LinkedDevice.ConnectionType == ConnectionMethod.Wired)
                                       ? "USB Port: ["
                                       : "Device Radio ID: [") +
                                   (string.IsNullOrEmpty(CurrentProxyWorkItem.LinkedDevice.RadioID)
                                       ? ""
                                       : CurrentProxyWorkItem.LinkedDevice.RadioID) +
                                   "]" +
                                   Environment.NewLine +
                                   "Device ID: [" +
                                   (string.IsNullOrEmpty(CurrentProxyWorkItem.LinkedDevice.DeviceID)
                                       ? ""
                                       : CurrentProxyWorkItem.LinkedDevice.DeviceID)
                                   +
                                   "]", LogLevel.Warning);
            }
            catch (CustomException<AdaptorLayerExpArg> ae)
            {
                // Adaptor-layer failures are treated as the RM server being unreachable, and the
                // code is recorded in both ServerError and ErrorCode. This catch must stay ahead
                // of the general one to take effect.
                _logger.Loging(ae);
                CurrentProxyWorkItem.ServerError.ServerErrorType = ServerErrorType.CpsProxyWSCheckError;
                CurrentProxyWorkItem.ServerError.ServerErrorCode = CommonErrorCode.DownloadingFailed_RMServerIsDown;
                CurrentProxyWorkItem.ErrorCode = CommonErrorCode.DownloadingFailed_RMServerIsDown;
                ExceptionHandler();
            }
            catch (Exception e)
            {
                _logger.Loging(e);
                // The message check pairs with the exception thrown for Write and Upgrade jobs
                // that lack PBA data; every other failure maps to CommonError.
                if (e.Message.Contains("No PBA Data in RM Server for Write Job."))
                    CurrentProxyWorkItem.ErrorCode = CommonErrorCode.DownloadingPBALastVersionFailed;
                else
                    CurrentProxyWorkItem.ErrorCode = CommonErrorCode.CommonError;

                ExceptionHandler();
            }
        }

        /// <summary>
        /// Loads the PBA file and maps each distinct memory-image path, skipping CodeplugVersion
        /// entries, to the GUID returned by ReplaceCVNWithOMAP. It then adds those paths and saves
        /// the file back. Each FilePath must parse as a GUID, otherwise the exception reaches
        /// ProcessingTasks' general catch.
        /// </summary>
        private void AddFirmwareIfNeed()
        {
            var obj = PbaObject.DeserializeFrom(CurrentProxyWorkItem.PbaFileInfo.FullName);

            var idFileDic = new System.Collections.Generic.Dictionary<string, string>();
            foreach (var file in obj.UpdateData.MemoryImages)
                if (!idFileDic.ContainsKey(file.FilePath) && file.FileType != RadioImage.UpdateFileType.CodeplugVersion)
                    idFileDic[file.FilePath] = DPJobService.ReplaceCVNWithOMAP(Guid.Parse(file.FilePath)).ToString();

            // When every image is CodeplugVersion or none exist, the file is left unwritten.
            if (idFileDic.Count != 0)
            {
                obj.AddBBFFilesPath(idFileDic);
                obj.Serialize(CurrentProxyWorkItem.PbaFileInfo.FullName);
            }
        }

        /// <summary>
        /// Builds the same path-to-GUID mapping as AddFirmwareIfNeed but replaces the file paths
        /// with memory images instead of adding paths, then saves the PBA file.
        /// </summary>
        private void ReplaceFirmwareIfNeed()
        {
            var obj = PbaObject.DeserializeFrom(CurrentProxyWorkItem.PbaFileInfo.FullName);
            var idFileDic = new System.Collections.Generic.Dictionary<string, string>();
            foreach (var file in obj.UpdateData.MemoryImages)
                if (!idFileDic.ContainsKey(file.FilePath) && file.FileType != RadioImage.UpdateFileType.CodeplugVersion)
                    idFileDic[file.FilePath] = DPJobService.ReplaceCVNWithOMAP(Guid.Parse(file.FilePath)).ToString();

            if (idFileDic.Count != 0)
            {
                obj.ReplaceFilesPathWithMemoryImages(idFileDic);
                obj.Serialize(CurrentProxyWorkItem.PbaFileInfo.FullName);
            }
        }

        /// <summary>
        /// Shared failure exit for both catches: marks the item unsuccessful and ends it; the null
        /// guard covers failures before an item was assigned.
        /// </summary>
        private void ExceptionHandler()
        {
            if (CurrentProxyWorkItem == null) return;
            CurrentProxyWorkItem.IsSucceed = false;
            EndWork(CurrentProxyWorkItem);
        }
    }
}
