using Pritatro.CommonCPS.Server.EntityModel.CallBacks;

namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// Event object wrapping a client event entry
    /// </summary>
    public class EventObject : IEventObject
    {
        /// <summary>
        /// The client event entry
        /// </summary>
        public ClientEventEntry eventEntry
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor of EventObject
        /// </summary>
        /// <param name="ce">The client event entry</param>
        public EventObject(ClientEventEntry ce)
        {
            // Only the entry is set here; jobAction and jobUuid keep their defaults, StartJob and
            // null, until assigned.
            eventEntry = ce;
        }

        /// <summary>
        /// The job action
        /// </summary>
        public EventContent jobAction
        {
            get;
            set;
        }

        /// <summary>
        /// The job UUID
        /// </summary>
        public string jobUuid
        {
            get;
            set;
        }
    }
}
