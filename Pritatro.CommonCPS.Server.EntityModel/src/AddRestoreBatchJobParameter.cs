/*
 * Parameter for a restore job: a read/write single-radio job that also carries HistoryCPUuid
 * alongside the job request.
 */
using System;
using Pritatro.CommonCPS.Common.Codeplug;

using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel {
    public class AddRestoreBatchJobParameter : AddReadWriteBatchJobParameter {
        public Guid HistoryCPUuid {
            get; set;
        }

        /// <summary>
        /// Goes through the base overload without a product id, so NeedCheckClient is true and
        /// JobDescription is the request's serial number.
        /// </summary>
        public AddRestoreBatchJobParameter(Guid batchJobContainerUuid, Guid? rwJobContainerUuid, JobRequest jobRequest, Guid histroyCPUuid, ValidateEntitySet validateSet)
            : base(batchJobContainerUuid, rwJobContainerUuid, jobRequest, validateSet) {

            this.HistoryCPUuid = histroyCPUuid;
        }
    }
}
