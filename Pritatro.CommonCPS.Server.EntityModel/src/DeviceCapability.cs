/*
 * Plain record of one device capability: an id, raw response bytes, an integer host-id marker and
 * a file URL.
 */
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Serializable]
    public class DeviceCapability : Pritatro.CommonCPS.Server.EntityModel.IEntity
    {
        [DataMember]
        public String ID { get; set; }

        [DataMember]
        public Byte[] Response { get; set; }

        [DataMember]
        public Int32 IsHostID { get; set; }

        [DataMember]
        public String FileUrl { get; set; }
    }
}
