/*
 * Reserves and releases work and execution resources for each work object, and reports whether
 * free resources allow job polling.
 */
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CustomException;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public interface IWorkResource
   {
      bool HasFreeResourcesForJobPolling();
      bool GetWorkResource(IWorkObject workObj);
        void ReleaseWorkResource(IWorkObject workObj);
        bool GetExecutiongResource(IWorkObject workObj);
        void ReleaseExecutingResource(IWorkObject workObj);
    }
}
