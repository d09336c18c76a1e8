/*
 * Seven PCR versions numbered 0 to 6, with PCR260 first and as the default.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum PCRVersion
    {
        PCR260,
        PCR265,
        PCR270,
        PCR275,
        PCR280,
        PCR285,
        PCR290
    }
}
