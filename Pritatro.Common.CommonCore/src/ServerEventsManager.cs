using System.Collections.Concurrent;
using Pritatro.Common.CommonEntity;

namespace Pritatro.Common.CommonCore
{
    /// <summary>
    /// Queue of the events the server pushes: the callback handler pushes them, the event dispatcher pulls them
    /// </summary>
    public class ServerEventsManager
    {
        private static readonly ServerEventsManager _instance = new ServerEventsManager();

        private readonly ConcurrentQueue<IEventObject> _events = new ConcurrentQueue<IEventObject>();

        public static ServerEventsManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Queues an event and wakes the dispatcher
        /// </summary>
        public void PushEvent(IEventObject eventObject)
        {
            _events.Enqueue(eventObject);
            Globals.eventArrivedDispatcher.Set();
        }

        /// <summary>
        /// The oldest queued event, or null when none is queued
        /// </summary>
        public IEventObject PullEvent()
        {
            IEventObject eventObject;
            return _events.TryDequeue(out eventObject) ? eventObject : null;
        }
    }
}
