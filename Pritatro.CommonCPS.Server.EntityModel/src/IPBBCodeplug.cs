/*
 * Interface for PBB codeplug data. Firmware, provisioning and home set each appear both as a
 * nullable Guid and as a related object. It also holds application and certificate lists and
 * several string settings.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.DefineAttributes;
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public interface IPBBCodeplug
    {
        [DataMember]
        string FirmwareVersion { get; set; }
        /// <summary>
        /// Nullable Guid paired with the PBBFirmware property below, and nothing here ties the two
        /// together.
        /// </summary>
        [DataMember]
        Guid? PBBFirmwareUuid { get; set; }
        [DataMember]
        string ProvisioningPackageName { get; set; }
        [DataMember]
        Guid? PBBProvisioningUuid { get; set; }
        [DataMember]
        Guid? PBBHomeSetUuid { get; set; }
        /// <summary>
        /// IsStaged and IsFactoryReset are nullable, so they can hold null as a third state besides
        /// true and false.
        /// </summary>
        [DataMember]
        bool? IsStaged { get; set; }
        [DataMember]
        bool? IsFactoryReset { get; set; }    
        [DataMember]
        byte[] UEFileContent { get; set; }
        [DataMember]
        string RetrievedLogFileName { get; set; }

        [DataMember]
        PBBFirmware PBBFirmware { get; set; }
        [DataMember]
        PBBProvisioning PBBProvisioning { get; set; }
        [DataMember]
        PBBHomeSet PBBHomeSet { get; set; }

        [DataMember]
        List<PBBApplication> PBBApplications { get; set; }
        [DataMember]
        List<PBBCertificate> PBBCertificates { get; set; }
        [DataMember]
        string AppCFS { get; set; }
        [DataMember]
        string AppCFSEncrypt { get; set; }
        [DataMember]
        string AppSetting { get; set; }

        /// <summary>
        /// A separate string from FirmwareVersion above; the two members are independent.
        /// </summary>
        [DataMember]
        string PBBFirmwareVersion { get; set; }

        [DataMember]
        string CertificateSetting { get; set; }

        [DataMember]
        string MCIFProfileName { get; set; }

        [DataMember]
        string MCIFVersion { get; set; }
    }
}
