/*
 * Turns an incoming event object into a work object for processing.
 */
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CustomException;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public interface IWorkItemFactory
   {
      IWorkObject CreateWorkItem(IEventObject evt);

   }
}
