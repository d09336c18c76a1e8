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
        Config,

        /// <summary>
        /// Names the command line sets: /console, /service, and no switch when a launcher starts it.
        /// </summary>
        ConsoleMode = Console,
        ServiceMode = Service,
        LaunchedMode = Config,

        /// <summary>
        /// No output to a launcher; Demo saves no settings.
        /// </summary>
        None,
        Demo
    }
}
