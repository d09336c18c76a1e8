/*
 * Hands out the job service, the processor service, the work-item factory and the work-item
 * manager.
 */
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public interface IServiceFactory
   {
      IJobService CreateJobService();
      IProcessorService CreateProcessService();
      IWorkItemFactory CreateWorkItemFactory();
      IWorkItemManager GetWorkItemManager();
   }
}
