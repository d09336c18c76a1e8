using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Proxy.Model;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.CommonCore
{
    /// <summary>
    /// The work item manager of the device programmer: the buffered presence list and the firmware
    /// download bookkeeping the FWDL engine reaches through the service factory.
    /// </summary>
    public interface IDPWorkItemManager : IWorkItemManager
    {
        AstroOtapProxyWorkObject GetMatchingRadioFromBufferedPNList(DeviceInfo radioDevInfo);
        void RemoveWorkItemFromPresenceAndSiteLists(string jobUuId);
        bool HasNewFwdlJobBeenScheduled(DeviceInfo devInfo);
        void RemoveWorkItemFromBufferedList(string uuid);
        void SetPendingXcmpFlag(string serialNum, bool value);
        void UpdateWorkObjXcmpTalkgroupForDevice(DeviceInfo devInfo, bool isPreppedData);
        void UpdateWorkObjDevInfoGdgJobRadioStatusInfo(DeviceInfo devInfo);
        void RemoveWorkItemForFwdlCancelledOrFailedJob(AstroOtapProxyWorkObject workItem);
        UpdateDPJobData CreateJobRequestForFwdl(AstroOtapProxyWorkObject workItem);
        void UpdateFWDLWithRadioProgress(AstroOtapProxyWorkObject workObj, UpdateDPJobData updateJobReq);
    }
}
