/*
 * Holds name suffixes for job files. JobSummary_Ext is built from the JobSummary type's name, so
 * it follows that type, and three of the values are writable static fields rather than constants.
 */
namespace Pritatro.Executor.CommonUtility
{
    public class TestConstants
    {
        public static string OffP_Ext_LastPBA = ".LastPBA";
        public static string JobSummary_Ext = "." + typeof(Pritatro.CommonCPS.Server.EntityModel.JobSummary).Name;
        public static string OffP_Ext_Canceled = ".JobCancelled";
        public const string OffP_Ext_RollbackJob = ".RollbackJob";
        public const string OffP_Ext_Executing = ".Executing";
        public const string OffP_Ext_PendingDP = ".PendingDP";
        public const string OffP_Ext_GetJobSummaryForDP = "_GetJobSummaryForDP";
    }
}
