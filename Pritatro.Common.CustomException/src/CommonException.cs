using System;

namespace Pritatro.Common.CustomException
{
    /// <summary>
    /// The exception the project raises for a known failure; it carries a CommonErrorCode whose
    /// name is also the key of the code's text in the resources.
    /// </summary>
    public class CommonException : Exception
    {
        public CommonErrorCode ErrorCode { get; }

        public CommonException(CommonErrorCode code, string message = null, Exception inner = null)
            : base(message ?? code.ToString(), inner)
        {
            ErrorCode = code;
        }

        public CommonException(CommonErrorCode code, Exception inner)
            : this(code, null, inner)
        {
        }

        /// <summary>
        /// A failure with no code of its own is a general error.
        /// </summary>
        public CommonException(string message, Exception inner = null)
            : this(CommonErrorCode.GENERAL_ERROR, message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from the fault detail the server sent.
        /// </summary>
        public CommonException(CommonExceptionData data)
            : this(data.ErrorCode)
        {
        }

        /// <summary>
        /// Codes below ERROR_MIN_NUM are outcomes (a cancelled job, a state to retry later),
        /// not errors; from ERROR_MIN_NUM on a code is an error.
        /// </summary>
        public static bool IsError(CommonErrorCode errorCode)
        {
            return errorCode >= CommonErrorCode.ERROR_MIN_NUM;
        }
    }
}
