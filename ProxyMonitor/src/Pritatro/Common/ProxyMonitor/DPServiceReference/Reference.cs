namespace Pritatro.Common.ProxyMonitor.DPServiceReference {
    using System;
    
    /// <summary>
    /// Main device information
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AstroDeviceInfo", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil" +
        "")]
    [System.SerializableAttribute()]
    public partial class AstroDeviceInfo : DPServiceReference.ExtendedDeviceInfo {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BootloaderVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ConsoletteBoardHardwareHostVersionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ConsoletteBoardHardwareTypeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DspVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] ESNField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LTEOptionBoardHardwareHostVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MaceFlashVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MaceSecureHardwareTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MaceSecureHardwareVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OptionBoardFlashImageTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OptionBoardFlashImageVersionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OptionBoardHardwareHostVersionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OptionBoardHardwareNotPresentFlagField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OptionBoardHardwareTypeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OptionBoardNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PsdtVersionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TuneVersionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UUIDField;

        /// <summary>
        /// Hardware Bootloader version.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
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

        /// <summary>
        /// Hardware Version of the Console Board.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConsoletteBoardHardwareHostVersion {
            get {
                return this.ConsoletteBoardHardwareHostVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.ConsoletteBoardHardwareHostVersionField, value) != true)) {
                    this.ConsoletteBoardHardwareHostVersionField = value;
                    this.RaisePropertyChanged("ConsoletteBoardHardwareHostVersion");
                }
            }
        }

        /// <summary>
        /// Hardware type of the Console Board.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConsoletteBoardHardwareType {
            get {
                return this.ConsoletteBoardHardwareTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.ConsoletteBoardHardwareTypeField, value) != true)) {
                    this.ConsoletteBoardHardwareTypeField = value;
                    this.RaisePropertyChanged("ConsoletteBoardHardwareType");
                }
            }
        }

        /// <summary>
        /// DSP version string.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DspVersion {
            get {
                return this.DspVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.DspVersionField, value) != true)) {
                    this.DspVersionField = value;
                    this.RaisePropertyChanged("DspVersion");
                }
            }
        }
        
        /// <summary>
        /// Hardware Electronic Serial Number.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] ESN {
            get {
                return this.ESNField;
            }
            set {
                if ((object.ReferenceEquals(this.ESNField, value) != true)) {
                    this.ESNField = value;
                    this.RaisePropertyChanged("ESN");
                }
            }
        }
        
        /// <summary>
        /// Hardware Version of the LTE Radio module.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LTEOptionBoardHardwareHostVersion {
            get {
                return this.LTEOptionBoardHardwareHostVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.LTEOptionBoardHardwareHostVersionField, value) != true)) {
                    this.LTEOptionBoardHardwareHostVersionField = value;
                    this.RaisePropertyChanged("LTEOptionBoardHardwareHostVersion");
                }
            }
        }
        
        /// <summary>
        /// MACE flash version string.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MaceFlashVersion {
            get {
                return this.MaceFlashVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.MaceFlashVersionField, value) != true)) {
                    this.MaceFlashVersionField = value;
                    this.RaisePropertyChanged("MaceFlashVersion");
                }
            }
        }

        /// <summary>
        /// Hardware type of the Secure chip.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MaceSecureHardwareType {
            get {
                return this.MaceSecureHardwareTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.MaceSecureHardwareTypeField, value) != true)) {
                    this.MaceSecureHardwareTypeField = value;
                    this.RaisePropertyChanged("MaceSecureHardwareType");
                }
            }
        }
        
        /// <summary>
        /// Hardware Version of the Secure chip.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MaceSecureHardwareVersion {
            get {
                return this.MaceSecureHardwareVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.MaceSecureHardwareVersionField, value) != true)) {
                    this.MaceSecureHardwareVersionField = value;
                    this.RaisePropertyChanged("MaceSecureHardwareVersion");
                }
            }
        }

        /// <summary>
        /// Flash image type of the Option board.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OptionBoardFlashImageType {
            get {
                return this.OptionBoardFlashImageTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.OptionBoardFlashImageTypeField, value) != true)) {
                    this.OptionBoardFlashImageTypeField = value;
                    this.RaisePropertyChanged("OptionBoardFlashImageType");
                }
            }
        }
        
        /// <summary>
        /// Flash image version of the Option board.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OptionBoardFlashImageVersion {
            get {
                return this.OptionBoardFlashImageVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.OptionBoardFlashImageVersionField, value) != true)) {
                    this.OptionBoardFlashImageVersionField = value;
                    this.RaisePropertyChanged("OptionBoardFlashImageVersion");
                }
            }
        }
        
        /// <summary>
        /// Hardware Version of the option board.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OptionBoardHardwareHostVersion {
            get {
                return this.OptionBoardHardwareHostVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.OptionBoardHardwareHostVersionField, value) != true)) {
                    this.OptionBoardHardwareHostVersionField = value;
                    this.RaisePropertyChanged("OptionBoardHardwareHostVersion");
                }
            }
        }

        /// <summary>
        /// Flag indicating that no option board is physically present.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OptionBoardHardwareNotPresentFlag {
            get {
                return this.OptionBoardHardwareNotPresentFlagField;
            }
            set {
                if ((this.OptionBoardHardwareNotPresentFlagField.Equals(value) != true)) {
                    this.OptionBoardHardwareNotPresentFlagField = value;
                    this.RaisePropertyChanged("OptionBoardHardwareNotPresentFlag");
                }
            }
        }
        
        /// <summary>
        /// Hardware type of the Option board.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OptionBoardHardwareType {
            get {
                return this.OptionBoardHardwareTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.OptionBoardHardwareTypeField, value) != true)) {
                    this.OptionBoardHardwareTypeField = value;
                    this.RaisePropertyChanged("OptionBoardHardwareType");
                }
            }
        }
        
        /// <summary>
        /// Option board Name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OptionBoardName {
            get {
                return this.OptionBoardNameField;
            }
            set {
                if ((object.ReferenceEquals(this.OptionBoardNameField, value) != true)) {
                    this.OptionBoardNameField = value;
                    this.RaisePropertyChanged("OptionBoardName");
                }
            }
        }

        /// <summary>
        /// PSDT version string.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        /// <summary>
        /// Hardware Tune Version.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TuneVersion {
            get {
                return this.TuneVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.TuneVersionField, value) != true)) {
                    this.TuneVersionField = value;
                    this.RaisePropertyChanged("TuneVersion");
                }
            }
        }
        
        /// <summary>
        /// Hardware Universal Unique Identier (UUID).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    }
    
    /// <summary>
    /// Authentication Info.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AuthenticationInfo", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil" +
        "")]
    [System.SerializableAttribute()]
    public partial class AuthenticationInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DPServiceReference.AuthenticationType AuthTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PreSharedKey_IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PreSharedKey_MaterialField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StreTypeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        /// <summary>
        /// Authentication type.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DPServiceReference.AuthenticationType AuthType {
            get {
                return this.AuthTypeField;
            }
            set {
                if ((this.AuthTypeField.Equals(value) != true)) {
                    this.AuthTypeField = value;
                    this.RaisePropertyChanged("AuthType");
                }
            }
        }
        
        /// <summary>
        /// Pre-shared key ID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PreSharedKey_ID {
            get {
                return this.PreSharedKey_IDField;
            }
            set {
                if ((object.ReferenceEquals(this.PreSharedKey_IDField, value) != true)) {
                    this.PreSharedKey_IDField = value;
                    this.RaisePropertyChanged("PreSharedKey_ID");
                }
            }
        }
        
        /// <summary>
        /// Pre-shared key material.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PreSharedKey_Material {
            get {
                return this.PreSharedKey_MaterialField;
            }
            set {
                if ((object.ReferenceEquals(this.PreSharedKey_MaterialField, value) != true)) {
                    this.PreSharedKey_MaterialField = value;
                    this.RaisePropertyChanged("PreSharedKey_Material");
                }
            }
        }
        
        /// <summary>
        /// Key protection scheme.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string StreType {
            get {
                return this.StreTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.StreTypeField, value) != true)) {
                    this.StreTypeField = value;
                    this.RaisePropertyChanged("StreType");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// FPGA Information
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FpgaInfo", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil")]
    [System.SerializableAttribute()]
    public partial class FpgaInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FPGAControllerActiveVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FPGAControllerAlternativeVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FPGAControllerFactoryVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DPServiceReference.FPGAStatus FPGAControllerStatusField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FPGAWirelineActiveVersionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FPGAWirelineAlternativeVersionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FPGAWirelineFactoryVersionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DPServiceReference.FPGAStatus FPGAWirelineStatusField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsWirelineAvailableField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        /// <summary>
        /// FPGA Controller active version.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FPGAControllerActiveVersion {
            get {
                return this.FPGAControllerActiveVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.FPGAControllerActiveVersionField, value) != true)) {
                    this.FPGAControllerActiveVersionField = value;
                    this.RaisePropertyChanged("FPGAControllerActiveVersion");
                }
            }
        }
        
        /// <summary>
        /// FPGA Controller alternative version.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FPGAControllerAlternativeVersion {
            get {
                return this.FPGAControllerAlternativeVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.FPGAControllerAlternativeVersionField, value) != true)) {
                    this.FPGAControllerAlternativeVersionField = value;
                    this.RaisePropertyChanged("FPGAControllerAlternativeVersion");
                }
            }
        }
        
        /// <summary>
        /// FPGA Controller factory version.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FPGAControllerFactoryVersion {
            get {
                return this.FPGAControllerFactoryVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.FPGAControllerFactoryVersionField, value) != true)) {
                    this.FPGAControllerFactoryVersionField = value;
                    this.RaisePropertyChanged("FPGAControllerFactoryVersion");
                }
            }
        }
        
        /// <summary>
        /// FPGA Controller status.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DPServiceReference.FPGAStatus FPGAControllerStatus {
            get {
                return this.FPGAControllerStatusField;
            }
            set {
                if ((this.FPGAControllerStatusField.Equals(value) != true)) {
                    this.FPGAControllerStatusField = value;
                    this.RaisePropertyChanged("FPGAControllerStatus");
                }
            }
        }
        
        /// <summary>
        /// FPGA Wireline active version.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FPGAWirelineActiveVersion {
            get {
                return this.FPGAWirelineActiveVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.FPGAWirelineActiveVersionField, value) != true)) {
                    this.FPGAWirelineActiveVersionField = value;
                    this.RaisePropertyChanged("FPGAWirelineActiveVersion");
                }
            }
        }

        /// <summary>
        /// FPGA Wireline alternative version.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FPGAWirelineAlternativeVersion {
            get {
                return this.FPGAWirelineAlternativeVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.FPGAWirelineAlternativeVersionField, value) != true)) {
                    this.FPGAWirelineAlternativeVersionField = value;
                    this.RaisePropertyChanged("FPGAWirelineAlternativeVersion");
                }
            }
        }
        /// <summary>
        /// FPGA Wireline factory version.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FPGAWirelineFactoryVersion {
            get {
                return this.FPGAWirelineFactoryVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.FPGAWirelineFactoryVersionField, value) != true)) {
                    this.FPGAWirelineFactoryVersionField = value;
                    this.RaisePropertyChanged("FPGAWirelineFactoryVersion");
                }
            }
        }
        
        /// <summary>
        /// FPGA Wireline status.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DPServiceReference.FPGAStatus FPGAWirelineStatus {
            get {
                return this.FPGAWirelineStatusField;
            }
            set {
                if ((this.FPGAWirelineStatusField.Equals(value) != true)) {
                    this.FPGAWirelineStatusField = value;
                    this.RaisePropertyChanged("FPGAWirelineStatus");
                }
            }
        }
        
        /// <summary>
        /// Flag indicating is wireline board is present or not.\n 
        /// If present \c true \n
        /// else \c false .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsWirelineAvailable {
            get {
                return this.IsWirelineAvailableField;
            }
            set {
                if ((this.IsWirelineAvailableField.Equals(value) != true)) {
                    this.IsWirelineAvailableField = value;
                    this.RaisePropertyChanged("IsWirelineAvailable");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Password policy and status information.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PasswordStatus", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil" +
        "")]
    [System.SerializableAttribute()]
    public partial class PasswordStatus : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint AlgorithmIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte ConfigurationLockedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsPasswordValidationSuccessField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DPServiceReference.PasswordPolicy PolicyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte RemainingAttemptsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] SaltField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        /// <summary>
        /// Algorithm Identifier for encryption.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint AlgorithmID {
            get {
                return this.AlgorithmIDField;
            }
            set {
                if ((this.AlgorithmIDField.Equals(value) != true)) {
                    this.AlgorithmIDField = value;
                    this.RaisePropertyChanged("AlgorithmID");
                }
            }
        }
        
        /// <summary>
        /// Configuration locked flag.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte ConfigurationLocked {
            get {
                return this.ConfigurationLockedField;
            }
            set {
                if ((this.ConfigurationLockedField.Equals(value) != true)) {
                    this.ConfigurationLockedField = value;
                    this.RaisePropertyChanged("ConfigurationLocked");
                }
            }
        }
        
        /// <summary>
        /// Flag indicating if the Password Validation passed or failed.\n
        /// If successful \c true \n
        /// else \c false .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsPasswordValidationSuccess {
            get {
                return this.IsPasswordValidationSuccessField;
            }
            set {
                if ((this.IsPasswordValidationSuccessField.Equals(value) != true)) {
                    this.IsPasswordValidationSuccessField = value;
                    this.RaisePropertyChanged("IsPasswordValidationSuccess");
                }
            }
        }
        
        /// <summary>
        /// Password policy structure.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DPServiceReference.PasswordPolicy Policy {
            get {
                return this.PolicyField;
            }
            set {
                if ((this.PolicyField.Equals(value) != true)) {
                    this.PolicyField = value;
                    this.RaisePropertyChanged("Policy");
                }
            }
        }

        /// <summary>
        /// Remaining validation attempts.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte RemainingAttempts {
            get {
                return this.RemainingAttemptsField;
            }
            set {
                if ((this.RemainingAttemptsField.Equals(value) != true)) {
                    this.RemainingAttemptsField = value;
                    this.RaisePropertyChanged("RemainingAttempts");
                }
            }
        }
        
        /// <summary>
        /// Salt.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Salt {
            get {
                return this.SaltField;
            }
            set {
                if ((object.ReferenceEquals(this.SaltField, value) != true)) {
                    this.SaltField = value;
                    this.RaisePropertyChanged("Salt");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Radio Feature Package information.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RadioFPInfo", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil" +
        "")]
    [System.SerializableAttribute()]
    public partial class RadioFPInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    
    /// <summary>
    /// Radio Programming version information.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RPVersionInfo", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil" +
        "")]
    [System.SerializableAttribute()]
    public partial class RPVersionInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private byte[] _falshPacketField;
        
        private int _flashPacketNumField;
        
        private bool _mobileCHCPChangedField;
        
        private ushort _mobileCHFwVerField;
        
        private bool _mobileTransCPChangedField;
        
        private ushort _mobileTransFwVerField;
        
        private DPServiceReference.CommRC _opResultField;
        
        private bool _portableCPChangedField;
        
        private ushort _portableFwVerField;
        
        private DPServiceReference.RPProtocolVersion _protocolVerField;
        
        private DPServiceReference.RPTerminalType _terminalTypeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public byte[] _falshPacket {
            get {
                return this._falshPacketField;
            }
            set {
                if ((object.ReferenceEquals(this._falshPacketField, value) != true)) {
                    this._falshPacketField = value;
                    this.RaisePropertyChanged("_falshPacket");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int _flashPacketNum {
            get {
                return this._flashPacketNumField;
            }
            set {
                if ((this._flashPacketNumField.Equals(value) != true)) {
                    this._flashPacketNumField = value;
                    this.RaisePropertyChanged("_flashPacketNum");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool _mobileCHCPChanged {
            get {
                return this._mobileCHCPChangedField;
            }
            set {
                if ((this._mobileCHCPChangedField.Equals(value) != true)) {
                    this._mobileCHCPChangedField = value;
                    this.RaisePropertyChanged("_mobileCHCPChanged");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public ushort _mobileCHFwVer {
            get {
                return this._mobileCHFwVerField;
            }
            set {
                if ((this._mobileCHFwVerField.Equals(value) != true)) {
                    this._mobileCHFwVerField = value;
                    this.RaisePropertyChanged("_mobileCHFwVer");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool _mobileTransCPChanged {
            get {
                return this._mobileTransCPChangedField;
            }
            set {
                if ((this._mobileTransCPChangedField.Equals(value) != true)) {
                    this._mobileTransCPChangedField = value;
                    this.RaisePropertyChanged("_mobileTransCPChanged");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public ushort _mobileTransFwVer {
            get {
                return this._mobileTransFwVerField;
            }
            set {
                if ((this._mobileTransFwVerField.Equals(value) != true)) {
                    this._mobileTransFwVerField = value;
                    this.RaisePropertyChanged("_mobileTransFwVer");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public DPServiceReference.CommRC _opResult {
            get {
                return this._opResultField;
            }
            set {
                if ((this._opResultField.Equals(value) != true)) {
                    this._opResultField = value;
                    this.RaisePropertyChanged("_opResult");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool _portableCPChanged {
            get {
                return this._portableCPChangedField;
            }
            set {
                if ((this._portableCPChangedField.Equals(value) != true)) {
                    this._portableCPChangedField = value;
                    this.RaisePropertyChanged("_portableCPChanged");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public ushort _portableFwVer {
            get {
                return this._portableFwVerField;
            }
            set {
                if ((this._portableFwVerField.Equals(value) != true)) {
                    this._portableFwVerField = value;
                    this.RaisePropertyChanged("_portableFwVer");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public DPServiceReference.RPProtocolVersion _protocolVer {
            get {
                return this._protocolVerField;
            }
            set {
                if ((this._protocolVerField.Equals(value) != true)) {
                    this._protocolVerField = value;
                    this.RaisePropertyChanged("_protocolVer");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public DPServiceReference.RPTerminalType _terminalType {
            get {
                return this._terminalTypeField;
            }
            set {
                if ((this._terminalTypeField.Equals(value) != true)) {
                    this._terminalTypeField = value;
                    this.RaisePropertyChanged("_terminalType");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Hardware configuration section with its type and value.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HwConfigSection", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil" +
        "")]
    [System.SerializableAttribute()]
    public partial class HwConfigSection : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] RawDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SectionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ValueField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] RawData {
            get {
                return this.RawDataField;
            }
            set {
                if ((object.ReferenceEquals(this.RawDataField, value) != true)) {
                    this.RawDataField = value;
                    this.RaisePropertyChanged("RawData");
                }
            }
        }
        
        /// <summary>
        /// Hardware type.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SectionType {
            get {
                return this.SectionTypeField;
            }
            set {
                if ((this.SectionTypeField.Equals(value) != true)) {
                    this.SectionTypeField = value;
                    this.RaisePropertyChanged("SectionType");
                }
            }
        }
        
        /// <summary>
        /// Hardware value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Value {
            get {
                return this.ValueField;
            }
            set {
                if ((object.ReferenceEquals(this.ValueField, value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
