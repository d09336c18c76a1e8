/*
 * Declares the enumerations used across the server code for work modes, validation targets,
 * template and set fields, task kinds, transports, site selections and server roles. Some carry
 * serialization attributes so their values can cross data contract or binary serialization
 * boundaries.
 */
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.CommonDBConstants {
    public enum WorkMode { Any, Template, Configuration}
    [Serializable]
    public enum SetRelationshipType { SameConfig, Refer, SameConfiguration = SameConfig, IsreferenceTo = Refer }
    public enum ValidateFieldType { Radio, Codeplug, Template, Configuration, Package, MatrixKey,
        APXRadioSystem, APXDataProfile, Group, Job, JobContainer, PCRRadioSystem, DataMiningQueryGroup, DataMiningQuerySummary,
        ConfigurationSet, ApplicationFeatureSummary, PCRSiteSelection,
        IPProgramSystem, SACRecord, SACSelSite, SACSiteSelection, TGSARecord, TGSASelSite, TGSASiteSelection
    }
    public enum TemplateFieldType { Comment, Name, DVRSFile }
    public enum SetFieldType { Comment, Name }
    [Flags]
    public enum TemplateFiterFlag { zeroFilter = 0x1, singleFilter = 0x2, multipleFilter = 0x4, allFilter = 0x8 }
    public enum VAType { WAV, MVA }
    [DataContractAttribute]
    public enum SecureOperation
    {
        [EnumMember]
        DISABLED,
        [EnumMember]
        HARDWARE,
        [EnumMember]
        SOFTWARE = 3
    }

    [DataContractAttribute]
    [Serializable]
    public enum SendFrom
    {
        [EnumMember]
        RMServer,
        [EnumMember]
        JobServer
    }


    [Flags]
    public enum SubRadioNewStatus { MVO = 0x01, PBA = 0x02, CONFIG = 0x04 }
    public enum TargetReleaseType { Base = 0, Feat = 1 }
    public enum TransportPreference { Wired, OTA, WiredOrOTA, RRP }
    /// <summary>
    /// Values are implicit from zero in order, so TASK_TYPE_RESET_PASSWORD is 10 and READ 11;
    /// reordering changes every stored number.
    /// </summary>
    public enum TaskType { TASK_TYPE_SW_UPGRADE, TASK_TYPE_CP_OVERRIDE, TASK_TYPE_CP_UPLOAD, TASK_TYPE_SWITCHOVER, TASK_TYPE_WRITE_AND_SWITCHOVER, TASK_TYPE_SW_RECOVER, TASK_TYPE_UPDATE_SERIAL_NUMBER, TASK_TYPE_CBI_PROGRAM, TASK_TYPE_NONE, TASK_TYPE_EXECUTE, TASK_TYPE_RESET_PASSWORD,
        READ, PROGRAM, RESET_REBOOT, READ_CST, COMPARE_SUMMARY, ReadData, WriteData, Provision }
    public enum SiteSelectionChangeType { None, Add, Modify, Remove, ReadOnly }
    public enum TGSASiteSelectionType { SiteSelName, Allowed, AlwaysStream}
    public enum TGSARecordFieldType { SystemUuid, TalkGroupID, QueuePriority, TGSASiteSelUuid, PriorityMonitor, TG_Preempt }
    public enum ServerType { RMServer, JobServer, DiscoveryService }
}
