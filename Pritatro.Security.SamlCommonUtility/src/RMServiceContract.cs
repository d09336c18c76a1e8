namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// RMServiceContract
    /// </summary>
    public class RMServiceContract
    {
        /// <summary>
        /// ContractName = IRMServer
        /// </summary>
        public const string IRMServer = "IRMServer";

        /// <summary>
        /// ContractName = IJobServer
        /// </summary>
        public const string IJobServer = "IJobServer";

        /// <summary>
        /// RmDataServiceContract
        /// </summary>
        public const string IDataServer = "IDataServer";

        /// <summary>
        /// ContractName = IRMTestService
        /// </summary>
        public const string IRMTestService = "IRMTestService";

        /// <summary>
        /// IRmServiceMaintenance
        /// </summary>
        public const string IRMServiceMaintenance = "IRMServiceMaintenance";
    }
}
