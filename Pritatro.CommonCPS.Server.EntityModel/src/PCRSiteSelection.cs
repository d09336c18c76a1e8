/*
 * Keeps one DMR3 system's site selection for a MatrixCodeplug. The PCRSiteSelectionItem list is
 * held only as the byte array from ConfigurationDataModelUtils.SerializeAndZip, and
 * PCRSiteSelectionItems converts on each get and set, as PCRRadioSystem does for its sites.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A entity class for PCRSiteSelection.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRSiteSelection : IEntity
    {
        [DataMember]
        public string DMR3SystemUUID { get; set; }

        [DataMember]
        public List<PCRSiteSelectionItem> PCRSiteSelectionItems
        {
            get
            {
                // Null bytes give a null list rather than an empty one. Each read rebuilds the
                // list from the bytes, so changes show up only after the list is assigned back.
                if (this.PCRDMR3SiteSelectionCmpBytes != null)
                {
                    return ConfigurationDataModelUtils.DeserializeAndUnzip<List<PCRSiteSelectionItem>>(this.PCRDMR3SiteSelectionCmpBytes);
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    this.PCRDMR3SiteSelectionCmpBytes = ConfigurationDataModelUtils.SerializeAndZip(value);
                }
                else
                {
                    this.PCRDMR3SiteSelectionCmpBytes = null;
                }
            }
        }

        [DataMember]
        public byte[] PCRDMR3SiteSelectionCmpBytes { get; set; }

        [DataMember]
        public Guid? CodeplugUuid { get; set; }

        [DataMember]
        public virtual MatrixCodeplug MatrixCodeplug { get; set; }

    }
}
