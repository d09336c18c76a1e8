/*
 * Checks that DPExecutorUtility.IdentifyJobType derives the same job type from JobSummary task
 * summaries and from Task entities, where the task type is stored as an int.
 */
using System.Linq;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.Tasks;
using Pritatro.DPCommon.CommonUtility;
using Xunit;

namespace Pritatro.Tests.DataModel
{
    public class DPExecutorUtilityTests
    {
        /// <summary>
        /// Each case lists the expected type and then the tasks. A lone PROGRAM and READ with
        /// READ_CST both give RD, READ with RESET_REBOOT gives RDREBOOT, and a lone RESET_REBOOT
        /// gives NONE.
        /// </summary>
        [Theory]
        [InlineData(JobType.RD, TaskType.PROGRAM)]
        [InlineData(JobType.RD, TaskType.READ, TaskType.READ_CST)]
        [InlineData(JobType.RDREBOOT, TaskType.READ, TaskType.RESET_REBOOT)]
        [InlineData(JobType.READ_CST, TaskType.READ_CST)]
        [InlineData(JobType.NONE, TaskType.RESET_REBOOT)]
        public void A_jobs_task_list_names_its_job_type(JobType expected, params TaskType[] taskTypes)
        {
            var job = new JobSummary { Tasks = taskTypes.Select(t => new JobSummary.TaskSummary { TaskType = t }).ToList() };

            Assert.Equal(expected, DPExecutorUtility.IdentifyJobType(job.Tasks));
            Assert.Equal(expected, DPExecutorUtility.IdentifyJobType(taskTypes.Select(t => new Task { TaskType = (int)t })));
        }
    }
}
