/*
 * Answers discovery queries from the communication manager's device list, filtering it by a
 * connection type bit mask. The constructor subscribes to DeviceConnected and DeviceLost and
 * forwards each to the optional event handler as a DeviceEventArgs. Dispose removes those handlers
 * and closes the presence client. Passwords and presence queries are only stored or passed through
 * and take no part in discovery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Force.DeepCloner;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.CommunicationManager;

namespace Pritatro.Common.Communication.Service
{
    /// <summary>
    /// Lists the connected radios and passes their arrivals and departures on. Callers get copies
    /// of the device info.
    /// </summary>
    internal class DeviceDiscoveryService : IDeviceDiscovery, IDisposable
    {
        private readonly ICommunicationManager _communicationManager;
        private readonly IDiscoveryServiceEvent _evtHandler;
        /// <summary>
        /// Closed both by ClosePN and by Dispose.
        /// </summary>
        private readonly SSLMangrComp.PresenceClient _presenceClient = new SSLMangrComp.PresenceClient();

        internal DeviceDiscoveryService(ICommunicationManager communicationManager, IDiscoveryServiceEvent evtHandler)
        {
            _communicationManager = communicationManager;
            _evtHandler = evtHandler;
            _communicationManager.DeviceConnected += OnDeviceConnected;
            _communicationManager.DeviceLost += OnDeviceLost;
        }

        /// <summary>
        /// The keys the radios' secure links authenticate with.
        /// </summary>
        public List<AuthenticationInfo> Passwords { get; private set; } = new List<AuthenticationInfo>();

        /// <summary>
        /// connectionType is a bit mask; the manager's FindDevice may ask the detectors to attach
        /// the radio, and a radio found on another link is still dropped by OnLink.
        /// </summary>
        public List<DeviceInfo> CheckForDevice(int connectionType, string serialNumber)
        {
            // No RadioID is set, so the manager matches by serial number; with an empty serial
            // number it compares RadioID against this blank value.
            var wanted = new DeviceInfo
            {
                SerialNumber = serialNumber,
                ConnectionInfo = new ConnectionInfo { ConnectionType = (ConnectionType)connectionType }
            };
            var device = _communicationManager.FindDevice(wanted);
            var found = new List<DeviceInfo>();
            if (device != null && OnLink(device.DeviceInfo, connectionType))
            {
                found.Add(device.DeviceInfo.DeepClone());
            }
            return found;
        }

        public List<DeviceInfo> ListConnectedDevices(int connectionType)
        {
            // Each matching device's info is deep-copied per call, so the returned list shares no
            // objects with the manager.
            return _communicationManager.ConnectedDevices
                .Where(d => OnLink(d.DeviceInfo, connectionType))
                .Select(d => d.DeviceInfo.DeepClone())
                .ToList();
        }

        public void UpdatePassword(List<AuthenticationInfo> passwords)
        {
            // A null argument is stored as an empty list, so Passwords is never null.
            Passwords = passwords ?? new List<AuthenticationInfo>();
        }

        public void ClosePN()
        {
            _presenceClient.Close();
        }

        public SSLMangrComp.PresenceNotification RetrievePresenceInfo(SSLMangrComp.PNConnectionInfo connectionInfo)
        {
            return _presenceClient.Query(connectionInfo);
        }

        public void Dispose()
        {
            _communicationManager.DeviceConnected -= OnDeviceConnected;
            _communicationManager.DeviceLost -= OnDeviceLost;
            _presenceClient.Close();
        }

        private static bool OnLink(DeviceInfo info, int connectionType)
        {
            // The link type's value is ANDed with the mask; for example, a link value of 2 passes
            // a mask of 3 but not a mask of 1. A missing ConnectionInfo is treated as
            // ConnectionType.None.
            return ((int)(info.ConnectionInfo?.ConnectionType ?? ConnectionType.None) & connectionType) != 0;
        }

        private void OnDeviceConnected(ITorlalioDevice device)
        {
            // With no event handler, the arrival is dropped.
            _evtHandler?.OnDeviceConnected(new DeviceEventArgs(device.DeviceInfo.DeepClone()));
        }

        private void OnDeviceLost(ITorlalioDevice device)
        {
            _evtHandler?.OnDeviceLost(new DeviceEventArgs(device.DeviceInfo.DeepClone()));
        }
    }
}
