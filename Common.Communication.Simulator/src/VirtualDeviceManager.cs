using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;

namespace Common.Communication.Simulator
{
    /// <summary>
    /// Keeps every virtual radio the detector has read, so a radio that is not attached can be
    /// attached later by its link and serial number.
    /// </summary>
    public class VirtualDeviceManager
    {
        private readonly List<KeyValuePair<DeviceInfo, PbaObject>> devices = new List<KeyValuePair<DeviceInfo, PbaObject>>();

        public static VirtualDeviceManager Instance { get; } = new VirtualDeviceManager();

        /// <summary>
        /// Gives the radio the link and radio ID recorded for its serial number in the device
        /// type list, if the list has it, and keeps it (replacing a kept radio with that serial
        /// number).
        /// </summary>
        public void CorrectAndBufferDevice(KeyValuePair<DeviceInfo, PbaObject> device)
        {
            var info = device.Key;
            DeviceIDInfo recorded;
            var map = DeviceTypeMap.LoadFromFile();
            if (map != null && info.SerialNumber != null && map.DeviceTypeList.TryGetValue(info.SerialNumber, out recorded))
            {
                info.ConnectionInfo.ConnectionType = recorded.ConnType;
                info.RadioID = recorded.RadioID;
            }
            lock (devices)
            {
                devices.RemoveAll(d => d.Key.SerialNumber == info.SerialNumber);
                devices.Add(device);
            }
        }

        /// <summary>
        /// The kept radios on this link with this serial number.
        /// </summary>
        public IList<KeyValuePair<DeviceInfo, PbaObject>> GetBufferedDevices(ConnectionType connType, string serialNumber)
        {
            lock (devices)
            {
                return devices.Where(d => d.Key.ConnectionInfo.ConnectionType == connType &&
                                          String.Equals(d.Key.SerialNumber, serialNumber, StringComparison.Ordinal))
                              .ToList();
            }
        }
    }
}
