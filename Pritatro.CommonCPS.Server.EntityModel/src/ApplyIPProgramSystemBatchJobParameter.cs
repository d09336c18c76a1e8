/*
 * Batch job parameter for a GroupApplyIPProgramSystem job: the IP program system uuid, the radio
 * info to apply it to, and a validation set, always under the ALL product family.
 */
using System;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel {
    [Serializable]
    [DataContract(IsReference = true)]
    public  class ApplyIPProgramSystemBatchJobParameter : BatchJobParameterBase
    {
        /// <summary>
        /// This constructor leaves JobType at the base default and all members unset. Only the full
        /// constructor below sets the job type.
        /// </summary>
        public ApplyIPProgramSystemBatchJobParameter() : base(ProductFamily.ALL) { }

        [DataMember]
         public  Guid IPProgramSystemUuid { get; set; }

              [DataMember]
   public            RadioInfoForApplyIPProgramSystem RadioInfo { get; set; }

         [DataMember]
        public           ValidateEntitySet ValidateSet { get; set; }

        public ApplyIPProgramSystemBatchJobParameter(Guid batchJobContainerUuid, Guid ipProgramSystemUuid, RadioInfoForApplyIPProgramSystem radioInfo, ValidateEntitySet validateSet)
            : base(ProductFamily.ALL)
        {
            BatchJobContainerUuid = batchJobContainerUuid;
            IPProgramSystemUuid = ipProgramSystemUuid;
            this.RadioInfo = radioInfo;
            this.ValidateSet = validateSet;
            // Set last, after the data members, so each constructed instance is tagged with this
            // job type.
            JobType = CommonDBConstants.JobType.GroupApplyIPProgramSystem;
        }
    }
}
