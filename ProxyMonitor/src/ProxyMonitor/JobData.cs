/*
 * Holds one monitored job as a bindable row for a WPF list, and forwards service callbacks to a
 * single event handler. A JobData is filled from a GuiStatusInfo or from explicit values. It is
 * then updated field by field, often through CopyTo from a fresh instance. Each setter raises
 * PropertyChanged only when the value really changes, so bound controls re-read the display
 * properties Description, Result, ExecCancel, IsEnabled and CurrentGUIState. When a row is
 * expanded, SetDetailContext rebuilds a multi-line localized detail text from the current fields
 * and publishes it through DetailInfo.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Globalization;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using TaskType = Pritatro.Common.GuiWcfContract.GuiStatusInfo.TaskType;
using Pritatro.CommonCPS.ResourceRepository;

namespace ProxyMonitor
{
    #region CallBack
    /// <summary>
    /// Receives the duplex service callback and passes each change event on to whatever handler the
    /// owner has assigned.
    /// </summary>
    public class GuiItemChangedCallBack : Pritatro.Common.ProxyMonitor.DPServiceReference.IGuiWcfContractCallback
    {
        /// <summary>
        /// Set by the owner before callbacks arrive; while it is null, incoming changes are
        /// dropped.
        /// </summary>
        public EventHandler<GuiItemChangedEventArgs> GuiItemChangedEventHandler { get; set; }

        /// <summary>
        /// Invoked by the service channel; the null check lets a callback arrive before any handler
        /// is attached without throwing.
        /// </summary>
        public void GuiItemChangedCallbackMethod(GuiItemChangedEventArgs changedEvent)
        {
            if (GuiItemChangedEventHandler != null)
                GuiItemChangedEventHandler(this, changedEvent);
        }
    }
    #endregion

    /// <summary>
    /// Raw timestamps are stored as received, and the ModifiedTime and JobCreatedTime getters
    /// convert them to local time on each read.
    /// </summary>
    public class JobData : INotifyPropertyChanged
    {
        #region Private-fields
        private Guid jobId;
        /// <summary>
        /// State records the old value here before overwriting currentState, so it always holds the
        /// state just before the latest actual change.
        /// </summary>
        private GuiStatusInfo.GuiState currentState;
        private GuiStatusInfo.GuiState previousState;
        private int progress;
        private int errorCode;

        private DateTime modifiedTime;
        private DateTime createdTime;
        private DateTime jobCreateTime;

        /// <summary>
        /// Column widths pushed in by the view; they are kept here only so the row template can
        /// bind to them.
        /// </summary>
        private double descriptionWidth;
        private double deviceCountWidth;
        private TaskType jobTaskType;
        private string alias = string.Empty;
        private string serialNumber = string.Empty;
        private ConnectionMethod connMethod;
        private string modelNumber = string.Empty;
        private bool autoUpdateClient;
        private string detail;
        private bool expanded;
        private string deviceId = string.Empty;
        private string jobName = string.Empty;
        private string siteId = string.Empty;
        /// <summary>
        /// Plain flag with no change notification; nothing in this class reads it.
        /// </summary>
        private bool hasSetFoucused;
        /// <summary>
        /// Collection this row sits in, assigned through SetParent; Index searches it and is -1
        /// until it is set.
        /// </summary>
        private ObservableCollection<JobData> parentList;

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the current timezone name
        /// </summary>
        private string CurrentTimeZoneName
        {
            get
            {
                return TimeZoneInfo.Local.DisplayName;
            }
        }

        /// <summary>
        /// Cuts the local zone display name after its first closing parenthesis, e.g. "(UTC+01:00)
        /// Amsterdam, Berlin" gives "(UTC+01:00)". If there is no ')', IndexOf returns -1 and
        /// Substring(0, 0) yields an empty string.
        /// </summary>
        private string CurrentTimeZoneOffset
        {
            get
            {
                int index = CurrentTimeZoneName.IndexOf(')');
                return CurrentTimeZoneName.Substring(0, index + 1);
            }
        }
        /// <summary>
        /// Stores the given values directly with no null checks, so null strings passed here stay
        /// null. The previous state keeps its default value.
        /// </summary>
        public JobData(Guid iD, GuiStatusInfo.GuiState state, string alias, string sn, int progress, int errCode, DateTime lastModifiedTime, DateTime createdTime, DateTime job_createTime, string device_id, ConnectionMethod connMethod, TaskType job_task_type, string model_number, string job_name, int switchOverDelayTime, bool isAutoUpdateClient, string site_id)
        {
            this.jobId = iD;
            this.currentState = state;
            this.alias = alias;
            this.serialNumber = sn;
            this.progress = progress;
            this.errorCode = errCode;
            this.modifiedTime = lastModifiedTime;
            this.createdTime = createdTime;
            this.jobCreateTime = job_createTime;
            this.deviceId = device_id;
            this.connMethod = connMethod;
            this.jobTaskType = job_task_type;
            this.modelNumber = model_number;
            this.jobName = job_name;
            this.autoUpdateClient = isAutoUpdateClient;
            this.siteId = site_id;
        }

        /// <summary>
        /// Builds a row from a status record. Alias, serial number and job name fall back to ""
        /// when null. Model number and site id are copied only when non-empty, so otherwise they
        /// keep the "" set just above.
        /// </summary>
        public JobData(GuiStatusInfo info)
        {
            alias = string.Empty;
            serialNumber = string.Empty;
            modelNumber = string.Empty;
            deviceId = string.Empty;
            jobName = string.Empty;
            siteId = string.Empty; 

            if (info.Id != null)
            {
                this.jobId = info.Id;
            }

            this.currentState = info.GuiCurrentState;

            if (info.DeviceAlias != null)
            {
                this.alias = info.DeviceAlias;
            }
            else
            {
                this.alias = "";
            }

            if (info.SN != null)
            {
                this.serialNumber = info.SN;
            }
            else
            {
                this.serialNumber = "";
            }
               
            this.progress = info.Progress;
            this.errorCode = info.ErrCode;

            if (info.ModifiedTime != null)
            {
                this.modifiedTime = info.ModifiedTime;
            }

            if (info.CreatedTime != null)
            {
                this.createdTime = info.CreatedTime;
            }

            if (info.JobCreatedTime != null)
            {
                this.jobCreateTime = info.JobCreatedTime;
            }

            this.jobTaskType = info.JobTaskType;
            this.connMethod = info.ConnMethod;

            // An empty model number is skipped, leaving "" rather than whatever the record held.
            if (!string.IsNullOrEmpty(info.ModelNumber))
            {
                modelNumber = info.ModelNumber;
            }

            if (info.DeviceId != null)
            {
                this.deviceId = info.DeviceId; 
            }

            if (info.JobName != null)
            {
                this.jobName = info.JobName;
            }
            else
            {
                this.jobName = "";
            }
            this.autoUpdateClient = info.AutoUpdateClient;

            // Same rule as the model number: only a non-empty site id replaces the default "", and
            // ParseSiteId later treats empty as unknown.
            if (!string.IsNullOrEmpty(info.SiteId))
            {
                this.siteId = info.SiteId;
            }
        }

        #region Public-PropertyChanged
        /// <summary>
        /// Position found by a linear search of the parent collection, matching on JobID rather
        /// than reference. It returns -1 when no parent is set or no entry matches, and costs O(n)
        /// on each read.
        /// </summary>
        public int Index
        {
            get
            {
                if (this.parentList != null)
                {
                    for (int i = 0; i < this.parentList.Count; i++)
                    {
                        if (this.parentList[i].JobID == this.jobId)
                            return i;
                    }
                    return -1;
                }
                else
                {
                    return -1;
                }

            }
        }

        /// <summary>
        /// Layout width for the description column; it notifies only on an actual change to avoid
        /// redundant layout passes.
        /// </summary>
        public double ItemDescriptionWidth
        {
            get
            {
                return descriptionWidth;
            }
            set
            {
                if (descriptionWidth != value)
                {
                    descriptionWidth = value;
                    this.OnPropertyChanged("ItemDescriptionWidth");
                }
            }
        }

        public double DeviceCountWidth
        {
            get
            {
                return deviceCountWidth;
            }
            set
            {
                if (deviceCountWidth != value)
                {
                    deviceCountWidth = value;
                    this.OnPropertyChanged("DeviceCountWidth");
                } 
            }
        }

        /// <summary>
        /// Settable without raising PropertyChanged, so bindings will not see changes to it.
        /// </summary>
        public bool HasSetFocused
        {
            get
            {
                return hasSetFoucused;
            }
            set
            {
                this.hasSetFoucused = value;
            }
        }
        /// <summary>
        /// Changing the id raises the name "ID", so a binding must use that name to be refreshed.
        /// </summary>
        public Guid JobID
        {
            get
            {
                return this.jobId;
            }
            set
            {
                if (jobId != value)
                {
                    this.jobId = value;
                    this.OnPropertyChanged("ID");
                }
            }
        }

        public string JobName
        {
            get
            {
                return jobName;
            }
            set
            {
                if (jobName != value)
                {
                    jobName = value;
                    this.OnPropertyChanged("JobName");
                }
            }
        }


        /// <summary>
        /// A state change also raises the derived display properties Description, IsEnabled,
        /// Result, CurrentGUIState and ExecCancel, because their getters compute from currentState
        /// or are shown beside it. Setting the same state again does nothing and leaves
        /// PreviousState untouched.
        /// </summary>
        public GuiStatusInfo.GuiState State
        {

            get
            {
                return currentState;
            }
            set
            {
                if (currentState != value)
                {
                    previousState = currentState;
                    currentState = value;
                    this.OnPropertyChanged("State");
                    this.OnPropertyChanged("Description");
                    this.OnPropertyChanged("IsEnabled");
                    this.OnPropertyChanged("Result");
                    this.OnPropertyChanged("CurrentGUIState");
                    this.OnPropertyChanged("ExecCancel");
                }
            }
        }

        /// <summary>
        /// The cancel control is hidden once the job is Cancelled or while the row is an
        /// auto-update entry, and visible otherwise.
        /// </summary>
        public Visibility ExecCancel
        {
            get
            {
                if (State == GuiStatusInfo.GuiState.Cancelled || (AutoUpdateClient))
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Unlike State, this setter writes the field directly and raises no notification.
        /// </summary>
        public GuiStatusInfo.GuiState PreviousState
        {
            get
            {
                return previousState;
            }
            set
            {
                this.previousState = value;
            }
        }

        public string DeviceAlias
        {
            get
            {
                return alias;
            }
            set
            {
                if (alias != value)
                {
                    alias = value;
                    this.OnPropertyChanged("DeviceAlias");
                }
            }
        }

        public string DeviceID
        {
            get
            {
                return deviceId;
            }
            set
            {
                if (deviceId != value)
                {
                    deviceId = value;
                    this.OnPropertyChanged("DeviceID");
                }
            }
        }

        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                if (serialNumber != value)
                {
                    serialNumber = value;
                    this.OnPropertyChanged("SerialNumber");
                }
            }
        }

        /// <summary>
        /// Progress feeds the auto-update text in Description, so both names are raised together.
        /// </summary>
        public int Progress
        {
            get
            {
                return progress;
            }
            set
            {
                if (progress != value)
                {
                    progress = value;
                    this.OnPropertyChanged("Progress");
                    this.OnPropertyChanged("Description");
                }
            }
        }

        public int ErrorCode
        {
            get
            {
                return errorCode;
            }
            set
            {
                if (errorCode != value)
                {
                    errorCode = value;
                    this.OnPropertyChanged("ErrorCode");
                }
            }
        }

        /// <summary>
        /// The stored value is returned as local time. For a DateTime of unspecified kind,
        /// ToLocalTime treats it as UTC. The setter compares and stores the raw value, not the
        /// converted one.
        /// </summary>
        public DateTime JobCreatedTime
        {
            get
            {
                return jobCreateTime.ToLocalTime();
            }
            set
            {
                if (jobCreateTime != value)
                {
                    jobCreateTime = value;
                    this.OnPropertyChanged("JobCreatedTime");
                }
            }
        }

        public TaskType JobTaskType
        {
            get
            {
                return jobTaskType;
            }

            set
            {
                if (jobTaskType != value)
                {
                    jobTaskType = value;
                    this.OnPropertyChanged("JobTaskType");
                }
            }
        }

        public string ModelNumber
        {
            get
            {
                return modelNumber;
            }
            set
            {
                if (modelNumber != value)
                {
                    modelNumber = value;
                    this.OnPropertyChanged("ModelNumber");
                }
            }
        }

        public string SiteID
        {
            get
            {
                return siteId;
            }
            set
            {
                if (siteId != value)
                {
                    siteId = value;
                    this.OnPropertyChanged("SiteID");
                }
            }
        }
        
        public ConnectionMethod ConnMehod
        {
            get
            {
                return connMethod;
            }
            set
            {
                if (connMethod != value)
                {
                    connMethod = value;
                    this.OnPropertyChanged("ConnMethod");
                }
            }
        }

        /// <summary>
        /// Same local-time conversion on read. The setter also raises Result, because Result embeds
        /// this timestamp.
        /// </summary>
        public DateTime ModifiedTime
        {
            get
            {
                return modifiedTime.ToLocalTime();
            }
            set
            {
                if (modifiedTime != value)
                {
                    modifiedTime = value;
                    this.OnPropertyChanged("ModifiedTime");
                    this.OnPropertyChanged("Result");
                }
            }
        }

        /// <summary>
        /// Returned unconverted, unlike ModifiedTime and JobCreatedTime.
        /// </summary>
        public DateTime CreatedTime
        {
            get
            {
                return createdTime;
            }
            set
            {
                if (createdTime != value)
                {
                    createdTime = value;
                    this.OnPropertyChanged("CreatedTime");
                }
            }
        }

        /// <summary>
        /// For normal jobs this gives "JobName: x  SerialNumber: y   DeviceAlias: z" with localized
        /// labels. For auto-update rows it shows an incompatible-version message together with a
        /// download status.
        /// </summary>
        public string Description
        {
            get
            {
                if (!AutoUpdateClient)
                {
                    return string.Format(CultureInfo.CurrentCulture, "{0}: {1}  {2}: {3}   {4}: {5}",
                        Pritatro.Common.JPDP_Resources.RMDeviceMontior.JobName,
                        jobName,
                        Pritatro.Common.JPDP_Resources.RMDeviceMontior.SerialNumber,
                        serialNumber,
                        Pritatro.Common.JPDP_Resources.RMDeviceMontior.DeviceAlias,
                        alias);
                }               
                else
                {
                    // Below 100 the download is still reported as running, with the percent filled
                    // into Resources.Percentage; e.g. progress 40 formats that template with 40.
                    // At 100 or more it switches to the downloaded text.
                    if (progress < 100)
                    {
                        return string.Format(CultureInfo.CurrentCulture, "{0}: {1} {2} {3}",
                             Pritatro.Common.JPDP_Resources.RMDeviceMontior.JobName,
                             Resources.StatusConstants_IncompatibleVersion,
                             Resources.StatusConstants_NewVersion_Downloading,
                             string.Format(CultureInfo.CurrentCulture, Resources.Percentage, progress));
                    }
                    else
                    {
                        return string.Format(CultureInfo.CurrentCulture, "{0}: {1} {2}",
                            Pritatro.Common.JPDP_Resources.RMDeviceMontior.JobName,
                            Resources.StatusConstants_IncompatibleVersion,
                            Resources.StatusConstants_NewVersion_Downloaded);

                    }
                }
            }
        }

        public string DetailInfo
        {
            get
            {
                return detail;
            }
            set
            {
                if (detail != value)
                {
                    detail = value;
                    this.OnPropertyChanged("DetailInfo");
                }
            }
        }

        
        /// <summary>
        /// Only its own name is raised here. ExecCancel, AutoUpdateVisibility, Description and
        /// Result are re-read only when another setter, such as State or Progress, raises them.
        /// </summary>
        public bool AutoUpdateClient
        {
            get
            {
                return autoUpdateClient;
            }
            set
            {
                if (autoUpdateClient != value)
                {
                    autoUpdateClient = value;
                    this.OnPropertyChanged("AutoUpdateClient");
                }
            }
        }

        /// <summary>
        /// Hidden for auto-update rows and visible otherwise; nothing raises a change for this
        /// name.
        /// </summary>
        public Visibility AutoUpdateVisibility
        {
            get
            {
                if (autoUpdateClient)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Builds "offset timestamp   outcome", where the timestamp is the local ModifiedTime in
        /// the current culture's default format. Success and Failed use dedicated localized words,
        /// and every other state is looked up by enum name through GetStateString.
        /// </summary>
        public string Result
        {
            
            get
            {
                if (!AutoUpdateClient)
                {
                    if (this.currentState == GuiStatusInfo.GuiState.Success)
                        return CurrentTimeZoneOffset + " " + ModifiedTime + "   " + Pritatro.Common.JPDP_Resources.RMDeviceMontior.Successful;
                    else if (this.currentState == GuiStatusInfo.GuiState.Failed)
                        return CurrentTimeZoneOffset + " " + ModifiedTime + "   " + Pritatro.Common.JPDP_Resources.RMDeviceMontior.Failed;
                    else
                        return CurrentTimeZoneOffset + " " + ModifiedTime + "   " + GetStateString(currentState);
                }
                else
                {
                    // Auto-update rows show only the time until progress reaches 100, after which
                    // they add the success word.
                    if (progress < 100)
                        return CurrentTimeZoneOffset + " " + ModifiedTime;
                    else
                        return CurrentTimeZoneOffset + " " + ModifiedTime + "   " + Pritatro.Common.JPDP_Resources.RMDeviceMontior.Successful;
                }
            }
        }

        /// <summary>
        /// A row is disabled only in the Cancelled state.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (currentState == GuiStatusInfo.GuiState.Cancelled)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Shared raise helper used by every notifying setter; with no subscribers it does nothing.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Accepts object but casts directly, so anything other than an
        /// ObservableCollection&lt;JobData&gt; throws InvalidCastException; null is accepted and
        /// clears the parent.
        /// </summary>
        public void SetParent(object parent)
        {
            parentList = (ObservableCollection<JobData>)parent;
        }
        #endregion

        #region Private-Function

        /// <summary>
        /// Uses the enum member name as the resource key in the device-monitor table. Any exception
        /// is swallowed and yields "", and a missing key makes ResourceManager return null.
        /// </summary>
        private string GetStateString(GuiStatusInfo.GuiState guiState)
        {
            string state = string.Empty;
            try
            {
                state = Pritatro.Common.JPDP_Resources.RMDeviceMontior.ResourceManager.GetString(guiState.ToString(), Resources.Culture);
            }
            catch
            {
            }
            return state;
        }

        /// <summary>
        /// Only Read and Write have labels; every other task type shows as an empty string in the
        /// detail text.
        /// </summary>
        private static string GetTaskTypeString(TaskType type)
        {
            switch (type)
            {
                case TaskType.Read:
                    return Pritatro.Common.JPDP_Resources.RMDeviceMontior.Read;
                case TaskType.Write:
                    return Pritatro.Common.JPDP_Resources.RMDeviceMontior.Write;
                default:
                    return "";

            }
        }

        /// <summary>
        /// Two rows are equal when their job ids match, regardless of every other field;
        /// non-JobData and null arguments compare unequal.
        /// </summary>
        public override bool Equals(object a)
        {
            JobData data = a as JobData;
            if (data != null)
            {
                if (this.jobId == data.jobId)
                    return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Pushes this row's values into an existing target through its setters, so the target
        /// raises notifications only for fields that actually differ. Its State setter also records
        /// the target's previous state. DetailInfo and IsExpanded are not copied.
        /// </summary>
        public void CopyTo(JobData data)
        {
            data.CreatedTime = createdTime;
            data.DeviceID = deviceId;
            data.JobID = jobId;
            // Written straight to the field, so no ConnMethod notification is raised on the
            // target.
            data.connMethod = connMethod;
            // The raw stored times are passed, not the local-converted getter values, so the
            // target stores the same underlying value.
            data.JobCreatedTime = jobCreateTime;
            data.JobTaskType = jobTaskType;
            data.ModelNumber = modelNumber;
            data.ModifiedTime = modifiedTime;
            data.State = currentState;
            data.DeviceAlias = alias;
            data.SerialNumber = serialNumber;
            data.Progress = progress;
            data.ErrorCode = errorCode;
            data.JobName = JobName;
            data.AutoUpdateClient = autoUpdateClient;
            data.SiteID = SiteID;
            // Runs last, because the detail text reads the fields assigned above; only an expanded
            // target rebuilds it, and collapsed rows leave their detail text as it is.
            if (data.IsExpanded == true)
                data.SetDetailContext();
        }
        /// <summary>
        /// Gets Connection Method
        /// </summary>
        /// <param name="connMethod">enum value</param>
        /// <returns>returns resource string.</returns>
        private string GetConnectionTypeResource(ConnectionMethod connMethod)
        {
            return Pritatro.Common.JPDP_Resources.RMDeviceMontior.Wireless;                      
        }
        /// <summary>
        /// Builds one "Label : value" line per field in a fixed order: job name, session id,
        /// serial, alias, create time, connection method, task type, model, site, then the current
        /// state. The error line is appended only for Failed or BlockedOff. The result goes through
        /// DetailInfo so the expanded view refreshes.
        /// </summary>
        public void SetDetailContext()
        {
            string deta = string.Format(CultureInfo.CurrentCulture, "{0} : {1}\n", Pritatro.Common.JPDP_Resources.RMDeviceMontior.JobName, jobName);
            deta += string.Format(CultureInfo.CurrentCulture, "{0} : {1}\n",
                Pritatro.Common.JPDP_Resources.RMDeviceMontior.JobSessionID,
                JobID.ToString());
            deta += string.Format(CultureInfo.CurrentCulture, "{0} : {1}\n",
                Pritatro.Common.JPDP_Resources.RMDeviceMontior.RadioSerialNumber,
                serialNumber);
            deta += string.Format(CultureInfo.CurrentCulture, "{0} : {1}\n",
                Pritatro.Common.JPDP_Resources.RMDeviceMontior.DeviceAlias,
                alias);
            // A create time equal to DateTime.MinValue prints as blank; otherwise it prints the
            // local time followed by the full zone display name.
            deta += string.Format(CultureInfo.CurrentCulture, "{0} : {1}\n",
                Pritatro.Common.JPDP_Resources.RMDeviceMontior.JobCreateTime,
                jobCreateTime == DateTime.MinValue ? "" : JobCreatedTime.ToString() + "  " + CurrentTimeZoneName);

            string connectionMethod = GetConnectionTypeResource(connMethod);
            deta += string.Format(CultureInfo.CurrentCulture, "{0} : {1}\n",
                Pritatro.Common.JPDP_Resources.RMDeviceMontior.RadioConnectionMethod,
                connectionMethod);

            deta += string.Format(CultureInfo.CurrentCulture, "{0} : {1}\n",
                Pritatro.Common.JPDP_Resources.RMDeviceMontior.TaskType,
                GetTaskTypeString(jobTaskType));
            deta += string.Format(CultureInfo.CurrentCulture, "{0} : {1}\n",
                Pritatro.Common.JPDP_Resources.RMDeviceMontior.ModelNumber,
                modelNumber);

            // ParseSiteId already ends with its own newline, so it is appended without another
            // format.
            string siteIDString = ParseSiteId(siteId);
            deta += siteIDString;

            // The state line has no trailing newline; a newline is added only when an error line
            // follows.
            deta += string.Format(CultureInfo.CurrentCulture, "{0} : {1}",
                Pritatro.Common.JPDP_Resources.RMDeviceMontior.JobCurrentState,
                GetStateString(currentState));

            if (currentState == GuiStatusInfo.GuiState.Failed ||
                currentState == GuiStatusInfo.GuiState.BlockedOff)
            {
                deta += "\n";
                string errorString = string.Empty;
                try
                {
                    // The numeric code is cast to CommonErrorCode and its member name used as a
                    // resource key. A value with no enum member turns into its digits, which finds
                    // no text and so falls back to the unknown-error string.
                    CommonErrorCode tmp = (CommonErrorCode)this.errorCode;
                    errorString = Resources.ResourceManager.GetString(tmp.ToString(), Resources.Culture);
                    if (string.IsNullOrEmpty(errorString))
                        errorString = Pritatro.Common.JPDP_Resources.RMDeviceMontior.UnKownError;
                }
                catch (Exception)
                {
                    errorString = Pritatro.Common.JPDP_Resources.RMDeviceMontior.UnKownError;
                }
                // Produces e.g. "ErrorCode: 5 [ text ] ", with the raw number kept beside the
                // looked-up text.
                deta += string.Format(CultureInfo.CurrentCulture, "{0}: {1}",
                    Pritatro.Common.JPDP_Resources.RMDeviceMontior.ErrorCode,
                    this.errorCode.ToString() + " [ " + errorString + " ] ");
            }
            // Assigning through the property raises DetailInfo only if the text actually changed.
            DetailInfo = deta;
        }

        /// <summary>
        /// Toggled by the view; CopyTo checks it to decide whether to rebuild the detail text.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return expanded;
            }
            set
            {
                if (expanded != value)
                {
                    expanded = value;
                    this.OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Maps the raw state to its display category via GuiStatusInfo.GetDisplayState; State
        /// raises this name whenever the state changes.
        /// </summary>
        public GuiStatusInfo.GUIDisplayState CurrentGUIState
        {
            get
            {
                return GuiStatusInfo.GetDisplayState(currentState);
            }
        }

        /// <summary>
        /// Parses the SiteId into WACNID, SystemID, ZoneId and SiteId
        /// </summary>
        /// <param name="siteId">site Id</param>
        /// <returns>formatted string into four values.</returns>
        private string ParseSiteId(string siteId)
        {
            // Starts from the unknown text. Empty ids, "0", the literal all-zero pattern and the
            // unknown text itself skip parsing and keep it.
            string siteIDString = Pritatro.Common.JPDP_Resources.RMDeviceMontior.SiteIdUnknown;
            if (!string.IsNullOrEmpty(siteId) && siteId != "site:asid.00000.000.00.0000" && siteId != Pritatro.Common.JPDP_Resources.RMDeviceMontior.SiteIdUnknown && siteId != "0")
            {
                try
                {
                    // Segments 1 to 4 after splitting on '.' are read as hexadecimal and shown in
                    // decimal; e.g. a segment "1A" is shown as 26, while an unparsable segment
                    // shows its zero placeholder instead.
                    string[] siteIdStrings = siteId.Split('.');
                    int result = 0;
                    // An id with fewer than five segments makes the index access throw, and the
                    // catch below turns that into the unknown text.
                    siteIDString = string.Format(CultureInfo.CurrentCulture, "{0}={1}, {2}={3}, {4}={5}, {6}={7}",
                        Pritatro.Common.JPDP_Resources.RMDeviceMontior.WACNID,
                        (int.TryParse(siteIdStrings[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result) ? result.ToString() : "00000"),
                        Pritatro.Common.JPDP_Resources.RMDeviceMontior.SystemId,
                        (int.TryParse(siteIdStrings[2], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result) ? result.ToString() : "000"),
                        Pritatro.Common.JPDP_Resources.RMDeviceMontior.ZoneId,
                        (int.TryParse(siteIdStrings[3], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result) ? result.ToString() : "00"),
                        Pritatro.Common.JPDP_Resources.RMDeviceMontior.SiteId,
                        (int.TryParse(siteIdStrings[4], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result) ? result.ToString() : "0000"));
                }
                catch
                {
                    siteIDString = Pritatro.Common.JPDP_Resources.RMDeviceMontior.SiteIdUnknown;  
                }
            }
            // Always returns one labelled line ending in a newline, whether parsing succeeded or
            // not.
            return string.Format(CultureInfo.CurrentCulture, "{0} : {1}\n", Pritatro.Common.JPDP_Resources.RMDeviceMontior.ASTROSite, siteIDString);
        }

        #endregion
    }

    /// <summary>
    /// Connected status event arguments
    /// </summary>
    public class BoolEventArgs : EventArgs
    {
        /// <summary>
        /// Carries a single connection flag to event subscribers.
        /// </summary>
        public BoolEventArgs(bool isConnected)
        {
            this.isConnected = isConnected;
        }

        /// <summary>
        /// The DataMember attribute marks this auto-property for data-contract serialization.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool isConnected
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Job data event arguments
    /// </summary>
    public class ObjectEventArgs : EventArgs
    {
        /// <summary>
        /// Carries one job payload typed as object, so receivers must cast it themselves.
        /// </summary>
        public ObjectEventArgs(object job)
        {
            this.job = job;
        }

        [System.Runtime.Serialization.DataMember]
        public object job
        {
            get;
            set;
        }
    }
}
