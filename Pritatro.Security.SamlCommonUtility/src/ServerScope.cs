namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Defines the fully qualified server scopes for each service type
    /// </summary>
    public class ServerScope
    {
        /// <summary>
        /// rm://discovery/type/RMDiscoveryServer
        /// </summary>
        public const string RMDiscoveryServer = "rm://discovery/type/RMDiscoveryServer";

        /// <summary>
        /// rm://discovery/type/RMServer
        /// </summary>
        public const string RMServer = "rm://discovery/type/RMServer";

        /// <summary>
        /// rm://discovery/type/RMJobServer
        /// </summary>
        public const string RMJobServer = "rm://discovery/type/RMJobServer";

        /// <summary>
        /// rm://discovery/type/RMDataServer
        /// </summary>
        public const string RMDataServer = "rm://discovery/type/RMDataServer";

        /// <summary>
        /// rm://discovery/type/RMTestService
        /// </summary>
        public const string RMTestService = "rm://discovery/type/RMTestService";
    }
}
