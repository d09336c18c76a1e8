using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   /// <summary>
   /// Interface to create service factory.
   /// </summary>
   public interface IServiceFactoryCreator
   {
      /// <summary>
      /// Picks the service factory to build from the server host type.
      /// </summary>
      IServiceFactory CreateServiceFactory(ServerHostType type);
   }
}
