using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Package Catalog Reader
    /// PCRPackage stores the information of package that can be read from software packages.
    /// It has dummy relationship with MatrixCodeplug and IPDConfiguration for one-to-one mapping.
    /// And has real relationship with Template.
    /// Usage Step 1: When a package installed, a PCRPackage is created, then update Template and store the UUID, GenerateCodeplugTime in MatrixCodeplug
    /// Usage Step 2: When will start standard codeplug information provider, it will return a safe assembly, GramaRootPath and PackageUuid.
    ///               User will create an instance of StandardCodeplugProvider, read template defination and use TemplateMap to address to site record.
    /// Usage Step 3: When user clicks "Program" button, it will first check: 
    ///               if PCRPackage.UUID==null, show the package isn't supported by the exist software.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(PCRCodeplug))]
    [KnownType(typeof(PCRFirmware))]
    [KnownType(typeof(PCRFirmwareCodeplugPair))]
    [KnownType(typeof(PCRFirmwareCodeplugPairGroup))]
    [KnownType(typeof(PCRFirmwareSub))]
    [KnownType(typeof(PCRVoiceAnnouncement))]
    [KnownType(typeof(PCRTextToSpeech))]
    [KnownType(typeof(PCRLanguagePack))]
    public class PCRPackage : Package
    {
        /// <summary>
        /// Parameterless constructor kept for Entity Framework and data contract serialisation.
        /// </summary>
        public PCRPackage()
        {
        }

        /// <summary>
        /// The KnownType list above must name every subclass, or WCF fails to serialise a subclass
        /// sent as PCRPackage.
        /// </summary>
        [DataMember]
        public string PackageGroup { get; set; }
    }
}
