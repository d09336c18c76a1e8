using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Base of the packages the RM server stores (firmware, language packs, voice announcements...).
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(ASTROPackage))]
    [KnownType(typeof(PCRPackage))]
    public class Package : IEntity
    {
        [DataMember]
        public Guid? FileUuid { get; set; }

        [DataMember]
        public DateTime? CreatedDate { get; set; }

        [DataMember]
        public DateTime? ModifiedDate { get; set; }
    }
}
