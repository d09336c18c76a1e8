namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// The state of a job on the RM server. The values up to JOB_STATUS_CODEPLUG_DOWNLOADED are
    /// the server's; add new states only at the end.
    /// </summary>
    [System.Serializable]
    public enum JobStatus
    {
        JOB_STATUS_PENDING,
        JOB_STATUS_RUNNING,
        JOB_STATUS_PERFORMED,
        JOB_STATUS_FAILED,
        JOB_STATUS_EXPIRED,
        JOB_STATUS_CANCELED,
        JOB_STATUS_CREATED,
        JOB_STATUS_SCHEDULED,
        JOB_STATUS_TRANSFERRED,
        JOB_STATUS_TRANSFERRED_10,
        JOB_STATUS_TRANSFERRED_20,
        JOB_STATUS_TRANSFERRED_30,
        JOB_STATUS_TRANSFERRED_40,
        JOB_STATUS_TRANSFERRED_50,
        JOB_STATUS_TRANSFERRED_60,
        JOB_STATUS_TRANSFERRED_70,
        JOB_STATUS_TRANSFERRED_80,
        JOB_STATUS_TRANSFERRED_90,
        JOB_STATUS_TRANSFERRED_99,
        JOB_STATUS_CODEPLUG_DOWNLOADED,

        /// <summary>
        /// Short names the device programmer uses for the same states.
        /// </summary>
        PENDING = JOB_STATUS_PENDING,
        RUNNING = JOB_STATUS_RUNNING,
        Servicing = JOB_STATUS_RUNNING,
        Transferred = JOB_STATUS_TRANSFERRED,

        /// <summary>
        /// States of a cancel by the user and of the firmware download steps.
        /// </summary>
        JOB_STATUS_CANCELED_BY_USER = 20,
        DownloadStartedToRadio,
        FwdlDownloadedToRadio,
        FwdlUploadStarted,
        FwdlJobUploaded,
        FwdlJobAppliedSuccessfully,
        FwdlJobCompletedSuccessfully,
        FwdlUpdateTalkgroupXcmpCompleted,
        FwdlJobReapplySuccessful,
        FwdlJobReapplyFailed,
        FwdlDownloadFailedAndRollbackStarted,
        FwdlJobReverted
    }
}
