/*
 * Holds the relative request paths passed to the message constructors; some are extended with "/"
 * plus a name, such as appInventory/demo. Entries under certificate/ share that prefix.
 * appInventory, licenseInventory, fileCollection and config each serve both a GET and a POST, and
 * the HTTP method chosen by the message class tells them apart.
 */
namespace Pritatro.Common.Communication
{
    public class HttpWrapperConstants
    {
        public const string AppInventory = "appInventory";
        public const string LicenseInventory = "licenseInventory";
        public const string PackageFile = "packageFile";
        public const string Password = "password";
        public const string DeviceInventory = "deviceInventory";
        public const string Job = "job";
        public const string DeleteAppInventory = "deleteAppInventory";
        public const string TerminateSession = "terminateSession";
        public const string FactoryReset = "factoryReset";
        public const string DeviceFirmware = "deviceFirmware";
        public const string UninstallAllCA = "certificate/uninstallAllCACerts";
        public const string EnableAllSysCA = "certificate/enableAllSystemCACerts";
        public const string DisableAllSysCA = "certificate/disableAllSystemCACerts";
        public const string InstallCA = "certificate/installCACert";
        public const string ProvConfig = "config";
        public const string ProvVersion = "version";
        public const string ProvCFSHWID = "cfs_hardware_id";//CFS hardware ID
        public const string ProvUser = "updateuser";
        public const string ProvSerialNumber = "serial";
        public const string ProvSecurityMode = "get_mode";
        public const string ProvAliasId = "get_alias_id";
        public const string ProvAuthKey = "authKey";
        public const string ProvSecureMode = "secureAuth";
        public const string ProvInsecureMode = "resetAuth";
        public const string LMRCodeplug = "lmrCodeplug";
        public const string FileCollection = "fileCollection";
    }
}
