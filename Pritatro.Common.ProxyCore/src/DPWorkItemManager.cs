/*
 * Tracks radio work items through buffering, dispatch and removal, and keeps them in step with
 * presence data received over a websocket. Items wait in _bufferPNWorkList. Presence notifications
 * are parsed into radioPresenceList and applied by UpdateBufferedPnWorkList, which marks items
 * ready and sets their address and site. SetNextRadioForDispatcher moves ready items into the
 * per-site container and _activeWorkDic, and GetWorkItemListToDispatcher hands out WAITING or
 * FINISHED items, taking an executing resource for uploads. Removal and stop paths undo those
 * entries and release resources, while DefineMGMGroup manages the application group and opens the
 * websocket, with the shared collections guarded by _criticalSection, which nested helpers
 * re-enter.
 */
namespace Pritatro.Common.ProxyCore
{
    using Pritatro.Common.CommonConfigFiles;
    using Pritatro.Common.CommonCore;
    using Pritatro.Common.CommonCore.Interface;
    using Pritatro.Common.CommonEntity;
    using Pritatro.Common.CommonLog;
    using Pritatro.Common.Communication.CommonUtil;
    using Pritatro.Common.CustomException;
    using Pritatro.Common.GuiWcfContract;
    using Pritatro.Common.Proxy.CCCAdapter;
    using Pritatro.Common.Proxy.Model;
    using Pritatro.Common.ProxyCore.Service;
    using Pritatro.Common.ProxyModel;
    using Pritatro.Common.UIController;
    using Pritatro.CommonCPS.ResourceRepository;
    using Pritatro.CommonCPS.Server.CommonDBConstants;
    using Pritatro.CommonCPS.Server.EntityModel;
    using Pritatro.DPCommon.CommonCoreInterface;
    using Pritatro.DPCommon.JobServiceAccessor;
    using Pritatro.Executor.CommonUtility;
    using Pritatro.ExternalServices.IMW;
    using Pritatro.ExternalServices.MGM;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.WebSockets;
    using System.Text;
    using System.Threading.Tasks;
    using System.Web.Script.Serialization;

    /// <summary>
    /// Dispatch Work Item Manager
    /// </summary>
    public class DPWorkItemManager : IDPWorkItemManager, IWorkItemManager
    {
        /// <summary>
        /// Held as the IDeviceService interface. RemoveWorkItem and
        /// removeWorkItemFromApplicationGroup cast it to DPDeviceService with as, so a different
        /// implementation gives null there, and the group calls that follow throw inside their try
        /// blocks.
        /// </summary>
        private IDeviceService _devService;

        /// <summary>
        /// Buffered work items by device key
        /// </summary>
        protected Dictionary<DeviceUniqueKey, IWorkObject> _bufferWorkDic;
        /// <summary>
        /// Main list of work items. Items are added here before they are ready, are matched by
        /// serial number and job UUID, and are removed or moved to the end by RemoveWorkItem. Its
        /// ItemChanged event is wired to OnSiteIdChanged in the constructor.
        /// </summary>
        protected AstroOtapProxyWorkObjectObservableCollection _bufferPNWorkList;

        /// <summary>
        /// Active work obj so that we can remove it by JobID
        /// It's used to reduce the time consumption of retrieving the job.
        /// </summary>
        protected Dictionary<DeviceUniqueKey, IWorkObject> _activeWorkDic;

        /// <summary>
        /// to look for the next satellite site to be dispatched.
        /// </summary>
        protected DPWorkItemSiteManager<string, IWorkObject> dispatchingWorkItemContainer;

        /// <summary>
        /// The resource
        /// </summary>
        protected DPWorkResource _dpWorkResource;

        /// <summary>
        /// The lock object for critical section
        /// </summary>
        private readonly Object _criticalSection;
        /// <summary>
        /// UpdateFWDLWithRadioProgress casts this to DPJobService, so progress updates work only
        /// with that implementation.
        /// </summary>
        protected IJobService _dpJobService = null;
        /// <summary>
        /// Used for application groups, access tokens and the websocket. Its Request property is
        /// read after each group call to get the last HTTP status and error text, so that read has
        /// to follow the call it belongs to.
        /// </summary>
        private DPDeviceService _dpDeviceService;
        /// <summary>
        /// Used to unlock a job on the server whenever a job is stopped here or its work item is
        /// failed.
        /// </summary>
        private readonly IDPServerAccessor _dpServerAccessor;

        /// <summary>
        /// Filled by ParseReceivedData and consumed by UpdateBufferedPnWorkList, which clears it
        /// when done. OnPresenceDataReceived also clears it after a rejected notification. It is
        /// read and written without taking _criticalSection.
        /// </summary>
        protected List<RadioPresenceData> radioPresenceList;

        /// <summary>
        /// Set from the eTag of each presence notification and handed to CreateWebSocketAsync when
        /// TaskCreateWebSocket reopens the connection.
        /// </summary>
        public string ETag { get; set; }
        public List<RadioPresenceData> RadioPresenceList { get { return radioPresenceList; } }

        /// <summary>
        /// Returns the live collection, not a copy; GetBufferedPNWorkList gives a copy taken under
        /// the lock.
        /// </summary>
        public AstroOtapProxyWorkObjectObservableCollection BufferPNWorkList
        {
            get { return _bufferPNWorkList; }
        }

        public IDeviceService DeviceService
        {
            get { return this._devService; }
        }

        public static readonly uint MinRadioID = 0x00000001;
        public static readonly uint MaxRadioID = 0x00FFFCDF;

        /// <summary>
        /// Counts presence notifications rejected in a row for an all-zero or missing address.
        /// OnPresenceDataReceived increments it on each ArgumentException and sets it to 0 after a
        /// notification that is applied. While it is 5 or less, such an address throws and forces a
        /// websocket restart; from 6 on, it is only logged. Example: starting from 0, six bad
        /// notifications in a row each throw and take it to 6, and on the seventh the error is
        /// logged and processing goes on.
        /// </summary>
        private int webSocketResetCounter = 0;
        /// <summary>
        /// Lazy, so the factory is built on the first AddDPWorkItemForDevice call rather than in
        /// the constructor.
        /// </summary>
        private readonly Lazy<DPWorkItemFactory> _dpWorkItemFactory;
        private readonly GUIManager _guiManager;
        private readonly AppConfiguration _appConfiguration;

        private readonly GUIClientManager _guiClientManager;

        private const uint RadioIDMask = 0x00FFFFFF;

        private readonly ICommonLog _logger;

        /// <summary>
        /// Empty until DefineMGMGroup has gone through group creation once. After that it holds the
        /// group name, and later calls only add radios to the existing group.
        /// </summary>
        private string applicationGroupName = "";

        /// <summary>
        /// Creates the empty collections, the work resource from the configuration and the per-site
        /// container. It then subscribes OnSiteIdChanged so that a changed item is placed in the
        /// site container. The device service is started only outside unit test mode.
        /// </summary>
        public DPWorkItemManager(IDeviceService devService, Lazy<DPWorkItemFactory> dpWorkItemFactory, GUIClientManager guiClientManager, GUIManager guiManager, AppConfiguration appConfiguration,
            IJobService dpJobService, DPDeviceService dpDeviceService, IDPServerAccessor dpServerAccessor, ICommonLog logger)
        {
            _devService = devService;
            _dpWorkItemFactory = dpWorkItemFactory;
            _activeWorkDic = new Dictionary<DeviceUniqueKey, IWorkObject>();

            _bufferPNWorkList = new AstroOtapProxyWorkObjectObservableCollection();
            _bufferWorkDic = new Dictionary<DeviceUniqueKey, IWorkObject>();
            _criticalSection = new Object();	//the critical section object.

            _dpWorkResource = new DPWorkResource(appConfiguration);
            dispatchingWorkItemContainer = new DPWorkItemSiteManager<string, IWorkObject>(logger);
            _guiClientManager = guiClientManager;
            _guiManager = guiManager;
            _appConfiguration = appConfiguration;
            radioPresenceList = new List<RadioPresenceData>();
            // From here on, each ItemChanged raised by the buffered list calls
            // MoveRadioToNewSiteInSiteList, which takes _criticalSection on whatever thread raises
            // the event.
            _bufferPNWorkList.ItemChanged += OnSiteIdChanged;
            _dpJobService = dpJobService;
            _dpDeviceService = dpDeviceService;

            _dpServerAccessor = dpServerAccessor;
            _logger = logger;

            ProductFamily productFamily = ProductFamily.ASTRO_MASTERCOM;
            if (!_appConfiguration.UnitTestMode)
            {
                _dpDeviceService.StartService(productFamily);
            }
        }

        /// <summary>
        /// The changed item is cast with as, so anything that is not an AstroOtapProxyWorkObject
        /// reaches MoveRadioToNewSiteInSiteList as null.
        /// </summary>
        public void OnSiteIdChanged(object sender, AstroOtapProxyItemChangedEventArgs e)
        {
            this.MoveRadioToNewSiteInSiteList(e.ChangedItem as AstroOtapProxyWorkObject);
        }

        /// <summary>
        /// Determine whether the key already exists.
        /// </summary>
        /// <param name="key">the given key target</param>
        /// <returns>true, the key already exists.</returns>
        public bool HasWorkItemForDevice(DeviceUniqueKey key)
        {
            // Only _activeWorkDic and _bufferWorkDic are checked. An item held only in
            // _bufferPNWorkList or in the site container gives false.
            lock (_criticalSection)
            {
                if (_activeWorkDic.ContainsKey(key) ||
                    _bufferWorkDic.ContainsKey(key))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing is buffered, so callers test for null. The
        /// copy lets AppGroupNotCreatedFailOtapJobsInDP and FailOtapJobsInDP remove items from the
        /// real list while they loop over this one.
        /// </summary>
        public List<IWorkObject> GetBufferedPNWorkList()
        {
            List<IWorkObject> workList = null;
            lock (_criticalSection)
            {
                _logger.Loging(String.Format("FWDL : Locked Section for : GetBufferedPNWorkList", LogLevel.INFORMATION), LogLevel.INFORMATION);

                if (_bufferPNWorkList.Count > 0)
                {
                    workList = new List<IWorkObject>();
                    foreach (AstroOtapProxyWorkObject item in _bufferPNWorkList)
                    {
                        workList.Add(item);
                    }
                }
            }
            _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: GetBufferedPNWorkList", LogLevel.INFORMATION), LogLevel.INFORMATION);
            return workList;
        }

        public int GetBufferedPNListCount()
        {
            int count = 0;
            // Read under the lock so the count reflects a consistent list; the value can be stale
            // once returned.
            lock (_criticalSection)
            {
                count = _bufferPNWorkList.Count;
            }

            return count;
        }

        /// <summary>
        /// Linear scan that returns the first buffered item whose serial number equals the radio's,
        /// or null. Only the stored serial number is decoded. The radio's value is compared as
        /// given, with ordinal string equality.
        /// </summary>
        public AstroOtapProxyWorkObject GetMatchingRadioFromBufferedPNList(DeviceInfo radioDevInfo)
        {
            AstroOtapProxyWorkObject workItem = null;
            // The parameterless test constructor leaves _bufferPNWorkList null, so on such an
            // instance the scan is skipped and null is returned.
            if (_criticalSection != null && _bufferPNWorkList != null)
            {
                lock (_criticalSection)
                {
                    if (radioDevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Locked BufferedPNList: GetMatchingRadioFromBufferedPNList: S/N: {0}", radioDevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                    for (int index = 0; index < _bufferPNWorkList.Count; index++)
                    {
                        AstroOtapProxyWorkObject wrkObj = _bufferPNWorkList[index];
                        if (wrkObj != null)
                        {
                            if (wrkObj.DevInfo?.SerialNumber != null)
                            {
                                string wrkSN = wrkObj.DevInfo.SerialNumber;
                                // A trailing '=' is taken as Base64 padding. A Base64 value whose
                                // byte length is a multiple of three has no padding and is
                                // compared undecoded. A plain serial number that happens to end in
                                // '=' is passed to the decoder.
                                if (wrkSN.EndsWith("=", System.StringComparison.Ordinal))
                                {
                                    // Convert.FromBase64String throws FormatException for text
                                    // that is not valid Base64. The exception leaves this method,
                                    // the lock is released and no item is returned. The decoded
                                    // value is kept in a local, so the item's DevInfo is not
                                    // changed.
                                    wrkSN = System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(wrkSN));
                                    _logger.Loging(String.Format("FWDL : Converted WorkItem SN in BufferedPNList: GetMatchingRadioFromBufferedPNList: S/N: {0}", wrkSN), LogLevel.INFORMATION);
                                }
                                else
                                {
                                    _logger.Loging(String.Format("FWDL : Do not need to convert WorkItem SN in BufferedPNList: GetMatchingRadioFromBufferedPNList: S/N: {0}", wrkSN), LogLevel.INFORMATION);
                                }

                                if (wrkSN != radioDevInfo.SerialNumber)
                                {
                                    continue;
                                }
                                workItem = wrkObj;
                                _logger.Loging(String.Format("FWDL : WorkItem found in BufferedPNList: GetMatchingRadioFromBufferedPNList: S/N: {0}", wrkSN), LogLevel.INFORMATION);
                                break;
                            }
                            else if (wrkObj.DevInfo == null)
                            {
                                _logger.Loging(String.Format("FWDL : WorkItem in BufferedPNList: GetMatchingRadioFromBufferedPNList: wrkObj.Devinfo == null"), LogLevel.INFORMATION);
                            }
                            else if (string.IsNullOrEmpty(wrkObj.DevInfo.SerialNumber))
                            {
                                _logger.Loging(String.Format("FWDL : WorkItem in BufferedPNList: GetMatchingRadioFromBufferedPNList: wrkObj.Devinfo.SerialNumber == null or empty"), LogLevel.INFORMATION);
                            }
                        }
                        else
                        {
                            _logger.Loging(String.Format("FWDL : WorkItem in BufferedPNList: GetMatchingRadioFromBufferedPNList: wrkObj == null"), LogLevel.INFORMATION);
                        }
                    }
                    if (workItem == null || workItem.DevInfo?.SerialNumber == null)
                    {
                        _logger.Loging(String.Format("FWDL : WorkItem not found in BufferedPNList: GetMatchingRadioFromBufferedPNList: S/N: {0}", radioDevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
            }
            if (radioDevInfo?.SerialNumber != null)
            {
                _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: GetMatchingRadioFromBufferedPNList: S/N: {0}", radioDevInfo.SerialNumber), LogLevel.INFORMATION);
            }

            return workItem;
        }

        /// <summary>
        /// Applies the batch in radioPresenceList to the buffered items and then clears it. When
        /// either list is empty the whole method is skipped and the batch is kept, so it is applied
        /// together with later entries on the next call that finds buffered items.
        /// </summary>
        public void UpdateBufferedPnWorkList()
        {
            if ((radioPresenceList != null) && (radioPresenceList.Count > 0) && (_bufferPNWorkList != null) && (_bufferPNWorkList.Count > 0))
            {
                lock (_criticalSection)
                {
                    _logger.Loging(String.Format("FWDL : Locked BufferedPNList: UpdateBufferedPnWorkList", LogLevel.INFORMATION), LogLevel.INFORMATION);
                    foreach (RadioPresenceData radioPresenceData in radioPresenceList)
                    {
                        // Matches Presentity against DeviceID after ToLower, so case is ignored,
                        // and only the first matching item is updated. When both values are null
                        // they compare equal, so an entry without a deviceId matches the first
                        // item without a Presentity.
                        AstroOtapProxyWorkObject workObject = _bufferPNWorkList.Find(r => r?.Presentity?.ToLower() == radioPresenceData?.DeviceID?.ToLower());
                        AstroOtapProxyWorkObject updatedWorkObject = workObject;
                        // Items without a LinkedDevice are skipped entirely, including the site
                        // update below.
                        if (updatedWorkObject?.LinkedDevice != null)
                        {
                            string logMessage = string.Format("A wireless device info. Device RadioID:  [ {0} ] Device ID: [ {1} ] Ready to Work: [ {2}]", updatedWorkObject.LinkedDevice.RadioID, updatedWorkObject.LinkedDevice.DeviceID, updatedWorkObject.ReadyToWork);
                            _logger.Loging(logMessage, LogLevel.VERBOSE);

                            //Updating the IP address if changed
                            if ((radioPresenceData?.IpAddress != null) && (updatedWorkObject.IpAddress != radioPresenceData.IpAddress))
                            {
                                updatedWorkObject.IpAddress = radioPresenceData.IpAddress;
                            }

                            // Updating the presence state if changed
                            if ((radioPresenceData != null) && (updatedWorkObject.LinkedDevice.RadioIdentific != null) && (updatedWorkObject.PresenceInfo != radioPresenceData.PresenceInfo))
                            {
                                // The presence branch runs only when the state differs from the
                                // stored one, so a repeated AVAILABLE does not re-check the
                                // address. It also needs RadioIdentific, whose LogicID is written
                                // below. PresenceInfo is stored before the address check, so it
                                // stays AVAILABLE even when the address is rejected.
                                updatedWorkObject.PresenceInfo = radioPresenceData.PresenceInfo;
                                if (radioPresenceData.PresenceInfo == Presence.AVAILABLE)
                                {
                                    if ((radioPresenceData.IpAddress != null) && !radioPresenceData.IpAddress.Contains("0.0.0.0"))
                                    {
                                        // These assignments give SetNextRadioForDispatcher what it
                                        // needs to dispatch the item: ReadyToWork true and a
                                        // LogicID other than 0.0.0.0.
                                        updatedWorkObject.ReadyToWork = true;
                                        updatedWorkObject.LinkedDevice.RadioIdentific.LogicID = radioPresenceData.IpAddress;
                                        updatedWorkObject.LinkedDevice.IsAttached = true;

                                        _logger.Loging("A wireless device is present. Device RadioID: [ " + updatedWorkObject.LinkedDevice.RadioID + " ] Device ID: [ " + updatedWorkObject.LinkedDevice.DeviceID + " ] Device UniqueAddress: [ " + radioPresenceData.IpAddress + " ]  Device Site ID: [ " + radioPresenceData.SiteID + " ]", LogLevel.VERBOSE);
                                    }
                                    else
                                    {
                                        string ipAddString = radioPresenceData.IpAddress ?? "NULL";
                                        _logger.Loging(string.Format("ZERO IP ERROR. A wireless device is set as present but IP address is {0}. Device RadioID: [ {1} ] Device ID: [ {2} ] Ready to Work: [ {3}]  Device Site ID: [ {4} ]", ipAddString, updatedWorkObject.LinkedDevice.RadioID, updatedWorkObject.LinkedDevice.DeviceID, updatedWorkObject.ReadyToWork, radioPresenceData.SiteID), LogLevel.ERROR);
                                        // The item is made not ready before the throw, so it is
                                        // not dispatched even though the exception stops the loop.
                                        // The exception leaves the lock, skips the Clear at the
                                        // end and reaches OnPresenceDataReceived, which clears the
                                        // batch and restarts the websocket.
                                        updatedWorkObject.ReadyToWork = false;
                                        updatedWorkObject.LinkedDevice.IsAttached = false;
                                        if (webSocketResetCounter <= 5)
                                        {
                                            throw new ArgumentException(string.Format("NULL IP ERROR. A wireless device is set to no longer present. Device RadioID: [ {0} ] Device ID: [ {1} ] Ready to Work: [ {2}]", updatedWorkObject.LinkedDevice.RadioID, updatedWorkObject.LinkedDevice.DeviceID, updatedWorkObject.ReadyToWork));
                                        }
                                        // Reached only once webSocketResetCounter is above 5. The
                                        // item stays not ready, and the loop goes on with the
                                        // remaining entries.
                                        _logger.Loging(string.Format("NULL IP ERROR. A wireless device is set to no longer present. Device RadioID: [ {0} ] Device ID: [ {1} ] Ready to Work: [ {2}]", updatedWorkObject.LinkedDevice.RadioID, updatedWorkObject.LinkedDevice.DeviceID, updatedWorkObject.ReadyToWork), LogLevel.ERROR);
                                    }
                                }
                                else
                                {
                                    // Any state other than AVAILABLE, such as TERMINATED, makes
                                    // the item not ready and detached.
                                    updatedWorkObject.ReadyToWork = false;
                                    // redundant for not present case
                                    updatedWorkObject.LinkedDevice.RadioIdentific.LogicID = radioPresenceData.IpAddress;
                                    updatedWorkObject.LinkedDevice.IsAttached = false;
                                    string message = string.Format("A wireless device is NOT present. Device RadioID: [ {0} ] Device ID: [ {1} ] Ready to Work: [ {2}] Device IP Address: [ {3} ] Device Site ID: [ {4} ]", updatedWorkObject.LinkedDevice.RadioID, updatedWorkObject.LinkedDevice.DeviceID, updatedWorkObject.ReadyToWork, radioPresenceData.IpAddress, radioPresenceData.SiteID);
                                    _logger.Loging(message, LogLevel.VERBOSE);
                                }
                            }

                            //Updating the site ID if changed
                            if (updatedWorkObject.SiteId != radioPresenceData?.SiteID)
                            {
                                // A null SiteID in the entry is copied as well. The GUI is updated
                                // by WorkID, which Guid.Parse turns into a Guid; it throws
                                // FormatException when the WorkID is not GUID text.
                                updatedWorkObject.SiteId = radioPresenceData.SiteID;
                                if (_guiManager != null)
                                {
                                    _guiManager.UpdateGUIItemsSiteInformation(Guid.Parse(updatedWorkObject.WorkID.WorkID), updatedWorkObject.SiteId);
                                }
                            }
                        }
                    }
                }

                _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: UpdateBufferedPnWorkList", LogLevel.INFORMATION), LogLevel.INFORMATION);
                // Clearing means each parsed batch is applied once; the next notification starts a
                // new batch.
                radioPresenceList.Clear();
            }
        }

        /// <summary>
        /// Called when the websocket closes. Every AVAILABLE buffered item becomes TERMINATED and
        /// not ready, so nothing is dispatched on stale presence, while LogicID and IsAttached are
        /// left as they are. Because the stored state is now TERMINATED, the next AVAILABLE
        /// notification differs from it, and UpdateBufferedPnWorkList runs its address check again.
        /// </summary>
        public void MoveRadiosFromPresentToAbsentInBufferedPNWorklist()
        {
            if (_bufferPNWorkList.Count > 0)
            {
                lock (_criticalSection)
                {
                    try
                    {
                        // Only item properties change, not the list, so the foreach can go on. An
                        // exception, for example from a null item, stops the loop and is only
                        // logged.
                        foreach (AstroOtapProxyWorkObject workObject in _bufferPNWorkList)
                        {
                            if (workObject.PresenceInfo == Presence.AVAILABLE)
                            {
                                workObject.PresenceInfo = Presence.TERMINATED;
                                workObject.ReadyToWork = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Loging(string.Format(CultureInfo.InvariantCulture, "Error while moving radios back to Absent on losing websocket connection. Error: {0}", ex.Message), LogLevel.INFORMATION);
                    }
                }
            }
        }

        /// <summary>
        /// This method has to be called before GetWorkItemListToDispatcher
        /// </summary>
        public void SetNextRadioForDispatcher()
        {
            // Scans the whole buffered list under the lock and puts each dispatchable item into
            // the site container and _activeWorkDic. GetWorkItemListToDispatcher calls this inside
            // its own lock, which is re-entered here.
            if ((_bufferPNWorkList != null) && (_bufferPNWorkList.Count > 0))
            {
                lock (_criticalSection)
                {
                    _logger.Loging(String.Format("FWDL : Locked BufferedPNList: SetNextRadioForDispatcher", LogLevel.INFORMATION), LogLevel.INFORMATION);
                    // Each item with the talkgroup-write task must pass three hold tests before
                    // the common readiness tests. TasksList?[0] throws ArgumentOutOfRangeException
                    // for an empty task list, and that ends the scan.
                    foreach (AstroOtapProxyWorkObject workObject in _bufferPNWorkList)
                    {
                        //Check for Codeplug write and xcmp talkgroup write jobs before allowing subsequent FWDL/APP work items to be dispatched
                        if (workObject != null && workObject.Task?.TasksList?[0]?.TaskOpType == TaskOpType.CPGXCMPTGRW)
                        {
                            // Held while readyToExecuteCpg is false and both LastWorkStatus and
                            // WorkStatus are UPLOAD_READY. UpdateWorkObjXcmpTalkgroupForDevice
                            // sets that flag.
                            if (!workObject.readyToExecuteCpg &&
                                (workObject.LastWorkStatus == WorkStatus.UPLOAD_READY &&
                                workObject.WorkStatus == WorkStatus.UPLOAD_READY))
                            {
                                continue;
                            }
                            else if (workObject?.DevInfo?.GdgJobRadioStatusInfo != null && workObject.DevInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated)
                            {
                                if (workObject?.DevInfo?.GdgJobRadioStatusInfo != null)
                                {
                                    _logger.Loging("SetNextRadioForDispatcher - Work Item is not null and codeplug is not updated", LogLevel.INFORMATION);
                                    _logger.Loging(String.Format("SetNextRadioForDispatcher - Work Item radio job state {0}", workObject?.DevInfo?.GdgJobRadioStatusInfo.RadioJobState), LogLevel.INFORMATION);
                                }
                                // An item whose codeplug is already updated is skipped here; the
                                // radio job state is only logged.
                                continue;
                            }
                            else if (workObject?.DevInfo?.GdgJobRadioStatusInfo != null && !workObject.DevInfo.GdgJobRadioStatusInfo.IsXcmpTalkGroupCompleted)
                            {
                                // An item whose talkgroup write is not completed is skipped.
                                // Example: with status info present, IsCodeplugUpdated false,
                                // IsXcmpTalkGroupCompleted true and no UPLOAD_READY hold, the item
                                // goes on to the readiness tests. With no status info at all, only
                                // the UPLOAD_READY hold applies.
                                continue;
                            }
                        }

                        // From here every item needs ReadyToWork, which UpdateBufferedPnWorkList
                        // sets from presence, and a job that is not cancelled, completed or
                        // failed.
                        if (workObject.ReadyToWork)
                        {
                            if (workObject.JobStatus != WorkItemJobStatus.RADIO_JOB_CANCELED &&
                            workObject.JobStatus != WorkItemJobStatus.RADIO_JOB_COMPLETED &&
                            workObject.JobStatus != WorkItemJobStatus.RADIO_JOB_FAILED)
                            {
                                // Exact string test: a null LogicID passes, and an address is
                                // accepted unless it is exactly 0.0.0.0.
                                if (workObject?.LinkedDevice?.RadioIdentific?.LogicID != "0.0.0.0")
                                {
                                    if (dispatchingWorkItemContainer.Add(workObject.SiteId, workObject)) //inside work item site manager, it will check whether the item has existed
                                    {
                                        // _activeWorkDic gets the key only when the site container
                                        // took the item as new. An existing entry under the same
                                        // key is kept rather than replaced.
                                        DeviceUniqueKey key = GetUniqueKey(workObject, workObject.ConnectionType);
                                        if (!_activeWorkDic.ContainsKey(key))
                                        {
                                            _activeWorkDic.Add(key, workObject);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: SetNextRadioForDispatcher", LogLevel.INFORMATION), LogLevel.INFORMATION);
            }
        }

        /// <summary>
        /// Routes a new item by WorkStatus under the lock: QUERY_JOB, DOWNLOAD_READY and
        /// PROGRAM_RADIO each have an add path. Any other status, UPLOAD_READY included, throws
        /// CommonException. The helpers run inside this lock and take it again themselves.
        /// </summary>
        public bool AddWorkItem(IWorkObject workObj)
        {
            AstroOtapProxyWorkObject workItem = workObj as AstroOtapProxyWorkObject;
            bool success = false;

            if (workItem == null)
            {
                // A null item and an item of another type are both rejected here, before the lock.
                throw new CommonException(CommonErrorCode.UnSupportedOperationError, "Null work item found");
            }

            _logger.Loging("Start to add work item", LogLevel.INFORMATION);

            lock (_criticalSection)
            {
                _logger.Loging("Enter critical section to add work item", LogLevel.INFORMATION);
                if (workItem != null)
                {
                    if (workItem.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Locked BufferedPNList: AddWorkItem: S/N: {0} ", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
                switch (workItem.WorkStatus)
                {
                    case WorkStatus.QUERY_JOB:
                        success = AddWorkItemForQuery(workItem);
                        break;
                    case WorkStatus.DOWNLOAD_READY:
                        success = AddWorkItemForDownload(workItem);
                        break;
                    case WorkStatus.PROGRAM_RADIO:
                        // PROGRAM_RADIO items come from an upload retry cache file and are refused
                        // when that file is gone.
                        success = AddWorkItemFromCache(workItem);
                        break;
                    case WorkStatus.UPLOAD_READY:
                        throw new CommonException(CommonErrorCode.UnSupportedOperationError, "Unsupported work status in adding");
                    default:
                        throw new CommonException(CommonErrorCode.UnSupportedOperationError, "Unsupported work status in adding");
                }
            }

            if (workItem != null)
            {
                if (workItem.DevInfo?.SerialNumber != null)
                {
                    _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: AddWorkItem: S/N: {0} ", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                }
            }
            if (!success)
            {
                _logger.Loging("Add work item failed", LogLevel.INFORMATION);
            }
            return success;
        }

        /// <summary>
        /// This method can only be called by device detection.
        /// This method will not check its availability of processing the new work item.
        /// </summary>
        public AstroOtapProxyWorkObject AddDPWorkItemForDevice(WorkItemCreationArgs wiArgs)
        {
            // Builds the item from the detection arguments with the factory, which is created on
            // first use. The item is returned only when AddWorkItem accepted it; otherwise it is
            // dropped and null is returned.
            AstroOtapProxyWorkObject wobj = _dpWorkItemFactory.Value.CreateWorkItemFromDevice(wiArgs);
            if (AddWorkItem(wobj))
            {
                _logger.Loging("Device ID: " + wobj.LinkedDevice.RadioID, LogLevel.INFORMATION);
                return wobj;
            }

            return null;
        }

        public bool HasFreeResourcesForJobPolling()
        {
            return this._dpWorkResource.HasFreeResourcesForJobPolling();
        }

        /// <summary>
        /// Collects the work items to be dispatched from dispatchingWorkItemContainer.
        /// Finished items are returned as they are; waiting items are switched to "Executing".
        /// </summary>
        /// <returns>The work items to be dispatched</returns>
        public List<IWorkObject> GetWorkItemListToDispatcher()
        {
            List<IWorkObject> workItems = new List<IWorkObject>();
            lock (_criticalSection)
            {
                // Runs the buffered-list scan first, re-entering _criticalSection, so newly ready
                // radios are in the site container before it is read.
                SetNextRadioForDispatcher();
                // An active item whose site was busy when it was added enters its site once the site
                // is free; a finished direct OTAP blank write, taken off its site, stays off.
                foreach (AstroOtapProxyWorkObject active in _activeWorkDic.Values)
                {
                    if (active.WorkStatus != WorkStatus.WORK_DO_FINISHED && !dispatchingWorkItemContainer.ContainsValue(active))
                    {
                        dispatchingWorkItemContainer.Add(active.SiteId, active);
                    }
                }

                // FINISHED items are returned on each call until something removes them from the
                // container. WAITING items are switched to EXECUTING as they are returned, so each
                // is handed out once. EXECUTING items and other states are not returned.
                foreach (KeyValuePair<string, IWorkObject> item in dispatchingWorkItemContainer)
                {
                    if (item.Value != null)
                    {
                        if (item.Value.WorkListItemStatus == WorkListItemStatus.FINISHED)
                        {
                            workItems.Add(item.Value);

                            continue;
                        }
                        else if (item.Value.WorkListItemStatus == WorkListItemStatus.WAITING)
                        {
                            // If the work item is ready to upload, then need to alloc executing resource.
                            if (item.Value.WorkStatus == WorkStatus.UPLOAD_READY)
                            {
                                // When no executing resource is free, the item stays WAITING and
                                // is tried again on the next call.
                                if (_dpWorkResource.GetExecutiongResource(item.Value))
                                {
                                    item.Value.WorkListItemStatus = WorkListItemStatus.EXECUTING;
                                    workItems.Add(item.Value);
                                }
                            }
                            else
                            {
                                // Items in other work states are handed out without taking an
                                // executing resource.
                                item.Value.WorkListItemStatus = WorkListItemStatus.EXECUTING;
                                workItems.Add(item.Value);
                            }
                        }
                    }
                }
            }

            return workItems;
        }

        /// <summary>
        /// Push the work item back to waiting queue.
        /// </summary>
        /// <param name="workObj">the work item you want to switch back to waiting queue</param>
        public void PushAWorkItemToWaiting(IWorkObject workObj)
        {
            // Only an item that is neither FINISHED nor WAITING, such as an EXECUTING or FINISHING
            // one, may be pushed back; the others throw CommonException inside the lock.
            AstroOtapProxyWorkObject workItem = workObj as AstroOtapProxyWorkObject;
            if (workItem == null)
            {
                throw new CommonException(CommonErrorCode.UnSupportedOperationError, "Null work item found");
            }

            lock (_criticalSection)
            {
                _logger.Loging(String.Format("FWDL : Locked BufferedPNList: PushAWorkItemToWaiting", LogLevel.INFORMATION), LogLevel.INFORMATION);
                if (workItem.WorkListItemStatus == WorkListItemStatus.FINISHED ||
                    workItem.WorkListItemStatus == WorkListItemStatus.WAITING)
                {
                    throw new CommonException(CommonErrorCode.UnSupportedOperationError, "Wrong work item status found");
                }

                // A DOWNLOAD_READY item goes through OnJobQueried, which may remove it entirely.
                // Any other state only has its list status turned back and its executing resource
                // released.
                if (workItem.WorkStatus == WorkStatus.DOWNLOAD_READY)
                {
                    OnJobQueried(workItem);
                }
                else
                {
                    PushToWaiting(workItem);
                }
            }

            if (workItem != null)
            {
                if (workItem.DevInfo?.SerialNumber != null)
                {
                    _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: PushAWorkItemToWaiting: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                }
            }

            // Set after the lock is released, as RemoveWorkItem and removeWorkItemFromPresenceList
            // also set it when resources are freed.
            Globals.executeResourceEvent.Set();
        }

        /// <summary>
        /// Ends one run of an item. It is taken out of _activeWorkDic and the site container.
        /// Depending on the result, it then leaves the buffered list, stays in it as EXECUTING, or
        /// is reset to WAITING and moved to the end. Each of these paths releases both resources
        /// and sets Globals.executeResourceEvent.
        /// </summary>
        public void RemoveWorkItem(IWorkObject workObj)
        {
            AstroOtapProxyWorkObject workItem = workObj as AstroOtapProxyWorkObject;
            if (workItem == null)
            {
                throw new CommonException(CommonErrorCode.UnSupportedOperationError, "Null work item found to remove.");
            }

            // The key is computed before the lock. For a connection other than WIFI or OTAP,
            // GetUniqueKey returns a default key.
            DeviceUniqueKey key = GetUniqueKey(workItem, workItem.ConnectionType);

            lock (_criticalSection)
            {
                if (workItem?.DevInfo?.SerialNumber != null)
                {
                    _logger.Loging(String.Format("FWDL : locked BufferedPNList: RemoveWorkItem: S/N: {0}", workItem.DevInfo.SerialNumber.ToString()), LogLevel.INFORMATION);
                }

                // A missing key is only logged, so removing an item twice does not throw here.
                if (!_activeWorkDic.ContainsKey(key))
                {
                    _logger.Loging("Work item not found in active work list", LogLevel.INFORMATION);
                }
                else
                {
                    _activeWorkDic.Remove(key);
                }

                // The return value is ignored, unlike in RemoveWorkItemFromSiteList, which throws
                // when removal fails.
                dispatchingWorkItemContainer.RemoveRadioFromSite(workItem.SiteId, workItem);
                // The match is by serial number and job UUID, so it can be a different object than
                // workItem. When none matches, Find returns null and IndexOf of null gives -1
                // unless the list holds a null entry; the range checks below reject -1.
                int index = _bufferPNWorkList.IndexOf(_bufferPNWorkList.Find(x => (x.JobSummary.SerialNumber == workItem.JobSummary.SerialNumber) && (x.JobUuid == workItem.JobUuid)));

                // The item counts as finished when it succeeded, when IsError reports its error
                // code as an error for its connection type, or when its job was cancelled.
                bool error = Pritatro.Executor.CommonUtility.ExecutorUtility.IsError(workItem.ConnectionType, workItem.ErrorCode);
                if (workItem.IsSucceed || error || workItem.JobStatus == WorkItemJobStatus.RADIO_JOB_CANCELED)
                {
                    // A finished item leaves the buffered list unless it has the talkgroup-write
                    // task and its radio job state is neither FAILED nor COMPLETED. Example: a
                    // cancelled item with that task and any other radio job state takes the else
                    // branch and stays buffered as EXECUTING.
                    if ((workItem?.Task?.TasksList?[0]?.TaskOpType != TaskOpType.CPGXCMPTGRW) ||
                        workItem?.DevInfo?.GdgJobRadioStatusInfo?.RadioJobState == GdgJobRadioState.FAILED ||
                        workItem?.DevInfo?.GdgJobRadioStatusInfo?.RadioJobState == GdgJobRadioState.COMPLETED)
                    {
                        //Remove work item from BufferPNWorkList
                        if (index >= 0 && index < _bufferPNWorkList.Count)
                        {
                            _bufferPNWorkList.RemoveAt(index);
                            if (workItem?.DevInfo?.SerialNumber != null)
                            {
                                _logger.Loging(String.Format("RemoveWorkItem - Fatal non-retry failure. : RemoveWorkItem: S/N: {0} Count: {1}", workItem.DevInfo.SerialNumber.ToString(), _bufferPNWorkList.Count.ToString()), LogLevel.INFORMATION);
                            }
                        }

                        // After leaving the list, the radio is also taken out of the application
                        // group on the server. Every exception here is swallowed, including one
                        // from a null dpService or a failed token request through .Result, so
                        // removal goes on either way.
                        DPDeviceService dpService = _devService as DPDeviceService;
                        //Unregister agency devices as application groups are no longer valid for this job
                        try
                        {
                            SSLAdminTool.PNServer PNs = dpService.GetIMWConnectionInfo(_appConfiguration.PNName);
                            if (PNs != null)
                            {
                                string addRemoveRadioToFromGroupURI = dpService.GetAddRemoveRadioToFromGroupURI(PNs, _appConfiguration.AgencySIPDomain);
                                string accessToken = dpService.GetAccessTokenAsync(PNs).Result;
                                dpService.RemoveRadioFromApplicationGroup(workItem.Presentity, addRemoveRadioToFromGroupURI, accessToken);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // The item stays in the buffered list as EXECUTING.
                        // GetWorkItemListToDispatcher hands out only WAITING and FINISHED items,
                        // so this one is not dispatched while in this state, even if
                        // SetNextRadioForDispatcher puts it back in the site container.
                        workItem.WorkListItemStatus = WorkListItemStatus.EXECUTING;

                        if ((workItem?.DevInfo?.SerialNumber != null))
                        {
                            _logger.Loging(String.Format("RemoveWorkItem - Non fatal non-retry failure. : RemoveWorkItem: S/N: {0} Count: {1}", workItem.DevInfo.SerialNumber.ToString(), _bufferPNWorkList.Count.ToString()), LogLevel.INFORMATION);
                            _logger.Loging(String.Format("RadioJobState: {0}, Error Code: {1}, Job Status {2}",
                                workItem?.DevInfo?.GdgJobRadioStatusInfo?.RadioJobState,
                                workItem?.ErrorCode,
                                workItem?.JobStatus),
                                LogLevel.INFORMATION);
                        }
                    }
                }
                else
                {
                    //else work item was not successful. This occurs when codeplug update has completed on a fwdl job that also needed firmware update. Job will run again after radio reboot.
                    if ((workItem?.DevInfo?.SerialNumber != null))
                    {
                        _logger.Loging(String.Format("RemoveWorkItem - Non fatal non-retry failure. : RemoveWorkItem: S/N: {0} Count: {1}", workItem.DevInfo.SerialNumber.ToString(), _bufferPNWorkList.Count.ToString()), LogLevel.INFORMATION);
                        _logger.Loging(String.Format("Not Successful and Not Cancelled and No error clause=> RadioJobState: {0}, Error Code: {1}, Job Status {2}", workItem?.DevInfo?.GdgJobRadioStatusInfo?.RadioJobState, workItem?.ErrorCode, workItem?.JobStatus), LogLevel.INFORMATION);
                    }

                    // Reset so the item can be dispatched again once SetNextRadioForDispatcher
                    // puts it back in the site container.
                    workItem.WorkListItemStatus = WorkListItemStatus.WAITING;

                    // An empty IsFwdlCodeplugWriteCompleted counts as not completed.
                    if (!workItem.JobSummary.IsFwdlCodeplugWriteCompleted.GetValueOrDefault() && workItem.Task.TasksList[0].TaskOpType == TaskOpType.CPGXCMPTGRW)
                    {
                        // UPLOAD_READY needs an executing resource when dispatched.
                        // SetNextRadioForDispatcher also holds such an item while
                        // readyToExecuteCpg is false and LastWorkStatus is UPLOAD_READY too. Task
                        // and TasksList are read here without null checks.
                        workItem.WorkStatus = WorkStatus.UPLOAD_READY;
                    }
                    else
                    {
                        // Other items restart from DOWNLOAD_READY with IsJobStatusRunning cleared.
                        workItem.WorkStatus = WorkStatus.DOWNLOAD_READY;
                        workItem.IsJobStatusRunning = false;
                    }

                    // With IsSucceed now true, a later RemoveWorkItem on this item takes the
                    // finished path.
                    workItem.IsSucceed = true;

                    // Removing the matched entry and appending workItem puts the item at the end,
                    // so SetNextRadioForDispatcher reaches other buffered items first. The
                    // Contains test is on workItem itself, while the index belongs to the
                    // serial-and-UUID match.
                    if (_bufferPNWorkList.Contains(workItem) && index >= 0 && index < _bufferPNWorkList.Count)
                    {
                        _bufferPNWorkList.RemoveAt(index);
                        _bufferPNWorkList.Add(workItem);
                    }
                }

                // Both resources are released on each of the three paths, and the signal is set
                // while the lock is still held.
                _dpWorkResource.ReleaseWorkResource(workItem);
                _dpWorkResource.ReleaseExecutingResource(workItem);
                Globals.executeResourceEvent.Set();
            }

            if (workItem?.DevInfo?.SerialNumber != null)
            {
                _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: RemoveWorkItem: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
            }
        }

        /// <summary>
        /// Stops a job by UUID. It deletes the job's upload retry cache file, then, under the lock,
        /// marks the buffered item with the event's status, finds the item in any collection,
        /// removes it and unlocks the job on the server. found comes only from the buffered list,
        /// so an item found only in the site container or _activeWorkDic is still removed but is
        /// logged as not found.
        /// </summary>
        public void StopJob(String JobUuId, ClientEventType clientEventType)
        {
            _logger.Loging(string.Format(CultureInfo.InvariantCulture, "[StopJob] beginning to stop job '{0}'", JobUuId), LogLevel.INFORMATION);

            string foundLayer = string.Empty;

            //Remove cache uploading files.
            RemoveJobInCacheFile(JobUuId);

            bool found = false;
            lock (_criticalSection)
            {
                _logger.Loging(String.Format("FWDL : Locked BufferedPNList: ", LogLevel.INFORMATION), LogLevel.INFORMATION);

                //Mark the matching item in bufferPNWorkList
                found = MarkDispatchWorkItemToDeleted(JobUuId, clientEventType);
                if (found)
                {
                    foundLayer = "MarkDispatchWorkItemToDeleted(JobUuId, clientEventType)";
                }

                AstroOtapProxyWorkObject workItem = null;
                // A C# lock may be re-entered by the thread that holds it, so this inner block
                // adds no further exclusion.
                lock (_criticalSection)
                {
                    _logger.Loging(String.Format("FWDL : Locked BufferedPNList: StopJob inner", LogLevel.INFORMATION), LogLevel.INFORMATION);
                    workItem = findWorkItemByUUIDFromCollections(JobUuId);
                }
                _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: StopJob inner", LogLevel.INFORMATION), LogLevel.INFORMATION);

                if (workItem != null)
                {
                    // A WIFI item with the talkgroup-write task is fully removed only when it has
                    // not started: readyToExecuteCpg is false, the talkgroup write is not
                    // completed and no XCMP task is pending. Otherwise
                    // RemoveWorkItemForFwdlCancelledOrFailedJob leaves it in the buffered list and
                    // the application group and marks it cancelled and finished.
                    if (workItem.ConnectionType == ConnectionMethod.WIFI && workItem.Task?.TasksList?[0]?.TaskOpType == TaskOpType.CPGXCMPTGRW)
                    {
                        // The cast to bool is reached only when readyToExecuteCpg is false. It
                        // throws InvalidOperationException when DevInfo or its status info is
                        // null, and that exception leaves StopJob.
                        if (!workItem.readyToExecuteCpg && !(bool)workItem.DevInfo?.GdgJobRadioStatusInfo?.IsXcmpTalkGroupCompleted && !workItem.pendingXcmpTask)
                        {
                            RemoveWorkItemFromPresenceAndSiteLists(JobUuId);
                        }
                        else
                        {
                            RemoveWorkItemForFwdlCancelledOrFailedJob(workItem);
                        }
                    }
                    else
                    {
                        RemoveWorkItemFromPresenceAndSiteLists(JobUuId);
                    }

                    try
                    {
                        // Unlock errors are only logged; the local removal above has already
                        // happened.
                        _dpServerAccessor.UnlockJob(new ExecutorJobBase { JobUuid = workItem.JobSummary.JobUuid, TimeStamp = workItem.JobSummary.TimeStamp });
                    }
                    catch (Exception ex)
                    {
                        _logger.Loging(string.Format(CultureInfo.InvariantCulture, "[StopJob] error unlocking job: '{0}'", ex.Message), LogLevel.INFORMATION);
                    }
                }

                if (!found)
                {
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "[StopJob] cannot find the Job '{0}'", JobUuId), LogLevel.INFORMATION);
                }
                else
                {
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "[StopJob] found the Job '{0}' at '{1}'", JobUuId, foundLayer), LogLevel.INFORMATION);
                }
            }
            _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: StopJob", LogLevel.INFORMATION), LogLevel.INFORMATION);
        }

        /// <summary>
        /// Takes the item out of the site container and _activeWorkDic, each step in its own try so
        /// that a failure in one does not stop the other, then marks it cancelled and FINISHED. It
        /// stays in _bufferPNWorkList, where SetNextRadioForDispatcher skips it because of its
        /// cancelled job status. Its resources are not released here.
        /// </summary>
        public void RemoveWorkItemForFwdlCancelledOrFailedJob(AstroOtapProxyWorkObject workItem)
        {

            if (workItem != null)
            {
                lock (_criticalSection)
                {
                    if (workItem != null)
                    {
                        if (workItem.DevInfo?.SerialNumber != null)
                        {
                            _logger.Loging(String.Format("FWDL : Locked BufferedPNList: RemoveWorkItemForFwdlCancelledOrFailedJob: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                        }
                    }

                    try
                    {
                        RemoveWorkItemFromSiteList(workItem);
                    }
                    catch (Exception ex)
                    {
                        _logger.Loging(ex.Message, LogLevel.ERROR);
                    }

                    try
                    {
                        removeWorkItemFromActiveWorkDirectory(workItem);
                    }
                    catch (Exception ex)
                    {
                        _logger.Loging(ex.Message, LogLevel.ERROR);
                    }

                    workItem.JobStatus = WorkItemJobStatus.RADIO_JOB_CANCELED;
                    workItem.WorkListItemStatus = WorkListItemStatus.FINISHED;
                }

                if (workItem != null)
                {
                    if (workItem.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: RemoveWorkItemForFwdlCancelledOrFailedJob: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
            }
        }


        /// <summary>
        /// Full removal by UUID. The item is looked up in all collections, then removed from the
        /// site container, _activeWorkDic, the application group and the buffered list. Each step
        /// has its own try, so all four run even when some throw; their messages are joined and
        /// logged once after the lock.
        /// </summary>
        public void RemoveWorkItemFromPresenceAndSiteLists(string jobUuId)
        {
            string exceptionMessage = "";
            AstroOtapProxyWorkObject workItem = null;

            lock (_criticalSection)
            {
                workItem = findWorkItemByUUIDFromCollections(jobUuId);

                try
                {
                    RemoveWorkItemFromSiteList(workItem);
                }
                catch (Exception ex)
                {
                    exceptionMessage += ex.Message;
                }

                try
                {
                    removeWorkItemFromActiveWorkDirectory(workItem);
                }
                catch (Exception ex)
                {
                    exceptionMessage += ex.Message;
                }

                try
                {
                    removeWorkItemFromApplicationGroup(workItem);
                }
                catch (Exception ex)
                {
                    exceptionMessage += ex.Message;
                }

                try
                {
                    removeWorkItemFromPresenceList(workItem);
                }
                catch (Exception ex)
                {
                    exceptionMessage += ex.Message;
                }
            }

            if (!exceptionMessage.Equals(""))
            {
                _logger.Loging(exceptionMessage, LogLevel.ERROR);

            }
            else if (workItem == null)
            {
                // The not-found message is logged only when none of the four steps threw.
                _logger.Loging("UUID " + jobUuId + " was not found in any of the collections.", LogLevel.ERROR);

            }
        }

        /// <summary>
        /// True when the buffered list holds an item with the radio's serial number but a job UUID
        /// other than the radio's ServerJobGuid, that is, a different job for the same serial
        /// number. Any exception, such as one from null status info, is logged and gives false.
        /// </summary>
        public bool HasNewFwdlJobBeenScheduled(DeviceInfo devInfo)
        {
            bool foundMatchingSerialNumber = false;

            lock (_criticalSection)
            {
                if (devInfo?.SerialNumber != null)
                {
                    _logger.Loging(String.Format("FWDL : Locked BufferedPNList: HasNewFwdlJobBeenScheduled: S/N: {0}", devInfo.SerialNumber), LogLevel.INFORMATION);
                }
                try
                {
                    if ((devInfo?.SerialNumber != null) && (devInfo.SerialNumber.EndsWith("=", System.StringComparison.Ordinal)))
                    {
                        // The decoded serial number is written back into devInfo, so the caller's
                        // object keeps the decoded value after the call.
                        devInfo.SerialNumber = System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(devInfo.SerialNumber));
                    }

                    if (_bufferPNWorkList.Find(x => (x.JobSummary.SerialNumber == devInfo.SerialNumber) && (x.JobUuid != devInfo.GdgJobRadioStatusInfo.ServerJobGuid)) != null)
                    {
                        foundMatchingSerialNumber = true;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Loging(ex.Message, LogLevel.ERROR);
                }
            }

            if (devInfo?.SerialNumber != null)
            {
                _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: HasNewFwdlJobBeenScheduled: S/N: {0}", devInfo.SerialNumber), LogLevel.INFORMATION);
            }

            return foundMatchingSerialNumber;
        }

        /// <summary>
        /// True when any buffered item has this job UUID; the other collections are not searched.
        /// </summary>
        public bool FindWorkItemInBufferedPNListByUUID(string jobUuId)
        {
            bool found = false;
            AstroOtapProxyWorkObject workItem = null;

            lock (_criticalSection)
            {
                try
                {
                    workItem = _bufferPNWorkList.Find(x => x.JobUuid == jobUuId);

                    if (workItem != null)
                    {
                        found = true;
                    }
                }
                catch (Exception)
                {
                    if (workItem == null)
                    {
                        _logger.Loging("UUID {jobUuId} was not found in: ", LogLevel.ERROR);

                    }
                }
            }
            return found;
        }

        /// <summary>
        /// True when any buffered item's JobSummary has this serial number. The value is compared
        /// as given, without Base64 decoding.
        /// </summary>
        public bool FindWorkItemInBufferedPNListBySerialNumber(string serialNumber)
        {
            bool found = false;
            AstroOtapProxyWorkObject workItem = null;

            lock (_criticalSection)
            {
                try
                {
                    workItem = _bufferPNWorkList.Find(x => x.JobSummary.SerialNumber == serialNumber);

                    if (workItem != null)
                    {
                        found = true;
                    }
                }
                catch (Exception)
                {
                    if (workItem == null)
                    {
                        _logger.Loging("Serial Number {serialNumber} was not found in WorkItemList", LogLevel.ERROR);

                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Searches the buffered list, then the site container, then _activeWorkDic, and returns
        /// the first match. A search that throws adds its collection's name to the message, and the
        /// next collection is still tried. A match of another type becomes null through the as
        /// cast, which ends that loop, and the search moves on.
        /// </summary>
        private AstroOtapProxyWorkObject findWorkItemByUUIDFromCollections(string jobUuId)
        {
            //Loop through each collection until we find the workItem with the matching UUID
            string exceptionMessage = "UUID " + jobUuId + " was not found in: ";
            AstroOtapProxyWorkObject workItem = null;

            lock (_criticalSection)
            {
                try
                {
                    workItem = _bufferPNWorkList.Find(x => x.JobUuid == jobUuId);
                }
                catch (Exception)
                {
                    exceptionMessage += "AstroProxyOtapCollection : ";
                }
                if (workItem == null)
                {
                    try
                    {
                        foreach (KeyValuePair<string, IWorkObject> item in dispatchingWorkItemContainer)
                        {
                            if (item.Value.JobUuid == jobUuId)
                            {
                                workItem = item.Value as AstroOtapProxyWorkObject;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        exceptionMessage += "DPWorkItemSiteManager : ";
                    }
                }

                if (workItem == null)
                {
                    try
                    {
                        foreach (KeyValuePair<DeviceUniqueKey, IWorkObject> item in _activeWorkDic)
                        {
                            if (item.Value.JobUuid == jobUuId)
                            {
                                workItem = item.Value as AstroOtapProxyWorkObject;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        exceptionMessage += "ActiveWorkDirectory";
                    }
                }
            }

            // The message is logged only when a search threw and a later collection still found
            // the item.
            if (exceptionMessage != "UUID " + jobUuId + " was not found in: " && workItem != null)
            {
                _logger.Loging(exceptionMessage, LogLevel.ERROR);
            }

            return workItem;
        }

        /// <summary>
        /// Removes the buffered item with this UUID and releases its resources through
        /// removeWorkItemFromPresenceList. An unknown UUID does nothing, and errors are logged.
        /// </summary>
        public void RemoveWorkItemFromBufferedList(string uuid)
        {
            AstroOtapProxyWorkObject workItem = null;
            lock (_criticalSection)
            {
                try
                {
                    workItem = _bufferPNWorkList.Find(x => x.JobUuid == uuid);
                    if (workItem != null)
                    {
                        removeWorkItemFromPresenceList(workItem);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Loging(ex.Message, LogLevel.ERROR);
                }
            }
        }

        /// <summary>
        /// Removes the buffered entry that matches workItem's serial number and job UUID, releases
        /// both resources and sets Globals.executeResourceEvent. It throws when no entry matches,
        /// so callers wrap it in try.
        /// </summary>
        private void removeWorkItemFromPresenceList(AstroOtapProxyWorkObject workItem)
        {
            lock (_criticalSection)
            {
                if (workItem?.DevInfo?.SerialNumber != null)
                {
                    _logger.Loging(String.Format("FWDL : Locked BufferedPNList: removeWorkItemFromPresenceList: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                }
                AstroOtapProxyWorkObject obj = _bufferPNWorkList.Find(x => (x.JobSummary.SerialNumber == workItem.JobSummary.SerialNumber) && (x.JobUuid == workItem.JobUuid));
                if (obj != null)
                {
                    int index = _bufferPNWorkList.IndexOf(obj);
                    if (index >= 0 && index < _bufferPNWorkList.Count)
                    {
                        _bufferPNWorkList.RemoveAt(index);
                        _dpWorkResource.ReleaseWorkResource(workItem);
                        _dpWorkResource.ReleaseExecutingResource(workItem);
                        Globals.executeResourceEvent.Set();
                    }
                }
                else
                {
                    throw new Exception("AstroProxyOtapCollection does not contain work item. ");
                }
            }

            if (workItem?.DevInfo?.SerialNumber != null)
            {
                _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: removeWorkItemFromPresenceList: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
            }
        }

        /// <summary>
        /// Removes the item from the site container under its current SiteId. It throws when the
        /// container does not hold the item or when removal fails; callers catch each case.
        /// </summary>
        public void RemoveWorkItemFromSiteList(AstroOtapProxyWorkObject workItem)
        {
            lock (_criticalSection)
            {
                if (workItem != null)
                {
                    if (workItem.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Locked BufferedPNList: RemoveWorkItemFromSiteList: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
                if (dispatchingWorkItemContainer.ContainsValue(workItem))
                {
                    if (!dispatchingWorkItemContainer.RemoveRadioFromSite(workItem.SiteId, workItem))
                    {
                        throw new Exception("Failed to remove from DPWorkItemSiteManager. ");
                    }
                }
                else
                {
                    throw new Exception("DPWorkItemSiteManager does not contain work item.");
                }

                if (workItem != null)
                {
                    if (workItem.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: RemoveWorkItemFromSiteList: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the item's key from _activeWorkDic and throws when the key is missing. A null
        /// item makes workItem.ConnectionType throw NullReferenceException before GetUniqueKey
        /// runs.
        /// </summary>
        private void removeWorkItemFromActiveWorkDirectory(AstroOtapProxyWorkObject workItem)
        {
            lock (_criticalSection)
            {
                if (workItem != null)
                {
                    if (workItem.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Locked BufferedPNList: removeWorkItemFromActiveWorkDirectory: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
                DeviceUniqueKey key = GetUniqueKey(workItem, workItem.ConnectionType);
                if (_activeWorkDic.ContainsKey(key))
                {
                    if (!_activeWorkDic.Remove(key))
                    {
                        throw new Exception("Failed to remove from ActiveWorkDirectory. ");
                    }
                }
                else
                {
                    throw new Exception("ActiveWorkDirectory does not contain work item. ");
                }
            }

            if (workItem != null)
            {
                if (workItem.DevInfo?.SerialNumber != null)
                {
                    _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: removeWorkItemFromActiveWorkDirectory: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                }
            }
        }

        /// <summary>
        /// Removes the radio from the application group on the server, fetching connection info and
        /// a fresh token, waited on through .Result, on each call. Any failure is rethrown as a new
        /// Exception carrying the inner exception text, and a null item also throws.
        /// RemoveWorkItemFromPresenceAndSiteLists catches both.
        /// </summary>
        private void removeWorkItemFromApplicationGroup(AstroOtapProxyWorkObject workItem)
        {
            lock (_criticalSection)
            {
                if (workItem != null)
                {
                    if (workItem.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Locked BufferedPNList: removeWorkItemFromApplicationGroup: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
                if (workItem != null)
                {
                    try
                    {
                        DPDeviceService dpService = _devService as DPDeviceService;
                        SSLAdminTool.PNServer PNs = dpService.GetIMWConnectionInfo(_appConfiguration.PNName);
                        string addRemoveRadioToFromGroupURI = dpService.GetAddRemoveRadioToFromGroupURI(PNs, _appConfiguration.AgencySIPDomain);
                        string accessToken = dpService.GetAccessTokenAsync(PNs).Result;
                        dpService.RemoveRadioFromApplicationGroup(workItem.Presentity, addRemoveRadioToFromGroupURI, accessToken);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Failed to remove from ApplicationGroup" + ex.InnerException);
                    }
                }
                else
                {
                    throw new Exception("Work item is empty.");
                }
            }

            if (workItem != null)
            {
                if (workItem.DevInfo?.SerialNumber != null)
                {
                    _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: removeWorkItemFromApplicationGroup: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                }
            }
        }

        /// <summary>
        /// Sets pendingXcmpTask on the first buffered item with this serial number, compared
        /// without decoding. StopJob reads this flag to decide how to remove a talkgroup-write job.
        /// When nothing matches, nothing happens.
        /// </summary>
        public void SetPendingXcmpFlag(string serialNum, bool value)
        {
            AstroOtapProxyWorkObject workItem = null;

            lock (_criticalSection)
            {
                workItem = workItem = _bufferPNWorkList.Find(x => x.JobSummary.SerialNumber == serialNum);
                if (workItem != null)
                {
                    try
                    {
                        workItem.pendingXcmpTask = value;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the WAITING items in the site container that have the given work state. Unlike
        /// GetWorkItemListToDispatcher, it changes no status and takes no resource.
        /// </summary>
        public List<IWorkObject> ListWaitingWorkItemsOfStatus(WorkStatus status)
        {
            List<IWorkObject> items = new List<IWorkObject>();

            lock (_criticalSection)
            {
                foreach (KeyValuePair<string, IWorkObject> item in dispatchingWorkItemContainer)
                {

                    if ((item.Value != null) && (item.Value.WorkStatus == status) && (item.Value.WorkListItemStatus == WorkListItemStatus.WAITING))
                    {
                        items.Add(item.Value);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// The executing WiFi items, each with the time it was added.
        /// </summary>
        public List<Tuple<IWorkObject, DateTime>> GetActiveItemListToDispatcher()
        {
            lock (_criticalSection)
            {
                // A new list is built under the lock so the caller can iterate it while
                // AddExecutingWiFiWorkItemToActiveJobList appends.
                return new List<Tuple<IWorkObject, DateTime>>(_executingWiFiItems);
            }
        }

        /// <summary>
        /// Appends the item with its start time; the same item can be added more than once.
        /// </summary>
        public void AddExecutingWiFiWorkItemToActiveJobList(IWorkObject item, DateTime timer)
        {
            lock (_criticalSection)
            {
                _executingWiFiItems.Add(Tuple.Create(item, timer));
            }
        }

        /// <summary>
        /// Set by its field initializer, which runs for both constructors, so the list exists even
        /// on the test instance.
        /// </summary>
        private readonly List<Tuple<IWorkObject, DateTime>> _executingWiFiItems = new List<Tuple<IWorkObject, DateTime>>();

        public DeviceUniqueKey GetUniqueKey(IWorkObject workObj, ConnectionMethod keyMethod)
        {
            // WIFI and the over-the-air items build a real key: it uses the JobSummary DeviceID when
            // present, otherwise the linked device's. Any other method returns a default
            // DeviceUniqueKey, so all such items share one key.
            AstroOtapProxyWorkObject workObject = workObj as AstroOtapProxyWorkObject;
            // For WIFI and OTAP, the work object comes from an as cast; another type gives null,
            // and the property reads below then throw NullReferenceException.
            DeviceUniqueKey key = new DeviceUniqueKey();
            if (keyMethod == ConnectionMethod.WIFI || keyMethod == ConnectionMethod.OTAP)
            {
                key.IdType = DeviceIDType.ProxyDeviceID;
                if ((workObject.JobSummary != null) && (workObject.JobSummary.DeviceID != null))
                {
                    key.Id = workObject.JobSummary.DeviceID;
                }
                else
                {
                    key.Id = workObject.LinkedDevice.DeviceID;
                }
            }
            return key;
        }

        /// <summary>
        /// The connection type is ignored: the key is always ProxyDeviceID with the given Id.
        /// </summary>
        public static DeviceUniqueKey GetUniqueKey(ConnectionMethod connType, String Id)
        {
            return new DeviceUniqueKey { IdType = DeviceIDType.ProxyDeviceID, Id = Id };
        }

        /// <summary>
        /// Add a work item to download queue
        /// </summary>
        /// <param name="workItem">the work item to be added</param>
        /// <returns>true, not more than max, and no duplicated key</returns>
        protected bool AddWorkItemForDownload(AstroOtapProxyWorkObject workItem)
        {
            // HasActiveItemForSameDevice looks in the buffered list for the same serial number and
            // job UUID, not in _activeWorkDic, so adding an already buffered item again is
            // refused. A ready item goes straight to the active and dispatch collections. An item
            // that is not yet ready is appended to the buffered list to wait for presence.
            if (HasActiveItemForSameDevice(workItem))
            {
                _logger.Loging("Has same active item from download", LogLevel.INFORMATION);
                return false;
            }

            if (workItem.ReadyToWork)
            {
                CleanItemsFromBuffer(workItem);
                AddNewReadyWorkItem(GetUniqueKey(workItem, workItem.ConnectionType), workItem);
            }
            else
            {
                AddWorkItemToBufferedPNWorkList(workItem);
            }

            return true;
        }

        /// <summary>
        /// Adds a PROGRAM_RADIO item only when its upload retry cache file exists, which StopJob
        /// deletes, and only when no buffered item has the same serial number and job UUID. An
        /// accepted item goes to AddNewReadyWorkItem, which can still decline it when no work
        /// resource is free.
        /// </summary>
        protected bool AddWorkItemFromCache(AstroOtapProxyWorkObject workItem)
        {
            DeviceUniqueKey key = GetUniqueKey(workItem, workItem.ConnectionType);
            // The path is ProxyFolder combined with uploadRetryProxyCacheFiles and <JobUuid>.pcp,
            // the same path RemoveJobInCacheFile deletes.
            if (!File.Exists(Path.Combine(EnvironmentHelper.ProxyFolder, @"uploadRetryProxyCacheFiles", workItem.JobUuid + ".pcp")))
            {
                _logger.Loging(string.Format(CultureInfo.InvariantCulture, "AddWorkItemFromCache ‘{0}’. Cached file has been removed. Won't add the workItem.", workItem.JobUuid), LogLevel.INFORMATION);
                return false;
            }

            // Both duplicate checks below call the same buffered-list test.
            if (HasActiveItemForSameDevice(workItem))
            {
                try
                {
                    // The key is looked up in _activeWorkDic although the check above used the
                    // buffered list. A missing key throws KeyNotFoundException, which the empty
                    // catch swallows, so only this logging is lost.
                    AstroOtapProxyWorkObject activeItem = _activeWorkDic[key] as AstroOtapProxyWorkObject;
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "Has same active item when add item from cache. workItem.JobUuid: {0}, workItem.WorkID.WorkID: {1},  workItem.JobSummary.SerialNumber: {2}", workItem.JobUuid, workItem.WorkID.WorkID, workItem.JobSummary.SerialNumber), LogLevel.INFORMATION);
                    if (activeItem != null)
                        _logger.Loging(string.Format(CultureInfo.InvariantCulture, "The exist Item: ExistWorkItem.JobUuid: {0}, ExistWorkItem.WorkID.WorkID: {1}, .WorkStatus: {2}", activeItem.JobUuid, activeItem.WorkID.WorkID, activeItem.WorkStatus), LogLevel.INFORMATION);
                }
                catch
                {
                }
                return false;
            }

            if (HasBufferItemForSameDevice(workItem))
            {
                return false;
            }

            AddNewReadyWorkItem(key, workItem);
            return true;
        }

        /// <summary>
        /// Takes no lock. When _bufferWorkDic holds the key, the old item leaves both collections
        /// before the new one is appended. Otherwise the item is only appended, so an existing
        /// entry for the same radio stays next to it.
        /// </summary>
        public void ReplaceItemInBuffer(AstroOtapProxyWorkObject item)
        {
            DeviceUniqueKey key = GetUniqueKey(item, item.ConnectionType);
            AstroOtapProxyWorkObject oldItem = null;

            if (_bufferWorkDic.ContainsKey(key))
            {
                oldItem = _bufferWorkDic[key] as AstroOtapProxyWorkObject;
                _bufferPNWorkList.Remove(oldItem);
                _bufferWorkDic.Remove(key);
            }
            _bufferPNWorkList.Add(item);
        }

        /// <summary>
        /// Appends under the lock without a duplicate check.
        /// </summary>
        public void AddWorkItemToBufferedPNWorkList(AstroOtapProxyWorkObject item)
        {
            lock (_criticalSection)
            {
                if (item != null)
                {
                    if (item.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Locked BufferedPNList: AddWorkItemToBufferedPNWorkList: S/N: {0}", item.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
                _bufferPNWorkList.Add(item);
            }

            if (item != null)
            {
                if (item.DevInfo?.SerialNumber != null)
                {
                    _logger.Loging(String.Format("FWDL : Unlock BufferedPNList: AddWorkItemToBufferedPNWorkList: S/N: {0}", item.DevInfo.SerialNumber), LogLevel.INFORMATION);
                }
            }
        }

        /// <summary>
        /// Does anything only when WIFI is a supported connection type. If _bufferWorkDic holds the
        /// key, the entry is removed from it and, for an item that is not ready, its object is also
        /// removed from the buffered list. AddWorkItemForDownload calls this only for ready items,
        /// so there only the dictionary entry is removed.
        /// </summary>
        protected void CleanItemsFromBuffer(AstroOtapProxyWorkObject item)
        {
            if (ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.WIFI))
            {
                // The DEVICEID key is built outside the WIFI/OTAP path of GetUniqueKey, so it is
                // the default key.
                DeviceUniqueKey key = GetUniqueKey(item, ConnectionMethod.DEVICEID);

                if (_bufferWorkDic.ContainsKey(key))
                {
                    if ((!item.ReadyToWork) && (ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.WIFI)))
                    {
                        _bufferPNWorkList.Remove((AstroOtapProxyWorkObject)_bufferWorkDic[key]);
                    }
                    _bufferWorkDic.Remove(key);
                }
            }
        }

        protected bool HasBufferItemForSameDevice(AstroOtapProxyWorkObject item)
        {
            return HasItemForSameDevice(item);
        }

        /// <summary>
        /// Both HasBufferItemForSameDevice and HasActiveItemForSameDevice end here. This checks
        /// only _bufferPNWorkList, for an entry with the same serial number and job UUID;
        /// _activeWorkDic is not consulted.
        /// </summary>
        protected bool HasItemForSameDevice(AstroOtapProxyWorkObject item)
        {
            bool found = false;

            lock (_criticalSection)
            {
                if (_bufferPNWorkList.Find(x => (x.JobSummary.SerialNumber == item.JobSummary.SerialNumber) && (x.JobUuid == item.JobUuid)) != null)
                {
                    found = true;
                }
            }

            return found;
        }

        protected bool HasActiveItemForSameDevice(AstroOtapProxyWorkObject item)
        {
            return HasItemForSameDevice(item);
        }

        /// <summary>
        /// Handles a DOWNLOAD_READY item pushed back to waiting. If _activeWorkDic holds a job
        /// under the item's other key type, the item goes through RemoveWorkItem with its resource
        /// release. Otherwise the buffer is cleaned for it and it returns to waiting.
        /// </summary>
        protected void OnJobQueried(AstroOtapProxyWorkObject item)
        {
            if (HasActiveWorkItemOnOtherKeyTypes(item))
            {
                RemoveWorkItem(item);
            }
            else
            {
                CleanItemsFromBuffer(item);
                PushToWaiting(item);
            }
        }

        /// <summary>
        /// if the item has job information
        /// </summary>
        /// <param name="item">the item you want to judge</param>
        /// <returns>true, if it has job information; otherwise false.</returns>
        private bool HasJobItem(IWorkObject item)
        {
            // Hard cast: an item of another type throws InvalidCastException.
            return ((AstroOtapProxyWorkObject)item).JobSummary != null;
        }

        /// <summary>
        /// if there are any work items on other key types
        /// </summary>
        /// <param name="item">the item you want to remove</param>        
        /// <returns>true, if there are any work items on other key types; otherwise false.</returns>
        protected bool HasActiveWorkItemOnOtherKeyTypes(AstroOtapProxyWorkObject item)
        {
            // A key is checked only when one of the five listed types is supported and the item's
            // own type is none of them. Example: an OTAP item with WIFI supported checks the
            // DEVICEID key, which GetUniqueKey builds as the default key. A WIFI item gets an
            // empty list, so the answer is false.
            bool hasActiveItem = false;
            List<DeviceUniqueKey> keyList = new List<DeviceUniqueKey>();
            if (ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.WIFI)
                || ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.DEVICEID)
                || ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.INSTANT_TRANSMIT_DEVICE)
                || ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.INSTANT_TRANSMIT_SERVER)
                || ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.GINA_APPS))
            {
                if (item.ConnectionType != ConnectionMethod.DEVICEID &&
                    item.ConnectionType != ConnectionMethod.WIFI &&
                    item.ConnectionType != ConnectionMethod.INSTANT_TRANSMIT_DEVICE &&
                    item.ConnectionType != ConnectionMethod.INSTANT_TRANSMIT_SERVER &&
                    item.ConnectionType != ConnectionMethod.GINA_APPS)
                {
                    keyList.Add(GetUniqueKey(item, ConnectionMethod.DEVICEID));
                }
            }

            foreach (DeviceUniqueKey key in keyList)
            {
                if (_activeWorkDic.ContainsKey(key) && HasJobItem(_activeWorkDic[key]))
                {
                    hasActiveItem = true;
                    break;
                }
            }

            return hasActiveItem;
        }

        /// <summary>
        /// Turns EXECUTING into WAITING and FINISHING into FINISHED. The two tests cannot both fire
        /// for one item, since the first leaves it WAITING. Other states are left as they are.
        /// </summary>
        protected void PushToWaiting(AstroOtapProxyWorkObject item)
        {
            if (item.WorkListItemStatus == WorkListItemStatus.EXECUTING)
            {
                item.WorkListItemStatus = WorkListItemStatus.WAITING;
            }

            if (item.WorkListItemStatus == WorkListItemStatus.FINISHING)
            {
                item.WorkListItemStatus = WorkListItemStatus.FINISHED;
            }

            /* item waiting to upload doesn't need to alloc top level workresource */
            /* only release executing resources which have already allocated/taken */
            _dpWorkResource.ReleaseExecutingResource(item);
        }

        /// <summary>
        /// Add a work item which is doing query job to avtive dic queue
        /// </summary>
        /// <param name="workItem">the work item to be added</param>
        /// <returns>true, not more than max, and no duplicated key</returns>
        protected bool AddWorkItemForQuery(AstroOtapProxyWorkObject workItem)
        {
            // Refused when the key is already active. This test keeps the Dictionary.Add in
            // AddNewReadyWorkItem from meeting a duplicate key.
            DeviceUniqueKey key = GetUniqueKey(workItem, workItem.ConnectionType);
            if (_activeWorkDic.ContainsKey(key))
            {
                return false;
            }

            AddNewReadyWorkItem(key, workItem);
            return true;
        }

        protected void AddNewReadyWorkItem(DeviceUniqueKey key, AstroOtapProxyWorkObject item)
        {
            // The item is added to both collections only when a work resource is granted;
            // otherwise nothing is added and no result is returned. Dictionary.Add throws
            // ArgumentException if the key is already present.
            if (_dpWorkResource.GetWorkResource(item))
            {
                _activeWorkDic.Add(key, item);
                dispatchingWorkItemContainer.Add(item.SiteId, item); //add here, instead of in dispatching critical section
            }
        }


        /// <summary>
        /// Marks only the first buffered item with this UUID. CANCEL_JOB, DELETE_JOB and
        /// COMPLETE_JOB set cancelled, failed and completed, and other event types leave the job
        /// status alone. An EXECUTING item becomes FINISHING, which PushToWaiting later turns into
        /// FINISHED. A WAITING item becomes FINISHED at once; the second test does not fire for an
        /// item the first one changed.
        /// </summary>
        protected bool MarkDispatchWorkItemToDeleted(String JobUuId, ClientEventType type)
        {
            bool found = false;
            lock (_criticalSection)
            {
                foreach (AstroOtapProxyWorkObject item in _bufferPNWorkList)
                {
                    if (item != null && !string.IsNullOrEmpty(item.JobUuid) && item.JobUuid == JobUuId)
                    {
                        if (type == ClientEventType.CANCEL_JOB)
                        {
                            item.JobStatus = WorkItemJobStatus.RADIO_JOB_CANCELED;
                        }
                        else if (type == ClientEventType.DELETE_JOB)
                        {
                            item.JobStatus = WorkItemJobStatus.RADIO_JOB_FAILED;
                        }
                        else if (type == ClientEventType.COMPLETE_JOB)
                        {
                            item.JobStatus = WorkItemJobStatus.RADIO_JOB_COMPLETED;
                        }

                        if (item.WorkListItemStatus == WorkListItemStatus.EXECUTING)
                        {
                            item.WorkListItemStatus = WorkListItemStatus.FINISHING;
                        }

                        if (item.WorkListItemStatus == WorkListItemStatus.WAITING)
                        {
                            item.WorkListItemStatus = WorkListItemStatus.FINISHED;
                        }

                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Deletes the job's .pcp file after taking it off the upload list, so AddWorkItemFromCache
        /// refuses the job afterwards. A null or empty UUID does nothing. File.Delete errors
        /// propagate to the caller.
        /// </summary>
        protected void RemoveJobInCacheFile(string jobUUId)
        {
            if (!string.IsNullOrEmpty(jobUUId))
            {
                string fullpath = Path.Combine(EnvironmentHelper.ProxyFolder, @"uploadRetryProxyCacheFiles", jobUUId + ".pcp");

                // Cache file may already be uploading. 
                Pritatro.Common.CommonCore.CacheUploadFileList.RemoveUploadCacheFile(fullpath);

                if (File.Exists(fullpath))
                {
                    File.Delete(fullpath);
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "RemoveJobInCacheFile '{0}'", fullpath), LogLevel.INFORMATION);
                }
                else
                {
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "RemoveJobInCacheFile '{0}'. File not exist.", fullpath), LogLevel.INFORMATION);
                }
            }
        }

        /// <summary>
        /// Reads a presence notification of the form w-presenceListNotification, with eTag and
        /// presenceList.presenceContact[], and appends one RadioPresenceData per contact to
        /// radioPresenceList. Within a contact, devices and networks are walked in order, and later
        /// values overwrite earlier ones, so the last network decides. Example: a first network
        /// Active and a second Terminated leave TERMINATED.
        /// </summary>
        public void ParseReceivedData(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                Dictionary<string, object> rootSeq = new Dictionary<string, object>();
                Dictionary<string, object> subSeq = new Dictionary<string, object>();
                Dictionary<string, object> device = new Dictionary<string, object>();
                Dictionary<string, object> subDevice = new Dictionary<string, object>();
                Dictionary<string, object> siteIdSeq = new Dictionary<string, object>();

                JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                try
                {
                    // Parse Json data
                    rootSeq = jsonSerializer.Deserialize<Dictionary<string, object>>(data);
                    if (rootSeq.ContainsKey("w-presenceListNotification"))
                    {
                        rootSeq = rootSeq["w-presenceListNotification"] as Dictionary<string, object>;
                        if (rootSeq.ContainsKey("eTag"))
                            ETag = rootSeq["eTag"].ToString();
                        if (rootSeq.ContainsKey("presenceList"))
                        {
                            // Json data was formatted in : List-Sequence
                            // e.g. :  ...,list{ item:{contents} , item:{contents} , ...},...
                            rootSeq = rootSeq["presenceList"] as Dictionary<string, object>;
                            if (rootSeq.ContainsKey("presenceContact"))
                            {
                                // The as casts give null when a value has another shape. A foreach
                                // over null then throws, and that ends up in the catch below.
                                foreach (object item in (rootSeq["presenceContact"] as System.Collections.ArrayList))
                                {
                                    // A contact without presence data still adds an entry with
                                    // default fields.
                                    RadioPresenceData radioPresenceData = new RadioPresenceData();
                                    subSeq = item as Dictionary<string, object>;
                                    if (subSeq.ContainsKey("presence"))
                                    {
                                        subSeq = subSeq["presence"] as Dictionary<string, object>;
                                        if (subSeq.ContainsKey("device"))
                                        {
                                            foreach (object deviceSubItem in (subSeq["device"] as System.Collections.ArrayList))
                                            {
                                                device = deviceSubItem as Dictionary<string, object>;
                                                if (device.ContainsKey("deviceId"))
                                                {
                                                    radioPresenceData.DeviceID = device["deviceId"].ToString();
                                                }
                                                if (device.ContainsKey("networkAvailability"))
                                                {
                                                    subDevice = device["networkAvailability"] as Dictionary<string, object>;
                                                    foreach (object networkItem in (subDevice["network"] as System.Collections.ArrayList))
                                                    {
                                                        siteIdSeq = networkItem as Dictionary<string, object>;
                                                        if (siteIdSeq.ContainsKey("connectionStatus"))
                                                        {
                                                            // Only Active and Terminated are recognised. Any
                                                            // other status leaves the value set by an earlier
                                                            // network, or the default.
                                                            if (siteIdSeq["connectionStatus"].ToString() == "Active")
                                                            {
                                                                radioPresenceData.PresenceInfo = Presence.AVAILABLE;
                                                            }
                                                            else if (siteIdSeq["connectionStatus"].ToString() == "Terminated")
                                                            {
                                                                radioPresenceData.PresenceInfo = Presence.TERMINATED;
                                                            }
                                                        }

                                                        if (siteIdSeq.ContainsKey("ipAddress"))
                                                        {
                                                            radioPresenceData.IpAddress = siteIdSeq["ipAddress"].ToString();
                                                            if ((radioPresenceData.PresenceInfo == Presence.AVAILABLE) && (radioPresenceData.IpAddress.Contains("0.0.0.0")) && (webSocketResetCounter <= 5))
                                                            {
                                                                throw new ArgumentException("ZERO IP ERROR. WebSocket: Error parsing presence information.  Device IP is all Zeros. " + System.Environment.NewLine + data);
                                                            }
                                                        }
                                                        else if ((radioPresenceData.PresenceInfo == Presence.AVAILABLE) && (webSocketResetCounter <= 5))
                                                        {
                                                            throw new ArgumentException("ZERO IP ERROR. WebSocket: Error parsing presence information.  Device IP is all Zeros. " + System.Environment.NewLine + data);
                                                        }

                                                        // siteIdSeq is replaced by the nested site object,
                                                        // and the next loop pass assigns it afresh. A site
                                                        // object without siteId throws KeyNotFoundException,
                                                        // which is caught below.
                                                        if (siteIdSeq.ContainsKey("site"))
                                                        {
                                                            siteIdSeq = siteIdSeq["site"] as Dictionary<string, object>;
                                                            radioPresenceData.SiteID = siteIdSeq["siteId"].ToString();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    radioPresenceList.Add(radioPresenceData);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any error ends parsing of this message. Contacts appended before the error
                    // remain in radioPresenceList for UpdateBufferedPnWorkList.
                    _logger.Loging("WebSocket: Error parsing presence information.", LogLevel.WARNING);
                }
            }
            else
            {
                _logger.Loging("WebSocket: Presence data is empty.", LogLevel.WARNING);
            }
        }

        /// <summary>
        /// Builds one log line from subscriptionTerminated.reason: messageId, text, and the
        /// variables joined with ', '. Fields that are absent stay empty, and text and variables
        /// are read only when messageId exists, so any parseable JSON still yields the line. Empty
        /// input or a parse error returns an empty builder.
        /// </summary>
        public StringBuilder ParseReceivedDataError(string data)
        {
            StringBuilder logText = new StringBuilder();
            if (!string.IsNullOrEmpty(data))
            {
                Dictionary<string, object> rootSeq = new Dictionary<string, object>();
                string messageId = "";
                string text = "";
                string variables = "";

                JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                try
                {
                    // Parse Json data
                    rootSeq = jsonSerializer.Deserialize<Dictionary<string, object>>(data);
                    if (rootSeq.ContainsKey("subscriptionTerminated"))
                    {
                        rootSeq = rootSeq["subscriptionTerminated"] as Dictionary<string, object>;
                        if (rootSeq.ContainsKey("reason"))
                        {
                            rootSeq = rootSeq["reason"] as Dictionary<string, object>;
                            if (rootSeq.ContainsKey("messageId"))
                            {
                                messageId = rootSeq["messageId"].ToString();
                                if (rootSeq.ContainsKey("text"))
                                {
                                    text = rootSeq["text"].ToString();
                                }
                                if (rootSeq.ContainsKey("variables"))
                                {
                                    foreach (object item in (rootSeq["variables"] as System.Collections.ArrayList))
                                    {
                                        if (variables.Length > 0)
                                            variables += ", ";
                                        variables += item.ToString();
                                    }
                                }
                            }
                        }
                    }
                    logText.Append(string.Format("Websocket error - {0} : {1}, {2} : {3}, {4} : {5}.", "MessageId", messageId, "Text", text, "Variables", variables));
                }
                catch (Exception)
                {
                    _logger.Loging("WebSocket: Error parsing presence information.", LogLevel.WARNING);
                }
            }
            else
            {
                _logger.Loging("WebSocket: Presence data is empty.", LogLevel.WARNING);
            }
            return logText;
        }

        /// <summary>
        /// Puts the item into the site container under its current SiteId. When the container takes
        /// it as new, its key is added to _activeWorkDic unless already there.
        /// </summary>
        public void MoveRadioToNewSiteInSiteList(AstroOtapProxyWorkObject workObject)
        {
            lock (_criticalSection)
            {
                if (workObject != null)
                {
                    if (workObject.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Locked BufferedPNList: MoveRadioToNewSiteInSiteList: S/N: {0}", workObject.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
                if (dispatchingWorkItemContainer.Add(workObject.SiteId, workObject)) {
                    DeviceUniqueKey key = GetUniqueKey(workObject, workObject.ConnectionType);
                    if (!_activeWorkDic.ContainsKey(key))
                    {
                        _activeWorkDic.Add(key, workObject);
                    }
                }
            }

            if (workObject != null)
            {
                if (workObject.DevInfo?.SerialNumber != null)
                {
                    _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: MoveRadioToNewSiteInSiteList: S/N: {0}", workObject.DevInfo.SerialNumber), LogLevel.INFORMATION);
                }
            }
        }

        /// <summary>
        /// Work List Type
        /// </summary>
        public enum WorkListType
        {
            /// <summary>
            /// buffer list type
            /// </summary>
            BufferList,

            /// <summary>
            /// active list type
            /// </summary>
            ActiveList,
        }

        /// <summary>
        /// CTOR to support testing.
        /// </summary>
        public DPWorkItemManager()
        {
            // Only the lock object is set. Services, the work resource and all collections except
            // _executingWiFiItems stay null, and members that touch them throw
            // NullReferenceException.
            this._criticalSection = new Object();	//the critical section object.
        }

        /// <summary>
        /// Empties only the buffered list; _activeWorkDic, the site container and any held
        /// resources are left as they are.
        /// </summary>
        public void ClearBufferedPresenceList()
        {
            lock (_criticalSection)
            {
                _bufferPNWorkList.Clear();
            }
        }

        /// <summary>
        /// Removes the buffered entry with the same serial number and job UUID without releasing
        /// resources, unlike removeWorkItemFromPresenceList. A missing entry is ignored, and an
        /// exception is logged.
        /// </summary>
        public void RemoveItemFromBufferedPresenceList(IWorkObject workobj)
        {
            AstroOtapProxyWorkObject workItem = workobj as AstroOtapProxyWorkObject;
            if (workItem != null)
            {
                lock (_criticalSection)
                {
                    if (workItem?.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Locked BufferedPNList: RemoveItemFromBufferedPresenceList: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                    try
                    {
                        int index = _bufferPNWorkList.IndexOf(_bufferPNWorkList.Find(x => (x.JobSummary.SerialNumber == workItem.JobSummary.SerialNumber) && (x.JobUuid == workItem.JobUuid)));
                        if (index >= 0 && index < _bufferPNWorkList.Count)
                        {
                            _bufferPNWorkList.RemoveAt(index);
                        }
                    }
                    catch
                    {
                        _logger.Loging(string.Format(CultureInfo.InvariantCulture, "Failed to remove {0}", workItem.JobSummary.SerialNumber.ToString(), LogLevel.INFORMATION), LogLevel.INFORMATION);
                    }
                }

                if (workItem?.DevInfo?.SerialNumber != null)
                {
                    _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: RemoveItemFromBufferedPresenceList: S/N: {0}", workItem.DevInfo.SerialNumber), LogLevel.INFORMATION);
                }
            }
        }

        /// <summary>
        /// Update the PBA
        /// </summary>
        /// <param name="workObj"></param>
        public void UpdateWorkObjPbaForDevice(AstroOtapProxyWorkObject workObj)
        {
            // The match is found by serial number, which takes and releases the lock, and the copy
            // then runs under a second lock. AdditionInfoList is shared by reference, and
            // IsCodeplugUpdated is copied into the matched item's existing status info.
            AstroOtapProxyWorkObject matchingWorkObj = GetMatchingRadioFromBufferedPNList(workObj.DevInfo);

            if (matchingWorkObj != null)
            {
                lock (_criticalSection)
                {
                    if (matchingWorkObj != null)
                    {
                        if (matchingWorkObj.DevInfo?.SerialNumber != null)
                        {
                            _logger.Loging(String.Format("FWDL : Locked BufferedPNList: UpdateWorkObjPbaForDevice: S/N: {0}", matchingWorkObj.DevInfo.SerialNumber), LogLevel.INFORMATION);
                        }
                    }
                    matchingWorkObj.AdditionInfoList = workObj.AdditionInfoList;
                    matchingWorkObj.Pba = workObj.Pba;
                    matchingWorkObj.DevInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated = workObj.DevInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated;
                }

                if (matchingWorkObj != null)
                {
                    if (matchingWorkObj.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: UpdateWorkObjDevInfoGdgJobRadioStatusInfo.  S/N: {0} ", matchingWorkObj.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
            }
        }

        /// <summary>
        /// Update the GdgJobRadioStatusInfo for a matching radio
        /// </summary>
        /// <param name="devInfo"></param>
        public void UpdateWorkObjDevInfoGdgJobRadioStatusInfo(DeviceInfo devInfo)
        {
            // Replaces the matched item's status info with devInfo's object, after first copying
            // the matched item's ServerJobTimeStamp into it, so the timestamp from the last job
            // update survives. Afterwards both refer to the same instance.
            AstroOtapProxyWorkObject matchingWorkObj = GetMatchingRadioFromBufferedPNList(devInfo);

            if (matchingWorkObj != null)
            {
                lock (_criticalSection)
                {
                    if (matchingWorkObj != null)
                    {
                        if (matchingWorkObj.DevInfo?.SerialNumber != null)
                        {
                            _logger.Loging(String.Format("FWDL : Locked BufferedPNList: UpdateWorkObjDevInfoGdgJobRadioStatusInfo.  S/N: {0}", matchingWorkObj.DevInfo.SerialNumber), LogLevel.INFORMATION);
                        }
                    }
                    try
                    {
                        _logger.Loging(String.Format("FWDL : UpdateMatchingRadioObj setting GdgJobRadioStatus objects"), LogLevel.INFORMATION);
                        if (matchingWorkObj.DevInfo.GdgJobRadioStatusInfo.ServerJobTimeStamp != null
                            && devInfo.GdgJobRadioStatusInfo.ServerJobTimeStamp != null)
                        {
                            // ServerJobTimeStamp is read as a byte array whose first eight bytes
                            // hold a DateTime binary value. BitConverter.ToInt64 throws for fewer
                            // than eight bytes, and the catch only logs. The two values are
                            // formatted to the millisecond and compared for logging only; a
                            // mismatch changes nothing.
                            DateTime dt = DateTime.FromBinary(BitConverter.ToInt64(matchingWorkObj.DevInfo.GdgJobRadioStatusInfo.ServerJobTimeStamp, 0));
                            string timestamp1 = String.Format(CultureInfo.InvariantCulture, "{0}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2} {6:D3}",
                                dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);

                            DateTime dt2 = DateTime.FromBinary(BitConverter.ToInt64(devInfo.GdgJobRadioStatusInfo.ServerJobTimeStamp, 0));
                            string timestamp2 = String.Format(CultureInfo.InvariantCulture, "{0}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2} {6:D3}",
                                dt2.Year, dt2.Month, dt2.Day, dt2.Hour, dt2.Minute, dt2.Second, dt2.Millisecond);

                            _logger.Loging(String.Format("FWDL : MatchingJobTimestamp 1: {0}", timestamp1), LogLevel.INFORMATION);
                            _logger.Loging(String.Format("FWDL : MatchingJobTimestamp 2: {0}", timestamp2), LogLevel.INFORMATION);

                            if (timestamp1 != timestamp2)
                            {
                                _logger.Loging(String.Format("FWDL Timestamps do not match {0} {1}", timestamp1, timestamp2), LogLevel.INFORMATION);
                            }
                        }
                    }
                    catch (Exception ex1)
                    {
                        _logger.Loging(String.Format("FWDL Debug Timestamp stuff error: {0} {1}", ex1, ex1.Source), LogLevel.ERROR);
                    }
                    // The stored timestamp wins over the one devInfo brought in, whether or not
                    // they matched.
                    devInfo.GdgJobRadioStatusInfo.ServerJobTimeStamp = matchingWorkObj.DevInfo.GdgJobRadioStatusInfo.ServerJobTimeStamp;
                    matchingWorkObj.DevInfo.GdgJobRadioStatusInfo = devInfo.GdgJobRadioStatusInfo;
                }

                if (matchingWorkObj != null)
                {
                    if (matchingWorkObj.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: UpdateWorkObjDevInfoGdgJobRadioStatusInfo.  S/N: {0} ", matchingWorkObj.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
            }
        }

        /// <summary>
        /// Sets IsXcmpTalkGroupCompleted and readyToExecuteCpg to the same value on the matched
        /// item. With true, SetNextRadioForDispatcher drops both the UPLOAD_READY hold and the
        /// talkgroup hold for a talkgroup-write item. With false, the item is held at the talkgroup
        /// test.
        /// </summary>
        public void UpdateWorkObjXcmpTalkgroupForDevice(DeviceInfo devInfo, bool isDeviceXcmpTalkgrouped)
        {
            AstroOtapProxyWorkObject matchingWorkObj = GetMatchingRadioFromBufferedPNList(devInfo);

            if (matchingWorkObj != null)
            {
                lock (_criticalSection)
                {
                    if (matchingWorkObj != null)
                    {
                        if (matchingWorkObj.DevInfo?.SerialNumber != null)
                        {
                            _logger.Loging(String.Format("FWDL : Locked BufferedPNList: UpdateWorkObjXcmpTalkgroupForDevice: S/N: {0} ", devInfo.SerialNumber), LogLevel.INFORMATION);
                        }
                    }
                    if (matchingWorkObj?.DevInfo?.GdgJobRadioStatusInfo != null)
                    {
                        matchingWorkObj.DevInfo.GdgJobRadioStatusInfo.IsXcmpTalkGroupCompleted = isDeviceXcmpTalkgrouped;
                        matchingWorkObj.readyToExecuteCpg = isDeviceXcmpTalkgrouped;
                    }
                }

                if (matchingWorkObj != null)
                {
                    if (matchingWorkObj.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: UpdateWorkObjXcmpTalkgroupForDevice: S/N: {0} ", devInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
            }
        }

        /// <summary>
        /// Parses the SESSIONID entry of AdditionInfoList with the invariant culture into
        /// JobSummary.SessionID. int.Parse throws for a missing or non-numeric value, and the
        /// exception leaves the method.
        /// </summary>
        public void UpdateSessionIDForDevice(AstroOtapProxyWorkObject workObj)
        {
            if (workObj != null)
            {
                lock (_criticalSection)
                {
                    if (workObj != null)
                    {
                        if (workObj.DevInfo?.SerialNumber != null)
                        {
                            _logger.Loging(String.Format("FWDL : Locked BufferedPNList: UpdateSessionIDForDevice: S/N: {0} ", workObj.DevInfo.SerialNumber), LogLevel.INFORMATION);
                        }
                    }
                    workObj.JobSummary.SessionID = int.Parse(workObj.AdditionInfoList[AddtionsInfoConstKey.SESSIONID], CultureInfo.InvariantCulture);
                }

                if (workObj != null)
                {
                    if (workObj.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : Unlocked BufferedPNList: UpdateSessionIDForDevice: S/N: {0} ", workObj.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
            }
        }

        /// <summary>
        /// Update the FWDL Job status with DeviceInfo
        /// </summary>
        /// <param name="workObj"></param>
        /// <param name="updateJobReq"></param>
        public void UpdateFWDLWithRadioProgress(AstroOtapProxyWorkObject workObj, UpdateDPJobData updateJobReq)
        {
            // Update job progress with new work object and update job data
            JobStatusUpdateResult jobUpdate = new JobStatusUpdateResult();

            // The job update is sent while _criticalSection is held, so other members wait for it.
            // The returned timestamp is stored in both the status info and the item, and
            // CreateJobRequestForFwdl reads it from the status info for the next request.
            // _dpJobService must be a DPJobService, or the cast throws InvalidCastException.
            if (workObj != null)
            {
                lock (_criticalSection)
                {
                    if (workObj != null)
                    {
                        if (workObj.DevInfo?.SerialNumber != null)
                        {
                            _logger.Loging(String.Format("FWDL : About to lock BufferedPNList: UpdateFWDLWithRadioProgress: S/N: {0} ", workObj.DevInfo.SerialNumber), LogLevel.INFORMATION);
                        }
                    }
                    jobUpdate = ((DPJobService)_dpJobService).UpdateFWDLWithRadioProgressAsync(workObj, updateJobReq);
                    workObj.DevInfo.GdgJobRadioStatusInfo.ServerJobTimeStamp = jobUpdate.Timestamp;
                    workObj.TimeStamp = jobUpdate.Timestamp;
                }

                if (workObj != null)
                {
                    if (workObj.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(String.Format("FWDL : About to lock BufferedPNList: UpdateFWDLWithRadioProgress: S/N: {0} ", workObj.DevInfo.SerialNumber), LogLevel.INFORMATION);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a WIFI job update from the item's status info, taking job UUID and timestamp from
        /// ServerJobGuid and ServerJobTimeStamp. An empty software version is sent as an empty
        /// string. Session ID and the identical-write flag are added only when the codeplug is
        /// updated and the job is not a restart.
        /// </summary>
        public UpdateDPJobData CreateJobRequestForFwdl(AstroOtapProxyWorkObject workItem)
        {
            UpdateDPJobData updateDPJobData = new UpdateDPJobData(ConnectionMethod.WIFI)
            {
                JobUuid = workItem.DevInfo.GdgJobRadioStatusInfo.ServerJobGuid,
                TimeStamp = workItem.DevInfo.GdgJobRadioStatusInfo.ServerJobTimeStamp
            };

            updateDPJobData.UpdateRequest.IsOTAPJob = true;
            updateDPJobData.UpdateRequest.IsFWDLJob = true;
            updateDPJobData.UpdateRequest.ConnectionMethod = workItem.ConnectionType;
            updateDPJobData.UpdateRequest.FirmwareVer = workItem.JobSummary.FirmwareVer;
            updateDPJobData.UpdateRequest.PrevFirmwareVer = string.IsNullOrEmpty(workItem.DevInfo.SoftwareVersion) ? "" : workItem.DevInfo.SoftwareVersion;
            updateDPJobData.UpdateRequest.FwdlFirmwareFlavorType = workItem.DevInfo.GdgJobRadioStatusInfo.FirmwareFlavorType;
            updateDPJobData.UpdateRequest.FwdLanguagePack = workItem.DevInfo.GdgJobRadioStatusInfo.FwdLanguagePack;
            updateDPJobData.UpdateRequest.FwdLanguagePackVersion = workItem.DevInfo.GdgJobRadioStatusInfo.FwdLanguagePackVersion;
            updateDPJobData.UpdateRequest.GdgJobRadioProgress = workItem.DevInfo.GdgJobRadioStatusInfo.GdgJobRadioProgress;
            updateDPJobData.UpdateRequest.FwdlGroupDataJobId = workItem.DevInfo.GdgJobRadioStatusInfo.FwdlGroupDataJobId;
            updateDPJobData.UpdateRequest.DataGroupRadioAssignmentID = workItem.DevInfo.GdgJobRadioStatusInfo.DataGroupRadioAssignmentID;

            if (workItem != null)
            {
                // The group data job ID is logged only when the assignment ID is also set.
                if ((workItem.DevInfo?.SerialNumber != null) && (workItem?.DevInfo?.GdgJobRadioStatusInfo?.DataGroupRadioAssignmentID != null))
                {
                    _logger.Loging(String.Format("FWDL : CreateJobRequestForFwdl: S/N: {0} :  DataGroupRadioAssignmentID: {1}", workItem.DevInfo.SerialNumber, workItem.DevInfo.GdgJobRadioStatusInfo.DataGroupRadioAssignmentID), LogLevel.INFORMATION);
                    if ((workItem.DevInfo?.SerialNumber != null) && (workItem?.DevInfo?.GdgJobRadioStatusInfo?.FwdlGroupDataJobId != null))
                    {
                        _logger.Loging(String.Format("FWDL : CreateJobRequestForFwdl: S/N: {0} :  FwdlGroupDataJobId: {1}", workItem.DevInfo.SerialNumber, workItem.DevInfo.GdgJobRadioStatusInfo.FwdlGroupDataJobId), LogLevel.INFORMATION);
                    }
                }
            }

            updateDPJobData.UpdateRequest.IsFWDLCodeplugWriteComplete = workItem.DevInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated;
            updateDPJobData.UpdateRequest.IsFWDLTalkgroupXcmpComplete = workItem.DevInfo.GdgJobRadioStatusInfo.IsXcmpTalkGroupCompleted;

            // set session id and istdenticalwrite if codeplug updated
            if (workItem.DevInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated && !workItem.DevInfo.GdgJobRadioStatusInfo.IsFwdlRestartJob)
            {
                // SessionID is parsed from AdditionInfoList only when that list has entries; a
                // null SessionID is sent as 0.
                if (workItem.AdditionInfoList.Count > 0)
                {
                    this.UpdateSessionIDForDevice(workItem);
                }
                updateDPJobData.UpdateRequest.SessionID = (workItem.JobSummary.SessionID == null) ? 0 : (int)workItem.JobSummary.SessionID;

                if (workItem.Task != null)
                {
                    updateDPJobData.IsIdenticalWrite = workItem.Task.IsIdentical;
                }
            }
            return updateDPJobData;
        }

        /// <summary>
        /// These wrappers pass straight through to DPDeviceService, and callers read
        /// _dpDeviceService.Request afterwards for the response.
        /// </summary>
        private bool AddRadioToApplicationGroup(string radio, string uri, string accessToken)
        {
            return _dpDeviceService.AddRadioToApplicationGroup(radio, uri, accessToken);
        }

        private bool CreateIMWApplicationGroup(string uri, string agencySIPDomain, List<MemberId> devices, string accessToken)
        {
            return _dpDeviceService.CreateIMWApplicationGroup(uri, agencySIPDomain, devices, accessToken);
        }

        private bool DeleteIMWApplicationGroup(string uri, string accessToken)
        {
            return _dpDeviceService.DeleteIMWApplicationGroup(uri, accessToken);
        }

        /// <summary>
        /// Sets up the application group for the given radios. Missing connection info or an empty
        /// token fails the jobs of all listed devices. Nothing further happens when the buffered
        /// list is empty. The first time, any existing group is deleted with errors ignored and a
        /// new one is created with all devices; later calls only add the devices. Finally the
        /// websocket is opened if it is not open.
        /// </summary>
        public void DefineMGMGroup(List<JobSummary> jobSummaryList, List<MemberId> devices)
        {
            if (jobSummaryList != null && jobSummaryList.Count > 0 && devices != null && devices.Count > 0)
            {
                try
                {
                    SSLAdminTool.PNServer PNs = _dpDeviceService.GetIMWConnectionInfo(_appConfiguration.PNName);
                    if (PNs == null)
                    {
                        AppGroupNotCreatedFailOtapJobsInDP(devices, CommonErrorCode.ErrorCreateIMWApplicationGroup);
                        return;
                    }

                    string accessToken = _dpDeviceService.GetAccessTokenAsync(PNs).Result;
                    if (string.IsNullOrEmpty(accessToken))
                    {
                        AppGroupNotCreatedFailOtapJobsInDP(devices, CommonErrorCode.ErrorCreateIMWApplicationGroup);
                        return;
                    }

                    if (GetBufferedPNListCount() > 0)
                    {

                        if (applicationGroupName == "")
                        {
                            bool isRequestSucceeded;
                            string deleteIMWAppGroupURI;
                            // Deletion failures, thrown or reported, are ignored, and creation
                            // goes ahead either way.
                            try
                            {
                                deleteIMWAppGroupURI = _dpDeviceService.GetDeleteAppGroupURI(PNs, _appConfiguration.AgencySIPDomain);
                                isRequestSucceeded = DeleteIMWApplicationGroup(deleteIMWAppGroupURI, accessToken);
                                if (!isRequestSucceeded)
                                {
                                    HttpStatusCode responseCode = _dpDeviceService.Request.ResponseMessage.StatusCode;
                                }
                            }
                            catch
                            {
                            }

                            string createIMWAppGroupURI = _dpDeviceService.GetCreateAppGroupURI(PNs, _appConfiguration.AgencySIPDomain);
                            isRequestSucceeded = CreateIMWApplicationGroup(createIMWAppGroupURI, _appConfiguration.AgencySIPDomain, devices, accessToken);
                            // Success with some radios left out fails only those radios.
                            // Otherwise, unless the status is Unauthorized: Forbidden, NotFound or
                            // BadRequest fail all listed devices and return; Conflict adds the
                            // radios one by one; any other failed request fails all. A successful
                            // create with no radios left out passes through none of these
                            // branches.
                            if (isRequestSucceeded && _dpDeviceService.Request.RadiosNotAddedToGroup.Count > 0)
                            {
                                FailOtapJobsInDP(_dpDeviceService.Request.RadiosNotAddedToGroup);
                            }
                            else if (_dpDeviceService.Request.ResponseMessage.StatusCode != HttpStatusCode.Unauthorized)
                            {
                                if ((_dpDeviceService.Request.ResponseMessage.StatusCode == HttpStatusCode.Forbidden) ||
                                    (_dpDeviceService.Request.ResponseMessage.StatusCode == HttpStatusCode.NotFound) ||
                                    (_dpDeviceService.Request.ResponseMessage.StatusCode == HttpStatusCode.BadRequest))
                                {
                                    AppGroupNotCreatedFailOtapJobsInDP(devices, CommonErrorCode.ErrorCreateIMWApplicationGroup);
                                    return;
                                }
                                else if (_dpDeviceService.Request.ResponseMessage.StatusCode == HttpStatusCode.Conflict)
                                {
                                    string addRemoveRadioToFromGroupURI = _dpDeviceService.GetAddRemoveRadioToFromGroupURI(PNs, _appConfiguration.AgencySIPDomain);
                                    AddRadiosToApplicationGroup(devices, addRemoveRadioToFromGroupURI, accessToken);
                                }
                                else if (!isRequestSucceeded)
                                {
                                    AppGroupNotCreatedFailOtapJobsInDP(devices, CommonErrorCode.ErrorCreateIMWApplicationGroup);
                                    return;
                                }
                            }

                            // The name is recorded on every path that reaches here, an
                            // Unauthorized response included, so later calls take the add-only
                            // path.
                            applicationGroupName = _dpDeviceService.GetApplicationGroupName(_appConfiguration.AgencySIPDomain);
                        }
                        else
                        {
                            string addRemoveRadioToFromGroupURI = _dpDeviceService.GetAddRemoveRadioToFromGroupURI(PNs, _appConfiguration.AgencySIPDomain);
                            AddRadiosToApplicationGroup(devices, addRemoveRadioToFromGroupURI, accessToken);
                        }

                        // The websocket is opened only when there are buffered items, and the
                        // opening runs as a background task.
                        if (_dpDeviceService.websocketConnection == null
                            || _dpDeviceService.websocketConnection.websocketState != WebSocketState.Open)
                        {
                            CreateWebSocket();
                        }
                    }
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex.InnerException.InnerException is TaskCanceledException)
                {
                    // Reached for HTTP errors and timeouts. If InnerException or its own
                    // InnerException is null, evaluating the filter throws; an exception inside a
                    // filter counts as false, so the general catch below handles that case.
                    AppGroupNotCreatedFailOtapJobsInDP(devices, CommonErrorCode.ErrorIMWRequestTimeout);
                }
                catch (Exception)
                {
                    AppGroupNotCreatedFailOtapJobsInDP(devices, CommonErrorCode.ErrorCreateIMWApplicationGroup);
                }
            }
        }

        /// <summary>
        /// Fails every buffered item whose Presentity is among the devices. A GUI entry is created
        /// if missing and set to COMPLETED_WITH_ERROR with the error code, the item leaves the
        /// buffered list without a resource release, and its job is unlocked on the server. The
        /// loop runs over a copy, so removing items does not disturb it, and an empty buffer gives
        /// null and nothing happens.
        /// </summary>
        private void AppGroupNotCreatedFailOtapJobsInDP(List<MemberId> devices, CommonErrorCode IMWErrorCode)
        {
            AstroOtapProxyWorkObject workItem;

            string message;
            List<IWorkObject> workItemList = GetBufferedPNWorkList();
            if (workItemList != null)
            {
                foreach (IWorkObject item in workItemList)
                {
                    workItem = item as AstroOtapProxyWorkObject;
                    if (devices.Exists(x => x.memberId == workItem.Presentity))
                    {
                        List<GuiStatusInfo> guiItemList = _guiManager.GetGUIItem(Guid.Parse(workItem.WorkID.WorkID));
                        if ((guiItemList == null) || (guiItemList.Count <= 0))
                        {
                            _guiManager.AddNewGUIItem(workItem, GuiStatusInfo.GuiState.QUEUED);
                        }
                        // The error code is passed as its integer value.
                        _guiManager.UpdateGUIItemsStatus(Guid.Parse(workItem.WorkID.WorkID), GuiStatusInfo.GuiState.COMPLETED_WITH_ERROR, workItem.ConnectionType, Convert.ToInt32(IMWErrorCode, CultureInfo.InvariantCulture));

                        RemoveItemFromBufferedPresenceList(workItem);
                        _dpServerAccessor.UnlockJob(new ExecutorJobBase { JobUuid = workItem.JobSummary.JobUuid, TimeStamp = workItem.JobSummary.TimeStamp });

                        message = String.Format(CultureInfo.InvariantCulture, "Failing Job for device : {0}  {1}.  {2}", workItem.JobSummary.SerialNumber, workItem.Presentity, Resources.ResourceManager.GetString(IMWErrorCode.ToString()));
                        _logger.Loging(String.Format(CultureInfo.InvariantCulture, message, LogLevel.ERROR), LogLevel.INFORMATION);
                    }
                }
            }
        }

        /// <summary>
        /// Adds each device separately. Conflict counts as success. Unauthorized gets a new token,
        /// if a token URI exists, and one retry, and the new token is then used for the remaining
        /// devices. Every other failure, and any exception, records the device, and the recorded
        /// devices have their jobs failed at the end. Example: responses of Conflict, Unauthorized
        /// followed by a successful retry, and Forbidden leave only the third device failed.
        /// </summary>
        private void AddRadiosToApplicationGroup(List<MemberId> devices, string uri, string accessToken)
        {
            Dictionary<string, string> failedRadios = new Dictionary<string, string>();

            foreach (MemberId device in devices)
            {
                try
                {
                    bool requestSucceeded = AddRadioToApplicationGroup(device.memberId, uri, accessToken);
                    if (!requestSucceeded && _dpDeviceService.Request.ResponseMessage.StatusCode != HttpStatusCode.Conflict
                        && _dpDeviceService.Request.ResponseMessage.StatusCode != HttpStatusCode.Unauthorized)
                    {
                        failedRadios.Add(device.memberId, _dpDeviceService.Request.ErrorMessage);
                    }
                    else if (_dpDeviceService.Request.ResponseMessage.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        SSLAdminTool.PNServer PNs = _dpDeviceService.GetIMWConnectionInfo(_appConfiguration.PNName);
                        string tokenURI = _dpDeviceService.GetTokenURI(PNs);
                        if (tokenURI == "")
                        {
                            failedRadios.Add(device.memberId, _dpDeviceService.Request.ErrorMessage);
                        }
                        else
                        {
                            accessToken = _dpDeviceService.GetAccessTokenAsync(PNs).Result;
                            if (!AddRadioToApplicationGroup(device.memberId, uri, accessToken))
                            {
                                failedRadios.Add(device.memberId, _dpDeviceService.Request.ErrorMessage);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    failedRadios.Add(device.memberId, _dpDeviceService.Request.ErrorMessage);
                }
            }

            if (failedRadios.Count > 0)
            {
                FailOtapJobsInDP(failedRadios);
            }
        }

        /// <summary>
        /// Same steps as AppGroupNotCreatedFailOtapJobsInDP, but matched by Presentity against the
        /// keys of the failure map and always with the add-to-group error code.
        /// </summary>
        private void FailOtapJobsInDP(Dictionary<string, string> failedRadios)
        {
            if (failedRadios != null && failedRadios.Count > 0)
            {
                AstroOtapProxyWorkObject workItem;

                string message;
                List<IWorkObject> workItemList = GetBufferedPNWorkList();
                if (workItemList != null)
                {
                    foreach (IWorkObject item in workItemList)
                    {
                        workItem = item as AstroOtapProxyWorkObject;
                        if (failedRadios.ContainsKey(workItem.Presentity))
                        {
                            List<GuiStatusInfo> guiItemList = _guiManager.GetGUIItem(Guid.Parse(workItem.WorkID.WorkID));
                            if ((guiItemList == null) || (guiItemList.Count <= 0))
                            {
                                _guiManager.AddNewGUIItem(workItem, GuiStatusInfo.GuiState.QUEUED);
                            }
                            _guiManager.UpdateGUIItemsStatus(Guid.Parse(workItem.WorkID.WorkID), GuiStatusInfo.GuiState.COMPLETED_WITH_ERROR, workItem.ConnectionType, Convert.ToInt32(CommonErrorCode.ErrorAddRadioToIMWApplicationGroup, CultureInfo.InvariantCulture));

                            RemoveItemFromBufferedPresenceList(workItem);
                            _dpServerAccessor.UnlockJob(new ExecutorJobBase { JobUuid = workItem.JobSummary.JobUuid, TimeStamp = workItem.JobSummary.TimeStamp });

                            message = String.Format(CultureInfo.InvariantCulture, "Failing Job for device : {0}  {1}, detail error: {2}.", workItem.JobSummary.SerialNumber, workItem.Presentity, Resources.ResourceManager.GetString(CommonErrorCode.ErrorAddRadioToIMWApplicationGroup.ToString()));

                            _logger.Loging(String.Format(CultureInfo.InvariantCulture, message, LogLevel.ERROR), LogLevel.INFORMATION);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts TaskCreateWebSocket on a task and does not wait for it. Task.Factory.StartNew
        /// with an async lambda returns a task wrapping the inner task, so errors during opening
        /// are not seen here; the catch covers only a failure to start.
        /// </summary>
        private void CreateWebSocket()
        {
            try
            {
                _ = Task.Factory.StartNew(() => TaskCreateWebSocket());
            }
            catch (Exception)
            {
                _logger.Loging("Error starting websocket.", LogLevel.WARNING);
            }
        }

        /// <summary>
        /// Begins Websocket.
        /// </summary>
        public async Task<bool> TaskCreateWebSocket()
        {
            // Does nothing unless connection info exists and the socket is absent or not Open. An
            // empty token with buffered items waits a minute and schedules another attempt, so
            // attempts repeat until a token comes or the buffer is empty.
            SSLAdminTool.PNServer PNs = _dpDeviceService.GetIMWConnectionInfo(_appConfiguration.PNName);
            bool webSocketOpen = false;
            string accessToken = null;
            if (PNs != null)
            {
                if (((_dpDeviceService.websocketConnection == null) || (_dpDeviceService.websocketConnection.websocketState != WebSocketState.Open)))
                {
                    try
                    {
                        // .Result blocks this task until the token request ends; a failure leaves
                        // the token null.
                        accessToken = _dpDeviceService.GetAccessTokenAsync(PNs).Result;
                    }
                    catch (Exception)
                    {
                        _logger.Loging("Could not open Websocket connection. Error getting token.", LogLevel.WARNING);
                    }
                    if (!string.IsNullOrEmpty(accessToken))
                    {
                        string createWebSocketURI = _dpDeviceService.GetCreateWebSocketURI(PNs, _appConfiguration.AgencySIPDomain);
                        // Handlers are detached from the old connection before InitializeWebSocket
                        // replaces it, so its events no longer reach this manager, and are then
                        // attached to the new one. The ETag from the last notification goes into
                        // the open request.
                        if ((_dpDeviceService.websocketConnection != null) && (_dpDeviceService.websocketConnection.websocketState != WebSocketState.Open))
                        {
                            _dpDeviceService.websocketConnection.PresenceDataReceived -= OnPresenceDataReceived;
                            _dpDeviceService.websocketConnection.WebSocketConnectionClosed -= OnWebSocketClosedReceived;
                        }
                        if ((_dpDeviceService.websocketConnection == null) || (_dpDeviceService.websocketConnection.websocketState != WebSocketState.Open))
                        {
                            _dpDeviceService.InitializeWebSocket();
                            if (_dpDeviceService.websocketConnection != null)
                            {
                                _dpDeviceService.websocketConnection.PresenceDataReceived += OnPresenceDataReceived;
                                _dpDeviceService.websocketConnection.WebSocketConnectionClosed += OnWebSocketClosedReceived;
                            }
                            try
                            {
                                webSocketOpen = await _dpDeviceService.CreateWebSocketAsync(createWebSocketURI, accessToken, ETag, true);
                            }
                            catch (Exception)
                            {
                                _logger.Loging("Could not open Websocket connection.", LogLevel.WARNING);
                            }
                        }
                    }
                    else if (BufferPNWorkList.Count > 0)
                    {
                        _logger.Loging("Cannot open Websocket connection. Will try again in one minute.", LogLevel.WARNING);
                        // 60000 ms is one minute; the sleep blocks the thread running this task.
                        System.Threading.Thread.Sleep(60000);
                        CreateWebSocket();
                    }
                }
            }
            return webSocketOpen;
        }

        private void CloseWebSocket()
        {
            // Closing is scheduled only for an Open connection and is not awaited.
            if ((_dpDeviceService?.websocketConnection != null) && (_dpDeviceService.websocketConnection.websocketState == WebSocketState.Open))
            {
                try
                {
                    _ = Task.Factory.StartNew(() => _dpDeviceService.CloseWebSocketAsync());
                }
                catch (Exception)
                {
                    _logger.Loging("Error closing websocket.", LogLevel.ERROR);
                }
            }
        }

        /// <summary>
        /// Restarts Web Socket by closing and opening it again.
        /// </summary>
        private void TaskRestartWebSocket()
        {
            // Both calls only start tasks, so the close may not have finished when the create
            // runs, and TaskCreateWebSocket does nothing while the state still reads Open.
            CloseWebSocket();
            CreateWebSocket();
        }

        /// <summary>
        /// Each notification is parsed, applied to the buffered list, then signals
        /// Globals.executeResourceEvent and resets the counter. ParseReceivedData handles its own
        /// exceptions, so an ArgumentException caught here can come from the zero-address check in
        /// UpdateBufferedPnWorkList; the batch is then cleared and the websocket restarted.
        /// </summary>
        public void OnPresenceDataReceived(object sender, WebSocketDataReceiveEventArgs e)
        {
            try
            {
                ParseReceivedData(e.ReceivedData);
                UpdateBufferedPnWorkList();
                Globals.executeResourceEvent.Set();
                webSocketResetCounter = 0;
            }
            catch (ArgumentException ex)
            {
                webSocketResetCounter++;
                _logger.Loging("ZERO IP. Reset Counter: " + webSocketResetCounter + ". Data Received validation error " + ex.ToString(), LogLevel.ERROR);
                if (radioPresenceList != null)
                {
                    radioPresenceList.Clear();
                }

                TaskRestartWebSocket();
            }
        }

        /// <summary>
        /// Logs the close reason. If work is buffered, it marks present radios absent so they are
        /// not dispatched while disconnected, then opens a new connection.
        /// </summary>
        public void OnWebSocketClosedReceived(object sender, WebSocketDataReceiveEventArgs e)
        {
            _logger.Loging("Websocket closed message received.", LogLevel.WARNING);
            if (!string.IsNullOrEmpty(e.ReceivedData))
            {
                ParseReceivedDataError(e.ReceivedData);
            }
            else
            {
                _logger.Loging(e.WebSocketErrorDescription, LogLevel.WARNING);
            }

            if (BufferPNWorkList.Count > 0)
            {
                _logger.Loging("Trying to re-open Websocket connection.", LogLevel.WARNING);
                MoveRadiosFromPresentToAbsentInBufferedPNWorklist();
                CreateWebSocket();
            }
        }
    }
}
