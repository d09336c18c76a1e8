/*
 * Summary of one system as a serializable data contract: a radio count plus nullable id, name,
 * type, subtype, home WACN id and a nullable flag. Because IsReference is set, a shared instance
 * is written once and referred back to.
 */
using System;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Common;
using Pritatro.CommonCPS.CommonContract;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;


namespace Pritatro.CommonCPS.Server.EntityModel {
    [Serializable]
    [DataContract(IsReference = true)]
    public class APXSystemInfoSummary : CloneableObj {

        /// <summary>
        /// This is the only non-nullable member, so an unset count reads as 0 rather than null.
        /// </summary>
        [DataMember]
        public int RadioCount { get; set; }

        [DataMember]
        public Int32? SystemId { get; set; }

        [DataMember]
        public string SystemName { get; set; }

        [DataMember]
        public Int32? SystemSubType { get; set; }

        [DataMember]
        public Int32? SystemType { get; set; }

        [DataMember]
        public Int32? HomeWacnId { get; set; }

        [DataMember]
        public Boolean? AskRequired { get; set; }
    }
}
