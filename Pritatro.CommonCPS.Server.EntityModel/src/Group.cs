/*
 * Holds a named radio group in a tree, with Uuid from IEntity; Parent and Children point at each
 * other, and IsReference lets the data contract serializer write that cycle without looping.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A radio group; groups form a tree.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class Group : IEntity
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Group Parent { get; set; }

        [DataMember]
        public List<Group> Children { get; set; }
    }
}
