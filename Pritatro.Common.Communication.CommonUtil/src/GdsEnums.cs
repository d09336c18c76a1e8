namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// Firmware build kinds a group data (GDG) download carries. NONE, NotSet and ffInvalid all mean
    /// "not chosen yet".
    /// </summary>
    public enum enumFirmwareFlavor
    {
        NONE = 0,
        NotSet = NONE,
        ffInvalid = NONE,
        Unknown,
        PORTABLE,
        MOBILE,
        COMBO_PORTABLE,
        COMBO_MOBILE,
        SECURE,
        SECURE_N,
        ENH_SECURE_25KHZ,
        ENH_SECURE_80MHZ,
        FLAVOR_HCLHAL,
        FLAVOR_MCLHAL,
        FLAVOR_HMIMAGE,
        FLAVOR_MMIMAGE,
    }

    /// <summary>
    /// Language packs a GDG download can carry. NONE, None, LanguagePackNotSet and lpInvalid all
    /// mean "no language pack".
    /// </summary>
    public enum enumLanguagePack
    {
        NONE = 0,
        None = NONE,
        LanguagePackNotSet = NONE,
        lpInvalid = NONE,
        LANGUAGE_PACK_ONE,
        LANGUAGE_PACK_TWO,
        LANGUAGE_PACK_THREE,
        LANGUAGE_PACK_FOUR,
        LANGUAGE_PACK_FIVE,
        LANGUAGE_PACK_SIX,
        LANGUAGE_PACK_SEVEN,
        LP_ARABIC,
        LP_CHINESE,
        LP_FRENCH,
        LP_HEBREW,
        LP_PORTUGUESE,
        LP_RUSSIAN,
        LP_SPANISH,
    }

    /// <summary>
    /// A GDG job's state. GdsJob moves it on the gdsState names; the job list manager, the GDS
    /// controller and monitor and FWDL read it under the names that share their values.
    /// </summary>
    public enum enumGdsState
    {
        NEW = gdsStateStarted,
        READY = gdsStateDataReady,
        STARTED = gdsStateDataReady,
        COMPLETE = gdsStateDataClear,
        CANCELED = gdsStateDataClear,
        GDS_ACTIVE_JOB = gdsStateDataReady,
        SM_Software_Installer_Download = gdsStateDataReady,
        SM_Software_Installer_Install = gdsStateDataReady,
        gdsStateIdle = 0,
        gdsStateDataClear,
        gdsStateDataReady,
        gdsStateStarted,
        gdsStateStopping,
    }

    public enum enumGdsAction
    {
        Start = gdsActionStart,
        Stop = gdsActionStop,
        FAIL = gdsActionClear,
        EndSession = gdsActionClear,
        ActionComplete = gdsActionReady,
        gdsActionClear = 0,
        gdsActionReady,
        gdsActionStart,
        gdsActionStop,
    }

    public enum enumGdsQueuedJobType
    {
        Add = 0,
        CANCEL,
        Fail,
        MONITOR,
        RESET,
        RetryOtap,
        // The executor queues a UDP upgrade; the listener adds the radio to a GDS job for it.
        UDPUpgrade = Add,
    }

    /// <summary>
    /// Where one radio is in a GDG firmware download.
    /// </summary>
    public enum GdgJobRadioState
    {
        TRANSFER_NOT_STARTED = 0,
        TransferNotStarted = TRANSFER_NOT_STARTED,
        TransferInProgress,
        TRANSFERRED,
        Transferred = TRANSFERRED,
        COMPLETED,
        Completed = COMPLETED,
        FAILED,
        Failed = FAILED,
        DOWNLOAD_IN_PROGRESS,
        DOWNLOAD_COMPLETED,
        DOWNLOAD_REJECTED,
        SW_INSTALL_NOT_STARTED,
        RadioAffiliatedWithTG,
        RadioDidNotAffiliateWithTgTimeout,
    }
}
