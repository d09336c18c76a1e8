/*
 * Batch job parameter for reading or writing a single radio. Both full constructors set JobType to
 * ReadWriteSingleRadio and copy the job request's radio product family into both the base
 * constructor and the ProductFamily member, so the two values agree. The parameterless constructor
 * uses the ALL family and leaves every member unset.
 */
using System;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel {

    [Serializable]
    [DataContract(IsReference = true)]
    public class AddReadWriteBatchJobParameter : BatchJobParameterBase {

        [DataMember]
        public Guid? RWJobContainerUuid { get; set; }

        [DataMember]
        public ValidateEntitySet ValidateEntitySet { get; set; }

        [DataMember]
        public JobRequest JobReq { get; set; }

        [DataMember]
        public string ProductID { get; set; }

        [DataMember]
        public bool NeedCheckClient { get; set; }

        [DataMember]
        public ProductFamily ProductFamily { get; set; }

        /// <summary>
        /// JobType, JobReq and the uuids keep their default values until a caller assigns them.
        /// </summary>
        public AddReadWriteBatchJobParameter()
            : base(ProductFamily.ALL) {
        }

        /// <summary>
        /// jobRequest must not be null, because its product family is read in the base call. This
        /// overload sets ProductID but leaves NeedCheckClient false and JobDescription unset.
        /// </summary>
        public AddReadWriteBatchJobParameter(string productID, Guid batchJobUuid, Guid? rwJobContainerUuid, JobRequest jobRequest, ValidateEntitySet validateSet)
            : base(jobRequest.RadioProductFamily) {
            this.ProductID = productID;
            this.BatchJobContainerUuid = batchJobUuid;
            this.RWJobContainerUuid = rwJobContainerUuid;
            this.JobReq = jobRequest;
            this.ValidateEntitySet = validateSet;
            this.JobType = CommonDBConstants.JobType.ReadWriteSingleRadio;
            ProductFamily = jobRequest.RadioProductFamily;
        }

        /// <summary>
        /// Unlike the overload above, this one leaves ProductID null. It sets NeedCheckClient (true
        /// unless false is passed) and uses the request's serial number as JobDescription.
        /// </summary>
        public AddReadWriteBatchJobParameter(Guid batchJobUuid, Guid? rwJobContainerUuid, JobRequest jobRequest, ValidateEntitySet validateSet, bool needCheckClient = true)
            : base(jobRequest.RadioProductFamily) {
            this.BatchJobContainerUuid = batchJobUuid;
            this.RWJobContainerUuid = rwJobContainerUuid;
            this.JobReq = jobRequest;
            this.ValidateEntitySet = validateSet;
            this.JobType = CommonDBConstants.JobType.ReadWriteSingleRadio;
            this.NeedCheckClient = needCheckClient;
            ProductFamily = jobRequest.RadioProductFamily;
            this.JobDescription = jobRequest.SerialNumber;
        }
    }
}
