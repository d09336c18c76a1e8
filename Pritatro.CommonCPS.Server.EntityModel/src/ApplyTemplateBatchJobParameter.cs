/*
 * Batch job parameter for an ApplyTemplate job: the template uuid, the target radio info, a
 * validation set, and two flags saying whether the template and the radio base should be returned.
 */
using System;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel {
    [Serializable]
    [DataContract(IsReference = true)]
    public class ApplyTemplateBatchJobParameter : BatchJobParameterBase {

        /// <summary>
        /// Leaves JobType at the base default, and both Return flags false rather than the true
        /// defaults of the full constructor.
        /// </summary>
        public ApplyTemplateBatchJobParameter()
            : base(ProductFamily.ALL) {
        }

        [DataMember]
        public Guid TemplateUuid { get; set; }

        [DataMember]
        public RadioInfoForApplyTemplate RadioInfo { get; set; }

        [DataMember]
        public ValidateEntitySet ValidateSet { get; set; }

        [DataMember]
        public bool ReturnTemplate { get; set; }

        [DataMember]
        public bool ReturnRadioBase { get; set; }

        /// <summary>
        /// Both Return flags default to true when the caller omits them.
        /// </summary>
        public ApplyTemplateBatchJobParameter(Guid batchJobContainerUuid, Guid templateUuid, RadioInfoForApplyTemplate radioInfo, string batchOpJobName, ValidateEntitySet validateSet, bool returnTemplate = true, bool returnRadioBase = true)
            : base(ProductFamily.ALL) {

            this.BatchJobContainerUuid = batchJobContainerUuid;
            this.TemplateUuid = templateUuid;
            this.RadioInfo = radioInfo;
            // The batch operation name is stored as the job description.
            this.JobDescription = batchOpJobName;
            this.ValidateSet = validateSet;
            this.JobType = CommonDBConstants.JobType.ApplyTemplate;
            this.ReturnTemplate = returnTemplate;
            this.ReturnRadioBase = returnRadioBase;
        }
    }
}
