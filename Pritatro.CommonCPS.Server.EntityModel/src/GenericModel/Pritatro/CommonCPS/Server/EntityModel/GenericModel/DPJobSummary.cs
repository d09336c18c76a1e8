/*
 * Serializable summary of a device job that extends ExecutorJobBase with the job's name, status
 * and type, radio and firmware details, download progress values and a list of tasks. Most value
 * members are nullable, so an unset value stays distinct from zero or false. SessionID is a public
 * field, not a property, yet it is still serialized as a data member. TaskSummary, nested here,
 * pairs a TaskType with a parameter string and a Uuid.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class JobSummary : ExecutorJobBase
    {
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

        /// <summary>
        /// Starts null because no constructor creates the list.
        /// </summary>
        [DataMember]
        public List<TaskSummary> Tasks { set; get; }

        [DataMember]
        public string FeaturesExchangeData { set; get; }

        [DataMember]
        public string ForeignIP { set; get; }

        [DataMember]
        public string JobName { set; get; }

        /// <summary>
        /// Not nullable, so an unset status reads as the enum's zero value.
        /// </summary>
        [DataMember]
        public JobStatus JobStatus { set; get; }

        [DataMember]
        public JobType JobType { set; get; }

        /// <summary>
        /// Not nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime CreatedDate { set; get; }

        [DataMember]
        public string DeviceID { set; get; }

        [DataMember]
        public string SoftwareVersion { set; get; }

        [DataMember]
        public string BpFirmwareVersion { set; get; }

        [DataMember]
        public string CodeplugVersion { set; get; }

        [DataMember]
        public string CommunicationPassword { set; get; }

        [DataMember]
        public string ProductIdentifier { set; get; }

        [DataMember]
        public int? WacnID { set; get; }

        [DataMember]
        public bool? IsSROJob { set; get; }

        [DataMember]
        public bool? UpgradeAbility { set; get; }

        [DataMember]
        public Guid? LastSetJobUUId { set; get; }

        [DataMember]
        public int? GroupDataJobId { set; get; }

        [DataMember]
        public int? DataGroupRadioAssignmentID { set; get; }

        [DataMember]
        public int? FwdlFirmwareFlavorType { set; get; }

        [DataMember]
        public int? FwdLanguagePack { set; get; }

        [DataMember]
        public string FwdLanguagePackVersion { set; get; }

        [DataMember]
        public bool? IsFwdlCodeplugWriteCompleted { set; get; }

        [DataMember]
        public bool? IsFwdlTalkgroupXcmpCompleted { set; get; }

        [DataMember]
        public int? FwdlDownloadProgress { set; get; }

        /// <summary>
        /// The connection methods the job may use, as ConnectionMethod flags.
        /// </summary>
        [DataMember]
        public int ConnectionMethod { set; get; }

        /// <summary>
        /// Nested, so code outside refers to it as JobSummary.TaskSummary.
        /// </summary>
        [Serializable]
        [DataContract(IsReference = true)]
        public class TaskSummary
        {
            [DataMember]
            public TaskType TaskType { set; get; }

            [DataMember]
            public string Parameters { set; get; }

            /// <summary>
            /// The task's id, which the job service gives back when the task is done.
            /// </summary>
            [DataMember]
            public Guid Uuid { set; get; }
        }
    }
}
