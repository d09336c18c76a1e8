namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Contains fields captured in the metadata of a service type endpoint.
    /// </summary>
    public class ServiceEndpointInfo
    {
        /// <summary>
        /// Gets rm version requested for service endpoint
        /// </summary>
        public string RMVersion { get; set; }

        /// <summary>
        /// Gets the status (online/offline)
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets the service type
        /// </summary>
        public string Type { get; set; }
        
        /// <summary>
        /// Gets the host
        /// </summary>
        public string Host { get; set; }
        
        /// <summary>
        /// Gets the port
        /// </summary>
        public string Port { get; set; }
    }
}
