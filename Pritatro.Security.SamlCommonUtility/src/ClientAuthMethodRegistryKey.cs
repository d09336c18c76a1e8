namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// ClientAuthMethodRegistryKey - stores the registry key where information about what authentication method was used
    /// </summary>
    public class ClientAuthMethodRegistryKey
    {
        /// <summary>
        /// Base path - SOFTWARE\\Pritatro\\CommonCPS
        /// </summary>
        public static string BasePath
        {
            // Subkey path under a registry hive; the hive itself is picked by the caller.
            get
            {
                return @"SOFTWARE\Pritatro\CommonCPS";
            }
        }
        
        /// <summary>
        /// RMCAuthenticationMethod
        /// </summary>
        public static string CPS
        {
            get
            {
                // Value name under BasePath that records how the RMC client authenticated.
                return "RMCAuthenticationMethod";
            }
        }

        /// <summary>
        /// ProxyAuthenticationMethod
        /// </summary>
        public static string PROXY
        {
            get
            {
                // Value name under BasePath that records how the proxy authenticated.
                return "ProxyAuthenticationMethod";
            }
        }

        /// <summary>
        /// CruncherAuthenticationMethod
        /// </summary>
        public static string CRUNCHER
        {
            get
            {
                // Value name under BasePath that records how the cruncher authenticated.
                return "CruncherAuthenticationMethod";
            }
        }
    }
}
