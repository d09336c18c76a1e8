using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Data.Common;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.Serializer;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    /// <summary>
    /// Device-programming job details passed between services. Nullable members stay null when the
    /// value is not supplied for this job.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class DPJobSummary : ExecutorJobBase
    {
        /// <summary>
        /// This is a public field rather than a property, yet it is still serialized because of
        /// DataMember.
        /// </summary>
        [DataMember]
        public int? SessionID;

        [DataMember]
        public string SerialNumber { set; get; }

        [DataMember]
        public string ModelNumber { set; get; }

        [DataMember]
        public string FirmwareVer { set; get; }

        [DataMember]
        public bool? Matrix2ARSSuppression { set; get; }

        [DataMember]
        public int? Matrix2SwitchoverDelayTimer { set; get; }

        [DataMember]
        public Guid? PbaFileUuid { set; get; }

        [DataMember]
        public string RadioAlias { set; get; }

        [DataMember]
        public int? CAI { set; get; }

        [DataMember]
        public int? RadioID { set; get; }

        [DataMember]
        public RegionName? RegionName { set; get; }

        [DataMember]
        public KeySummary MatrixOTAPKey { set; get; }

        [DataMember]
        public List<TaskSummary> Tasks { set; get; }

        [DataMember]
        public string FeaturesExchangeData { set; get; }

        [DataMember]
        public string ForeignIP { set; get; }

        /// <summary>
        /// A single task within the job. Its Parameters are carried as a string.
        /// </summary>
        [Serializable]
        [DataContract(IsReference = true)]
        public class TaskSummary
        {
            [DataMember]
            public TaskType TaskType { set; get; }

            [DataMember]
            public string Parameters { set; get; }
        }
    }
}
