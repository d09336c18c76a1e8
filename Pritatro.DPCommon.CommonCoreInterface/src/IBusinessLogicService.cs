/*
 * Contract for business logic that is invoked on a single work object.
 */
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public interface IBusinessLogicService
   {
      void Invoke(IWorkObject workObj);
   }
}
