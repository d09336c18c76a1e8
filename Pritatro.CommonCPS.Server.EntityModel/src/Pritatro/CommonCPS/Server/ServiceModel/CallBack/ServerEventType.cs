namespace Pritatro.CommonCPS.Server.ServiceModel.CallBack
{
    using System;
    
    /// <summary>
    /// Members carry no explicit values, so each ID in the summaries below is just its position;
    /// inserting, removing or reordering a member shifts every later number. Because the type is
    /// serializable and sent to clients, both ends must share this exact order or a stored or
    /// transmitted value will decode as a different event. New kinds belong just before None so
    /// existing numbers stay fixed. None is last at 22, not 0, so default(ServerEventType) is
    /// JobCreated rather than None.
    /// </summary>
    [Serializable]
    public enum ServerEventType
    {
        /// <summary>
        /// ID = 0.
        /// </summary>
        JobCreated,

        /// <summary>
        /// ID = 1.
        /// </summary>
        JobChanged,

        /// <summary>
        /// ID = 2.
        /// </summary>
        JobDeleted,

        /// <summary>
        /// ID = 3.
        /// </summary>
        APXRadioSummaryChanged,

        /// <summary>
        /// ID = 4.
        /// </summary>
        APXRadioSummaryDeleted,

        /// <summary>
        /// ID = 5.
        /// </summary>
        MatrixRadioSummaryChanged,

        /// <summary>
        /// ID = 6.
        /// </summary>
        MatrixRadioSummaryDeleted,

        /// <summary>
        /// ID = 7.
        /// </summary>
        PBBRadioSummaryChanged,

        /// <summary>
        /// ID = 8.
        /// </summary>
        PBBRadioSummaryDeleted,

        /// <summary>
        /// ID = 9.
        /// </summary>
        BatchOpJobViewSummaryChanged,

        /// <summary>
        /// ID = 10.
        /// </summary>
        JobContainerSummaryCreated,

        /// <summary>
        /// ID = 11.
        /// </summary>
        JobContainerSummaryChanged,

        /// <summary>
        /// ID = 12.
        /// </summary>
        JobContainerSummaryDeleted,

        /// <summary>
        /// ID = 13.
        /// </summary>
        PropertyChanged,

        /// <summary>
        /// ID = 14.
        /// </summary>
        OTAPKeyChanged,

        /// <summary>
        /// ID = 15.
        /// </summary>
        DBMigrationEvent,

        /// <summary>
        /// ID = 16.
        /// </summary>
        ConversionEvent,

        /// <summary>
        /// ID = 17.
        /// </summary>
        DBSizeChangedEvent,

        /// <summary>
        /// ID = 18.
        /// </summary>
        OTAPKeyCreated,

        /// <summary>
        /// ID = 19.
        /// </summary>
        OTAPKeyDeleted,

        /// <summary>
        /// ID = 20.
        /// </summary>
        PBBRadioDeleted,

        /// <summary>
        /// ID = 21.
        /// </summary>
        PBBPasswordChanged,

        /// <summary>
        /// ID = 22.
        /// </summary>
        None
    }
}
