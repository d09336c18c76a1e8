/*
 * Three field kinds, numbered 0 to 2 in declared order.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum OtarFieldType
    {
        OtarID,
        Profile,
        IndependentList,
    }
}
