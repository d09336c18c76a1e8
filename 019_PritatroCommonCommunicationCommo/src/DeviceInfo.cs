using System;
using Force.DeepCloner;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// What the program knows of one radio. Serializable, because .xpba files and cache files carry
    /// it with BinaryFormatter.
    /// </summary>
    [Serializable]
    public class DeviceInfo
    {
        public ProductFamily Family { get; set; }
        public string CodeplugVersion { get; set; }
        public string ModelNumber { get; set; }
        public string SerialNumber { get; set; }
        public string SoftwareVersion { get; set; }
        public string RadioID { get; set; }
        public RadioState RadioState { get; set; }
        public ConnectionInfo ConnectionInfo { get; set; }
        public string RadioBBFSuiteVersion { get; set; }
        public string PendingBBFSuiteVersion { get; set; }
        public string CodeplugSessionID { get; set; }
        public ushort DownloadPercent { get; set; }
        public RadioStorage RadioStorage { get; set; }
        public GdgJobRadioStatus GdgJobRadioStatusInfo { get; set; }
        /// <summary>The last job the radio was set for, compared with the job's LastSetJobUUId.</summary>
        public Guid? LastSetJobUuid { get; set; }

        /// <summary>
        /// The radio's identity on its link: the serial number, or the radio ID when no serial
        /// number is known.
        /// </summary>
        public string GetDeviceUniqueID()
        {
            return String.IsNullOrEmpty(SerialNumber) ? RadioID : SerialNumber;
        }

        /// <summary>
        /// Returns a deep copy of the given device info.
        /// </summary>
        public DeviceInfo CloneDevInfo(DeviceInfo source)
        {
            return source.DeepClone();
        }
    }

    [Serializable]
    public class ExtendedDeviceInfo : DeviceInfo
    {
    }

    [Serializable]
    public class AstroDeviceInfo : ExtendedDeviceInfo
    {
        public string UUID { get; set; }
        public string TuneVersion { get; set; }
        public string PsdtVersion { get; set; }
        public string MaceFlashVersion { get; set; }
        public string DspVersion { get; set; }
        public string BootloaderVersion { get; set; }
        public string OptionBoardFlashImageType { get; set; }
        public string OptionBoardFlashImageVersion { get; set; }
        public string OptionBoardHardwareHostVersion { get; set; }
        public bool OptionBoardHardwareNotPresentFlag { get; set; }
        public string OptionBoardHardwareType { get; set; }
        public string OptionBoardName { get; set; }
        public string ConsoletteBoardHardwareType { get; set; }
        public string ConsoletteBoardHardwareHostVersion { get; set; }
        public string MaceSecureHardwareType { get; set; }
        public string MaceSecureHardwareVersion { get; set; }
        public byte[] ESN { get; set; }
    }

    [Serializable]
    public class AmpDeviceInfo : AstroDeviceInfo
    {
        public string BpFirmwareVersion { get; set; }
        public ProcessorType ProcessorType { get; set; }
    }

    [Serializable]
    public class PBBDeviceInfo : AstroDeviceInfo
    {
    }

    [Serializable]
    public class PCRDeviceInfo : ExtendedDeviceInfo
    {
        public RRPWorkMode DeviceWorkMode { get; set; }
    }

    /// <summary>
    /// How the radio is reached and the session open on it.
    /// </summary>
    [Serializable]
    public class ConnectionInfo
    {
        public ConnectionType ConnectionType { get; set; }
        public OTAPConnectionType OtapConnectionType { get; set; }
        /// <summary>Address on the link, e.g. the radio's IP address.</summary>
        public string UniqueAddress { get; set; }
        /// <summary>Where on the link; for TLS-PSK radios the port.</summary>
        public string Location { get; set; }
        public bool IsTlsPskCompatible { get; set; }
        public ushort SessionID { get; set; }
        /// <summary>The radio's link instance name, e.g. one holding "WiFi".</summary>
        public string DeviceInstance { get; set; }
    }

    /// <summary>
    /// State of one radio in a firmware download (GDG) job.
    /// </summary>
    [Serializable]
    public class GdgJobRadioStatus
    {
        public GdgJobRadioState RadioJobState { get; set; }
        public int GdgJobRadioProgress { get; set; }
        public bool IsCodeplugUpdated { get; set; }
        public bool IsXcmpTalkGroupCompleted { get; set; }
        public bool IsFwdlRestartJob { get; set; }
        public string ServerJobGuid { get; set; }
        /// <summary>The server job's timestamp, as the job service hands it on.</summary>
        public byte[] ServerJobTimeStamp { get; set; }
        public DateTime? GdgJobRadioLastUpdateTime { get; set; }
        public int FwdlGroupDataJobId { get; set; }
        public int DataGroupRadioAssignmentID { get; set; }
        public CommonErrorCode FailureErrorCode { get; set; }
        public int FwdLanguagePack { get; set; }
        public string FwdLanguagePackVersion { get; set; }
        public int FirmwareFlavorType { get; set; }
    }
}
