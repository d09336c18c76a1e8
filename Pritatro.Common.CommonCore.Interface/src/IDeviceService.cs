using System;
using System.Collections.Generic;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.CommonCoreInterface;

namespace Pritatro.Common.CommonCore.Interface
{
    /// <summary>
    /// The radios as the job engine sees them: find one, and open an operation session on it.
    /// </summary>
    public interface IDeviceService
    {
        IDeviceOperationService CreateOperationService(DeviceInfo devInfo, IOperationEventHandler opEvtHandler, RadioOperation opType,
                                                       int retryTimes, SessionParameter para, bool pendingDeploy);

        string GetUnicodeSerialNumber(DeviceInfo devInfo);

        DeviceInfo GetDeviceInfo(ConnectionMethod connType, string radioID);

        List<ARSServerList> ListPNServers();
    }

    /// <summary>
    /// One session on one radio for one kind of operation.
    /// </summary>
    public interface IDeviceOperationService : IDisposable
    {
        RadioOperation RadioOperation { get; }

        string GetSessionID();

        ExtendedDeviceInfo ReadExtendedDeviceInfoWithRetry(int tryTimes, RadioOperation opType);

        DeviceInfo ReadDeviceInfoWithRetry(int tryTimes, RadioOperation opType);

        PbaObject ReadDevice(PbaObject pba, RadioOperation opType, bool pendingDeploy);

        PbaObject WriteDevice(PbaObject pba, RadioOperation opType, bool pendingDeploy);

        void UpdateFw(PbaObject pba, RadioOperation opType, bool pendingDeploy);

        bool SetDeviceForFWDL(RadioOperation opType, ushort talkgroup, string fwVersion);

        /// <summary>
        /// Makes the session close with pending deploy, so the radio does not keep the changes.
        /// </summary>
        void RollbackDeviceChange();
    }

    /// <summary>
    /// A server of the ARS data store and the kind of its record.
    /// </summary>
    public class ARSServerList
    {
        public string ServerName { get; set; }

        public RecordType ServerType { get; set; }

        public ARSServerList(string serverName, RecordType serverType)
        {
            ServerName = serverName;
            ServerType = serverType;
        }
    }

    /// <summary>
    /// Kinds of ARS server record (the names of the data store's record types).
    /// </summary>
    public enum RecordType
    {
        Website = 0,
        GDG,
        PM,
        cert,
        encrypt,
        secure_cert,
        secure_encrypt,
    }
}
