/*
 * Extends the work item factory so it can build a work item from a job summary, server accessor,
 * connection method and device, and report success as a bool.
 */
using Pritatro.Common.Proxy.Model;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.DPCommon.CommonCoreInterface;

namespace Pritatro.Common.ProxyCore.Service
{
    public interface IDPWorkItemFactory : IWorkItemFactory
    {
        bool CreateWorkItemFromJobSummary(IDPServerAccessor serverAccessor,
            ConnectionMethod connType,
            JobSummary job,
            IDeviceBase device);
    }
}
