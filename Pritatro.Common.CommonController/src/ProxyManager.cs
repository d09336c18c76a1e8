/*
 * Runs a job proxy for radios reached over the air. It recovers jobs, takes new jobs from server
 * polling or pushed events, and turns each job into a device plus a work item. Start prepares
 * folders and launches a main thread. That thread builds the controller, starts the dispatcher,
 * polling and GUI host threads, moves server jobs still marked running back to pending, and may
 * start a firmware download manager. Polled and pushed jobs both end in
 * HandleJobSummaryListFromServer. Stop wakes the shared Globals events, stops the GUI service,
 * aborts threads and closes the device service, in that order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Pritatro.Common;
using Pritatro.Common.CustomException;
using Pritatro.Common.JPDP_Resources;
using Pritatro.Common.ProxyCore;
using Pritatro.Common.ProxyCore.Device;
using Pritatro.Common.ProxyCore.FWDL;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.Common.Proxy.CCCAdapter;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.UIController;
using Pritatro.Executor.CommonUtility;
using Pritatro.CommonCPS.ResourceRepository;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.CommonUtility;
using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.ExternalServices.IMW;
using Pritatro.ExternalServices.MGM;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.GuiWcfService;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CommonCore;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;

namespace Pritatro.Common.CommonController
{
    /// <summary>
    /// Inherits from AbstractAppManager: _logger, ServiceFactory and the base server-connection
    /// handlers used below are not declared in this class. AppConfiguration is read both through
    /// static members and through the appconfig instance.
    /// </summary>
    public class ProxyManager : AbstractAppManager, IDisposable
    {
        Proxy.CCCAdapter.DPDeviceService _deviceService = null;
        readonly AstroFirmwareDownloadManagerFactory _astroFirmwareDownloadManagerFactory = null;

        /// <summary>
        /// Set at the end of the constructor and closed in Dispose; nothing in this class waits on
        /// it.
        /// </summary>
        readonly ManualResetEvent _createdEvent = new ManualResetEvent(false);
        readonly ServiceHost<GuiWcf> _guiServiceHost;
        private readonly DPCommon.JobServiceAccessor.IExecutorJobService _executorJobService;
        private readonly GUIManager _guiManager;
        private readonly GUIClientManager _guiClientManager;

        private readonly IDPServerAccessor _dpServerAccessor = null;
        private readonly DPWorkItemFactory _dpWorkItemFactory = null;
        private readonly DPWorkItemManager _dpWorkItemManager = null;
        private readonly DeviceFactory _deviceFactory = null;
        /// <summary>
        /// Instance copy of the configuration, used only for AstroSystemId and AgencySIPDomain when
        /// building presence ids; other settings are read through static AppConfiguration members.
        /// </summary>
        AppConfiguration appconfig;
        /// <summary>
        /// Null until ProxyModeInital runs on the main thread; the dispatcher and polling threads
        /// run this object's methods, so it must be built before they start.
        /// </summary>
        private ControllerManager _proxyController;
        /// <summary>
        /// Filled in by Start and ProxyMainThread; Stop aborts and nulls the main, dispatcher and
        /// GUI host threads.
        /// </summary>
        System.Threading.Thread _proxyMainThread = null;
        System.Threading.Thread _dispatcherThread = null;
        System.Threading.Thread _pollingThread = null;
        System.Threading.Thread _GUIHostThread = null;
        /// <summary>
        /// Stores dependencies and builds the GUI WCF host without starting it; the host only runs
        /// once ProxyMainThread starts its ExecuteService on the GUI Host thread.
        /// </summary>
        public ProxyManager(IExecutorJobService executorJobService, GUIClientManager guiClientManager,
                GUIManager guiManager, DPWorkItemFactory dpWorkItemFactory, DPWorkItemManager dpWorkItemManager,
                DeviceFactory deviceFactory, IDPServerAccessor dpServerAccessor, IServiceFactory dpServiceFactory,
                Proxy.CCCAdapter.DPDeviceService deviceService, IProcessorService processorService,
                AstroFirmwareDownloadManagerFactory astroFirmwareDownloadManagerFactory, AutofacServiceHostFactory serviceHostFactory,
                AppConfiguration appConfiguration, CommonLog.ICommonLog logger)
                : base(processorService, guiManager, dpWorkItemManager, dpServiceFactory, appConfiguration, logger)
        {
            _executorJobService = executorJobService;
            _deviceService = deviceService;
            _guiManager = guiManager;
            _guiClientManager = guiClientManager;
            _dpServerAccessor = dpServerAccessor;
            _astroFirmwareDownloadManagerFactory = astroFirmwareDownloadManagerFactory;
            _dpWorkItemFactory = dpWorkItemFactory;
            _dpWorkItemManager = dpWorkItemManager;
            _deviceFactory = deviceFactory;
            this.appconfig = appConfiguration;
            // Uses _logger, which the base constructor has already set because it runs before this
            // body.
            _guiServiceHost = new ServiceHost<GuiWcf>(serviceHostFactory, appConfiguration, _logger);

            _createdEvent.Set();
        }


        /// <summary>
        /// Folder setup runs on the caller's thread, so an IO failure there reaches the caller and
        /// no thread is started. The method returns as soon as the main thread is launched.
        /// </summary>
        public override void Start()
        {
            ProxyInitalCheck();
            // Assigned before any thread starts, so the GUI client side has the work item manager
            // when requests arrive.
            _guiClientManager.WorkItemManager = _dpWorkItemManager;
            _logger.Loging(String.Format("RM ASTRO POP25 Device Programmer is starting..."), CommonLog.LogLevel.INFORMATION);

            _proxyMainThread = ExecutorUtility.StartExecutorThread("Proxy Service Main Thread", ProxyMainThread, _logger);
        }


        /// <summary>
        /// Shutdown order: set the exit flag, wake every waiting loop, stop the GUI service, abort
        /// the GUI and dispatcher threads, close PN and the device service, then detach work item
        /// handlers and abort the main thread.
        /// </summary>
        public override void Stop()
        {
            try
            {
                _logger.Loging(String.Format("RM ASTRO POP25 Device Programmer is stoping..."), CommonLog.LogLevel.INFORMATION);
                // Set before the events below so that any loop woken by them already sees the exit
                // flag.
                Globals.bNormalExit = true;
                Globals.eventArrivedDispatcher.Set();
                Globals.executeResourceEvent.Set();
                Globals.PollingAwakeEvent.Set();
                Globals.CheckRadioPresenceEvent.Set();
                Globals.ServerConnectionMonitorEvent.Set();

                // Any failure in the teardown steps is swallowed here, so later steps are skipped
                // without a log; the outer catch only logs failures of the flag and event steps.
                try
                {
                    // Stops the service host before its thread is aborted.
                    ProxyPrepareTerminal();
                    if (_GUIHostThread != null)
                    {
                        _logger.Loging("Abort GUI service", LogLevel.DEBUG);
                        _GUIHostThread.Abort();
                        _GUIHostThread = null;
                    }

                    if (_dispatcherThread != null)
                    {
                        _logger.Loging("Abort DispatcherThread GUI service", LogLevel.DEBUG);
                        _dispatcherThread.Abort();
                        _dispatcherThread = null;
                    }

                    // Runs after the dispatcher is gone, so no dispatched work reaches the device
                    // service while it is closed and nulled.
                    ProxyTerminal();

                    if (_proxyMainThread != null)
                    {
                        _logger.Loging("Abort ProxyMainThread GUI service", LogLevel.DEBUG);
                        // Handlers are removed before the main thread is aborted. The websocket
                        // handlers are only removed when the device service is a DPDeviceService
                        // with a live connection.
                        _dpWorkItemManager.BufferPNWorkList.ItemChanged -= _dpWorkItemManager.OnSiteIdChanged;
                        if ((_dpWorkItemManager?.DeviceService as Proxy.CCCAdapter.DPDeviceService)?.websocketConnection != null)
                        {
                            (_dpWorkItemManager?.DeviceService as Proxy.CCCAdapter.DPDeviceService).websocketConnection.PresenceDataReceived -= _dpWorkItemManager.OnPresenceDataReceived;
                            (_dpWorkItemManager?.DeviceService as Proxy.CCCAdapter.DPDeviceService).websocketConnection.WebSocketConnectionClosed -= _dpWorkItemManager.OnWebSocketClosedReceived;
                        }
                        _proxyMainThread.Abort();
                        _proxyMainThread = null;
                    }
                }
                catch { }

            }
            catch (Exception ex)
            {
                // Only failures outside the inner try reach here; the exception message is logged,
                // not rethrown.
                _logger.Loging(ex.Message, CommonLog.LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Gives one cache file per job, for example
        /// "&lt;proxy&gt;/uploadRetryProxyCacheFiles/&lt;jobUuid&gt;.pcp", where the upload processor
        /// caches results and where cache recovery looks for them. The folder is
        /// created on demand, so the first call on a fresh install also works.
        /// </summary>
        protected override string GetCacheFileName(string jobUuId)
        {
            string cacheFileName = string.Empty;
            string cruncherUploadFilesPath = Path.Combine(EnvironmentHelper.ProxyFolder, "uploadRetryProxyCacheFiles");

            if (!Directory.Exists(cruncherUploadFilesPath))
                Directory.CreateDirectory(cruncherUploadFilesPath);

            // The job id is used verbatim as the file name, so one id always maps to the same
            // path.
            cacheFileName = Path.Combine(cruncherUploadFilesPath, jobUuId + ".pcp");

            return cacheFileName;
        }

        /// <summary>
        /// Builds a connection-type flag set and queries pending jobs for it. Wireless is added
        /// only when AIR is supported and the counter is 0 or a multiple of
        /// Globals.WirelessPollingInterval. With an interval of 5, counters 0, 5 and 10 query the
        /// server, and 1 to 4 skip the call.
        /// </summary>
        private void QueryJobs(long pollingCounter)
        {
            int connectionType = (int)ConnectionMethod.None;
            if (ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.AIR) &&
                ((pollingCounter == 0) || (pollingCounter % Globals.WirelessPollingInterval == 0)))
            {
                connectionType |= (int)ConnectionMethod.Wireless;
            }


            // When wireless was not added the value is still ConnectionMethod.None, and the server
            // is only called when the flags are positive.
            if (connectionType > 0)
            {
                _logger.Loging("Start to list pending job from server", CommonLog.LogLevel.DEBUG);
                List<JobSummary> jobSummaryList = _dpServerAccessor.ListPendingDPJobs(connectionType);

                if (jobSummaryList == null || jobSummaryList.Count == 0)
                {
                    _logger.Loging("Does not get any jobs from server", LogLevel.DEBUG);
                }
                // A null or empty result is still passed on. Null returns at once; an empty list
                // still reaches DefineMGMGroup with no new presence ids.
                HandleJobSummaryListFromServer(jobSummaryList);
            }
        }

        /// <summary>
        /// Called once from the main thread after the worker threads start. The server query runs
        /// on a pool task, but the wait blocks this thread until the retry loop below returns.
        /// </summary>
        private void QueryAndHandleAnyRunningOtapJobs()
        {
            List<JobSummary> runningOtapJobsList = new List<JobSummary>();

            if (ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.AIR))
            {
                Task<List<JobSummary>> task = Task.Run(() =>
                {
                    return QueryServerForListOfActiveOTAPJobs(_dpServerAccessor);
                });
                // task.Wait rethrows a failure from the task as an AggregateException.
                // QueryServerForListOfActiveOTAPJobs catches its own exceptions, so in practice
                // the wait only ends with a result.
                task.Wait();
                runningOtapJobsList = task.Result;
            }

            if (runningOtapJobsList != null && runningOtapJobsList.Count > 0)
            {
                MoveRunningOtapJobsToPending(runningOtapJobsList);
            }
        }

        /// <summary>
        /// Retries every 60 seconds until ListRunningOtapJobs returns without throwing. A null
        /// return counts as success and is handed back as is; the caller then treats it as having
        /// no jobs.
        /// </summary>
        private List<JobSummary> QueryServerForListOfActiveOTAPJobs(IDPServerAccessor serverAccessor)
        {
            bool connected = false;
            List<JobSummary> jobList = new List<JobSummary>();

            while (!connected)
            {
                try
                {
                    jobList = serverAccessor.ListRunningOtapJobs();
                    connected = true;
                }
                catch (Exception)
                {
                    _logger.Loging("POP25 : Exception occurred when pulling OTAP Jobs.", LogLevel.ERROR);
                }
                if (!connected)
                {
                    _logger.Loging("POP25 : Cannot establish connection to server when pulling OTAP jobs. Will retry in one minute.", LogLevel.ERROR);
                    System.Threading.Thread.Sleep(60000);
                }
            }
            return jobList;
        }

        /// <summary>
        /// Asks the server to move each RUNNING job back to PENDING; jobs in any other state are
        /// skipped. A move counts as done only when the result is non-null, has the same JobUuid
        /// and reports PENDING. Otherwise a throwaway device and work object are built only to show
        /// an error row for that job in the GUI.
        /// </summary>
        private void MoveRunningOtapJobsToPending(List<JobSummary> jobList)
        {
            if (jobList != null && jobList.Count > 0)
            {

                foreach (JobSummary dpJob in jobList) //move each otap job from server
                {
                    if (dpJob.JobStatus == JobStatus.RUNNING)
                    {
                        JobStatusUpdateResult UploadResult = null;
                        UploadResult = _dpServerAccessor.MoveDpJobToPending(dpJob.JobUuid, dpJob.TimeStamp);

                        if (UploadResult == null || UploadResult.JobUuid != dpJob.JobUuid || UploadResult.JobStatus != JobStatus.PENDING)
                        {
                            // Create Device + AstroOtapProxyInfo
                            ConnectionMethod connMehtod = ConnectionMethod.AIR;
                            // Builds an AIR radio from the job's radio id and serial number;
                            // nothing else about the device is known here.
                            IDeviceBase device = _deviceFactory.CreateRadioFromScratch(dpJob.RadioID.ToString(), dpJob.SerialNumber, connMehtod, null, null);
                            String presenceId = _dpWorkItemFactory.CreatePresentityForDevice(dpJob.WacnID.ToString(), appconfig.AstroSystemId, device.RadioID, appconfig.AgencySIPDomain);
                            RadioPresenceData radioPresenceData = new RadioPresenceData();
                            AstroOtapProxyWorkObject workObject = AstroOtapProxyWorkObject.CreateAstroOtapProxyWorkObject(connMehtod, AppConfiguration.PNMode, dpJob, device, presenceId, radioPresenceData, WorkStatus.PROCESSED);
                            workObject.Task = new ProxyWorkObject.Tasks(1);

                            // WorkID.WorkID must be a GUID string. A parse failure escapes through
                            // QueryAndHandleAnyRunningOtapJobs into ProxyMainThread's catch, which
                            // logs it and calls Stop.
                            var guiItem = _guiManager.GetGUIItem(Guid.Parse(workObject.WorkID.WorkID));

                            // Adds a row only if the GUI has none for this work id, so a job that
                            // fails again updates the same row.
                            if (guiItem == null || guiItem.Count <= 0)
                            {
                                _guiManager.AddNewGUIItem(workObject, GuiStatusInfo.GuiState.Transaction_Failed);
                            }

                            // The row is then set to Error with the move-running-job error code,
                            // whether it was just added or already existed.
                            _guiManager.UpdateGUIItemsStatus(Guid.Parse(workObject.WorkID.WorkID),
                                    GuiStatusInfo.GuiState.Error,
                                    workObject.ConnectionType,
                                    Convert.ToInt32(CommonErrorCode.GDS_ERR_MOVE_RUNNING_OTAP_JOB,
                                    CultureInfo.InvariantCulture));

                            string log = string.Format(CultureInfo.InvariantCulture, "Error when moving Running OTAP job for device: {0} from Running to Pending state. {1}",
                                dpJob.SerialNumber,
                                Resources.ResourceManager.GetString(CommonErrorCode.GDS_ERR_MOVE_RUNNING_OTAP_JOB.ToString()));
                            _logger.Loging(string.Format(CultureInfo.InvariantCulture, log, LogLevel.ERROR), CommonLog.LogLevel.DEBUG);                            
                        }
                    }
                }
            }
            else
            {
                _logger.Loging("No running OTAP jobs to be moved to the Pending state on the Server.", CommonLog.LogLevel.DEBUG);
            }
        }

        /// <summary>
        /// Polls only when the work item manager reports free capacity and the server is known to
        /// be connected; a null connection flag counts as disconnected.
        /// </summary>
        public override void PullingJobs(long pollingCounter)
        {
            if (ServiceFactory.GetWorkItemManager().HasFreeResourcesForJobPolling() && (Globals.bRMServerConnected ?? false))
            {
                QueryJobs(pollingCounter);
            }
        }

        /// <summary>
        /// Dispatches on jobAction. A firmware-update request stops the device's current job and
        /// queues a retry; a cancel stops the job; a new-job event creates work items. Any other
        /// action throws CommonException.
        /// </summary>
        public override void EventArrivedHandler(IEventObject oneEvent)
        {
            if (oneEvent.jobAction == EventContent.DP_JOB_CNT_REQ_FW_UPDATE)
            {
                // EventArgs must be a string. The same string is passed to StopJob and parsed as a
                // GUID to fetch the job summary, so it must hold a GUID. A null or empty value
                // ends the call with no effect.
                string deviceSerialNo = oneEvent.eventEntry.EventArgs as string;

                if ((!String.IsNullOrEmpty(deviceSerialNo)))
                {
                    ServiceFactory.GetWorkItemManager().StopJob(deviceSerialNo, oneEvent.eventEntry.EventType);
                    JobSummary job = _dpServerAccessor.GetJobSummaryForDP(Guid.Parse(deviceSerialNo));

                    GdgJobRadioStatus gdgJobRadioStatusInfo = new GdgJobRadioStatus();
                    DeviceInfo devInfoForPendingOtapJob = new DeviceInfo() { SerialNumber = job.SerialNumber, RadioID = job.RadioID.ToString(), GdgJobRadioStatusInfo = gdgJobRadioStatusInfo };
                    GdsJobsQueueItem gdsJobItem = new GdsJobsQueueItem(job.SerialNumber, enumFirmwareFlavor.NotSet, job.FirmwareVer,
                                                                    enumLanguagePack.LanguagePackNotSet, string.Empty, enumGdsQueuedJobType.RetryOtap, devInfoForPendingOtapJob, null, null);

                    // The retry is queued only while both GDS listener and monitor threads are
                    // alive. Otherwise the running job has already been stopped and no retry
                    // follows.
                    if (GdsJobsQueue.bGdsListenerThreadAlive && GdsJobsQueue.bGdsMonitorThreadAlive)
                    {
                        GdsJobsQueue.EnqueueGdsJob(gdsJobItem);
                        // Signalled after the enqueue so a woken consumer finds the item waiting.
                        Globals.GdsJobRadioEvent.Set();
                    }
                    return;
                }
            }
            else if (oneEvent.jobAction == EventContent.DP_JOB_REQ_CANCEL)
            {
                ProcessStopJob(oneEvent);
            }
            else if (oneEvent.jobAction == EventContent.EVT_NEW_JOB_ARRIVED)
            {
                ProcessNewDPJobs(oneEvent);
            }
            else
            {
                throw new CommonException("DP Internal Error!!");
            }
        }

        private void ProcessStopJob(IEventObject oneEvent)
        {
            // A non-string or empty argument is ignored without logging.
            string deviceSerialNo = oneEvent.eventEntry.EventArgs as string;

            if ((!String.IsNullOrEmpty(deviceSerialNo)))
            {
                ServiceFactory.GetWorkItemManager().StopJob(deviceSerialNo, oneEvent.eventEntry.EventType);
            }
        }

        /// <summary>
        /// Restores work items from upload cache files, for example after a restart. Each file is
        /// handled on its own: a missing file or null result is skipped, and a file that fails to
        /// decrypt or deserialize is logged and skipped without stopping the loop.
        /// </summary>
        internal override void DeserializeFromCacheFilesAddToWorkItem()
        {
            List<string> cacheFileList = CacheUploadFileList.GetCacheFileList();
            foreach (string eachCacheFile in cacheFileList)
            {
                try
                {
                    if (File.Exists(eachCacheFile))
                    {
                        AstroOtapProxyWorkObject workObject = SerializationHelper.EncryptedFileToObject<AstroOtapProxyWorkObject>(eachCacheFile);
                        if (workObject != null)
                        {
                            ServiceFactory.GetWorkItemManager().AddWorkItem(workObject);
                            // The log is guarded separately, so a failure while building the
                            // message (for example a null JobSummary) neither undoes the
                            // AddWorkItem above nor is reported as a deserialize failure.
                            try
                            {
                                _logger.Loging($"[UploadCache] De-serialize succeed from upload cache file '{eachCacheFile}'. \n" +
                                         $"WorkItem.JobUUid: {workObject.JobUuid}, \n" +
                                         $"WorkItem.WorkID: {workObject.WorkID.WorkID}, \n" +
                                         $"SerialNumber: {workObject.JobSummary.SerialNumber}.", LogLevel.DEBUG);
                            }
                            catch { }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Loging($"[UploadCache] Failed to De-serialize from upload cache file '{eachCacheFile}'. Inner exception:\n  " +
                        $"{ex.ToString()}\n " +
                        $" {ex.StackTrace}", LogLevel.ERROR);
                }
            }
        }

        /// <summary>
        /// Startup order matters: the controller must exist before the dispatcher and polling
        /// threads run its methods, and the GUI list is initialised before the GUI host begins
        /// serving. Any exception is logged and Stop is called from this thread; Stop aborts
        /// _proxyMainThread, which is this thread.
        /// </summary>
        protected void ProxyMainThread()
        {
            try
            {
                ProxyModeInital();

                _guiManager.ListInit();

                _logger.Loging(String.Format("WorkItemMaxCount: {0}", AppConfiguration.WorkItemMaxCount), CommonLog.LogLevel.INFORMATION);
                _dispatcherThread = ExecutorUtility.StartExecutorThread("Job Dispatcher", new ThreadStart(_proxyController.DispatchExecutor), _logger);
                _pollingThread = ExecutorUtility.StartExecutorThread("Job Polling", new ThreadStart(_proxyController.PollingJobExecutor), _logger);
                _GUIHostThread = ExecutorUtility.StartExecutorThread("GUI Host", new ThreadStart(_guiServiceHost.ExecuteService), _logger);

                // Runs after the worker threads are up, so dispatching and the GUI are live while
                // this call may block retrying the server.
                QueryAndHandleAnyRunningOtapJobs();

                // The firmware download manager starts only in NONAUTO PN mode with the PN, GDG
                // and PM names all set to something other than NONE.
                if (AppConfiguration.PNMode == Pritatro.Common.CommonEntity.PNMode.NONAUTO &&
                    AppConfiguration.PNName != Pritatro.Common.JPDP_Resources.RMDeviceMontior.NONE &&
                    AppConfiguration.GDGName != Pritatro.Common.JPDP_Resources.RMDeviceMontior.NONE &&
                    AppConfiguration.PMName != Pritatro.Common.JPDP_Resources.RMDeviceMontior.NONE)
                {
                    ASTRO_FWDL_Manager bxlMgr = _astroFirmwareDownloadManagerFactory.CreateAstroFirmwareDownloadManager();
                    bxlMgr.Start();
                }
            }
            catch (Exception ex)
            {
                _logger.Loging(ex.Message, CommonLog.LogLevel.ERROR);
                Stop();
            }
        }

        /// <summary>
        /// Logs the effective settings, then makes sure the folder chain exists, for example
        /// ProxyFolder, then ProxyFolder/ProxyFilesFolderPath, then
        /// ProxyFolder/ProxyFilesFolderPath/PbaFileFolderPath. Directory failures are not caught
        /// and reach Start's caller.
        /// </summary>
        private void ProxyInitalCheck()
        {

            this._logger.Loging("App settings: " + AppConfiguration.ServerHostType.ToString() + " | "
                                + AppConfiguration.PACsType.ToString() + " | "
                                + ((ConnectionMethod)AppConfiguration.ConnectionMethods).ToString() + " | "
                                + AppConfiguration.PNMode.ToString() + " | "
                                + AppConfiguration.PNName
                                , LogLevel.DEBUG);

            this._logger.Loging("Settings: PAC = " + AppConfiguration.PACsType.ToString() + " | Connection = " + ((ConnectionMethod)AppConfiguration.ConnectionMethods).ToString(),
                                 LogLevel.INFORMATION);

            EnvironmentHelper.CreateProxyFolder();
            EnvironmentHelper.InitBackupFolder(EnvironmentHelper.ProxyFolder, _logger);
            string ProxyFilesFolderPath = Path.Combine(EnvironmentHelper.ProxyFolder, AppConfiguration.ProxyFilesFolderPath);

            if (!Directory.Exists(ProxyFilesFolderPath))
            {
                this._logger.Loging(String.Format("Create Proxy Folder({0}) while it dosen't exsit.", ProxyFilesFolderPath), CommonLog.LogLevel.DEBUG);
                if (!Directory.Exists(ProxyFilesFolderPath))
                {
                    Directory.CreateDirectory(ProxyFilesFolderPath);
                }
            }

            string pbaPath = Path.Combine(EnvironmentHelper.ProxyFolder, AppConfiguration.ProxyFilesFolderPath, AppConfiguration.PbaFileFolderPath);
            if (!Directory.Exists(pbaPath))
            {
                this._logger.Loging(String.Format("Create PBA Folder({0}) while it dosen't exsit.", pbaPath), CommonLog.LogLevel.DEBUG);
                if (!Directory.Exists(pbaPath))
                {
                    Directory.CreateDirectory(pbaPath);
                }
            }
        }


        void ProxyPrepareTerminal()
        {
            // Stops the WCF host while its thread is still alive; Stop aborts that thread right
            // after.
            _guiServiceHost.StopService();
        }

        /// <summary>
        /// ClosePN needs _deviceService, so it runs before the service is stopped and nulled. Once
        /// it is null, later ClosePN calls do nothing.
        /// </summary>
        void ProxyTerminal()
        {
            ClosePN();

            if (_deviceService != null)
            {
                _deviceService.Stop();
                _deviceService = null;
            }
        }

        /// <summary>
        /// The controller receives this manager, so it can call back into it; ClosePN here clears
        /// any PN left from an earlier run before jobs are handled.
        /// </summary>
        private void ProxyModeInital()
        {
            //Initial Controller
            _proxyController = new ControllerManager(ServiceFactory, this, _executorJobService, _logger);
            ClosePN();            
        }

        /// <summary>
        /// Close Previous PN
        /// </summary>
        private void ClosePN()
        {
            // Only AIR-capable setups in NONAUTO PN mode keep a PN to close; other modes skip it.
            if (ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.AIR) && AppConfiguration.PNMode == PNMode.NONAUTO)
            {
                if (_deviceService != null)
                {
                    _logger.Loging("Close PN", LogLevel.DEBUG);
                    _deviceService.ClosePN();
                }
            }
        }

        /// <summary>
        /// Accepts either one JobSummary or a List&lt;JobSummary&gt; as the event argument. Any
        /// other argument type, null or an empty list leaves the event unhandled without a log.
        /// </summary>
        private void ProcessNewDPJobs(IEventObject jobCreatedEvent)
        {
            List<JobSummary> jobSummaryList = null;

            if (jobCreatedEvent.eventEntry.EventArgs is JobSummary)
            {
                jobSummaryList = new List<JobSummary>() { jobCreatedEvent.eventEntry.EventArgs as JobSummary };
            }
            else if (jobCreatedEvent.eventEntry.EventArgs is List<JobSummary>)
            {
                jobSummaryList = jobCreatedEvent.eventEntry.EventArgs as List<JobSummary>;
            }

            if (jobSummaryList != null && jobSummaryList.Count > 0)
            {
                HandleJobSummaryListFromServer(jobSummaryList);
            }
        }

        /// <summary>
        /// For each job, builds an AIR device and, if that succeeds, a work item. A presence id is
        /// collected only when the work item is created. DefineMGMGroup then gets the whole job
        /// list plus the collected ids. With three jobs, where one device cannot be built and one
        /// work item is refused, it receives three jobs and one presence id.
        /// </summary>
        private void HandleJobSummaryListFromServer(List<JobSummary> jobSummaryList)
        {
            List<MemberId> addNewPresenties = new List<MemberId>();
            IDeviceBase deviceItem = null;

            if (jobSummaryList == null)
            {
                return;
            }


            _logger.Loging($"Start to handle job list, job count: {jobSummaryList.Count}", CommonLog.LogLevel.DEBUG);

            foreach (JobSummary eachJob in jobSummaryList)
            {
                _logger.Loging("New PUSHed job: ID:" + eachJob.DeviceID + " ConnectionMethod: " + eachJob.ConnectionMethod.ToString(), CommonLog.LogLevel.DEBUG);

                deviceItem = _deviceFactory.CreateRadioFromJobSummary(ConnectionMethod.AIR, eachJob);

                if (deviceItem != null)
                {
                    // The presence id is built from the job's WACN id, the configured system id,
                    // the device's radio id and the agency SIP domain. It is built before the work
                    // item, even when that item is then refused.
                    string presenceId = _dpWorkItemFactory.CreatePresentityForDevice(eachJob.WacnID.ToString(), appconfig.AstroSystemId, deviceItem.RadioID, appconfig.AgencySIPDomain);
                    if (_dpWorkItemFactory.CreateWorkItemFromJobSummary(_dpServerAccessor, ConnectionMethod.AIR, eachJob, deviceItem))
                    {
                        addNewPresenties.Add(new MemberId(presenceId));
                    }
                }
            }

            _dpWorkItemManager.DefineMGMGroup(jobSummaryList, addNewPresenties);
        }


        #region Handle device GUI Event

        /// <summary>
        /// Attach creates a work item; detach and switch-over events are accepted but do nothing.
        /// </summary>
        internal void OnDeviceAttached(DeviceInfo devInfo)
        {
            AddWorkItemFromDevice(devInfo);
        }

        internal void OnDeviceDetached(DeviceInfo devInfo)
        {
        }

        internal void OnDeviceSwitchOvered(DeviceInfo devInfo)
        {
        }

        internal bool IsConnectionTypeSupported(Communication.CommonUtil.DeviceInfo devInfo)
        {
            // True only when AIR is supported and the device itself reports a Wireless connection.
            return ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.AIR) && ConnectionType.Wireless == devInfo.ConnectionInfo.ConnectionType;
        }

        /// <summary>
        /// Null info is ignored. The work item starts as RECEIVED and Ready, with its programming
        /// type converted from the device's own connection type.
        /// </summary>
        private void AddWorkItemFromDevice(DeviceInfo info)
        {
            if (info != null)
            {
                IDeviceBase radioDevice = _deviceFactory.CreateRadioFromDeviceInfo(info);

                WorkItemCreationArgs WorkItemCreationArgs = new WorkItemCreationArgs()
                {
                    ConnMethod = ProxyCore.Processor.CommonDataConverter.ToProgrammingType(info.ConnectionInfo.ConnectionType),
                    Device = radioDevice,
                    DeviceInfo = info,
                    WorkStatus = WorkStatus.RECEIVED,
                    Ready = true,
                };
                _dpWorkItemManager.AddDPWorkItemForDevice(WorkItemCreationArgs);
            }
        }
        #endregion

        #region Override Events
        public override void OnServerConnected()
        {
            _logger.Loging(String.Format("Server connected event triggered"), CommonLog.LogLevel.DEBUG);
            // The GUI monitor is told about the new state before the base handler runs.
            _guiClientManager.NotifyMonitorRMStatus(true);
            base.OnServerConnected();
        }

        public override void OnServerDisConnected()
        {
            // The GUI is marked disconnected before the warning is logged and the base handler
            // runs.
            _guiClientManager.NotifyMonitorRMStatus(false);
            _logger.Loging("Unable to connect to RM Server. Will attempt to reconnect again after one minute.", CommonLog.LogLevel.WARNING);
            base.OnServerDisConnected();
        }
        #endregion

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            // Only releases _createdEvent; threads, the service host and the device service are
            // shut down by Stop, not here.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _createdEvent.Close();
            }
        }
    }
}
