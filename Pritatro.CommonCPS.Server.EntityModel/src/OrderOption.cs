/*
 * Sort direction, where ASC is 0 and therefore the default value.
 */
namespace Pritatro.CommonCPS.Server.EntityModel
{
    public enum OrderOption
    {
        ASC,
        DESC
    }
}
