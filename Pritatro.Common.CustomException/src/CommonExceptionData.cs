using System.Runtime.Serialization;

namespace Pritatro.Common.CustomException
{
    /// <summary>
    /// Detail of the WCF fault (FaultException&lt;CommonExceptionData&gt;) the RM server raises:
    /// the error code of the failure.
    /// </summary>
    [DataContract]
    public class CommonExceptionData
    {
        [DataMember]
        public CommonErrorCode ErrorCode { get; set; }
    }
}
