namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// RMServiceType
    /// </summary>
    public class RMServiceType
    {
        /// <summary>
        /// RMDiscoveryServer
        /// </summary>
        public const string RMDiscoveryServer = "RMDiscoveryServer";

        /// <summary>
        /// RMServer
        /// </summary>
        public const string RMServer = "RMServer";

        /// <summary>
        /// JobServer
        /// </summary>
        public const string RMJobServer = "JobServer";

        /// <summary>
        /// DataServer
        /// </summary>
        public const string RMDataServer = "DataServer";

        /// <summary>
        /// RMTestService
        /// </summary>
        public const string RMTestService = "RMTestService";

        /// <summary>
        /// Gets list of service types
        /// </summary>
        /// <returns>Array</returns>
        public string[] GetServiceTypeTypeList()
        {
            // Returns a new array on each call, so callers may change it freely. RMJobServer and
            // RMDataServer hold "JobServer" and "DataServer", not their field names.
            return new string[]
            {
                RMDiscoveryServer,
                RMServer,
                RMJobServer,
                RMDataServer,
                RMTestService
            };
        }
    }
}
