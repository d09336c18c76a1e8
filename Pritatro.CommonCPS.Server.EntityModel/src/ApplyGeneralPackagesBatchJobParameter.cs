/*
 * Batch job parameter for applying a list of packages to one radio, with package type, version and
 * validation set. A null package list is rejected. Of all package types, only a feature-set
 * package sets JobType here. Subclasses run this constructor first and then choose their own
 * JobType.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel {
    [Serializable]
    [DataContract(IsReference = true)]
    public class ApplyGeneralPackagesBatchJobParameter : BatchJobParameterBase {

        [DataMember]
        public Guid RadioUuid { get; set; }

        [DataMember]
        public PackageType PackageType { get; set; }

        [DataMember]
        public List<Guid> PackageUuids { get; set; }

        [DataMember]
        public string PackageVersion { get; set; }

        [DataMember]
        public ValidateEntitySet ValidateSet { get; set; }

        public ApplyGeneralPackagesBatchJobParameter(Guid batchJobContainerUuid, Guid radioUuid, PackageType type, List<Guid> packageUuids, string packageVersion, ValidateEntitySet validateSet)
            : base(ProductFamily.ALL) {
            this.BatchJobContainerUuid = batchJobContainerUuid;
            this.RadioUuid = radioUuid;

            this.PackageType = type;
            // An empty list passes this check; only null throws, and it throws before any list is
            // stored.
            if (packageUuids == null)
                throw new InvalidOperationException("Wrong Parameter - packageUuids");

            this.PackageUuids = packageUuids;

            this.PackageVersion = packageVersion;
            this.ValidateSet = validateSet;

            // For example, FeatureSetPackage gives ApplyCustomFeatureSet. Every other type keeps
            // the JobType set by the base class.
            if (this.PackageType == CommonDBConstants.PackageType.FeatureSetPackage) {
                this.JobType = CommonDBConstants.JobType.ApplyCustomFeatureSet;
            }

        }

    }

}
