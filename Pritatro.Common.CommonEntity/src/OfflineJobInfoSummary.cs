using System;
using Pritatro.Common.JPDP_Resources;
using Newtonsoft.Json;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// Downlaod Status.
    /// </summary>
    [Serializable]
    public enum OfflineJobDownloadStatus
    {
        /// <summary>
        /// Available
        /// </summary>
        Available,

        /// <summary>
        /// Downloaded
        /// </summary>
        Downloaded,

        /// <summary>
        /// Waiting
        /// </summary>
        WaitingUpload,

        /// <summary>
        /// Canceled
        /// </summary>
        Canceled,

        /// <summary>
        /// DownloadFailed
        /// </summary>
        DownloadFailed,
    }

    
    /// <summary>
    /// Job type
    /// </summary>
    [Serializable]
    public enum OfflineJobType
    {
        /// <summary>
        /// No job type.
        /// </summary>
        Null = 0,

        /// <summary>
        /// Read type
        /// </summary>
        Read = 0x01,

        /// <summary>
        /// Write type
        /// </summary>
        Write = 0x02,

        /// <summary>
        /// Upgrade type
        /// </summary>
        Upgrade = 0x04,
    }

    /// <summary>
    /// The JobInfoSummary object.
    /// </summary>
    [Serializable]
    public class OfflineJobInfoSummary
    {
        /// <summary>
        /// Get or set the Job ID.
        /// </summary>
        public string JobUuid { get; set; }

		/// <summary>
		/// Get or set the job summary.
		/// </summary>
		public JobSummary JobSmmry { get; set; }
        
        /// <summary>
        /// Get or set the job comments.
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// Get or set the device ID.
        /// </summary>
        public string DeviceID { get; set; }

        /// <summary>
        /// Get or set the device serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Get or set the device radio alias.
        /// </summary>
        public string RadioAlias { get; set; }

        /// <summary>
        /// Get job name.
        /// </summary>
        public string JobName { get; set; }

        /// <summary>
        /// Get job type string.
        /// </summary>
        [JsonIgnore]
        public string JobTypeString
        {
            get
            {
                string s = string.Empty;
                // JobType holds OfflineJobType flags; for example 3 gives the read text followed
                // by the write text. Upgrade adds no text.
                if ((JobType & (int)OfflineJobType.Read) > 0)
                {
                    s += RMDeviceMontior.Read;
                }

                if ((JobType & (int)OfflineJobType.Write) > 0)
                {
                    s += RMDeviceMontior.Write;
                }

                return s;
            }
            // Empty setter, so assignments are ignored; the value is always computed from JobType.
            set
            {
            }
        }

        /// <summary>
        /// Get job download status string.
        /// </summary>
        [JsonIgnore]
        public string DownloadStatusString
        {
            get
            {
                string downloadStatus = string.Empty;
                // A status with no case here gives an empty string.
                switch (DownloadStatus)
                {
                    case OfflineJobDownloadStatus.Available:
                        downloadStatus = RMDeviceMontior.OffP_DownloadStatus_Avaliable;
                        break;
                    case OfflineJobDownloadStatus.Canceled:
                        downloadStatus = RMDeviceMontior.OffP_DownloadStatus_Canceled;
                        break;
                    case OfflineJobDownloadStatus.Downloaded:
                        downloadStatus = RMDeviceMontior.OffP_DownloadStatus_Downloaded;
                        break;
                    case OfflineJobDownloadStatus.DownloadFailed:
                        downloadStatus = RMDeviceMontior.OffP_DownloadStatus_DownloadFailed;
                        break;
                    case OfflineJobDownloadStatus.WaitingUpload:
                        downloadStatus = RMDeviceMontior.OffP_DownloadStatus_WaitingUpload;
                        break;
                }

                return downloadStatus;
            }
            set
            {
            }
        }

        /// <summary>
        /// Get/Set the job download status.
        /// </summary>
        public OfflineJobDownloadStatus DownloadStatus { get; set; }

        /// <summary>
        /// Get job status string.
        /// </summary>
        [JsonIgnore]
        public string JobStatusString
        {
            get
            {
                string jobStatus = string.Empty;

                // Checked in order: not started means pending, started but not ended means
                // running, ended means performed or failed depending on IsSucceeded.
                if (!IsDeviceOperationStarted)
                {
                    jobStatus = RMDeviceMontior.OffP_Status_JobPending;
                }
                else if (!IsDeviceOperationEnded)
                {
                    jobStatus = RMDeviceMontior.OffP_Status_JobRunning;
                }
                else if (IsSucceeded)
                {
                    jobStatus = RMDeviceMontior.OffP_Status_JobPerformed;
                }
                else
                {
                    jobStatus = RMDeviceMontior.OffP_Status_JobFailed;
                }

                return jobStatus;
            }
        }

        /// <summary>
        /// Get/Set the package name.
        /// </summary>
        public string PackageName
        {
            get; set;
        }

        /// <summary>
        /// Get/Set the full package name.
        /// </summary>
        public string FullPackageName
        {
            get; set;
        }

        /// <summary>
        /// Get job type.
        /// </summary>
        public int JobType
        {
            get; set;
        }

        /// <summary>
        /// Get the Waiting_Upload status flag.
        /// </summary>
        /// <returns>True if the job status is waiting upload.</returns>
        public bool IsJobWaitingUpload()
        {
            return this.DownloadStatus == OfflineJobDownloadStatus.WaitingUpload;
        }

        /// <summary>
        /// Device Operation is in-progress.
        /// </summary>
        public bool IsDeviceOperationStarted { get; set; }

        /// <summary>
        /// Device Operation is completed.
        /// </summary>
        [JsonIgnore]
        public bool IsDeviceOperationEnded
        {
            get
            {
                // Ending is inferred solely from the WaitingUpload download status.
                return this.IsJobWaitingUpload();
            }
        }

        /// <summary>
        /// Get/Set the job executed results.
        /// </summary>
        public bool IsSucceeded { get; set; }

        /// <summary>
        /// Overriden Function implementation
        /// </summary>
        /// <param name="obj">Obj</param>
        /// <returns>True if equals, else false if not.</returns>
        public override bool Equals(object obj)
        {
            if (base.Equals(obj))
            {
                return true;
            }

            // Falls back to comparing JobUuid; GetHashCode is based on JobUuid as well, so equal
            // summaries hash the same in a set or dictionary.
            return this.JobUuid == (obj as OfflineJobInfoSummary)?.JobUuid;
        }

        /// <summary>
        /// GetHashCode overriden function implementation.
        /// </summary>
        /// <returns>Hash code value.</returns>
        public override int GetHashCode()
        {
            return this.JobUuid?.GetHashCode() ?? 0;
        }
    }
}
