/*
 * Internal marker attribute that can be applied only to properties, and only within this assembly.
 */
namespace Pritatro.CommonCPS.Server.EntityModel.DefineAttributes
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    class CompareIgnoreAttribute : Attribute
    {
    }
}
