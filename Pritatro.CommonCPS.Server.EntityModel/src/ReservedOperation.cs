/*
 * An Int64 flags enum holding only Deleted = 1, plus a plain enum of three reservable types.
 */
using System;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Flags]
    public enum ReservedOpertion : Int64
    {
        Deleted = 1,
    }

    public enum ReservedType
    {
        Radio,
        Template,
        Package
    }
}
