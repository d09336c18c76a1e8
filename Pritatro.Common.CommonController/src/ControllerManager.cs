/*
 * Drives the executor through three endless loops around an IAppManager. The constructor assigns a
 * fresh client id, subscribes to server connection changes, connects, and starts the
 * event-dispatch thread. PollingJobExecutor and DispatchExecutor block, so callers run them on
 * their own threads. Each loop checks Globals.bNormalExit only after waking from its wait, and it
 * logs exceptions and keeps running.
 */
using System;
using System.Threading;
using Autofac;
using Pritatro.Common.CommonLog;
using Pritatro.DPCommon.CommonCoreInterface;
using MEntity = Pritatro.Common.CommonEntity;
using MCore = Pritatro.Common.CommonCore;
using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.Executor.CommonUtility;

namespace Pritatro.Common.CommonController
{
    class ControllerManager
    {
        private Thread EventArrivedDispatcherThread;
        private readonly IServiceFactory _serviceFactory;
        private readonly IAppManager _appManager;
        private readonly IExecutorJobService _serverAccessor;
        private readonly ICommonLog _logger;

        /// <summary>
        /// Counts polls since the last wake signal; it is reset to 0 whenever PollingAwakeEvent
        /// fires.
        /// </summary>
        private long PollingCounter;
        
        public ControllerManager(IServiceFactory serviceFactory, IAppManager appManager, IExecutorJobService serverAccessor,
            ICommonLog logger)
        {
            _serviceFactory = serviceFactory;
            _appManager = appManager;
            _serverAccessor = serverAccessor;
            _logger = logger;
            // A new client UUID is written to the global on each construction.
            MEntity.Globals.clientUUID = Guid.NewGuid().ToString();
            // Subscribing before Connect lets a connection event raised by Connect reach
            // OnServerConnetEvent.
            _serverAccessor.ServerConnectEventHandler += OnServerConnetEvent;
            _serverAccessor.Connect();
            this.EventArrivedDispatcherThread = ExecutorUtility.StartExecutorThread("Event Handling", this.EventArrivedDispatcherHandler, logger);
        }

        public void PollingJobExecutor()
        {
            while (true)
            {
                try
                {
                    // WaitOne returns true when signalled and false after the 60-second timeout.
                    // Starting at 0, two timeouts pass 0 and then 1 to PullingJobs; a signal then
                    // resets the counter, so the next call passes 0 again.
                    if (MEntity.Globals.PollingAwakeEvent.WaitOne(60000))
                    {
                        PollingCounter = 0;
                        _logger.Loging("Received a waited event", LogLevel.VERBOSE);
                    }
                    // Shutdown takes effect only after a signal or a timeout, so it can be delayed
                    // by up to 60 seconds.
                    if (MEntity.Globals.bNormalExit)
                    {
                        break;
                    }
                    // While the server is disconnected no jobs are pulled and the counter does not
                    // advance.
                    if (MEntity.Globals.bRMServerConnected == true)
                    {
                        _logger.Loging(string.Format("Server is connected while polling job, PollingCounter: {0}", PollingCounter), LogLevel.DEBUG);
                        _appManager.PullingJobs(PollingCounter++);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Loging("PollingJobExecutor got an exception. " + ex.Message, LogLevel.ERROR);
                }
            }
        }

        public void DispatchExecutor()
        {
            while (true)
            {
                try
                {
                    _appManager.RecoverCacheJob();

                    // Every dispatchable item is handed off before the loop blocks again.
                    foreach (var workItem in _serviceFactory.GetWorkItemManager().GetWorkItemListToDispatcher())
                    {
                        _appManager.ExecuteOneWorkItem(workItem);
                    }

                    // wait for work item result producing
                    MEntity.Globals.executeResourceEvent.WaitOne(Timeout.Infinite);
                    // Because the wait is infinite, this loop exits only when executeResourceEvent
                    // is signalled and bNormalExit is also set.
                    if (MEntity.Globals.bNormalExit)
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    // Only the stack trace is logged here, not the exception message.
                    _logger.Loging("DispatchExecutor got an exception: " + e.StackTrace, LogLevel.ERROR);
                }
            }
        }

        #region Private Methords

        private void OnServerConnetEvent(object sender, ServerConnectEventArgs e)
        {
            if (e.ServerConnected)// Connected
            {
                _appManager.OnServerConnected();
            }
            else// DisConnected
            {
                _appManager.OnServerDisConnected();
            }

        }

        /// <summary>
        /// get events pushed from server side.
        /// </summary>
        private void EventArrivedDispatcherHandler()
        {
            while (true)
            {
                try
                {
                    // Events are pulled one at a time without waiting, so a backlog is drained
                    // completely before the thread sleeps.
                    MEntity.IEventObject oneEvent = CommonCore.ServerEventsManager.Instance.PullEvent();
                    if (null != oneEvent)
                    {
                        _appManager.EventArrivedHandler(oneEvent);
                    }
                    else
                    {
                        _logger.Loging("No server events, so event dispatcher starts to wait......", LogLevel.TRACE);
                        // Waits up to 60 seconds unless signalled. Because bNormalExit is checked
                        // only when the queue is empty, pending events are handled before the loop
                        // exits.
                        MEntity.Globals.eventArrivedDispatcher.WaitOne(60000);
                        _logger.Loging("Event dispatcher waked up...", LogLevel.VERBOSE);
                        if (MEntity.Globals.bNormalExit)
                        {
                            break;
                        }
                    }

                }
                catch (Exception ex)
                {
                    _logger.Loging("EventArrivedDispatcherHandler got an exception. " + ex.Message, LogLevel.ERROR);
                }



            }
        }

        #endregion
    }
}
