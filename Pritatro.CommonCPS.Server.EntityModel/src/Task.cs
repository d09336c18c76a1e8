using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.Tasks
{
    /// <summary>
    /// A stored task of a job; TaskType holds a CommonDBConstants.TaskType value. It stands in a
    /// namespace of its own: in EntityModel itself it would clash with System.Threading.Tasks.Task
    /// in the files that import both.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class Task : IEntity
    {
        [DataMember]
        public int TaskType { get; set; }
    }
}
