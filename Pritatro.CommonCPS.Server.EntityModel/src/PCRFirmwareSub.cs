using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// PCR is used for Package Catalogue Reader
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRFirmwareSub : PCRPackage
    {
        /// <summary>
        /// The UUID of the linked firmware
        /// </summary>
        [DataMember]
        public Guid? FirmwareUuid { get; set; }

        /// <summary>
        /// Navigation for FirmwareUuid; both should name the same firmware.
        /// </summary>
        [DataMember]
        public virtual PCRFirmware PCRFirmware { get; set; }
    }
}
