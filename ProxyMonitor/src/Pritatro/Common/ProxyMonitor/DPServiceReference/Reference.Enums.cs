namespace Pritatro.Common.ProxyMonitor.DPServiceReference {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Defines the different type of Active Radio Type.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActiveTransRadioType", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUt" +
        "il")]
    public enum ActiveTransRadioType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNKNOWN = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LegacyRadio = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FrodoRadio = 2,
    }
    
    /// <summary>
    /// Defines the different type of authentication options.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AuthenticationType", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUt" +
        "il")]
    public enum AuthenticationType : short {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PreSharedKey = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Certificate = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PasswordIndex = 2,
    }
    
    /// <summary>
    /// Defines the communication return codes.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CommRC", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUt" +
        "il")]
    public enum CommRC {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0000_CommSuccess = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0001_RH_CommErrGeneric = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0002_RH_CommErrDataSize = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0003_RH_CommErrBadImage = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0004_RH_CommErrBadMemMap = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0005_RH_CommErrInvalidParameter = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0006_RH_CommErrUnknownHWID = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0007_RH_CommErrFlashType = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0008_RH_CommErrOperationMode = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0009_RH_CommErrInvalidTEI = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0010_RH_CommErrCPUIDMismatch = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0011_RH_CommErrCannotDetectCPArea = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0012_RH_CommErrSrecordLoadFailed = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0013_RH_CommErrModelMisedInMetadata = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0014_RH_CommErrInvalidCPVersion = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0015_RH_CommErrByteOrderConflict = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0015_RH_CommErrReceivedDataLengthGreaterThanExpectedLength = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0016_RH_CommErrInvalidInputAddress = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0017_RH_CommErrNoSpecifyFilePath = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0018_RH_CommErrIOCanceled = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0019_RH_CommErrInvalidFDTStatus = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0020_RH_CommErrNotSupportedOperation = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0021_RH_CommErrReadZeroLengthData = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0022_RH_CommErrUnknownCPUByteOrder = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0023_RH_CommErrInvalidSWFile = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0024_RH_CommErrInvalidHardwareId = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0025_RH_PowerOffRadioFailed = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0026_RH_CanNotGetRadioModelInfoViaModelType = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0100_PNP_CommErrProcessPnPMsg = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD0200_RH_CommErrInvalidModelTableFile = 29,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD4000_FDI_CommErrFDISizeAreaMismatch = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD4001_FDI_CommErrFDIBlockSize = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD4002_FDI_CommErrFDIException = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD4003_FDI_CommErrFDIMissingBlock = 33,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD4004_FDI_CommErrFDIConfig = 34,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5000_FDT_CommErrFDTNotInit = 35,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5001_FDT_CommErrFDTInvalidParameter = 36,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5002_FDT_CommErrCannotReadFDT = 37,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5003_FDT_CommErrCannotWriteFDTUnit = 38,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5004_FDT_CommErrUnknownFDTType = 39,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5050_FP_CommErrFPInitError = 40,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5063_FP_HuffmanFail = 41,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5064_FP_UnHuffmanFail = 42,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5065_FP_BuildLLPFail = 43,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5066_FP_ParseLLPFail = 44,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5070_FP_ERASESLOTFail = 45,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5072_FP_CommErrWriteMandatoryFPFailed = 46,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5073_FP_CommErrWriteLLPFailed = 47,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5074_FP_DeleteFlashPackFromCathcFailed = 48,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5075_FP_ReleaseIDTypeIsNone = 49,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5076_FP_InvalidCopyRightStringInReleaseID = 50,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD5078_FP_NoSoftwareVersionInfoInReleaseID = 51,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1000_PR_CommErrSBEPGeneric = 52,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1001_PR_CommErrSBEPBadWriteReply = 53,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1002_PR_CommErrSBEPCannotOpenPipe = 54,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1003_PR_CommErrSBEPInsufficientBuffer = 55,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1004_PR_CommErrSBEPMSGCheckSumError = 56,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1005_PR_CommErrSBEPMSGWrongFormat = 57,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1006_PR_CommErrSBEPNack = 58,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1007_PR_CommErrSBEPNoAcknowledge = 59,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1008_PR_CommErrSBEPReadCommError = 60,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1009_PR_CommErrSBEPReadTimeOut = 61,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1010_PR_CommErrSBEPReceiveMessageError = 62,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1011_PR_CommErrSBEPSendMessageError = 63,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1012_PR_CommErrSBEPTimeOut = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1013_PR_CommErrSBEPUndefinedWriteReply = 65,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1014_PR_CommErrSBEPUnknownReply = 66,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1015_PR_CommErrSBEPUnsupportReply = 67,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1016_PR_CommErrSBEPUnsupportedType = 68,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1017_PR_CommErrSBEPWriteCommError = 69,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1018_PR_CommErrSBEPWriteNack = 70,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1019_PR_CommErrSBEPWriteNoAcknowledge = 71,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1020_PR_CommErrSBEPWriteTimeOut = 72,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1021_PR_CommErrSBEPWrongParameter = 73,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1022_PR_CommErrSBEPNoneCommPipe = 74,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1023_PR_CommErrSBEPACK = 75,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1024_PR_CommErrRPMsgWrongFormat = 76,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1025_PR_CommErrRPWrongParameter = 77,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1026_PR_CommErrRPWriteCommError = 78,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1027_PR_CommErrRPWriteTimeout = 79,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1028_PR_CommErrRPReadCommError = 80,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1029_PR_CommErrRPReadTimeout = 81,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1030_PR_CommErrRPNoneCommPipe = 82,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1031_PR_CommErrRPMsgRejected = 83,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1032_PR_CommErrRPRejectBadBattery = 84,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1033_PR_CommErrRPRejectRPEmergency = 85,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1034_PR_CommErrRPInvalidID = 86,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1035_PR_CommErrRPReceiveMsgError = 87,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1036_PR_CommErrRPInvalidIDFormat = 88,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1037_PR_CommErrRPInvalidMode = 89,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1038_PR_CommErrRPUnsupportedProtocol = 90,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1039_PR_CommErrSbepNotEnoughLengthToParseOpcode = 91,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1040_PR_CommErrSbepReceivedUnexpectedIndication = 92,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1041_PR_CommErrATDeviceIsBusy = 93,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1042_PR_CommErrATGeneralError = 94,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1043_PR_CommErrATNoCommunicationPipe = 95,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1044_PR_CommErrATReadTimeout = 96,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1045_PR_CommErrATReceiveMessageError = 97,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1046_PR_CommErrATWriteDataError = 98,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1047_PR_CommErrATWriteDataTimeout = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1048_PR_CommErrATInvalidInputParameters = 100,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1049_PR_CommErrATInvalidReply = 101,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1050_PR_CommErrATOperationNotAllowed = 102,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1051_PR_CommErrATLowBattery = 103,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1052_PR_CommErrATMsInEmergency = 104,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1053_PR_CommErrATAccessCodeNeedChange = 105,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1054_PR_CommErrATWrongPassword = 106,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD1055_PR_CommErrATChargerNotConnected = 107,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD6001_RH_CommErrFailedToResetDataBoxRadio = 108,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD6002_MS_CommErrTargetFolderNotExist = 109,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD6003_MS_CommErrFileOperationError = 110,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD6004_MS_CommErrSizeLargerThanExpected = 111,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD6005_MS_CommErrSourceFileNotExist = 112,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD6006_MS_CommErrSwitchModeFail = 113,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD6007_MS_CommErrNotEnoughSpaceForPush = 114,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD7001_S19_CommErrInvalidS19Header = 115,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD7002_S19_CommErrUnsupportedS19FileType = 116,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD7003_S19_CommErrInvalidS19Format = 117,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD7004_S19_CommErrFailedToValidateAddress = 118,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD8001_NAND_CommErrConvertS19ToImage = 119,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD8002_NAND_CommErrLoadFromImage = 120,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD8003_NAND_ExportToS19File = 121,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD9001_GeneralOperation_CommErrInvalidOperationCode = 122,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RE0001_LANGUAGE_LPValidFail = 123,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RD9001_AUTHEN_Failed = 124,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RF0001_FlashRegionOperation_FaiedToReadRegion = 125,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RF0002_FlashRegionOperation_FailedToConvertImageToFile = 126,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RF0003_FlashRegionOperation_CanNotFindImageBackupFile = 127,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RF0004_FlashRegionOperation_FailedToLoadImageFromBackupFile = 128,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RF0005_FlashRegionOperation_FailedToConstructSRecordFromImage = 129,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RF0006_FlashRegionOperation_InvalidBackupFileFormat = 130,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RF0007_FlashRegionOperation_DatalightUpgradeFailed = 131,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RG0001_CommMetadataNoRecordOfFPSupport = 132,
    }
    
    /// <summary>
    /// Defines the different type of Connection Method.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConnectionMethod", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.CommonCPS.Server.CommonD" +
        "BConstants")]
    [System.FlagsAttribute()]
    public enum ConnectionMethod {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WIRED = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OTAP = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RRP = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PROVISIONING = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DMR3RRP = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WIFI = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BLUETOOTH = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        USBOrWIFI = 33,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        USBOrWIFIOrBT = 97,
    }
    
    /// <summary>
    /// Defines the different type of Connection Type.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConnectionType", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUt" +
        "il")]
    [System.FlagsAttribute()]
    public enum ConnectionType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VCOM = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RS232 = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetAdapter = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LENetwork = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Otap = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bluetooth = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WIFI = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fudally = 128,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Provisioning = 256,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DMR3Network = 512,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualConnection = 1024,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Any = 65535,
    }
    
    /// <summary>
    /// Defines the different type of binary cruncher status.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CruncherStatus", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.CommonCPS.Server.CommonD" +
        "BConstants")]
    public enum CruncherStatus {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NONE = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AWAITING_PRE_CHECK = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRE_CHECKING = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        POPULATING = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AWAITING_SWITCH_OVER = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AWAITING_POPULATION = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_STATUS_AWAITING_RMC_PEPARING = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AWAITING_Proccessing = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Proccessing = 8,
    }
    
    /// <summary>
    /// Defines the different type of device mode.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceMode", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUt" +
        "il")]
    public enum DeviceMode {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNKNOWN = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NORMAL = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CHARGING = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KERNEL = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FLASHSTRAP = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RP = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FRODO_DATABOX = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MASS_STORAGE = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DEVICE_OFF = 11,
    }
    
    /// <summary>
    /// Defines the FPGA status of a radio.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FPGAStatus", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUt" +
        "il")]
    public enum FPGAStatus : byte {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Empty = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inactive = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = 3,
    }
}
