/*
 * Pairs a required device Guid with a from-group and a to-group Guid, and either group Guid may be
 * null.
 */
namespace Pritatro.CommonCPS.Server.EntityModel.CallBacks
{
    using CommonDBConstants;
    using System;
    using System.Data.Linq.Mapping;
    using System.Runtime.Serialization;


    [Serializable]
    [DataContract(IsReference = true)]
    public class GroupRadioAssociationObjs
    {
        [DataMember]
        public Guid? GroupFromUuid { get; set; }
        [DataMember]
        public Guid? GroupToUuid { get; set; }
        [DataMember]
        public Guid DeviceUuid { get; set; }
    }


}
