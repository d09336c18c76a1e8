/*
 * Tracks work items through waiting and active lists, supplies them to a dispatcher, and reports
 * whether resources allow polling for more jobs.
 */
using System;
using System.Collections.Generic;

using Pritatro.Common.CommonEntity;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.DPCommon.CommonCoreInterface
{
   public interface IWorkItemManager
   {
      bool AddWorkItem(IWorkObject workObj);
      List<IWorkObject> GetWorkItemListToDispatcher();
      void PushAWorkItemToWaiting(IWorkObject workObj);
      void StopJob(string JobUuid, ClientEventType clientEventType);
      List<IWorkObject> ListWaitingWorkItemsOfStatus(WorkStatus status);
      void RemoveWorkItem(IWorkObject workObj);
      bool HasFreeResourcesForJobPolling();
      /// <summary>
      /// Each entry pairs an active work item with a DateTime.
      /// </summary>
      List<Tuple<IWorkObject, DateTime>> GetActiveItemListToDispatcher();
      void AddExecutingWiFiWorkItemToActiveJobList(IWorkObject item, DateTime timer);
   }
}
