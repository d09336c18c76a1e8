namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Defines client types based on CurrentUserType values.  This code replaces code that is DCM specific sql/enumerator.
    /// </summary>
    public class RMClientType
    {

        /// <summary>
        /// RMC
        /// </summary>
        public const string RMC = "RMC";

        /// <summary>
        /// DP
        /// </summary>
        public const string DP = "DP";

        /// <summary>
        /// JP
        /// </summary> 
        public const string JP = "JP";
        
        /// <summary>
        /// RMServer
        /// </summary>
        public const string RMServer = "RMServer";

        /// <summary>
        /// JobServer
        /// </summary>
        public const string JobServer = "JobServer";

        /// <summary>
        /// RMServerUtility
        /// </summary>
        public const string RMServerUtility = "RMServerUtility";

        /// <summary>
        /// RMAPI
        /// </summary>
        public const string RMAPI = "RMAPI";

        /// <summary>
        /// Gets list of client types
        /// </summary>
        /// <returns>Array</returns>
        public string[] GetServiceTypeTypeList()
        {
            // Returns a new array on each call. JobServer and RMServerUtility are not in this
            // list, though GetClientTypeFromCurrentUserTypeName can return them.
            return new string[]
            {
                RMC,
                DP,
                JP,
                RMServer,
                RMAPI
            };
        }
    }
}
