/*
 * Service factory that can additionally create the business logic service.
 */
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public interface IJPServiceFactory : IServiceFactory
   {
        IBusinessLogicService CreateBLService();
   }
}
