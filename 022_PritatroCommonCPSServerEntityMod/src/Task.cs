using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A stored task of a job; TaskType holds a CommonDBConstants.TaskType value.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class Task : IEntity
    {
        [DataMember]
        public int TaskType { get; set; }
    }
}
