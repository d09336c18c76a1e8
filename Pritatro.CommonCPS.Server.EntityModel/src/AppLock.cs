/*
 * Data contract linking a job id to an entity id with an AppLockType value.
 */
using System;
using System.Runtime.Serialization;

using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel {

    [Serializable]
    [DataContract(IsReference = true)]
    public class AppLock {
        [DataMember]
        public Guid JobId { get; set; }

        [DataMember]
        public Guid EntityId { get; set; }

        [DataMember]
        public AppLockType Lock { get; set; }
    }
}
