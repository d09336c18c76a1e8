namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// The Proxy RunningMode
    /// </summary>
    public enum RunningMode
    {
        /// <summary>
        /// Running as service
        /// </summary>
        Service,

        /// <summary>
        /// Running as Console
        /// </summary>
        Console,

        /// <summary>
        /// Start from config mode
        /// </summary>
        Config
    }
}
