/*
 * Shared helpers that return a proxy work item to the waiting list and mirror its WorkStatus into
 * the GUI. PushBack logs the item, refreshes its GUI entry only when it is Pending, stamps
 * WorkLastOpTime and then queues it. UpdateGUIItem tries to update an existing GUI entry and adds
 * a new entry when the update returns false. GUIStatus maps each work status to the GUI state used
 * by both.
 */
using Pritatro.Common.CommonCore;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.RMServer;
using Pritatro.Common.UIController;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.CommonUtility;
using Pritatro.Executor.CommonUtility;
using System;

namespace Pritatro.Common.ProxyCore.Processor
{
    public static class ProxyCommProcessFunctions
    {
        public static void PushBack(AstroOtapProxyWorkObject item, IWorkItemManager workItemManager, GUIManager guiManager, ICommonLog logger)
        {
            // A null LinkedDevice is logged as "N/A" instead of a LogicID.
            string infoLog = "Work item push back. Work GUID: [ " + item.WorkID.WorkID + " ]"
                    + " Radio LogicID: [ " + ((item.LinkedDevice != null) ? item.LinkedDevice.LogicID : "N/A") + " ]"
                    + " Work Status: [ " + item.WorkStatus.ToString() + " ]";

            logger.Loging(infoLog, LogLevel.Information);
            if (item.WorkStatus == WorkStatus.Pending)
            {
                UpdateGUIItem(item, guiManager);
            }

            // Local time, set just before the item is queued.
            item.WorkLastOpTime = DateTime.Now;

            workItemManager.PushAWorkItemToWaiting(item);
        }

        public static void UpdateGUIItem(AstroOtapProxyWorkObject item, GUIManager guiManager)
        {
			// The && short-circuits, so an item without HaveJob never reaches the GUI; a new GUI
			// entry is added only when the update returns false.
			if (item.HaveJob && !guiManager.UpdateGUIItemsStatus(Guid.Parse(item.WorkID.WorkID), GUIStatus(item.WorkStatus), item.ConnectionType))
            {
                guiManager.AddNewGUIItem(item, GUIStatus(item.WorkStatus));
            }
        }

        /// <summary>
        /// Pending maps to Waiting and Processing to Processing; every other status, for example
        /// Failed, maps to Created.
        /// </summary>
        private static GuiStatusInfo.GuiState GUIStatus(WorkStatus workStatus)
        {
            switch (workStatus)
            {
                case WorkStatus.Processing:
                    return GuiStatusInfo.GuiState.Processing;
                case WorkStatus.Pending:
                    return GuiStatusInfo.GuiState.Waiting;
                default:
                    return GuiStatusInfo.GuiState.Created;
            }
        }
    }
}
