/*
 * Summary of one radio as a serializable data contract: alias, status, serial number, system
 * count, uuid, template name and configuration name. IsReference makes the serializer keep shared
 * instances as references.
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
    public class APXSystemRadioInfoSummary : CloneableObj {

        [DataMember]
        public string RadioAlias { get; set; }

        [DataMember]
        public int? RadioStatus { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public int SystemCount { get; set; }

        /// <summary>
        /// This is a plain Guid rather than Guid?, so an unset radio reads as Guid.Empty.
        /// </summary>
        [DataMember]
        public Guid RadioUuid { get; set; }

        [DataMember]
        public string TemplateName { get; set; }

        [DataMember]
        public string ConfigurationName { get; set; }
    }
}
