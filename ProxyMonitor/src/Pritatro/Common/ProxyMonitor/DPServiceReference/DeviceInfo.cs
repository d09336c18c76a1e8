namespace Pritatro.Common.ProxyMonitor.DPServiceReference {
    
    // The chunk of the generated client that holds the device-information bases and the enums of
    // the radio classes. The server's DeviceInfo members are carried through ExtensionData; the
    // enums declare only their default value, as no part of the project names their other values.
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceInfo", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Pritatro.Common.ProxyMonitor.DPServiceReference.ExtendedDeviceInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Pritatro.Common.ProxyMonitor.DPServiceReference.AstroDeviceInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Pritatro.Common.ProxyMonitor.DPServiceReference.PBBDeviceInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Pritatro.Common.ProxyMonitor.DPServiceReference.PCRDeviceInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Pritatro.Common.ProxyMonitor.DPServiceReference.TetraDeviceInfo))]
    public partial class DeviceInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExtendedDeviceInfo", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil")]
    [System.SerializableAttribute()]
    public partial class ExtendedDeviceInfo : Pritatro.Common.ProxyMonitor.DPServiceReference.DeviceInfo {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PowerSupplyStatus", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil")]
    public enum PowerSupplyStatus {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RPProtocolVersion", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil")]
    public enum RPProtocolVersion {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RPTerminalType", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil")]
    public enum RPTerminalType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TetraRadioType", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Common.Communication.CommonUtil")]
    public enum TetraRadioType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
    }
}
