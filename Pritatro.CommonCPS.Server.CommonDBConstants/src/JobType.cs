/*
 * Enumerates the job kinds and tags each member with a JobTypeAttribute that gives its category:
 * ReadWrite, BatchOperation or DBMigration. Values count up by one from Read = 0, except where a
 * member is set explicitly, so a member's number depends on every member declared above it. The
 * category is held only in the attribute. The three categories are interleaved rather than kept in
 * separate numeric runs, so a job's category is found by reading the attribute on its enum field.
 * UnAssigned is the only member without an attribute, and its value of 65535 lies outside the
 * counted values.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    // A few more job types are hard-coded strings.
    [System.Serializable]
    public enum JobType
    {
        /// <summary>
        /// Read is pinned to 0, so default(JobType) and any unset field of this type mean Read, not
        /// UnAssigned.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        Read = 0,
        /// <summary>
        /// WriteNoSwitchover has no explicit value, so it takes Read + 1 = 1, and each later member
        /// adds one to the member above it; inserting a member anywhere in the list renumbers
        /// everything after it, and any serialized form that carries the number would then name a
        /// different job.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        WriteNoSwitchover,
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        WriteWithSwitchover,
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        Switchover,
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        FactoryReset,
        /// <summary>
        /// ImportArchive (5) starts the BatchOperation run that follows the five ReadWrite members
        /// numbered 0 to 4.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportArchive,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeleteRadios,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        CompleteRadio,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SelectTemplate,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SelectConfiguration,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeleteTemplate,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeleteKeys,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportLanguagePacks,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeleteConfiguration,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeleteSetTelePort,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeletePackage,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportFirmwarePacks,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportVAPackage,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportTTSPackage,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportTemplates,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ApplyMVO,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ApplyTemplate,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ApplyConfiguration,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DiscardCodeplugChanges,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        UpgradeRadio,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportRadioFromCSV,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportCertificates,
        /// <summary>
        /// ScheduleJob is 27, and the next members take 28 (MoveDevices), 29 (Flashport) and 30
        /// (ImportCSV) in declared order; the release markers in the comments between them have no
        /// effect on numbering.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ScheduleJob,
        ///Start of R01.10.00
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        MoveDevices,

        /// Start of R01.06.00
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        Flashport,

        /// Start of PB30.01.00

        /// Start of R01.10.00
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportCSV,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        UpgradeFirmware,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        UpgradeLanguagePack,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SelectLanguagePack,

        /// <summary>
        /// Subscriber License
        /// </summary>
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SubmitLicenseAssignment,

        /// <summary>
        /// RecoverRadioLicense is 35; the licence jobs from SubmitLicenseAssignment (34) through
        /// SubmitAppLicenseFile (40) all carry the BatchOperation category.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        RecoverRadioLicense,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        RestoreRadioLicense,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        RecoverCMSCLicense,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        RestoreCMSCLicense,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SubmitAppLicense,

        /// <summary>
        /// Submit apllication license file
        /// </summary>
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SubmitAppLicenseFile,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        CancelJob,
        /// End of R01.10.00

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        RecoverAppLicense,
        /// End of R01.06.00

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        UpdateRadio,

        /// Start of R01.08.01
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        CopyConfiguration,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportConfiguration,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ExportConfiguration,
        /// End of R08.01.01

        /// End of PB30.01.00

        /// Start of PB40.01.03
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportGeneralPackages,

        /// <summary>
        /// ImportPBBAPKApplication is 48, one above ImportGeneralPackages at 47, and the following
        /// members count up one by one to DeletePBBApplicationWidget at 74.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportPBBAPKApplication,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportPBBShortcut,
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportPBBApplicationWidget,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportPBBCertificate,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SelectPBBAPKApplication,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SelectGeneralPackage,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SelectPBBFirmware,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SelectApkApplication,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SelectPBBCertificate,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeletePBBPassword,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        AddPBBPassword,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ChangePBBPasswordID,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ChangePBBPasswordValue,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportPBBHomeSetPackages,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SelectPBBHomeSetPackage,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        UpdatePBBHomeSetPackage,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DuplicatePBBHomeSetPackage,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SavePBBHomeSetPackage,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        SaveAsPBBHomeSetPackage,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ExportPBBHomeSetPackage,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        NewPBBHomeSetPackage,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeleteJobContainer,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        MoveQueries,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeleteQueries,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        UpgradeCodeplugVersion,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeletePBBShortcuts,

        /// <summary>
        /// DeletePBBApplicationWidget is 74; DeleteSystems follows at 75 and ApplyIPProgramSystem
        /// at 76.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeletePBBApplicationWidget,
        /// End of PB40.01.03

        /// Start of R01.14.00
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeleteSystems,
        /// End of R01.14.00

        /// Start of PB40.02.00
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ApplyIPProgramSystem,
        /// End of v40.02.00

        /// Start of PB40.03.00
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeleteSACRecord,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        AddTGSARecords,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        DeleteTGSARecords,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        EditSACRecord,

        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        EditTGSARecord,

        /// <summary>
        /// ImportSiSeries is 82, and ImportWhiteList (83), ImportSimpleTouch (84), UpgradeTCMNIS
        /// (85) and ImportAPNList (86) follow it with no explicit values.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportSiSeries,
        /// End of PB40.03.00

        /// Start of 40.04.00
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportWhiteList,
        /// End of PB40.04.00
        /// Start of PB50.01.02
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportSimpleTouch,
        /// End of PB50.01.02

        // Start of PB50.04.02
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        UpgradeTCMNIS,
        // End of PB50.04.02

        // Start of GCDWS61.01.01
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportAPNList,
        // End of GCDWS61.01.01

        // Start of GCDWS61.02.01
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportCACertificatesPackage,

        /// <summary>
        /// ImportDVRSFilesPackage is 88, the last BatchOperation member before the DBMigration
        /// members begin.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        ImportDVRSFilesPackage,
        // End of GCDWS61.02.01

        /// <summary>
        /// Start of R1.0.0.25
        /// </summary>
        /// <remarks>
        /// Start of DBMigration category
        /// </remarks>
        [JobTypeAttribute(JobTypCategory.DBMigration)]
        DeviceCapabilityMigration,

        /// <summary>
        /// DeviceCapabilityMigration took 89 from the member above it, so GroupMigration is 90, and
        /// the DBMigration run continues without gaps up to TemplateConversion at 115.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.DBMigration)]
        GroupMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        VAMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        LPMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        PCRTTSMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        MatrixKeyMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        FWMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        RadioMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        JobMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        TemplateMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        CodeplugMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        ScheduleMigrationJob,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        ApplyTemplateToRadio,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        AppMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        ProvisioningMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        PBBPasswordMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        FirmwareMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        HomeSetMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        PBBLicenseMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        CodeplugApplicationPairMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        PBBFusionCfgMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        PBBFusionWifiMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        PBBFusionApplyToRadioMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        CACertificatesMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        DVRSFilesMigration,

        [JobTypeAttribute(JobTypCategory.DBMigration)]
        RadioConversion,

        /// <summary>
        /// TemplateConversion (115) is the last DBMigration member, but more members follow:
        /// AutoAdd is BatchOperation at 116 and SyncRead is ReadWrite at 117. A range test such as
        /// value &gt;= 89 therefore does not pick out only the migrations, which is why the
        /// category is read from the attribute instead.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.DBMigration)]
        TemplateConversion,
        /// <summary>
        /// End of DBMigration category
        /// </summary>
        /// End of R1.0.0.25

        // Start of GCDWS62.02.01
        [JobTypeAttribute(JobTypCategory.BatchOperation)]
        AutoAdd,
        // End of GCDWS62.02.01

        // Start of GCDWS0600.35.01
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        SyncRead,
        // End of GCDWS0600.35.01

        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        ResetPassword, // CR790638

        // Job kinds of the device programmer.
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        RD,
        /// <summary>
        /// RD took 119 from ResetPassword at 118, so RDREBOOT is 120, READ_CST is 121 and NONE is
        /// 122; NONE is an ordinary ReadWrite member and is distinct from UnAssigned.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        RDREBOOT,
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        READ_CST,
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        NONE,
        /// <summary>
        /// Single is an alias that takes RD's value, 119, rather than the next number. Because two
        /// names share 119, Enum.GetName or ToString on that value may return either name.
        /// </summary>
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        Single = RD,
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        OTAP,
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        PROGRAMMING,
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        CLONING,
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        OfflineProgram,
        [JobTypeAttribute(JobTypCategory.ReadWrite)]
        Network,

        /// <summary>
        /// UnAssigned is set explicitly and has no JobTypeAttribute, so an attribute lookup on it
        /// finds none; because its value is far above the counted members, it does not change when
        /// members are added.
        /// </summary>
        UnAssigned = 65535
    }
}
