namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Defines the scope name used in scope metadata matching
    /// </summary> 
    public class ScopeName
    {
        /// <summary>
        /// Type scope name used in scope metadata.
        /// </summary>
        public const string Type = "rm://discovery/type";

        /// <summary>
        /// RMVersion scope name used in scope metadata.
        /// </summary>
        public const string RMVersion = "rm://discovery/rmversion";

        /// <summary>
        /// Host scope name used in scope metadata.
        /// </summary>
        public const string Host = "rm://discovery/host";

        /// <summary>
        /// WebsocketEnabled scope name used in scope metadata.
        /// </summary>
        public const string WebsocketEnabled = "rm://discovery/websocketEnabled";

        /// <summary>
        /// Status scope name used in scope metadata.
        /// </summary>
        public const string Status = "rm://discovery/status";

        /// <summary>
        /// Info scope name used in scope metadata.
        /// </summary>
        public const string Info = "rm://discovery/info";
    }
}
