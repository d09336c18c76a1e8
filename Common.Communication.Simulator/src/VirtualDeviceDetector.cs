using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Pritatro.Common.CommonLib;
using Pritatro.Common.Communication;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.DeviceDiscovery;
using Pritatro.Common.Communication.Pba;

namespace Common.Communication.Simulator
{
    /// <summary>
    /// This class is to generate a virtual radio for radio programming testing without a real radio.
    /// Generate a virtual radio depending on .xpba file.
    /// </summary>
    public class VirtualDeviceDetector : SingletonBase<VirtualDeviceDetector>, IDeviceDetector
    {
        #region Detector

        /// <summary>
        /// Counter appends to this prefix so each attach yields a fresh id, e.g. "VR_0", "VR_1";
        /// the counter is never reset, so ids keep growing across rescans.
        /// </summary>
        private string VirtualRadioIDPrefix = "VR_";
        private int VirtualRadioCounter = 0;
        private string VRPath = String.Empty;
        public DeviceDetectorType DetectorType
        {
            // Returns Unknown so this detector is not picked for hardware scanning; devices arrive
            // only through the attach events.
            get { return DeviceDetectorType.Unknown; } // won't use this type for scanning.
        }

        public event DeviceEventHandler deviceAttached;

        public event DeviceEventHandler deviceDetached;

        /// <summary>
        /// Plug-and-play messages are ignored; virtual devices change only through explicit attach
        /// and detach calls.
        /// </summary>
        public bool DeviceChanged(OriginalPnPMsg pnpMsg)
        {
            return true;
        }

        /// <summary>
        /// Based on the return value to decide continue or not.
        /// </summary>
        /// <returns></returns>
        public bool Start()
        {
            // Always returns true, even when the folder is missing or startup throws, so a missing
            // simulator setup never stops the caller's startup.
            try
            {
                VRPath = GetVRDirectoryPath();
                TraceLogger.Instance.WriteInfo("Virtual radio path: {0}", VRPath);
                if (!Directory.Exists(VRPath))
                {
                    TraceLogger.Instance.WriteInfo("Not found VR path");
                    return true;
                }
                InitEnv();
                // Scanning runs in the background, so Start returns before any device is attached
                // and attach events fire on a worker thread.
                Task.Run(() => { ScanVirtualDevices(); });
            }
            catch (Exception ex)
            {
                TraceLogger.Instance.WriteError("Catch error on VR starting, message {0}", ex);
            }
            return true;
        }

        public void Stop()
        {
        }

        private string GetVRDirectoryPath()
        {
            var path = String.Empty;
            try
            {
                // Falls back to a VirtualRadios folder beside this assembly when the configured
                // folder cannot be read.
                path = VRDefinitions.VirtualDeviceFolder;
            }
            catch (Exception ex)
            {
                TraceLogger.Instance.WriteError("Get virtual folder failed, error message:", ex);
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\VirtualRadios";
            }

            return path;
        }

        /// <summary>
        /// Initialize the virtual device manager.
        /// </summary>
        private void InitEnv()
        {
        }

        #endregion

        #region Device management

        /// <summary>
        /// Scan all *.xpba files in the VirtualRadios folder and generate a virtual device.
        /// </summary>
        public List<DeviceInfo> ScanVirtualDevices()
        {
            var virtualDevices = new List<DeviceInfo>();
            if (!Directory.Exists(VRPath))
            {
                return virtualDevices;
            }
            // Only the top level of the folder is searched, and files are attached in enumeration
            // order, which sets which one gets "VR_0".
            var list = Directory.EnumerateFiles(VRPath, "*.xpba");
            foreach (var file in list)
            {
                // An empty file yields null and is skipped; a file that fails to decode throws out
                // of the scan.
                var device = ReadXpba(file);
                if (device.HasValue)
                {
                    // forceAttach is false here, so OTAP and RRP images are buffered but raise no
                    // arrival event during the initial scan.
                    AttachDevice(device.Value, false);
                    virtualDevices.Add(device.Value.Key);
                }
            }
            return virtualDevices;
        }

        private KeyValuePair<DeviceInfo, PbaObject>? ReadXpba(string path)
        {
            var data = File.ReadAllBytes(path);
            if (data != null && data.Length != 0)
            {
                var compress = new byte[4];
                Array.Copy(data, compress, 4);
                // The decoded parts are expected in a fixed order: index 0 holds the codeplug
                // image and index 1 the serialized device info.
                var pbaData = CombineTool.Decode(data);
                var device = (DeviceInfo)CombineTool.ByteArrayToObject(pbaData[1]);
                var pba = PbaObject.DeserializeFromBytes(pbaData[0], false);
                return new KeyValuePair<DeviceInfo, PbaObject>(device, pba);
            }
            return null;
        }

        /// <summary>
        /// Attach a virtual device into PC.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="forceAttach"></param>
        /// <param name="keepRadioID"> workaround to cache the radio Id. Will replace in engineering code without Simulator</param>
        /// <returns></returns>
        public bool AttachDevice(KeyValuePair<DeviceInfo, PbaObject> device, bool forceAttach, bool keepRadioID = false)
        {
            // The DeviceInfo instance is changed in place, so the caller's key and the buffered
            // copy see the new id and connection type.
            var radioInfo = device.Key;
            var pbaObject = device.Value;
            if (radioInfo.ConnectionInfo == null)
            {
                radioInfo.ConnectionInfo = new ConnectionInfo();
            }
            radioInfo.ConnectionInfo.ConnectionType = ConnectionType.Otap;
            // keepRadioID lets a re-attach after secure or clone operations keep the id the tool
            // already knows.
            if (!keepRadioID)
                // reset the VR id, don't use the same id of previous VR.
                radioInfo.RadioID = VirtualRadioIDPrefix + VirtualRadioCounter++;

            // Buffered after the id and connection type are set, so later lookups by connection
            // type find the updated values.
            VirtualDeviceManager.Instance.CorrectAndBufferDevice(device);

            IRadioProfile profile = new VirtualRadioProfile()
            {
                Device = device,
                RadioID = device.Key.RadioID
            };
            // These PID values must match the PIDList in VirtualDeviceFactory, or no virtual
            // device is created for the profile.
            if (radioInfo is PBBDeviceInfo)
            {
                profile.PID = "_PBB_VirtualDevice";
                profile.RadioType = RadioType.PBB700;
            }
            else if (radioInfo is AstroDeviceInfo)
            {
                profile.PID = "99999";
                profile.RadioType = RadioType.Astro;
            }
            else if (radioInfo is PCRDeviceInfo)
            {
                profile.PID = "99998";
                profile.RadioType = RadioType.CPS16;
                if (radioInfo.Family == DeviceFamily.RRP ||
                    radioInfo.Family == DeviceFamily.RRP_KINETIS_HOST)
                {
                    // RRP radios are keyed by serial number instead of a "VR_" id, and this
                    // overrides any id just assigned.
                    radioInfo.RadioID = radioInfo.SerialNumber;
                    (profile as VirtualRadioProfile).RadioID = radioInfo.SerialNumber;
                    radioInfo.ConnectionInfo.ConnectionType = ConnectionType.RRP;
                }
                else
                {
                    (radioInfo as PCRDeviceInfo).DeviceWorkMode = RRPWorkMode.FlexTest;// flex auto-detect works in flex mode.
                }
            }
            else
            {
                // Only PBB, Astro and PCR device info are supported; any other type stops the scan
                // that reached it.
                throw new Exception("Unsupported device type!!");
            }
            // If it is an OTAP device (identified by PID) which is not to be forcefully attachable
            // it should not propogated up the event.
            // This should primarily affect the detection process and not impact any other features.
            if (forceAttach || !(radioInfo.IsOtapDevice() || radioInfo.IsRRPDevice()))
            {
                var evt = new DeviceMsgEventArgs();
                evt.PnPAction = DevPnPAction.Arrival;
                evt.RadioInfoSet.Add(profile);
                deviceAttached?.Invoke(this, evt);
            }
            // Always returns false, whether or not an event was raised.
            return false;
        }

        /// <summary>
        /// Attach device by connection type.
        /// </summary>
        /// <param name="connType"></param>
        public void AttachDevice(ConnectionType connType, string serialNumber)
        {
            // Only the first buffered match is attached, and it is always forced so the arrival
            // event is raised.
            var devices = VirtualDeviceManager.Instance.GetBufferedDevices(connType, serialNumber);
            if (devices.Count > 0)
            {
                AttachDevice(devices[0], true);
            }
        }

        public void DetachDevice(ConnectionType connType, string serialNumber)
        {
        }

        /// <summary>
        /// Detach specified virtual device.
        /// </summary>
        /// <param name="radioProf"></param>
        /// <returns></returns>
        public bool DetachDevice(IRadioProfile radioProf)
        {
            var evt = new DeviceMsgEventArgs();
            evt.PnPAction = DevPnPAction.Removal;
            evt.RadioInfoSet.Add(radioProf);
            deviceDetached?.Invoke(this, evt);

            return true;
        }
        #endregion
    }
}
