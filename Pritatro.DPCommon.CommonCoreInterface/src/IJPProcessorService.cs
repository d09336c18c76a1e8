/*
 * Processor service whose service factory is assigned from outside and is write-only.
 */
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public interface IJPProcessorService : IProcessorService
   {
      IServiceFactory ServiceFactory { set; }
   }
}
