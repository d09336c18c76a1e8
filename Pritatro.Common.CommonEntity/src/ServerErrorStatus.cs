using Pritatro.Common.CustomException;

namespace Pritatro.Common.CommonEntity
{
	/// <summary>
	/// Describes the different types of server errors. 
	/// </summary>
	public enum ServerErrorType
	{
		/// <summary>
		/// No error
		/// </summary>
		NoError,

		/// <summary>
		/// Communication error with server
		/// </summary>
		CommunicationError,

		/// <summary>
		/// Failed to query job from server
		/// </summary>
		QueryJobException,

		/// <summary>
		/// Failed to download job information from server.
		/// </summary>
		DownloadPBAException,

		/// <summary>
		/// Failed to push job from pending queue to running queue at cruncher
		/// </summary>
		PushJobToRunningException,

		/// <summary>
		/// Failed to push job to pending queue at cruncher
		/// </summary>
		PushJobToPendingException,

		/// <summary>
		/// Failed to upload job for server.
		/// </summary>
		UploadException,

		SystemError,

		CpsProxyWSCheckError,

		OTHERS
	}

	/// <summary>
	/// The ServerErrorStatus class
	/// </summary>
	public class ServerErrorStatus
	{
        /// <summary>
        /// Constructor of server error status
        /// </summary>
		public ServerErrorStatus()
		{
            // ServerErrorCode keeps the default value of the enum when this constructor is used.
            this.ServerErrorType = ServerErrorType.NoError;
		}

		/// <summary>
		/// Constructor of server error status with server error type and error code
		/// </summary>
		/// <param name="type">error type</param>
		/// <param name="errCode">error code</param>
		public ServerErrorStatus(ServerErrorType type, CommonErrorCode errCode)
		{
			this.ServerErrorType = type;
			// Pairs the error category with the specific code; neither value is validated.
			ServerErrorCode=errCode;        
		}

		/// <summary>
		/// server errorType
		/// </summary>
		public ServerErrorType ServerErrorType { get; set; }

		/// <summary>
		/// Server Error Code
		/// </summary>
		public CommonErrorCode ServerErrorCode { get; set; }
      
	}
}
