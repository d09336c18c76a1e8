using System;
using System.Net;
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

        /// <summary>
        /// The master's host name without its domain, as the monitor shows it; an IP address is
        /// returned as it is.
        /// </summary>
        public string GetShortMasterHostNameOrAddress()
        {
            if (string.IsNullOrEmpty(MasterHostNameOrAddress) || IPAddress.TryParse(MasterHostNameOrAddress, out _))
            {
                return MasterHostNameOrAddress;
            }
            return MasterHostNameOrAddress.Split('.')[0];
        }
    }
}
