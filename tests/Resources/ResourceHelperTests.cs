using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.ResourceRepository;
using Xunit;

namespace Pritatro.Tests.Resources
{
    public class ResourceHelperTests
    {
        [Fact]
        public void ErrorRaisedByCodeReachesTheUserAsTheTextOfItsCode()
        {
            // RMServerUtility logs GetCommonErrorMessageByID(ex.Message) for a CommonException.
            var ex = new CommonException(CommonErrorCode.Mot_NamedPipeTaskFailure);
            Assert.Equal("The named pipe task failed.", ResourceHelper.GetCommonErrorMessageByID(ex.Message));

            // The monitor and the job pipeline look the code's name up in the resources.
            Assert.Equal("Moving the running OTAP job back to pending failed.",
                CommonCPS.ResourceRepository.Resources.ResourceManager.GetString(CommonErrorCode.GDS_ERR_MOVE_RUNNING_OTAP_JOB.ToString()));

            Assert.Equal("There is not enough disk space to download the update. 5 bytes are required.",
                ResourceHelper.GetCommonErrorMessageByID("RMSU_Error_NotEnoughDiskSpace", new[] { "5 bytes are required." }));
        }

        [Fact]
        public void FallsBackToTheId()
        {
            // No property of that name, or fewer arguments than the text's placeholders.
            Assert.Equal("NoSuchMessage", ResourceHelper.GetCommonErrorMessageByID("NoSuchMessage"));
            Assert.Equal("DP_Failed_To_Read_Device_Info",
                ResourceHelper.GetCommonErrorMessageByID("DP_Failed_To_Read_Device_Info", new[] { "123" }));
        }
    }
}
