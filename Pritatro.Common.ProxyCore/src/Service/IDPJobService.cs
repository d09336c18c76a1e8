/*
 * Extends the job service with operations on Astro OTAP proxy work items. It covers downloading
 * packages and the last PBA, marking tasks complete, moving a job between running and pending,
 * fetching a license, and swapping a CVN file ID for an OMAP one. It also reports firmware
 * download progress.
 */
using System;
using System.IO;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore.Device;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.ProxyCore.Service
{
    public interface IDPJobService : IJobService
    {
        /// <summary>
        /// download last package from proxy and store uniquely by pac type
        /// </summary>
        /// <param name="workItem">proxy working item</param>
        /// <param name="taskType">task operation type</param>
        FileInfo DownloadLastPBA(AstroOtapProxyWorkObject workItem, TaskOpType taskType);

        void MarkTaskAsCompleted(AstroOtapProxyWorkObject workItem, ProxyWorkObject.TaskContent task, ushort sessionId);
        
        void DownloadPackages(PACType pacType, TaskOpType taskType,
                                  AstroOtapProxyWorkObject proxyWorkItem);

        void UpdateJobStatusToRunning(AstroOtapProxyWorkObject workItem);

        void UpdateJobStatusToPending(AstroOtapProxyWorkObject workItem);

        IDPServerAccessor ServerAccessor { get; }

        /// <summary>
        /// The license bytes come back through the out parameter, not as a return value.
        /// </summary>
        void GetLicense(string ID, out byte[] response);

        Guid ReplaceCVNWithOMAP(Guid cvnFileUuid);

        /// <summary>
        /// Despite the Async suffix, this returns a plain JobStatusUpdateResult rather than a Task,
        /// so callers block until it finishes.
        /// </summary>
        JobStatusUpdateResult UpdateFWDLWithRadioProgressAsync(AstroOtapProxyWorkObject proxyWorkItem,
               UpdateDPJobData updateJobReq);
    }
}
