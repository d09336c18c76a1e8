using System;
using Pritatro.Common.CustomException;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Contain the status , error code , error message of the opeartion in BL
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class OperationResult
    {
        /// <summary>
        /// the unique ID of the Entity, maybe CODEPLUG , group , radio
        /// </summary>
        [DataMember]
        public Guid Uuid { get; set; }

        /// <summary>
        /// indicate the current operation succeed or failure
        /// </summary>
        [DataMember]
        public int Status { get; set; }

        /// <summary>
        /// Error code for the operation, reported alongside Status.
        /// </summary>
        [DataMember]
        public CommonErrorCode ErrorCode { get; set; }
        
    }
}
