using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.DeviceDiscovery;
using System.Collections.Generic;

namespace Common.Communication.Simulator
{
    class VirtualRadioProfile : RadioProfileBase
    {
        /// <summary>
        /// Holds the same DeviceInfo and image the detector buffered, and VirtualTorlalioDevice
        /// reads its state from them.
        /// </summary>
        internal System.Collections.Generic.KeyValuePair<DeviceInfo, Pritatro.Common.Communication.Pba.PbaObject> Device { get; set; }
        internal string RadioID { get; set; }
        /// <summary>
        /// Profile identity follows RadioID, which RRP devices set to their serial number.
        /// </summary>
        public override string RadioIdString => RadioID;
    }
}
