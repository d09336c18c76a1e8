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
    }
}
