/*
 * JobContainer subtype that records the client Uuid as a string, sent by data contract.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [DataContract(IsReference = true), Serializable]
    public class BatchOperationJobContainer : JobContainer
    {
        [DataMember]
        public string ClientUuid { get; set; }
    }
}
