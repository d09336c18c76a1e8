using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A abstract entity abstract class for radio
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(APXRadio))]
    [KnownType(typeof(MatrixRadio))]
    [KnownType(typeof(PBBRadio))]
    public class Radio : IEntity
    {
        /// <summary>
        /// Both lists start empty so features and jobs can be added at once.
        /// </summary>
        public Radio()
        {
            this.RadioFeatures = new List<RadioFeature>();
            this.Jobs = new List<ReadWriteJob>();
        }

        /// <summary>
        /// The unqiuw id of radio on network
        /// </summary>
        [DataMember]
        public string DeviceID { get; set; }

        /// <summary>
        /// The serial number of radio
        /// </summary>
        [DataMember]
        public string SerialNumber { get; set; }

        /// <summary>
        /// The model number of radio
        /// </summary>
        [DataMember]
        public string ModelNumber { get; set; }

        /// <summary>
        /// The uuid of the related Group
        /// </summary>
        [DataMember]
        public Guid? GroupUuid { get; set; }

        /// <summary>
        /// The radio device status
        /// </summary>
        [DataMember]
        public int RadioStatus { get; set; }

        /// <summary>
        /// Key for LastJob; keep the two in step.
        /// </summary>
        [DataMember]
        public Guid? LastJobUuid { get; set; }

        [DataMember]
        public string Comments { get; set; }

        /// <summary>
        /// Upon file open, a working codeplug is created as a copy of the current codeplug
        /// default: Null
        /// </summary>
        [DataMember]
        public Guid? WorkingCodeplugUuid { get; set; }

        /// <summary>
        /// The uuid of Current codeplug of this radio
        /// This is a reverse navigation for one to one relationship between radio and codeplug
        /// Default: Null
        /// </summary>
        [DataMember]
        public Guid? CurrentCodeplugUuid { get; set; }

        /// <summary>
        /// This is the enumeration from ProductFamilyDefinition.ProductFamily
        /// </summary>
        [DataMember]
        public int? ProductFamily { get; set; }

        /// <summary>
        /// The region name for TRBO and DMR3
        /// </summary>
        [DataMember]
        public RegionName? RegionName { get; set; }

        /// <summary>
        /// The hardware uuid of radio
        /// <para>for APX, it's a base7</para>
        /// <para>for Matrix, it's a base64</para> 
        /// </summary>
        [DataMember]
        public string HardwareUuid { get; set; }

        /// <summary>
        /// The reserved status of radio, value is '& with PossibleReservedRadioStatus enumeration
        /// </summary>
        [DataMember]
        public long ReservedStatus { get; set; }

        /// <summary>
        /// The work mode of the radio on air.
        /// For APX, when user click XP button, it sets to Programming
        /// For Matrix, when user put radio to programming mode, it sets to Programming
        /// </summary>
        [DataMember]
        public WorkMode WorkMode { get; set; }

        /// <summary>
        /// This the IP Program System UUID
        /// </summary>
        [DataMember]
        public Guid? IPProgramSystemUuid { get; set; } 

        //Navigation properties
        /// <summary>
        /// A radio may have one or more jobs associated, the jobs can be progamming, reading, provisioning and spectralyzer
        /// </summary>
        [DataMember]
        public virtual List<ReadWriteJob> Jobs { get; set; }

        /// <summary>
        /// A collection of upgrade features with respect to this radio
        /// </summary>
        [DataMember]
        public virtual List<RadioFeature> RadioFeatures { get; set; }

        /// <summary>
        /// The link to ASTRO Codeplug instance
        /// </summary>
        [DataMember]
        public virtual Codeplug CurrentCodeplug { get; set; }

        /// <summary>
        /// The link to working Codeplug. Upon file open, a working codeplug is created as a copy of the current codeplug
        /// </summary>
        [DataMember]
        public virtual Codeplug WorkingCodeplug { get; set; }

        /// <summary>
        /// The link to the meta information of this radio
        /// </summary>
        [DataMember]
        public virtual Group Group { get; set; }

        /// <summary>
        /// The last job of this radio
        /// </summary>
        [DataMember]
        public virtual ReadWriteJob LastJob { get; set; }

        /// <summary>
        /// <para>This the IP Program System of this radio</para>
        /// </summary>
        [DataMember]
        public virtual IPProgramSystem IPProgramSystem { get; set; }
    }
}
