/*
 * Keeps a registry of GUI clients keyed by client id and pushes GUI item changes, master status
 * and RM connection status to each client's callback. AddClient sends the whole current item list
 * from GUIManager before it registers a client, and ClientInfo's channel handlers call
 * RemoveClient when a channel closes or faults. The broadcast methods walk the dictionary by index
 * rather than with foreach, so an entry removed during a callback does not end the walk.
 * GUIManager calls NotifyAllClients whenever one of its items is created or changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonCore;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.GuiWcfContract;

namespace Pritatro.Common.UIController
{
    public class GUIClientManager
    {
        private IDPWorkItemManager workItemManager;
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;
        /// <summary>
        /// Value is first read in AddClient, so the GUIManager need not exist when this manager is
        /// built; GUIManager in turn takes this manager in its constructor.
        /// </summary>
        private readonly Lazy<GUIManager> _guiManager;

        public GUIClientManager(Lazy<GUIManager> guiManager, AppConfiguration appConfiguration, ICommonLog logger)
        {
            _guiManager = guiManager;
            _appConfiguration = appConfiguration;
            _logger = logger;
        }

        //Keep client callback
        private readonly Dictionary<Guid, ClientInfo> regsterdClientDic = new Dictionary<Guid, ClientInfo>();//synchronization

        /// <summary>
        /// Guards regsterdClientDic in AddClient, RemoveClient, IsClientValid, UpdateMasterStatus
        /// and NotifyMonitorRMStatus. Monitor locks are reentrant, so a Closed or Faulted handler
        /// that calls RemoveClient on the same thread while a broadcast holds the lock does not
        /// block.
        /// </summary>
        private readonly Object collectionLock = new Object();

        public IDPWorkItemManager WorkItemManager
        {
            set { workItemManager = value; }
        }

        public void UpdateMasterStatus(MasterStatusInfo statusInfo)
        {
            int i = 0;

            // The index moves past each client still registered after its callback, so a client
            // that fails or has no callback does not stop later clients getting this update.
            lock(collectionLock)
            while (i < regsterdClientDic.Count)
            {
                // ElementAt enumerates the dictionary from its start on each step, so clients are
                // visited in enumeration order and a removal shifts the later ones down one index.
                var curClient = regsterdClientDic.ElementAt(i);
                var curClientCallback = curClient.Value.ClientCallback;
                // A new event args object is built for each client, all carrying the same
                // statusInfo.
                var changedItem = new GuiItemChangedEventArgs(statusInfo);

                try
                {
                    if (curClientCallback != null)
                    {
                        curClientCallback.GuiItemChangedCallbackMethod(changedItem);
                        i++;
                    }
                    else
                    {
                        // Throwing sends a client with no callback through the same catch path as
                        // a failed call, where it is logged and stepped over because it is still
                        // registered.
                        throw new NullReferenceException();
                    }
                }
                catch (Exception e)
                {
                    // Example: with clients A, B, C and i = 1, if B's call throws and B has been
                    // removed, C is now at index 1 and i stays 1; if B is still registered, i
                    // becomes 2 and C is next.
                    _logger.Loging("Can not contact with RM Device Monitor because: " + e.Message, LogLevel.Info);
                    // A channel that faulted during the call has already been removed, and the
                    // next client now sits at index i.
                    if (regsterdClientDic.ContainsKey(curClient.Key))
                    {
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Registers a client only after the initial snapshot reaches it: if that call throws, the
        /// error is logged and the client is not added, and a null callback adds nothing. A
        /// repeated id replaces the stored ClientInfo, so each id has one entry.
        /// </summary>
        public void AddClient(ClientInfo clientInfo)
        {
            lock(collectionLock)
            {
                try
                {
                    var curClientId = clientInfo.ClientId;
                    var curClientCallback = clientInfo.ClientCallback;

                    // The snapshot carries the item list from QueryGUIItems, the RM connection
                    // flag (false when it has not been set) and the app configuration.
                    if (curClientCallback != null)
                    {
                        // Send all GUI circle items to device monitor when it connected
                        curClientCallback.GuiItemChangedCallbackMethod(new GuiItemChangedEventArgs(_guiManager.Value.QueryGUIItems(), Globals.bRMServerConnected.GetValueOrDefault(), _appConfiguration));

                        if (!regsterdClientDic.ContainsKey(curClientId))
                        {
                            regsterdClientDic.Add(curClientId, clientInfo);
                        }
                        else
                        {
                            regsterdClientDic[curClientId] = clientInfo;
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger.Loging(" Exception in AddClient: " + e.Message, LogLevel.Error);
                    _logger.Loging("Stack Trace: " + e.StackTrace + e.Message, LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// Unknown ids do nothing. The callback is cleared before the entry goes, so that
        /// ClientInfo's own Closed or Faulted handler finds null and does not call back into this
        /// method.
        /// </summary>
        public void RemoveClient(Guid clientId)
        {
            lock(collectionLock)
            {
                try
                {
                    if (regsterdClientDic != null && regsterdClientDic.ContainsKey(clientId))
                    {
                        regsterdClientDic[clientId].ClientCallback = null;
                        regsterdClientDic.Remove(clientId);
                    }
                }
                catch (Exception e)
                {
                    _logger.Loging(" Exception in RemoveClient: " + e.Message, LogLevel.Error);
                    _logger.Loging("Stack Trace: " + e.StackTrace + e.Message, LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// True only for a registered client whose callback channel is in the Opened state; an
        /// unknown id gives false.
        /// </summary>
        public bool IsClientValid(Guid clientId)
        {
            lock(collectionLock)
            {
                if (regsterdClientDic.ContainsKey(clientId))
                {
                    return ((ICommunicationObject)regsterdClientDic[clientId].ClientCallback).State == CommunicationState.Opened;
                }
            }
            return false;

        }
        /// <summary>
        /// Tells clients whether the RM server is connected. This uses the same walk as
        /// UpdateMasterStatus.
        /// </summary>
        public void NotifyMonitorRMStatus(bool status)
        {
            int i = 0;

            lock(collectionLock)
            while (i < regsterdClientDic.Count)
            {
                var curClient = regsterdClientDic.ElementAt(i);
                var curClientCallback = curClient.Value.ClientCallback;

                try
                {
                    if (curClientCallback != null)
                    {
                        // The event args carry only the bool, with no item list.
                        curClientCallback.GuiItemChangedCallbackMethod(new GuiItemChangedEventArgs(status));
                        i++;
                    }
                    else
                    {
                        throw new NullReferenceException();
                    }
                }
                catch (Exception e)
                {
                    _logger.Loging("Can not contact with RM Device Monitor because: " + e.Message, LogLevel.Info);
                    // A channel that faulted during the call has already been removed, and the
                    // next client now sits at index i.
                    if (regsterdClientDic.ContainsKey(curClient.Key))
                    {
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Called by GUIManager with just the items that changed, while GUIManager holds its own
        /// list lock; it uses the same index walk and skipping rules as UpdateMasterStatus.
        /// </summary>
        public void NotifyAllClients(List<GuiStatusInfo> changedGuiItemList)
        {
            int i = 0;

            while (i < regsterdClientDic.Count)
            {
                var curClient = regsterdClientDic.ElementAt(i);
                var curClientCallback = curClient.Value.ClientCallback;

                try
                {
                    if (curClientCallback != null)
                    {
                        // Each client gets the changed items with the current RM connection flag,
                        // false when unset, and the app configuration.
                        curClientCallback.GuiItemChangedCallbackMethod(new GuiItemChangedEventArgs(changedGuiItemList, Globals.bRMServerConnected.GetValueOrDefault(), _appConfiguration));
                        i++;
                    }
                    else
                    {
                        throw new NullReferenceException();
                    }
                }
                catch (Exception e)
                {
                    _logger.Loging("Can not contact with RM Device Monitor because: " + e.Message, LogLevel.Info);
                    // A channel that faulted during the call has already been removed, and the
                    // next client now sits at index i.
                    if (regsterdClientDic.ContainsKey(curClient.Key))
                    {
                        i++;
                    }
                }
            }
        }

        public bool HaveAnyClient
        {
            get
            {
                // Reads the count without taking collectionLock.
                return regsterdClientDic.Count > 0;
            }
        }
    }
}
