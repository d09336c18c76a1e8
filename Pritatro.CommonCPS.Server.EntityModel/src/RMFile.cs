using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A file stored on the RM server: its length, the code that names its cached copy and its
    /// SHA-256 hash.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class RMFile : IEntity
    {
        [DataMember]
        public int? Length { get; set; }

        [DataMember]
        public string CacheCode { get; set; }

        [DataMember]
        public string HashCode { get; set; }
    }
}
