/*
 * Firmware package entity with one version string per radio component, target model and release
 * data, and upgrade-file flags. A firmware can be a summary that owns SubFirmwares, or a
 * sub-firmware that points back through SummaryFirmware and SummaryFirmwareUuid. IsReference on
 * the contract lets these two-way links, and the shared APXCodeplugs, serialize as references
 * instead of looping.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [DataContract(IsReference = true), Serializable]
    public sealed class ASTROFirmware : ASTROPackage
    {
        /// <summary>
        /// Only APXCodeplugs is created here. SubFirmwares stays null until it is assigned.
        /// </summary>
        public ASTROFirmware()
        {
            this.APXCodeplugs = new List<APXCodeplug>();
        }

        [DataMember]
        public string PackageName { get; set; }

        [DataMember]
        public string PackageVersion { get; set; }

        [DataMember]
        public int? HfwsFlag { get; set; }

        [DataMember]
        public string DspVersion { get; set; }

        [DataMember]
        public string SoftwareVersion { get; set; }

        [DataMember]
        public string BPSoftwareVersion { get; set; }

        [DataMember]
        public string BaseSoftwareVersion { get; set; }

        [DataMember]
        public long? BuildTimestamp { get; set; }

        [DataMember]
        public string MaceFlashVersion { get; set; }

        [DataMember]
        public string PsdtVersion { get; set; }

        [DataMember]
        public string OptBrdHwHostVersion { get; set; }

        [DataMember]
        public string ConBrdHwHostVersion { get; set; }

        [DataMember]
        public string TargetModel { get; set; }

        [DataMember]
        public bool? IsFreonFirmwareUpgradeFile { get; set; }

        [DataMember]
        public bool? IsOMAPFirmwareUpgradeFile { get; set; }

        [DataMember]
        public int? ReferenceCount { get; set; }

        [DataMember]
        public string LTEOptBrdHwHostVersion { get; set; }

        [DataMember]
        public List<APXCodeplug> APXCodeplugs { get; set; }

        /// <summary>
        /// The true default comes from the initializer, which runs only on construction. A
        /// deserialized payload that lacks this member leaves it false, not true.
        /// </summary>
        [DataMember]
        public bool IsCompatible { get; set; } = true;

        [DataMember]
        public bool? IsSubFirmware { get; set; }

        [DataMember]
        public bool? IsVirtualSummaryFirmware { get; set; }

        /// <summary>
        /// Filled on a summary firmware. Each child's SummaryFirmware should point back at the
        /// owning instance so the reference graph stays consistent.
        /// </summary>
        [DataMember]
        public List<ASTROFirmware> SubFirmwares { get; set; }

        [DataMember]
        public ASTROFirmware SummaryFirmware { get; set; }

        [DataMember]
        public Guid? SummaryFirmwareUuid { get; set; }

        [DataMember]
        public string Metadata { get; set; }

        [DataMember]
        public string TargetRelease { get; set; }
        [DataMember]

        ///<summary>
        /// Maximum version supported on the Target Release
        ///</summary>
        public string MaxCodeplugVersion { get; set; }
        [DataMember]
        public int? TargetReleaseType { get; set; }
    }
}
