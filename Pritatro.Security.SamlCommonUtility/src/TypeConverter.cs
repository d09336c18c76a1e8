namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Encapsulates utility for translating type names
    /// </summary>
    public static class TypeConverter
    {
        /// <summary>
        /// GetServerScopeFromServiceTypeName
        /// </summary>
        /// <param name="name">name</param>
        /// <returns>string</returns>
        public static string GetServerScopeFromServiceTypeName(string name)
        {
            // Contains is case-sensitive and ordinal, and the first matching check wins, so the
            // order of checks decides overlapping names. A null name throws
            // NullReferenceException.
            if (name.Contains("RMDiscoveryServer"))
            {
                return ServerScope.RMDiscoveryServer;
            }

            if (name.Contains("RMServer"))
            {
                return ServerScope.RMServer;
            }

            if (name.Contains("DataServer"))
            {
                return ServerScope.RMDataServer;
            }

            // A name such as "RMJobServer" matches none of the earlier checks and reaches this
            // one, giving the RMJobServer scope.
            if (name.Contains("JobServer"))
            {
                return ServerScope.RMJobServer;
            }

            if (name.Contains("RMTestService"))
            {
                return ServerScope.RMTestService;
            }

            // Returned for names with no known substring, including wrong case, for example
            // "rmserver".
            return null;
        }

        /// <summary>
        /// GetServiceTypeFromServerScope
        /// </summary>
        /// <param name="scope">scope</param>
        /// <returns>string</returns>
        public static string GetServiceTypeFromServerScope(string scope)
        {
            // Equality here is exact and ordinal, so a scope with a trailing slash or different
            // case falls through to null.
            if (scope == ServerScope.RMDiscoveryServer)
            {
                return RMServiceType.RMDiscoveryServer;
            }

            if (scope == ServerScope.RMServer)
            {
                return RMServiceType.RMServer;
            }

            if (scope == ServerScope.RMJobServer)
            {
                return RMServiceType.RMJobServer;
            }

            if (scope == ServerScope.RMDataServer)
            {
                return RMServiceType.RMDataServer;
            }

            if (scope == ServerScope.RMTestService)
            {
                return RMServiceType.RMTestService;
            }

            return null;
        }
    }
}
