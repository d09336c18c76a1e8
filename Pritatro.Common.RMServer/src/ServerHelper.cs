/*
 * Keeps a single main channel to the job server alive and reports changes in its state. Connect
 * starts a background monitor thread. Every 60 seconds, or sooner when a channel is torn down, the
 * thread rechecks whether the server is reachable and the channel is open. It reconnects when
 * either check fails and raises ServerConnectEventHandler on a new thread. All channel access goes
 * through one static lock, which is shared by every instance.
 */
using Pritatro.Common.CommonEntity;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.CommonLog;
using Pritatro.DPCommon.JobServiceAccessor;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using Pritatro.Executor.CommonUtility;

namespace Pritatro.Common.RMServer
{
    class ServerHelper
    {
        readonly RMServerUtility rmServer;
        readonly IExecutorJobService _executorJobServiceAccessor;
        readonly ICommonLog _logger;
        RMClient rmClient;
        Thread ServerConnectionMonitor;

        public ServerHelper(RMServerUtility rmServerUtility, IExecutorJobService executorJobServiceAccessor, ICommonLog logger)
        {
            rmServer = rmServerUtility;
            _executorJobServiceAccessor = executorJobServiceAccessor;
            _logger = logger;
        }

        /// <summary>
        /// Returns true whether or not the server is reachable; the real connection state is
        /// reported later through ServerConnectEventHandler.
        /// </summary>
        public bool Connect()
        {
            StartThread_ServerConnectionMonitor();
            return true;
        }

        #region ServerConnectionMonitor Handling
        void StartThread_ServerConnectionMonitor()
        {
            // The null check keeps repeated Connect calls from starting a second monitor thread.
            if (ServerConnectionMonitor == null)
            {
                ServerConnectionMonitor = ExecutorUtility.StartExecutorThread("ServerConnectionMonitor", ServerConnectionMonitorExecuter, _logger);
            }
        }

        void ServerConnectionMonitorExecuter()
        {
            while (true)
            {
                // Globals.bNormalExit is checked once per pass, so shutdown can take up to one
                // 60-second wait unless ServerConnectionMonitorEvent is set.
                if (Globals.bNormalExit) break;
                try
                {
                    // Holding the lock across check and reconnect stops
                    // ServiceClient_ClearConnection or a proxy call from changing rmClient in
                    // between; nested locks on the same object are reentrant.
                    lock (lock_ServerConnectEvent)
                    {
                        Monitor_And_Notify();

                        if (Globals.bRMServerConnected == false)
                        {
                            Reconnect_And_Notify();
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    _logger.Loging("ServerConnectionMonitor got an exception: " + ex.Message, LogLevel.ERROR);
                }
                // ServiceClient_ClearConnection sets this event, so a dropped channel is retried
                // at once instead of after the full timeout.
                Globals.ServerConnectionMonitorEvent.WaitOne(60000);
            }
        }

        private void Reconnect_And_Notify()
        {
            if (Globals.bRMServerConnected == false)
            {
                _logger.Loging("Trying to reconnect to Job Server...", LogLevel.INFO);
                Globals.bRMServerConnected = Connect2JobServer();
                // Only a successful reconnect raises an event here; a failed attempt leaves the
                // state false and Monitor_And_Notify has already reported that.
                if (Globals.bRMServerConnected == true)
                    OnServerConnectEvent(this, new ServerConnectEventArgs(true));
            }
        }

        private void Monitor_And_Notify()
        {
            // The flag is nullable, so the first pass always differs from null and raises one
            // event. For example, null becomes true when the server is up.
            bool? connected = Globals.bRMServerConnected;
            Globals.bRMServerConnected = CheckServerAvailable() && IsChannelAvailable();
            if (connected != Globals.bRMServerConnected)
            {
                OnServerConnectEvent(this, new ServerConnectEventArgs(Globals.bRMServerConnected.Value));
            }
        }
        #endregion ServerConnectionMonitor Handling

        private static readonly object lock_ServerConnectEvent = new object();

        bool Connect2JobServer()
        {
            lock (lock_ServerConnectEvent)
            {
                try
                {
                    // The fixed arguments ask RMServerUtility for a Main channel with empty
                    // strings and zero.
                    rmClient = rmServer.OpenChannel(ChannelType.Main, "", "", "", 0, true, "");
                    if (IsChannelAvailable())
                    {
                        _logger.Loging("Connect to Job Server is successful!", LogLevel.INFO);
                        ((ICommunicationObject)rmClient.Methods).Faulted += new EventHandler(ServiceClient_ClearConnection);
                        ((ICommunicationObject)rmClient.Methods).Closed += new EventHandler(ServiceClient_ClearConnection);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Loging("_connect2JobServer got an exception: " + ex.Message, LogLevel.ERROR);
                    // Clearing rmClient makes IsChannelAvailable return false until the next
                    // attempt succeeds.
                    rmClient = null;
                }
                return false;
            }
        }

        
        #region Callback interface
        public event ServerConnectEvent ServerConnectEventHandler;
        void OnServerConnectEvent(object sender, ServerConnectEventArgs args)
        {
            _logger.Loging("ServerHelper OnServerConnectEvent triggered", LogLevel.DEBUG);
            if (ServerConnectEventHandler != null)
            {
                // Handlers run on their own thread, so slow or throwing subscribers do not block
                // the monitor loop or hold the lock.
                new Thread(delegate ()
                {
                    try
                    {
                        ServerConnectEventHandler(sender, args);
                    }
                    catch (Exception e)
                    {
                        _logger.Loging("Exception on callback OnServerConnectEvent - " + e.Message, LogLevel.ERROR);
                    }
                    return;
                }
                ).Start();
            }
        }
        #endregion

        #region Proxy to RMServerXXX()
        bool IsChannelAvailable()
        {
            lock (lock_ServerConnectEvent)
            {
                // A channel counts as available only in the Opened state; Faulted, Closing and
                // Closed all count as unavailable.
                return (rmClient?.Channel != null && rmClient.Channel.State == CommunicationState.Opened);
            }
        }

        //验证连接是否已关闭，但仍然可用
        public bool CheckServerAvailable()
        {
            lock (lock_ServerConnectEvent)
            {
                if (rmServer == null) return false;

                if (!_executorJobServiceAccessor.Testavailble())
                {
                    // A failed availability test tears down the channel, so the next monitor pass
                    // will reconnect.
                    ServiceClient_ClearConnection(null, null);
                    return false;
                }
                return true;
            }
        }

        public List<KeyValuePair<int, long>> ListOTAPKeyKettle()
        {
            lock (lock_ServerConnectEvent)
            {
                // rmClient must have been set by a successful Connect2JobServer; the lock keeps
                // the call from overlapping with a reconnect or teardown.
                return rmClient.Methods.ListOTAPKeyKettle();
            }
        }

        public Dictionary<string, string> ListPreSharedKeyKettle()
        {
            lock (lock_ServerConnectEvent)
            {
                return rmClient.Methods.ListPreSharedKeyKettle();
            }
        }

        void ServiceClient_ClearConnection(object sender, EventArgs e)
        {
            lock (lock_ServerConnectEvent)
            {
                try
                {
                    _logger.Loging("MainChannel disconnected because of " + (e?.ToString() ?? "Unknown"), LogLevel.DEBUG);

                    // The handlers are removed before closing so that the Closed event fired by
                    // CloseChannel does not re-enter this method.
                    if (rmClient != null)
                    {
                        ((ICommunicationObject)rmClient.Methods).Faulted -= ServiceClient_ClearConnection;
                        ((ICommunicationObject)rmClient.Methods).Closed -= ServiceClient_ClearConnection;
                        // rmClient keeps its reference after closing; later availability checks
                        // depend on the channel state rather than on null.
                        rmServer.CloseChannel(rmClient);
                        Globals.ServerConnectionMonitorEvent.Set();
                    }
                }
                catch
                {
                    if (rmClient != null)
                    {
                        rmServer.CloseChannel(rmClient);
                    }
                }
                finally
                {
                    // Set in finally, so waiters on executeResourceEvent are released even when
                    // closing fails.
                    Globals.executeResourceEvent.Set();
                }
            }

        }


        #endregion
    }
}
