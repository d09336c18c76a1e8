namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Defines client types.  This code replaces code that is DCM specific sql/enumerator.
    /// </summary>
    public class CurrentUserType
    {
        /// <summary>
        /// CPS
        /// </summary>
        public const string CPS = "{8442AEE9-C610-4FEB-8577-2977C98C6DE2}";

        /// <summary>
        /// PROXY
        /// </summary>
        public const string PROXY = "{FBE8DAE5-28F6-4854-A6C6-C1388FECFF6A}";

        /// <summary>
        /// CRUNCHER
        /// </summary>
        public const string CRUNCHER = "{63F60FC3-5285-4062-9230-78CF8AF47B84}";

        /// <summary>
        /// RMSERVER
        /// </summary>
        public const string RMSERVER = "{0F779104-6291-4621-B5BD-FF72D7161D8F}";

        /// <summary>
        /// RMSERVERUTILITY
        /// </summary>
        public const string RMSERVERUTILITY = "{1EA8321A-374A-4888-880A-70F4617F53E6}";

        /// <summary>
        /// JOBSERVER
        /// </summary>
        public const string JOBSERVER = "{9C00CBC0-0A69-4A17-B396-C8F96218EB42}";

        /// <summary>
        /// DBSERVER
        /// </summary>
        public const string DBSERVER = "{5177A281-6C74-4B5B-AD75-7C57CF2C56A3}";

        /// <summary>
        /// RMAPI
        /// </summary>
        public const string RMAPI = "{14E1F328-B516-4B96-8C3B-F5D0B72137B7}";
    }
}
