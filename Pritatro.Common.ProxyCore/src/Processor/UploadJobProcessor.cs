/*
 * Reports the outcome of a finished proxy job to the server as the upload stage. ExecuteWorkItem
 * logs the item, updates its GUI entry and starts TasksDoIt on a background task. State is shared
 * through instance fields: CurrentProxyWorkItem holds the item, Uploading sets rollBackJob, and
 * the failure paths clear isPushBack. Uploading finishes the job, reports its error code, or marks
 * it for rollback. A failed upload is retried, then cached to an encrypted file or pushed back to
 * the waiting list. The finally block in TasksDoIt then ends the work and deletes any cache file,
 * and rolls the job back if it was marked.
 */
using Pritatro.Common.CommonCore;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.RMServer;
using Pritatro.Common.UIController;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.CommonUtility;
using Pritatro.Executor.CommonUtility;
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;

namespace Pritatro.Common.ProxyCore.Processor
{
   public class UploadJobProcessor : DPProcessor
   {
      /// <summary>
      /// Set only when Uploading finds the item neither succeeded nor carrying an error code; the
      /// finally block in TasksDoIt reads it and calls RollbackJob.
      /// </summary>
      private bool rollBackJob;
      private AstroOtapProxyWorkObject CurrentProxyWorkItem { get; set; }
      private readonly GUIManager _guiManager;
      private readonly IWorkItemManager _workItemManager;
      private readonly IServiceFactory _serviceFactory;
      /// <summary>
      /// While true, the finally block in TasksDoIt deletes the item's cache file and calls
      /// EndWork; the push-back and caching paths set it false so the item stays alive.
      /// </summary>
      private bool isPushBack = true;
      /// <summary>
      /// Subfolder of EnvironmentHelper.ProxyFolder that holds cached results named JobUuid +
      /// ".pcp".
      /// </summary>
      const string cacheFolderUpload = "uploadRetryProxyCacheFiles";
      public UploadJobProcessor(PackagesDepository packagesDepository, GUIManager guiManager, DPWorkItemFactory dpWorkItemFactory, IWorkItemManager workItemManager, IServiceFactory serviceFactory, ICommonLog logger)
          : base(packagesDepository, guiManager, dpWorkItemFactory, serviceFactory, logger)
      {
         _guiManager = guiManager;
         _workItemManager = workItemManager;
         _serviceFactory = serviceFactory;
      }
      public override void ExecuteWorkItem(IWorkObject workItem)
      {
         // workItem has to be an AstroOtapProxyWorkObject; any other type gives null here and the
         // next line throws.
         AstroOtapProxyWorkObject currentItem = workItem as AstroOtapProxyWorkObject;

         currentItem.LastWorkStatus = WorkStatus.Pending;
         var deviceInfo = string.Empty;
         // Null or empty device IDs print as empty brackets; without a linked device only the work
         // ID is logged.
         if (currentItem.LinkedDevice != null)
         {
            deviceInfo = "@@@@@@@@@@@@@@@@[UploadJobProcessor]@@@@@@@@@@@@@@@" + Environment.NewLine +
                         "UploadJobProcessor Begin. " + Environment.NewLine +
                         "Work ID: [ " + currentItem.WorkID.WorkID + " ]" + Environment.NewLine +
                         "Device ID: [ " + (string.IsNullOrEmpty(currentItem.LinkedDevice.DeviceID) ? "" : currentItem.LinkedDevice.DeviceID) + " ]" + Environment.NewLine +
                         "Device RadioID: [ " + (string.IsNullOrEmpty(currentItem.LinkedDevice.RadioID) ? "" : currentItem.LinkedDevice.RadioID) + " ]" + Environment.NewLine +
                         "Device LogicID: [ " + (string.IsNullOrEmpty(currentItem.LinkedDevice.LogicID) ? "" : currentItem.LinkedDevice.LogicID) + " ]" + Environment.NewLine +
                         "@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@";
         }
         else
         {
            deviceInfo = "@@@@@@@@@@@@@@@@[UploadJobProcessor]@@@@@@@@@@@@@@@" + Environment.NewLine +
                         "UploadJobProcessor Begin. " + Environment.NewLine +
                         "Work ID: [ " + currentItem.WorkID.WorkID + " ]" + Environment.NewLine +
                         "@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@";
         }

         _logger.Loging(deviceInfo, LogLevel.Information);
         _logger.Loging("Update Gui Item to AwaitingUploadingFiles", LogLevel.Information);

         ProxyCommProcessFunctions.UpdateGUIItem(currentItem, GuiManager);
         _logger.Loging("Upload Status and Files", LogLevel.Information);
         TasksByThread(currentItem);
      }
        
      /// <summary>
      /// private TasksByThread
      /// </summary>
      private void TasksByThread(AstroOtapProxyWorkObject item)
      {
         // TasksDoIt takes no parameter and reads the item from this property.
         CurrentProxyWorkItem = item;
         try
         {
            // StartNew returns at once, so this catch only sees failures to start the task;
            // TasksDoIt handles its own exceptions.
            Task.Factory.StartNew(TasksDoIt);
         }
         catch (Exception e)
         {
            _logger.Loging(e.Message, LogLevel.Information);
            _logger.Loging("unhandled exception in proxy upload processor", LogLevel.Information);
         }
      }

      private void Uploading()
      {
         if (CurrentProxyWorkItem.IsSucceed)
         {
            // BLE-over-OTAP jobs whose first task is a Read are left without Complete or
            // FinishJob. The same test guards the rollback in TasksDoIt.
            if (!(CurrentProxyWorkItem.ConnectionType == ConnectionMethod.OTAP && CurrentProxyWorkItem?.DevInfo?.ConnectionInfo?.OtapConnectionType == OTAPConnectionType.BLE && CurrentProxyWorkItem?.Task?.TasksList?[0]?.TaskOpType == TaskOpType.Read))
            {
               _guiManager.UpdateGUIItemsStatus(Guid.Parse(CurrentProxyWorkItem.WorkID.WorkID), GuiStatusInfo.GuiState.Complete, CurrentProxyWorkItem.ConnectionType);
               DPJobService.FinishJob(CurrentProxyWorkItem);
            }
         }
         else if (ExecutorUtility.IsError(CurrentProxyWorkItem.ConnectionType, CurrentProxyWorkItem.ErrorCode))
         {
            DPJobService.UploadErrorCode(CurrentProxyWorkItem, CurrentProxyWorkItem.ErrorCode);
            // Once the error is reported, the radio is marked ready for the next command.
            CurrentProxyWorkItem.RadioState = DeviceState.ReadyForNextCommand;
         }
         else
         {
            // Neither success nor a reportable error: the job is flagged for rollback, which the
            // finally block in TasksDoIt carries out.
            rollBackJob = true;
         }
      }

      private void TasksDoIt()
      {
         try
         {
            _logger.Loging("Update GUI Item to UploadingFiles.", LogLevel.Information);
            // For a job that is not running nothing is uploaded, but the finally block still runs
            // and ends the work.
            if (CurrentProxyWorkItem.IsJobStatusRunning)
            {
               Uploading();
            }
         }
         catch (FaultException<CommonExceptionData> ex)
         {
            // The server rejected an upload for an item marked successful. The error code comes
            // from the fault detail, or is CPS2UpdateJobStatus without one, and the item is marked
            // failed.
            if (CurrentProxyWorkItem.IsSucceed)
            {
               _logger.Loging(ex);
               if (ex.Detail != null)
               {
                  CurrentProxyWorkItem.ErrorCode = ex.Detail.ErrorCode;
               }
               else
               {
                  CurrentProxyWorkItem.ErrorCode = CommonErrorCode.CPS2UpdateJobStatus;
               }

               CurrentProxyWorkItem.IsSucceed = false;
               // NoWay2UpdateJob classifies the code; when it returns true the job is abandoned
               // and the finally block ends the work.
               if (!ExceptionHandler.NoWay2UpdateJob(CurrentProxyWorkItem.ErrorCode))
               {
                  try
                  {
                     DPJobService.UploadErrorCode(CurrentProxyWorkItem, CurrentProxyWorkItem.ErrorCode);
                  }
                  catch (Exception e)
                  {
                     _logger.Loging(e);
                     // Reporting failed too, so the item goes back to the waiting list as Pending;
                     // clearing isPushBack keeps the finally block from ending it.
                     isPushBack = false;
                     CurrentProxyWorkItem.WorkStatus = WorkStatus.Pending;
                     ProxyCommProcessFunctions.PushBack(
                        CurrentProxyWorkItem,
                        _workItemManager,
                        _guiManager,
                        _logger);
                     _logger.Loging("UploadJobProcessor: upload job fail exception by network dis-connect,push back to work list to retry later and cache file.", LogLevel.Information);
                  }
               }
               else
                  _logger.Loging($@"Job {CurrentProxyWorkItem.JobUuid} has been changed, just abandon this job.", LogLevel.Debug);

            }
            else
            {
               // The item had already failed, so only the error code is recorded; the finally
               // block then ends the work.
               if (ex.Detail != null)
               {
                  CurrentProxyWorkItem.ErrorCode = ex.Detail.ErrorCode;
               }
               else
               {
                  CurrentProxyWorkItem.ErrorCode = CommonErrorCode.CPS2UpdateJobStatus;
               }
               _logger.Loging("UploadJobProcessor: upload job fail exception, go end processor to remove it.", LogLevel.Information);
            }
         }
         catch (Exception ex)
         {
            _logger.Loging(ex);
            // Up to two retries, each after 5 s. Trace: retry 0 sleeps and becomes 1, Uploading
            // throws; retry 1 sleeps and becomes 2, and if Uploading returns the loop ends. Two
            // failures give about 10 s, then caching.
            int retry = 0;
            bool successUpload = false;

            while (retry < 2 && !successUpload)
            {
               _logger.Loging("UploadJobProcessor: Retry upload job result to server ." + retry, LogLevel.Information);
               try
               {
                  Thread.Sleep(5000);
                  retry++;
                  // Set before the call, so only an exception from Uploading clears it.
                  successUpload = true;
                  Uploading();
               }
               catch (Exception)
               {
                  successUpload = false;
               }
            }

            if (!successUpload)
            {
               // The cache file is named after JobUuid, so an item without one cannot be cached;
               // isPushBack stays true and the finally block ends the work.
               if (!string.IsNullOrEmpty(CurrentProxyWorkItem.JobUuid))
               {
                  CacheUploadProxyJob2File(CurrentProxyWorkItem);
               }
               else
               {
                  _logger.Loging("UploadJobProcessor: Fail to cache! JobUUID is null or empty", LogLevel.Information);
               }
            }
            else
            {
               _logger.Loging("UploadJobProcessor: Success! Retry upload job result to server .", LogLevel.Information);
            }

         }
         finally
         {
            // Deletes any cached result for this JobUuid and removes it from the upload cache list
            // before EndWork, so an item that was uploaded or abandoned leaves no cache behind.
            if (isPushBack)
            {
               const string folderName = cacheFolderUpload;
               string cacheRetryFilePath = Path.Combine(EnvironmentHelper.ProxyFolder, folderName, CurrentProxyWorkItem.JobUuid + ".pcp");

               if (File.Exists(cacheRetryFilePath))
               {
                  File.Delete(cacheRetryFilePath);
               }
               Pritatro.Common.CommonCore.CacheUploadFileList.RemoveUploadCacheFile(cacheRetryFilePath);
               EndWork(CurrentProxyWorkItem);
            }

            if (rollBackJob)
            {
               // Same BLE-over-OTAP read exemption as in Uploading.
               if (!(CurrentProxyWorkItem?.ConnectionType == ConnectionMethod.OTAP && CurrentProxyWorkItem?.DevInfo?.ConnectionInfo?.OtapConnectionType == OTAPConnectionType.BLE && CurrentProxyWorkItem?.Task?.TasksList?[0].TaskOpType == TaskOpType.Read))
               {
                  RollbackJob();
               }
            }
         }
      }

      /// <summary>
      /// isPushBack is cleared first, so the finally block never ends this item; on abort,
      /// NoNeedToCacheItAnyMore calls EndWork itself.
      /// </summary>
      private void CacheUploadProxyJob2File(AstroOtapProxyWorkObject CurrentProxyWorkItem)
      {
         // Push back Job to worklist
         isPushBack = false;

         // Refresh UI
         if (NoNeedToCacheItAnyMore(CurrentProxyWorkItem)) return;
         _guiManager.UpdateGUIItemsStatus(Guid.Parse(CurrentProxyWorkItem.WorkID.WorkID), GuiStatusInfo.GuiState.RefreshUI, CurrentProxyWorkItem.ConnectionType);

         try
         {
            const string folderName = cacheFolderUpload;
            string cacheFolderPath = Path.Combine(EnvironmentHelper.ProxyFolder, folderName);
            if (!Directory.Exists(cacheFolderPath))
            {
               Directory.CreateDirectory(cacheFolderPath);
            }

            // Same path the finally block in TasksDoIt deletes, so a later successful run removes
            // this file.
            string destCachedFileName = Path.Combine(EnvironmentHelper.ProxyFolder, cacheFolderUpload, CurrentProxyWorkItem.JobUuid + ".pcp");

            // Deleted first so the new serialized result replaces any older cached copy.
            if (File.Exists(destCachedFileName))
            {
               File.Delete(destCachedFileName);
            }

            SerializationHelper.ObjectToEncryptedFile(CurrentProxyWorkItem, destCachedFileName);

            // After a 60 s wait, the abort check runs again, so a job aborted during the wait is
            // ended instead of registered.
            Thread.Sleep(60 * 1000);
            if (NoNeedToCacheItAnyMore(CurrentProxyWorkItem)) return;

            // Registers the file with the upload cache list, which also takes the item off the
            // work list.
            CacheUploadFileList.AddNewUploadCacheFileAndRemoveFromWorkList(destCachedFileName, CurrentProxyWorkItem, ServiceFactory);
         }
         catch (Exception e)
         {
            // Both upload and caching failed: the GUI shows Failed, and after 60 s the item
            // returns to the waiting list as Pending.
            _logger.Loging("Job finished, but cannot upload job result, also cannot cache job result: " + e.Message, LogLevel.Warning);
            _guiManager.UpdateGUIItemsStatus(Guid.Parse(CurrentProxyWorkItem.WorkID.WorkID), GuiStatusInfo.GuiState.Failed, CurrentProxyWorkItem.ConnectionType);
            Thread.Sleep(60 * 1000);
            CurrentProxyWorkItem.WorkStatus = WorkStatus.Pending;
            ProxyCommProcessFunctions.PushBack(
               CurrentProxyWorkItem,
               _workItemManager,
               GuiManager,
               _logger);
         }
      }

      /// <summary>
      /// AbortJobASAP resets the item's status to Null, ends the work and returns true; any other
      /// status returns false with no side effects.
      /// </summary>
      private bool NoNeedToCacheItAnyMore(AstroOtapProxyWorkObject CurrentProxyWorkItem)
      {
         if (CurrentProxyWorkItem.WorkListItemStatus == WorkListItemStatus.AbortJobASAP)
         {
            CurrentProxyWorkItem.WorkListItemStatus = WorkListItemStatus.Null;
            EndWork(CurrentProxyWorkItem);
            return true;
         }

         return false;
      }

      /// <summary>
      /// Waits 3 s, then asks the server to set the job back to pending.
      /// </summary>
      private void RollbackJob()
      {
         Thread.Sleep(3000);
         DPJobService.UpdateJobStatusToPending(CurrentProxyWorkItem);
      }
   }
}
