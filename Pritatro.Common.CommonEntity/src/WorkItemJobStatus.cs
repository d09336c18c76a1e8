namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// Job status of a work item
    /// </summary>
    public enum WorkItemJobStatus
    {
        /// <summary>
        /// The job of BinaryBlock are ready to goes or are in progresssing
        /// </summary>
        Normal = 0,

        /// <summary>
        /// The binaryblock of job has been marked Cancel
        /// </summary>
        Cancel,

        /// <summary>
        /// The binaryblock of job has been marked Expired
        /// </summary>
        Expired,

        /// <summary>
        /// The job is running
        /// </summary>
        JobRuning,

        /// <summary>
        /// deleted, do not do anything and remove it from proxy.
        /// </summary>
        Delete,

        /// <summary>
        /// Names the processors use: a job not ended is a live job, not started yet; a cancel set
        /// by the work item manager is read back as Canceled, a radio failure as FAILED.
        /// </summary>
        LiveJob = Normal,
        NOTSTART = Normal,
        Canceled = Cancel,
        RADIO_JOB_CANCELED = Cancel,
        Deleted = Delete,
        FAILED = 5,
        RADIO_JOB_FAILED = FAILED,
        Failed,
        PARTIAL_SUCCESS,
        RADIO_JOB_COMPLETED,
    }
}
