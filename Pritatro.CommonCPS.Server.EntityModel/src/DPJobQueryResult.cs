using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// The server's answer for one radio of a job query: whether it manages the radio, and the
    /// radio's job if it has one.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class DPJobQueryResult
    {
        [DataMember]
        public bool IsManagedRadio { get; set; }

        [DataMember]
        public JobSummary JobSummary { get; set; }
    }
}
