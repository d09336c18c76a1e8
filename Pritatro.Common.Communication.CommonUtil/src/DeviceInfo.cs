using System;
using System.Runtime.Serialization;
using Force.DeepCloner;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// What the program knows of one radio. Serializable, because .xpba files and cache files carry
    /// it with BinaryFormatter; a data contract, because the monitor lists radios over WCF.
    /// </summary>
    [Serializable, DataContract]
    [KnownType(typeof(ExtendedDeviceInfo)), KnownType(typeof(AstroDeviceInfo)), KnownType(typeof(AmpDeviceInfo))]
    [KnownType(typeof(PBBDeviceInfo)), KnownType(typeof(PCRDeviceInfo))]
    public class DeviceInfo
    {
        [DataMember]
        public ProductFamily Family { get; set; }
        [DataMember]
        public string CodeplugVersion { get; set; }
        [DataMember]
        public string ModelNumber { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }
        [DataMember]
        public string SoftwareVersion { get; set; }
        [DataMember]
        public string RadioID { get; set; }
        [DataMember]
        public RadioState RadioState { get; set; }
        [DataMember]
        public ConnectionInfo ConnectionInfo { get; set; }
        [DataMember]
        public string RadioBBFSuiteVersion { get; set; }
        [DataMember]
        public string PendingBBFSuiteVersion { get; set; }
        [DataMember]
        public ushort DownloadPercent { get; set; }
        [DataMember]
        public GdgJobRadioStatus GdgJobRadioStatusInfo { get; set; }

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

    [Serializable, DataContract]
    public class ExtendedDeviceInfo : DeviceInfo
    {
    }

    [Serializable, DataContract]
    public class AstroDeviceInfo : ExtendedDeviceInfo
    {
        [DataMember]
        public string UUID { get; set; }
        [DataMember]
        public string TuneVersion { get; set; }
        [DataMember]
        public string PsdtVersion { get; set; }
        [DataMember]
        public string MaceFlashVersion { get; set; }
        [DataMember]
        public string DspVersion { get; set; }
        [DataMember]
        public string BootloaderVersion { get; set; }
        [DataMember]
        public string OptionBoardFlashImageType { get; set; }
        [DataMember]
        public string OptionBoardFlashImageVersion { get; set; }
        [DataMember]
        public string OptionBoardHardwareHostVersion { get; set; }
        [DataMember]
        public bool OptionBoardHardwareNotPresentFlag { get; set; }
        [DataMember]
        public string OptionBoardHardwareType { get; set; }
        [DataMember]
        public string OptionBoardName { get; set; }
        [DataMember]
        public string ConsoletteBoardHardwareType { get; set; }
        [DataMember]
        public string ConsoletteBoardHardwareHostVersion { get; set; }
        [DataMember]
        public string MaceSecureHardwareType { get; set; }
        [DataMember]
        public string MaceSecureHardwareVersion { get; set; }
        [DataMember]
        public byte[] ESN { get; set; }
    }

    [Serializable, DataContract]
    public class AmpDeviceInfo : AstroDeviceInfo
    {
        [DataMember]
        public string BpFirmwareVersion { get; set; }
        [DataMember]
        public Guid? LastSetJobUuid { get; set; }
    }

    [Serializable, DataContract]
    public class PBBDeviceInfo : AstroDeviceInfo
    {
    }

    [Serializable, DataContract]
    public class PCRDeviceInfo : ExtendedDeviceInfo
    {
        [DataMember]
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
