using Pritatro.Common.CommonEntity;
using Pritatro.Common.CustomException;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   /// <summary>
   /// This is a service class for operating jobs.
   /// </summary>
   public interface IJobService
   {
      /// <summary>
      /// Looks up the current state of the job behind a work object.
      /// </summary>
      JobQueryResult QueryJob(IWorkObject workObject);
      /// <summary>
      /// Reports a failure code against the job that owns the work item.
      /// </summary>
      void UploadErrorCode(IWorkObject workItem, CommonErrorCode errorCode);
      void FinishJob(IWorkObject workObject);
   }
}
