namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Defines contract containing database connection information for a specified RM database.
    /// </summary> 
    public class RMDatabaseConnectionInfo
    {
        /// <summary>
        /// Gets rm version of the database.
        /// </summary>
        public string RMVersion { get; set; }

        /// <summary>
        /// Gets host or DataSource where database is located. This is either RMDiscoveryServer host or concatenation of Host/Instance.
        /// </summary>
        public string Host { get; set; }
        
        /// <summary>
        /// Gets SQL Server instance name in order to build the datasource and an empty string if none exist.
        /// </summary>
        public string Instance { get; set; }

        /// <summary>
        /// Gets name of database.
        /// </summary>
        public string DBName { get; set; }
    }
}
