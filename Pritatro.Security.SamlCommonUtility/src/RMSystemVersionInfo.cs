namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Defines contract representing version information for a specified RM version.
    /// </summary>
    public class RMSystemVersionInfo
    {
        /// <summary>
        /// Gets rm version requested for running RM system
        /// </summary>
        public string RMVersion { get; set; }

        /// <summary>
        /// Gets rm update path
        /// </summary>
        public UpgradePathInfo UpgradePath { get; set; }
    } 
}
