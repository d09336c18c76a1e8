using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// One group can hold several firmware and codeplug pairs, each linked back through
    /// PCRFirmwareCodeplugPair.PCRFirmwareCodeplugPairGroup.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRFirmwareCodeplugPairGroup : PCRPackage
    {
        /// <summary>
        /// The list starts empty, so a group with no pairs serialises an empty list rather than
        /// null.
        /// </summary>
        public PCRFirmwareCodeplugPairGroup()
        {
            this.PCRFirmwareCodeplugPairs = new List<PCRFirmwareCodeplugPair>();
        }

        /// <summary>
        /// PackageName.
        /// e.g.: R22AC01.00.00,R22AC01.00.00B03,R56BC02.00.00,R56BC02.00.00B03
        /// 
        /// Different Codeplugs might have different size, setting in the .cps file for each Codeplug
        /// </summary>
        [DataMember]
        public string PackageName { get; set; }

        [DataMember]
        public string FirmwareVersion { get; set; }

        [DataMember]
        public string CodeplugVersion { get; set; }

        [DataMember]
        public int? Region { get; set; }

        /// <summary>
        /// Kept as text, so it cannot be summed or compared as a number without parsing.
        /// </summary>
        [DataMember]
        public string Size { get; set; }

        /// <summary>
        /// Nullable, so null must be told apart from zero before counting users of the group.
        /// </summary>
        [DataMember]
        public int? ReferenceCount { get; set; }

        /// <summary>
        /// Indicates if a PCR is updating in the background.
        /// </summary>
        [DataMember]
        public bool? IsUpdating { get; set; }

        /// <summary>
        /// Kept as text; any date order has to be parsed out by the caller.
        /// </summary>
        [DataMember]
        public string RDate { get; set; }

        [DataMember]
        public virtual List<PCRFirmwareCodeplugPair> PCRFirmwareCodeplugPairs { get; set; }
    }
}
