using System;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// The server's answer to a job status change: the job, its new status and row version.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class JobStatusUpdateResult
    {
        [DataMember]
        public Guid JobUuid { get; set; }

        [DataMember]
        public JobStatus JobStatus { get; set; }

        [DataMember]
        public byte[] Timestamp { get; set; }
    }
}
