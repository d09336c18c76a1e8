using System;
using System.Collections.Generic;
using System.Threading;
using Pritatro.Common.CommonCore;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.UIController;
using Pritatro.Common.CommonEntity;
using Pritatro.DPCommon.CommonCoreInterface;
using Force.DeepCloner;
using Pritatro.Common.ProxyCore.Processor;

//
//
// This class is used to control and service the XCMP Job List cued up from the GDS FWDL 
// processing thread.
//
//
namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// All job lists and their locks are static, so every instance of this manager shares one XCMP
    /// queue. Only the instance running the handler loop drains it.
    /// </summary>
    public class ASTRO_FWDL_XCMPManager
    {
        //Indicator of currently scheduled Xcmp jobs
        public static volatile bool bGdsXcmpListenerThreadAlive = false;

        //Declaration of XCMP Queue variables
        static private List<XCMPQueueItem> codeplugJobList = new List<XCMPQueueItem>();
        /// <summary>
        /// Snapshot that the worker iterates. It is replaced by a deep clone each pass, so removals
        /// from the live list during processing never disturb the loop.
        /// </summary>
        static private List<XCMPQueueItem> codeplugJobProcessList = new List<XCMPQueueItem>();
        static private List<XCMPQueueItem> xcmpJobList = new List<XCMPQueueItem>();
        static private List<XCMPQueueItem> xcmpJobProcessList = new List<XCMPQueueItem>();
        static private List<XCMPQueueItem> codeplugDownloadOpenSessionList = new List<XCMPQueueItem>();

        /// <summary>
        /// Guards the live xcmpJobList. It is taken by adders, removers and the snapshot copy, and
        /// it is re-entrant because Find takes it again inside Add.
        /// </summary>
        static private object xcmpJobListLock = new object();
        /// <summary>
        /// Serialises the worker over xcmpJobProcessList.
        /// </summary>
        static private object xcmpJobListProcessLock = new object();
        static private object codeplugJoblistLock = new object();
        static private object codeplugJoblistProcessLock = new object();

        //Declarations required for Class
        //Global Objects
        private IDeviceService m_devService;
        private readonly GdsJobListManager _gdsJobListManager;
        private readonly GUIManager _guiManager;
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;

        int copyWaitInterval;
        int m_retryCount = 1;
        IServiceFactory m_serviceFactory;

        private ASTRO_FWDL_RadioPresenceMonitor m_PresenceCheck;

        //wait handler that is used with multithreaded callback, one of the items that prevents
        //concurrency for this multithreaded callback
        private static WaitHandle[] waithandles;

        /// <summary>
        /// The monitor argument is optional, and a default presence monitor is built from the same
        /// configuration when it is absent. The waithandles array is static and is recreated by
        /// every constructed instance.
        /// </summary>
        public ASTRO_FWDL_XCMPManager(IDeviceService deviceService, IServiceFactory serviceFactory, GdsJobListManager gdsJobListManager, GUIManager guiManager,
            AppConfiguration appConfiguration, ICommonLog logger, ASTRO_FWDL_RadioPresenceMonitor monitor = null)
        {
            //Setup the Xcmp Manager
            m_devService = deviceService;
            m_serviceFactory = serviceFactory;
            //controlled waiting interval 
            m_PresenceCheck = monitor ?? new ASTRO_FWDL_RadioPresenceMonitor(appConfiguration, logger);
            copyWaitInterval = appConfiguration.FwdlXcmpCodeplugJobListCopyWaitInterval;
            // A single AutoResetEvent that the worker sets when it finishes. The handler blocks on
            // it, so at most one worker pass runs at a time.
            waithandles = new WaitHandle[] { new AutoResetEvent(false) };
            _gdsJobListManager = gdsJobListManager;
            _guiManager = guiManager;
            _appConfiguration = appConfiguration;
            _logger = logger;
        }

        /// <summary>
        /// Services the Xcmp job list, handing a copy of it to a pooled worker and waiting
        /// for that worker to finish before the next pass
        /// </summary>
        public void GdsFWDLXcmpCodepugJobHandler()
        {
            // Other code can poll this flag to see whether the listener is running. The finally
            // block clears it however the loop ends.
            bGdsXcmpListenerThreadAlive = true;
            try
            {
                // Runs until an exception escapes, which is logged and ends the listener. Nothing
                // here restarts it.
                while (true)
                {
                    if (XcmpJobListCount > 0)
                    {
                        // The count is re-read before copying because the first check is taken
                        // without the lock.
                        if (XcmpJobListCount > 0)
                        {
                            lock (xcmpJobListLock)
                            {
                                xcmpJobProcessList = XcmpJobList.DeepClone();
                            }
                        }

                        // The worker gets the event to signal, and WaitAll blocks this thread
                        // until that signal arrives. A worker that never returns therefore stalls
                        // the listener.
                        ThreadPool.QueueUserWorkItem(XcmpJobListProcessorTask, waithandles[0]); 

                        WaitHandle.WaitAll(waithandles);
                    }
                    else
                    {
                        // The poll interval comes from FwdlXcmpCodeplugJobListCopyWaitInterval and
                        // is read in milliseconds by Thread.Sleep.
                        Thread.Sleep(copyWaitInterval);
                    }
                }
            }
            catch (Exception)
            {
                _logger.Loging("FWDL : Exception occurred in the XCMP Listener", LogLevel.Warn);
            }
            finally
            {
                bGdsXcmpListenerThreadAlive = false;
            }
        }

        /// <summary>
        /// These counts are read without the lock, so callers should treat them only as a hint.
        /// </summary>
        static public int XcmpJobListCount { get { return xcmpJobList.Count; } }

        static public int CodeplugJobListCount { get { return codeplugJobList.Count; } }

        static public List<XCMPQueueItem> CodeplugJobList { get { return codeplugJobList; } }

        static public List<XCMPQueueItem> CodeplugJobProcessList { get { return codeplugJobProcessList; } }

        static public List<XCMPQueueItem> XcmpJobList { get { return xcmpJobList; } }

        static public List<XCMPQueueItem> XcmpJobProcessList { get { return xcmpJobProcessList; } }

        static public List<XCMPQueueItem> CodeplugDownloadOpenSessionList
        {
            get { return codeplugDownloadOpenSessionList; }
        }

        /// <summary>
        /// Processes one snapshot of the job list. Each due item is either rescheduled, dropped as
        /// a stale cancel, or programmed. Results are applied to the live list by matching serial
        /// number and firmware version.
        /// </summary>
        public void XcmpJobListProcessorTask(Object state)
        {
            AutoResetEvent waitHandler = (AutoResetEvent)state;

            try
            {
            lock (xcmpJobListProcessLock)
            {
                foreach (XCMPQueueItem item in xcmpJobProcessList)
                {
                    // Items are retried only after FwdlXcmpListProcessDelayTime minutes. A new
                    // item's default timestamp makes it due at once.
                    if (WaitDurationExpired(item.LastXcmpProgramAttempt))
                    {
                        _logger.Loging($"FWDL : Begin checking presence for Talkgroup Update", LogLevel.Debug);
                        //if the radio is not ready for an xcmp programming operation then
                        //when the duration expires set a new datetime stamp for the next duration
                        if (!m_PresenceCheck.IsFwdlRadioPresent(m_devService, item.FwdlRadioDeviceInfo, m_serviceFactory))
                        {
                            //Radio Not Present 
                            //Reset the duration wait time and allow the radio job to
                            //remain in the xcmp job list for future re-evaluation
                            SetWaitDurationTimeStamp(item);
                        }
                        //If the firmware version is R00.00.00 then we have a cancel firmware code plug download request.
                        //check if a newer job has been scheduled for the radio before we send the cancel firmware code plug
                        //download session packet.                        
                        else if (item.RadioUpgradeFWVersion == "R00.00.00" &&
                           ((IDPWorkItemManager)m_serviceFactory.GetWorkItemManager()).HasNewFwdlJobBeenScheduled(item.FwdlRadioDeviceInfo))
                        {
                            //For cancel firmware downloads, if a newer job has been scheduled, just remove the item and wait for the new job to be sent to the radio
                            RemoveXcmpQueueItemFromXcmpJobList(item);
                            ((IDPWorkItemManager)m_serviceFactory.GetWorkItemManager()).RemoveWorkItemFromBufferedList(item.FwdlRadioDeviceInfo.GdgJobRadioStatusInfo.ServerJobGuid);
                            // The item has already been removed from the live list, so this lookup
                            // finds nothing and the call does nothing.
                            SetWaitDurationTimeStamp(item);
                        }
                        else
                        { //Radio Present
                            // A CommonException leaves the item queued for a retry after the
                            // delay. Any other exception fails the radio job on the GDS side and
                            // removes it from both lists.
                            try
                            {
                                //create session parameters for program XCMP session and open a device operation service for download
                                SessionParameter sessionparam = new SessionParameter(0, true, null);
                                //Setup our operation progess and analytics state machine.
                                OperationProgress OpProgress = new OperationProgress(Guid.NewGuid(), _guiManager);
                                //Note the programming progress for this guid
                                ((IDPWorkItemManager)m_serviceFactory.GetWorkItemManager()).SetPendingXcmpFlag(item.FwdlRadioDeviceInfo.SerialNumber, true);
                                _logger.Loging(string.Format("FWDL : Attempting to open session to update Talkgroup Version for Radio S/N: {0} ID: {1}", item.FwdlRadioDeviceInfo.SerialNumber, item.FwdlRadioDeviceInfo.RadioID), LogLevel.Debug);
                                using (IDeviceOperationService devOpService = m_devService.CreateOperationService(item.FwdlRadioDeviceInfo, OpProgress, RadioOperation.UpgradeFirmware, m_retryCount, sessionparam, pendingDeploy: true))
                                {
                                    _logger.Loging(string.Format("FWDL : Talkgroup session opened SUCCESFULLY for Radio S/N: {0} ID: {1}", item.FwdlRadioDeviceInfo.SerialNumber, item.FwdlRadioDeviceInfo.RadioID), LogLevel.Debug);
                                    //Call performs an XCMP operation to program the talkgroup using the infomration
                                    //conatined in teh Xcmp Queue Item 
                                    if (devOpService.SetDeviceForFWDL(RadioOperation.UpgradeFirmware, item.RadioTG, item.RadioUpgradeFWVersion))
                                    {
                                        //Successful Talkgroup update 
                                        //release the session resource and close the communication paths
                                        RemoveXcmpQueueItemFromXcmpJobList(item);

                                        //if its a cancel firmware download, remove the workobject from worklist now since cancel firmware download already done
                                        if (item.RadioUpgradeFWVersion == "R00.00.00")
                                        {
                                            ((IDPWorkItemManager)m_serviceFactory.GetWorkItemManager()).RemoveWorkItemFromPresenceAndSiteLists(item.FwdlRadioDeviceInfo.GdgJobRadioStatusInfo.ServerJobGuid);
                                        }

                                        _logger.Loging(string.Format("FWDL : TalkGroup version updated SUCCESFULLY for Radio: {0}, Talkgroup: {1} and FW Upgrade Ver {2}", item.FwdlRadioDeviceInfo.RadioID, item.RadioTG, item.RadioUpgradeFWVersion), LogLevel.Debug);

                                        //if its a cancel firmware download, no need to update talk group since its irrelevant for firmware download cancel
                                        if (item.RadioUpgradeFWVersion != "R00.00.00")
                                        {
                                            ((IDPWorkItemManager)m_serviceFactory.GetWorkItemManager()).UpdateWorkObjXcmpTalkgroupForDevice(item.FwdlRadioDeviceInfo, isPreppedData: true);
                                        }

                                        //Flag the GDS Job list runner to wake up if necessary 
                                        //set the teh flag so the GDS thread can be triggered
                                        Globals.executeResourceEvent.Set();
                                    }
                                    else //task DPD00003395365
                                    {
                                        //Unsuccessful Talkgroup update
                                        _logger.Loging(string.Format("FWDL : TalkGroup Version Session FAILED to open for Radio: {0}, Talkgroup: {1} and FW Upgrade Ver {2}", item.FwdlRadioDeviceInfo.RadioID, item.RadioTG, item.RadioUpgradeFWVersion), LogLevel.Warn);
                                    }
                                }
                                ((IDPWorkItemManager)m_serviceFactory.GetWorkItemManager()).SetPendingXcmpFlag(item.FwdlRadioDeviceInfo.SerialNumber, false);
                            }
                            catch (CommonException) //task DPD00003439396
                            {
                                _logger.Loging(string.Format("FWDL :  TalkGroup Version Command failed for Radio: {0}, Talkgroup: {1} and FW Upgrade Ver {2}, it will retry again", item.FwdlRadioDeviceInfo.RadioID, item.RadioTG, item.RadioUpgradeFWVersion), LogLevel.Warn);
                            }
                            catch (Exception)
                            {
                                _logger.Loging(string.Format("FWDL :  TalkGroup Version Command failed for Radio: {0}, Talkgroup: {1} and FW Upgrade Ver {2}", item.FwdlRadioDeviceInfo.RadioID, item.RadioTG, item.RadioUpgradeFWVersion), LogLevel.Warn);
                                RemoveXcmpQueueItemFromXcmpJobList(item);
                                _gdsJobListManager.RadioJobFailed(item.FwdlRadioDeviceInfo, CommonErrorCode.FirmwareFilesInvalid);
                                RemoveGdsJobQueueItem(item);
                                //Flag the GDS Job list runner to wake up if necessary 
                                //set the teh flag so the GDS thread can be triggered
                                Globals.GdsJobRadioEvent.Set();
                            }
                            //Reset the date time stamp for the next attempt if it exists
                            SetWaitDurationTimeStamp(item);
                        }
                    }
                }
                xcmpJobProcessList.Clear();
            }
            }
            catch (Exception)
            {
                _logger.Loging("FWDL : Exception occurred while processing the XCMP job list", LogLevel.Warn);
            }
            finally
            {
                // Must run on every path so that the handler's WaitAll returns.
                waitHandler.Set();
            }
        }

        /// <summary>
        /// For example, with a delay of 5, a job last attempted at 10:00 is due again at 10:05 or
        /// later. The check uses local time, so a clock change shifts the wait.
        /// </summary>
        public bool WaitDurationExpired(DateTime lastCheckTime)
        {
            TimeSpan diff = new TimeSpan();
            diff = DateTime.Now.Subtract(lastCheckTime);
            return diff.TotalMinutes >= _appConfiguration.FwdlXcmpListProcessDelayTime;
        }

        /// <summary>
        /// Writes to the live entry that matches by serial number and firmware version, not to the
        /// snapshot copy. It does nothing if the item has been removed.
        /// </summary>
        public void SetWaitDurationTimeStamp(XCMPQueueItem item)
        {
            int index = -1;
            index = FindXcmpQueueItemInXcmpJobList(item);
            if (index >= 0)
            {
                lock (xcmpJobListLock)
                {
                    XcmpJobList[index].LastXcmpProgramAttempt = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Add to the Xcmp Job List, replacing a matching item if one already exists
        /// </summary>
        static public void AddXcmpQueueItemToXcmpJobList(XCMPQueueItem item, ICommonLog logger)
        {
            if (item != null)
            {
                lock (xcmpJobListLock)
                {
                    int queueIndex = FindXcmpQueueItemInXcmpJobList(item);
                    if (queueIndex >= 0)
                        XcmpJobList.RemoveAt(queueIndex);
                    XcmpJobList.Add(item);

                    //log the adding of the radio to the XcmpJobList
                    if (item != null)
                    {
                        if(item.FwdlRadioDeviceInfo?.SerialNumber != null)
                        {
                            logger.Loging(string.Format("FWDL : AddXcmpQueueItemToXcmpJobList: Adding radio to XcmpJobList Radio: {0}", item.FwdlRadioDeviceInfo.SerialNumber), LogLevel.Trace);
                        }
                    }
                }
            }
        }

        static public void ClearXcmpList()
        {
            lock (xcmpJobListLock)
            {
                XcmpJobList.Clear();
            }

        }


        /// <summary>
        /// Search the ASTRO Xcmp Job List for the supplied item's serial number and firmware version, return indicies
        /// less than zero if the item does not exist in the xcmp job list
        /// </summary>
        /// <param name="itemToFind"></param>
        /// <returns></returns>
        static public int FindXcmpQueueItemInXcmpJobList(XCMPQueueItem itemToFind)
        {
            int res = -1;
            if (itemToFind != null && XcmpJobListCount > 0)
            {
                lock (xcmpJobListLock)
                {
                    for (int i = 0; i < XcmpJobListCount; i++)
                    {
                        if (null != itemToFind.FwdlRadioDeviceInfo && null != xcmpJobList[i].FwdlRadioDeviceInfo
                            && xcmpJobList[i].FwdlRadioDeviceInfo.SerialNumber == itemToFind.FwdlRadioDeviceInfo.SerialNumber && itemToFind.RadioUpgradeFWVersion == xcmpJobList[i].RadioUpgradeFWVersion)
                        {
                            res = i;
                            break;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Remove the specified serial number from ASTRO List of items to process
        /// </summary>
        /// <param name="itemToRemove"></param>
        /// <returns></returns>
        static public bool RemoveXcmpQueueItemFromXcmpJobList(XCMPQueueItem itemToRemove)
        {
            bool found = false;
            int index = FindXcmpQueueItemInXcmpJobList(itemToRemove);

            //Use the xcmpJobListLock around XcmpJobList.RemoveAt as a potential salve for the 
            // Gds Monitor (checkIfRadioCanceled()) unabe to find the xcmpjob list item while the item
            // is being removed.  

            lock (xcmpJobListLock)
            {
                if (index >= 0)
                {
                    XcmpJobList.RemoveAt(index);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Add the specified cancel firmware serial number to ASTRO List of items to process to download CPS item 
        /// </summary>
        /// <param name="itemToAdd"></param>
        static public void AddXcmpQueueItemForCancelFirmwareDownloadToXcmpJobList(XCMPQueueItem itemToAdd)
        {
            if (itemToAdd != null)
            {
                int index = FindXcmpQueueItemInXcmpJobList(itemToAdd);

                lock (xcmpJobListLock)
                {
                    if (index >= 0)
                    {
                        XcmpJobList.RemoveAt(index);
                    }
                    else
                    {
                        //cancel firmware upgrade for radio operation by resetting to the factory firmware by loading global code plug. 
                        //when we do this, we are restoring the radio back to factory firmware, so set the teh RadioUpgradeFWVersion to R00.00.00 and then update the talk group.
                        XCMPQueueItem newRadioTalkGroupUpdate = new XCMPQueueItem(fwver: "R00.00.00"
                            , talkgroup: itemToAdd.RadioTG, devInfo: itemToAdd.FwdlRadioDeviceInfo, fwflavor: itemToAdd.FirmwareFlavor,
                            lpkVersion: itemToAdd.LanguagePackVersion, lpkID: itemToAdd.LanguagePackID);

                        //Put timestamp so that it will not attempt to process Xcmp Job List in virtually no time.
                        newRadioTalkGroupUpdate.LastXcmpProgramAttempt = DateTime.Now;

                        XcmpJobList.Add(newRadioTalkGroupUpdate);
                    }
                }
            }
        }

        /// <summary>
        /// Queues a Fail job for this radio on the GDS job queue. The image and language pack lists
        /// are empty because a Fail job does not use them.
        /// </summary>
        public void RemoveGdsJobQueueItem(XCMPQueueItem item)
        {
            List<RadioImage> dummyRIList = new List<RadioImage>(); //just to make compiler happy. this list is not used
            List<LanguagePackBase> dummyLPList = new List<LanguagePackBase>();

            GdsJobsQueue.EnqueueGdsJob(new GdsJobsQueueItem(item.FwdlRadioDeviceInfo.SerialNumber, //str_SN
                                                        item.FirmwareFlavor, //flavor
                                                        item.RadioUpgradeFWVersion, //fmw_ver
                                                        item.LanguagePackID, //langPkgID
                                                        item.LanguagePackVersion, //lp_ver
                                                        enumGdsQueuedJobType.Fail,
                                                        item.FwdlRadioDeviceInfo, //client device info object
                                                        dummyRIList,
                                                        dummyLPList));
        }
    }
}
