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

        /// <summary>
        /// Names the processors and the work item manager use for the same stages: an item set
        /// under one of them is dispatched under another, so each stage's names share its value.
        /// </summary>
        Querying = QueryJobProcessor,
        QUERY_JOB = QueryJobProcessor,
        QueryJob = QueryJobProcessor,
        NEW_WORK = QueryJobProcessor,
        Downloading = DownloadJobProcessor,
        DOWNLOAD_READY = DownloadJobProcessor,
        DownloadJob = DownloadJobProcessor,
        InWork = DownloadJobProcessor,
        WORK_IN_PROCSSING = DownloadJobProcessor,
        // UPLOAD_READY: ready to write to the radio, which takes an execution slot; PROGRAM_RADIO:
        // the radio is programmed and its result, restored from the upload cache, waits for upload.
        Executing = ExecutionJobProcessor,
        UPLOAD_READY = ExecutionJobProcessor,
        AwaitingExecution = ExecutionJobProcessor,
        Uploading = UploadJobProcessor,
        PROGRAM_RADIO = UploadJobProcessor,
        SUCCESS = UploadJobProcessor,
        Pending = UploadJobProcessor,
        UploadingWaitingForResult = UploadJobProcessor,

        /// <summary>
        /// States outside the processing stages.
        /// </summary>
        WORK_DO_FINISHED = 5,
        FATAL_ERROR = 6,
        Processing = 7,
        PROCESSED = 8,
        RECEIVED = 9,

	} /* WorkStatus */
}
