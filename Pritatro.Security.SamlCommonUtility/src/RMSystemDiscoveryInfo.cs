namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Defines contract representing system discovery information for a specific RM Version.
    /// </summary> 
    public class RMSystemDiscoveryInfo
    {
        /// <summary>
        /// RMVersion in the format M.m.pppp
        /// </summary>
        public string RMVersion { get; set; }

        /// <summary>
        /// Gets host of the discovery server.
        /// </summary>
        public string DiscoveryServerHost { get; set; }

        /// <summary>
        /// Gets database connection information for the specified RM version.
        /// </summary>
        public RMDatabaseConnectionInfo DBConnectionInfo { get; set; }

        /// <summary>
        /// Gets UpgradePathInfo.
        /// </summary>
        public UpgradePathInfo UpgradePathInfo { get; set; }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public RMSystemDiscoveryInfo()
        {
            // Nested info objects are created up front so callers can set their fields without
            // null checks.
            this.DBConnectionInfo = new RMDatabaseConnectionInfo();
            this.UpgradePathInfo = new UpgradePathInfo();
        }
    }
}
