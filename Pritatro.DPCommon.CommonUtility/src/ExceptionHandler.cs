/*
 * Decides whether an error code means a job cannot be updated: firmware without WUP support,
 * firmware too low or too high, or mixed firmware versions.
 */
using Pritatro.Common.CustomException;

namespace Pritatro.DPCommon.CommonUtility
{
    public class ExceptionHandler
    {
        public static bool NoWay2UpdateJob(CommonErrorCode errorCode)
        {
            return (errorCode == CommonErrorCode.E_FW_NOT_SUPPORT_WUP ||
                    errorCode == CommonErrorCode.E_COMMON_FW_EVER_TOO_LOW ||
                    errorCode == CommonErrorCode.E_COMMON_FW_EVER_TOO_HIGH ||
                    errorCode == CommonErrorCode.E_FW_MIXED_VERSION);
        }
    }
}
