using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Base of the RM server's stored entities: each is known by its Uuid.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class IEntity
    {
        [DataMember]
        public Guid Uuid { get; set; }
    }
}
