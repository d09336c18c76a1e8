/*
 * Holds the marker text that ConfigFileManager writes into the OneTimePassword setting.
 */
namespace Pritatro.Common.CommonConfigFiles
{
    public static class ConfigUI_ConstString
    {
        public const string REGISTERED = "REGISTERED";
    }
}
