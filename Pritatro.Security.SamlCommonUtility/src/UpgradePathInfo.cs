namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Defines contract containing update path information for a specified RM version.
    /// </summary>
    public class UpgradePathInfo
    {
        /// <summary>
        /// Gets rm version requested for running RM system
        /// </summary>
        public string RMVersion { get; set; }

        /// <summary>
        /// Gets svalue indicating whether auto update is enabled
        /// </summary>
        public string AutoUpdate { get; set; }
    }  
}
