/*
 * Contract for a work item. Its stage, error details, list status and job status are read-write,
 * while WorkID and JobUuid are read-only. It includes IResourceObject's two flags, and
 * AfterWorkItemCachedEventArg carries one after it is cached.
 */
using Pritatro.Common.CustomException;

namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// Work object interface
    /// </summary>
    public interface IWorkObject : IResourceObject
    {
        WorkStatus WorkStatus
        {
            get;
            set;
        }

        WorkGUID WorkID
        {
            get;
        }

        CommonErrorCode ErrorCode
        {
            get;
            set;
        }

        ServerErrorStatus ServerError
        {
            get;
            set;
        }

        WorkListItemStatus WorkListItemStatus
        {
            get;
            set;
        }

        WorkItemJobStatus JobStatus
        {
            get;
            set;
        }

        string JobUuid
        {
            get;
        }
    }
}
