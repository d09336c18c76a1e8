using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   /// <summary>
   /// This is the main application manager interface that manages job events.
   /// </summary>
   public interface IAppManager
   {
      /// <summary>
      /// Factory the manager uses to reach job, processor and work item services.
      /// </summary>
      IServiceFactory ServiceFactory { get; }
      void Start();
      void Stop();
      void RecoverCacheJob();
      /// <summary>
      /// Runs a single work item outside the normal queue dispatch.
      /// </summary>
      void ExecuteOneWorkItem(IWorkObject workItem);
      void RecoverUploadCacheFile();
      void CacheUploadWorkItem();
        /// <summary>
        /// The counter is passed through on each polling pass.
        /// </summary>
        void PullingJobs(long pollingCounter);
        void EventArrivedHandler(IEventObject oneEvent);
        void OnServerConnected();
        void OnServerDisConnected();
    }
}
