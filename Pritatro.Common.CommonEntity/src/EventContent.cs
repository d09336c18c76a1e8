namespace Pritatro.Common.CommonEntity
{
    public enum EventContent
    {
        /// <summary>
        /// Actions carried by a client event; StartJob is 0, so it is the default value.
        /// </summary>
        StartJob = 0,
        CancelJob,
        DeleteJob,
        OTAPKeyChange,
        PBBPasswordChange,
        PBBRadioDeleted,

        /// <summary>
        /// Names the controller reads: a job event left at the default is a new job, a cancel is
        /// a cancel request. The others are set by the server callback handler.
        /// </summary>
        EVT_NEW_JOB_ARRIVED = StartJob,
        DP_JOB_REQ_CANCEL = CancelJob,
        DP_JOB_CNT_REQ_FW_UPDATE = 6,
        ModelNode,
        CruncherJobCompleted,
        ProgrammerProgress,
        Disconnect
    }
}
