using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Parameters for a batch job that discards radio feature changes.
    /// </summary>
    [DataContract(IsReference = true), Serializable]
    public class DiscardCPRFChangesBatchJobParameter : BatchJobParameterBase
    {
        [DataMember]
        public Guid RadioUuid { get; set; }

        [DataMember]
        public ValidateEntitySet ValidateEntitySet { get; set; }

        /// <summary>
        /// A copy of the radio Feature when it's constructed
        /// </summary>
        [DataMember]
        public List<RadioFeature> OriginalRadioFeature { get; set; }

        /// <summary>
        /// NOT_SUPPORTED is passed so no product family limits which entities the job may touch.
        /// </summary>
        public DiscardCPRFChangesBatchJobParameter(Guid batchJobContainerUuid, Guid radioUuid, ValidateEntitySet validateEntitySet, List<RadioFeature> originalRadioFeature)
            : base(ProductFamily.NOT_SUPPORTED)//As there's not entity abstract, so all proper are allowed to be operated.
        {
            this.BatchJobContainerUuid = batchJobContainerUuid;
            this.RadioUuid = radioUuid;
            this.ValidateEntitySet = validateEntitySet;
            this.OriginalRadioFeature = originalRadioFeature;

            // Set last so the job type is fixed regardless of what the base constructor sets.
            this.JobType = JobType.DiscardCPRFChanges;
        }
    }
}
