using Pritatro.Common.CommonEntity;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.Common.Proxy.Model;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pritatro.Common.Proxy.Model
{
    [Serializable()]
    public class ProxyWorkObject : IWorkObject, IResourceObject
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ProxyWorkObject()
        {

        }
        /// <summary>
        /// Constructor with the connection method only.
        /// </summary>
        /// <param name="connType"></param>
        public ProxyWorkObject(ConnectionMethod connType)
        {
            // This constructor sets only the connection type. WorkID, WorkCreateTime and
            // ServerError keep their default values (null or MinValue).
            ConnectionType = connType;
            PackagesDownloadAsyncResult = null;
            WorkingResource = false;
            ExecutingResource = false;
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="radio">not null</param>
        /// <param name="status"></param>
        /// <param name="connType"></param>
        /// <param name="jobSum"></param>
        /// <param name="readyToWork"></param>
        public ProxyWorkObject(IDeviceBase radio, WorkStatus status, ConnectionMethod connType, JobSummary jobSum = null, bool readyToWork = false)
        {
            ConnectionType = connType;
            LinkedDevice = radio;
            _jobSummary = jobSum;
            ReadyToWork = readyToWork;
            // InitiWork runs after the job summary is stored. It clears Task and both file infos
            // and sets IsSucceed to true, so every new work item starts with no files attached.
            InitiWork(status);
            ServerError = new ServerErrorStatus();
            PackagesDownloadAsyncResult = null;
            _workListItemStatus = WorkListItemStatus.Ready;
            WorkingResource = false;
            ExecutingResource = false;
        }
        public bool WorkingResource { get; set; }
        public bool ExecutingResource { get; set; }
        /// <summary>
        /// Profile：
        /// 1. User submits a PBA profile to be updated to the device is the PBA5/PBA64 profile.
        /// 2. Device DB sends the PBA profile from the device to Proxy, which is used as a reference when modifying the device information
        /// </summary>
        public PbaObject Pba { get; set; }

        /// <summary>
        /// Device Information
        /// </summary>
        public DeviceInfo DevInfo { get; set; }

        //Connection method requesting to do this task
        public ConnectionMethod ConnectionType { get; set; }

        public CommonErrorCode ErrorCode { get; set; }
        //Is task succeed ? 
        public bool IsSucceed { get; set; }
        //Current device Status 
        public WorkStatus WorkStatus { get; set; }
        //For tracing purpose, remember last device status.
        public WorkStatus LastWorkStatus { get; set; }

        /// <summary>
        /// Timestamp of jobs，
        /// </summary>
        [JsonProperty(Order = 2)]
        public byte[] TimeStamp { get; set; }

        /// <summary>
        /// OTAP validation check
        /// </summary>
        public bool IsOTAPValidationFailed { get; set; }

        /// <summary>
        /// The list status is neither written to JSON nor binary-serialized, so an object read back
        /// starts with the enum's default value, not Ready.
        /// </summary>
        [JsonIgnore]
        public WorkListItemStatus WorkListItemStatus
        {
            get
            {
                return _workListItemStatus;
            }
            set
            {
                _workListItemStatus = value;
            }
        }
        public WorkItemJobStatus JobStatus { get; set; }
        public WorkGUID WorkID { get; set; }    //ID of this work object

        /// <summary>
        /// job summary
        /// </summary>
        [JsonProperty(Order = 1)]
        public JobSummary JobSummary
        {
            get
            {
                return _jobSummary;
            }
            set
            {
                _jobSummary = value;
                // The job's TimeStamp, or null when there is no job, is copied
                // straight into TimeStamp; that copy keeps the two in step.
                TimeStamp = _jobSummary?.TimeStamp;
            }
        }
        /// <summary>
        /// job uuid
        /// </summary>
        [JsonIgnore]
        public string JobUuid
        {
            get
            {
                // With no job, an empty string is returned instead of null, so callers can compare
                // or log it directly.
                if (_jobSummary != null)
                    return _jobSummary.JobUuid.ToString();
                return "";
            }
        }

        /// <summary>
        /// Session ID is 2 bytes
        /// </summary>
        [JsonIgnore]
        public ushort SessionId
        {
            get
            {
                // A session id carried by the job summary always takes priority. The stored
                // _sessionId, set through this setter, is returned only when there is no job or
                // the job has no SessionID.
                if(_jobSummary != null && _jobSummary.SessionID.HasValue)
                    return (ushort)(_jobSummary.SessionID);
                else
                    return _sessionId;
            }
            set
            {
                _sessionId = value;
            }
        }

        public IDeviceBase LinkedDevice
        {
            get { return linkedDevice; }
            set
            {
                linkedDevice = value;
                // Each non-null assignment adds one to the device's linked work item count, even
                // when the same device is assigned again. Lowering the count is left to callers
                // through DecreaseLinkedWorkItemCount.
                if (linkedDevice != null)
                    linkedDevice.IncreaseLinkedWorkItemCount();
            }
        }
        [JsonIgnore]
        public bool HaveJob
        {
            // A work item has a job exactly when JobSummary is non-null. HavePBA and
            // HaveDeviceInfo follow the same null rule for their files.
            get { return JobSummary != null; }
        }
        [JsonIgnore]
        public bool HavePBA
        {
            get { return PbaFileInfo != null; }
        }
        [JsonIgnore]
        public bool HaveDeviceInfo
        {
            get { return DeviceFileInfo != null; }
        }
        public Tasks Task { get; set; }  // Task can only be a single or multiple of same type( now many cases as code reading task.)
        public FileInfo PbaFileInfo { get; set; }
        public FileInfo DeviceFileInfo { get; set; }
        public DateTime WorkCreateTime { get; set; }
        public DateTime WorkLastOpTime { get; set; }
        public bool ReadyToWork { get; set; }
        private IDeviceBase linkedDevice;

        /// <summary>
        /// This is excluded from both serializers. Only the full constructor creates a
        /// ServerErrorStatus; other paths leave it null.
        /// </summary>
        [JsonIgnore]
        public ServerErrorStatus ServerError
        {
            get
            {
                return _serverStatus;
            }
            set
            {
                _serverStatus = value;
            }
        }

        //true:when proxy is executing the wos,set it true. False:when proxy is not executing the wos.Used when update the wos info to server
        public bool IsJobStatusRunning { get; set; }

        [JsonIgnore()]
        public TaskOpType MajorTaskType
        {
            get
            {
                // This requires Task to be set and to hold at least one entry. The first task's
                // type stands for the whole work item.
                return Task.TasksList[0].TaskOpType;
            }
        }
        [JsonIgnore]
        public bool IsJobStop
        {
            get
            {
                // Every job status other than LiveJob counts as stopped.
                return !(JobStatus == WorkItemJobStatus.LiveJob);
            }
        }
        //Download packages using async method
        [JsonIgnore()]
        public IAsyncResult PackagesDownloadAsyncResult
        {
            get
            {
                return _packagesDownloadAsyncResult;
            }
            set
            {
                _packagesDownloadAsyncResult = value;
            }

        }

        public void AddPBAInfo(FileInfo pbaInfo)
        {
            PbaFileInfo = pbaInfo;
        }
        public void RemovePBAInfo()
        {
            PbaFileInfo = null;
        }
        public void AddDeviceInfo(FileInfo devInfo)
        {
            DeviceFileInfo = devInfo;
        }
        public void RemoveDeviceInfo()
        {
            DeviceFileInfo = null;
        }

        public override string ToString()
        {
            if (linkedDevice != null)
                return "[WorkID] = " + WorkID + " || [WorkStatus] = " + WorkStatus.ToString() +
                    " || [RadioIdentifier] = " + linkedDevice.RadioIdentific;
            else
                return base.ToString();
        }

        public override bool Equals(object obj)
        {
            ProxyWorkObject radioObj = obj as ProxyWorkObject;
            // Two work objects are equal when they are the same reference, or when both have a job
            // summary with the same non-null JobUuid.
            if (base.Equals(obj))
            {
                return true;
            }
            else if (radioObj != null)
            {
                if ((radioObj._jobSummary != null) && (_jobSummary != null))
                    if ((_jobSummary.JobUuid != null) && (radioObj._jobSummary.JobUuid != null))
                        if (_jobSummary.JobUuid == radioObj._jobSummary.JobUuid)
                            return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            if (_jobSummary != null && _jobSummary.JobUuid != null)
                return _jobSummary.JobUuid.GetHashCode();
            return base.GetHashCode();
        }

        private void InitiWork(WorkStatus status)
        {
            // Every call gives the work item a fresh WorkGUID. The creation time is kept in UTC.
            WorkID = new WorkGUID();
            WorkStatus = status;
            WorkCreateTime = DateTime.UtcNow;
            Task = null;
            PbaFileInfo = null;
            DeviceFileInfo = null;
            IsSucceed = true;
        }

        [Serializable]
        public class Tasks
        {
            public Tasks()
            {
                // The default capacity is one because most work items carry a single task.
                TasksList = new List<TaskContent>(1);
            }
            public Tasks(int capacity)
            {
                TasksList = new List<TaskContent>(capacity);
            }
            public bool IsIdentical { get; set; }   // Determine whether all tasks are identical
            public List<TaskContent> TasksList { get; }
            /// <summary>
            /// This is computed live from the list, so it falls to 0 as completed tasks are
            /// removed.
            /// </summary>
            public int TasksCount => TasksList.Count;    // When tasks accomplished, TasksCount will be 0
            public void AddTask(TaskContent task)
            {
                TasksList.Add(task);
            }
        }
        [Serializable]
        public class TaskContent
        {
            public TaskContent(Guid uuid, TaskOpType taskOpType)
            {
                Uuid = uuid;
                TaskOpType = taskOpType;
            }
            public Guid Uuid { get; set; }
            public TaskOpType TaskOpType { get; set; }
        }
        /// <summary>
        /// The private backing field is serialized under the name "SessionId" so a session id set
        /// without a job summary survives a JSON round trip. The public SessionId property is
        /// ignored.
        /// </summary>
        [JsonProperty("SessionId")]
        ushort _sessionId=0;

        public Dictionary<AddtionsInfoConstKey, string> AdditionInfoList { get; set; } = new Dictionary<AddtionsInfoConstKey, string>();

        JobSummary _jobSummary = null;
        
        /// <summary>
        /// NonSerialized keeps runtime-only state out of binary serialization. An IAsyncResult in
        /// particular cannot be persisted in a meaningful way.
        /// </summary>
        [NonSerialized]
        private ServerErrorStatus _serverStatus = null;

        [NonSerialized]
        private IAsyncResult _packagesDownloadAsyncResult = null;
        [NonSerialized()]
        private WorkListItemStatus _workListItemStatus;
    }
}

namespace Pritatro.Common.Proxy.Model
{
    public enum DeviceState
    {
        New = 0,
        Programming = 1,
        Done = 2,
        Fail = 3,
        // Radio states the job engine names.
        Offering = 4,
        PnOff = 5,
        Disconnected = 6,
        UnInitialized = 7,
        ReadyForNextCommand = 8
    };

    [Serializable]
    public class RadioIdentific : IEquatable<RadioIdentific>, IEqualityComparer<RadioIdentific>
    {
        private const string ExceptionRadioIDNull = "Exception: Radio ID Null. ";

        private const string ExceptionLogicIDNull = "Exception: Logic ID Null. ";

        private const string ExceptionDeviceIDNull = "Exception: Device ID Null. ";

        private RadioIdentific()
        {
        }

        #region Constructor

        public RadioIdentific(string radioID, string deviceID, string serialNumber, string softwareVersion = null)
        {
            identific(radioID, deviceID, serialNumber, Guid.NewGuid(), softwareVersion);
        }
        public RadioIdentific(string radioID, string deviceID, string serialNumber, Guid guid, string softwareVersion = null)
        {
            identific(radioID, deviceID, serialNumber, guid, softwareVersion);
        }
        /// <summary>
        /// RadioID is required: null, empty or whitespace throws. The other values are trimmed only
        /// when non-empty, so a missing one stays null. LogicID is never set here.
        /// </summary>
        private void identific(string radioID, string deviceID, string serialNumber, Guid guid, string softwareVersion = null)
        {
            // Radio Identific information
            if (string.IsNullOrWhiteSpace(radioID))
            {
                throw new ArgumentNullException(ExceptionRadioIDNull);
            }
            RadioID = radioID.Trim();
            if (!string.IsNullOrEmpty(deviceID))
            {
                DeviceID = deviceID.Trim();
            }
            if (!string.IsNullOrEmpty(serialNumber))
            {
                SerialNumber = serialNumber.Trim();
            }
            if (!string.IsNullOrEmpty(softwareVersion))
            {
                SoftwareVersion = softwareVersion.Trim();
            }
            GUID = guid;
        }
        #endregion

        #region Property

        public string RadioID { get; set; }
        public string LogicID { get; set; }
        public string DeviceID { get; set; }
        public string SerialNumber { get; set; }
        public Guid GUID { get; set; }
        public string SoftwareVersion { get; set; }
        #endregion
        public bool Equals(RadioIdentific obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Identity is decided only by DeviceID, trimmed and compared ordinally without regard
            // to case. Both sides must have a non-null DeviceID, or Trim throws.
            return string.Compare(obj.DeviceID.Trim(), DeviceID.Trim(), StringComparison.OrdinalIgnoreCase) == 0;
        }

        public bool Equals(RadioIdentific radioObj1, RadioIdentific radioObj2)
        {
            if (radioObj1 == null)
                return false;
            if (ReferenceEquals(this, radioObj2))
                return false;
            // Both arguments must be non-null with a DeviceID. The result is false when radioObj2
            // is this same instance.
            return string.Compare(radioObj1.DeviceID.Trim(), radioObj2.DeviceID.Trim(), StringComparison.OrdinalIgnoreCase) == 0;
        }

        public int GetHashCode(RadioIdentific radioID)
        {
            
            unchecked
            {
                // RadioID, LogicID and DeviceID are mixed with the multiplier 397. Overflow wraps
                // inside the unchecked block instead of throwing.
                var hashCode = RadioID != null ? RadioID.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (LogicID != null ? LogicID.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (DeviceID != null ? DeviceID.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            return "[RadioID] = " + RadioID + "|| [LogicID] = " + LogicID + " || [DeviceID] = " + DeviceID + " || [SerialNumber] = " + SerialNumber + " || [SoftwareVersion] = " + SoftwareVersion;
        }
    }

    public class RadioPresenceData
    {
        private Presence presenceInfo;

            #region Properties
            public string DeviceID
            {
                get { return deviceID; }
                set { deviceID = value; }
            }

            public string IpAddress
            {
                get { return ipAddress; }
                set { ipAddress = value; }
            }

            public string SiteID
            {
                get { return siteID; }
                set { siteID = value; }
            }

            public Presence PresenceInfo
            {
                get { return presenceInfo; }
                set { presenceInfo = value; }
            }

            #endregion


        #region member variables

        String deviceID = "";
        /// <summary>
        /// These defaults stand in until real presence data is assigned, so DeviceID, IpAddress and
        /// SiteID are never null unless set to null.
        /// </summary>
        String ipAddress = "0.0.0.0";
        String siteID = "site:asid.00000.000.00.0000";

        #endregion
    }

    //Addition info request to add in each request
    [Serializable]
    public enum AddtionsInfoConstKey
    {
        /// <summary>
        /// Session ID for write, 2 byte length
        /// </summary>
        WRITE_SESSION_ID,
        /// <summary>
        /// Session ID for read, 2 byte length
        /// </summary>
        READ_SESSION_ID,
        /// <summary>
        /// Session ID of the radio session, as the device accessor and the executor write it and the
        /// job service reads it: one key.
        /// </summary>
        SESSIONID,
        SessionId = SESSIONID,
        CCCSessionID = SESSIONID
    }

    /// <summary>
    /// Interface for interfacing with Device - connected either through AccessPoint, DirectConnect or pass through.
    /// </summary>
    public interface IDeviceBase
    {
        RadioIdentific RadioIdentific { get; set; }
        string SerialNumber { get; }
        string DeviceID { get; }
        string RadioID { get; }
        string LogicID { get; }
        string DeviceAlias { get; set; }
        ConnectionMethod ConnectionType { get; set; }
        DeviceStatus RadioStatus { get; set; }
        bool IsAttached { get; set; }
        int LinkedWorkItemCount { get; }
        void IncreaseLinkedWorkItemCount();
        void DecreaseLinkedWorkItemCount();
    }

    /// <summary>
    /// Define the device if present for connection 
    /// </summary>
    public enum Presence
    {
        /// <summary>
        /// Unknown is the first member, so it is the value an unset Presence has.
        /// </summary>
        Unknown,        // Conit to MPT/Server for getting last known available presence
         Present,        // Device is present for programming
         Absent,             // Device is not present for programming 
         // The names the presence notification (connectionStatus Active / Terminated) is parsed to.
         NONE = Unknown,
         AVAILABLE = Present,
         TERMINATED = Absent,
    }
}

namespace Pritatro.Common.ProxyModel
{
    /// <summary>

    /// Defines the operations which must be supported by an collection

    /// that wants to be listened to for property change events from its

    /// items. Naturally, such collections also must support change event

    /// notification of the type NotifyCollectionChangedEventHandler.

    /// </summary>

    public interface INotifyCollectionItemChanged
    {

        /// <summary>

        /// Raised when a property is changed on an item in this collection.

        /// </summary>

        event EventHandler<AstroOtapProxyItemChangedEventArgs> ItemChanged;

    }

    /// <summary>

    /// Provides arguments for the ItemChanged event.

    /// </summary>

    public class AstroOtapProxyItemChangedEventArgs : EventArgs
    {

        /// <summary>

        /// Constructs a new instance of ItemChangedEvenArgs.

        /// </summary>

        public AstroOtapProxyItemChangedEventArgs()
        {

        }

        /// <summary>

        /// Gets the item on which the property changed.
        /// Only work while Collection contain object implements INotifyPropertyChanged.

        /// </summary>

        public object ChangedItem { get; set; }

    }

    /// <summary>

    /// Provides an OberservableCollection whose items support properly change notification to
    /// an item's container.
    /// </summary>

    public class AstroOtapProxyWorkObjectObservableCollection
        : System.Collections.ObjectModel.ObservableCollection<Proxy.Model.AstroOtapProxyWorkObject>, INotifyCollectionItemChanged

    {

        /// <summary>
        /// Raised when one of this collection's items raises a property-changed event.
        /// </summary>

        public event EventHandler<AstroOtapProxyItemChangedEventArgs> ItemChanged;

        protected override void RemoveItem(int index)
        {
            // The handler is detached before the item leaves the collection, so a removed item no
            // longer raises ItemChanged.
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.RemoveItem(index);
        }

        protected override void InsertItem(int index, Proxy.Model.AstroOtapProxyWorkObject item)
        {
            base.InsertItem(index, item);
            // The item is subscribed only after the base insert succeeds, and it is read back
            // through the indexer at its new position.
            this[index].PropertyChanged += Item_PropertyChanged;
        }

        protected override void SetItem(int index, Proxy.Model.AstroOtapProxyWorkObject item)
        {
            // Only a non-null previous item can be detached. The replacement must be non-null, or
            // subscribing throws.
            if (this[index] != null)
            {
                this[index].PropertyChanged -= Item_PropertyChanged;
            }
            base.SetItem(index, item);
            this[index].PropertyChanged += Item_PropertyChanged;
        }

        protected override void ClearItems()
        {
            // The base ClearItems does not call RemoveItem, so every handler has to be detached
            // here first.
            foreach (Proxy.Model.AstroOtapProxyWorkObject item in this)
            {
                item.PropertyChanged -= Item_PropertyChanged;
            }
            base.ClearItems();
        }

        /// <summary>
        /// find the spefic work object
        /// </summary>
        /// <param name="func">e.g. proxyWorkObject => proxyWorkObject.WorkID == workGuid</param>
        /// <returns></returns>
        public Proxy.Model.AstroOtapProxyWorkObject Find(Func<Proxy.Model.AstroOtapProxyWorkObject, bool> func)
        {
            try
            {
                // First throws InvalidOperationException when nothing matches, and that case is
                // turned into null. An InvalidOperationException thrown inside func also ends up
                // as null.
                return this.First(func);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The event is raised only when someone has subscribed. ChangedItem is the item that
            // changed, and the sender is the collection.
            if (ItemChanged != null)
            {
                ItemChanged(this, new AstroOtapProxyItemChangedEventArgs() { ChangedItem = sender });
            }
        }
    }
}

namespace Pritatro.Common.ProxyCore.Device
{
    ///<summary>
    /// Radio(Device) class which used by Proxy for such as Radio management, comparison etc
    /// </summary>
    [Serializable]
    public class AstroDevice : IDeviceBase, IEquatable<AstroDevice>, IEqualityComparer<AstroDevice>
    {
        private RadioIdentific _identific;
        private ConnectionMethod _connectionInfo;
        private AstroDevice()
        {
        }


        public AstroDevice(string radioID, string serialNumber, string softwareVersion = null)
        {
           
            Astro(radioID, serialNumber, Guid.NewGuid(), softwareVersion);

        }
        public AstroDevice(string radioID, string serialNumber, Guid guid, string softwareVersion = null)
        {
            Astro(radioID, serialNumber, guid, softwareVersion);
        }
      

        public RadioIdentific RadioIdentific
        {
            get { return _identific; }
            set { _identific = value; }
        }

        /// <summary>
        /// The identity properties below return an empty string instead of null when no
        /// RadioIdentific is set, and JSON skips them because they derive from RadioIdentific.
        /// </summary>
        [JsonIgnore]
        public string DeviceID
        {
            get
            {
                if (RadioIdentific != null)
                    return RadioIdentific.DeviceID;
                return "";
            }
        }
        [JsonIgnore]
        public string SerialNumber
        {
            get
            {
                if (RadioIdentific != null)
                    return RadioIdentific.SerialNumber;
                return "";
            }
        }

        [JsonIgnore]
        public string RadioID
        {
            get
            {
                if (RadioIdentific != null)
                    return RadioIdentific.RadioID;
                return "";
            }
        }
        [JsonIgnore]
        public string LogicID
        {
            get
            {
                if (RadioIdentific != null)
                    return RadioIdentific.LogicID;
                return "";
            }
        }

        public string DeviceAlias
        {
            get;
            set;
        }

        public Guid RadioGUID { get; set; }


        public ConnectionMethod ConnectionType
        {
            get { return _connectionInfo; }
            set { _connectionInfo = value; }
        }

        /// <summary>
        /// To determine if device is attached
        /// </summary>
        public bool IsAttached
        {
            get
            {
                return attached;
            }
            set
            {
                attached = value;
            }
        }

        /// <summary>
        /// Number of work items linked to the device
        /// </summary>
        [JsonIgnore]
        public int LinkedWorkItemCount
        {
            get
            {
                // Reads and updates of the count share one lock, so concurrent increments and
                // decrements from several work items are not lost.
                lock (syncLock)
                {
                    return leftworkItemCount;
                }
            }
        }

        public void IncreaseLinkedWorkItemCount()
        {
            lock (syncLock)
                leftworkItemCount++;
        }

        public void DecreaseLinkedWorkItemCount()
        {
            // The count is not floored, so extra decrements can push it below zero.
            lock (syncLock)
                leftworkItemCount--;
        }

        public DeviceStatus RadioStatus { get; set; }

        [JsonIgnore]
        public string SoftwareVersion
        {
            get
            {
                if (RadioIdentific != null)
                {
                    return RadioIdentific.SoftwareVersion;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #region IEquatable member

        public bool Equals(AstroDevice other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return ReferenceEquals(other.RadioIdentific, RadioIdentific)
                || (other.RadioIdentific != null && other.RadioIdentific.Equals(RadioIdentific));
        }
        #endregion


        #region Private Methods
       
        private void Astro(string radioID, string serialNumber,Guid guid,string softwareVersion=null)
        {

            // The serial number is passed as both DeviceID and SerialNumber, so for this device
            // DeviceID always equals the serial number. RadioIdentific equality therefore compares
            // serial numbers.
            _identific = new RadioIdentific(radioID, serialNumber, serialNumber, guid, softwareVersion);
            // RadioGUID and the identific's GUID share the same value, whether the caller supplies
            // it or a new one is generated.
            RadioGUID = guid;
            // A freshly built device always starts Ready.
            RadioStatus = DeviceStatus.Ready;
        }
        #endregion
        /// <summary>
        /// A device counts as attached until something sets it otherwise.
        /// </summary>
        bool attached = true;
        int leftworkItemCount;
        object syncLock = new object();


        /// <summary>
        /// equal operator
        /// </summary>  
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        #region IEqualityComparer member
        public bool Equals(AstroDevice x, AstroDevice y)
        {
            return x == null ? y == null : x.Equals(y);
        }

        public int GetHashCode(AstroDevice obj)
        {
            unchecked
            {
                // The result mixes the RadioIdentific hash with DeviceID using the multiplier 397.
                // Overflow wraps inside the unchecked block.
                var hashCode = obj.RadioIdentific != null ? RadioIdentific.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (DeviceID != null ? DeviceID.GetHashCode() : 0);
                return hashCode;
            }
        }
        #endregion
    }
}
