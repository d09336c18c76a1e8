namespace Pritatro.Common.Communication.AmpRequest.Models
{
    /// <summary>
    /// Type of action for the execute job descriptor.
    /// Only relevant to Execut job descriptor.
    /// </summary>
    public enum JobAction
    {
        /// <summary>
        /// No action. The normal mode when the job descriptor type is Get or Set.
        /// </summary>
        None = 0,

        /// <summary>
        /// Performs factory reset to the radio software for an on-premise radio device.
        /// On a hub-hosted system, this leads to undefined behavior.
        /// </summary>
        FactoryReset = 1,

        /// <summary>
        /// Performs radio reset to the radio software for an on-premise radio device.
        /// On a hub-hosted system, this leads to undefined behavior.
        /// </summary>
        RadioReset = 2,
    }
}
