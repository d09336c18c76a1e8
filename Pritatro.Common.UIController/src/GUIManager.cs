/*
 * Keeps the in-memory list of GUI status items for current work and pushes each change to
 * connected clients through GUIClientManager.NotifyAllClients. AddNewGUIItem builds an item from a
 * proxy work object and keeps it only if its state is not finished. The update methods find the
 * item by id, change progress, site or state, stamp ModifiedTime in UTC and send just that item.
 * UpdateGUIItemsStatus drops an item once its state is finished, so QueryGUIItems, whose copy
 * GUIClientManager sends to each new client, lists only work still open. Changes to the list and
 * the notifications about them run under obj_lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.Proxy.Model;
using Pritatro.Executor.CommonUtility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using LogLevel = Pritatro.Common.CommonLog.LogLevel;

namespace Pritatro.Common.UIController
{
    public class GUIManager
    {
        /// <summary>
        /// Null until ListInit or one of the update methods creates it.
        /// </summary>
        private List<GuiStatusInfo> proxyList;
        private readonly GUIClientManager _guiClientManager;
        private readonly ICommonLog _logger;

        /// <summary>
        /// Guards proxyList; it is held across NotifyAllClients, so another change to the list
        /// waits until every client has been called.
        /// </summary>
        private readonly object obj_lock = new Object();

        public GUIManager(GUIClientManager guiClientManager, ICommonLog logger)
        {
            _guiClientManager = guiClientManager;
            _logger = logger;
        }

        /// <summary>
        /// Returns a copy of the list taken under the lock, so it can be sent while items change.
        /// It is null until ListInit or one of the update methods creates the list.
        /// </summary>
        public List<GuiStatusInfo> QueryGUIItems()
        {
            lock (obj_lock)
            {
                return proxyList?.ToList();
            }
        }

        /// <summary>
        /// Return GUI item
        /// </summary>
        /// <param name="keyID">Work ID</param>
        /// <returns>Single GUI status item or null</returns>
        public List<GuiStatusInfo> GetGUIItem(Guid keyID)
        {
            // Gives null when the list does not exist yet or when the query throws, since guiItem
            // keeps its initial null; an id with no match gives an empty list.
            if (proxyList == null)
            {
                return null;
            }

            List<GuiStatusInfo> guiItem = null;

            lock (obj_lock)
            {
                try
                {
                    // Find item with specific key ID (also work id)
                    guiItem = proxyList.Where(q => q.Id == keyID).ToList();
                }
                catch (Exception ex)
                {
                    _logger.Loging(ex);
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "Get Gui Item exception: {0}", ex.Message), LogLevel.Info);
                }

                return guiItem;
            }
        }
        /// <summary>
        /// Sets Progress on the one item with this id and sends it to clients. Nothing happens when
        /// no item or more than one item has the id. The list passed on holds the same object that
        /// stays in proxyList, so the change is seen by later QueryGUIItems copies too.
        /// </summary>
        public void UpdateGUIItemsProgress(Guid keyID, int progress)
        {
            if (proxyList == null)
            {
                proxyList = new List<GuiStatusInfo>();
            }

            List<GuiStatusInfo> guiItem = null;

            lock (obj_lock)
            {
                try
                {
                    guiItem = proxyList.Where(q => q.Id == keyID).ToList();

                    // Zero or duplicate matches both end the call quietly; the return also
                    // releases the lock.
                    if (guiItem.Count == 0 || guiItem.Count > 1)
                    {
                        return;
                    }

                    guiItem.ElementAt(0).Progress = progress;
                    guiItem.ElementAt(0).ModifiedTime = DateTime.UtcNow;

                    // Only the changed item is sent, with the new progress and time.
                    _guiClientManager.NotifyAllClients(guiItem);
                }
                catch (Exception ex)
                {
                    _logger.Loging(ex);
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "Update Gui Items Progress exception: {0}", ex.Message), LogLevel.Info);
                }
            }
        }

        /// <summary>
        /// Works like UpdateGUIItemsProgress but sets SiteId: nothing happens unless exactly one
        /// item has the id, and only that item is sent.
        /// </summary>
        public void UpdateGUIItemsSiteInformation(Guid keyID, string siteId)
        {
            if (proxyList == null)
            {
                proxyList = new List<GuiStatusInfo>();
            }

            List<GuiStatusInfo> guiItem = null;

            lock (obj_lock)
            {
                try
                {
                    guiItem = proxyList.Where(q => q.Id == keyID).ToList();

                    if (guiItem.Count == 0 || guiItem.Count > 1)
                    {
                        return;
                    }

                    guiItem.ElementAt(0).SiteId = siteId;
                    guiItem.ElementAt(0).ModifiedTime = DateTime.UtcNow;

                    _guiClientManager.NotifyAllClients(guiItem);
                }
                catch (Exception ex)
                {
                    _logger.Loging(ex);
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "Update Gui Items Progress exception: {0}", ex.Message), LogLevel.Info);
                }
            }
        }
        /// <summary>
        /// Update individual GUI item with the specified updated state.
        /// </summary>
        /// <param name="keyID">Object's ID to be updated. This Id is kept the same as its corresponding delegated work</param>
        /// <param name="updatedState">Updated state to the object. GUI's invoker needs to take care of the state transfer logic.</param>
        /// <param name="connMethod"></param>
        /// <param name="errorCode"></param>
        /// <returns>bool value to identitify update successfully or not.</returns>
        public bool UpdateGUIItemsStatus(Guid keyID, GuiStatusInfo.GuiState updatedState, ConnectionMethod connMethod, int errorCode = 0)
        {
            if (proxyList == null)
            {
                proxyList = new List<GuiStatusInfo>();
            }

            List<GuiStatusInfo> guiItem;

            lock (obj_lock)
            {
                try
                {
                    guiItem = proxyList.Where(q => q.Id == keyID).ToList();

                    // False is returned only here, when zero or more than one item has the id.
                    if (guiItem.Count == 0 || guiItem.Count > 1)
                    {
                        return false;
                    }

                    // When to update
                    if (updatedState == GuiStatusInfo.GuiState.Cancelled || updatedState == GuiStatusInfo.GuiState.Failed)
                    {
                        // A cancelled or failed state without an error code is logged as a warning
                        // and still applied.
                        if (errorCode == 0)
                        {
                            _logger.Loging("Warning: No erro code for failed job.", LogLevel.Info);
                        }
                    }

                    // Update error code
                    guiItem.ElementAt(0).ErrCode = errorCode;

                    // ErrCode is always overwritten, so a call with errorCode 0 clears an earlier
                    // code. Cancelled stands as given; otherwise a non-zero errorCode overrides
                    // updatedState, and ExecutorUtility.IsError, given the connection method and
                    // the code as CommonErrorCode, picks Failed or Cancelled. Example:
                    // updatedState Failed with errorCode 0 stays Failed, while any non-Cancelled
                    // state with a non-zero code ends as Failed or Cancelled per IsError.
                    if (updatedState == GuiStatusInfo.GuiState.Cancelled)
                    {
                        guiItem.ElementAt(0).GuiCurrentState = updatedState;
                    }
                    else if (errorCode != 0)
                    {
                        guiItem.ElementAt(0).GuiCurrentState = ExecutorUtility.IsError(connMethod, (CommonErrorCode) errorCode)
                                                                   ? GuiStatusInfo.GuiState.Failed
                                                                   : GuiStatusInfo.GuiState.Cancelled;
                    }
                    else
                    {
                        guiItem.ElementAt(0).GuiCurrentState = updatedState;
                    }

                    // Update time
                    guiItem.ElementAt(0).ModifiedTime = DateTime.UtcNow;

                    // Clients are sent the item before it is removed, so they receive its final
                    // state.
                    _guiClientManager.NotifyAllClients(guiItem);

                    // Remove completed items
                    if (IsStateFinished(guiItem[0].GuiCurrentState))
                    {
                        // Removes the same object found above; once gone, later status updates for
                        // this id find no match and return false.
                        proxyList.Remove(guiItem[0]);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Loging(ex);
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "Update Gui Items Progress exception: {0}", ex.Message), LogLevel.Info);
                }
            }

            // Reached after a successful update and also after an exception that was caught and
            // logged.
            return true;
        }

        /// <summary>
        /// An item built here is always sent to clients but is kept in proxyList only if its state
        /// is not finished. A WorkID that Guid.Parse cannot read throws, and the exception is
        /// logged with nothing added.
        /// </summary>
        public void AddNewGUIItem(AstroOtapProxyWorkObject item, GuiStatusInfo.GuiState initState = GuiStatusInfo.GuiState.New)
        {
            try
            {
                GuiStatusInfo newGUIItem = null;
                // For these two states the device data come from LinkedDevice when it is set and
                // from JobSummary otherwise; the task type is Unknown and both timestamps are now.
                if (initState == GuiStatusInfo.GuiState.JobReceived || initState == GuiStatusInfo.GuiState.DeviceIdle)
                {
                    newGUIItem = new GuiStatusInfo
                    {
                        Id = Guid.Parse(item.WorkID.WorkID),
                        DeviceId = item.LinkedDevice != null ? item.LinkedDevice.DeviceID : item.JobSummary.DeviceID,
                        DeviceAlias = "",
                        GuiCurrentState = initState,
                        ModifiedTime = DateTime.UtcNow,
                        Progress = -1,
                        SN = item.LinkedDevice != null ? item.LinkedDevice.SerialNumber : item.JobSummary.SerialNumber,
                        JobCreatedTime = DateTime.UtcNow,
                        ConnMethod = item.ConnectionType,
                        JobTaskType = GuiStatusInfo.TaskType.Unknown,
                        SiteId = item.SiteId
                    };
                }
                else if (item.JobSummary != null)
                {
                    // For other states the item needs JobSummary: null strings become empty,
                    // DeviceId and SN both take the serial number, the task type comes from
                    // GUIItemTask and the created time from the job.
                    newGUIItem = new GuiStatusInfo
                    {
                        Id = Guid.Parse(item.WorkID.WorkID),
                        JobName = item.JobSummary.JobName != null ? item.JobSummary.JobName : "",
                        DeviceId = item.JobSummary.SerialNumber != null ? item.JobSummary.SerialNumber : "",
                        DeviceAlias = item.JobSummary.RadioAlias != null ? item.JobSummary.RadioAlias : "",
                        ModifiedTime = DateTime.UtcNow,
                        Progress = -1,
                        JobCreatedTime = item.JobSummary.CreatedDate,
                        SN = item.JobSummary.SerialNumber != null ? item.JobSummary.SerialNumber : "",
                        ConnMethod = item.ConnectionType,
                        JobTaskType = GUIItemTask(item.Task),
                        ModelNumber = item.JobSummary.ModelNumber != null ? item.JobSummary.ModelNumber : "",
                        GuiCurrentState = initState,
                        SiteId = item.SiteId
                    };
                }
                else
                {
                    _logger.Loging("Doesn't get job from server. Can not create new Gui Item.", LogLevel.Info);
                }

                if (newGUIItem != null)
                {
                    // Sending and adding happen under one lock, so no update can find the new item
                    // before clients have been told of it.
                    lock (obj_lock)
                    {
                        _guiClientManager.NotifyAllClients(new List<GuiStatusInfo> { newGUIItem });
                        if (!IsStateFinished(newGUIItem.GuiCurrentState))
                        {
                            proxyList.Add(newGUIItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Loging(ex);
            }
        }

        /// <summary>
        /// Creates the list only when it does not exist; calling it again keeps the items already
        /// held.
        /// </summary>
        public void ListInit()
        {
            if (proxyList == null)
            {
                proxyList = new List<GuiStatusInfo>();
            }
        }

        /// <summary>
        /// Util method to convert effec work items task to GUI related item
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns>Sorted GUI enum value for job task</returns>
        private static GuiStatusInfo.TaskType GUIItemTask(ProxyWorkObject.Tasks tasks)
        {
            // One task maps by its type: Inventory to Inventory, Write or Edit to Write, Read to
            // Read. Two tasks map Write then Read to Copy and Edit then Write to Write. Any other
            // count or pair, such as Read then Write, falls back to Inventory.
            if (tasks.TasksCount == 1)
            {
                if (tasks.TasksList[0].TaskOpType == TaskOpType.Inventory)
                {
                    return GuiStatusInfo.TaskType.Inventory;
                }
                if (tasks.TasksList[0].TaskOpType == TaskOpType.Write || tasks.TasksList[0].TaskOpType == TaskOpType.Edit)
                {
                    return GuiStatusInfo.TaskType.Write;
                }
                if (tasks.TasksList[0].TaskOpType == TaskOpType.Read)
                {
                    return GuiStatusInfo.TaskType.Read;
                }
            }

            if (tasks.TasksCount == 2)
            {
                if (tasks.TasksList[0].TaskOpType == TaskOpType.Write  && tasks.TasksList[1].TaskOpType == TaskOpType.Read)
                {
                    return GuiStatusInfo.TaskType.Copy;
                }
                if (tasks.TasksList[0].TaskOpType == TaskOpType.Edit && tasks.TasksList[1].TaskOpType == TaskOpType.Write)
                {
                    return GuiStatusInfo.TaskType.Write;
                }
            }

            return GuiStatusInfo.TaskType.Inventory;
        }

        private bool IsStateFinished(GuiStatusInfo.GuiState state)
        {
            // Finished means the display state is Finished and the state is none of the five
            // listed here, which never count as finished. Example: JobSuspended returns false, so
            // a suspended item stays in the list and keeps taking updates.
            if (GuiStatusInfo.GetDisplayState(state) != GuiStatusInfo.GUIDisplayState.Finished ||
                state == GuiStatusInfo.GuiState.JobDownloadedToRadio
                || state == GuiStatusInfo.GuiState.DeviceReconnected || state == GuiStatusInfo.GuiState.JobSuspended
                || state == GuiStatusInfo.GuiState.JobResumed || state == GuiStatusInfo.GuiState.Terminated)
            {
                return false;
            }

            return true;
        }
    }
}
