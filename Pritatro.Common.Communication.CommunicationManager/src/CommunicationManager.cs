/*
 * Tracks the radios attached now, keyed by each profile's RadioIdString. Start subscribes to every
 * detector, and each reported profile becomes a device made by the first factory that returns one.
 * Detector callbacks fill and empty the dictionary under its lock and raise DeviceConnected or
 * DeviceLost after releasing it. Stop unsubscribes, stops the detectors and clears the list
 * without raising DeviceLost. FindDevice searches a snapshot; when nothing matches, it asks each
 * detector to attach the radio by connection type and serial number, then looks once more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.DeviceDiscovery;

namespace Pritatro.Common.Communication.CommunicationManager
{
    /// <summary>
    /// Keeps the radios that are connected now: listens to the detectors and has the device
    /// factories make a device for each radio that arrives.
    /// </summary>
    public interface ICommunicationManager
    {
        event Action<ITorlalioDevice> DeviceConnected;

        event Action<ITorlalioDevice> DeviceLost;

        void Start();

        void Stop();

        IList<ITorlalioDevice> ConnectedDevices { get; }

        /// <summary>
        /// The connected radio the device info names, asking the detectors to attach it when it
        /// is not connected yet; null when none has it.
        /// </summary>
        ITorlalioDevice FindDevice(DeviceInfo deviceInfo);
    }

    public class CommunicationManager : ICommunicationManager
    {
        private readonly IEnumerable<IDeviceDetector> detectors;
        /// <summary>
        /// Value is first read in OnDeviceAttached, so the factories are built on the first arrival
        /// rather than in this constructor; DeviceFactoryBase itself takes an
        /// ICommunicationManager.
        /// </summary>
        private readonly Lazy<IEnumerable<DeviceFactoryBase>> factories;
        /// <summary>
        /// Keyed by RadioIdString, so a second arrival with the same key replaces the earlier
        /// device without raising DeviceLost; this dictionary is also the lock that guards started.
        /// </summary>
        private readonly Dictionary<string, ITorlalioDevice> devices = new Dictionary<string, ITorlalioDevice>();
        private bool started;

        public event Action<ITorlalioDevice> DeviceConnected;

        public event Action<ITorlalioDevice> DeviceLost;

        public CommunicationManager(IEnumerable<IDeviceDetector> detectors, Lazy<IEnumerable<DeviceFactoryBase>> factories)
        {
            this.detectors = detectors;
            this.factories = factories;
        }

        public void Start()
        {
            // The flag is tested and set under the lock, so two concurrent Start calls subscribe
            // the detectors only once; the detectors themselves are started outside it.
            lock (devices)
            {
                if (started)
                {
                    return;
                }
                started = true;
            }
            foreach (var detector in detectors)
            {
                // Handlers are attached before detector.Start, so a radio the detector reports
                // while starting already reaches OnDeviceAttached.
                detector.deviceAttached += OnDeviceAttached;
                detector.deviceDetached += OnDeviceDetached;
                detector.Start();
            }
        }

        public void Stop()
        {
            lock (devices)
            {
                if (!started)
                {
                    return;
                }
                started = false;
                devices.Clear();
            }
            foreach (var detector in detectors)
            {
                detector.deviceAttached -= OnDeviceAttached;
                detector.deviceDetached -= OnDeviceDetached;
                detector.Stop();
            }
        }

        public IList<ITorlalioDevice> ConnectedDevices
        {
            get
            {
                lock (devices)
                {
                    // Returns a copy, so callers can enumerate it while detector callbacks add or
                    // remove devices.
                    return devices.Values.ToList();
                }
            }
        }

        public ITorlalioDevice FindDevice(DeviceInfo deviceInfo)
        {
            var device = Find(deviceInfo);
            // With no ConnectionInfo there is nothing to ask the detectors for, so an unmatched
            // lookup returns null.
            if (device == null && deviceInfo.ConnectionInfo != null)
            {
                foreach (var detector in detectors)
                {
                    // Every detector gets the request, whatever its link; the second Find sees the
                    // radio only if a detector has added it by then.
                    detector.AttachDevice(deviceInfo.ConnectionInfo.ConnectionType, deviceInfo.SerialNumber);
                }
                device = Find(deviceInfo);
            }
            return device;
        }

        /// <summary>
        /// Matches by serial number, or by radio ID when the device info has no serial number.
        /// </summary>
        private ITorlalioDevice Find(DeviceInfo deviceInfo)
        {
            // A device info with SerialNumber "" matches the first device with the same RadioID;
            // once a serial number is given, RadioID is not compared.
            return ConnectedDevices.FirstOrDefault(d => String.IsNullOrEmpty(deviceInfo.SerialNumber)
                ? d.DeviceInfo.RadioID == deviceInfo.RadioID
                : d.DeviceInfo.SerialNumber == deviceInfo.SerialNumber);
        }

        private void OnDeviceAttached(object sender, DeviceMsgEventArgs e)
        {
            foreach (var profile in e.RadioInfoSet)
            {
                // Select is lazy, so factories are tried in order and stop at the first non-null
                // device; Create gives null for PIDs a factory does not serve.
                var device = factories.Value.Select(f => f.Create(profile)).FirstOrDefault(d => d != null);
                if (device == null)
                {
                    TraceLogger.Instance.WriteWarning("No device factory for PID {0}", profile.PID);
                    continue;
                }
                lock (devices)
                {
                    // The indexer overwrites any device already stored under this key.
                    devices[profile.RadioIdString] = device;
                }
                // Raised after the lock is released, so a slow handler does not hold up other
                // detector callbacks or ConnectedDevices.
                DeviceConnected?.Invoke(device);
            }
        }

        private void OnDeviceDetached(object sender, DeviceMsgEventArgs e)
        {
            foreach (var profile in e.RadioInfoSet)
            {
                ITorlalioDevice device;
                lock (devices)
                {
                    // An unknown key, never attached or cleared by Stop, is skipped and raises no
                    // DeviceLost.
                    if (!devices.TryGetValue(profile.RadioIdString, out device))
                    {
                        continue;
                    }
                    devices.Remove(profile.RadioIdString);
                }
                DeviceLost?.Invoke(device);
            }
        }
    }
}
