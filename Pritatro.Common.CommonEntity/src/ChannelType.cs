namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// This enum type used to indicate the channel type.
    /// </summary>
    public enum ChannelType
    {
        /// <summary>
        /// The Main channel, the device connection was established at this channel
        /// </summary>
        MainChannel = 0,

        /// <summary>
        /// The Share data channel, the Non-Device connection data will be sent over this channel.
        /// </summary>
        ShareChannel = 1,

        /// <summary>
        /// The Data channel, be started for the GDS manual read and write
        /// </summary>
        DataChannel = 2,

        /// <summary>
        /// Names the RM server client opens channels under: the main (GUI) channel that takes
        /// callbacks, the shared pool the job calls use, and the data pool of the file transfers.
        /// </summary>
        Main = MainChannel,
        GUI = MainChannel,
        DPRPType = ShareChannel,
        RM = DataChannel,
        Share = ShareChannel,
        Data = DataChannel,
        HTTP = DataChannel,
        HTTPS = DataChannel
    }
}
