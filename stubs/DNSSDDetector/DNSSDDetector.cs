// Stand-in for the detector of radios announcing themselves by DNS service discovery on the
// network (shared discovery mode), which the repository lacks. This machine has no such radios:
// it starts, finds none and raises no events. Compiled into Pritatro.Common.
using Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.Common.Communication.DeviceDiscovery
{
    public class DNSSDDetector : IDeviceDetector
    {
        public DeviceDetectorType DetectorType
        {
            get { return DeviceDetectorType.Unknown; }
        }

        public event DeviceEventHandler deviceAttached;

        public event DeviceEventHandler deviceDetached;

        public bool DeviceChanged(OriginalPnPMsg pnpMsg)
        {
            return true;
        }

        public bool Start()
        {
            return true;
        }

        public void Stop()
        {
        }

        public void AttachDevice(ConnectionType connType, string serialNumber)
        {
        }

        public void DetachDevice(ConnectionType connType, string serialNumber)
        {
        }
    }
}
