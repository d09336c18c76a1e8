namespace Pritatro.Common.ProxyMonitor.DPServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PCRDeviceInfo", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil")]
    [System.SerializableAttribute()]
    public class PCRDeviceInfo : Pritatro.Common.ProxyMonitor.DPServiceReference.ExtendedDeviceInfo {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AvailableLPSpaceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AvailableMemoryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BootloaderVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BrickRXSerialNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BrickTXSerialNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ConfigurationVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Pritatro.Common.ProxyMonitor.DPServiceReference.FpgaInfo FpgaInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FreqTypeOfAndrosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool Is32MPlatformField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsDSPEnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsDTPEnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsDualBoardField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KernelVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string L3BootloaderVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MacAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MacAddressPort1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MacAddressPort2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MacAddressWIFIPort1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MacAddressWIFIPort2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MasterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Pritatro.Common.ProxyMonitor.DPServiceReference.PasswordStatus PasswordStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PhysicalSerialNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PsdtVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte RegionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RemoteSerialNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UUIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VoterIDField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AvailableLPSpace {
            get {
                return this.AvailableLPSpaceField;
            }
            set {
                if ((this.AvailableLPSpaceField.Equals(value) != true)) {
                    this.AvailableLPSpaceField = value;
                    this.RaisePropertyChanged("AvailableLPSpace");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AvailableMemory {
            get {
                return this.AvailableMemoryField;
            }
            set {
                if ((this.AvailableMemoryField.Equals(value) != true)) {
                    this.AvailableMemoryField = value;
                    this.RaisePropertyChanged("AvailableMemory");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string BootloaderVersion {
            get {
                return this.BootloaderVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.BootloaderVersionField, value) != true)) {
                    this.BootloaderVersionField = value;
                    this.RaisePropertyChanged("BootloaderVersion");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string BrickRXSerialNumber {
            get {
                return this.BrickRXSerialNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.BrickRXSerialNumberField, value) != true)) {
                    this.BrickRXSerialNumberField = value;
                    this.RaisePropertyChanged("BrickRXSerialNumber");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string BrickTXSerialNumber {
            get {
                return this.BrickTXSerialNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.BrickTXSerialNumberField, value) != true)) {
                    this.BrickTXSerialNumberField = value;
                    this.RaisePropertyChanged("BrickTXSerialNumber");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ConfigurationVersion {
            get {
                return this.ConfigurationVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.ConfigurationVersionField, value) != true)) {
                    this.ConfigurationVersionField = value;
                    this.RaisePropertyChanged("ConfigurationVersion");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Pritatro.Common.ProxyMonitor.DPServiceReference.FpgaInfo FpgaInfo {
            get {
                return this.FpgaInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.FpgaInfoField, value) != true)) {
                    this.FpgaInfoField = value;
                    this.RaisePropertyChanged("FpgaInfo");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FreqTypeOfAndros {
            get {
                return this.FreqTypeOfAndrosField;
            }
            set {
                if ((object.ReferenceEquals(this.FreqTypeOfAndrosField, value) != true)) {
                    this.FreqTypeOfAndrosField = value;
                    this.RaisePropertyChanged("FreqTypeOfAndros");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is32MPlatform {
            get {
                return this.Is32MPlatformField;
            }
            set {
                if ((this.Is32MPlatformField.Equals(value) != true)) {
                    this.Is32MPlatformField = value;
                    this.RaisePropertyChanged("Is32MPlatform");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsDSPEnabled {
            get {
                return this.IsDSPEnabledField;
            }
            set {
                if ((this.IsDSPEnabledField.Equals(value) != true)) {
                    this.IsDSPEnabledField = value;
                    this.RaisePropertyChanged("IsDSPEnabled");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsDTPEnabled {
            get {
                return this.IsDTPEnabledField;
            }
            set {
                if ((this.IsDTPEnabledField.Equals(value) != true)) {
                    this.IsDTPEnabledField = value;
                    this.RaisePropertyChanged("IsDTPEnabled");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsDualBoard {
            get {
                return this.IsDualBoardField;
            }
            set {
                if ((this.IsDualBoardField.Equals(value) != true)) {
                    this.IsDualBoardField = value;
                    this.RaisePropertyChanged("IsDualBoard");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string KernelVersion {
            get {
                return this.KernelVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.KernelVersionField, value) != true)) {
                    this.KernelVersionField = value;
                    this.RaisePropertyChanged("KernelVersion");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string L3BootloaderVersion {
            get {
                return this.L3BootloaderVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.L3BootloaderVersionField, value) != true)) {
                    this.L3BootloaderVersionField = value;
                    this.RaisePropertyChanged("L3BootloaderVersion");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MacAddress {
            get {
                return this.MacAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.MacAddressField, value) != true)) {
                    this.MacAddressField = value;
                    this.RaisePropertyChanged("MacAddress");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MacAddressPort1 {
            get {
                return this.MacAddressPort1Field;
            }
            set {
                if ((object.ReferenceEquals(this.MacAddressPort1Field, value) != true)) {
                    this.MacAddressPort1Field = value;
                    this.RaisePropertyChanged("MacAddressPort1");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MacAddressPort2 {
            get {
                return this.MacAddressPort2Field;
            }
            set {
                if ((object.ReferenceEquals(this.MacAddressPort2Field, value) != true)) {
                    this.MacAddressPort2Field = value;
                    this.RaisePropertyChanged("MacAddressPort2");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MacAddressWIFIPort1 {
            get {
                return this.MacAddressWIFIPort1Field;
            }
            set {
                if ((object.ReferenceEquals(this.MacAddressWIFIPort1Field, value) != true)) {
                    this.MacAddressWIFIPort1Field = value;
                    this.RaisePropertyChanged("MacAddressWIFIPort1");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MacAddressWIFIPort2 {
            get {
                return this.MacAddressWIFIPort2Field;
            }
            set {
                if ((object.ReferenceEquals(this.MacAddressWIFIPort2Field, value) != true)) {
                    this.MacAddressWIFIPort2Field = value;
                    this.RaisePropertyChanged("MacAddressWIFIPort2");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Master {
            get {
                return this.MasterField;
            }
            set {
                if ((this.MasterField.Equals(value) != true)) {
                    this.MasterField = value;
                    this.RaisePropertyChanged("Master");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Pritatro.Common.ProxyMonitor.DPServiceReference.PasswordStatus PasswordStatus {
            get {
                return this.PasswordStatusField;
            }
            set {
                if ((object.ReferenceEquals(this.PasswordStatusField, value) != true)) {
                    this.PasswordStatusField = value;
                    this.RaisePropertyChanged("PasswordStatus");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PhysicalSerialNumber {
            get {
                return this.PhysicalSerialNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.PhysicalSerialNumberField, value) != true)) {
                    this.PhysicalSerialNumberField = value;
                    this.RaisePropertyChanged("PhysicalSerialNumber");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PsdtVersion {
            get {
                return this.PsdtVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.PsdtVersionField, value) != true)) {
                    this.PsdtVersionField = value;
                    this.RaisePropertyChanged("PsdtVersion");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte Region {
            get {
                return this.RegionField;
            }
            set {
                if ((this.RegionField.Equals(value) != true)) {
                    this.RegionField = value;
                    this.RaisePropertyChanged("Region");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string RemoteSerialNumber {
            get {
                return this.RemoteSerialNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.RemoteSerialNumberField, value) != true)) {
                    this.RemoteSerialNumberField = value;
                    this.RaisePropertyChanged("RemoteSerialNumber");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string UUID {
            get {
                return this.UUIDField;
            }
            set {
                if ((object.ReferenceEquals(this.UUIDField, value) != true)) {
                    this.UUIDField = value;
                    this.RaisePropertyChanged("UUID");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string VoterID {
            get {
                return this.VoterIDField;
            }
            set {
                if ((object.ReferenceEquals(this.VoterIDField, value) != true)) {
                    this.VoterIDField = value;
                    this.RaisePropertyChanged("VoterID");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PBBDeviceInfo", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil")]
    [System.SerializableAttribute()]
    public class PBBDeviceInfo : Pritatro.Common.ProxyMonitor.DPServiceReference.AstroDeviceInfo {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CertificatesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CurrentDevConfigVerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FirmwareVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InactivityTimerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LastPackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ManufacturerNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductIdentifierField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RMVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ResultCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StagedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SupportedDevConfigVerField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Certificates {
            get {
                return this.CertificatesField;
            }
            set {
                if ((object.ReferenceEquals(this.CertificatesField, value) != true)) {
                    this.CertificatesField = value;
                    this.RaisePropertyChanged("Certificates");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CurrentDevConfigVer {
            get {
                return this.CurrentDevConfigVerField;
            }
            set {
                if ((object.ReferenceEquals(this.CurrentDevConfigVerField, value) != true)) {
                    this.CurrentDevConfigVerField = value;
                    this.RaisePropertyChanged("CurrentDevConfigVer");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FirmwareVersion {
            get {
                return this.FirmwareVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.FirmwareVersionField, value) != true)) {
                    this.FirmwareVersionField = value;
                    this.RaisePropertyChanged("FirmwareVersion");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int InactivityTimer {
            get {
                return this.InactivityTimerField;
            }
            set {
                if ((this.InactivityTimerField.Equals(value) != true)) {
                    this.InactivityTimerField = value;
                    this.RaisePropertyChanged("InactivityTimer");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string LastPackage {
            get {
                return this.LastPackageField;
            }
            set {
                if ((object.ReferenceEquals(this.LastPackageField, value) != true)) {
                    this.LastPackageField = value;
                    this.RaisePropertyChanged("LastPackage");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ManufacturerName {
            get {
                return this.ManufacturerNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ManufacturerNameField, value) != true)) {
                    this.ManufacturerNameField = value;
                    this.RaisePropertyChanged("ManufacturerName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductIdentifier {
            get {
                return this.ProductIdentifierField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductIdentifierField, value) != true)) {
                    this.ProductIdentifierField = value;
                    this.RaisePropertyChanged("ProductIdentifier");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string RMVersion {
            get {
                return this.RMVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.RMVersionField, value) != true)) {
                    this.RMVersionField = value;
                    this.RaisePropertyChanged("RMVersion");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ResultCode {
            get {
                return this.ResultCodeField;
            }
            set {
                if ((this.ResultCodeField.Equals(value) != true)) {
                    this.ResultCodeField = value;
                    this.RaisePropertyChanged("ResultCode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Staged {
            get {
                return this.StagedField;
            }
            set {
                if ((object.ReferenceEquals(this.StagedField, value) != true)) {
                    this.StagedField = value;
                    this.RaisePropertyChanged("Staged");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string SupportedDevConfigVer {
            get {
                return this.SupportedDevConfigVerField;
            }
            set {
                if ((object.ReferenceEquals(this.SupportedDevConfigVerField, value) != true)) {
                    this.SupportedDevConfigVerField = value;
                    this.RaisePropertyChanged("SupportedDevConfigVer");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TetraDeviceInfo", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil")]
    [System.SerializableAttribute()]
    public class TetraDeviceInfo : Pritatro.Common.ProxyMonitor.DPServiceReference.ExtendedDeviceInfo {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] ARPField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Pritatro.Common.ProxyMonitor.DPServiceReference.ActiveTransRadioType ActiveTransRadioTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Pritatro.Common.ProxyMonitor.DPServiceReference.RadioFPInfo BMPRadioFPInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint[] BMPRadioFPSlotsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BatteryLevelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompositeDeviceLocationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CpuIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CpuTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] DUPField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint DevInstanceNumField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Pritatro.Common.ProxyMonitor.DPServiceReference.DeviceMode DeviceModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint FlashIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint FlashVIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ForceEraseField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HardwareIdIsValidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int HomeMCCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int HomeMNCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Pritatro.Common.ProxyMonitor.DPServiceReference.HwConfigSection[] HwConfigListField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint HwIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsCodeplugAuthenticationEnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IssiField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LocationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint ParentDevInstanceNumField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PartionHealthStateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Pritatro.Common.ProxyMonitor.DPServiceReference.PowerSupplyStatus PowerStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PreAttachedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Pritatro.Common.ProxyMonitor.DPServiceReference.TetraRadioType RadioTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Pritatro.Common.ProxyMonitor.DPServiceReference.RPVersionInfo RpVerInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TEIField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UsbHubInstanceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint UsbHubPortNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VIDField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] ARP {
            get {
                return this.ARPField;
            }
            set {
                if ((object.ReferenceEquals(this.ARPField, value) != true)) {
                    this.ARPField = value;
                    this.RaisePropertyChanged("ARP");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Pritatro.Common.ProxyMonitor.DPServiceReference.ActiveTransRadioType ActiveTransRadioType {
            get {
                return this.ActiveTransRadioTypeField;
            }
            set {
                if ((this.ActiveTransRadioTypeField.Equals(value) != true)) {
                    this.ActiveTransRadioTypeField = value;
                    this.RaisePropertyChanged("ActiveTransRadioType");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Pritatro.Common.ProxyMonitor.DPServiceReference.RadioFPInfo BMPRadioFPInfo {
            get {
                return this.BMPRadioFPInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.BMPRadioFPInfoField, value) != true)) {
                    this.BMPRadioFPInfoField = value;
                    this.RaisePropertyChanged("BMPRadioFPInfo");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public uint[] BMPRadioFPSlots {
            get {
                return this.BMPRadioFPSlotsField;
            }
            set {
                if ((object.ReferenceEquals(this.BMPRadioFPSlotsField, value) != true)) {
                    this.BMPRadioFPSlotsField = value;
                    this.RaisePropertyChanged("BMPRadioFPSlots");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int BatteryLevel {
            get {
                return this.BatteryLevelField;
            }
            set {
                if ((this.BatteryLevelField.Equals(value) != true)) {
                    this.BatteryLevelField = value;
                    this.RaisePropertyChanged("BatteryLevel");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CompositeDeviceLocation {
            get {
                return this.CompositeDeviceLocationField;
            }
            set {
                if ((object.ReferenceEquals(this.CompositeDeviceLocationField, value) != true)) {
                    this.CompositeDeviceLocationField = value;
                    this.RaisePropertyChanged("CompositeDeviceLocation");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CpuID {
            get {
                return this.CpuIDField;
            }
            set {
                if ((object.ReferenceEquals(this.CpuIDField, value) != true)) {
                    this.CpuIDField = value;
                    this.RaisePropertyChanged("CpuID");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CpuType {
            get {
                return this.CpuTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.CpuTypeField, value) != true)) {
                    this.CpuTypeField = value;
                    this.RaisePropertyChanged("CpuType");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] DUP {
            get {
                return this.DUPField;
            }
            set {
                if ((object.ReferenceEquals(this.DUPField, value) != true)) {
                    this.DUPField = value;
                    this.RaisePropertyChanged("DUP");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public uint DevInstanceNum {
            get {
                return this.DevInstanceNumField;
            }
            set {
                if ((this.DevInstanceNumField.Equals(value) != true)) {
                    this.DevInstanceNumField = value;
                    this.RaisePropertyChanged("DevInstanceNum");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Pritatro.Common.ProxyMonitor.DPServiceReference.DeviceMode DeviceMode {
            get {
                return this.DeviceModeField;
            }
            set {
                if ((this.DeviceModeField.Equals(value) != true)) {
                    this.DeviceModeField = value;
                    this.RaisePropertyChanged("DeviceMode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public uint FlashID {
            get {
                return this.FlashIDField;
            }
            set {
                if ((this.FlashIDField.Equals(value) != true)) {
                    this.FlashIDField = value;
                    this.RaisePropertyChanged("FlashID");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public uint FlashVID {
            get {
                return this.FlashVIDField;
            }
            set {
                if ((this.FlashVIDField.Equals(value) != true)) {
                    this.FlashVIDField = value;
                    this.RaisePropertyChanged("FlashVID");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool ForceErase {
            get {
                return this.ForceEraseField;
            }
            set {
                if ((this.ForceEraseField.Equals(value) != true)) {
                    this.ForceEraseField = value;
                    this.RaisePropertyChanged("ForceErase");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool HardwareIdIsValid {
            get {
                return this.HardwareIdIsValidField;
            }
            set {
                if ((this.HardwareIdIsValidField.Equals(value) != true)) {
                    this.HardwareIdIsValidField = value;
                    this.RaisePropertyChanged("HardwareIdIsValid");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int HomeMCC {
            get {
                return this.HomeMCCField;
            }
            set {
                if ((this.HomeMCCField.Equals(value) != true)) {
                    this.HomeMCCField = value;
                    this.RaisePropertyChanged("HomeMCC");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int HomeMNC {
            get {
                return this.HomeMNCField;
            }
            set {
                if ((this.HomeMNCField.Equals(value) != true)) {
                    this.HomeMNCField = value;
                    this.RaisePropertyChanged("HomeMNC");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Pritatro.Common.ProxyMonitor.DPServiceReference.HwConfigSection[] HwConfigList {
            get {
                return this.HwConfigListField;
            }
            set {
                if ((object.ReferenceEquals(this.HwConfigListField, value) != true)) {
                    this.HwConfigListField = value;
                    this.RaisePropertyChanged("HwConfigList");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public uint HwID {
            get {
                return this.HwIDField;
            }
            set {
                if ((this.HwIDField.Equals(value) != true)) {
                    this.HwIDField = value;
                    this.RaisePropertyChanged("HwID");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCodeplugAuthenticationEnabled {
            get {
                return this.IsCodeplugAuthenticationEnabledField;
            }
            set {
                if ((this.IsCodeplugAuthenticationEnabledField.Equals(value) != true)) {
                    this.IsCodeplugAuthenticationEnabledField = value;
                    this.RaisePropertyChanged("IsCodeplugAuthenticationEnabled");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Issi {
            get {
                return this.IssiField;
            }
            set {
                if ((this.IssiField.Equals(value) != true)) {
                    this.IssiField = value;
                    this.RaisePropertyChanged("Issi");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Location {
            get {
                return this.LocationField;
            }
            set {
                if ((object.ReferenceEquals(this.LocationField, value) != true)) {
                    this.LocationField = value;
                    this.RaisePropertyChanged("Location");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PID {
            get {
                return this.PIDField;
            }
            set {
                if ((object.ReferenceEquals(this.PIDField, value) != true)) {
                    this.PIDField = value;
                    this.RaisePropertyChanged("PID");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public uint ParentDevInstanceNum {
            get {
                return this.ParentDevInstanceNumField;
            }
            set {
                if ((this.ParentDevInstanceNumField.Equals(value) != true)) {
                    this.ParentDevInstanceNumField = value;
                    this.RaisePropertyChanged("ParentDevInstanceNum");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PartionHealthState {
            get {
                return this.PartionHealthStateField;
            }
            set {
                if ((this.PartionHealthStateField.Equals(value) != true)) {
                    this.PartionHealthStateField = value;
                    this.RaisePropertyChanged("PartionHealthState");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Pritatro.Common.ProxyMonitor.DPServiceReference.PowerSupplyStatus PowerStatus {
            get {
                return this.PowerStatusField;
            }
            set {
                if ((this.PowerStatusField.Equals(value) != true)) {
                    this.PowerStatusField = value;
                    this.RaisePropertyChanged("PowerStatus");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool PreAttached {
            get {
                return this.PreAttachedField;
            }
            set {
                if ((this.PreAttachedField.Equals(value) != true)) {
                    this.PreAttachedField = value;
                    this.RaisePropertyChanged("PreAttached");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Pritatro.Common.ProxyMonitor.DPServiceReference.TetraRadioType RadioType {
            get {
                return this.RadioTypeField;
            }
            set {
                if ((this.RadioTypeField.Equals(value) != true)) {
                    this.RadioTypeField = value;
                    this.RaisePropertyChanged("RadioType");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Pritatro.Common.ProxyMonitor.DPServiceReference.RPVersionInfo RpVerInfo {
            get {
                return this.RpVerInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.RpVerInfoField, value) != true)) {
                    this.RpVerInfoField = value;
                    this.RaisePropertyChanged("RpVerInfo");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TEI {
            get {
                return this.TEIField;
            }
            set {
                if ((object.ReferenceEquals(this.TEIField, value) != true)) {
                    this.TEIField = value;
                    this.RaisePropertyChanged("TEI");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string UsbHubInstance {
            get {
                return this.UsbHubInstanceField;
            }
            set {
                if ((object.ReferenceEquals(this.UsbHubInstanceField, value) != true)) {
                    this.UsbHubInstanceField = value;
                    this.RaisePropertyChanged("UsbHubInstance");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public uint UsbHubPortNumber {
            get {
                return this.UsbHubPortNumberField;
            }
            set {
                if ((this.UsbHubPortNumberField.Equals(value) != true)) {
                    this.UsbHubPortNumberField = value;
                    this.RaisePropertyChanged("UsbHubPortNumber");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string VID {
            get {
                return this.VIDField;
            }
            set {
                if ((object.ReferenceEquals(this.VIDField, value) != true)) {
                    this.VIDField = value;
                    this.RaisePropertyChanged("VID");
                }
            }
        }
    }
}
