using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// PCR is used for Package Catalogue Reader
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRFirmwareCodeplugPair : PCRPackage
    {
        /// <summary>
        /// The collection is created up front so callers can add to it without a null check; Entity
        /// Framework may replace it with its own proxy collection when lazy loading.
        /// </summary>
        public PCRFirmwareCodeplugPair()
        {
            this.MatrixCodeplugs = new List<MatrixCodeplug>();
        }

        /// <summary>
        /// The UUID of the linked firmware
        /// The relationship between FirmwareCodeplugPair and firmware is one-to-many
        /// If there is no firmware (no file on the disk), the firmware is created temporarily when FP imports a codeplug 
        /// so it can find the latest version of firmware when try to do programming
        /// </summary>
        [DataMember]
        public Guid? FirmwareUuid { get; set; }

        /// <summary>
        /// The UUID of the linked codeplug package
        /// </summary>
        [DataMember]
        public Guid? CodeplugUuid { get; set; }

        /// <summary>
        /// The uuid of the related Group
        /// e.g., Centralized Control-C Models
        /// </summary>
        [DataMember]
        public Guid? GroupUuid { get; set; }

        /// <summary>
        /// It it a Matrix codeplug. We also need use this to do delta programming to reduce the size and speed up the programming time.
        /// MatrixCodeplug can also linked by TemplateVersonMap
        /// </summary>
        [DataMember]
        public virtual List<MatrixCodeplug> MatrixCodeplugs { get; set; }

        /// <summary>
        /// Navigation for CodeplugUuid; both should name the same codeplug package or be left null
        /// together.
        /// </summary>
        [DataMember]
        public virtual PCRCodeplug PCRCodeplug { get; set; }

        /// <summary>
        /// Navigation for FirmwareUuid; null while FirmwareUuid is null.
        /// </summary>
        [DataMember]
        public virtual PCRFirmware PCRFirmware { get; set; }

        /// <summary>
        /// A Firmware and Codeplug pair belong to many one group.
        /// e.g.: WGRARD10000 can provide a pair for R22 and a pair for R56 
        /// </summary>
        [DataMember]
        public virtual PCRFirmwareCodeplugPairGroup PCRFirmwareCodeplugPairGroup { get; set; }
    }
}
