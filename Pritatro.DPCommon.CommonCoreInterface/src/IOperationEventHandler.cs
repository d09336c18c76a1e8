using Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   /// <summary>
   /// This is the interface for callback provided by the business logic implementers, who is responsible to notify
   /// the progress during job execution.
   /// </summary>
   public interface IOperationEventHandler
   {
      /// <summary>
      /// Called by business logic during execution with a progress value and its status details.
      /// </summary>
      void OnProgress(int progress, ProgressStatus evtArgs);
   }
}
