namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// This enum type indicates the work item status of a job.
    /// </summary>
    public enum WorkListItemStatus
    {
        /// <summary>
        /// After finishing downloading and getting the job information, the job status is set to Waiting
        /// </summary>
        Waiting = 0,
        
        /// <summary>
        /// After the job is successfully readed, the work item will move to done queue, then the job status is set to PullOut,
        /// then the corresponding radio job execution thread will know that the job is readed and could stop the E2E operation
        /// on behalf of CPS.
        /// </summary>
        PullOut,

        /// <summary>
        /// This status means that the job has been deleted and the corresponding radio execution thread shoud stop execution and do nothing
        /// </summary>
        Deleted,

        /// <summary>
        /// The work item been move done queue above, but the work item need to be deleted, so use this
        /// status, remove it from done queue, then drop it.
        /// </summary>
        PullOutButDelete,

        /// <summary>
        /// This status means that the job has been deleted and the corresponding radio execution thread should stop execution and do nothing
        /// This state is used when job import/export from offline - management view
        /// </summary>
        Delete_AsOfflineJobImportExport,

        /// <summary>
        /// Names the work item manager uses: new items are Ready and wait for dispatch as WAITING;
        /// FINISHED items are ended as CriticalData.
        /// </summary>
        WAITING = Waiting,
        Ready = Waiting,
        FINISHED = 5,
        CriticalData = FINISHED,
        EXECUTING,
        FINISHING,
        Null,
        AbortJobASAP,
        Excution_Failed,
        Excution_Canceled,
        Reconstructed
    }
}
