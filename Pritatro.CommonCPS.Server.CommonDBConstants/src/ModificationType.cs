/*
 * Each change kind is one bit (1, 2, 4, 8), so kinds can be ORed together.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum ModificationType
    {
        None = 0x0,
        CodeplugModified = 0x01,
        FirmwareModified = 0x02,
        LPModified = 0x4,
        VAModified = 0x8,
    }
}
