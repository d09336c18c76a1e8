using Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.Common.Communication.DeviceDiscovery
{
    public delegate void DeviceEventHandler(object sender, DeviceMsgEventArgs e);

    /// <summary>
    /// Finds radios on one kind of link and reports them as they arrive and leave.
    /// </summary>
    public interface IDeviceDetector
    {
        DeviceDetectorType DetectorType { get; }

        event DeviceEventHandler deviceAttached;

        event DeviceEventHandler deviceDetached;

        /// <summary>
        /// Hands a plug-and-play message to the detector.
        /// </summary>
        bool DeviceChanged(OriginalPnPMsg pnpMsg);

        bool Start();

        void Stop();

        /// <summary>
        /// Reports the radio with this serial number on this link as arrived, for radios that do
        /// not announce themselves (OTAP, RRP).
        /// </summary>
        void AttachDevice(ConnectionType connType, string serialNumber);

        void DetachDevice(ConnectionType connType, string serialNumber);
    }

    public enum DeviceDetectorType
    {
        Unknown = 0,
    }

    public enum DevPnPAction
    {
        Arrival = 0,
        Removal,
    }

    /// <summary>
    /// A plug-and-play message of the operating system.
    /// </summary>
    public class OriginalPnPMsg
    {
    }
}
