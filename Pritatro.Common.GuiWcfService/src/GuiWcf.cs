/*
 * One GuiWcf instance serves every GUI client and takes calls concurrently, so it relies on the
 * client manager, work item manager and device service it forwards to. A session registers the
 * caller's callback channel with the client manager under the client's Guid, and Ping asks that
 * manager whether the Guid is still valid. Job commands look up the work item by Guid among the
 * buffered items and fail with a FaultException when none matches. Status queries read the global
 * RM connection flag or the configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.Proxy.CCCAdapter;
using Pritatro.Common.ProxyCore;
using Pritatro.Common.UIController;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.GuiWcfService
{
    /// <summary>
    /// The executor's GUI service (hosted by ProxyManager through ServiceHost&lt;GuiWcf&gt;): the
    /// device monitor and the configuration GUI open a session to receive the job rows and the RM
    /// server state, ask for the executor's state, and run or cancel a job by its work id.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class GuiWcf : IGuiWcfContract
    {
        private readonly GUIClientManager _guiClientManager;
        private readonly IConfigServerAccessor _configServerAccessor;
        private readonly DPWorkItemManager _workItemManager;
        private readonly DPDeviceService _deviceService;
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;

        public GuiWcf(GUIClientManager guiClientManager, IConfigServerAccessor configServerAccessor, DPWorkItemManager workItemManager,
            DPDeviceService deviceService, AppConfiguration appConfiguration, ICommonLog logger)
        {
            _guiClientManager = guiClientManager;
            _configServerAccessor = configServerAccessor;
            _workItemManager = workItemManager;
            _deviceService = deviceService;
            _appConfiguration = appConfiguration;
            _logger = logger;
        }

        public void OpenSession(Guid clientId)
        {
            _logger.Loging("GUI client opens a session: " + clientId, LogLevel.Debug);
            // Only valid inside a service operation of a duplex contract, where
            // OperationContext.Current carries the caller's callback channel.
            var callback = OperationContext.Current.GetCallbackChannel<IGuiItemChangedCallbackContract>();
            _guiClientManager.AddClient(new ClientInfo(clientId, callback, _guiClientManager, _logger));
        }

        public void EndSession(Guid clientId)
        {
            _logger.Loging("GUI client ends its session: " + clientId, LogLevel.Debug);
            _guiClientManager.RemoveClient(clientId);
        }

        public bool Ping(Guid clientId)
        {
            return _guiClientManager.IsClientValid(clientId);
        }

        public int PingRMServer(string ITMServerName, string ITMServerPort, string oneTimePassword, bool serviceMode, string SelectedAuthMethod)
        {
            // The ping result enum crosses the contract as its int value.
            return (int)_configServerAccessor.Ping(ITMServerName, ITMServerPort, oneTimePassword, serviceMode, SelectedAuthMethod);
        }

        public PACType QueryPACType()
        {
            return _appConfiguration.PACsType;
        }

        /// <summary>
        /// Puts the buffered work item back in the dispatcher's queue; the work item manager refuses
        /// one that waits or has finished already.
        /// </summary>
        public void ExectueJob(Guid workId)
        {
            _workItemManager.PushAWorkItemToWaiting(FindWorkItem(workId));
        }

        public void CancelJob(Guid workId)
        {
            // Cancelling goes by the item's job UUID, not by the work id the client sent.
            _workItemManager.StopJob(FindWorkItem(workId).JobUuid, ClientEventType.CANCEL_JOB);
        }

        public bool GetRMServerStatus()
        {
            // An unknown connection state (null) counts as not connected.
            return Globals.bRMServerConnected ?? false;
        }

        public bool AskDpIfConnectedToServer()
        {
            return Globals.bRMServerConnected ?? false;
        }

        public bool AskDpIfWorkingOnWiredMode()
        {
            return ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.WIRED);
        }

        public bool AtLeastOneJobIsRunning()
        {
            // True if any buffered item is in EXECUTING state; an empty or null buffer gives
            // false.
            return BufferedWorkItems().Any(item => item.WorkListItemStatus == WorkListItemStatus.EXECUTING);
        }

        public List<DeviceInfo> ScanConnectedDevices(ConnectionType connectionType)
        {
            return _deviceService.ListConnectedDevices(connectionType);
        }

        private IWorkObject FindWorkItem(Guid workId)
        {
            // Work ids are stored as strings: an item with a missing or unparsable id is skipped
            // rather than throwing, and the first match wins.
            var workItem = BufferedWorkItems().FirstOrDefault(item => Guid.TryParse(item.WorkID?.WorkID, out Guid id) && id == workId);
            if (workItem == null)
            {
                // Thrown as a FaultException so the message reaches the client as a SOAP fault.
                throw new FaultException("No work item " + workId);
            }
            return workItem;
        }

        /// <summary>
        /// The work item manager gives null for an empty buffer.
        /// </summary>
        private List<IWorkObject> BufferedWorkItems()
        {
            return _workItemManager.GetBufferedPNWorkList() ?? new List<IWorkObject>();
        }
    }
}
