namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// This enum types tell the radio status.
    /// </summary>
    public enum DeviceStatus
    {
        /// <summary>
        /// Device status tells that the radio is in idle, we can use it for proxy inner operation or job processing
        /// </summary>
        Idle = 0,

        /// <summary>
        /// The device is in processing a job.
        /// </summary>
        InProcessing,

        /// <summary>
        /// Names the proxy core uses for the same states, and a state not known yet.
        /// </summary>
        Ready = Idle,
        InWork = InProcessing,
        ISBUSY = InProcessing,
        Unknown,
    }
}
