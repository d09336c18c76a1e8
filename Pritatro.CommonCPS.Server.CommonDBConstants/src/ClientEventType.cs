namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// The kind of an event the RM server sends to its clients. ServerEventEntry.ToEventEntry maps
    /// a ServerEventType here by name, so every ServerEventType name stands here too.
    /// </summary>
    [System.Serializable]
    public enum ClientEventType
    {
        JobCreated,
        JobChanged,
        JobDeleted,
        APXRadioSummaryChanged,
        APXRadioSummaryDeleted,
        MatrixRadioSummaryChanged,
        MatrixRadioSummaryDeleted,
        PBBRadioSummaryChanged,
        PBBRadioSummaryDeleted,
        BatchOpJobViewSummaryChanged,
        JobContainerSummaryCreated,
        JobContainerSummaryChanged,
        JobContainerSummaryDeleted,
        PropertyChanged,
        OTAPKeyChanged,
        DBMigrationEvent,
        ConversionEvent,
        DBSizeChangedEvent,
        OTAPKeyCreated,
        OTAPKeyDeleted,
        PBBRadioDeleted,
        PBBPasswordChanged,
        None,

        /// <summary>
        /// A deleted job stops its work item as DELETE_JOB.
        /// </summary>
        DELETE_JOB = JobDeleted,
        CANCEL_JOB = 23,
        COMPLETE_JOB,
        Add,
        Delete,
        Checkin,
        CruncherJobCompleted,
        Programming,
        Reading,
        SessionTerminated
    }
}
