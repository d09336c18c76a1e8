/*
 * Runs a job for its work object and reports progress through the given handler.
 */
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public interface IJobExecutor
   {
      void Run(IOperationEventHandler progress);

      IWorkObject WorkObject { get; }
   }
}
