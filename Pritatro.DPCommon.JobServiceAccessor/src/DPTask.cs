/*
 * Immutable pair of a task's Guid and its TaskType, both set once by the constructor and exposed
 * read-only.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.CommonUtility;
using System;

namespace Pritatro.DPCommon.JobServiceAccessor
{
    public class DPTask
    {
        public Guid Uuid { get; }
        public TaskType TaskType { get; }

        public DPTask(Guid uuid, TaskType taskType)
        {
            Uuid = uuid;
            TaskType = taskType;
        }
    }
}
