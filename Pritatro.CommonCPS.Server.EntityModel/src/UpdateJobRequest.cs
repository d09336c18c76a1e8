/*
 * Serializable data contract of progress and context values used to update a job: file and
 * firmware versions, a session id, connection method, flags for OTAP, WiFi and FWDL jobs and their
 * completed steps, group data job values, language pack, MACE and codeplug versions. The nullable
 * ints stay null when not supplied, unlike SessionID, which defaults to 0.
 */
using System;
using System.Runtime.Serialization;

using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel {
    [Serializable]
    [DataContract(IsReference = true)]
    public class UpdateJobRequest {

        [DataMember]
        public Guid FileUuid { get; set; }

        [DataMember]
        public string FirmwareVer { get; set; }

        [DataMember]
        public string PrevFirmwareVer { get; set; }

        /// <summary>
        /// A plain int, so an unset session reads as 0.
        /// </summary>
        [DataMember]
        public int SessionID { get; set; }

        [DataMember]
        public bool UpgradeAbility { get; set; }

        [DataMember]
        public bool IsOTAPJob { get; set; }

        [DataMember]
        public ConnectionMethod ConnectionMethod { get; set; }

        [DataMember]
        public bool IsWiFiJob { get; set; }

        [DataMember]
        public bool IsFWDLJob { get; set; }

        /// <summary>
        /// This flag and the one below are separate FWDL step flags; each defaults to false until a
        /// caller sets it.
        /// </summary>
        [DataMember]
        public bool IsFWDLTalkgroupXcmpComplete { get; set; }

        [DataMember]
        public bool IsFWDLCodeplugWriteComplete { get; set; }

        [DataMember]
        public string PhysicalSerialNumber { get; set; }

        /// <summary>
        /// Null means no progress value was sent, which is different from 0.
        /// </summary>
        [DataMember]
        public int? GdgJobRadioProgress { get; set; }

        [DataMember]
        public bool isGdgJobCompleted { get; set; }

        [DataMember]
        public int? DataGroupRadioAssignmentID { get; set; }

        [DataMember]
        public int? FwdlGroupDataJobId { get; set; }

        [DataMember]
        public bool IsFwdlRestartJob { get; set; }

        [DataMember]
        public int? FwdlFirmwareFlavorType { get; set; }

        [DataMember]
        public int? FwdLanguagePack { get; set; }

        [DataMember]
        public string FwdLanguagePackVersion { get; set; }

        [DataMember]
        public string MaceType { get; set; }

        [DataMember]
        public string MaceVersion { get; set; }

        [DataMember]
        public string RequestedCpVer { get; set; }

        [DataMember]
        public string CrunchedCpVer { get; set; }
    }
}
