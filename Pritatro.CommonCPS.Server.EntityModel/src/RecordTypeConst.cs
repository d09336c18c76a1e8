/*
 * Compile-time constant record type name, inlined into any code that uses it.
 */
namespace Pritatro.CommonCPS.Server.EntityModel
{
    public static class RecordTypeConst
    {
        public const string Configuration = "Configs";
    }
}
