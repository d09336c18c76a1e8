/*
 * Option statuses as int values 0 to 5, in declared order.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum OptionStatusEnum : int
    {
        CFS_DISABLED,
        FREE,
        CFS_ENABLED,
        New,
        Locked,
        Removed
    }
}
