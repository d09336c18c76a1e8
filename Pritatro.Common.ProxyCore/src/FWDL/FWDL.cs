/*
 * Runs the firmware-download side of the proxy. ASTRO_FWDL_Manager.Start sets the TLS protocols
 * and starts the GDS monitor thread. It then rebuilds jobs the server still reports as active, and
 * starts the queue-handling, XCMP codeplug and PN radio list threads. ASTRO_FWDL_Listener drains
 * the static GdsJobsQueue, creating or joining a GDS job for Add items and removing the radio for
 * other items, then blocks on Globals.GdsJobRadioEvent. AstroFWDLPnRadioListManager periodically
 * deep-clones the job list, finds radios whose status has been idle past the configured wait, and
 * checks their presence. It then reads their device info and maps download percent and versions to
 * a new radio job state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xml.Schema;
using System.ServiceModel;


using Pritatro.Common.Communication;

using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.ExternalServices.MGM;


using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.ProxyModel;


using Pritatro.CommonCPS.Server.EntityModel;

using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.ProxyCore.Service;
using Force.DeepCloner;
 


using Microsoft.Win32;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CustomException;
using Pritatro.Common.ProxyCore;
using Pritatro.Common.ProxyCore.Processor;
using Pritatro.Common.CommonCore;
using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.Common.RMServer;
using Pritatro.Common.Proxy.Model;
using Pritatro.Executor.CommonUtility;
using Pritatro.Common.UIController;

namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// Pairs a talkgroup availability value with a security group reference URI; it holds data only
    /// and has no behaviour of its own.
    /// </summary>
    public class TalkgroupValues
    {
        private string securitygroupRefUriField;
        private GdsJobListManager.TalkgroupAvailability availabilityField;

        /// <summary>
        /// Assigns through the public properties, so the backing fields are set exactly as a later
        /// property set would set them.
        /// </summary>
        public TalkgroupValues(GdsJobListManager.TalkgroupAvailability _availability, string _securitygroupRefUri)
        {
            this.securitygroupRefUri = _securitygroupRefUri;
            this.availability = _availability;
        }

        public string securitygroupRefUri
        {
            get
            {
                return this.securitygroupRefUriField;
            }
            set
            {
                this.securitygroupRefUriField = value;
            }
        }

        public GdsJobListManager.TalkgroupAvailability availability
        {
            get
            {
                return this.availabilityField;
            }
            set
            {
                this.availabilityField = value;
            }
        }
    }

    /// <summary>
    /// Single consumer of GdsJobsQueue, run on its own thread by ASTRO_FWDL_Manager.Start; job
    /// creation, failure reporting and radio removal are delegated to the shared GdsJobListManager.
    /// </summary>
    public class ASTRO_FWDL_Listener
    {
        private readonly GdsJobListManager _gdsJobListManager;
        private readonly IServiceFactory _serviceFactory;

        public ASTRO_FWDL_Listener(GdsJobListManager gdsJobListManager, IServiceFactory serviceFactory)
        {
            this._gdsJobListManager = gdsJobListManager;
            this._serviceFactory = serviceFactory;
        }

        /// <summary>
        /// Thread body that never returns on its own: the inner catch restarts the loop on any
        /// exception, so the finally that clears bGdsListenerThreadAlive runs only if an exception
        /// escapes that inner handler.
        /// </summary>
        public void GdsJobAddRemoveRadioHandler()
        {
            GdsJobsQueue.bGdsListenerThreadAlive = true;
            try
            {
                while (true)
                {
                    try
                    {
                        // Zero means no job; it is reset for each item below so a failed
                        // CreateNewJob for one radio cannot reuse the id from the previous item.
                        int gdsJobId = 0;
                        // Drains every queued item before blocking; Dequeue itself takes the queue
                        // lock.
                        while (0 < GdsJobsQueue.GdsJobsQueuedItems.Count())
                        {
                            gdsJobId = 0;
                            GdsJobsQueueItem item = GdsJobsQueue.DequeueGdsJob();

                            // Add items need a job matching the firmware flavor, versions, images
                            // and language pack; every other queue type goes to RemoveRadio with
                            // that type passed through.
                            if (item.GdsJobQueueType == enumGdsQueuedJobType.Add)
                            {
                                try
                                {
                                    // A return of 0 means no job could be found or made for this
                                    // radio, handled by the check below.
                                    gdsJobId = _gdsJobListManager.CreateNewJob(item.RadioFW, item.RadioFWVersion, item.RadioLp, item.RadioLpVersion, item.FwMemoryImages, item.FwLangPack);
                                }
                                catch (Pritatro.Common.CustomException.CommonException ce)
                                {
                                    // Only a session-creation failure gets extra handling: the
                                    // radio is failed and its buffered work item is dropped from
                                    // the presence and site lists. gdsJobId stays 0, so the check
                                    // below also calls RadioJobFailed with
                                    // S_NO_MATCHING_JOB_FOR_THE_RADIO. Other CommonException codes
                                    // reach that check alone.
                                    if (ce.ErrorCode == CommonErrorCode.S_MGM_SESSION_CREATION_FAILED)
                                    {
                                        _gdsJobListManager.RadioJobFailed(item.devInfo, CommonErrorCode.S_MGM_SESSION_CREATION_FAILED);
                                        AstroOtapProxyWorkObject obj = ((IDPWorkItemManager)_serviceFactory.GetWorkItemManager()).GetMatchingRadioFromBufferedPNList(item.devInfo);
                                        if (obj != null)
                                        {
                                            ((IDPWorkItemManager)_serviceFactory.GetWorkItemManager()).RemoveWorkItemFromPresenceAndSiteLists(obj.JobUuid);
                                        }
                                    }
                                }

                                if (gdsJobId == 0)
                                {
                                    // Reached both when CreateNewJob returned 0 and when it threw
                                    // a CommonException.
                                    _gdsJobListManager.RadioJobFailed(item.devInfo, CommonErrorCode.S_NO_MATCHING_JOB_FOR_THE_RADIO);
                                }
                                else
                                {
                                    _gdsJobListManager.AddRadioToExistingJob(gdsJobId, item.devInfo);
                                }
                            }
                            else // GDS Remove Radio Job
                            {
                                // The queue type is forwarded, so RemoveRadio receives the exact
                                // remove variant that was enqueued.
                                _gdsJobListManager.RemoveRadio(item.devInfo, item.GdsJobQueueType);
                            }
                        }
                        // If an exception is thrown while draining, this wait is skipped and the
                        // loop re-enters at once, so any remaining items are still processed
                        // before the thread blocks.
                        Globals.GdsJobRadioEvent.WaitOne(); // No new updates in the queue. Wait until signaled again
                    }
                    catch (Exception)
                    {
                        // The item that caused the exception has already been dequeued, so it is
                        // dropped and not retried.
                        continue;
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                GdsJobsQueue.bGdsListenerThreadAlive = false;
            }
        }
    }

    /// <summary>
    /// Owns the worker threads of firmware download. It receives every collaborator through the
    /// constructor and only starts them; no stop method is present here.
    /// </summary>
    public class ASTRO_FWDL_Manager
    {
        private Thread GdsJobAddRemoveRadioThread;
        private Thread GdsMonitorThread;

        private Thread CodeplugXcmpJobHandlerThread;

        private ASTRO_FWDL_Listener listener;
        private ASTRO_GDS_Monitor monitor;
        private IDeviceService _deviceService;
        private IServiceFactory _serviceFactory;
        private AstroFWDLPnRadioListManager pnManager;
        private ASTRO_FWDL_XCMPManager xcmpListener;
        private IDPServerAccessor _serverAccessor;
        private readonly DPWorkItemFactory _dpWorkItemFactory;
        private readonly GdsJobListManager _gdsJobListManager;
        private readonly ICommonLog _logger;

        public ASTRO_FWDL_Manager(IDeviceService deviceService, IServiceFactory serviceFactory,
            IDPServerAccessor serverAccessor, DPWorkItemFactory dpWorkItemFactory, GdsJobListManager gdsJobListManager,
            AstroFWDLPnRadioListManager astroFwdlPnRadioListManager, ASTRO_FWDL_XCMPManager astroFwdlXcmpManager,
            ASTRO_GDS_Monitor astroGdsMonitor, ASTRO_FWDL_Listener astroFwdlListener, ICommonLog logger)
        {
            this._deviceService = deviceService;
            this._serviceFactory = serviceFactory;
            this._serverAccessor = serverAccessor;
            this.pnManager = astroFwdlPnRadioListManager;
            this.xcmpListener = astroFwdlXcmpManager;
            this.monitor = astroGdsMonitor;
            this._dpWorkItemFactory = dpWorkItemFactory;
            this._gdsJobListManager = gdsJobListManager;
            this.listener = astroFwdlListener;
            this._logger = logger;
        }

        /// <summary>
        /// Order matters: the monitor thread starts first, orphaned active jobs are then rebuilt
        /// synchronously, and only afterwards does the queue handler start. Queued add/remove items
        /// are therefore processed against the recreated in-memory jobs. Nothing starts when the
        /// job list manager is null. A failure part-way leaves already-started threads running, and
        /// only a generic error is logged.
        /// </summary>
        public void Start()
        {
            try
            {
                GdsJobListManager gdsManager = _gdsJobListManager;

                // Process-wide setting: every later ServicePointManager-based connection in the
                // process is limited to TLS 1.3 or 1.2.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls13 | System.Net.SecurityProtocolType.Tls12;

                if (gdsManager != null)
                {
                    // Thread references are kept in fields, but nothing in this class joins or
                    // stops them.
                    GdsMonitorThread = ExecutorUtility.StartExecutorThread("GDS Monitor", monitor.GdsMonitorHandler, _logger);
                    QueryAndHandleActiveFwdlRunningJobs();
                    GdsJobAddRemoveRadioThread = ExecutorUtility.StartExecutorThread("GDS Job Handling", listener.GdsJobAddRemoveRadioHandler, _logger);
                    CodeplugXcmpJobHandlerThread = ExecutorUtility.StartExecutorThread("FWDL XCMP Cmd", xcmpListener.GdsFWDLXcmpCodepugJobHandler, _logger);
                    // Starts the PN radio list polling thread; its boolean result is not checked
                    // here.
                    pnManager.StartPnRadioListProcessing();
                }
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("FWDL : Exception occurred when starting Firmware download manager"), LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Rebuilds state for firmware jobs the server still lists as active. Work items are put in
        /// the buffered PN list, and their presentities and job summaries go to DefineMGMGroup.
        /// Finally ReCreateNewJob rebuilds the in-memory job records. If trunking is not a
        /// supported connection type, the list stays empty and nothing is done.
        /// </summary>
        public void QueryAndHandleActiveFwdlRunningJobs()
        {
            // Query the FWDL jobs that are still active
            List<AstroOtapProxyWorkObject> LstProxyWorkObjects = new List<AstroOtapProxyWorkObject>();

            // Filled in step with LstJobSummary, so index i of both lists describes the same work
            // object.
            List<MemberId> LstOrphantFwdlActiveMembers = new List<MemberId>();

            List<JobSummary> LstJobSummary = new List<JobSummary>();

            if (ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.ASTRO25Trunking))
            {
                // Returns the work objects for jobs the server still holds as active; an empty
                // list skips all recovery steps below.
                LstProxyWorkObjects = _dpWorkItemFactory.CreateWorkItemForOrphantFwdlActiveJobs(_serverAccessor);
            }

            if (LstProxyWorkObjects.Count > 0)
            {
                //1. First add the radios to the BufferedPNList and
                //2. Collect the MGM group members and job summaries
                foreach (AstroOtapProxyWorkObject workobj in LstProxyWorkObjects)
                {
                    ((DPWorkItemManager)_serviceFactory.GetWorkItemManager()).AddWorkItemToBufferedPNWorkList(workobj);
                    // The member id is built from the presentity, matching how the radio is known
                    // in the group defined below.
                    LstOrphantFwdlActiveMembers.Add(new MemberId(workobj.Presentity));
                    LstJobSummary.Add(workobj.JobSummary);
                }

                //3. We define the MGM group and add the radios to the MGM group
                ((DPWorkItemManager)_serviceFactory.GetWorkItemManager()).DefineMGMGroup(LstJobSummary, LstOrphantFwdlActiveMembers);

                //4. Now recreate the memory records of the jobs, so that the progress 
                //command can identify the radios and sites
                _gdsJobListManager.ReCreateNewJob(LstProxyWorkObjects);
            }
        }
    }

    /// <summary>
    /// Static shared state between whoever enqueues GDS requests and the single listener thread,
    /// plus stateless mapping helpers. Queue&lt;T&gt; is not thread-safe, so enqueue and dequeue
    /// lock on the queue instance itself.
    /// </summary>
    public static class GdsJobsQueue
    {
        /// <summary>
        /// Set true when GdsJobAddRemoveRadioHandler starts and false when it leaves, so other code
        /// can tell whether the listener thread is running.
        /// </summary>
        public static bool bGdsListenerThreadAlive = false;
        public static bool bGdsMonitorThreadAlive = false;

        /// <summary>
        /// Public field: callers may read Count directly, but adds and removes must go through the
        /// locked methods below.
        /// </summary>
        public static Queue<GdsJobsQueueItem> GdsJobsQueuedItems = new Queue<GdsJobsQueueItem>();

        public static void EnqueueGdsJob(GdsJobsQueueItem item)
        {
            lock (GdsJobsQueuedItems)
            {
                GdsJobsQueuedItems.Enqueue(item);
            }
        }

        /// <summary>
        /// Dequeue throws InvalidOperationException on an empty queue, so callers check the count
        /// first, as the listener does.
        /// </summary>
        public static GdsJobsQueueItem DequeueGdsJob()
        {
            GdsJobsQueueItem item = null;
            lock (GdsJobsQueuedItems)
            {
                item = GdsJobsQueuedItems.Dequeue();
            }
            return item;
        }

        /// <summary>
        /// Chooses a flavor from the first letter of the model and whether bbf is empty (bIsBBF is
        /// true when bbf is null or empty). Example: model "H100" with bbf "x" gives
        /// FLAVOR_HMIMAGE; "T200" with empty bbf gives FLAVOR_MCLHAL; "Z300" gives NONE. A null
        /// modelNumber throws NullReferenceException.
        /// </summary>
        public static enumFirmwareFlavor FindFwFlavorFromFamily(string bbf, string modelNumber)
        {
            // StartsWith(string) is case-sensitive and culture-sensitive, so a lowercase "h"
            // prefix matches neither generation.
            bool bIsHalGen = modelNumber.StartsWith("H");
            bool bIsTorlalioGen = (modelNumber.StartsWith("M") || modelNumber.StartsWith("T") || modelNumber.StartsWith("L"));
            bool bIsBBF = (string.IsNullOrEmpty(bbf)) ? true : false;

            if (bIsHalGen && !bIsBBF)
            {
                return enumFirmwareFlavor.FLAVOR_HMIMAGE;
            }
            else if (bIsTorlalioGen && !bIsBBF)
            {
                return enumFirmwareFlavor.FLAVOR_MMIMAGE;
            }
            else if (bIsHalGen && bIsBBF)
            {
                return enumFirmwareFlavor.FLAVOR_HCLHAL;
            }
            else if (bIsTorlalioGen && bIsBBF)
            {
                return enumFirmwareFlavor.FLAVOR_MCLHAL;
            }
            else return enumFirmwareFlavor.NONE;
        }

        /// <summary>
        /// Substring test in a fixed order, and the first match wins: "fr-CA" gives LP_FRENCH,
        /// while a string containing both "ar" and "es" gives LP_ARABIC because Arabic is checked
        /// first. Matching is case-sensitive, unmatched strings give NONE, and null throws.
        /// </summary>
        public static enumLanguagePack ConvertLpStringToEnum(string lp)
        {
            if (lp.Contains("ar"))
            {
                return enumLanguagePack.LP_ARABIC;
            }
            else if (lp.Contains("zh"))
            {
                return enumLanguagePack.LP_CHINESE;
            }
            else if (lp.Contains("fr"))
            {
                return enumLanguagePack.LP_FRENCH;
            }
            else if (lp.Contains("he"))
            {
                return enumLanguagePack.LP_HEBREW;
            }
            else if (lp.Contains("pt"))
            {
                return enumLanguagePack.LP_PORTUGUESE;
            }
            else if (lp.Contains("ru"))
            {
                return enumLanguagePack.LP_RUSSIAN;
            }
            else if (lp.Contains("es"))
            {
                return enumLanguagePack.LP_SPANISH;
            }
            else return enumLanguagePack.NONE;
        }

        /// <summary>
        /// Only a serial ending in '=' is treated as padded Base64 and decoded as ASCII; any other
        /// value is returned unchanged. Invalid Base64 is logged at debug level and replaced with
        /// the fixed zero string. ASCII decoding turns bytes above 127 into '?'. A null serial
        /// throws before the try block.
        /// </summary>
        public static string ConvertSerialNumberToUniCode(string serialNumber,ICommonLog logger)
        {
            string unicodeSerialNumber = serialNumber;
            if (serialNumber.EndsWith("=", StringComparison.Ordinal))
            {
                try
                {
                    unicodeSerialNumber = Encoding.ASCII.GetString(Convert.FromBase64String(serialNumber));
                }
                catch (Exception ex)
                {
                    logger.Loging("Serial number conversion error: return 0000000000", LogLevel.DEBUG);
                    unicodeSerialNumber = "0000000000";
                }
            }
            return unicodeSerialNumber;
        }
    }

    /// <summary>
    /// One queued add or remove request for a radio. The only constructor assigns every field, so
    /// the initial values on RadioSN and the version fields are always replaced.
    /// </summary>
    public class GdsJobsQueueItem
    {
        public string RadioSN = "123ABC1234";
        public enumFirmwareFlavor RadioFW;
        public string RadioFWVersion = "00.00.00";
        public enumLanguagePack RadioLp;
        public string RadioLpVersion = "00.00.00";
        public enumGdsQueuedJobType GdsJobQueueType;
        public DeviceInfo devInfo;
        public List<RadioImage> FwMemoryImages;
        public List<LanguagePackBase> FwLangPack;


        public GdsJobsQueueItem(string sn, enumFirmwareFlavor fw, string fwver, enumLanguagePack lp, string lpver, enumGdsQueuedJobType GdsJobType, DeviceInfo deviceInfo, List<RadioImage> fwMemoryImages, List<LanguagePackBase> langPack)
        {
            RadioSN = sn;
            RadioFW = fw;
            RadioFWVersion = fwver;
            RadioLp = lp;
            RadioLpVersion = lpver;
            GdsJobQueueType = GdsJobType;
            devInfo = deviceInfo;
            FwMemoryImages = fwMemoryImages;
            FwLangPack = langPack;
        }
    }

    /// <summary>
    /// Polls radios in running firmware-install jobs on its own thread. Each pass works on a deep
    /// copy of the job list, selects waiting radios whose last status update is older than the
    /// configured wait, and checks their presence. It reads download progress for present radios
    /// and pushes any changed state back through GdsJobListManager and the work item manager.
    /// </summary>
    public class AstroFWDLPnRadioListManager : IPnRadioListManager
    {
        /// <summary>
        /// Static, so every construction overwrites the device service seen by all instances.
        /// </summary>
        protected static IDeviceService dpDevService = null;

        private IServiceFactory dpServiceFactory;
        private Thread PnRadioListThread;
        private bool pnMonitorRunning;
        /// <summary>
        /// In minutes; it sets only the loop period. The staleness test in WaitDurationExpired
        /// reads the configuration value directly.
        /// </summary>
        private int pnRadioListRefreshInterval;   
        private DateTime pnRadioListProcessStartTime;
        /// <summary>
        /// Static and replaced by a fresh deep clone each pass, so the scan never iterates the live
        /// job list while other threads change it.
        /// </summary>
        private static List<GdsJob> bufferedGdsJobs = new List<GdsJob>();
        private ASTRO_FWDL_RadioPresenceMonitor presenceCheck;
        private readonly GdsJobListManager _gdsJobListManager;
        private readonly GUIManager _guiManager;
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;

        public AstroFWDLPnRadioListManager(IDeviceService devService, GdsJobListManager gdsJobListManager, GUIManager guiManager, 
            AppConfiguration appConfiguration, IServiceFactory serviceFactory, ICommonLog logger
            )
        {
            dpDevService = devService;
            dpServiceFactory = serviceFactory;
            pnRadioListRefreshInterval = appConfiguration.FwdlPnRadioWaitDuration;
            pnRadioListProcessStartTime = DateTime.Now;
            // Created here rather than injected, so every instance has its own presence monitor
            // built from the same configuration.
            presenceCheck = new ASTRO_FWDL_RadioPresenceMonitor(appConfiguration, logger);
            _gdsJobListManager = gdsJobListManager;
            _guiManager = guiManager;
            _appConfiguration = appConfiguration;
            _logger = logger;
        } 
        

        public bool PnMonitorRunning { get { return this.pnMonitorRunning; } }
        public int PnRadioListRefreshInterval
        {
            get
            {
                return pnRadioListRefreshInterval;
            }

            set
            {
                pnRadioListRefreshInterval=value;
            }

        }


        /// <summary>
        /// Loop of snapshot, scan and sleep for the rest of the period. Example: with a 5-minute
        /// interval, a pass that took 2 minutes sleeps 3; a pass of 5 minutes or more does not
        /// sleep. The period is fixed when the method starts, so later setter changes are not seen
        /// by a running loop.
        /// </summary>
        public void ProcessPNList()
        {
            // The TimeSpan arguments are days, hours, minutes, seconds and milliseconds, so the
            // interval is taken as minutes.
            TimeSpan TimeToSleep = new TimeSpan(0, 0, this.PnRadioListRefreshInterval, 0, 0);
           
            while (pnMonitorRunning)
            {
                try
                {
                    // Clearing keeps the previous pass's snapshot from being rescanned when
                    // CountJobs now returns 0.
                    bufferedGdsJobs.Clear();

                    if (_gdsJobListManager.CountJobs() > 0)
                    {
                        bufferedGdsJobs = _gdsJobListManager.ListOfGdsJobs.DeepClone();
                    }
                    // Taken after the snapshot, so cloning time is not counted against the sleep
                    // period.
                    pnRadioListProcessStartTime = DateTime.Now;

                    if (bufferedGdsJobs.Count > 0)
                    {
                        foreach (GdsJob gdsItem in bufferedGdsJobs)
                        {
                            // Only jobs in the installer download or install states have radios
                            // whose progress is polled.
                            if (gdsItem.CurrentGdsState == enumGdsState.SM_Software_Installer_Download ||
                                gdsItem.CurrentGdsState == enumGdsState.SM_Software_Installer_Install)
                            {
                                // Check to see if any of the radio item present in the gdsItem radioList is in waiting state has to be checked for presence
                                // in Astro trunking system

                                foreach (var item in gdsItem.RadioList)
                                {
                                    try
                                    {
                                        // Per-radio try: an exception for one radio is ignored and
                                        // the scan moves on to the next radio.
                                        GdgJobRadioState waitingGdgState = item.Value.GdgJobRadioStatusInfo.RadioJobState;
                                        // Check only for radios having their state as Waiting
                                        // Also ignore presence check if radio is going to dowload codeplug

                                        if (((waitingGdgState == GdgJobRadioState.TRANSFER_NOT_STARTED) ||
                                            (waitingGdgState == GdgJobRadioState.DOWNLOAD_IN_PROGRESS) ||
                                            (waitingGdgState == GdgJobRadioState.DOWNLOAD_COMPLETED)) &&
                                            (!IsCodeplugBeingDownlaoded(item.Value)))
                                        {
                                            // A radio with no last update time is never checked;
                                            // otherwise it is polled once its last update is at
                                            // least the configured wait old.
                                            if ((item.Value.GdgJobRadioStatusInfo.GdgJobRadioLastUpdateTime != null)&&
                                                 (WaitDurationExpired(item.Value.GdgJobRadioStatusInfo.GdgJobRadioLastUpdateTime.Value)))
                                            {
                                                // Runs synchronously, so a slow session to one radio
                                                // delays the rest of the pass and shortens the
                                                // following sleep.
                                                CheckRadioStatusAndUpdateProgress(gdsItem.GdsTalkGroupID,item.Value);
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
             
                    // Sleep the thread for the rest of the refresh interval
                    TimeSpan ProcessingTime = DateTime.Now.Subtract(pnRadioListProcessStartTime);
                    if (ProcessingTime.CompareTo(TimeToSleep) < 0)
                    {
                        Thread.Sleep(TimeToSleep.Subtract(ProcessingTime));
                    }
                }
                catch (Exception ex)
                {
                    // An exception here skips the sleep, so the next pass starts immediately while
                    // pnMonitorRunning is still true.
                    _logger.Loging(string.Format("FWDL : Exception occurred when processing the list FWDL radios"), LogLevel.ERROR);
                }
            }
        }

        /// <summary>
        /// Matches by serial number against the static list of open codeplug sessions. A radio in
        /// that list is skipped so that presence is not checked while its codeplug download holds a
        /// session.
        /// </summary>
        private bool IsCodeplugBeingDownlaoded(DeviceInfo waitingRadioItem)
        {
            foreach (var item in ASTRO_FWDL_XCMPManager.CodeplugDownloadOpenSessionList)
            {
                if (item.FwdlRadioDeviceInfo.SerialNumber.Equals(waitingRadioItem.SerialNumber))
                {
                    _logger.Loging(string.Format("FWDL : Radio S/N: {0} ID: {1} is currently downloading codeplug, waiting to check for presence.", 
                        waitingRadioItem.SerialNumber, waitingRadioItem.RadioID), LogLevel.INFO);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets pnMonitorRunning before starting the thread so ProcessPNList sees true on its first
        /// check. Each call creates a new thread. The result is false only when starting the thread
        /// threw.
        /// </summary>
        public bool StartPnRadioListProcessing()
        {
            PnRadioListThread = new Thread(new ThreadStart(ProcessPNList));
            PnRadioListThread.Name = "PnRadioListThread";
            try
            {
                pnMonitorRunning = true;
                PnRadioListThread.Start();

                _logger.Loging(string.Format("FWDL : Starting PnRadioList Thread"), LogLevel.INFO);

            }
            catch(Exception ex)
            {
                _logger.Loging(string.Format("FWDL : Exception occurred when starting PnRadioList Thread"), LogLevel.ERROR);
                PnRadioListThread.Abort();
                pnMonitorRunning = false;
            }
            return pnMonitorRunning;
        }

        /// <summary>
        /// Only clears the flag; the loop exits after finishing its current pass and sleep.
        /// </summary>
        public void StopPnRadioListProcessing()
        {
            pnMonitorRunning = false;
        }

              
        /// <summary>
        /// True once whole and fractional minutes since lastCheckTime reach the configured wait.
        /// Example: with a wait of 5, an update 6 minutes ago gives true and 4.5 minutes ago gives
        /// false.
        /// </summary>
        public bool WaitDurationExpired(DateTime lastCheckTime)
        {
            TimeSpan durationDiff = new TimeSpan();
            durationDiff = DateTime.Now.Subtract(lastCheckTime);

            
            return (durationDiff.TotalMinutes >= _appConfiguration.FwdlPnRadioWaitDuration)?true:false;
        }

        /// <summary>
        /// Flow: check presence, open a read-device-info session, read progress, map it to a job
        /// state with SetGdgRadioStatus, convert the serial, and push the state. A radio that is
        /// not present is only logged, so it is tried again on a later pass.
        /// </summary>
        public void CheckRadioStatusAndUpdateProgress(int gdsTalkGroup ,DeviceInfo radioItem)
        {
            _logger.Loging(string.Format("FWDL : Begin checking presence for FW Progress"), LogLevel.INFO);
            if (presenceCheck.IsFwdlRadioPresent(dpDevService, radioItem, dpServiceFactory) == true)
            {
                OperationProgress progress = new OperationProgress(Guid.NewGuid(), _guiManager);
                SessionParameter sessionParam = new SessionParameter(0, true, null);
                // If the read below throws, this stays as a fresh object rather than null when
                // passed to SetGdgRadioStatus.
                DeviceInfo progessRadioDevInfo = new DeviceInfo();

                try
                {
                    _logger.Loging(string.Format("FWDL : Attempting to open FW progress session to Radio S/N: {0} ID: {1}", radioItem.SerialNumber, radioItem.RadioID), LogLevel.INFO);
                    // The session is disposed only after the state update below, so the whole
                    // update runs while the session is open.
                    using (IDeviceOperationService operationService = dpDevService.CreateOperationService(radioItem, progress, RadioOperation.READ_DEVICE_INFO, 3, sessionParam, true))
                    {
                        _logger.Loging(string.Format("FWDL : FW progress session for Radio S/N: {0} ID: {1} opened SUCCESFULLY", radioItem.SerialNumber, radioItem.RadioID), LogLevel.INFO);
                        // Read device info to query for the download progress
                        try
                        {
                            // Reads device info with up to 3 attempts; the returned info carries
                            // download percent and the pending and running versions used below.
                            progessRadioDevInfo = operationService.ReadDeviceInfoWithRetry(3, RadioOperation.READ_DEVICE_INFO);
                        }
                        catch (CommonException ex)
                        {
                            // Only an end-session code marks the radio rejected. Other
                            // CommonException codes leave state and timestamp unchanged, so the
                            // radio qualifies again on the next pass.
                            if (ex.ErrorCode == CommonErrorCode.S_RADIO_END_SESSION_SUCCESSFUL)
                            {
                                radioItem.GdgJobRadioStatusInfo.RadioJobState = GdgJobRadioState.DOWNLOAD_REJECTED;
                                radioItem.GdgJobRadioStatusInfo.FailureErrorCode = CommonErrorCode.S_FW_REJECTED_BY_VALIDATION;
                                radioItem.GdgJobRadioStatusInfo.GdgJobRadioLastUpdateTime = DateTime.Now;
                            }
                            _logger.Loging(string.Format("FWDL : Exception occurred when querying Radio S/N: {0} ID: {1} for FW PROGRESS. Will retry again soon.", radioItem.SerialNumber, radioItem.RadioID), LogLevel.ERROR);
                        }
                        catch (Exception ex)
                        {
                            _logger.Loging(string.Format("FWDL : Exception occurred when querying Radio Radio S/N: {0} ID: {1} for FW PROGRESS", radioItem.SerialNumber, radioItem.RadioID), LogLevel.ERROR);
                            // Any non-CommonException read failure marks the radio rejected by
                            // validation and restarts its wait timer.
                            radioItem.GdgJobRadioStatusInfo.RadioJobState = GdgJobRadioState.DOWNLOAD_REJECTED;
                            radioItem.GdgJobRadioStatusInfo.FailureErrorCode = CommonErrorCode.S_FW_REJECTED_BY_VALIDATION;
                            radioItem.GdgJobRadioStatusInfo.GdgJobRadioLastUpdateTime = DateTime.Now;
                        }
                        // Get the Gds Radio Status from the Radio Device Info
                        radioItem = SetGdgRadioStatus(radioItem, progessRadioDevInfo);
                        //Radio Pritatro Unicode Serial Number
                        try
                        {
                            // The serial is replaced with its converted form before the state is
                            // pushed to the job list.
                            radioItem.SerialNumber = dpDevService.GetUnicodeSerialNumber(radioItem);
                            // Add the radio item with updated GDS Radio status into the Gds List
                            if (radioItem.GdgJobRadioStatusInfo.RadioJobState != GdgJobRadioState.TRANSFER_NOT_STARTED)
                            {
                                _gdsJobListManager.UpdateGdgJobRadioState(gdsTalkGroup, radioItem);
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Loging(string.Format("FWDL : Exception occurred when updating state for Radio S/N: {0} ID: {1}", radioItem.SerialNumber, radioItem.RadioID), LogLevel.ERROR);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Loging(string.Format("FWDL : Exception occurred while opening FW progress session for Radio S/N: {0} ID: {1}", radioItem.SerialNumber, radioItem.RadioID), LogLevel.ERROR);
                }
            }
            else
            {
                _logger.Loging(string.Format("Radio Not Present - S/N: {0} ID: {1}", radioItem.SerialNumber, radioItem.RadioID), LogLevel.INFO);
            }
        }
        /// <summary>
        /// Maps a progress read to a radio job state, but only when the radio is in the buffered PN
        /// list, the read returned a serial, and the radio is not already rejected. Otherwise
        /// curRadioDevInfo is returned untouched. The first matching branch wins, so their order
        /// decides the state.
        /// </summary>
        public DeviceInfo SetGdgRadioStatus(DeviceInfo curRadioDevInfo, DeviceInfo progressRadioDevInfo)
        {
            AstroOtapProxyWorkObject matchingAstroOtapProxyWorkObject = new AstroOtapProxyWorkObject(ConnectionMethod.ASTRO25Trunking, null, Presence.NONE, null, null, DeviceState.UnInitialized);
            // The work object found here supplies the status object that is modified and attached
            // to curRadioDevInfo.
            matchingAstroOtapProxyWorkObject = ((IDPWorkItemManager)dpServiceFactory.GetWorkItemManager()).GetMatchingRadioFromBufferedPNList(curRadioDevInfo);

            if (matchingAstroOtapProxyWorkObject != null)
            {
                GdgJobRadioStatus gdsJobRadiostatus = new GdgJobRadioStatus();
                gdsJobRadiostatus = matchingAstroOtapProxyWorkObject.DevInfo.GdgJobRadioStatusInfo;

                if (progressRadioDevInfo != null && !string.IsNullOrEmpty(progressRadioDevInfo.SerialNumber) && 
                    curRadioDevInfo != null && curRadioDevInfo.GdgJobRadioStatusInfo.RadioJobState != GdgJobRadioState.DOWNLOAD_REJECTED)
                {
                    //Check if download just started
                    if (progressRadioDevInfo.DownloadPercent == 0 && 
                        (progressRadioDevInfo.PendingBBFSuiteVersion == null || progressRadioDevInfo.PendingBBFSuiteVersion == "00.00.00") &&
                        (!string.IsNullOrEmpty(progressRadioDevInfo.SoftwareVersion) && !string.IsNullOrEmpty(curRadioDevInfo.PendingBBFSuiteVersion) &&
                        progressRadioDevInfo.SoftwareVersion.Substring(1) == curRadioDevInfo.PendingBBFSuiteVersion))
                    {
                        _logger.Loging(string.Format("FWDL : Radio S/N: {0} ID: {1} -> FW: {2}", curRadioDevInfo.SerialNumber, curRadioDevInfo.RadioID, progressRadioDevInfo.SoftwareVersion.Substring(1)), LogLevel.INFO);
                        gdsJobRadiostatus.RadioJobState = GdgJobRadioState.SW_INSTALL_NOT_STARTED;
                    }
                    //Check if transfer complete
                    else if (progressRadioDevInfo.DownloadPercent == 100 && 
                        !string.IsNullOrEmpty(progressRadioDevInfo.PendingBBFSuiteVersion) && !string.IsNullOrEmpty(curRadioDevInfo.PendingBBFSuiteVersion) &&
                        progressRadioDevInfo.PendingBBFSuiteVersion == curRadioDevInfo.PendingBBFSuiteVersion)
                    {
                        _logger.Loging(string.Format("FWDL : Radio S/N: {0} ID: {1} -> FIRMWARE TRANSFERRED", curRadioDevInfo.SerialNumber, curRadioDevInfo.RadioID), LogLevel.INFO);
                        gdsJobRadiostatus.RadioJobState = GdgJobRadioState.DOWNLOAD_COMPLETED;
                    }
                    else if (progressRadioDevInfo.DownloadPercent >= 1 && progressRadioDevInfo.DownloadPercent <= 99 &&
                        !string.IsNullOrEmpty(progressRadioDevInfo.PendingBBFSuiteVersion) && !string.IsNullOrEmpty(curRadioDevInfo.PendingBBFSuiteVersion) &&
                        progressRadioDevInfo.PendingBBFSuiteVersion == curRadioDevInfo.PendingBBFSuiteVersion)
                    {
                       // In Progress
                        _logger.Loging(string.Format("FWDL : Radio S/N: {0} ID: {1} -> PROGRESS: {2}%", curRadioDevInfo.SerialNumber, curRadioDevInfo.RadioID, progressRadioDevInfo.DownloadPercent), LogLevel.INFO);
                        gdsJobRadiostatus.RadioJobState = GdgJobRadioState.DOWNLOAD_IN_PROGRESS;
                    }
                    // Rejected
                    else if( (progressRadioDevInfo.DownloadPercent == 0 && (progressRadioDevInfo.PendingBBFSuiteVersion == null || progressRadioDevInfo.PendingBBFSuiteVersion == "00.00.00") && 
                        (!string.IsNullOrEmpty(progressRadioDevInfo.SoftwareVersion) && !string.IsNullOrEmpty(curRadioDevInfo.PendingBBFSuiteVersion) &&
                        progressRadioDevInfo.SoftwareVersion.Substring(1) != curRadioDevInfo.PendingBBFSuiteVersion) && 
                        curRadioDevInfo.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.DOWNLOAD_IN_PROGRESS) ||
                        curRadioDevInfo.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.DOWNLOAD_COMPLETED)
                    {
                        _logger.Loging(string.Format("FWDL : Radio S/N: {0} ID: {1} -> REJECTED BY USER", curRadioDevInfo.SerialNumber, curRadioDevInfo.RadioID), LogLevel.INFO);
                        gdsJobRadiostatus.RadioJobState = GdgJobRadioState.DOWNLOAD_REJECTED;
                        gdsJobRadiostatus.FailureErrorCode = CommonErrorCode.S_FW_DOWNLOAD_REJECTED_BY_USER;
                    }
                    else
                    {
                        _logger.Loging(string.Format("FWDL : Radio S/N: {0} ID: {1} -> TRANSFER NOT STARTED", curRadioDevInfo.SerialNumber, curRadioDevInfo.RadioID), LogLevel.INFO);
                        gdsJobRadiostatus.RadioJobState = GdgJobRadioState.TRANSFER_NOT_STARTED;
                    }
                    // Progress is stored as an int cast of the radio-reported percent, whichever
                    // state was chosen.
                    gdsJobRadiostatus.GdgJobRadioProgress = (int)progressRadioDevInfo.DownloadPercent;
                    curRadioDevInfo.GdgJobRadioStatusInfo = gdsJobRadiostatus;
                    curRadioDevInfo.DownloadPercent = progressRadioDevInfo.DownloadPercent;

                    ((IDPWorkItemManager)dpServiceFactory.GetWorkItemManager()).UpdateWorkObjDevInfoGdgJobRadioStatusInfo(curRadioDevInfo);
                }
            }
            return curRadioDevInfo;
        }
    }
}
