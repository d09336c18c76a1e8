namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// Result of a job query
    /// </summary>
    public enum JobQueryResult
    {
        /// <summary>
        /// NoJob is 0, so a default-initialized result means no job.
        /// </summary>
        NoJob = 0,
        HaveJob,
        NoManage,
        HasJob = HaveJob,
        NoManageRadio = NoManage
    }
}
