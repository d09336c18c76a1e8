using System;

namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// The group a job kind belongs to.
    /// </summary>
    public enum JobTypCategory
    {
        ReadWrite,
        BatchOperation,
        DBMigration
    }

    /// <summary>
    /// Marks a JobType member with its category.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class JobTypeAttribute : Attribute
    {
        public JobTypeAttribute(JobTypCategory category)
        {
            Category = category;
        }

        public JobTypCategory Category { get; }
    }
}
