using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public interface IDPServiceFactory : IServiceFactory
   {
      /// <summary>
      /// Adds the device service and the job executors of the device programmer to the base factory.
      /// </summary>
      IDeviceService CreateDeviceService();
      IJobExecutor CreateJobExecutor(IWorkObject workObj, IDeviceService deviceService);
   }
}
