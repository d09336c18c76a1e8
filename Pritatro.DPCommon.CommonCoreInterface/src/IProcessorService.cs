/*
 * Creates processors for work objects, and can also create one that immediately executes or ends
 * the item.
 */
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public interface IProcessorService
   {
      void CreateProcessorAndExecuteWorkItem(IWorkObject workObj);
      void CreateProcessorToEndWorkItem(IWorkObject workObj);
      IProcessor CreateProcessor(IWorkObject workObj);
   }
}
