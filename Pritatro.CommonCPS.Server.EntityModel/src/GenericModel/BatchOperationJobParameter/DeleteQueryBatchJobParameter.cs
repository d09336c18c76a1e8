/*
 * Batch job parameters naming a query Guid and a ValidateEntitySet, tied to a batch job container.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.BatchOperationJobParameter
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class DeleteQueryBatchJobParameter : BatchJobParameterBase
    {
        [DataMember]
        public Guid queryId { get; set; }
        [DataMember]
        public ValidateEntitySet EntitySet { get; set; }
        /// <summary>
        /// Always passes ProductFamily.UNKNOWN to the base. queryId and EntitySet stay at their
        /// defaults until assigned.
        /// </summary>
        public DeleteQueryBatchJobParameter(Guid batchJobContainerUuid) : base(ProductFamily.UNKNOWN)
        {
            this.BatchJobContainerUuid = batchJobContainerUuid;
        }
    }
}
