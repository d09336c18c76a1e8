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
        PBBRadioDeleted
    }
}
