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
    }
}
