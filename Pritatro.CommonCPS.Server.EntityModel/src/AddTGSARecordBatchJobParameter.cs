/*
 * Batch job parameter that passes a list of TGSARecord entries and a system uuid to a
 * ReadSystemTGSA job under the ALL product family.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel {
    [Serializable]
    [DataContract(IsReference = true)]
    public class AddTGSARecordBatchJobParameter : BatchJobParameterBase {
        [DataMember]
        public List<TGSARecord> TGSARecords { get; set; }

        public Guid systemUUID { get; set; }
        public AddTGSARecordBatchJobParameter(Guid batchJobContainerUuid, List<TGSARecord> tgsas, Guid sysUUID)
            : base(ProductFamily.ALL)
        {
            this.BatchJobContainerUuid = batchJobContainerUuid;
            // The caller's list is stored by reference, so later changes to it show here. Null and
            // empty lists are accepted.
            this.TGSARecords = tgsas;
            this.systemUUID = sysUUID;
            this.JobType = Pritatro.CommonCPS.Server.CommonDBConstants.JobType.ReadSystemTGSA;
        }
    }
}
