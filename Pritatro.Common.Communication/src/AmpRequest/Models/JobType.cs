namespace Pritatro.Common.Communication.AmpRequest.Models
{
    /// <summary>
    /// AMP command to perform.
    /// </summary>
    public enum JobType
    {
        /// <summary>
        /// Used to pull config package file from RU.
        /// Generally used by sw agent to get the radio software
        /// config package.
        /// </summary>
        Set = 0,

        /// <summary>
        /// Used to grasp device info from device.
        /// Generally used by sw agent to get info such as device env.
        /// </summary>
        Get,

        /// <summary>
        /// Used to execute command on device.
        /// Generally used by sw agent to request for software update,
        /// factory reset and device reset (if supported).
        /// </summary>
        Execute
    }
}
