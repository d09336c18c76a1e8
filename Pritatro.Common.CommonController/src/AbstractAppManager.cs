/*
 * Provides the shared base for app managers: it holds the processor service, GUI manager, work
 * item manager, configuration and logger, while subclasses supply start/stop, cache file naming,
 * cache deserialization, server event handling and job polling. When the server disconnects, work
 * items still waiting for an upload result are written to encrypted cache files. On recovery, a
 * background thread runs the subclass's deserialization whenever cached upload files are reported.
 * Work items are handed to the processor service, and critical-data items take the end-processing
 * path instead of normal execution.
 */
using System;
using System.Collections.Generic;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonCore;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using static Pritatro.Common.GuiWcfContract.GuiStatusInfo;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.UIController;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.CommonUtility;
using System.IO;
using System.Threading;

namespace Pritatro.Common.CommonController
{
    public abstract class AbstractAppManager : IAppManager
    {
        /// <summary>
        /// Holds only the most recently started deserialization thread; each qualifying
        /// RecoverCacheJob call replaces it.
        /// </summary>
        private Thread deserializeThread;
        private readonly IProcessorService _processorService;
        private readonly GUIManager _guiManager;
        private readonly IWorkItemManager _workItemManager;
        protected readonly AppConfiguration AppConfiguration;
        protected readonly ICommonLog _logger;

        public abstract void Start();

        public abstract void Stop();

        protected abstract string GetCacheFileName(string jobUuId);

        internal abstract void DeserializeFromCacheFilesAddToWorkItem();

        public abstract void EventArrivedHandler(IEventObject oneEvent);

        public abstract void PullingJobs(long pollingCounter);

        public AbstractAppManager(IProcessorService processorService, GUIManager guiManager,
            IWorkItemManager workItemManager, IServiceFactory serviceFactory,
            AppConfiguration appConfiguration, ICommonLog logger)
        {
            _processorService = processorService;
            _guiManager = guiManager;
            _workItemManager = workItemManager;
            ServiceFactory = serviceFactory;
            AppConfiguration = appConfiguration;
            _logger = logger;
        }

        public IServiceFactory ServiceFactory
        {
            get;
        }

        /// <summary>
        /// ControllerManager.DispatchExecutor calls this on every dispatch pass, so a new thread
        /// starts on any pass where cache files are still reported.
        /// </summary>
        public void RecoverCacheJob()
        {
            if (CacheUploadFileList.HaveUploadCacheFile())
            {
                _logger.Loging("Prepare Deserialize Upload Cache File Thread Start... ", LogLevel.VERBOSE);
                // As a background thread it does not keep the process alive at shutdown, even if
                // deserialization is still running.
                deserializeThread = new Thread(DeserializeFromCacheFilesAddToWorkItem)
                {
                    IsBackground = true,
                    Name = "DeserializeThread"
                };
                deserializeThread.Start();
                _logger.Loging("Starting Deserialize Upload Cache File Thread... ", LogLevel.VERBOSE);
            }
        }

        public void RecoverUploadCacheFile()
        {
            RecoverCacheJob();
        }

        public void CacheUploadWorkItem()
        {
            // Only items in the UploadingWaitingForResult state are cached; other statuses are
            // left alone.
            List<IWorkObject> workItemsList = _workItemManager.ListWaitingWorkItemsOfStatus(WorkStatus.UploadingWaitingForResult);
            string name = string.Empty;

            foreach (var item in workItemsList)
            {
                try
                {
                    name = GetCacheFileName(item.JobUuid);
                    // Items whose cache file name is already registered are skipped, so repeated
                    // disconnects do not rewrite them.
                    if (!CacheUploadFileList.IsFileInCach(name))
                    {
                        // A file left on disk but not registered is removed first, so the
                        // encrypted write starts from an empty path.
                        if (File.Exists(name))
                        {
                            File.Delete(name);
                        }
                        SerializationHelper.ObjectToEncryptedFile(item, name);
                        // Registration runs only after the write succeeds; if serialization
                        // throws, the name stays unregistered.
                        CacheUploadFileList.AddNewUploadCacheFileNotRemoveWorkList(name);
                    }
                }
                catch (Exception e)
                {
                    // Each item's failure is caught separately, so the remaining items are still
                    // cached.
                    _logger.Loging(e);
                    _logger.Loging("Job finished, but cannot upload job result, also cannot cache job result", LogLevel.ERROR);
                    // The GUI error state is shown only on an LWS_SERVER host and only for
                    // AstroOtapProxyWorkObject items. Guid.Parse throws if WorkID is not a GUID,
                    // and that exception escapes this catch block.
                    if (AppConfiguration.ServerHostType == ServerHostType.LWS_SERVER)
                    {
                        AstroOtapProxyWorkObject temp = item as AstroOtapProxyWorkObject;
                        if (temp != null)
                        {
                            _guiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), GuiState.JOCA_ERROR, temp.ConnectionType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null work item is silently ignored.
        /// </summary>
        public void ExecuteOneWorkItem(IWorkObject workItem)
        {
            if (workItem != null)
            {
                string content = $"Get a new work item, do it. Work GUID: [ {workItem.WorkID.WorkID} ] Work Status: [ {workItem.WorkStatus} ]";
                _logger.Loging(content, LogLevel.VERBOSE);
                // for Critical Data work item, Directly Create Processor And Executing Work Item
                if (workItem.WorkListItemStatus == WorkListItemStatus.CriticalData)
                {
                    _processorService.CreateProcessorToEndWorkItem(workItem);
                }
                else
                {
                    _processorService.CreateProcessorAndExecuteWorkItem(workItem);
                }
            }
        }

        public virtual void OnServerConnected()
        {
            // Signalling this event wakes ControllerManager.PollingJobExecutor, which resets its
            // polling counter to 0 before pulling jobs.
            Globals.PollingAwakeEvent.Set();
        }

        public virtual void OnServerDisConnected()
        {
            // On disconnect, results that cannot be uploaded are cached to disk instead.
            CacheUploadWorkItem();
        }
    }
}
