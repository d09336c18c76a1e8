/*
 * Flattens values held by several entities into one serializable row per radio: the radio, its
 * configuration and codeplug, its PCRRadioSystem record, a MatrixCodeplug and a job. Each property
 * except ProductFamily carries a SummaryFieldDefinition naming a source member and type.
 * ProductFamily has none and is typed as an enum, unlike the int? ProductFamily on Radio. Only
 * part of PCRRadioSystem appears here: ConvPersUUID, the true-record references, the channel plan
 * and the site list are left out.
 */
using System;
using System.Runtime.Serialization;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A entity class to summary all the information of DMR3 radio systems
    /// if we need refresh status in GUI in the future.
    /// Important: if we need add more attributes, MUST RE-GERNERATE dataBase.prototype.dec!!!!!!!!!!!!!!!!
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRRadioSystemSummary : IEntity
    {
        /// <summary>
        /// Radio Serial number, the serial number in data base and Mila.
        /// </summary>
        [DataMember]
        [SummaryFieldDefinition("SerialNumber", typeof(Radio))]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Use to show in in GUI.
        /// </summary>
        [DataMember]
        [SummaryFieldDefinition("Name", typeof(Configuration))]
        public string ConfigurationName { get; set; }

        /// <summary>
        /// Sourced from Codeplug, not from Configuration like ConfigurationName above.
        /// </summary>
        [DataMember]
        [SummaryFieldDefinition("ConfigurationUuid", typeof(Codeplug))]
        public Guid? ConfigurationUuid { get; set; }

        /// <summary>
        /// Meanwhile result can be compared directly
        /// </summary>
        [DataMember]
        public ProductFamily? ProductFamily { get; set; }

        [DataMember]
        [SummaryFieldDefinition("GroupUuid", typeof(Radio))]
        public Guid? GroupUuid { get; set; }

        /// <summary>
        /// Maps to the Uuid member of Radio under a different name.
        /// </summary>
        [DataMember]
        [SummaryFieldDefinition("Uuid", typeof(Radio))]
        public Guid? RadioUuid { get; set; }

        [DataMember]
        [SummaryFieldDefinition("RadioAlias", typeof(Codeplug))]
        public String RadioAlias { get; set; }

        /// <summary>
        /// From here through CodeplugUuid, every property except SUId names a PCRRadioSystem member
        /// with the same name and type as itself.
        /// </summary>
        [DataMember]
        [SummaryFieldDefinition("DMR3SystemUUID", typeof(PCRRadioSystem))]
        public string DMR3SystemUUID { get; set; }

        [DataMember]
        [SummaryFieldDefinition("NetworkId", typeof(PCRRadioSystem))]
        public int? NetworkId { get; set; }

        [DataMember]
        [SummaryFieldDefinition("DMR3SystemAlias", typeof(PCRRadioSystem))]
        public string DMR3SystemAlias { get; set; }

        [DataMember]
        [SummaryFieldDefinition("ConvPersAlias", typeof(PCRRadioSystem))]
        public string ConvPersAlias { get; set; }

        [DataMember]
        [SummaryFieldDefinition("SiteId", typeof(PCRRadioSystem))]
        public int? SiteId { get; set; }

        [DataMember]
        [SummaryFieldDefinition("SiteAlias", typeof(PCRRadioSystem))]
        public string SiteAlias { get; set; }

        /// <summary>
        /// Taken from RadioId on MatrixCodeplug, not from the SUId that PCRRadioSystem also has.
        /// </summary>
        [DataMember]
        [SummaryFieldDefinition("RadioId", typeof(MatrixCodeplug))]
        public int? SUId { get; set; }

        [DataMember]
        [SummaryFieldDefinition("DMR3AuthenticationKey", typeof(PCRRadioSystem))]
        public byte[] DMR3AuthenticationKey { get; set; }

        [DataMember]
        [SummaryFieldDefinition("MasterKey", typeof(PCRRadioSystem))]
        public byte[] MasterKey { get; set; }

        [DataMember]
        [SummaryFieldDefinition("DMR3FNEType", typeof(PCRRadioSystem))]
        public int? DMR3FNEType { get; set; }

        [DataMember]
        [SummaryFieldDefinition("RepeaterId", typeof(PCRRadioSystem))]
        public int? RepeaterId { get; set; }

        [DataMember]
        [SummaryFieldDefinition("RedundancyGroupId", typeof(PCRRadioSystem))]
        public int? RedundancyGroupId { get; set; }

        [DataMember]
        [SummaryFieldDefinition("ControllerRedundancyGroupId", typeof(PCRRadioSystem))]
        public int? ControllerRedundancyGroupId { get; set; }

        [DataMember]
        [SummaryFieldDefinition("ControllerId", typeof(PCRRadioSystem))]
        public int? ControllerId { get; set; }

        [DataMember]
        [SummaryFieldDefinition("NetWorkModel", typeof(PCRRadioSystem))]
        public int? NetWorkModel { get; set; }

        /// <summary>
        /// The source CodeplugUuid is the one PCRRadioSystem marks CompareIgnore.
        /// </summary>
        [DataMember]
        [SummaryFieldDefinition("CodeplugUuid", typeof(PCRRadioSystem))]
        public Guid? CodeplugUuid { get; set; }

        /// <summary>
        /// Null when no job status is set.
        /// </summary>
        [DataMember]
        [SummaryFieldDefinition("JobStatus", typeof(Job))]
        public JobStatus? JobStatus { get; set; }


    }
}
