namespace Pritatro.Common.ProxyMonitor.DPServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobStatus", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.CommonCPS.Server.CommonDBCon" +
        "stants")]
    public enum JobStatus {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_PENDING,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_RUNNING,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_PERFORMED,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_FAILED,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_EXPIRED,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_CANCELED,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_CREATED,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_SCHEDULED,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_TRANSFERRED,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_TRANSFERRED_10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_TRANSFERRED_20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_TRANSFERRED_30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_TRANSFERRED_40,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_TRANSFERRED_50,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_TRANSFERRED_60,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_TRANSFERRED_70,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_TRANSFERRED_80,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_TRANSFERRED_90,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_TRANSFERRED_99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_CODEPLUG_DOWNLOADED,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobType", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.CommonCPS.Server.CommonDBCon" +
        "stants")]
    public enum JobType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Read,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WriteNoSwitchover,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WriteWithSwitchover,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Switchover,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FactoryReset,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportArchive,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteRadios,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CompleteRadio,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SelectTemplate,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SelectConfiguration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteTemplate,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteKeys,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportLanguagePacks,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteConfiguration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteSetTelePort,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeletePackage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportFirmwarePacks,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportVAPackage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportTTSPackage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportTemplates,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplyMVO,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplyTemplate,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplyConfiguration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiscardCodeplugChanges,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpgradeRadio,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportRadioFromCSV,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportCertificates,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScheduleJob,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MoveDevices,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Flashport,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportCSV,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpgradeFirmware,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpgradeLanguagePack,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SelectLanguagePack,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SubmitLicenseAssignment,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecoverRadioLicense,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestoreRadioLicense,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecoverCMSCLicense,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestoreCMSCLicense,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SubmitAppLicense,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SubmitAppLicenseFile,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CancelJob,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecoverAppLicense,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateRadio,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CopyConfiguration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportConfiguration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExportConfiguration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportGeneralPackages,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportPBBAPKApplication,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportPBBShortcut,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportPBBApplicationWidget,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportPBBCertificate,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SelectPBBAPKApplication,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SelectGeneralPackage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SelectPBBFirmware,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SelectApkApplication,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SelectPBBCertificate,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeletePBBPassword,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AddPBBPassword,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChangePBBPasswordID,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChangePBBPasswordValue,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportPBBHomeSetPackages,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SelectPBBHomeSetPackage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdatePBBHomeSetPackage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DuplicatePBBHomeSetPackage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SavePBBHomeSetPackage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SaveAsPBBHomeSetPackage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExportPBBHomeSetPackage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NewPBBHomeSetPackage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteJobContainer,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MoveQueries,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteQueries,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpgradeCodeplugVersion,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeletePBBShortcuts,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeletePBBApplicationWidget,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteSystems,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplyIPProgramSystem,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteSACRecord,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AddTGSARecords,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteTGSARecords,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EditSACRecord,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EditTGSARecord,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportSi500,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportWhiteList,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportSimpleTouch,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpgradeTCMNIS,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImportAPNList,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceCapabilityMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VAMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LPMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PCRTTSMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MatrixKeyMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FWMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RadioMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JobMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TemplateMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CodeplugMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScheduleMigrationJob,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplyTemplateToRadio,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AppMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProvisioningMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PBBPasswordMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FirmwareMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HomeSetMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PBBLicenseMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CodeplugApplicationPairMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PBBFusionCfgMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PBBFusionWifiMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PBBFusionApplyToRadioMigration,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RadioConversion,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TemplateConversion,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AutoAdd,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyncRead,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnAssigned = 65535,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LinkType", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.CommonCPS.Server.CommonDBCon" +
        "stants")]
    public enum LinkType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SINGLESITE,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PEER,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MASTER,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OTAPConnectionType", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.Comm" +
        "onUtil")]
    public enum OTAPConnectionType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LMR,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LTE,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NONE,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PasswordPolicy", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.Comm" +
        "onUtil")]
    public enum PasswordPolicy : sbyte {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NA = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Basic = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enhanced = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PACType", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.CommonCPS.Server.CommonDBCon" +
        "stants")]
    public enum PACType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ASTRO,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PCR,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TETRA,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PBB,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MIXED,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GdgJobRadioState", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.Comm" +
        "onUtil")]
    public enum GdgJobRadioState {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransferNotStarted,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransferInProgress,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Transferred,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DPServiceReference.IGuiWcfContract", CallbackContract=typeof(IGuiWcfContractCallback))]
    public interface IGuiWcfContract {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExecutorGUIOperation/OpenSession", ReplyAction="http://tempuri.org/IExecutorGUIOperation/OpenSessionResponse")]
        void OpenSession(System.Guid clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExecutorGUIOperation/OpenSession", ReplyAction="http://tempuri.org/IExecutorGUIOperation/OpenSessionResponse")]
        System.Threading.Tasks.Task OpenSessionAsync(System.Guid clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExecutorGUIOperation/EndSession", ReplyAction="http://tempuri.org/IExecutorGUIOperation/EndSessionResponse")]
        void EndSession(System.Guid clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExecutorGUIOperation/EndSession", ReplyAction="http://tempuri.org/IExecutorGUIOperation/EndSessionResponse")]
        System.Threading.Tasks.Task EndSessionAsync(System.Guid clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExecutorGUIOperation/Ping", ReplyAction="http://tempuri.org/IExecutorGUIOperation/PingResponse")]
        bool Ping(System.Guid clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExecutorGUIOperation/Ping", ReplyAction="http://tempuri.org/IExecutorGUIOperation/PingResponse")]
        System.Threading.Tasks.Task<bool> PingAsync(System.Guid clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExecutorGUIOperation/PingRMServer", ReplyAction="http://tempuri.org/IExecutorGUIOperation/PingRMServerResponse")]
        int PingRMServer(string ITMServerName, string ITMServerPort, string oneTimePassword, bool serviceMode, string SelectedAuthMethod);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExecutorGUIOperation/PingRMServer", ReplyAction="http://tempuri.org/IExecutorGUIOperation/PingRMServerResponse")]
        System.Threading.Tasks.Task<int> PingRMServerAsync(string ITMServerName, string ITMServerPort, string oneTimePassword, bool serviceMode, string SelectedAuthMethod);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/QueryPACType", ReplyAction="http://tempuri.org/IGuiWcfContract/QueryPACTypeResponse")]
        PACType QueryPACType();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/QueryPACType", ReplyAction="http://tempuri.org/IGuiWcfContract/QueryPACTypeResponse")]
        System.Threading.Tasks.Task<PACType> QueryPACTypeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/ExectueJob", ReplyAction="http://tempuri.org/IGuiWcfContract/ExectueJobResponse")]
        void ExectueJob(System.Guid workId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/ExectueJob", ReplyAction="http://tempuri.org/IGuiWcfContract/ExectueJobResponse")]
        System.Threading.Tasks.Task ExectueJobAsync(System.Guid workId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/CancelJob", ReplyAction="http://tempuri.org/IGuiWcfContract/CancelJobResponse")]
        void CancelJob(System.Guid workId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/CancelJob", ReplyAction="http://tempuri.org/IGuiWcfContract/CancelJobResponse")]
        System.Threading.Tasks.Task CancelJobAsync(System.Guid workId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/CancelOfflineJobs", ReplyAction="http://tempuri.org/IGuiWcfContract/CancelOfflineJobsResponse")]
        Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] CancelOfflineJobs(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] jobsToBeCanceled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/CancelOfflineJobs", ReplyAction="http://tempuri.org/IGuiWcfContract/CancelOfflineJobsResponse")]
        System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> CancelOfflineJobsAsync(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] jobsToBeCanceled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/ConfirmationSettingChanged", ReplyAction="http://tempuri.org/IGuiWcfContract/ConfirmationSettingChangedResponse")]
        void ConfirmationSettingChanged(bool needConfirm, System.Guid clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/ConfirmationSettingChanged", ReplyAction="http://tempuri.org/IGuiWcfContract/ConfirmationSettingChangedResponse")]
        System.Threading.Tasks.Task ConfirmationSettingChangedAsync(bool needConfirm, System.Guid clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/ListJobsForOfflineProgramming_FromLocal", ReplyAction="http://tempuri.org/IGuiWcfContract/ListJobsForOfflineProgramming_FromLocalRespo" +
            "nse")]
        Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] ListJobsForOfflineProgramming_FromLocal();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/ListJobsForOfflineProgramming_FromLocal", ReplyAction="http://tempuri.org/IGuiWcfContract/ListJobsForOfflineProgramming_FromLocalRespo" +
            "nse")]
        System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> ListJobsForOfflineProgramming_FromLocalAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/ListJobsForOfflineProgramming_FromRMServer", ReplyAction="http://tempuri.org/IGuiWcfContract/ListJobsForOfflineProgramming_FromRMServerRe" +
            "sponse")]
        Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] ListJobsForOfflineProgramming_FromRMServer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/ListJobsForOfflineProgramming_FromRMServer", ReplyAction="http://tempuri.org/IGuiWcfContract/ListJobsForOfflineProgramming_FromRMServerRe" +
            "sponse")]
        System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> ListJobsForOfflineProgramming_FromRMServerAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/FindAllDuplicatedItems", ReplyAction="http://tempuri.org/IGuiWcfContract/FindAllDuplicatedItemsResponse")]
        Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] FindAllDuplicatedItems(Pritatro.Common.CommonEntity.OfflineJobInfoSummary currentJob);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/FindAllDuplicatedItems", ReplyAction="http://tempuri.org/IGuiWcfContract/FindAllDuplicatedItemsResponse")]
        System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> FindAllDuplicatedItemsAsync(Pritatro.Common.CommonEntity.OfflineJobInfoSummary currentJob);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/IsOfflineJobStoredLocally", ReplyAction="http://tempuri.org/IGuiWcfContract/IsOfflineJobStoredLocallyResponse")]
        bool IsOfflineJobStoredLocally(string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/IsOfflineJobStoredLocally", ReplyAction="http://tempuri.org/IGuiWcfContract/IsOfflineJobStoredLocallyResponse")]
        System.Threading.Tasks.Task<bool> IsOfflineJobStoredLocallyAsync(string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/hasPendingOfflineJob", ReplyAction="http://tempuri.org/IGuiWcfContract/hasPendingOfflineJobResponse")]
        bool hasPendingOfflineJob();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/hasPendingOfflineJob", ReplyAction="http://tempuri.org/IGuiWcfContract/hasPendingOfflineJobResponse")]
        System.Threading.Tasks.Task<bool> hasPendingOfflineJobAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/GetRMServerStatus", ReplyAction="http://tempuri.org/IGuiWcfContract/GetRMServerStatusResponse")]
        bool GetRMServerStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/GetRMServerStatus", ReplyAction="http://tempuri.org/IGuiWcfContract/GetRMServerStatusResponse")]
        System.Threading.Tasks.Task<bool> GetRMServerStatusAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/DownloadOfflineJob", ReplyAction="http://tempuri.org/IGuiWcfContract/DownloadOfflineJobResponse")]
        Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] DownloadOfflineJob(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] SelectedItems);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/DownloadOfflineJob", ReplyAction="http://tempuri.org/IGuiWcfContract/DownloadOfflineJobResponse")]
        System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> DownloadOfflineJobAsync(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] SelectedItems);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/AskDpIfConnectedToServer", ReplyAction="http://tempuri.org/IGuiWcfContract/AskDpIfConnectedToServerResponse")]
        bool AskDpIfConnectedToServer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/AskDpIfConnectedToServer", ReplyAction="http://tempuri.org/IGuiWcfContract/AskDpIfConnectedToServerResponse")]
        System.Threading.Tasks.Task<bool> AskDpIfConnectedToServerAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/AskDpIfWorkingOnWiredMode", ReplyAction="http://tempuri.org/IGuiWcfContract/AskDpIfWorkingOnWiredModeResponse")]
        bool AskDpIfWorkingOnWiredMode();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/AskDpIfWorkingOnWiredMode", ReplyAction="http://tempuri.org/IGuiWcfContract/AskDpIfWorkingOnWiredModeResponse")]
        System.Threading.Tasks.Task<bool> AskDpIfWorkingOnWiredModeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/AtLeastOneJobIsRunning", ReplyAction="http://tempuri.org/IGuiWcfContract/AtLeastOneJobIsRunningResponse")]
        bool AtLeastOneJobIsRunning();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/AtLeastOneJobIsRunning", ReplyAction="http://tempuri.org/IGuiWcfContract/AtLeastOneJobIsRunningResponse")]
        System.Threading.Tasks.Task<bool> AtLeastOneJobIsRunningAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/JobIsRunning", ReplyAction="http://tempuri.org/IGuiWcfContract/JobIsRunningResponse")]
        bool JobIsRunning(string jobUUID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/JobIsRunning", ReplyAction="http://tempuri.org/IGuiWcfContract/JobIsRunningResponse")]
        System.Threading.Tasks.Task<bool> JobIsRunningAsync(string jobUUID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/StopJobsAndClearFiles_WhileImportExport", ReplyAction="http://tempuri.org/IGuiWcfContract/StopJobsAndClearFiles_WhileImportExpor" +
            "tResponse")]
        Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] StopJobsAndClearFiles_WhileImportExport(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] jobsToClearFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/StopJobsAndClearFiles_WhileImportExport", ReplyAction="http://tempuri.org/IGuiWcfContract/StopJobsAndClearFiles_WhileImportExpor" +
            "tResponse")]
        System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> StopJobsAndClearFiles_WhileImportExportAsync(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] jobsToClearFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/ScanConnectedDevices", ReplyAction="http://tempuri.org/IGuiWcfContract/ScanConnectedDevicesResponse")]
        DeviceInfo[] ScanConnectedDevices(ConnectionType connectionType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGuiWcfContract/ScanConnectedDevices", ReplyAction="http://tempuri.org/IGuiWcfContract/ScanConnectedDevicesResponse")]
        System.Threading.Tasks.Task<DeviceInfo[]> ScanConnectedDevicesAsync(ConnectionType connectionType);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IGuiWcfContractCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IExecutorGUIOperation/GuiItemChangedCallbackMethod")]
        void GuiItemChangedCallbackMethod(Pritatro.Common.GuiWcfContract.GuiItemChangedEventArgs guiItemChangedEvent);
    }
}
