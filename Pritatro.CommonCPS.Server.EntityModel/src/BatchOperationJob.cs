/*
 * Job subtype that adds a free-text description, sent with object references kept.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [DataContract(IsReference = true), Serializable]
    public class BatchOperationJob : Job
    {
        [DataMember]
        public string JobDescription { get; set; }
    }
}
