using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// The radio system a master site belongs to: its host, UDP port, key and network.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class SystemInfo
    {
        [DataMember]
        public string AuthenticationKey { get; set; }

        [DataMember]
        public string MasterHostNameOrAddress { get; set; }

        [DataMember]
        public string MasterUDPPort { get; set; }

        [DataMember]
        public bool IsDMR3System { get; set; }

        [DataMember]
        public int NetworkID { get; set; }
    }
}
