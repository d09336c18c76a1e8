using System.Collections.Generic;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Proxy.Model;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.ProxyCore
{
    /// <summary>
    /// Carries a server job's tasks over to the work item that runs them.
    /// </summary>
    public static class DPUtility
    {
        /// <summary>
        /// The job's tasks as the job service hands them on, each one logged.
        /// </summary>
        public static List<DPTask> OutputTaskDetails(IEnumerable<JobSummary.TaskSummary> tasks, ICommonLog logger)
        {
            List<DPTask> dpTasks = new List<DPTask>();
            if (tasks == null)
            {
                logger.Loging("The job has no task.", LogLevel.Warning);
                return dpTasks;
            }

            foreach (JobSummary.TaskSummary task in tasks)
            {
                logger.Loging(string.Format("Job task: [ {0} ] Task type: [ {1} ]", task.Uuid, task.TaskType), LogLevel.Info);
                dpTasks.Add(new DPTask(task.Uuid, task.TaskType));
            }

            return dpTasks;
        }

        /// <summary>
        /// Gives the work item one task entry per server task, in the server's order.
        /// </summary>
        public static AstroOtapProxyWorkObject TasksInfosTransfer(AstroOtapProxyWorkObject item, List<DPTask> tasks)
        {
            ProxyWorkObject.Tasks workTasks = new ProxyWorkObject.Tasks(tasks.Count);
            foreach (DPTask task in tasks)
            {
                workTasks.AddTask(new ProxyWorkObject.TaskContent(task.Uuid, ToTaskOpType(task.TaskType)));
            }
            item.Task = workTasks;
            return item;
        }

        /// <summary>
        /// The job summary and its tasks go onto the work item.
        /// </summary>
        public static void AssignJobInformationForWorkItem(AstroOtapProxyWorkObject workItem, JobSummary job, ICommonLog logger)
        {
            workItem.JobSummary = job;
            TasksInfosTransfer(workItem, OutputTaskDetails(job.Tasks, logger));
        }

        private static TaskOpType ToTaskOpType(TaskType taskType)
        {
            switch (taskType)
            {
                case TaskType.READ:
                case TaskType.ReadData:
                case TaskType.TASK_TYPE_CP_UPLOAD:
                    return TaskOpType.Read;
                case TaskType.PROGRAM:
                case TaskType.WriteData:
                case TaskType.TASK_TYPE_CP_OVERRIDE:
                    return TaskOpType.Write;
                case TaskType.TASK_TYPE_SW_UPGRADE:
                    return TaskOpType.Upgrade;
                case TaskType.RESET_REBOOT:
                    return TaskOpType.RESET_REBOOT;
                case TaskType.READ_CST:
                    return TaskOpType.READ_CST;
                case TaskType.COMPARE_SUMMARY:
                    return TaskOpType.READ_H;
                case TaskType.Provision:
                    return TaskOpType.Provision;
                default:
                    return TaskOpType.UnknownType;
            }
        }
    }
}
