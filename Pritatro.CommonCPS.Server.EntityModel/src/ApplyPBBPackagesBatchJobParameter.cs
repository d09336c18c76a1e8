/*
 * Package-apply parameter that picks JobType from the package type and rejects types it does not
 * map. The base constructor runs first, doing the null check and the feature-set job type; this
 * constructor then repeats the same assignments and overrides JobType.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel {
    [Serializable]
    [DataContract(IsReference = true)]
    public class ApplyPBBPackagesBatchJobParameter : ApplyGeneralPackagesBatchJobParameter {
        
        public ApplyPBBPackagesBatchJobParameter(Guid batchJobContainerUuid, Guid radioUuid, PackageType type, List<Guid> packageUuids, string packageVersion, ValidateEntitySet validateSet)
            : base(batchJobContainerUuid, radioUuid, type, packageUuids, packageVersion, validateSet) {
                // These fields already hold the same values from the base constructor. A null
                // packageUuids never reaches the check below, because the base constructor throws
                // InvalidOperationException first.
                this.BatchJobContainerUuid = batchJobContainerUuid;
                this.RadioUuid = radioUuid;

                this.PackageType = type;

                if(packageUuids == null)
                    throw new InvalidOperationException("Wrong Parameter - packageUuids");

                this.PackageUuids = packageUuids;

                this.PackageVersion = packageVersion;
                this.ValidateSet = validateSet;

                // Mapping: CodePlug→ApplyCodePlug, FeatureSet→ApplyCustomFeatureSet,
                // Firmware→ApplyFirmware, PhysicalInfo→UpdateRadioPhysicalInfo,
                // RadioID→ApplyRadioID. For example, FirmwarePackage ends with JobType
                // ApplyFirmware.
                if(this.PackageType == PackageType.CodePlugPackage) {
                    this.JobType = JobType.ApplyCodePlug;
                }
                else if(this.PackageType == PackageType.FeatureSetPackage) {
                    this.JobType = JobType.ApplyCustomFeatureSet;
                }
                else if(this.PackageType == PackageType.FirmwarePackage) {
                    this.JobType = JobType.ApplyFirmware;
                }
                else if(this.PackageType == PackageType.PhysicalInfoPackage) {
                    this.JobType = JobType.UpdateRadioPhysicalInfo;
                }
                else if (this.PackageType == PackageType.RadioIDPackage) {
                    this.JobType = JobType.ApplyRadioID;
                }
                else {
                    // Any other package type throws after the base constructor has run, so the
                    // caller never receives an instance.
                    throw new NotSupportedException();
                }
        }
    }
}
