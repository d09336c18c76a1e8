/*
 * Batch job parameter for an ApplyMVO job on one radio. It carries a radio uuid, a validation set,
 * and default values given as a single Radio/Codeplug pair, under the ALL product family.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel {
    [Serializable, DataContract(IsReference = true)]
    public class ApplyMVOBatchJobParameter : BatchJobParameterBase {
        [DataMember]
        public Guid RadioUuid { get; set; }

        /// <summary>
        /// A KeyValuePair is a struct, so an unset member holds a pair of two nulls rather than
        /// null.
        /// </summary>
        [DataMember]
        public KeyValuePair<Radio, Codeplug> DefaultValues { get; set; }

        [DataMember]
        public ValidateEntitySet ValidateEntitySets { get; set; }

        public ApplyMVOBatchJobParameter(Guid batchJobContainerUuid, Guid radioUuid, KeyValuePair<Radio, Codeplug> defaultValues, ValidateEntitySet validateSets)
            : base(ProductFamily.ALL) {
            this.BatchJobContainerUuid = batchJobContainerUuid;
            this.RadioUuid = radioUuid;
            this.ValidateEntitySets = validateSets;
            this.DefaultValues = defaultValues;
            this.JobType = JobType.ApplyMVO;
        }
    }
}
