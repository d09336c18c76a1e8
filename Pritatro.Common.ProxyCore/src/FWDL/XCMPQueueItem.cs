using Pritatro.Common.Communication.CommonUtil;
using System;

namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// Serializable so that DeepClone snapshots of the job lists can copy it.
    /// </summary>
    [Serializable()]
    public class XCMPQueueItem
    {
        /// <summary>
        /// Radion Device Information
        /// </summary>
        public DeviceInfo FwdlRadioDeviceInfo
        {
            get;
            set;
        }
        /// <summary>
        /// Radio Fmw version string
        /// </summary>
        public string RadioUpgradeFWVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// Tallkgroup Id for the radio
        /// </summary>
        public UInt16 RadioTG
        {
            get;
            private set;
        }

        public enumFirmwareFlavor FirmwareFlavor
        {
            get;
            private set;
        }
        public string LanguagePackVersion
        {
            get;
            private set;
        }
        public enumLanguagePack LanguagePackID
        {
            get;
            private set;
        }
        /// <summary>
        /// This is set when a TGid program operation is attempted on the item
        /// </summary>
        public DateTime LastXcmpProgramAttempt
        {
            get; set;
        }

        /// <summary>
        /// Stores a clone of the device info, so later changes to the caller's object do not reach
        /// the queued item. devInfo must not be null.
        /// </summary>
        public XCMPQueueItem(string fwver, UInt16 talkgroup, DeviceInfo devInfo, enumFirmwareFlavor fwflavor, string lpkVersion, enumLanguagePack lpkID)
        {
            FwdlRadioDeviceInfo = devInfo.CloneDevInfo(devInfo);
            RadioUpgradeFWVersion = fwver;
            RadioTG = talkgroup;
            FirmwareFlavor = fwflavor;
            LanguagePackVersion = lpkVersion;
            LanguagePackID = lpkID;
            // DateTime.MinValue, so a new item counts as due on its first pass.
            LastXcmpProgramAttempt = new DateTime();
        }
    }

}
