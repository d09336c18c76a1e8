namespace Pritatro.Common.Communication.AmpRequest.Models
{
    /// <summary>
    /// Type of files that the server can provide.
    /// Only one file can be provided as response to GET request parameters.
    /// If a FileType of Unknown is sent to the client, the client will ignore
    /// this file.
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// Unknown or not supported file type.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Config package for the device on where radio software is hosted.
        /// </summary>
        ConfigPackage,

        /// <summary>
        /// Firmware package for update.
        /// </summary>
        FwPackage,

        /// <summary>
        /// Get file package for update.
        /// </summary>
        GFP
    }
}
