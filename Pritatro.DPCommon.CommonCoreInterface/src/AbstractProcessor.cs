/*
 * Base for processors: subclasses supply work-item execution, and the constructor's service
 * factory provides job services.
 */
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public abstract class AbstractProcessor : IProcessor
   {
      public abstract void ExecuteWorkItem(IWorkObject workItem);

      protected AbstractProcessor(IServiceFactory serviceFactory)
      {
         this.ServiceFactory = serviceFactory;
      }

      public IServiceFactory ServiceFactory { get; }

      /// <summary>
      /// Calls the factory on each read, so no job service instance is cached here.
      /// </summary>
      public IJobService JOBService => this.ServiceFactory.CreateJobService();

        public virtual void EndWork(IWorkObject workItem)
        {
        }
    }
}
