/*
 * Contract for executing and ending work items, which also exposes the service factory it uses.
 */
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public interface IProcessor
   {
      void ExecuteWorkItem(IWorkObject workItem);
      void EndWork(IWorkObject workItem);
      IServiceFactory ServiceFactory { get; }
   }
}
