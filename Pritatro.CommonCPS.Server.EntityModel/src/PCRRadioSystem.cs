/*
 * Holds the DMR3 system settings attached to one MatrixCodeplug: network, site, unit, controller
 * and repeater IDs, keys, redundancy groups and channel plan text. The site list has no field of
 * its own; PCRDMR3Sites converts to and from the PCRDMR3SiteCmpBytes array through
 * ConfigurationDataModelUtils, so the byte array holds the state and the list is rebuilt on every
 * read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.EntityModel.DefineAttributes;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A entity class for DMR3System.
    /// In the future, we will add more different type of systems.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRRadioSystem : IEntity
    {
        [DataMember]
        public int? NetworkId { get; set; }

        [DataMember]
        public string DMR3SystemUUID { get; set; }

        [DataMember]
        public string DMR3SystemAlias { get; set; }

        [DataMember]
        public string ConvPersUUID { get; set; }

        [DataMember]
        public string ConvPersAlias { get; set; }

        [DataMember]
        public int? SiteId { get; set; }

        [DataMember]
        public string SiteAlias { get; set; }

        [DataMember]
        public int? SUId { get; set; }

        [DataMember]
        public int? ControllerId { get; set; }

        [DataMember]
        public byte[] DMR3AuthenticationKey { get; set; }

        [DataMember]
        public byte[] MasterKey { get; set; }

        [DataMember]
        public int? DMR3FNEType { get; set; }

        [DataMember]
        public int? RepeaterId { get; set; }

        [DataMember]
        public int? RedundancyGroupId { get; set; }

        [DataMember]
        public int? ControllerRedundancyGroupId { get; set; }

        /// <summary>
        /// CodeplugUuid is the only property here marked CompareIgnore.
        /// </summary>
        [DataMember]
        [CompareIgnore]
        public Guid? CodeplugUuid { get; set; }

        [DataMember]
        public string RefTrueRecordUUID_DMR3System { get; set; }

        [DataMember]
        public string RefTrueRecordUUID_DMR3Site { get; set; }

        [DataMember]
        public string RefTrueRecordUUID_DMR3Channel { get; set; }

        [DataMember]
        public int? NetWorkModel { get; set; }

        [DataMember]
        public string DMR3ChannelPlanList { get; set; }

        /// <summary>
        /// Both this list and its byte array are data members, so a serialized instance carries the
        /// sites in both forms. The getter does not keep the list, so edits to a returned list
        /// reach the bytes only when the list is assigned back.
        /// </summary>
        [DataMember]
        public List<PCRDMR3Site> PCRDMR3Sites
        {
            get
            {
                // No stored bytes yields null, not an empty list.
                if (this.PCRDMR3SiteCmpBytes != null)
                {
                    return Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels.ConfigurationDataModelUtils.DeserializeAndUnzip<List<PCRDMR3Site>>(this.PCRDMR3SiteCmpBytes);
                }
                return null;
            }
            set
            {
                // Assigning null clears the bytes, so the next read returns null; any other list,
                // even an empty one, is turned into bytes.
                if (value != null)
                {
                    this.PCRDMR3SiteCmpBytes = Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels.ConfigurationDataModelUtils.SerializeAndZip(value);
                }
                else
                {
                    this.PCRDMR3SiteCmpBytes = null;
                }
            }
        }

        [DataMember]
        public byte[] PCRDMR3SiteCmpBytes { get; set; }

        [DataMember]
        public virtual MatrixCodeplug MatrixCodeplug { get; set; }
    }
}
