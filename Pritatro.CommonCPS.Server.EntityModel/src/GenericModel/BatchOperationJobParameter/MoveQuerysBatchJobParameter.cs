/*
 * Batch job parameters for a query move. QueryUuid names the query and QueryGroupUuidTo names the
 * target group, which may be null.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.BatchOperationJobParameter
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class MoveQuerysBatchJobParameter : BatchJobParameterBase
    {
        [DataMember]
        public Guid? QueryGroupUuidTo { get; set; }

        [DataMember]
        public Guid QueryUuid { get; set; }

        [DataMember]
        public ValidateEntitySet EntitySet { get; set; }

        /// <summary>
        /// Always passes ProductFamily.UNKNOWN to the base and sets only the container Guid.
        /// </summary>
        public MoveQuerysBatchJobParameter(Guid batchJobContainerUuid) : base(ProductFamily.UNKNOWN)
        {
            this.BatchJobContainerUuid = batchJobContainerUuid;
        }
    }
}
