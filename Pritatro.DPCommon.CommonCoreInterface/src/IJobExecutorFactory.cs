using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   /// <summary>
   /// Builds the executor of one kind of job; the kind is named by the factory's JobExecutorCreate attributes.
   /// </summary>
   public interface IJobExecutorFactory
   {
      IJobExecutor Create(IWorkObject workObj, IDeviceService deviceService);
   }
}
