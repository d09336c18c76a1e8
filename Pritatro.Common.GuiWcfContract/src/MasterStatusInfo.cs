/*
 * Pairs a master status with the SystemInfo describing the master. GUI clients receive it through
 * GuiItemChangedEventArgs. The constructor stores both values as given, with no checks.
 */
using System;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.EntityModel;


namespace Pritatro.Common.GuiWcfContract
{
    /// <summary>
    /// NoMaster is a second name for NA, so the two compare equal.
    /// </summary>
    public enum MasterStatus { NotEnabled, NA, Connecting, Connected, Failed, NotAvailable, Lost, NoMaster = NA };

    //need Serializable attribute to store in Properties
    [Serializable]
    [DataContract]
    public class MasterStatusInfo
    {
        private SystemInfo _masterInfo;

        private MasterStatus _masterStatus;

        public MasterStatusInfo(MasterStatus status, SystemInfo sysInfo)
        {
            _masterStatus = status;
            _masterInfo = sysInfo;
        }

        [DataMember]
        public SystemInfo MasterInfo
        {
            get { return _masterInfo; }
            set { _masterInfo = value; }
        }
    
        [DataMember]
        public MasterStatus MasterStatus
        {
            get { return _masterStatus; }
            set { _masterStatus = value; }
        }
    }
}
