/*
 * Holds a const action string. Callers compile its value in, so changing it means rebuilding them.
 */
namespace Pritatro.CommonCPS.Server.EntityModel
{
    public static class ServerConstants
    {
        public const string CustomExceptionAction = "http://PritatroRMServer/CustomExceptionAction";
    }
}
