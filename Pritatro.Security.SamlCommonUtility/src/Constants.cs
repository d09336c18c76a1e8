namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Encapsulates COMMON CPS constants available to all assemblies
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// 0=username
        /// </summary>
        public const string NameTypeName = "Name";

        /// <summary>
        /// roles
        /// </summary>
        public const string RoleTypeName = "Role";

        /// <summary>
        /// 0=tpm id, 1=srk, 2=ek
        /// </summary>
        public const string AppIdTypeName = "AppId";

        /// <summary>
        /// 0=Proxy, 1=DataProgrammer, 2=RMC, 3=Checkin, 4=RMServer, 5=JobServer, 6=FpManager, 7=RMServerUtility
        /// </summary>
        public const string RelyingPartyTypeName = "RelyingPartyType";

        /// <summary>
        /// 0=hostname
        /// </summary>
        public const string HostnameTypeName = "Hostname";

        /// <summary>
        /// 0=username
        /// </summary>
        public const string UsernameTypeName = "Username";

        /// <summary>
        /// 0=windows, 1=certificate
        /// </summary>
        public const string AuthCredentialTypeName = "AuthCredentialTypeName";

        /// <summary>
        /// 0=onetimepassword
        /// </summary>
        public const string OneTimePasswordTypeName = "OneTimePasswordTypeName";

        /// <summary>
        /// 0=fingerprint
        /// </summary>
        public const string FingerprintTypeName = "FingerprintTypeName";

        /// <summary>
        /// 0=true/false
        /// </summary>
        public const string ActivatingName = "ActivatingName";

        /// <summary>
        /// 0=host sid
        /// </summary>
        public const string HostSidTypeName = "HostSidTypeName";

        /// <summary>
        /// 0=server host id
        /// </summary>
        public const string ServerHostIdTypeName = "ServerHostId";

        /// <summary>
        /// 0=system key
        /// </summary>
        public const string SystemKeyTypeName = "SystemKey";

        /// <summary>
        /// 0=permissions
        /// </summary>
        public const string PermissionTypeName = "Permission";

        /// <summary>
        /// 0=system key load
        /// </summary>
        public const string UploadSystemKeyPermision = "Allow upload of System Key to Server";

        /// <summary>
        /// Element name used for the claims collection; other members build claim type URIs from
        /// the names above.
        /// </summary>
        public const string ClaimsTypeName = "claims";

        /// <summary>
        /// Prefix paired with the claims element; changing it changes every value already written
        /// with it.
        /// </summary>
        public const string Prefix = "cps";

        public const string CustomTypeName = "Custom";

        /// <summary>
        /// Shared sentinel of -1 for callers that need a "not set" integer.
        /// </summary>
        public const int NEG_1 = -1;

        /// <summary>
        /// Error codes are compared as exact strings, so renaming a value breaks any peer that
        /// matches on it.
        /// </summary>
        public const string USER_NOT_ACTIVATED = "USER_NOT_ACTIVATED";

        /// <summary>
        /// MACHINE_NOT_ACTIVATED
        /// </summary>
        public const string MACHINE_NOT_ACTIVATED = "MACHINE_NOT_ACTIVATED";

        /// <summary>
        /// SYSTEM_KEY_ALREADY_EXISTS
        /// </summary>
        public const string SYSTEM_KEY_ALREADY_EXISTS = "SYSTEM_KEY_ALREADY_EXISTS";

        /// <summary>
        /// SECURITY_TOKEN_REQUEST_WAS_DENIED
        /// </summary>
        public const string SECURITY_TOKEN_REQUEST_WAS_DENIED = "SECURITY_TOKEN_REQUEST_WAS_DENIED";

        /// <summary>
        /// FINGERPRINT_VALIDATE_FAILED
        /// </summary>
        public const string FINGERPRINT_VALIDATE_FAILED = "FINGERPRINT_VALIDATE_FAILED";

        /// <summary>
        /// http://schemas.xmlsoap.org/ws/2005/05/Identity/claims
        /// </summary>
        public const string SystemClaimsNamspace = "http://schemas.xmlsoap.org/ws/2005/05/Identity/claims";

        /// <summary>
        /// http://schemas.xmlsoap.org/ws/2005/05/Identity/claims/Name
        /// </summary>
        public const string SystemClaimTypeName = "http://schemas.xmlsoap.org/ws/2005/05/Identity/claims/Name";

        /// <summary>
        /// http://commoncps/RMIdP/sts
        /// </summary>
        public const string StsNamespace = "http://commoncps/RMIdP/sts";

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims
        /// </summary>
        public const string StsClaimNamespace = "http://commoncps/RMIdP/sts/claims";

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/AppId
        /// </summary>
        public const string StsClaimTypeAppId = "http://commoncps/RMIdP/sts/claims/AppId";

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/RelyingPartyType
        /// </summary>
        public const string StsClaimRelyingPartyType = "http://commoncps/RMIdP/sts/claims/RelyingPartyType";

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/Hostname
        /// </summary>
        public const string StsClaimTypeHostname = "http://commoncps/RMIdP/sts/claims/Hostname";

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/Username
        /// </summary>
        public const string StsClaimTypeUsername = "http://commoncps/RMIdP/sts/claims/Username";

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/AuthCredentialTypeName
        /// </summary>
        public const string StsClaimTypeAuthCredentialType = "http://commoncps/RMIdP/sts/claims/AuthCredentialTypeName";

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/OneTimePasswordTypeName
        /// </summary>
        public const string StsClaimTypeOneTimePassword = "http://commoncps/RMIdP/sts/claims/OneTimePasswordTypeName";

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/FingerprintTypeName
        /// </summary>
        public const string StsClaimTypeFingerprint = "http://commoncps/RMIdP/sts/claims/FingerprintTypeName";

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/ActivatingName
        /// </summary>
        public const string StsClaimTypeActivating = "http://commoncps/RMIdP/sts/claims/ActivatingName";

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/HostSidTypeName
        /// </summary>
        public const string StsClaimTypeHostSid = "http://commoncps/RMIdP/sts/claims/HostSidTypeName";

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/ServerHostId
        /// </summary>
        public const string StsClaimTypeServerHostId = "http://commoncps/RMIdP/sts/claims/ServerHostId";
        
        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/Role
        /// </summary>
        public const string StsClaimTypeRole = StsClaimNamespace + "/" + RoleTypeName;

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/Permission
        /// </summary>
        public const string StsClaimTypePermission = StsClaimNamespace + "/" + PermissionTypeName;

        /// <summary>
        /// http://commoncps/RMIdP/sts/claims/SystemKey
        /// </summary>
        public const string StsClaimTypeSystemKey = StsClaimNamespace + "/" + SystemKeyTypeName;

        /// <summary>
        /// rm://discovery
        /// </summary>
        public const string DiscoveryNamespace = "rm://discovery";

        /// <summary>
        /// CompatibleClients
        /// </summary>
        public const string COMPATIBLE_CLIENTS = "CompatibleClients";

        /// <summary>
        /// CompatibleClient
        /// </summary>
        public const string COMPATIBLE_CLIENT = "CompatibleClient";

        /// <summary>
        /// host
        /// </summary>
        public const string HOST = "host";

        /// <summary>
        /// websocketEnabled
        /// </summary>
        public const string WEBSOCKET_ENABLED = "websocketEnabled";

        /// <summary>
        /// Type
        /// </summary>
        public const string TYPE = "type";

        /// <summary>
        /// rmversion
        /// </summary>
        public const string RM_VERSION = "rmversion";

        /// <summary>
        /// minrmversion
        /// </summary>
        public const string MIN_RM_VERSION = "minrmversion";

        /// <summary>
        /// maxrmversion
        /// </summary>
        public const string MAX_RM_VERSION = "maxrmversion";

        /// <summary>
        /// excludedrmversions
        /// </summary>
        public const string EXCLUDED_RM_VERSIONS = "excludedrmversions";

        /// <summary>
        /// ID
        /// </summary>
        public const string ID = "id";

        /// <summary>
        /// Info
        /// </summary>
        public const string INFO = "info";

        /// <summary>
        /// utcticks
        /// </summary>
        public const string UTC_TICKS = "utcticks";

        /// <summary>
        /// Server
        /// </summary>
        public const string SERVER = "server";

        /// <summary>
        /// Endpoints
        /// </summary>
        public const string END_POINTS = "Endpoints";

        /// <summary>
        /// ServiceEndpoint
        /// </summary>
        public const string SERVICE_ENDPOINT = "ServiceEndpoint";

        /// <summary>
        /// Metadata
        /// </summary>
        public const string SERVICE_METADATA = "Metadata";

        /// <summary>
        /// autoupdate
        /// </summary>
        public const string AUTOUPDATE = "autoupdate";

        /// <summary>
        /// Status
        /// </summary>
        public const string STATUS = "status";

        /// <summary>
        /// instance
        /// </summary>
        public const string INSTANCE = "instance";

        /// <summary>
        /// dbname
        /// </summary>
        public const string DBNAME = "dbname";

        /// <summary>
        /// address
        /// </summary>
        public const string ADDRESS = "address";

        /// <summary>
        /// contract
        /// </summary>
        public const string CONTRACT = "contract";

        /// <summary>
        /// DiscoveryServiceMap
        /// </summary>
        public const string DISCOVERY_SERVICE_MAP = "DiscoveryServiceMap";

        /// <summary>
        /// DatabaseConnection
        /// </summary>
        public const string DATABASE_CONNECTION = "DatabaseConnection";

        /// <summary>
        /// ServerInfo
        /// </summary>
        public const string SERVER_INFO = "ServerInfo";

        /// <summary>
        /// VersionInfo
        /// </summary>
        public const string VERSION_INFO = "VersionInfo";

        /// <summary>
        /// DbConnectionInfo
        /// </summary>
        public const string DB_CONNECTION_INFO = "DbConnectionInfo";

        /// <summary>
        /// UpgradePath
        /// </summary>
        public const string UPGRADE_PATH = "UpgradePath";

        /// <summary>
        /// Online
        /// </summary>
        public const string ONLINE = "Online";

        /// <summary>
        /// Offline
        /// </summary>
        public const string OFFLINE = "Offline";

        /// <summary>
        /// :
        /// </summary>
        public const char CONTRACT_NAMESPACE_DELIMITER = ':';

        /// <summary>
        /// RMServer
        /// </summary>
        public const string RMSERVER = "RMServer";

        /// <summary>
        /// RMJobServer
        /// </summary>
        public const string JOBSERVER = "RMJobServer";

        /// <summary>
        /// Block size of RM file uploads and downloads (300K)
        /// </summary>
        public const int RMFILE_BLOCK_SIZE = 300 * 1024;
    }
}
