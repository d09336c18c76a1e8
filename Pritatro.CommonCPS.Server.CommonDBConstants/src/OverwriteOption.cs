/*
 * Three overwrite choices with explicit values 0 to 2; Overwrite_Always is the default.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum OverwriteOption
    {
        Overwrite_Always = 0,
        Overwrite_FlashCode_NOChange = 1,
        Overwrite_Never = 2
    }
}
