/*
 * Receives server callbacks over WCF and turns the first entry of each client event into an
 * EventObject tagged with the kind of job action it represents. For single-host setups it then
 * hands that object to ServerEventsManager.Instance. Events are ignored when they carry no entries
 * or once Globals.stopCommandReceived is set, and the other callback, OnRMServerEvent, is rejected
 * with NotSupportedException.
 */
using System;
using System.Linq;
using Pritatro.CommonCPS.ServerCallbackContract;
using Pritatro.CommonCPS.Server.ServiceModel.CallBack;
using System.Threading;
using Pritatro.CommonCPS.Server;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.Communication.CommonUtil;

using System.ServiceModel;
using Pritatro.Common.CommonCore;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonConfigFiles;

namespace Pritatro.Common.RMServer
{
    /// <summary>
    /// With UseSynchronizationContext set to false, WCF invokes these callbacks on its own threads
    /// instead of marshaling them to a captured context, so the handlers cannot assume a particular
    /// thread.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class CallbackHandler : IServerCallback
    {
        private readonly AppConfiguration _appConfiguration;
        private readonly Pritatro.Common.CommonLog.ICommonLog _logger;

        public SynchronizationContext SynchronizationContext;

        public delegate void ServerEventHandler(Pritatro.CommonCPS.Server.EntityModel.CallBacks.ClientEventInfo e);

        public CallbackHandler(AppConfiguration appConfiguration,
                               Pritatro.Common.CommonLog.ICommonLog logger)
        {
            _appConfiguration = appConfiguration;
            _logger = logger;
        }

        public ServerEventHandler CallbackMsgHandler
        {
            set;
            get;
        }

        public void OnServerEvent(Pritatro.CommonCPS.Server.EntityModel.CallBacks.ClientEventInfo e)
        {
            // Null or empty entry lists, and any event after a stop command, are dropped without
            // logging.
            if (e.EventEntries != null && e.EventEntries.Count > 0 && !Globals.stopCommandReceived)
            {
                // Only the first entry is logged and forwarded; any further entries in the same
                // event are ignored.
                _logger.Loging("Received a Event from Server: " + e.EventEntries[0].EventType.ToString(), Pritatro.Common.CommonLog.LogLevel.ECHO);

                EventObject ev = new EventObject(e.EventEntries[0]);

                // For other host types the event is logged but neither mapped nor pushed.
                if (_appConfiguration.ServerHostType == ServerHostType.SingleHost)
                {
                    // Add, Delete and Checkin all map to a model-node update. Event types not
                    // listed keep whatever jobAction the EventObject was created with and are
                    // still pushed.
                    switch (ev.eventEntry.EventType)
                    {
                        case ClientEventType.Add:
                        case ClientEventType.Delete:
                        case ClientEventType.Checkin:
                            ev.jobAction = EventContent.ModelNode;
                            break;
                        case ClientEventType.CruncherJobCompleted:
                            ev.jobAction = EventContent.CruncherJobCompleted;
                            break;
                        case ClientEventType.Programming:
                        case ClientEventType.Reading:
                            ev.jobAction = EventContent.ProgrammerProgress;
                            break;
                        case ClientEventType.SessionTerminated:
                            ev.jobAction = EventContent.Disconnect;
                            break;
                    }

                    ServerEventsManager.Instance.PushEvent(ev);
                }

            }
        }


        public void OnRMServerEvent(ServerEventInfo e)
        {
            // Every call to this callback throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
