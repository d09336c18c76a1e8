using System;
using System.Collections.Generic;
using Pritatro.Common.Communication;

namespace Pritatro.Common.Communication.DeviceDiscovery
{
    /// <summary>
    /// Radios that arrived or left together.
    /// </summary>
    public class DeviceMsgEventArgs : EventArgs
    {
        public DevPnPAction PnPAction { get; set; }

        public List<IRadioProfile> RadioInfoSet { get; } = new List<IRadioProfile>();
    }

    public enum RadioType
    {
        Astro = 0,
        CPS16,
        PBB700,
    }

    /// <summary>
    /// Base of what a detector knows of a found radio.
    /// </summary>
    public abstract class RadioProfileBase : IRadioProfile
    {
        public string PID { get; set; }

        public RadioType RadioType { get; set; }

        public virtual string RadioIdString
        {
            get { return PID; }
        }
    }
}
