using System;

namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// This enum type defines the status of the work item, , different work item status will be queued and dealed with differently
    /// </summary>
	[Serializable]
    public enum WorkStatus
    {
		/// <summary>
		/// QueryJobWorkItemProcessor status: work item has been just created
		/// </summary>
		QueryJobProcessor = 0,

        /// <summary>
        /// DownloadWorkItemProcessor status: the workobject goes through the downloadjobprocessor
        /// </summary>
        DownloadJobProcessor = 1,

        /// <summary>
        /// DownloadedWorkItemProcessor status: the workObject has been downlaod and is processed by downloadedJobProcessor
        /// </summary>
        ExecutionJobProcessor = 2,

        /// <summary>
        /// UploadWorkItemProcessor status: workobject is being uploaded by uploadJobProcessor
        /// </summary>
        UploadJobProcessor = 3,

		/// <summary>
		/// factory programming status: workobject is viewed factory programming in the productjobexecution
		/// </summary>
		FwdlExecutionJobProcessor = 4,

	} /* WorkStatus */
}
