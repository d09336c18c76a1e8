/*
 * Serializable result of a batch operation: an identifying Guid plus a list of OperationResult
 * items, which the first two constructors always start empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.CallBacks
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class BatchOpEventArg
    {
        [DataMember]
        public Guid operationIdentity { get; set; }

        [DataMember]
        public List<OperationResult> operationList { get; set; }

        public BatchOpEventArg()
        {
            operationList = new List<OperationResult>();
        }

        public BatchOpEventArg(Guid identity)
        {
            operationIdentity = identity;
            operationList = new List<OperationResult>();
        }

        /// <summary>
        /// Keeps the caller's list itself, so a null list stays null and later changes through
        /// either reference are seen by both.
        /// </summary>
        public BatchOpEventArg(Guid identity, List<OperationResult> list)
        {
            operationIdentity = identity;
            operationList = list;
        }
    }
}
