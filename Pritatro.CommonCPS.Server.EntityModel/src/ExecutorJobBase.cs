using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A job as an executor sees it: the job's id and the server's row version of it.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ExecutorJobBase
    {
        [DataMember]
        public Guid JobUuid { get; set; }

        [DataMember]
        public byte[] TimeStamp { get; set; }
    }
}
