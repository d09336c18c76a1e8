using System;
using System.Collections.Generic;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;

namespace Pritatro.Common.Communication.Service
{
    /// <summary>
    /// What the discovery service starts with: the product families to look for, the discovery
    /// mode, and the folders of the communication logs and the virtual radios.
    /// </summary>
    public class InitializedParameters
    {
        public ProductFamily deviceFamilySet;
        public WorkMode workMode;
        public string LogFolder;
        public string VRFolder;
    }

    /// <summary>
    /// Finds the connected radios.
    /// </summary>
    public interface IDeviceDiscovery
    {
        /// <summary>
        /// The radios with this serial number on this link (a ConnectionType value); a radio that
        /// does not announce itself is attached first.
        /// </summary>
        List<DeviceInfo> CheckForDevice(int connectionType, string serialNumber);

        /// <summary>
        /// The connected radios on these links (ConnectionType flags; Any for all).
        /// </summary>
        List<DeviceInfo> ListConnectedDevices(int connectionType);

        void UpdatePassword(List<AuthenticationInfo> passwords);

        void ClosePN();

        SSLMangrComp.PresenceNotification RetrievePresenceInfo(SSLMangrComp.PNConnectionInfo connectionInfo);
    }

    /// <summary>
    /// Runs operations on one radio inside a session.
    /// </summary>
    public interface IDeviceOperation
    {
        ushort OpenSession(DeviceInfo devInfo, RadioOperation operation, SessionParameter para, bool hostedDepotOperation = false);

        void CloseSession(DeviceInfo devInfo, bool pendingDeploy = false);

        DeviceInfo ReadDeviceInfo(DeviceInfo devInfo);

        ExtendedDeviceInfo ReadExtendedDeviceInfo(DeviceInfo devInfo);

        PbaObject ReadDevice(DeviceInfo devInfo, PbaObject referencePba);

        PbaObject WriteDevice(DeviceInfo devInfo, PbaObject pba, string newPassword);

        void UpdateDevice(DeviceInfo devInfo, PbaObject pba, int? userDefersAllowed);

        bool SetFWDLConfig(DeviceInfo devInfo, ushort talkgroup, string fwVersion);

        void ReadRadioParameters(DeviceInfo devInfo, RadioParameterPairs parameters);
    }

    public interface IDiscoveryServiceEvent
    {
        void OnDeviceConnected(DeviceEventArgs args);

        void OnDeviceLost(DeviceEventArgs args);

        void OnDeviceSwitchOver(SwitchOverEventArgs args);
    }

    public interface IOperationServiceEvent
    {
        void OnProgress(int percentComplete, ProgressStatus status);
    }

    public class DeviceEventArgs : EventArgs
    {
        public DeviceInfo DeviceInfo { get; set; }

        public DeviceEventArgs(DeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }
    }

    /// <summary>
    /// A radio that moved from one link to another.
    /// </summary>
    public class SwitchOverEventArgs : EventArgs
    {
    }

    public enum SwitchOverOption
    {
        None = 0,
        XNL,
    }

    public enum RadioParameterType
    {
        RADIOPARAM_APPMODE = 0,
        RADIOPARAM_AP_STATE,
        RADIOPARAM_REGMODE,
        RADIOPARAM_RF_ALGORITHM,
        RADIOPARAM_RDWRLOCKOUT,
    }

    /// <summary>
    /// Radio parameters to read, and their values once read.
    /// </summary>
    public class RadioParameterPairs
    {
        public Dictionary<RadioParameterType, string> Parameters { get; } = new Dictionary<RadioParameterType, string>();

        public void AddRadioParams(RadioParameterType type)
        {
            Parameters[type] = null;
        }
    }
}
