/*
 * Names where a licence comes from; None is 0, which is also the default value.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum LicenseFrom
    {
        None = 0,
        FNO,
        FNP,
        Dongle
    }
}
