/*
 * Carries one notification for GUI clients, and the constructor picks one of three shapes: a
 * work-item list with the server connection flag, the flag alone, or a master status. Each
 * constructor sets CallbackType to match. Members it does not set keep their defaults (null or
 * false), so receivers must switch on CallbackType before reading anything else.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.Common.CommonConfigFiles;


namespace Pritatro.Common.GuiWcfContract
{
    [DataContract]
    public class GuiItemChangedEventArgs : EventArgs
    {
        
        public GuiItemChangedEventArgs(List<GuiStatusInfo> guiItemsInfo, bool rmServerStatus, AppConfiguration appConfiguration)
        {
            this.GuiInfoList = guiItemsInfo;
            this.RMServerConnected = rmServerStatus;

            this.CallbackType = MonitorCallbackType.WORKITEM;
        }

        public GuiItemChangedEventArgs(bool status)
        {
            this.RMServerConnected = status;

            this.CallbackType = MonitorCallbackType.RMSERVERSTATUS;
        }

        public GuiItemChangedEventArgs(MasterStatusInfo leMasterStatusInfo)
        {
            this.CallbackType = MonitorCallbackType.LEMASTERSTATUS;

            this.MasterStatusInfo = leMasterStatusInfo;
        }

        
        /// <summary>
        /// The private setters still let the data contract serializer fill these members on the
        /// receiving side.
        /// </summary>
        [DataMember]
        public List<GuiStatusInfo> GuiInfoList { get; private set; }

        [DataMember]
        public bool RMServerConnected { get; private set; }

        [DataMember]
        public MonitorCallbackType CallbackType { get; private set; }

        [DataMember]
        public MasterStatusInfo MasterStatusInfo { get; private set; }
        
    }

    /// <summary>
    /// The aliases share the values 0, 1 and 2, so a comparison matches under either name.
    /// </summary>
    public enum MonitorCallbackType
    {
        WORKITEM,

        RMSERVERSTATUS,

        LEMASTERSTATUS,

        // The names the monitor (009) and the configuration GUI (005) read these by.
        GuiStatusInfo = WORKITEM,
        Default = WORKITEM,
        ConnectRMStatus = RMSERVERSTATUS,
        MasterInfo = LEMASTERSTATUS
    }
}
