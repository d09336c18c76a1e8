/*
 * An immutable pair of session id and serial number used as a value key; its equality comes from
 * IdenticalKeyComparer, not from this class.
 */
using System.ServiceProcess;

namespace Pritatro.DPCommon.CommonUtility
{
    public class IdenticalKey
    {
        public IdenticalKey(ushort sessionId, string serialNumber)
        {
            SessionId = sessionId;
            SerialNumber = serialNumber;
        }

        public ushort SessionId { get; private set; }

        public string SerialNumber { get; private set; }
    }
}
