/*
 * Change state of an object. Updated is 0, so an unset value reads as Updated.
 */
namespace Pritatro.CommonCPS.Server.EntityModel
{
    public enum ObjectStatus
    {
        Updated,
        Deleted,
        Added
    }
}
