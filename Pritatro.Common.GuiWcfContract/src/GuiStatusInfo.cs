/*
 * Describes one work item as the GUI shows it and maps each of its states to one of five display
 * states. Every GuiState member carries a GuiStateAttributes tag. GetDisplayState reads that tag
 * by reflection the first time a state is requested and keeps the answer in a static dictionary
 * shared by all instances. The GuiCurrentState setter and the JobTaskType getter together keep the
 * task type at NoJob while the state is NoManage or NoNewJob. Lists of these objects travel to
 * clients inside GuiItemChangedEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reflection;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.Common.GuiWcfContract
{
    //need Serializable attribute to store in Properties
    [Serializable]
    [DataContract]
    public class GuiStatusInfo
    {
        private Guid id;

        private GuiState guiCurrentState;

        private string deviceAlias;

        private string deviceId;

        private int progress;

        /// <summary>
        /// Both constructors first set this to the current UTC time; the full constructor then
        /// overwrites it with the value passed in.
        /// </summary>
        private DateTime createdTime;

        private DateTime jobCreatedTime;

        /// <summary>
        /// Stored as given; only the ModifiedTime getter converts it to UTC.
        /// </summary>
        private DateTime modifiedTime;

        private Int32 errCode;

        private string serialNumber;

        #region GUI show state

        /// <summary>
        /// The values are explicit, 0 to 4. InProcess is a second name for Processing (3), not a
        /// sixth state.
        /// </summary>
        public enum GUIDisplayState
        {
            Success=0,
            Failed=1,
            Warning=2,
            Processing=3,
            // The monitor's name for Processing.
            InProcess=Processing,
            // A row in this state has ended; the GUI manager drops it after the last notification.
            Finished=4,
        }

        /// <summary>
        /// Values count from 0 in declaration order. Canceled takes Cancelled's value, so the two
        /// are one state. Each member's GuiStateAttributes tag decides what GetDisplayState returns
        /// for it.
        /// </summary>
        public enum GuiState
        {
            //Execute Successful
            [GuiStateAttributes(GUIDisplayState.Success)]
            JobPerformed,

            //Operation Successful-This is a success state
            [GuiStateAttributes(GUIDisplayState.Success)]
            NoNewJob,
            
            //Failed
            [GuiStateAttributes(GUIDisplayState.Failed)]
            JobFailed,

            [GuiStateAttributes(GUIDisplayState.Failed)]
            GuiItemExpired,

            [GuiStateAttributes(GUIDisplayState.Failed)]
            LostConnnectionWithProxy,

            [GuiStateAttributes(GUIDisplayState.Failed)]
            FailToCacheUploadFailedFiles,


            //on processing
            [GuiStateAttributes(GUIDisplayState.Processing)]
            AwaitingUserConfirm,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            UserConfirmed,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            DownloadingFiles,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            ReadingDevice,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            WritingDevice,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            CommunicatingWithDevice,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            UploadingFiles,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            AwaitingDownloadingFiles,  

            [GuiStateAttributes(GUIDisplayState.Processing)]
            FinishDownloadingAndAwaitingExecutingJob,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            AwaitingUploadingFiles,


            //Warning
            [GuiStateAttributes(GUIDisplayState.Warning)]
            AttemptFailed,  

            [GuiStateAttributes(GUIDisplayState.Warning)]
            NoManage,  

            [GuiStateAttributes(GUIDisplayState.Warning)]
            CacheUploadFailedFiles,  

            [GuiStateAttributes(GUIDisplayState.Warning)]
            JobCanceled,  

            [GuiStateAttributes(GUIDisplayState.Warning)]
            ExcutedBeforeCanceled,  

            [GuiStateAttributes(GUIDisplayState.Warning)]
            JobExpired,

            [GuiStateAttributes(GUIDisplayState.Warning)]
            ExcutedBeforeExpired,  

            [GuiStateAttributes(GUIDisplayState.Warning)]
            PushJobToRunningByDP,  

            [GuiStateAttributes(GUIDisplayState.Warning)]
            DeleteBeforeExpired,  

            [GuiStateAttributes(GUIDisplayState.Warning)]
            QueryJobFail,  

            [GuiStateAttributes(GUIDisplayState.Warning)]
            DownLoadJobFail,  

            [GuiStateAttributes(GUIDisplayState.Warning)]
            SetJob2RunningFail,

            [GuiStateAttributes(GUIDisplayState.Warning)]
            JobDelete,

            [GuiStateAttributes(GUIDisplayState.Warning)]
            JobCancelledEventArrived,

            [GuiStateAttributes(GUIDisplayState.Warning)]
            JobExpiredEventArrived,

            [GuiStateAttributes(GUIDisplayState.Warning)]
            JobRunningEventArrived,

            [GuiStateAttributes(GUIDisplayState.Warning)]
            JobDeletedEventArrived,

            //On processing, as the job engine and the monitor name it
            [GuiStateAttributes(GUIDisplayState.Processing)]
            New,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            Start,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            Created,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            Queued,

            /// <summary>
            /// Enum names are case-sensitive, so QUEUED is a separate value from Queued, though
            /// both display as Processing.
            /// </summary>
            [GuiStateAttributes(GUIDisplayState.Processing)]
            QUEUED,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            Waiting,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            JobReceived,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            DeviceIdle,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            WORKITEM_STARTED,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            WORKITEM_CONFIRMED,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            Processing,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            InProgress,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            Reading,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            ReadVersion,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            RefreshUI,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            JobDownloadedToRadio,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            DeviceReconnected,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            JobSuspended,

            [GuiStateAttributes(GUIDisplayState.Processing)]
            JobResumed,


            /// <summary>
            /// It sits among processing states but is tagged Warning, so it displays like NoManage
            /// rather than like its neighbours.
            /// </summary>
            [GuiStateAttributes(GUIDisplayState.Warning)]
            NEW_NOMANAGEDRADIO,


            //Ended: the row is dropped once clients got it
            [GuiStateAttributes(GUIDisplayState.Finished)]
            Performed,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            Complete,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            Success,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            SucceedOnline,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            SucceedOffline,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            NoJob,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            Failed,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            Error,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            ErrorNoRetry,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            Transaction_Failed,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            JOCA_ERROR,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            COMPLETED_WITH_ERROR,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            JobBufferFull,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            NoService,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            BlockedOff,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            Cancelled,

            // The job engine sets Canceled; the GUI manager and the monitor read Cancelled.
            [GuiStateAttributes(GUIDisplayState.Finished)]
            Canceled = Cancelled,

            /// <summary>
            /// Counts on from Cancelled's value, because Canceled above reuses that value instead
            /// of taking a new one.
            /// </summary>
            [GuiStateAttributes(GUIDisplayState.Finished)]
            ServerCanceled,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            ServerExpired,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            ServerDeleted,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            ServerJobDeleted,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            Deleted,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            QueryJobServerCanceled,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            QueryJobServerExpired,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            QueryJobServerLocked,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            QueryJobServerFailed,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            DownloadJobServerFailed,

            [GuiStateAttributes(GUIDisplayState.Finished)]
            Terminated,
        }


        /// <summary>
        /// Cache shared by every instance. It starts empty, and GetDisplayState adds one entry for
        /// each state the first time that state is looked up.
        /// </summary>
        private static Dictionary<GuiState, GUIDisplayState> _mapState
            = new Dictionary<GuiState, GUIDisplayState>();

        /// <summary>
        /// It targets fields only, one tag per field, which fits enum members. A tag built with the
        /// parameterless constructor means Success.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
        public sealed class GuiStateAttributes : System.Attribute
        {
            public GuiStateAttributes()
            {
                this.GUIDisplayState = GUIDisplayState.Success; //default
            }
            public GuiStateAttributes(GUIDisplayState state)
            {
                this.GUIDisplayState = state;
            }
            public GUIDisplayState GUIDisplayState { get; set; }
        }

        /// <summary>
        /// Returns the cached value if there is one. Otherwise it finds the enum member by name,
        /// reads its tag, stores the result and returns it. Example: AttemptFailed is not cached at
        /// first; its name leads to a Warning tag, so Warning is stored and returned, and the next
        /// call is answered from the dictionary.
        /// </summary>
        public static GUIDisplayState GetDisplayState(GuiState state)
        {
            if (_mapState.ContainsKey(state))
            {
                return _mapState[state];
            }

            // Fallback when the member has no tag or reading the tag throws. The fallback is
            // cached too, so the lookup is not retried.
            GUIDisplayState guidState = GUIDisplayState.Success;
            Type enumType = typeof(GuiState);

            // For a value with two names, such as Cancelled and Canceled, GetEnumName returns one
            // of them. Both carry Finished, so the result is the same either way.
            string name = enumType.GetEnumName(state);
            MemberInfo[] memInfos = enumType.GetMember(name);
            try
            {
                // Only the first member is examined, because both branches below leave the loop.
                foreach (MemberInfo memberInfo in memInfos)
                {
                    GuiStateAttributes[] customAttributes =
                        (GuiStateAttributes[])memberInfo.GetCustomAttributes(
                               typeof(GuiStateAttributes), false);
                    if (customAttributes == null || customAttributes.Length == 0)
                    {
                        break;
                    }

                    guidState = customAttributes[0].GUIDisplayState;
                    break;
                }

            }
            catch (System.Exception)
            {
            }
            // Indexer assignment adds or replaces, so it does not throw if the key was added after
            // the check above.
            _mapState[state] = guidState;
            return guidState;
        }
        #endregion 

        //Job Task Type
        public enum TaskType
        {
            /// <summary>
            /// Values 0 to 8 in declaration order. NoJob is the value the state rule below forces.
            /// </summary>
            Read,
            Write,
            SwitchOver,
            WriteSwitchOver,
            NoJob,
            Unknown,
            Inventory,
            Copy,
            RMUpgrade
        }

        /// <summary>
        /// Read through JobTaskType, whose getter can overwrite this field with NoJob.
        /// </summary>
        private TaskType jobTaskType;

        /// <summary>
        /// Only createdTime gets a value here (the current UTC time); every other member keeps its
        /// default until it is set.
        /// </summary>
        public GuiStatusInfo()
        {
            this.createdTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Writes the fields directly, so the NoJob rule in the GuiCurrentState setter does not run
        /// here; the JobTaskType getter applies it on read instead. The createdTimeVal argument
        /// replaces the UTC time set on the first line.
        /// </summary>
        public GuiStatusInfo(Guid idVal, GuiState guiCurrStateVal, TaskType jobTaskTypeVal, string deviceAliasVal,
             string deviceIdVal, int progressVal, DateTime createdTimeVal, DateTime jobCreatedTimeVal, DateTime modifiedTimeVal,
             Int32 errCodeVal, string snVal, string modelNumberVal, ConnectionMethod connMethod, string jobNameVal, int  switchOverDelayMinVal,
             bool autoUpdateClientVal, string siteId)
        {
            this.createdTime = DateTime.UtcNow;

            this.id = idVal;
            this.guiCurrentState = guiCurrStateVal;
            this.jobTaskType = jobTaskTypeVal;
            this.deviceAlias = deviceAliasVal;
            this.deviceId = deviceIdVal;
            this.progress = progressVal;
            this.createdTime = createdTimeVal;
            this.jobCreatedTime = jobCreatedTimeVal;
            this.modifiedTime = modifiedTimeVal;
            this.errCode = errCodeVal;
            this.serialNumber = snVal;
            this.ModelNumber = modelNumberVal;
            this.ConnMethod = connMethod;
            this.JobName = jobNameVal;
            this.autoUpdateClient = autoUpdateClientVal;
            this.SiteId = siteId;
        }

        [DataMember]
        public Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        [DataMember]
        public GuiState GuiCurrentState
        {
            get
            {
                return this.guiCurrentState;
            }
            // Setting NoManage or NoNewJob also forces the task type to NoJob. Any other state
            // leaves the task type unchanged, so a NoJob set earlier stays.
            set
            {
                this.guiCurrentState = value;
                if (this.guiCurrentState == GuiState.NoManage || this.guiCurrentState == GuiState.NoNewJob)
                {
                    this.jobTaskType = TaskType.NoJob;
                }
            }
        }

        [DataMember]
        public TaskType JobTaskType
        {
            // Applies the same rule as the GuiCurrentState setter on every read and writes the
            // result back. This covers states the constructor assigned and task types set after
            // the state. Example: built with NoNewJob and Write, this returns NoJob and the field
            // becomes NoJob. Serialization reads this getter, so NoJob is what is sent.
            get
            {
                if (this.guiCurrentState == GuiState.NoManage || this.guiCurrentState == GuiState.NoNewJob)
                {
                    this.jobTaskType = TaskType.NoJob;
                }

                return this.jobTaskType;
            }
            // Stores any value, but while the state is NoManage or NoNewJob the getter returns
            // NoJob regardless.
            set
            {
                this.jobTaskType = value;
            }
        }

        [DataMember]
        public string DeviceAlias
        {
            get
            {
                return this.deviceAlias;
            }
            set
            {
                this.deviceAlias = value;
            }
        }

        [DataMember]
        public string DeviceId
        {
            get
            {
                return this.deviceId;
            }
            set
            {
                this.deviceId = value;
            }
        }

        /// <summary>
        /// No range is enforced; any int is stored and sent as is.
        /// </summary>
        [DataMember]
        public int Progress
        {
            get
            {
                return this.progress;
            }
            set
            {
                this.progress = value;
            }
        }

        [DataMember]
        public DateTime CreatedTime
        {
            get
            {
                return this.createdTime;
            }
            set
            {
                this.createdTime = value;
            }
        }

        [DataMember]
        public DateTime JobCreatedTime
        {
            get
            {
                return this.jobCreatedTime;
            }
            set
            {
                this.jobCreatedTime = value;
            }
        }

        [DataMember]
        public DateTime ModifiedTime
        {
            // Converted on every read. A Local value is shifted to UTC, an Unspecified value is
            // treated as local and shifted, and a Utc value is returned unchanged. CreatedTime and
            // JobCreatedTime get no such conversion.
            get
            {
                return this.modifiedTime.ToUniversalTime();
            }
            set
            {
                this.modifiedTime = value;
            }
        }

        [DataMember]
        public Int32 ErrCode
        {
            get
            {
                return this.errCode;
            }
            set
            {
                this.errCode = value;
            }
        }

        [DataMember]
        public string SN
        {
            get
            {
                return this.serialNumber;
            }
            set
            {
                this.serialNumber = value;
            }
        }

        [DataMember]
        public string ModelNumber { get; set; }

        [DataMember]
        public ConnectionMethod ConnMethod { get; set; }

        [DataMember]
        public string JobName { get; set; }

        [DataMember]
        public string SiteId { get; set; }

        private bool autoUpdateClient;

        [DataMember]
        public bool AutoUpdateClient
        {
            get { return autoUpdateClient; }
            set { autoUpdateClient = value; }
        }        
    }
}
