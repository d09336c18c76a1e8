/*
 * Comparison operators numbered 0 to 7, from LessThan through NotContains.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum Operator
    {
        LessThan,
        LessEqual,
        Equal,
        MoreEqual,
        MoreThan,
        Unequal,
        Contains,
        NotContains,
    }
}
